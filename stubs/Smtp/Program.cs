// Stand-in for the SMTP server that 001_QzTaskPlanService sends through: the console program.
// Usage: mono Smtp.exe [Key=Value ...] with the keys of App.config (Address, Port, MailDir).
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace Smtp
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
            string mailDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting("MailDir", "mail"));
            SmtpServer server = new SmtpServer(setting("Address", "127.0.0.1"), int.Parse(setting("Port", "2525")), mailDir);
            server.Start();
            Console.WriteLine("SMTP stand-in listening on " + setting("Address", "127.0.0.1") + ":" + server.Port + ", mail stored in " + mailDir);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
