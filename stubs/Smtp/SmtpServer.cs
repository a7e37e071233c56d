// Stand-in for the SMTP server that 001_QzTaskPlanService sends through (Email/EmailManager.cs, System.Net.Mail.SmtpClient).
// Speaks what SmtpClient uses: EHLO/HELO, AUTH LOGIN/PLAIN (any account is accepted), MAIL FROM, RCPT TO, DATA,
// RSET, NOOP, QUIT; every message received is stored as an .eml file (the DATA text) in a folder.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Smtp
{
    public class SmtpServer
    {
        private readonly TcpListener listener;
        private readonly string mailDir;

        public SmtpServer(string address, int port, string mailDir)
        {
            listener = new TcpListener(IPAddress.Parse(address), port);
            this.mailDir = mailDir;
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            Directory.CreateDirectory(mailDir);
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Loop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            using (StreamReader reader = new StreamReader(stream, Encoding.ASCII))
            using (StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                try
                {
                    writer.WriteLine("220 localhost SMTP stand-in");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string verb = (line.Length < 4 ? line : line.Substring(0, 4)).ToUpperInvariant();
                        string arg = line.Length > 5 ? line.Substring(5).Trim() : "";
                        switch (verb)
                        {
                            case "EHLO":
                                writer.WriteLine("250-localhost");
                                writer.WriteLine("250-AUTH LOGIN PLAIN");
                                writer.WriteLine("250 8BITMIME");
                                break;
                            case "HELO":
                            case "MAIL":
                            case "RCPT":
                            case "RSET":
                            case "NOOP":
                                writer.WriteLine("250 OK");
                                break;
                            case "AUTH":
                                string[] parts = arg.Split(' ');
                                if (parts[0].ToUpperInvariant() == "LOGIN")
                                {
                                    if (parts.Length < 2)
                                    {
                                        writer.WriteLine("334 VXNlcm5hbWU6");
                                        reader.ReadLine();
                                    }
                                    writer.WriteLine("334 UGFzc3dvcmQ6");
                                    reader.ReadLine();
                                }
                                else if (parts.Length < 2)
                                {
                                    writer.WriteLine("334 ");
                                    reader.ReadLine();
                                }
                                writer.WriteLine("235 Authentication successful");
                                break;
                            case "DATA":
                                writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                                StringBuilder message = new StringBuilder();
                                while ((line = reader.ReadLine()) != null && line != ".")
                                {
                                    message.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                                }
                                File.WriteAllText(Path.Combine(mailDir, DateTime.Now.ToString("yyyyMMdd_HHmmss_") + Guid.NewGuid().ToString("N") + ".eml"), message.ToString());
                                writer.WriteLine("250 OK stored");
                                break;
                            case "QUIT":
                                writer.WriteLine("221 Bye");
                                return;
                            default:
                                writer.WriteLine("502 Command not implemented");
                                break;
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
