// Stand-in for SQL Server, used by 004_Web (DbHelperSQL, Install page) and 002_Core (src/SQL/Manage.cs):
// the console program. Usage: mono SqlServer.exe [Key=Value ...] with the keys of App.config
// (Address, Port, DataDir, AdminUser, AdminPassword, Databases).
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace SqlServerStandIn
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Func<string, string, string> setting = (key, def) =>
            {
                foreach (string a in args)
                {
                    if (a.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase)) return a.Substring(key.Length + 1);
                }
                return ConfigurationManager.AppSettings[key] ?? def;
            };
            string dataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting("DataDir", "data"));
            Server server = new Server(dataDir, setting("AdminUser", "sa"), setting("AdminPassword", ""));
            server.EnsureDatabases(setting("Databases", ""));
            server.Start(int.Parse(setting("Port", "14330")), setting("Address", "127.0.0.1"));
            Console.WriteLine("SQL Server stand-in listening on " + setting("Address", "127.0.0.1") + "," + server.Port + ", data in " + server.DataDir);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
