/*
 * Supplies libraries the runtime cannot find by loading them from this assembly's own manifest
 * resources. Initialize must run before any such lookup. It subscribes OnAssemblyResolve to the
 * app domain's AssemblyResolve event. On a cache miss, the handler first returns any
 * already-loaded assembly whose simple name matches. If none matches, it builds a resource name
 * from the simple name, reads that resource and loads its bytes in memory, or writes them to a
 * temp file and loads that file. Assemblies loaded from resources are cached by full name in a
 * shared hashtable, and the whole handler runs under a lock on that table.
 */
using System;
using System.Text;
using System.Collections;
using System.Security.Cryptography;

namespace EmbeddedAssemblies
{
    internal class EmbeddedAssemblyResolver
    {
        /// <summary>
        /// Later calls return at once, so the handler is subscribed a single time per process.
        /// </summary>
        static internal void Initialize() 
        {
            if (initialized) 
                return;

            initialized = true;

            AppDomain currentDomain = AppDomain.CurrentDomain;

            // The runtime raises this event only after its normal probing has failed to locate an
            // assembly.
            currentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
        }

        /// <summary>
        /// Keyed by the trimmed full assembly name and also used as the lock object, so resolves on
        /// different threads run one at a time.
        /// </summary>
        static System.Collections.Hashtable loadedAssemblies = new System.Collections.Hashtable();


        static private System.Reflection.Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            lock (loadedAssemblies)
            {
                // The trimmed full name is the cache key, so requests that differ only in version
                // or culture get separate entries.
                string fullName = args.Name.Trim();

                object cached = loadedAssemblies[fullName];

                // Matching is on the simple name only. For example, "MySql.Data, Culture=neutral"
                // returns any loaded MySql.Data whatever its version. A match found here is
                // returned but not cached, and any exception from the scan is swallowed.
                if (cached == null)
                {
                    try
                    {
                        string shortName = GetShortName(fullName);

                        System.Reflection.Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

                        foreach (System.Reflection.Assembly assembly in assemblies)
                        {
                            string assemblyName = assembly.GetName().Name;

                            if (assemblyName.ToUpper() == shortName.ToUpper())
                            {
                                return assembly;
                            }
                        }
                    }
                    catch
                    {

                    }
                }                

                // Reached only when the scan found nothing, since a match has already returned.
                if (cached == null)
                {
                    try
                    {
                        // This static setting makes every RSACryptoServiceProvider in the process
                        // use the machine-level key store from now on.
                        System.Security.Cryptography.RSACryptoServiceProvider.UseMachineKeyStore = true;
                        string shortName = GetShortName(fullName);

                        byte[] nameBytes = System.Text.Encoding.Unicode.GetBytes(shortName);

                        // The resource name is the prefix from exnYuFjoV followed by the Base64 of
                        // what eNDjt5Xi1 returns for the name's UTF-16 bytes. The same string also
                        // names the temp folder used below.
                        string resourceName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184676) + Convert.ToBase64String(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eNDjt5Xi1(nameBytes));

                        // This is null when no resource has that name, in which case the handler
                        // falls through and returns null.
                        System.IO.Stream resourceStream = typeof(EmbeddedAssemblyResolver).Assembly.GetManifestResourceStream(resourceName);

                        if (resourceStream != null)
                        {
                            try
                            {
                                System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(resourceStream);

                                binaryReader.BaseStream.Position = 0;

                                byte[] assemblyBytes = new byte[resourceStream.Length];

                                binaryReader.Read(assemblyBytes, 0, assemblyBytes.Length);

                                binaryReader.Close();

                                // Only FileLoadException and BadImageFormatException trigger the
                                // disk fallback. Any other failure is swallowed by the catch
                                // blocks, and the method returns null.
                                bool loadFailed = false;
                                System.Reflection.Assembly loadedAssembly = null;
                                try
                                {
                                    loadedAssembly = System.Reflection.Assembly.Load(assemblyBytes);
                                }
                                catch (System.IO.FileLoadException )
                                {
                                    loadFailed = true;
                                }
                                catch (BadImageFormatException )
                                {
                                    loadFailed = true;
                                }

                                if (loadFailed)
                                {
                                    // The file sits in a folder named after the resource under the
                                    // user's temp path. Its name is the simple name plus a suffix
                                    // from exnYuFjoV.
                                    string dirName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), resourceName);
                                    string fileName = System.IO.Path.Combine(dirName, shortName + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(184708));
                                    // An existing file is reused only when its bytes match the
                                    // embedded ones; otherwise it is written again.
                                    if (!FileMatches(fileName, assemblyBytes))
                                    {
                                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fileName));
                                        using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                                        {
                                            fs.Write(assemblyBytes, 0, assemblyBytes.Length);
                                            fs.Close();
                                        }
                                    }

                                    loadedAssembly = System.Reflection.Assembly.LoadFile(fileName);
                                    // The Add runs only after a cache miss under the lock, so the
                                    // key is not yet present.
                                    loadedAssemblies.Add(fullName, loadedAssembly);
                                    return loadedAssembly;
                                }
                                else if (loadedAssembly != null)
                                {
                                    loadedAssemblies.Add(fullName, loadedAssembly);
                                    return loadedAssembly;
                                }

                            }
                            catch 
                            { }

                        }
                    }
                    catch 
                    {

                    }
                }
                else
                {
                    // On a cache hit, the handler returns the assembly loaded by an earlier
                    // resolve without touching resources or disk.
                    return (System.Reflection.Assembly)cached;
                }
            }

            // A null result tells the runtime this handler could not supply the assembly.
            return null;

        }

        static bool initialized = false;

        static private bool FileMatches(string path, byte[] bytes)
        {
            if (!System.IO.File.Exists(path))
                return false;
            byte[] existing = System.IO.File.ReadAllBytes(path);
            if (existing.Length != bytes.Length)
                return false;
            for (int i = 0; i < bytes.Length; i++)
            {
                if (existing[i] != bytes[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Keeps the text before the first comma. For example, "MySql.Data, Culture=neutral" gives
        /// "MySql.Data", and a name with no comma is returned whole after trimming. Spaces just
        /// before the comma are kept, so "A , B" gives "A ".
        /// </summary>
        static private string GetShortName(string strRawAssemblyName)
        {
            string strRes = strRawAssemblyName.Trim();
            int pos = strRes.IndexOf(',');
            if (pos >= 0)
                strRes = strRes.Substring(0, pos);
            return strRes;
        }
    }
}
