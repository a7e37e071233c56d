// Stand-in for SQL Server, used by 004_Web (DbHelperSQL, Install page) and 002_Core (src/SQL/Manage.cs):
// the SQLite layer. Each database is one SQLite file opened through Debian's libsqlite3; the T-SQL
// functions getdate/newid and the conversions of values stored into bit/datetime columns are SQLite functions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>An error answered with a SQL Server error number.</summary>
    public class SqlError : Exception
    {
        public int Number;

        public SqlError(int number, string message) : base(message)
        {
            Number = number;
        }
    }

    /// <summary>Result of a statement: columns with declared types and rows, or the count of changed rows.</summary>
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
        [DllImport(Lib)] static extern int sqlite3_column_bytes16(IntPtr stmt, int i);
        [DllImport(Lib)] static extern int sqlite3_bind_parameter_count(IntPtr stmt);
        [DllImport(Lib)] static extern IntPtr sqlite3_bind_parameter_name(IntPtr stmt, int i);
        [DllImport(Lib)] static extern int sqlite3_bind_int64(IntPtr stmt, int i, long v);
        [DllImport(Lib)] static extern int sqlite3_bind_double(IntPtr stmt, int i, double v);
        [DllImport(Lib, CharSet = CharSet.Unicode)] static extern int sqlite3_bind_text16(IntPtr stmt, int i, string v, int bytes, IntPtr destructor);
        [DllImport(Lib)] static extern int sqlite3_bind_null(IntPtr stmt, int i);

        delegate void Callback(IntPtr ctx, int argc, IntPtr argv);
        [DllImport(Lib)] static extern int sqlite3_create_function_v2(IntPtr db, byte[] name, int args, int textRep, IntPtr app, Callback func, IntPtr step, IntPtr final, IntPtr destroy);
        [DllImport(Lib)] static extern IntPtr sqlite3_user_data(IntPtr ctx);
        [DllImport(Lib)] static extern int sqlite3_value_type(IntPtr v);
        [DllImport(Lib)] static extern long sqlite3_value_int64(IntPtr v);
        [DllImport(Lib)] static extern double sqlite3_value_double(IntPtr v);
        [DllImport(Lib)] static extern IntPtr sqlite3_value_text16(IntPtr v);
        [DllImport(Lib, CharSet = CharSet.Unicode)] static extern void sqlite3_result_text16(IntPtr ctx, string v, int bytes, IntPtr destructor);
        [DllImport(Lib)] static extern void sqlite3_result_int64(IntPtr ctx, long v);
        [DllImport(Lib)] static extern void sqlite3_result_null(IntPtr ctx);
        [DllImport(Lib, CharSet = CharSet.Unicode)] static extern void sqlite3_result_error16(IntPtr ctx, string msg, int bytes);

        static readonly string[] Names = { "getdate", "newid", "mssql_conv", "mssql_pages" };
        static readonly Func<object[], object>[] Functions =
        {
            a => DateText(DateTime.Now),
            a => Guid.NewGuid().ToString().ToUpperInvariant(),
            a => Convert(a[0], (string)a[1]),
            a => Math.Max(System.Convert.ToInt64(a[1]) * 128, File.Exists(Server.LocalPath((string)a[0])) ? (new FileInfo(Server.LocalPath((string)a[0])).Length + 8191) / 8192 : 0),
        };
        static readonly Callback Call = Invoke;

        IntPtr db;

        public SqliteDb(string path)
        {
            if (sqlite3_open_v2(Encoding.UTF8.GetBytes(path + "\0"), out db, 6, IntPtr.Zero) != 0)
            {
                string msg = Error();
                Dispose();
                throw new SqlError(5120, "Unable to open the physical file \"" + path + "\": " + msg);
            }
            sqlite3_busy_timeout(db, 10000);
            for (int i = 0; i < Names.Length; i++)
                sqlite3_create_function_v2(db, Encoding.UTF8.GetBytes(Names[i] + "\0"), i < 2 ? 0 : 2, 1, new IntPtr(i), Call, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        }

        static void Invoke(IntPtr ctx, int argc, IntPtr argv)
        {
            try
            {
                object[] args = new object[argc];
                for (int i = 0; i < argc; i++)
                {
                    IntPtr v = Marshal.ReadIntPtr(argv, i * IntPtr.Size);
                    int t = sqlite3_value_type(v);
                    args[i] = t == 1 ? sqlite3_value_int64(v) : t == 2 ? sqlite3_value_double(v) : t == 5 ? null : (object)Marshal.PtrToStringUni(sqlite3_value_text16(v));
                }
                object r = Functions[sqlite3_user_data(ctx).ToInt32()](args);
                if (r == null) sqlite3_result_null(ctx);
                else if (r is long) sqlite3_result_int64(ctx, (long)r);
                else sqlite3_result_text16(ctx, (string)r, -1, Transient);
            }
            catch (Exception e)
            {
                sqlite3_result_error16(ctx, "#" + ((e as SqlError)?.Number ?? 50000) + " " + e.Message, -1);
            }
        }

        /// <summary>The stored form of a datetime value.</summary>
        public static string DateText(DateTime d)
        {
            return d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        /// <summary>Converts a value stored into a bit or datetime column as SQL Server (us_english) does.</summary>
        public static object Convert(object v, string type)
        {
            string s = (v as string)?.Trim();
            double d;
            if (v == null) return null;
            if (type == "bit")
            {
                if (s == null || double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return System.Convert.ToDouble(s ?? v, CultureInfo.InvariantCulture) != 0 ? 1L : 0L;
                if (s.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1L;
                if (s.Equals("false", StringComparison.OrdinalIgnoreCase) || s == "") return 0L;
                throw new SqlError(245, "Conversion failed when converting the nvarchar value '" + s + "' to data type bit.");
            }
            DateTime t = new DateTime(1900, 1, 1);
            if (s == null) return DateText(t.AddDays(System.Convert.ToDouble(v)));
            if (s != "" && !DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
                throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            if (t.Year < 1753) throw new SqlError(242, "The conversion of a nvarchar data type to a datetime data type resulted in an out-of-range value.");
            return DateText(t);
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
                Result res = new Result();
                IntPtr stmt, p = mem;
                while (true)
                {
                    if (sqlite3_prepare16_v2(db, p, -1, out stmt, out p) != 0) throw Fail();
                    if (stmt == IntPtr.Zero) return res;
                    try
                    {
                        res = Step(stmt, args);
                    }
                    finally
                    {
                        sqlite3_finalize(stmt);
                    }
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
                string name = Marshal.PtrToStringAnsi(sqlite3_bind_parameter_name(stmt, i));
                object v;
                if (args == null || !args.TryGetValue(name.Substring(1), out v)) throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".");
                if (v is bool) v = (bool)v ? 1L : 0L;
                if (v == null) sqlite3_bind_null(stmt, i);
                else if (v is long || v is int || v is short || v is byte) sqlite3_bind_int64(stmt, i, System.Convert.ToInt64(v));
                else if (v is double || v is float || v is decimal) sqlite3_bind_double(stmt, i, System.Convert.ToDouble(v));
                else sqlite3_bind_text16(stmt, i, v is DateTime ? DateText((DateTime)v) : v.ToString(), -1, Transient);
            }
            Result res = new Result();
            int n = sqlite3_column_count(stmt), rc;
            for (int i = 0; i < n; i++)
            {
                res.Names.Add(Marshal.PtrToStringUni(sqlite3_column_name16(stmt, i)));
                res.DeclTypes.Add(Marshal.PtrToStringUni(sqlite3_column_decltype16(stmt, i)));
            }
            while ((rc = sqlite3_step(stmt)) == 100)
            {
                object[] row = new object[n];
                for (int i = 0; i < n; i++)
                {
                    int t = sqlite3_column_type(stmt, i);
                    if (t == 1) row[i] = sqlite3_column_int64(stmt, i);
                    else if (t == 2) row[i] = sqlite3_column_double(stmt, i);
                    else if (t != 5) row[i] = Marshal.PtrToStringUni(sqlite3_column_text16(stmt, i), sqlite3_column_bytes16(stmt, i) / 2);
                }
                res.Rows.Add(row);
            }
            if (rc != 101) throw Fail();
            res.Changes = sqlite3_changes(db);
            return res;
        }

        /// <summary>The SQLite error as the SQL Server error the callers would see.</summary>
        SqlError Fail()
        {
            string m = Error();
            Match x = Regex.Match(m, @"^#(\d+) (.*)$");
            if (x.Success) return new SqlError(int.Parse(x.Groups[1].Value), x.Groups[2].Value);
            x = Regex.Match(m, @"^no such (table|column): (main\.)?(.*)$");
            if (x.Success) return new SqlError(x.Groups[1].Value == "table" ? 208 : 207, "Invalid " + (x.Groups[1].Value == "table" ? "object" : "column") + " name '" + x.Groups[3].Value + "'.");
            if (m.StartsWith("UNIQUE")) return new SqlError(2627, "Violation of PRIMARY KEY or UNIQUE KEY constraint: " + m);
            return new SqlError(102, "Incorrect syntax or unsupported statement: " + m);
        }

        public void Dispose()
        {
            sqlite3_close_v2(db);
            db = IntPtr.Zero;
        }
    }
}
