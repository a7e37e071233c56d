// Stand-in for the RAR.Control archive library, used by 002_Core (src/BLL/Host.cs: RARsave / unRAR
// through the delegates RARsaveHandler and unRARHandler). The archive is a zip file, not RAR format.
using System;
using System.IO;
using System.IO.Compression;

namespace RAR
{
    public class Control
    {
        /// <summary>
        /// Packs the folder patch (its contents, sub-folders included) into the archive
        /// SaveRARFilePath, replacing an existing file. False when packing fails.
        /// </summary>
        public static bool CompressRar(string patch, string SaveRARFilePath)
        {
            try
            {
                if (File.Exists(SaveRARFilePath))
                {
                    File.Delete(SaveRARFilePath);
                }
                ZipFile.CreateFromDirectory(patch, SaveRARFilePath, CompressionLevel.Optimal, false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Unpacks the archive RARFilePath into the folder unRarPatch, overwriting files that are
        /// already there. False when unpacking fails.
        /// </summary>
        public static bool UnCompressRar(string unRarPatch, string RARFilePath)
        {
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(RARFilePath))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        string target = Path.Combine(unRarPatch, entry.FullName);
                        if (string.IsNullOrEmpty(entry.Name))
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
