// Stand-in for the payment gateways the Web's top-up page (User/pay.aspx) sends members to: Alipay, YeePay and
// ChinaBank (posted forms), the Tenpay pay page (GET) and Tenpay's notify check (simpleverifynotifyid.xml).
// Every order it receives is kept and left UNPAID; it never calls the shop back. Only code that holds the server
// object (the tests) can mark an order paid, after which the Tenpay check answers the paid, signed reply.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace Payment
{
    public class PaymentServer
    {
        /// <summary>An order as a gateway received it.</summary>
        public class Order
        {
            public string Gateway, OrderNo, Amount, Attach, TransactionId, NotifyId;
            public NameValueCollection Fields;
            public bool Paid;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly string tenpayKey;
        public readonly int Port;
        public readonly List<Order> Orders = new List<Order>();

        /// <param name="tenpayKey">the merchant key Tenpay signs its replies with</param>
        public PaymentServer(int port, string tenpayKey)
        {
            Port = port;
            this.tenpayKey = tenpayKey;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext c;
                    try { c = listener.GetContext(); } catch { return; }
                    try { Handle(c); } catch { c.Response.StatusCode = 500; }
                    try { c.Response.Close(); } catch { }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        /// <summary>Marks the order paid (test code only); returns its notify id.</summary>
        public string SetPaid(string orderNo, string transactionId)
        {
            lock (Orders)
            {
                Order o = Orders.Last(x => x.OrderNo == orderNo);
                o.Paid = true;
                o.TransactionId = transactionId;
                return o.NotifyId;
            }
        }

        private void Handle(HttpListenerContext c)
        {
            NameValueCollection q = HttpUtility.ParseQueryString(c.Request.Url.Query, Encoding.UTF8);
            if (c.Request.HttpMethod == "POST")
            {
                string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                q.Add(HttpUtility.ParseQueryString(body, Encoding.UTF8));
            }
            string path = c.Request.Url.AbsolutePath.TrimEnd('/').ToLower();
            string answer;
            if (path == "/tenpay/verify")
            {
                answer = Verify(q);
                c.Response.ContentType = "text/xml";
            }
            else
            {
                Order o = new Order { Gateway = path.Trim('/'), Fields = q, NotifyId = Guid.NewGuid().ToString("N") };
                o.OrderNo = q["out_trade_no"] ?? q["p2_Order"] ?? q["v_oid"] ?? "";
                o.Amount = q["total_fee"] ?? q["p3_Amt"] ?? q["v_amount"] ?? "";
                o.Attach = q["attach"] ?? q["pa_MP"] ?? q["remark1"] ?? q["body"] ?? "";
                lock (Orders) Orders.Add(o);
                answer = "<html><body>unpaid: " + HttpUtility.HtmlEncode(o.OrderNo) + "</body></html>";
                c.Response.ContentType = "text/html; charset=utf-8";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            c.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Tenpay's notify check: retcode 0 with the order's data, signed, only for a paid order.</summary>
        private string Verify(NameValueCollection q)
        {
            Order o;
            lock (Orders) o = Orders.LastOrDefault(x => x.NotifyId == q["notify_id"] && x.Gateway == "tenpay");
            if (o == null || !o.Paid)
                return "<root><retcode>88</retcode><retmsg>unpaid</retmsg></root>";
            SortedDictionary<string, string> p = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "retcode", "0" }, { "partner", q["partner"] ?? "" }, { "out_trade_no", o.OrderNo },
                { "transaction_id", o.TransactionId }, { "total_fee", o.Amount }
            };
            string signText = string.Join("", p.Where(x => x.Value != "").Select(x => x.Key + "=" + x.Value + "&")) + "key=" + tenpayKey;
            string sign;
            using (MD5 md5 = MD5.Create())
                sign = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(signText))).Replace("-", "");
            return "<root>" + string.Join("", p.Select(x => "<" + x.Key + ">" + SecurityElementEscape(x.Value) + "</" + x.Key + ">")) + "<sign>" + sign + "</sign></root>";
        }

        private static string SecurityElementEscape(string s)
        {
            return System.Security.SecurityElement.Escape(s);
        }
    }
}
