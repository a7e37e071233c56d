// Stand-in for the IIS 6 ADSI COM interop library IISOle (Active DS IIS namespace), used by
// 002_Core/src/IIS/IIS6WebManger.cs to read and add a site's MIME map entries. The IIS 6
// metabase does not exist under Mono; this holds the two values of one entry.
namespace IISOle
{
    public interface IISMimeType
    {
        string MimeType { get; set; }
        string Extension { get; set; }
    }

    public class MimeMapClass : IISMimeType
    {
        public string MimeType { get; set; }
        public string Extension { get; set; }
    }
}
