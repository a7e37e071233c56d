// Stand-in for the domain registrars that 004_Web/src/Web/API/Domain calls: one HTTP server on 127.0.0.1 that keeps
// the domains it registered (name, password, expiry) in a text file and answers each client in that client's format:
//   /zgsj/enomAPI?command=check|GetDomainInfo|DomainManagementDirector|ModifyDomain and /zgsj/raapi?command=Purchase|Extend
//     (sld = full domain) -> <ErrCount>0</ErrCount><AuthInfo1>...</AuthInfo1>, or ErrCount 1 with <Err1>reason</Err1>
//   /qzsys/partner/domains/querybatch|create|renewals|detail|httpsconsole|nameserver (domainname + extension)
//     -> JSON {"ReturnState":..,"BackInfo":..}
//   /manage?domain=  the registrar's panel page the manage links open.
// It refuses a malformed domain, a taken domain on register, and any operation on a domain it did not register.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace Registrar
{
    public class RegistrarServer
    {
        private class Rec
        {
            public string Password;
            public DateTime Expiry;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly string dataFile;
        private readonly Dictionary<string, Rec> domains = new Dictionary<string, Rec>(StringComparer.OrdinalIgnoreCase);
        public readonly int Port;

        public RegistrarServer(int port, string dataFile)
        {
            if (port == 0)
            {
                TcpListener l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
            }
            Port = port;
            this.dataFile = dataFile;
            if (File.Exists(dataFile))
            {
                foreach (string line in File.ReadAllLines(dataFile))
                {
                    string[] f = line.Split('\t');
                    if (f.Length == 3) domains[f[0]] = new Rec { Password = f[1], Expiry = DateTime.Parse(f[2]) };
                }
            }
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        /// <summary>The domains registered here, with their password and expiry (yyyy-MM-dd).</summary>
        public Dictionary<string, string[]> Domains
        {
            get { lock (domains) return domains.ToDictionary(d => d.Key, d => new[] { d.Value.Password, d.Value.Expiry.ToString("yyyy-MM-dd") }); }
        }

        public void Start()
        {
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                try { c = listener.GetContext(); }
                catch (Exception) { return; }
                string body;
                try
                {
                    NameValueCollection p = HttpUtility.ParseQueryString(c.Request.Url.Query, Encoding.UTF8);
                    if (c.Request.HasEntityBody)
                    {
                        using (StreamReader r = new StreamReader(c.Request.InputStream, Encoding.UTF8)) p.Add(HttpUtility.ParseQueryString(r.ReadToEnd(), Encoding.UTF8));
                    }
                    string path = c.Request.Url.AbsolutePath.ToLowerInvariant();
                    lock (domains)
                    {
                        body = path.StartsWith("/zgsj/") ? Zgsj(p) : path.StartsWith("/qzsys/") ? Qzsys(path.Substring(path.LastIndexOf('/') + 1), p)
                            : path == "/manage" && domains.ContainsKey(p["domain"] ?? "") ? "<html><body>" + p["domain"] + " expires " + domains[p["domain"]].Expiry.ToString("yyyy-MM-dd") + "</body></html>"
                            : null;
                        File.WriteAllLines(dataFile, domains.Select(d => d.Key + "\t" + d.Value.Password + "\t" + d.Value.Expiry.ToString("yyyy-MM-dd")));
                    }
                    if (body == null) c.Response.StatusCode = 404;
                }
                catch (Exception ex)
                {
                    body = ex.Message;
                    c.Response.StatusCode = 500;
                }
                byte[] b = Encoding.UTF8.GetBytes(body ?? "");
                c.Response.ContentType = "text/plain; charset=utf-8";
                c.Response.OutputStream.Write(b, 0, b.Length);
                c.Response.Close();
            }
        }

        private static bool WellFormed(string domain)
        {
            return Regex.IsMatch(domain ?? "", @"^([a-zA-Z0-9\u4e00-\u9fa5]([a-zA-Z0-9\u4e00-\u9fa5\-]{0,61}[a-zA-Z0-9\u4e00-\u9fa5])?\.)+[a-zA-Z\u4e00-\u9fa5]{2,10}$");
        }

        private string ManageUrl(string domain)
        {
            return "http://127.0.0.1:" + Port + "/manage?domain=" + HttpUtility.UrlEncode(domain);
        }

        /// <summary>Does one operation; null when done, else the reason it is refused.</summary>
        private string Do(string op, string domain, string years, string password)
        {
            if (!WellFormed(domain)) return "invalid domain name";
            Rec rec;
            domains.TryGetValue(domain, out rec);
            if (op == "register")
            {
                if (rec != null) return "domain not available";
                int y;
                domains[domain] = new Rec { Password = password, Expiry = DateTime.Today.AddYears(int.TryParse(years, out y) && y > 0 ? y : 1) };
                return null;
            }
            if (rec == null) return "domain not found";
            if (op == "renew")
            {
                int y;
                if (!int.TryParse(years, out y) || y <= 0) return "invalid period";
                rec.Expiry = rec.Expiry.AddYears(y);
            }
            if (op == "password")
            {
                if (string.IsNullOrEmpty(password)) return "invalid password";
                rec.Password = password;
            }
            return null;
        }

        private string Zgsj(NameValueCollection p)
        {
            string sld = p["sld"], command = p["command"], err = null, auth = "";
            switch (command)
            {
                case "check":
                    err = WellFormed(sld) ? null : "invalid domain name";
                    auth = domains.ContainsKey(sld ?? "") ? "0" : "1";
                    break;
                case "Purchase":
                    err = Do("register", sld, p["NumYears"], string.IsNullOrEmpty(p["ownerpass"]) ? Guid.NewGuid().ToString("N").Substring(0, 8) : p["ownerpass"]);
                    break;
                case "Extend":
                    err = Do("renew", sld, p["NumYears"], null);
                    break;
                case "GetDomainInfo":
                    err = Do("info", sld, null, null);
                    if (err == null) auth = domains[sld].Password;
                    break;
                case "DomainManagementDirector":
                    err = Do("info", sld, null, null);
                    if (err == null) auth = HttpUtility.HtmlEncode(ManageUrl(sld));
                    break;
                case "ModifyDomain":
                    err = Do("password", sld, null, p["ownerpass"]);
                    break;
                default:
                    err = "unknown command";
                    break;
            }
            return err == null ? "<ErrCount>0</ErrCount><AuthInfo1>" + auth + "</AuthInfo1>" : "<ErrCount>1</ErrCount><Err1>" + err + "</Err1>";
        }

        private static string Json(bool state, string info)
        {
            return "{\"ReturnState\":" + (state ? "true" : "false") + ",\"BackInfo\":\"" + HttpUtility.JavaScriptStringEncode(info) + "\"}";
        }

        private string Qzsys(string op, NameValueCollection p)
        {
            string name = p["domainname"], domain = name + p["extension"], err;
            switch (op)
            {
                case "querybatch":
                    string list = string.Join(",", (p["extension[]"] ?? "").Split(',').Select(ext => "{\"name\":\"" + name + "\",\"ext\":\"" + ext + "\",\"state\":\""
                        + (WellFormed(name + ext) && !domains.ContainsKey(name + ext) ? "true" : "false") + "\"}"));
                    return Json(true, "[" + list + "]");
                case "create":
                    err = Do("register", domain, p["years"], Guid.NewGuid().ToString("N").Substring(0, 8));
                    return Json(err == null, err ?? "ok");
                case "renewals":
                    err = Do("renew", domain, p["years"], null);
                    return Json(err == null, err ?? domains[domain].Expiry.ToString("yyyy-MM-dd"));
                case "detail":
                    err = Do("info", domain, null, null);
                    return Json(err == null, err ?? "[\"" + domains[domain].Password + "\",\"" + domains[domain].Expiry.ToString("yyyy-MM-dd") + "\"]");
                case "httpsconsole":
                    err = Do("info", domain, null, null);
                    return Json(err == null, err ?? "{\"method\":\"get\",\"url\":\"" + ManageUrl(domain) + "\"}");
                case "nameserver":
                    err = Do("password", domain, null, p["password"]);
                    return Json(err == null, err ?? "ok");
            }
            return Json(false, "unknown operation");
        }
    }
}
