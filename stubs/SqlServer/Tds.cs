// Stand-in for SQL Server, used by 004_Web (DbHelperSQL, Install page) and 002_Core (src/SQL/Manage.cs):
// the TDS side. One Session per client connection: pre-login without encryption, login checked against the
// stand-in's logins, SQL batches and RPC calls of sp_executesql; results go back as TDS tokens with the
// SQL Server types of the columns.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public class Session
    {
        readonly Server srv;
        readonly TcpClient client;
        NetworkStream ns;
        int packetSize = 4096;
        string loginDb;
        string user;
        SqliteDb conn;
        public bool Sysadmin;
        public string Db;

        public Session(Server srv, TcpClient client)
        {
            this.srv = srv;
            this.client = client;
        }

        public void Run()
        {
            try
            {
                ns = client.GetStream();
                byte type;
                bool reset;
                byte[] msg = Read(out type, out reset);
                if (msg == null || type != 0x12) return;
                // pre-login answer: version 11.0, encryption not supported, no instance, no MARS
                Send(new byte[] { 0, 0, 0x1A, 0, 6, 1, 0, 0x20, 0, 1, 2, 0, 0x21, 0, 1, 3, 0, 0x22, 0, 0, 4, 0, 0x22, 0, 1, 0xFF, 11, 0, 8, 0x34, 0, 0, 2, 0, 0 });
                msg = Read(out type, out reset);
                if (msg == null || type != 0x10 || !Login(msg)) return;
                while ((msg = Read(out type, out reset)) != null)
                {
                    Writer w = new Writer(type == 3);
                    bool failed = false;
                    try
                    {
                        if (reset && Db != loginDb) Use(loginDb);
                        if (type == 1 || type == 3) srv.Check(Db);
                        if (type == 1) Batch(Encoding.Unicode.GetString(msg, BitConverter.ToInt32(msg, 0), msg.Length - BitConverter.ToInt32(msg, 0)), null, w);
                        else if (type == 3) Rpc(msg, w);
                        else if (type == 6) w.Done(0x20, 0, 0);
                        else throw new SqlError(40000, "Unsupported request type " + type + ".");
                    }
                    catch (Exception e)
                    {
                        SqlError se = e as SqlError ?? new SqlError(50000, e.Message);
                        w.Error(se, 16);
                        if (type != 3) w.Done(2, 0, 0);
                        failed = true;
                    }
                    Send(w.Finish(failed));
                }
            }
            catch (Exception)
            {
                // the client went away or sent what this stand-in cannot read: the connection ends
            }
            finally
            {
                if (conn != null) conn.Dispose();
                client.Close();
            }
        }

        byte[] Read(out byte type, out bool reset)
        {
            MemoryStream ms = new MemoryStream();
            byte[] h = new byte[8];
            type = 0;
            reset = false;
            while (true)
            {
                if (!Fill(h)) return null;
                type = h[0];
                reset |= (h[1] & 0x18) != 0;
                byte[] b = new byte[(h[2] << 8 | h[3]) - 8];
                if (!Fill(b)) return null;
                ms.Write(b, 0, b.Length);
                if ((h[1] & 1) != 0) return ms.ToArray();
            }
        }

        bool Fill(byte[] b)
        {
            for (int o = 0, r; o < b.Length; o += r)
            {
                if ((r = ns.Read(b, o, b.Length - o)) <= 0) return false;
            }
            return true;
        }

        void Send(byte[] data)
        {
            int off = 0;
            byte id = 0;
            do
            {
                int n = Math.Min(packetSize - 8, data.Length - off);
                byte[] p = new byte[n + 8];
                p[0] = 4;
                p[1] = (byte)(off + n >= data.Length ? 1 : 0);
                p[2] = (byte)((n + 8) >> 8);
                p[3] = (byte)(n + 8);
                p[6] = ++id;
                Buffer.BlockCopy(data, off, p, 8, n);
                ns.Write(p, 0, p.Length);
                off += n;
            } while (off < data.Length);
        }

        bool Login(byte[] m)
        {
            Func<int, byte[]> field = pos => m.Skip(BitConverter.ToUInt16(m, pos)).Take(BitConverter.ToUInt16(m, pos + 2) * 2).ToArray();
            string user = Encoding.Unicode.GetString(field(40));
            // the password is sent with its nibbles swapped and xor-ed with 0xA5
            string pwd = Encoding.Unicode.GetString(field(44).Select(b => (byte)(((b ^ 0xA5) << 4 | (b ^ 0xA5) >> 4) & 0xFF)).ToArray());
            string db = Encoding.Unicode.GetString(field(68));
            Writer w = new Writer(false);
            string[] login = srv.CheckLogin(user, pwd);
            try
            {
                if (login == null) throw new SqlError(18456, "Login failed for user '" + user + "'.");
                Sysadmin = login[1].Split(',').Contains("sysadmin");
                this.user = user;
                Use(db == "" ? login[0] : db);
                loginDb = Db;
            }
            catch (SqlError e)
            {
                if (e.Number != 18456)
                {
                    w.Error(new SqlError(4060, "Cannot open database \"" + db + "\" requested by the login. The login failed."), 11);
                    e = new SqlError(18456, "Login failed for user '" + user + "'.");
                }
                w.Error(e, 14);
                w.Done(2, 0, 0);
                Send(w.Finish(true));
                return false;
            }
            int size = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(m, 8)));
            w.EnvChange(1, Db, "master");
            w.Collation();
            w.EnvChange(4, size.ToString(), packetSize.ToString());
            w.LoginAck();
            w.Done(0, 0, 0);
            Send(w.Finish(false));
            packetSize = size;
            return true;
        }

        void Use(string db)
        {
            string name;
            if (!Sysadmin && !srv.CanOpen(user, db)) throw new SqlError(916, "The server principal \"" + user + "\" is not able to access the database \"" + db + "\" under the current security context.");
            SqliteDb c = srv.Open(db, out name);
            if (conn != null) conn.Dispose();
            conn = c;
            Db = name;
        }

        void Batch(string sql, Dictionary<string, object> args, Writer w)
        {
            foreach (List<Tok> st in TSql.Split(TSql.Tokenize(sql))) Execute(st, args, w);
        }

        void Execute(List<Tok> st, Dictionary<string, object> args, Writer w)
        {
            string w0 = st[0].Lower;
            if (w0 == "use")
            {
                string old = Db;
                Use(st[1].Text);
                w.EnvChange(1, Db, old);
                w.Done(0, 0, 0);
                return;
            }
            if (w0 == "set")
            {
                w.Done(0, 0, 0);
                return;
            }
            bool inMaster = Db.Equals("master", StringComparison.OrdinalIgnoreCase);
            if (w0 == "if")
            {
                int i = st[1].Is("not") ? 2 : 1;
                if (!st[i].Is("exists")) throw new SqlError(102, "Only IF [NOT] EXISTS (...) is supported.");
                int close = TSql.Match(st, i + 1);
                List<Tok> cond = TSql.Tokenize("select exists").Concat(st.GetRange(i + 1, close - i)).ToList();
                bool yes = Convert.ToInt64(conn.Run(TSql.Join(TSql.Translate(cond, Db, inMaster)), args).Rows[0][0]) != 0;
                if (yes == (i == 1) && close + 1 < st.Count) Execute(st.GetRange(close + 1, st.Count - close - 1), args, w);
                else w.Done(0, 0, 0);
                return;
            }
            if (w0 == "create" && st.Count > 2 && st[1].Is("function"))
            {
                // an inline table-valued function (create function f(@p ...) returns table as return (select ...)):
                // its parameters and body are kept in the database, and a call in FROM is replaced by the body
                int open = st.FindIndex(x => x.IsOp("(")), ret = st.FindIndex(x => x.Is("return"));
                conn.Exec("create table if not exists sysfunctions(name nvarchar(128) collate nocase primary key, params nvarchar(4000), body nvarchar(4000))");
                conn.Run("insert into sysfunctions values (@n, @p, @b)", Server.Args("n", st[open - 1].Text,
                    "p", string.Join(",", st.GetRange(open, TSql.Match(st, open) - open).Where(x => x.Kind == 'v').Select(x => x.Text)), "b", TSql.Join(st.GetRange(ret + 1, st.Count - ret - 1))));
                w.Done(0, 0, 0);
                return;
            }
            Result r = srv.Admin(this, st);
            if (r == null)
            {
                st = Inline(st);
                List<Tok> tr = TSql.Translate(st, Db, inMaster);
                string table = null;
                if (w0 == "create" && tr[1].Is("table"))
                {
                    tr = TSql.CreateTable(tr);
                    table = tr[2].Text;
                }
                else if (w0 == "alter" && tr.Count > 4 && tr[1].Is("table") && tr[3].Is("add") && !tr[4].Is("constraint") && !tr[4].Is("primary"))
                {
                    bool id;
                    tr = tr.GetRange(0, 4).Concat(TSql.Column(tr.GetRange(4, tr.Count - 4), out id)).ToList();
                    table = tr[2].Text;
                }
                r = conn.Run(TSql.Join(tr), args);
                if (table != null) Triggers(table);
            }
            int cmd = w0 == "insert" ? 0xC3 : w0 == "delete" ? 0xC4 : w0 == "update" ? 0xC5 : 0xC1;
            if (r.Names.Count > 0) w.Result(r);
            else if (cmd != 0xC1) w.Done(0x10, cmd, r.Changes);
            else w.Done(0, 0, 0);
        }

        /// <summary>Calls of the database's inline table-valued functions after FROM or JOIN, each replaced by the
        /// function's body with its parameters replaced by the call's arguments.</summary>
        List<Tok> Inline(List<Tok> st)
        {
            for (int i = 1; i + 1 < st.Count; i++)
            {
                if (!(st[i - 1].Is("from") || st[i - 1].Is("join")) || !st[i].IsName || !st[i + 1].IsOp("(")
                    || conn.Run("select count(*) from main.sqlite_master where name = 'sysfunctions'", null).Rows[0][0].ToString() == "0")
                    continue;
                Result f = conn.Run("select params, body from sysfunctions where name = @n", Server.Args("n", st[i].Text));
                if (f.Rows.Count == 0) continue;
                int close = TSql.Match(st, i + 1);
                List<List<Tok>> args = TSql.Args(st, i + 1, close);
                List<string> pars = ((string)f.Rows[0][0]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                List<Tok> body = new List<Tok>();
                foreach (Tok t in TSql.Tokenize((string)f.Rows[0][1]))
                {
                    int p = t.Kind == 'v' ? pars.FindIndex(x => x.Equals(t.Text, StringComparison.OrdinalIgnoreCase)) : -1;
                    if (p < 0 || p >= args.Count) body.Add(t);
                    else body.AddRange(new[] { new Tok('o', "(") }.Concat(args[p]).Concat(new[] { new Tok('o', ")") }));
                }
                st = st.GetRange(0, i).Concat(body).Concat(st.GetRange(close + 1, st.Count - close - 1)).ToList();
            }
            return st;
        }

        /// <summary>Values written into bit and datetime columns are converted as SQL Server converts them.</summary>
        void Triggers(string table)
        {
            Func<string, string> q = s => "\"" + s.Replace("\"", "\"\"") + "\"";
            List<string> sets = new List<string>();
            foreach (object[] c in conn.Run("select name, type from pragma_table_info(@t, 'main')", Server.Args("t", table)).Rows)
            {
                string type = Writer.BaseType((string)c[1]);
                if (type == "bit" || type.Contains("date"))
                    sets.Add(q((string)c[0]) + " = mssql_conv(" + q((string)c[0]) + ", '" + (type == "bit" ? "bit" : "datetime") + "')");
            }
            conn.Exec("drop trigger if exists " + q(table + "__conv_i") + "; drop trigger if exists " + q(table + "__conv_u"));
            if (sets.Count == 0) return;
            string body = " begin update " + q(table) + " set " + string.Join(", ", sets) + " where rowid = new.rowid; end;";
            conn.Exec("create trigger " + q(table + "__conv_i") + " after insert on " + q(table) + body
                + "create trigger " + q(table + "__conv_u") + " after update on " + q(table) + body);
        }

        void Rpc(byte[] m, Writer w)
        {
            int p = BitConverter.ToInt32(m, 0);
            int nameLen = BitConverter.ToUInt16(m, p);
            string proc = nameLen == 0xFFFF ? (BitConverter.ToUInt16(m, p + 2) == 10 ? "sp_executesql" : "#" + BitConverter.ToUInt16(m, p + 2))
                : Encoding.Unicode.GetString(m, p + 2, nameLen * 2);
            p += (nameLen == 0xFFFF ? 4 : 2 + nameLen * 2) + 2;
            if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && !proc.EndsWith(".sp_executesql", StringComparison.OrdinalIgnoreCase))
                throw new SqlError(2812, "Could not find stored procedure '" + proc + "'.");
            List<object> values = new List<object>();
            Dictionary<string, object> args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            while (p < m.Length && m[p] != 0x80 && m[p] != 0xFF)
            {
                string name = Encoding.Unicode.GetString(m, p + 1, m[p] * 2);
                p += 2 + m[p] * 2;
                object v = Value(m, ref p);
                if (values.Count < 2) values.Add(v);
                else args[name.TrimStart('@')] = v;
            }
            Batch((string)values[0], args, w);
        }

        /// <summary>One parameter value: int, bit, float, money, datetime, decimal, (n)varchar, (n)char or ntext.</summary>
        static object Value(byte[] m, ref int p)
        {
            byte t = m[p++];
            int len, s;
            if (t == 0x26 || t == 0x68 || t == 0x6D || t == 0x6E || t == 0x6F || t == 0x6A || t == 0x6C)
            {
                int scale = t == 0x6A || t == 0x6C ? m[p + 2] : 0;
                p += t == 0x6A || t == 0x6C ? 3 : 1;
                len = m[p++];
                s = p;
                p += len;
                if (len == 0) return null;
                Func<int, int> i32 = k => BitConverter.ToInt32(m, s + k);
                switch (t)
                {
                    case 0x26: return len == 1 ? m[s] : len == 2 ? BitConverter.ToInt16(m, s) : len == 4 ? i32(0) : BitConverter.ToInt64(m, s);
                    case 0x68: return m[s] != 0;
                    case 0x6D: return len == 4 ? BitConverter.ToSingle(m, s) : BitConverter.ToDouble(m, s);
                    case 0x6E: return (len == 4 ? i32(0) : (long)i32(0) << 32 | (uint)i32(4)) / 10000m;
                    case 0x6F:
                        DateTime d = new DateTime(1900, 1, 1);
                        if (len == 4) return d.AddDays(BitConverter.ToUInt16(m, s)).AddMinutes(BitConverter.ToUInt16(m, s + 2));
                        return d.AddDays(i32(0)).AddTicks((long)Math.Round((uint)i32(4) * 1e7 / 300));
                    default: return new decimal(i32(1), len > 5 ? i32(5) : 0, len > 9 ? i32(9) : 0, m[s] == 0, (byte)scale);
                }
            }
            if (t != 0xE7 && t != 0xEF && t != 0xA7 && t != 0xAF && t != 0x63)
                throw new SqlError(8016, "Unsupported parameter data type 0x" + t.ToString("X2") + ".");
            int max = t == 0x63 ? 0 : BitConverter.ToUInt16(m, p);
            p += t == 0x63 ? 9 : 7;
            byte[] b;
            if (max == 0xFFFF)
            {
                // nvarchar(max): total length, then chunks until a zero length
                if (BitConverter.ToInt64(m, p) == -1) { p += 8; return null; }
                MemoryStream ms = new MemoryStream();
                for (p += 8; (len = BitConverter.ToInt32(m, p)) != 0; p += 4 + len) ms.Write(m, p + 4, len);
                p += 4;
                b = ms.ToArray();
            }
            else
            {
                len = t == 0x63 ? BitConverter.ToInt32(m, p) : BitConverter.ToUInt16(m, p);
                p += t == 0x63 ? 4 : 2;
                if (len == (t == 0x63 ? -1 : 0xFFFF)) return null;
                b = m.Skip(p).Take(len).ToArray();
                p += len;
            }
            return (t == 0xA7 || t == 0xAF ? Encoding.GetEncoding(1252) : Encoding.Unicode).GetString(b);
        }
    }

    /// <summary>Builds the token stream of one answer.</summary>
    public class Writer
    {
        static readonly byte[] CollationBytes = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        readonly MemoryStream ms = new MemoryStream();
        readonly BinaryWriter b;
        readonly bool rpc;
        int lastDone = -1;

        public Writer(bool rpc)
        {
            this.rpc = rpc;
            b = new BinaryWriter(ms, Encoding.Unicode);
        }

        static void BVarChar(BinaryWriter x, string s)
        {
            x.Write((byte)s.Length);
            x.Write(Encoding.Unicode.GetBytes(s));
        }

        void Token(byte token, Action<BinaryWriter> body)
        {
            MemoryStream t = new MemoryStream();
            body(new BinaryWriter(t));
            b.Write(token);
            b.Write((ushort)t.Length);
            b.Write(t.ToArray());
        }

        public void Done(int status, int cmd, long count)
        {
            b.Write(rpc ? (byte)0xFF : (byte)0xFD);
            lastDone = (int)ms.Position;
            b.Write((ushort)(status | 1));
            b.Write((ushort)cmd);
            b.Write(count);
        }

        /// <summary>Closes the answer: the last DONE loses its "more" bit; an RPC ends with its return status.</summary>
        public byte[] Finish(bool error)
        {
            if (rpc)
            {
                b.Write((byte)0x79);
                b.Write(0);
                b.Write((byte)0xFE);
                b.Write((ushort)(error ? 2 : 0));
                b.Write((ushort)0);
                b.Write(0L);
                return ms.ToArray();
            }
            if (lastDone < 0) Done(0, 0, 0);
            byte[] a = ms.ToArray();
            a[lastDone] &= 0xFE;
            return a;
        }

        public void Error(SqlError e, byte cls)
        {
            Token(0xAA, x =>
            {
                x.Write(e.Number);
                x.Write((byte)1);
                x.Write(cls);
                x.Write((ushort)e.Message.Length);
                x.Write(Encoding.Unicode.GetBytes(e.Message));
                BVarChar(x, "127.0.0.1");
                BVarChar(x, "");
                x.Write(1);
            });
        }

        public void EnvChange(byte type, string value, string old)
        {
            Token(0xE3, x =>
            {
                x.Write(type);
                BVarChar(x, value);
                BVarChar(x, old);
            });
        }

        public void Collation()
        {
            Token(0xE3, x =>
            {
                x.Write((byte)7);
                x.Write((byte)5);
                x.Write(CollationBytes);
                x.Write((byte)0);
            });
        }

        public void LoginAck()
        {
            Token(0xAD, x =>
            {
                x.Write((byte)1);
                x.Write(new byte[] { 0x74, 0, 0, 4 });
                BVarChar(x, "Microsoft SQL Server");
                x.Write(new byte[] { 11, 0, 8, 0x34 });
            });
        }

        public static string BaseType(string decl)
        {
            return Regex.Match((decl ?? "").ToLowerInvariant(), @"[a-z0-9_]+").Value;
        }

        /// <summary>Column kind from the declared type, else from the values: i int, l bigint, b bit, f float,
        /// m money, d datetime, n decimal, w nvarchar(max).</summary>
        static char Kind(string decl, List<object[]> rows, int col)
        {
            switch (BaseType(decl))
            {
                case "int": case "integer": case "smallint": case "tinyint": return 'i';
                case "bigint": return 'l';
                case "bit": return 'b';
                case "float": case "real": return 'f';
                case "money": case "smallmoney": return 'm';
                case "datetime": case "smalldatetime": case "date": case "datetime2": return 'd';
                case "decimal": case "numeric": return 'n';
                case "": break;
                default: return 'w';
            }
            List<object> vals = rows.Select(r => r[col]).Where(v => v != null).ToList();
            if (vals.Count == 0 || vals.Any(v => v is string)) return 'w';
            if (vals.Any(v => v is double)) return 'f';
            return vals.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? 'i' : 'l';
        }

        static object Typed(char k, object v)
        {
            CultureInfo ic = CultureInfo.InvariantCulture;
            try
            {
                switch (v == null ? ' ' : k)
                {
                    case ' ': return null;
                    case 'i': return checked((int)Convert.ToInt64(v, ic));
                    case 'l': return Convert.ToInt64(v, ic);
                    case 'b': return (long)SqliteDb.Convert(v, "bit") != 0;
                    case 'f': return Convert.ToDouble(v, ic);
                    case 'm': case 'n': return v is string ? decimal.Parse((string)v, NumberStyles.Float, ic) : Convert.ToDecimal(v, ic);
                    case 'd': return DateTime.ParseExact((string)SqliteDb.Convert(v, "datetime"), "yyyy-MM-dd HH:mm:ss.fff", ic);
                    default: return v is double ? ((double)v).ToString("R", ic) : Convert.ToString(v, ic);
                }
            }
            catch (Exception e) when (!(e is SqlError))
            {
                throw new SqlError(245, "Conversion failed when converting the value '" + v + "' to the column's data type.");
            }
        }

        public void Result(Result r)
        {
            int n = r.Names.Count;
            char[] kinds = Enumerable.Range(0, n).Select(i => Kind(r.DeclTypes[i], r.Rows, i)).ToArray();
            List<object[]> rows = r.Rows.Select(row => row.Select((v, i) => Typed(kinds[i], v)).ToArray()).ToList();
            int[][] ps = r.DeclTypes.Select(d => Regex.Matches(d ?? "", @"\d+").Cast<Match>().Select(x => int.Parse(x.Value)).ToArray()).ToArray();
            b.Write((byte)0x81);
            b.Write((ushort)n);
            for (int i = 0; i < n; i++)
            {
                b.Write(0);
                b.Write((ushort)1);
                int k = "ilbfmdnw".IndexOf(kinds[i]);
                b.Write(new[] { (byte)0x26, (byte)0x26, (byte)0x68, (byte)0x6D, (byte)0x6E, (byte)0x6F, (byte)0x6A, (byte)0xE7 }[k]);
                b.Write(new byte[] { 4, 8, 1, 8, 8, 8, 17, 0xFF }[k]);
                if (kinds[i] == 'n') b.Write(new[] { (byte)(ps[i].Length > 0 ? ps[i][0] : 18), (byte)(ps[i].Length > 1 ? ps[i][1] : 0) });
                if (kinds[i] == 'w')
                {
                    b.Write((byte)0xFF);
                    b.Write(CollationBytes);
                }
                BVarChar(b, r.Names[i]);
            }
            foreach (object[] row in rows)
            {
                b.Write((byte)0xD1);
                for (int i = 0; i < n; i++) Value(kinds[i], row[i], ps[i].Length > 1 ? ps[i][1] : 0);
            }
            Done(0x10, 0xC1, rows.Count);
        }

        void Value(char k, object v, int scale)
        {
            if (k == 'w')
            {
                // nvarchar(max) as PLP: total length, one chunk, terminator
                byte[] data = Encoding.Unicode.GetBytes((string)v ?? "");
                b.Write(v == null ? ulong.MaxValue : (ulong)data.Length);
                if (v == null) return;
                if (data.Length > 0)
                {
                    b.Write(data.Length);
                    b.Write(data);
                }
                b.Write(0);
                return;
            }
            b.Write(v == null ? (byte)0 : k == 'i' ? (byte)4 : k == 'b' ? (byte)1 : k == 'n' ? (byte)17 : (byte)8);
            if (v == null) return;
            switch (k)
            {
                case 'i': b.Write((int)v); break;
                case 'l': b.Write((long)v); break;
                case 'b': b.Write((bool)v); break;
                case 'f': b.Write((double)v); break;
                case 'm':
                    long money = (long)Math.Round((decimal)v * 10000);
                    b.Write((int)(money >> 32));
                    b.Write((uint)money);
                    break;
                case 'd':
                    DateTime d = (DateTime)v;
                    long t = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                    b.Write((int)(d.Date - new DateTime(1900, 1, 1)).TotalDays + (t == 300L * 86400 ? 1 : 0));
                    b.Write((uint)(t % (300L * 86400)));
                    break;
                default:
                    decimal u = Math.Round((decimal)v, scale);
                    for (int i = 0; i < scale; i++) u *= 10;
                    int[] bits = decimal.GetBits(decimal.Truncate(u));
                    b.Write(u >= 0);
                    b.Write(bits[0]);
                    b.Write(bits[1]);
                    b.Write(bits[2]);
                    b.Write(0);
                    break;
            }
        }
    }
}
