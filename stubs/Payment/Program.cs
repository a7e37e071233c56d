// Stand-in for the payment gateways: the console program. Usage: mono Payment.exe [Port=8092] [TenpayKey=...]
using System;
using System.Threading;

namespace Payment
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
                return def;
            };
            PaymentServer server = new PaymentServer(int.Parse(setting("Port", "8092")), setting("TenpayKey", ""));
            server.Start();
            Console.WriteLine("Payment stand-in listening on 127.0.0.1:" + server.Port + "; every order stays unpaid");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
