// Stand-in for the SQL query web service that 001_QzTaskPlanService (Helper/FastLib.cs) calls:
// GET <prefix>FastServices/FastPageService_test.svc/SystemQuery?SQL=..&SQLKey=..&sign=..
// It checks the sign as FastLib.GetSign makes it, decrypts the SQL as FastLib.EncryptDES encrypts it (twice;
// text that is not DES/base64 is taken as it is), runs it on PostgreSQL and answers a ReturnModel as JSON:
// for the query key BackInfo is the rows as a JSON string (a serialized DataTable), for the execute key the
// number of rows affected; on a refusal or an SQL error ReturnState is false and BackInfo the reason.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Npgsql;

namespace SystemQuery
{
    public class QueryServer
    {
        public const string ServicePath = "/FastServices/FastPageService_test.svc/SystemQuery";

        // The keys FastLib sends and signs with.
        public string SignKey = "SIGN_KEY_PLACEHOLDER";
        public string QueryKey = "QUERY_SQL_KEY_PLACEHOLDER";
        public string ExecuteKey = "EXECUTE_SQL_KEY_PLACEHOLDER";

        private readonly HttpListener listener = new HttpListener();
        private readonly string connectionString;
        private Thread thread;

        /// <summary>
        /// HttpListener on the given prefix (e.g. "http://127.0.0.1:8090/"); Start and Stop let tests run it in-process.
        /// </summary>
        public QueryServer(string prefix, string connectionString)
        {
            listener.Prefixes.Add(prefix);
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Runs the schema file (CREATE TABLE IF NOT EXISTS ...), so the tables exist before the first request.
        /// </summary>
        public void CreateSchema(string schemaFile)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(connectionString))
            using (NpgsqlCommand cmd = new NpgsqlCommand(File.ReadAllText(schemaFile), conn))
            {
                conn.Open();
                cmd.ExecuteNonQuery();
            }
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
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            int status = 200;
            object answer;
            string raw = context.Request.RawUrl;
            int q = raw.IndexOf('?');
            if (!(q < 0 ? raw : raw.Substring(0, q)).EndsWith(ServicePath, StringComparison.OrdinalIgnoreCase))
            {
                status = 404;
                answer = new { ReturnState = false, BackInfo = "not found" };
            }
            else
            {
                answer = Answer(HttpUtility.ParseQueryString(q < 0 ? "" : raw.Substring(q + 1), Encoding.UTF8));
            }
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        private object Answer(NameValueCollection pars)
        {
            string sqlKey = pars["SQLKey"];
            if (pars["SQL"] == null || sqlKey == null || pars["sign"] != Sign(pars))
            {
                return new { ReturnState = false, BackInfo = "bad sign" };
            }
            if (sqlKey != QueryKey && sqlKey != ExecuteKey)
            {
                return new { ReturnState = false, BackInfo = "bad SQLKey" };
            }
            string sql = Decrypt(Decrypt(pars["SQL"]));
            try
            {
                using (NpgsqlConnection conn = new NpgsqlConnection(connectionString))
                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
                {
                    conn.Open();
                    if (sqlKey == ExecuteKey)
                    {
                        return new { ReturnState = true, BackInfo = cmd.ExecuteNonQuery() };
                    }
                    DataTable table = new DataTable();
                    new NpgsqlDataAdapter(cmd).Fill(table);
                    return new { ReturnState = true, BackInfo = JsonConvert.SerializeObject(table) };
                }
            }
            catch (Exception ex)
            {
                return new { ReturnState = false, BackInfo = ex.Message };
            }
        }

        /// <summary>
        /// HMAC-SHA1 (SignKey) over the sorted "name+value" strings of every parameter but sign, upper-case hex.
        /// </summary>
        private string Sign(NameValueCollection pars)
        {
            List<string> parts = new List<string>();
            foreach (string name in pars)
            {
                if (name != null && name.ToLower() != "sign")
                {
                    parts.Add(name + pars[name]);
                }
            }
            parts.Sort();
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(SignKey)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(string.Concat(parts)));
                return BitConverter.ToString(hash).Replace("-", "").ToUpper();
            }
        }

        /// <summary>
        /// DES-CBC with the 8-character key and IV FastLib uses, base64 in; the input itself when it is not such text.
        /// </summary>
        private static string Decrypt(string text)
        {
            try
            {
                byte[] input = Convert.FromBase64String(text);
                using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
                using (ICryptoTransform decryptor = des.CreateDecryptor(Encoding.UTF8.GetBytes("KEY_8CHR"), Encoding.UTF8.GetBytes("IV_8CHRS")))
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(input, 0, input.Length)).Replace("\0", "");
                }
            }
            catch (Exception)
            {
                return text;
            }
        }
    }
}
