// Stand-in for the mail server's HTTP API, used by 002_Core (src/Mail/Manage.cs): the console program.
// Usage: mono MailServer.exe [prefix]; the prefix, AccessKey and StoreFile come from App.config otherwise.
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace MailServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Prefix"] ?? "http://127.0.0.1:8025/";
            string accessKey = ConfigurationManager.AppSettings["AccessKey"] ?? "admin";
            string storeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["StoreFile"] ?? "mailstore.json");
            new MailApiServer(prefix, accessKey, storeFile).Start();
            Console.WriteLine("Mail API stand-in listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
