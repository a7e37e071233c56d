// Stand-in for the SQL query web service that 001_QzTaskPlanService (Helper/FastLib.cs) calls: the console program.
// Usage: mono SystemQuery.exe [Key=Value ...] with the keys of App.config (Prefix, ConnectionString, SchemaFile).
// PostgreSQL must be running with the configured role and database (setup-postgres.sh).
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace SystemQuery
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
            string prefix = setting("Prefix", "http://127.0.0.1:8090/");
            QueryServer server = new QueryServer(prefix, setting("ConnectionString", "Host=127.0.0.1;Username=idc;Password=idc;Database=idc"));
            server.CreateSchema(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting("SchemaFile", "Task_Plan.sql")));
            server.Start();
            Console.WriteLine("SystemQuery stand-in listening on " + prefix.TrimEnd('/') + QueryServer.ServicePath);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
