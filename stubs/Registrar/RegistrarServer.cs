// Stand-in for the domain registrars that 004_Web/src/Web/API/Domain calls: one HTTP server on 127.0.0.1 that keeps
// the domains it registered (name, password, expiry) in a text file and answers each client in that client's format:
//   /zgsj/enomAPI?command=check|GetDomainInfo|DomainManagementDirector|ModifyDomain and /zgsj/raapi?command=Purchase|Extend
//     (sld = full domain) -> <ErrCount>0</ErrCount><AuthInfo1>...</AuthInfo1>, or ErrCount 1 with <Err1>reason</Err1>
//   /qzsys/partner/domains/querybatch|create|renewals|detail|httpsconsole|nameserver (domainname + extension)
//     -> JSON {"ReturnState":..,"BackInfo":..}
//   /west/  (form field API_Function) -> <strResult>200</strResult> with <domainPass>, <registryRegistrationExpirationDate>
//   /netcn (field Command), /netcn/check -> <ResultCode>200</ResultCode> with <Password>, <DomainExpDate>; check: lines name|ext|false
//   /w22cn/ (field token) -> "regist domain ok", "domain:..,status:..,expire:date time", "changeeppkey ok:code", "renew ok"
//   /x4y/ (field url) -> lines result=1 / password:.. / expire:date time;  /yunhosting/ (field action) -> lines PD / password:.. / expire:..
//   /sundns/ (field action, the last of its comma list) -> msg1=成功\r\n oudate=..\r\n pswd=..\r\n
//   The sundns client sends a renewal without its action: it is known by the expiry date it carries.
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
                            : path.StartsWith("/west/") ? West(p) : path.StartsWith("/netcn") ? Netcn(path.EndsWith("/check"), p)
                            : path.StartsWith("/w22cn/") ? W22cn(p) : path.StartsWith("/x4y/") ? X4y(p)
                            : path.StartsWith("/yunhosting/") ? Yunhosting(p) : path.StartsWith("/sundns/") ? Sundns(p)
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

        private static string NewCode()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>One line per domain of a comma list: name|ext|flag, flag given by whether it can be registered.</summary>
        private string CheckLines(string list, Func<bool, string> flag)
        {
            return string.Join("\n", (list ?? "").Split(',').Select(d => d + "|" + (d.Contains('.') ? d.Substring(d.IndexOf('.')) : "") + "|" + flag(WellFormed(d) && !domains.ContainsKey(d))));
        }

        private string West(NameValueCollection p)
        {
            string domain = p["domainName"], err;
            if (string.IsNullOrEmpty(p["API_User"])) return CheckLines(domain, free => free ? "1" : "0");
            switch (p["API_Function"])
            {
                case "domain/register":
                    err = Do("register", domain, p["registrationPeriod"], p["domainPass"]);
                    break;
                case "domain/getdomaindetails":
                    err = Do("info", domain, null, null);
                    if (err == null) return "<strResult>200</strResult><domainPass>" + domains[domain].Password + "</domainPass><registryRegistrationExpirationDate>" + domains[domain].Expiry.ToString("yyyy-MM-dd") + "</registryRegistrationExpirationDate>";
                    break;
                case "domain/changenewkey":
                    err = Do("password", domain, null, p["domainPass"]);
                    break;
                case "domain/renew":
                    err = Do("renew", domain, p["registrationPeriod"], null);
                    break;
                default:
                    err = "unknown function";
                    break;
            }
            return err == null ? "<strResult>200</strResult>" : "<strResult>500</strResult><strMsg>" + err + "</strMsg>";
        }

        private string Netcn(bool check, NameValueCollection p)
        {
            string domain = p["DomainName"], err;
            if (check) return CheckLines(domain, free => free ? "false" : "true");
            switch (p["Command"])
            {
                case "Domain.Create":
                    err = Do("register", domain, p["BuyTime"], p["Password"]);
                    break;
                case "Domain.Info":
                    err = Do("info", domain, null, null);
                    if (err == null) return "<ResultCode>200</ResultCode><DomainExpDate>" + domains[domain].Expiry.ToString("yyyy-MM-dd") + "</DomainExpDate><Password>" + domains[domain].Password + "</Password>";
                    break;
                case "Domain.ModifyDns":
                    err = Do("password", domain, null, p["Password"]);
                    break;
                case "Domain.Renew":
                    err = Do("renew", domain, p["BuyTime"], null);
                    break;
                default:
                    err = "unknown command";
                    break;
            }
            return err == null ? "<ResultCode>200</ResultCode>" : "<ResultCode>500</ResultCode><ResultMsg>" + err + "</ResultMsg>";
        }

        private string W22cn(NameValueCollection p)
        {
            string domain = p["domain"], err, code = NewCode();
            switch (p["token"])
            {
                case "sample":
                    return !WellFormed(domain) ? "invalid domain name" : domains.ContainsKey(domain) ? "domain registered" : "domain not register";
                case "add":
                    err = Do("register", domain, p["year"], code);
                    return err ?? "regist domain ok";
                case "domainstate":
                    err = Do("info", domain, null, null);
                    return err ?? "domain:" + domain + ",status:ok,expire:" + domains[domain].Expiry.ToString("yyyy-MM-dd") + " 00:00:00";
                case "changeeppkey":
                    err = Do("password", domain, null, code);
                    return err ?? "changeeppkey ok:" + code;
                case "epptopopwd":
                    err = Do("password", domain, null, p["eppnewpwd"]);
                    return err ?? "epptopopwd ok";
                case "renew":
                    err = Do("renew", domain, p["year"], null);
                    return err ?? "renew ok";
            }
            return "unknown token";
        }

        /// <summary>x4y and yunhosting: a first line (ok), then name:value lines.</summary>
        private static string Lines(params string[] lines)
        {
            return string.Join(Environment.NewLine, lines);
        }

        private string X4y(NameValueCollection p)
        {
            string domain = p["domain"], err;
            switch (p["url"])
            {
                case "domain_check_multi.asp":
                    return WellFormed(domain) ? Lines("result=1", "reason=" + (domains.ContainsKey(domain) ? "1" : "3")) : Lines("result=0", "msg=invalid domain name");
                case "reg_domain.asp":
                    err = Do("register", domain, p["year"], NewCode());
                    if (err == null) return Lines("result=1", "domain:" + domain, "password:" + domains[domain].Password, "expire:" + domains[domain].Expiry.ToString("yyyy-MM-dd") + " 00:00:00");
                    break;
                case "get_domain_reginfo.asp":
                    err = Do("info", domain, null, null);
                    if (err == null) return Lines("result=1", "password:" + domains[domain].Password, "expire:" + domains[domain].Expiry.ToString("yyyy-MM-dd") + " 00:00:00");
                    break;
                case "change_domain_ownerpw.asp":
                    err = Do("password", domain, null, p["specialPassword"]);
                    break;
                case "domain_renew.asp":
                    err = Do("info", domain, null, null) ?? (domains[domain].Password != p["specialpassword"] ? "wrong password" : Do("renew", domain, p["year"], null));
                    break;
                default:
                    err = "unknown url";
                    break;
            }
            return err == null ? "result=1" : Lines("result=0", "msg=" + err);
        }

        private string Yunhosting(NameValueCollection p)
        {
            string domain = p["name"], err;
            switch (p["action"])
            {
                case "checkavail":
                    return WellFormed(domain) ? Lines("PD", domains.ContainsKey(domain) ? "RG" : "BR") : Lines("ER", "invalid domain name");
                case "regname":
                    err = Do("register", domain, p["licence_len"], NewCode());
                    if (err == null) return Lines("PD", "name:" + domain, "password:" + domains[domain].Password, "expire:" + domains[domain].Expiry.ToString("yyyy-MM-dd") + " 00:00:00");
                    break;
                case "get":
                    err = Do("info", domain, null, null);
                    if (err == null) return Lines("PD", "password:" + domains[domain].Password, "expire:" + domains[domain].Expiry.ToString("yyyy-MM-dd") + " 00:00:00");
                    break;
                case "newpass":
                    err = Do("password", domain, null, p["new_pass"]);
                    break;
                case "license":
                    err = Do("renew", domain, p["licence_len"], null);
                    break;
                default:
                    err = "unknown action";
                    break;
            }
            return err == null ? "PD" : Lines("ER", err);
        }

        private string Sundns(NameValueCollection p)
        {
            string domain = p["domainname"], err;
            // the client adds its operation after the common "domainname": the form carries both, comma-joined
            string[] actions = p["action"] == null ? null : p["action"].Split(',');
            if (actions == null) return CheckLines(domain, free => free ? "成功" : "失败");
            switch (actions[actions.Length - 1])
            {
                case "opereg":
                    err = Do("register", domain, p["buyyears"], p["pwd"]);
                    break;
                case "opereu":
                    err = Do("info", domain, null, null);
                    if (err == null) return "msg1=成功\r\noudate=" + domains[domain].Expiry.ToString("yyyy-MM-dd") + "\r\npswd=" + domains[domain].Password + "\r\n";
                    break;
                case "modDomainPasswd":
                    err = Do("password", domain, null, p["pwd"]);
                    break;
                default:
                    err = p["curexpirydate"] == null ? "unknown action" : Do("renew", domain, p["buyyears"], null);
                    break;
            }
            return err == null ? "msg1=成功\r\n" : "msg1=失败\r\nmsg2=" + err + "\r\n";
        }
    }
}
