// Stand-in for SQL Server, used by 004_Web (DbHelperSQL, Install page) and 002_Core (src/SQL/Manage.cs):
// the SQLite layer. Each database is one SQLite file opened through Debian's libsqlite3; the T-SQL
// functions the callers use (getdate, newid) and the value conversions of bit/datetime columns are
// registered as SQLite functions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>An error to answer with a SQL Server error number.</summary>
    public class SqlError : Exception
    {
        public int Number;

        public SqlError(int number, string message) : base(message)
        {
            Number = number;
        }
    }

    /// <summary>One result of a statement: columns with declared types and the rows, or a row count.</summary>
    public class Result
    {
        public List<string> Names = new List<string>();
        public List<string> DeclTypes = new List<string>();
        public List<object[]> Rows = new List<object[]>();
        public int Changes;
    }

    public class SqliteDb : IDisposable
    {
        const string Lib = "libsqlite3.so.0";
        static readonly IntPtr Transient = new IntPtr(-1);

        [DllImport(Lib)] static extern int sqlite3_open_v2(byte[] file, out IntPtr db, int flags, IntPtr vfs);
        [DllImport(Lib)] static extern int sqlite3_close_v2(IntPtr db);
        [DllImport(Lib)] static extern int sqlite3_busy_timeout(IntPtr db, int ms);
        [DllImport(Lib)] static extern IntPtr sqlite3_errmsg16(IntPtr db);
        [DllImport(Lib)] static extern int sqlite3_prepare16_v2(IntPtr db, IntPtr sql, int bytes, out IntPtr stmt, out IntPtr tail);
        [DllImport(Lib)] static extern int sqlite3_step(IntPtr stmt);
        [DllImport(Lib)] static extern int sqlite3_finalize(IntPtr stmt);
        [DllImport(Lib)] static extern int sqlite3_changes(IntPtr db);
        [DllImport(Lib)] static extern int sqlite3_column_count(IntPtr stmt);
        [DllImport(Lib)] static extern IntPtr sqlite3_column_name16(IntPtr stmt, int i);
        [DllImport(Lib)] static extern IntPtr sqlite3_column_decltype16(IntPtr stmt, int i);
        [DllImport(Lib)] static extern int sqlite3_column_type(IntPtr stmt, int i);
        [DllImport(Lib)] static extern long sqlite3_column_int64(IntPtr stmt, int i);
        [DllImport(Lib)] static extern double sqlite3_column_double(IntPtr stmt, int i);
        [DllImport(Lib)] static extern IntPtr sqlite3_column_text16(IntPtr stmt, int i);
        [DllImport(Lib)] static extern IntPtr sqlite3_column_blob(IntPtr stmt, int i);
        [DllImport(Lib)] static extern int sqlite3_column_bytes(IntPtr stmt, int i);
        [DllImport(Lib)] static extern int sqlite3_column_bytes16(IntPtr stmt, int i);
        [DllImport(Lib)] static extern int sqlite3_bind_parameter_count(IntPtr stmt);
        [DllImport(Lib)] static extern IntPtr sqlite3_bind_parameter_name(IntPtr stmt, int i);
        [DllImport(Lib)] static extern int sqlite3_bind_int64(IntPtr stmt, int i, long v);
        [DllImport(Lib)] static extern int sqlite3_bind_double(IntPtr stmt, int i, double v);
        [DllImport(Lib, CharSet = CharSet.Unicode)] static extern int sqlite3_bind_text16(IntPtr stmt, int i, string v, int bytes, IntPtr destructor);
        [DllImport(Lib)] static extern int sqlite3_bind_blob(IntPtr stmt, int i, byte[] v, int bytes, IntPtr destructor);
        [DllImport(Lib)] static extern int sqlite3_bind_null(IntPtr stmt, int i);

        delegate void FuncCallback(IntPtr ctx, int argc, IntPtr argv);
        [DllImport(Lib)] static extern int sqlite3_create_function_v2(IntPtr db, byte[] name, int args, int textRep, IntPtr app, FuncCallback func, IntPtr step, IntPtr final, IntPtr destroy);
        [DllImport(Lib)] static extern int sqlite3_value_type(IntPtr v);
        [DllImport(Lib)] static extern long sqlite3_value_int64(IntPtr v);
        [DllImport(Lib)] static extern double sqlite3_value_double(IntPtr v);
        [DllImport(Lib)] static extern IntPtr sqlite3_value_text16(IntPtr v);
        [DllImport(Lib, CharSet = CharSet.Unicode)] static extern void sqlite3_result_text16(IntPtr ctx, string v, int bytes, IntPtr destructor);
        [DllImport(Lib)] static extern void sqlite3_result_int64(IntPtr ctx, long v);
        [DllImport(Lib)] static extern void sqlite3_result_null(IntPtr ctx);
        [DllImport(Lib, CharSet = CharSet.Unicode)] static extern void sqlite3_result_error16(IntPtr ctx, string msg, int bytes);

        static readonly Dictionary<string, Func<object[], object>> Functions = new Dictionary<string, Func<object[], object>>
        {
            { "getdate", a => DateText(DateTime.Now) },
            { "newid", a => Guid.NewGuid().ToString().ToUpperInvariant() },
            { "mssql_conv", a => Convert(a[0], (string)a[1]) },
            { "mssql_pages", a => FilePages((string)a[0], System.Convert.ToInt64(a[1])) },
        };
        static readonly List<FuncCallback> keep = new List<FuncCallback>();

        IntPtr db;

        public SqliteDb(string path)
        {
            if (sqlite3_open_v2(Encoding.UTF8.GetBytes(path + "\0"), out db, 6, IntPtr.Zero) != 0)
            {
                string msg = Error();
                sqlite3_close_v2(db);
                throw new SqlError(5120, "Unable to open the physical file \"" + path + "\": " + msg);
            }
            sqlite3_busy_timeout(db, 10000);
            foreach (var f in Functions)
            {
                Func<object[], object> fn = f.Value;
                FuncCallback cb = (ctx, argc, argv) => Call(fn, ctx, argc, argv);
                lock (keep) keep.Add(cb);
                int n = f.Key == "getdate" || f.Key == "newid" ? 0 : f.Key == "mssql_conv" || f.Key == "mssql_pages" ? 2 : -1;
                sqlite3_create_function_v2(db, Encoding.UTF8.GetBytes(f.Key + "\0"), n, 1, IntPtr.Zero, cb, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            }
        }

        static void Call(Func<object[], object> fn, IntPtr ctx, int argc, IntPtr argv)
        {
            try
            {
                object[] args = new object[argc];
                for (int i = 0; i < argc; i++)
                {
                    IntPtr v = Marshal.ReadIntPtr(argv, i * IntPtr.Size);
                    switch (sqlite3_value_type(v))
                    {
                        case 1: args[i] = sqlite3_value_int64(v); break;
                        case 2: args[i] = sqlite3_value_double(v); break;
                        case 5: args[i] = null; break;
                        default: args[i] = Marshal.PtrToStringUni(sqlite3_value_text16(v)); break;
                    }
                }
                object r = fn(args);
                if (r == null) sqlite3_result_null(ctx);
                else if (r is long) sqlite3_result_int64(ctx, (long)r);
                else sqlite3_result_text16(ctx, r.ToString(), -1, Transient);
            }
            catch (SqlError e)
            {
                sqlite3_result_error16(ctx, "#" + e.Number + " " + e.Message, -1);
            }
        }

        /// <summary>The stored form of a datetime value.</summary>
        public static string DateText(DateTime d)
        {
            return d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        /// <summary>Converts a value stored into a bit or datetime column as SQL Server (us_english) would.</summary>
        public static object Convert(object v, string type)
        {
            if (v == null) return null;
            string s = v as string;
            if (type == "bit")
            {
                if (s == null) return System.Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0 ? 1L : 0L;
                s = s.Trim();
                double d;
                if (s.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1L;
                if (s.Equals("false", StringComparison.OrdinalIgnoreCase) || s == "") return 0L;
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d != 0 ? 1L : 0L;
                throw new SqlError(245, "Conversion failed when converting the nvarchar value '" + s + "' to data type bit.");
            }
            if (s == null) return DateText(new DateTime(1900, 1, 1).AddDays(System.Convert.ToDouble(v, CultureInfo.InvariantCulture)));
            DateTime t;
            if (s.Trim() == "") return DateText(new DateTime(1900, 1, 1));
            if (!DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out t))
                throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            return DateText(t);
        }

        /// <summary>Size of a database file in 8 KB pages: the declared size, or more when the file has grown.</summary>
        static object FilePages(string path, long sizeMb)
        {
            FileInfo f = new FileInfo(Server.LocalPath(path));
            return Math.Max(sizeMb * 128, f.Exists ? (f.Length + 8191) / 8192 : 0);
        }

        string Error()
        {
            return Marshal.PtrToStringUni(sqlite3_errmsg16(db));
        }

        public void Exec(string sql)
        {
            Run(sql, null);
        }

        /// <summary>Runs the statements of sql (SQLite dialect) and returns the result of the last one.</summary>
        public Result Run(string sql, Dictionary<string, object> args)
        {
            IntPtr mem = Marshal.StringToHGlobalUni(sql);
            try
            {
                IntPtr p = mem;
                Result res = null;
                while (true)
                {
                    IntPtr stmt, tail;
                    if (sqlite3_prepare16_v2(db, p, -1, out stmt, out tail) != 0) throw Fail();
                    if (stmt == IntPtr.Zero) return res ?? new Result();
                    try
                    {
                        res = Step(stmt, args);
                    }
                    finally
                    {
                        sqlite3_finalize(stmt);
                    }
                    p = tail;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(mem);
            }
        }

        Result Step(IntPtr stmt, Dictionary<string, object> args)
        {
            for (int i = 1; i <= sqlite3_bind_parameter_count(stmt); i++)
            {
                string name = Marshal.PtrToStringAnsi(sqlite3_bind_parameter_name(stmt, i)) ?? "";
                object v;
                if (args == null || !args.TryGetValue(name.TrimStart('@', ':', '$'), out v))
                    throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".");
                Bind(stmt, i, v);
            }
            Result res = new Result();
            int n = sqlite3_column_count(stmt);
            for (int i = 0; i < n; i++)
            {
                res.Names.Add(Marshal.PtrToStringUni(sqlite3_column_name16(stmt, i)));
                res.DeclTypes.Add(Marshal.PtrToStringUni(sqlite3_column_decltype16(stmt, i)));
            }
            int rc;
            while ((rc = sqlite3_step(stmt)) == 100)
            {
                object[] row = new object[n];
                for (int i = 0; i < n; i++)
                {
                    switch (sqlite3_column_type(stmt, i))
                    {
                        case 1: row[i] = sqlite3_column_int64(stmt, i); break;
                        case 2: row[i] = sqlite3_column_double(stmt, i); break;
                        case 3: row[i] = Marshal.PtrToStringUni(sqlite3_column_text16(stmt, i), sqlite3_column_bytes16(stmt, i) / 2); break;
                        case 4:
                            byte[] b = new byte[sqlite3_column_bytes(stmt, i)];
                            if (b.Length > 0) Marshal.Copy(sqlite3_column_blob(stmt, i), b, 0, b.Length);
                            row[i] = b;
                            break;
                    }
                }
                res.Rows.Add(row);
            }
            if (rc != 101) throw Fail();
            res.Changes = sqlite3_changes(db);
            return res;
        }

        static void Bind(IntPtr stmt, int i, object v)
        {
            if (v == null || v is DBNull) sqlite3_bind_null(stmt, i);
            else if (v is bool) sqlite3_bind_int64(stmt, i, (bool)v ? 1 : 0);
            else if (v is long || v is int || v is short || v is byte) sqlite3_bind_int64(stmt, i, System.Convert.ToInt64(v));
            else if (v is double || v is float || v is decimal) sqlite3_bind_double(stmt, i, System.Convert.ToDouble(v));
            else if (v is DateTime) sqlite3_bind_text16(stmt, i, DateText((DateTime)v), -1, Transient);
            else if (v is Guid) sqlite3_bind_text16(stmt, i, v.ToString().ToUpperInvariant(), -1, Transient);
            else if (v is byte[]) sqlite3_bind_blob(stmt, i, (byte[])v, ((byte[])v).Length, Transient);
            else sqlite3_bind_text16(stmt, i, v.ToString(), -1, Transient);
        }

        /// <summary>Turns the SQLite error into the SQL Server error the callers would see.</summary>
        SqlError Fail()
        {
            string m = Error();
            if (m.StartsWith("#"))
            {
                int sp = m.IndexOf(' ');
                return new SqlError(int.Parse(m.Substring(1, sp - 1)), m.Substring(sp + 1));
            }
            string[][] map =
            {
                new[] { "no such table: ", "208", "Invalid object name '{0}'." },
                new[] { "no such column: ", "207", "Invalid column name '{0}'." },
                new[] { "table ", "2714", "There is already an object named '{0}' in the database." },
                new[] { "UNIQUE constraint failed: ", "2627", "Violation of UNIQUE KEY constraint. Cannot insert duplicate key ({0})." },
            };
            foreach (string[] e in map)
            {
                if (m.StartsWith(e[0]) && (e[1] != "2714" || m.EndsWith(" already exists")))
                {
                    string name = m.Substring(e[0].Length).Replace(" already exists", "");
                    return new SqlError(int.Parse(e[1]), string.Format(e[2], name.Replace("main.", "")));
                }
            }
            return new SqlError(102, "Incorrect syntax or unsupported statement: " + m);
        }

        public void Dispose()
        {
            if (db != IntPtr.Zero) sqlite3_close_v2(db);
            db = IntPtr.Zero;
        }
    }
}
