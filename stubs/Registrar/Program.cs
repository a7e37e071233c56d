// Stand-in for the domain registrars of 004_Web (API/Domain): the console program.
// Usage: mono Registrar.exe [Port] [DataFile]; the Web's settings Registrar.* (zgsj, qzsys, west, netcn, w22cn, x4y, yunhosting, sundns) point at it.
using System;
using System.Threading;

namespace Registrar
{
    public class Program
    {
        public static void Main(string[] args)
        {
            RegistrarServer server = new RegistrarServer(args.Length > 0 ? int.Parse(args[0]) : 8095, args.Length > 1 ? args[1] : "registrar.txt");
            server.Start();
            Console.WriteLine("registrar stand-in listening on http://127.0.0.1:" + server.Port + "/ (zgsj/, qzsys/, west/, netcn, w22cn/, x4y/, yunhosting/, sundns/)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
