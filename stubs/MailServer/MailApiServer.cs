// Stand-in for the mail server's HTTP API, used by 002_Core (src/Mail/Manage.cs, called from src/BLL/Mail.cs).
// Every call is a form POST to <MailUrl>base/AddUserDomain: SignOutKey names the operation, AccessKey must
// equal the admin password, Domain carries the arguments joined by "&&". Domains and mailboxes live in a JSON file.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace MailServer
{
    public class MailBox
    {
        public string Address { get; set; }
        public string Password { get; set; }
        public int SizeMB { get; set; }
        public bool State { get; set; }
    }

    public class MailDomain
    {
        public string Name { get; set; }
        public string Admin { get; set; }
        public int MaxUsers { get; set; }
        public int MaxSizeMB { get; set; }
        public DateTime EndDate { get; set; }
        public List<MailBox> Users { get; set; } = new List<MailBox>();
    }

    /// <summary>
    /// HttpListener on the given prefix (e.g. "http://127.0.0.1:8025/"); Start and Stop let tests run it in-process.
    /// </summary>
    public class MailApiServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string accessKey;
        private readonly string storeFile;
        private readonly List<MailDomain> domains;
        private Thread thread;

        public MailApiServer(string prefix, string accessKey, string storeFile)
        {
            listener.Prefixes.Add(prefix);
            this.accessKey = accessKey;
            this.storeFile = storeFile;
            domains = File.Exists(storeFile)
                ? JsonConvert.DeserializeObject<List<MailDomain>>(File.ReadAllText(storeFile)) ?? new List<MailDomain>()
                : new List<MailDomain>();
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
            thread.Join();
        }

        private void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // The listener was closed.
                    return;
                }
                Serve(context);
            }
        }

        private void Serve(HttpListenerContext context)
        {
            string answer;
            if (!context.Request.Url.AbsolutePath.TrimEnd('/').EndsWith("/base/AddUserDomain", StringComparison.OrdinalIgnoreCase))
            {
                context.Response.StatusCode = 404;
                answer = "not found";
            }
            else
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                NameValueCollection form = ParseForm(context.Request.Url.Query.TrimStart('?') + "&" + body);
                answer = Handle(form["SignOutKey"], form["AccessKey"], form["Domain"] ?? "");
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static NameValueCollection ParseForm(string text)
        {
            NameValueCollection form = new NameValueCollection();
            foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = eq < 0 ? pair : pair.Substring(0, eq);
                form.Add(WebUtility.UrlDecode(name), eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1)));
            }
            return form;
        }

        /// <summary>
        /// Runs one operation and gives the text the callers read: "ok" for a change made, "true"/"false"
        /// for questions, "false" for a refusal; AddMailUser answers "成功", "0", "-1", "-2" or "-3".
        /// </summary>
        private string Handle(string operation, string key, string domainField)
        {
            string[] a = domainField.Split(new[] { "&&" }, StringSplitOptions.None);
            lock (domains)
            {
                if (key != accessKey)
                {
                    return operation == "GB8oUDkSfVtkYczp" ? "-3" : "false";
                }
                switch (operation)
                {
                    case "quyTyFg3SJoPdEa1":
                        return "true";
                    case "true":
                        return AddDomain(a);
                    case "Dx5i3aUCoHpWlLr0":
                        return Change(FindDomain(a[0]) != null && domains.Remove(FindDomain(a[0])));
                    case "Yg7q1IRrtvpx9f2B":
                        return DomainInfo(FindDomain(a[0]));
                    case "j0f3Ahezaxd7RgV1":
                        return FindDomain(a[0]) == null ? "false" : string.Join(":", FindDomain(a[0]).Users.Select(u => u.Address));
                    case "s2NQbjweefJ43xYg":
                        return Bool(FindBox(a[0]) != null && FindDomain(DomainOf(a[0])).Admin == a[0].ToLowerInvariant());
                    case "myfdZdQe0pKot6jH":
                        return Change(FindBox(a[0]) != null && FindDomain(DomainOf(a[0])).Users.Remove(FindBox(a[0])));
                    case "g13S76aiBzTL2NUK":
                        // The Web reads "true" here as "no such mailbox".
                        return Bool(FindBox(a[0]) == null);
                    case "rotPU0pIjC2GBATi":
                        return Change(a.Length > 1 && FindBox(a[0]) != null && SetPassword(FindBox(a[0]), a[1]));
                    case "KisXg8cea3mDkvry":
                        return Change(a.Length > 2 && FindBox(a[0]) != null && SetSizeState(FindBox(a[0]), a[1], a[2]));
                    case "sHXHp3luAMjwSnCh":
                        return FindBox(a[0]) == null ? "false" : FindBox(a[0]).SizeMB.ToString(CultureInfo.InvariantCulture);
                    case "g17zZMFLSfE9iv5h":
                        return Bool(FindBox(a[0]) != null && FindBox(a[0]).State);
                    case "GB8oUDkSfVtkYczp":
                        return AddUser(a);
                    case "si1OmVgtNA36Cpb8":
                        return Change(a.Length > 1 && FindDomain(a[1]) != null && SetEndDate(FindDomain(a[1]), a[0]));
                    case "e6ANzdUsqCMWZgrK":
                        return Change(a.Length > 1 && FindDomain(a[0]) != null && SetLimit(a[1], n => FindDomain(a[0]).MaxSizeMB = n));
                    case "Iro0NjuFsVQtC2WA":
                        return Change(a.Length > 1 && FindDomain(a[0]) != null && SetLimit(a[1], n => FindDomain(a[0]).MaxUsers = n));
                    default:
                        return "false";
                }
            }
        }

        /// <summary>
        /// domain, max mailboxes, admin address, admin password, max size (MB), end date.
        /// </summary>
        private string AddDomain(string[] a)
        {
            int maxUsers, maxSize;
            DateTime end;
            if (a.Length < 6 || FindDomain(a[0]) != null || DomainOf(a[2]) != a[0].ToLowerInvariant()
                || !int.TryParse(a[1], out maxUsers) || !int.TryParse(a[4], out maxSize)
                || !DateTime.TryParse(a[5], CultureInfo.InvariantCulture, DateTimeStyles.None, out end))
            {
                return "false";
            }
            MailDomain domain = new MailDomain { Name = a[0].ToLowerInvariant(), Admin = a[2].ToLowerInvariant(), MaxUsers = maxUsers, MaxSizeMB = maxSize, EndDate = end };
            domain.Users.Add(new MailBox { Address = domain.Admin, Password = a[3], State = true });
            domains.Add(domain);
            return Change(true);
        }

        /// <summary>
        /// address, password, domain, size (MB); the domain's mailbox count and total size are limits.
        /// </summary>
        private string AddUser(string[] a)
        {
            int size;
            if (a.Length < 4 || !int.TryParse(a[3], out size))
            {
                return "0";
            }
            MailDomain domain = FindDomain(a[2]);
            if (domain == null)
            {
                return "-2";
            }
            if (FindBox(a[0]) != null)
            {
                return "-1";
            }
            if (DomainOf(a[0]) != domain.Name || size <= 0 || domain.Users.Count >= domain.MaxUsers
                || domain.Users.Sum(u => u.SizeMB) + size > domain.MaxSizeMB)
            {
                return "0";
            }
            domain.Users.Add(new MailBox { Address = a[0].ToLowerInvariant(), Password = a[1], SizeMB = size, State = true });
            Save();
            return "成功";
        }

        /// <summary>
        /// "domain:admin:max size:size given to mailboxes:end date" (the date has no ':' as the Web splits on it).
        /// </summary>
        private static string DomainInfo(MailDomain d)
        {
            return d == null ? "false" : d.Name + ":" + d.Admin + ":" + d.MaxSizeMB + ":" + d.Users.Sum(u => u.SizeMB) + ":" + d.EndDate.ToString("yyyy-MM-dd");
        }

        private static bool SetPassword(MailBox box, string password)
        {
            box.Password = password;
            return true;
        }

        private bool SetSizeState(MailBox box, string sizeText, string stateText)
        {
            int size;
            bool state;
            MailDomain domain = FindDomain(DomainOf(box.Address));
            if (!int.TryParse(sizeText, out size) || !bool.TryParse(stateText, out state) || size <= 0
                || domain.Users.Sum(u => u.SizeMB) - box.SizeMB + size > domain.MaxSizeMB)
            {
                return false;
            }
            box.SizeMB = size;
            box.State = state;
            return true;
        }

        private static bool SetEndDate(MailDomain domain, string dateText)
        {
            DateTime end;
            if (!DateTime.TryParse(dateText, CultureInfo.InvariantCulture, DateTimeStyles.None, out end))
            {
                return false;
            }
            domain.EndDate = end;
            return true;
        }

        private static bool SetLimit(string text, Action<int> set)
        {
            int n;
            if (!int.TryParse(text, out n) || n <= 0)
            {
                return false;
            }
            set(n);
            return true;
        }

        private MailDomain FindDomain(string name)
        {
            return domains.FirstOrDefault(d => d.Name == (name ?? "").ToLowerInvariant());
        }

        private MailBox FindBox(string address)
        {
            MailDomain domain = FindDomain(DomainOf(address));
            return domain == null ? null : domain.Users.FirstOrDefault(u => u.Address == address.ToLowerInvariant());
        }

        private static string DomainOf(string address)
        {
            int at = address.IndexOf('@');
            return at < 0 ? "" : address.Substring(at + 1).ToLowerInvariant();
        }

        private static string Bool(bool value)
        {
            return value ? "true" : "false";
        }

        /// <summary>
        /// Saves the store when the change was made.
        /// </summary>
        private string Change(bool done)
        {
            if (done)
            {
                Save();
            }
            return done ? "ok" : "false";
        }

        private void Save()
        {
            File.WriteAllText(storeFile, JsonConvert.SerializeObject(domains, Formatting.Indented));
        }
    }
}
