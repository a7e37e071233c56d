using System.Xml.XPath;
using System.Web;
using Newtonsoft.Json;
using System.IO.Ports;
using CommonLib;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using Web.OrderControl;




namespace Web.OpenAPI { }
