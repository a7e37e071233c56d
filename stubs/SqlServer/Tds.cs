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
                    if (reset && Db != loginDb) Use(loginDb);
                    Writer w = new Writer(type == 3);
                    bool failed = false;
                    try
                    {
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
            catch (IOException) { }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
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
            Result r = srv.Admin(this, st);
            if (r == null)
            {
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

        static object Value(byte[] m, ref int p)
        {
            byte t = m[p++];
            int len;
            switch (t)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                    len = m[p + 1];
                    p += 2 + len;
                    return len == 0 ? null : Fixed(t, m, p - len, len);
                case 0x6A: case 0x6C:
                    byte scale = m[p + 2];
                    len = m[p + 3];
                    p += 4 + len;
                    if (len == 0) return null;
                    int s = p - len;
                    Func<int, int> part = k => len > 1 + k * 4 ? BitConverter.ToInt32(m, s + 1 + k * 4) : 0;
                    return new decimal(part(0), part(1), part(2), m[s] == 0, scale);
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD: case 0x63: case 0x23: case 0x22:
                    bool lng = t == 0x63 || t == 0x23 || t == 0x22;
                    int max = lng ? -1 : BitConverter.ToUInt16(m, p);
                    p += (lng ? 4 : 2) + (t == 0xA5 || t == 0xAD || t == 0x22 ? 0 : 5);
                    byte[] b = null;
                    if (max == 0xFFFF)
                    {
                        if (BitConverter.ToUInt64(m, p) == ulong.MaxValue) { p += 8; return null; }
                        MemoryStream ms = new MemoryStream();
                        for (p += 8; (len = BitConverter.ToInt32(m, p)) != 0; p += 4 + len) ms.Write(m, p + 4, len);
                        p += 4;
                        b = ms.ToArray();
                    }
                    else
                    {
                        len = lng ? BitConverter.ToInt32(m, p) : BitConverter.ToUInt16(m, p);
                        p += lng ? 4 : 2;
                        if (len == (lng ? -1 : 0xFFFF)) return null;
                        b = m.Skip(p).Take(len).ToArray();
                        p += len;
                    }
                    if (t == 0xA5 || t == 0xAD || t == 0x22) return b;
                    return t == 0xE7 || t == 0xEF || t == 0x63 ? Encoding.Unicode.GetString(b) : Encoding.GetEncoding(1252).GetString(b);
                default:
                    throw new SqlError(8016, "Unsupported parameter data type 0x" + t.ToString("X2") + ".");
            }
        }

        static object Fixed(byte t, byte[] m, int p, int len)
        {
            switch (t)
            {
                case 0x26: return len == 1 ? m[p] : len == 2 ? BitConverter.ToInt16(m, p) : len == 4 ? BitConverter.ToInt32(m, p) : BitConverter.ToInt64(m, p);
                case 0x68: return m[p] != 0;
                case 0x6D: return len == 4 ? BitConverter.ToSingle(m, p) : BitConverter.ToDouble(m, p);
                case 0x6E: return (len == 4 ? BitConverter.ToInt32(m, p) : (long)BitConverter.ToInt32(m, p) << 32 | BitConverter.ToUInt32(m, p + 4)) / 10000m;
                case 0x6F:
                    DateTime d = new DateTime(1900, 1, 1);
                    if (len == 4) return d.AddDays(BitConverter.ToUInt16(m, p)).AddMinutes(BitConverter.ToUInt16(m, p + 2));
                    return d.AddDays(BitConverter.ToInt32(m, p)).AddTicks((long)Math.Round(BitConverter.ToUInt32(m, p + 4) * 1e7 / 300));
                default: return new Guid(m.Skip(p).Take(16).ToArray());
            }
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
            if (decl == null) return "";
            string s = decl.ToLowerInvariant().Replace("\"", "").Trim();
            int p = s.IndexOf('(');
            return (p < 0 ? s : s.Substring(0, p)).Trim();
        }

        /// <summary>Column kind: i int, l bigint, s smallint, t tinyint, b bit, f float, m money, d datetime,
        /// n decimal, g uniqueidentifier, w nvarchar(max), x varbinary(max).</summary>
        static char Kind(string decl, List<object[]> rows, int col)
        {
            switch (BaseType(decl))
            {
                case "int": case "integer": return 'i';
                case "bigint": return 'l';
                case "smallint": return 's';
                case "tinyint": return 't';
                case "bit": return 'b';
                case "float": case "real": case "double": return 'f';
                case "money": case "smallmoney": return 'm';
                case "datetime": case "smalldatetime": case "date": case "datetime2": return 'd';
                case "decimal": case "numeric": return 'n';
                case "uniqueidentifier": return 'g';
                case "nvarchar": case "varchar": case "nchar": case "char": case "ntext": case "text": case "sysname": case "xml": return 'w';
                case "varbinary": case "binary": case "image": case "blob": return 'x';
            }
            List<object> vals = rows.Select(r => r[col]).Where(v => v != null).ToList();
            if (vals.Count == 0 || vals.Any(v => v is string)) return 'w';
            if (vals.Any(v => v is byte[])) return 'x';
            if (vals.Any(v => v is double)) return 'f';
            return vals.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? 'i' : 'l';
        }

        static object Typed(char k, object v)
        {
            if (v == null) return null;
            CultureInfo ic = CultureInfo.InvariantCulture;
            try
            {
                switch (k)
                {
                    case 'i': return v is string ? int.Parse((string)v, ic) : checked((int)Convert.ToInt64(v));
                    case 'l': return Convert.ToInt64(v, ic);
                    case 's': return Convert.ToInt16(v, ic);
                    case 't': return Convert.ToByte(v, ic);
                    case 'b': return (long)SqliteDb.Convert(v, "bit") != 0;
                    case 'f': return Convert.ToDouble(v, ic);
                    case 'm': case 'n': return v is string ? decimal.Parse((string)v, NumberStyles.Float, ic) : Convert.ToDecimal(v, ic);
                    case 'd': return DateTime.ParseExact((string)SqliteDb.Convert(v, "datetime"), "yyyy-MM-dd HH:mm:ss.fff", ic);
                    case 'g': return v is byte[] ? new Guid((byte[])v) : Guid.Parse(v.ToString());
                    case 'x': return v as byte[] ?? Encoding.Unicode.GetBytes(v.ToString());
                    default: return v is double ? ((double)v).ToString("R", ic) : v is byte[] ? "0x" + BitConverter.ToString((byte[])v).Replace("-", "") : Convert.ToString(v, ic);
                }
            }
            catch (SqlError) { throw; }
            catch (Exception)
            {
                throw new SqlError(245, "Conversion failed when converting the value '" + v + "' to the column's data type.");
            }
        }

        public void Result(Result r)
        {
            int n = r.Names.Count;
            char[] kinds = new char[n];
            for (int i = 0; i < n; i++) kinds[i] = Kind(r.DeclTypes[i], r.Rows, i);
            List<object[]> rows = r.Rows.Select(row => row.Select((v, i) => Typed(kinds[i], v)).ToArray()).ToList();
            int[][] args = r.DeclTypes.Select(d => Regex.Matches(d ?? "", @"\d+").Cast<Match>().Select(x => int.Parse(x.Value)).ToArray()).ToArray();
            b.Write((byte)0x81);
            b.Write((ushort)n);
            for (int i = 0; i < n; i++)
            {
                int[] ps = args[i];
                b.Write(0);
                b.Write((ushort)1);
                switch (kinds[i])
                {
                    case 'i': b.Write(new byte[] { 0x26, 4 }); break;
                    case 'l': b.Write(new byte[] { 0x26, 8 }); break;
                    case 's': b.Write(new byte[] { 0x26, 2 }); break;
                    case 't': b.Write(new byte[] { 0x26, 1 }); break;
                    case 'b': b.Write(new byte[] { 0x68, 1 }); break;
                    case 'f': b.Write(new byte[] { 0x6D, 8 }); break;
                    case 'm': b.Write(new byte[] { 0x6E, 8 }); break;
                    case 'd': b.Write(new byte[] { 0x6F, 8 }); break;
                    case 'g': b.Write(new byte[] { 0x24, 16 }); break;
                    case 'n': b.Write(new byte[] { 0x6A, 17, (byte)(ps.Length > 0 ? ps[0] : 18), (byte)(ps.Length > 1 ? ps[1] : 0) }); break;
                    case 'w': b.Write(new byte[] { 0xE7, 0xFF, 0xFF }); b.Write(CollationBytes); break;
                    default: b.Write(new byte[] { 0xA5, 0xFF, 0xFF }); break;
                }
                BVarChar(b, r.Names[i]);
            }
            foreach (object[] row in rows)
            {
                b.Write((byte)0xD1);
                for (int i = 0; i < n; i++) Value(kinds[i], row[i], args[i].Length > 1 ? args[i][1] : 0);
            }
            Done(0x10, 0xC1, rows.Count);
        }

        void Value(char k, object v, int scale)
        {
            if (k == 'w' || k == 'x')
            {
                if (v == null)
                {
                    b.Write(ulong.MaxValue);
                    return;
                }
                byte[] data = k == 'w' ? Encoding.Unicode.GetBytes((string)v) : (byte[])v;
                b.Write((ulong)data.Length);
                if (data.Length > 0)
                {
                    b.Write(data.Length);
                    b.Write(data);
                }
                b.Write(0);
                return;
            }
            if (v == null)
            {
                b.Write((byte)0);
                return;
            }
            switch (k)
            {
                case 'i': b.Write((byte)4); b.Write((int)v); break;
                case 'l': b.Write((byte)8); b.Write((long)v); break;
                case 's': b.Write((byte)2); b.Write((short)v); break;
                case 't': b.Write((byte)1); b.Write((byte)v); break;
                case 'b': b.Write((byte)1); b.Write((bool)v ? (byte)1 : (byte)0); break;
                case 'f': b.Write((byte)8); b.Write((double)v); break;
                case 'g': b.Write((byte)16); b.Write(((Guid)v).ToByteArray()); break;
                case 'm':
                    long money = (long)Math.Round((decimal)v * 10000);
                    b.Write((byte)8);
                    b.Write((int)(money >> 32));
                    b.Write((uint)money);
                    break;
                case 'd':
                    DateTime d = (DateTime)v;
                    long t = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                    int days = (int)(d.Date - new DateTime(1900, 1, 1)).TotalDays;
                    if (t >= 300L * 86400) { days++; t = 0; }
                    b.Write((byte)8);
                    b.Write(days);
                    b.Write((uint)t);
                    break;
                default:
                    decimal u = Math.Round((decimal)v, scale);
                    for (int i = 0; i < scale; i++) u *= 10;
                    int[] bits = decimal.GetBits(decimal.Truncate(u));
                    b.Write((byte)17);
                    b.Write(u >= 0 ? (byte)1 : (byte)0);
                    b.Write(bits[0]);
                    b.Write(bits[1]);
                    b.Write(bits[2]);
                    b.Write(0);
                    break;
            }
        }
    }
}
