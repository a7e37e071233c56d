/*
 * Supplies referenced assemblies the runtime cannot bind by itself, taking them from this
 * assembly's manifest resources. Initialize subscribes OnAssemblyResolve to the current
 * AppDomain's AssemblyResolve event; each failed bind then runs under a lock on the shared static
 * table. The handler first returns any already-loaded assembly whose short name matches. Otherwise
 * it reads the embedded bytes and loads them from memory, falling back to a temporary file, and
 * caches the result under the requested full name.
 */
namespace EmbeddedAssemblies
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Resources;
	using System.Reflection;
	using System.Collections;
	using System.IO;
	using System.IO.Compression;
	using System.Security.Cryptography;

	internal class EmbeddedAssemblyResolver
	{
		/// <summary>
		/// Keyed by the trimmed full name from the resolve request, and also the lock object that
		/// serializes every resolve call.
		/// </summary>
		private static Hashtable loadedAssemblies = new Hashtable();
		private static bool initialized = false;

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void Initialize ()
		{
			// Guard so repeated calls subscribe the handler only once; without it the handler
			// would run several times per failed bind.
			if ( !initialized )
			{
				initialized = true;

				//在解决引用问题的过程中使用的特别一级事件处理程序
				AppDomain domain = AppDomain.CurrentDomain;

				domain.AssemblyResolve += new ResolveEventHandler (OnAssemblyResolve);
			}
		}

		//在解决对失败程序集的引用时调用此方法
		[MethodImpl (MethodImplOptions.NoInlining)]
		private static System.Reflection.Assembly OnAssemblyResolve (object sender, ResolveEventArgs args)
		{
			lock ( loadedAssemblies )
			{
				//检查请求加载的列表，如果已请求则返回先前加载的程序集
				string fullName = args.Name.Trim ();
				object cached = loadedAssemblies [ fullName ];

				if ( cached == null )
				{
					//检查一下，如果该程序集已被加载
					try
					{
						string shortName = GetShortName (fullName);
						
						Assembly [] assemblies = AppDomain.CurrentDomain.GetAssemblies ();

						foreach ( Assembly assembly in assemblies )
						{
							if ( assembly.GetName ().Name.ToUpper () == shortName.ToUpper () )
							{
								return assembly;
							}
						}
					}
					catch
					{ }
				}

				if ( cached == null )
				{
					//否则，从程序集资源加载它的程序集数据
					try
					{
						RSACryptoServiceProvider.UseMachineKeyStore = true;

						string name = GetShortName (fullName);
						byte [] nameBytes = System.Text.Encoding.Unicode.GetBytes (name);
	
						//检索资源的程序集数据
						string resourceName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV (19428) + Convert.ToBase64String (eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eNDjt5Xi1 (nameBytes));
						// The resource name is the text from exnYuFjoV(19428) followed by Base64
						// of eNDjt5Xi1 applied to the UTF-16 bytes of the short name; a null
						// stream means no embedded copy, and the method returns null.
						Stream stream = typeof (EmbeddedAssemblyResolver).Assembly.GetManifestResourceStream (resourceName);

						if ( stream != null )
						{
							System.IO.BinaryReader reader = new System.IO.BinaryReader (stream);

							reader.BaseStream.Position = 0;

							byte [] data = new byte [ stream.Length ];
							reader.Read (data, 0, data.Length);
							reader.Close ();
	
							//首先尝试从内存加载程序集
							bool loadFailed = false;
							System.Reflection.Assembly loaded = null;

							try
							{
								loaded = System.Reflection.Assembly.Load (data);
							}
							catch (System.IO.FileLoadException)
							{
								loadFailed = true;
							}
							catch (System.BadImageFormatException)
							{
								loadFailed = true;
							}

							//内存加载失败时将程序集写入临时目录并从文件加载
							if ( loadFailed )
							{
								// The temp folder is named after the resource, and an existing
								// file there is reused rather than rewritten.
								string tempDir = Path.Combine (Path.GetTempPath (), resourceName);
								string filePath = Path.Combine (tempDir, name + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV (19460));

								if ( !File.Exists (filePath) )
								{
									Directory.CreateDirectory (Path.GetDirectoryName (filePath));
									
									using ( FileStream fileStream = new FileStream (filePath, FileMode.Create, FileAccess.Write) )
									{
									
									fileStream.Write (data, 0, data.Length);
									fileStream.Close ();
									}
								}

								loaded = Assembly.LoadFile (filePath);
								loadedAssemblies.Add (fullName, loaded);
							}
							else
							{
								loadedAssemblies.Add (fullName, loaded);
							}

							return loaded;
						}
					}
					catch
					{ }
				}
				else
				{
					return (Assembly) cached;
				}

				return null;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private static string GetShortName (string fullName)
		{
			string name = fullName.Trim ();
			int index = name.IndexOf (',');

			if ( index >= 0 )
			{
				name = name.Substring (0, index);
			}

			return name;
		}
	}
}
