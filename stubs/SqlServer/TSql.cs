// Stand-in for SQL Server, used by 004_Web (DbHelperSQL, Install page) and 002_Core (src/SQL/Manage.cs):
// the T-SQL side. A tokenizer splits a batch into statements and rewrites each one into SQLite's dialect
// at token level (top N, bracket names, multi-part names, T-SQL functions, CREATE TABLE forms).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public class Tok
    {
        /// <summary>w word, q quoted name, s string, n number, v variable, o operator.</summary>
        public char Kind;
        public string Text;

        public Tok(char kind, string text)
        {
            Kind = kind;
            Text = text;
        }

        public bool Is(string word)
        {
            return Kind == 'w' && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsOp(string op)
        {
            return Kind == 'o' && Text == op;
        }

        public bool IsName
        {
            get { return Kind == 'w' || Kind == 'q'; }
        }

        public string Lower
        {
            get { return Text.ToLowerInvariant(); }
        }

        public string Sql
        {
            get
            {
                if (Kind == 'q') return "\"" + Text.Replace("\"", "\"\"") + "\"";
                if (Kind == 's') return "'" + Text.Replace("'", "''") + "'";
                return Text;
            }
        }
    }

    public static class TSql
    {
        public const string Version = "Microsoft SQL Server 2012 - 11.0 (stand-in over SQLite)";

        static readonly Regex Lexer = new Regex(@"\s+|--[^\n]*|/\*.*?(\*/|$)|N?'(?<s>([^']|'')*)'|\[(?<q>([^\]]|\]\])*)\]|""(?<d>([^""]|"""")*)"""
            + @"|(?<n>(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?)|(?<v>@@?\w+)|(?<w>[\w#$]+)|(?<o><=|>=|<>|!=|\|\||.)", RegexOptions.Singleline | RegexOptions.IgnoreCase);

        public static List<Tok> Tokenize(string sql)
        {
            List<Tok> res = new List<Tok>();
            foreach (Match m in Lexer.Matches(sql))
            {
                if (m.Groups["s"].Success) res.Add(new Tok('s', m.Groups["s"].Value.Replace("''", "'")));
                else if (m.Groups["q"].Success) res.Add(new Tok('q', m.Groups["q"].Value.Replace("]]", "]")));
                else if (m.Groups["d"].Success) res.Add(new Tok('q', m.Groups["d"].Value.Replace("\"\"", "\"")));
                else foreach (string g in new[] { "n", "v", "w", "o" })
                {
                    if (m.Groups[g].Success) res.Add(new Tok(g[0], m.Value));
                }
            }
            return res;
        }

        static readonly HashSet<string> Starters = new HashSet<string>
        {
            "select", "insert", "update", "delete", "create", "drop", "alter", "exec", "execute", "use", "set",
            "declare", "backup", "restore", "dbcc", "if", "truncate",
        };

        /// <summary>Splits a batch into statements, at ';' and where a new statement starts without a separator.</summary>
        public static List<List<Tok>> Split(List<Tok> toks)
        {
            List<List<Tok>> res = new List<List<Tok>>();
            List<Tok> cur = new List<Tok>();
            int depth = 0;
            string first = null;
            bool values = false;
            foreach (Tok t in toks)
            {
                if (depth == 0 && t.IsOp(";"))
                {
                    if (cur.Count > 0) res.Add(cur);
                    cur = new List<Tok>();
                    first = null;
                    continue;
                }
                if (depth == 0 && first != null && t.Kind == 'w' && Starters.Contains(t.Lower) && Breaks(t.Lower, first, values, cur[cur.Count - 1]))
                {
                    res.Add(cur);
                    cur = new List<Tok>();
                    first = null;
                }
                cur.Add(t);
                if (t.IsOp("(")) depth++;
                if (t.IsOp(")") && --depth == 0 && first == "if") first = null;
                else if (first == null && t.Kind == 'w')
                {
                    first = t.Lower;
                    values = false;
                }
                if (t.Is("values")) values = true;
            }
            if (cur.Count > 0) res.Add(cur);
            return res;
        }

        static bool Breaks(string word, string first, bool values, Tok prev)
        {
            if (first == "if" || prev.Is("union") || prev.Is("all") || prev.Is("except") || prev.Is("intersect") || prev.Is("as") || prev.Is("on") || prev.Is("for"))
                return false;
            switch (word)
            {
                case "select": return !(first == "select" || first == "with" || (first == "insert" && !values));
                case "set": return first != "update" && first != "alter";
                case "drop": return first != "alter";
                case "exec": case "execute": return first != "insert";
                default: return true;
            }
        }

        public static int Match(List<Tok> t, int open)
        {
            int depth = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].IsOp("(")) depth++;
                else if (t[i].IsOp(")") && --depth == 0) return i;
            }
            throw new SqlError(102, "Incorrect syntax: missing ')'.");
        }

        /// <summary>An object name without brackets and schema: [dbo].[T] gives T.</summary>
        public static string ObjectName(string s)
        {
            string last = Tokenize(s).Where(x => x.IsName).Select(x => x.Text).LastOrDefault();
            return last ?? s;
        }

        public static string Join(IEnumerable<Tok> toks)
        {
            return string.Join(" ", toks.Select(x => x.Sql));
        }

        static readonly Dictionary<string, string> Renames = new Dictionary<string, string>
        {
            { "isnull", "ifnull" }, { "len", "length" }, { "substring", "substr" },
        };

        static readonly Regex DateLiteral = new Regex(@"^\d{1,4}[-/.]\d{1,2}[-/.]\d{1,4}( +\d{1,2}:\d{2}(:\d{2}(\.\d+)?)?( ?[AaPp][Mm])?)?$");

        /// <summary>Rewrites one T-SQL statement into SQLite's dialect.</summary>
        public static List<Tok> Translate(List<Tok> t, string db, bool inMaster)
        {
            List<Tok> o = new List<Tok>();
            List<int> limits = new List<int>(); // depth of each SELECT TOP n still open, and its n
            List<string> limitValues = new List<string>();
            int depth = 0;
            int between = 0; // 1 after BETWEEN, 2 after its AND
            for (int i = 0; i < t.Count; i++)
            {
                Tok k = t[i];
                if (k.IsOp("(")) depth++;
                if (k.IsOp(")"))
                {
                    CloseLimits(o, limits, limitValues, depth);
                    depth--;
                }
                if (k.Is("select") && i + 1 < t.Count)
                {
                    o.Add(k);
                    if (t[i + 1].Is("distinct")) o.Add(t[++i]);
                    if (i + 2 < t.Count && t[i + 1].Is("top"))
                    {
                        int e = i + 2;
                        if (t[e].IsOp("(")) e = Match(t, e);
                        limits.Add(depth);
                        limitValues.Add(Join(Translate(t.GetRange(i + 2, e - i - 1), db, inMaster)));
                        i = e;
                    }
                    continue;
                }
                if (k.Kind == 'v' && k.Text.StartsWith("@@"))
                {
                    string v = k.Lower;
                    if (v == "@@version") o.Add(new Tok('s', Version));
                    else o.AddRange(Tokenize(v == "@@rowcount" ? "changes()" : "last_insert_rowid()"));
                    continue;
                }
                if (k.Kind == 'w' && i + 1 < t.Count && t[i + 1].IsOp("("))
                {
                    string f = k.Lower;
                    int close = Match(t, i + 1);
                    List<List<Tok>> args = Args(t, i + 1, close);
                    string name = args.Count > 0 && args[0].Count == 1 && args[0][0].Kind == 's' ? ObjectName(args[0][0].Text).Replace("'", "''") : null;
                    if (f == "ident_current" && name != null) o.AddRange(Tokenize("(select seq from sqlite_sequence where name = '" + name + "' collate nocase)"));
                    else if (f == "object_id" && name != null) o.AddRange(Tokenize("(select id from sysobjects where name = '" + name + "' collate nocase)"));
                    else if (f == "objectproperty" && args.Count == 2)
                    {
                        o.AddRange(Tokenize("(select xtype = 'U' from sysobjects where id ="));
                        o.AddRange(Translate(args[0], db, inMaster));
                        o.Add(new Tok('o', ")"));
                    }
                    else if (f == "scope_identity") o.AddRange(Tokenize("last_insert_rowid()"));
                    else if (f == "string_split" && args.Count == 2)
                    {
                        // the parts of a string as rows of column value: SQLite's json_each over the string made a JSON array
                        o.AddRange(Tokenize("(select value from json_each('[\"' || replace("));
                        o.AddRange(Translate(args[0], db, inMaster));
                        o.Add(new Tok('o', ","));
                        o.AddRange(Translate(args[1], db, inMaster));
                        o.AddRange(Tokenize(", '\",\"') || '\"]'))"));
                    }
                    else
                    {
                        o.Add(Renames.ContainsKey(f) ? new Tok('w', Renames[f]) : k);
                        continue;
                    }
                    i = close;
                    continue;
                }
                if (k.IsName && (i == 0 || !t[i - 1].IsOp(".")) && i + 1 < t.Count && t[i + 1].IsOp("."))
                {
                    int j = i;
                    List<string> parts = new List<string> { k.Text };
                    while (j + 1 < t.Count && t[j + 1].IsOp("."))
                    {
                        if (j + 2 < t.Count && t[j + 2].IsName) { parts.Add(t[j + 2].Text); j += 2; }
                        else if (j + 2 < t.Count && t[j + 2].IsOp(".")) { parts.Add(""); j++; }
                        else break;
                    }
                    List<Tok> rep = Name(parts, db, inMaster);
                    if (rep != null)
                    {
                        o.AddRange(rep);
                        i = j;
                        continue;
                    }
                }
                if (k.Kind == 's' && DateLiteral.IsMatch(k.Text) && i > 0)
                {
                    // a date compared with a column is read as SQL Server (us_english) reads it
                    Tok p = t[i - 1];
                    DateTime d;
                    if ((p.IsOp("<") || p.IsOp(">") || p.IsOp("<=") || p.IsOp(">=") || p.Is("between") || (p.Is("and") && between == 2))
                        && DateTime.TryParse(k.Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    {
                        k = new Tok('s', SqliteDb.DateText(d));
                    }
                }
                if (k.Is("between")) between = 1;
                else if (k.Is("and")) between = between == 1 ? 2 : 0;
                else if (between == 2) between = 0;
                o.Add(k);
            }
            CloseLimits(o, limits, limitValues, 0);
            return o;
        }

        static void CloseLimits(List<Tok> o, List<int> limits, List<string> values, int depth)
        {
            for (int j = limits.Count - 1; j >= 0 && limits[j] >= depth; j--)
            {
                o.Add(new Tok('w', "limit"));
                o.Add(new Tok('w', values[j]));
                limits.RemoveAt(j);
                values.RemoveAt(j);
            }
        }

        /// <summary>Arguments of a call whose '(' is at open, split at top-level commas.</summary>
        public static List<List<Tok>> Args(List<Tok> t, int open, int close)
        {
            List<List<Tok>> res = new List<List<Tok>>();
            List<Tok> cur = new List<Tok>();
            int depth = 0;
            for (int i = open + 1; i < close; i++)
            {
                if (t[i].IsOp("(")) depth++;
                if (t[i].IsOp(")")) depth--;
                if (depth == 0 && t[i].IsOp(","))
                {
                    res.Add(cur);
                    cur = new List<Tok>();
                }
                else cur.Add(t[i]);
            }
            if (cur.Count > 0 || res.Count > 0) res.Add(cur);
            return res;
        }

        /// <summary>Multi-part names: dbo.T, db.dbo.T, master..x, msdb.dbo.x, sys.databases, [db].sys.database_files, INFORMATION_SCHEMA.TABLES.</summary>
        static List<Tok> Name(List<string> parts, string db, bool inMaster)
        {
            string first = parts[0].ToLowerInvariant();
            if (parts.Count == 2 && first != "dbo" && first != "sys" && first != "information_schema") return null;
            if (parts.Count < 2 || parts.Count > 3) return null; // alias.* stays as it is
            string dbName = parts.Count == 3 ? parts[0] : "";
            string schema = parts[parts.Count - 2].ToLowerInvariant();
            string obj = parts[parts.Count - 1];
            string master = inMaster ? "" : "master.";
            if (schema == "sys" && obj.Equals("database_files", StringComparison.OrdinalIgnoreCase))
            {
                string d = (dbName == "" ? db : dbName).Replace("'", "''");
                return Tokenize("(select file_id, type, name, physical_name, mssql_pages(physical_name, size_mb) as size from " + master
                    + "sysfiles where dbname = '" + d + "')");
            }
            if (schema == "information_schema" && obj.Equals("tables", StringComparison.OrdinalIgnoreCase))
                return Tokenize("(select name as TABLE_NAME, 'dbo' as TABLE_SCHEMA, case xtype when 'U' then 'BASE TABLE' else 'VIEW' end as TABLE_TYPE from sysobjects)");
            if (schema == "sys" && obj.Equals("databases", StringComparison.OrdinalIgnoreCase))
                return Tokenize("(select name, dbid as database_id, crdate as create_date, status as state_desc from " + master + "sysdatabases)");
            string dl = dbName.ToLowerInvariant();
            if (dl == "master" || dl == "msdb")
                return inMaster ? new List<Tok> { new Tok('q', obj) } : new List<Tok> { new Tok('w', "master"), new Tok('o', "."), new Tok('q', obj) };
            if (dbName != "" && !dbName.Equals(db, StringComparison.OrdinalIgnoreCase))
                throw new SqlError(40515, "Reference to database '" + dbName + "' is not supported in this version of SQL Server.");
            return new List<Tok> { new Tok('q', obj) };
        }

        static readonly HashSet<string> TextTypes = new HashSet<string>
        {
            "nvarchar", "varchar", "nchar", "char", "ntext", "text", "sysname", "xml", "uniqueidentifier",
        };

        /// <summary>CREATE TABLE: identity columns become SQLite autoincrement keys, text columns compare without case,
        /// non-constant defaults get parentheses, and storage options (clustered, ON [PRIMARY], WITH (...)) go.</summary>
        public static List<Tok> CreateTable(List<Tok> t)
        {
            int open = t.FindIndex(x => x.IsOp("("));
            int close = Match(t, open);
            List<List<Tok>> elems = Args(t, open, close);
            List<Tok> o = t.GetRange(0, open + 1);
            string identity = null;
            List<List<Tok>> cols = new List<List<Tok>>();
            foreach (List<Tok> e in elems)
            {
                string w = e[0].Kind == 'w' ? e[0].Lower : "";
                if (w == "constraint" || w == "primary" || w == "unique" || w == "foreign" || w == "check" || w == "index")
                {
                    List<Tok> c = Options(e);
                    int open2 = c.FindIndex(x => x.IsOp("("));
                    List<string> keys = open2 < 0 ? new List<string>() : c.Skip(open2).Where(x => x.IsName && !x.Is("asc") && !x.Is("desc")).Select(x => x.Text).ToList();
                    if (c.Exists(x => x.Is("primary")) && identity != null && keys.Count == 1 && keys[0].Equals(identity, StringComparison.OrdinalIgnoreCase))
                        continue;
                    cols.Add(c);
                }
                else
                {
                    bool id;
                    cols.Add(Column(e, out id));
                    if (id) identity = e[0].Text;
                }
            }
            for (int i = 0; i < cols.Count; i++)
            {
                if (i > 0) o.Add(new Tok('o', ","));
                o.AddRange(cols[i]);
            }
            o.Add(new Tok('o', ")"));
            return o;
        }

        static List<Tok> Options(List<Tok> e)
        {
            List<Tok> o = new List<Tok>();
            for (int i = 0; i < e.Count; i++)
            {
                if (e[i].Is("clustered") || e[i].Is("nonclustered")) continue;
                if (e[i].Is("with") && i + 1 < e.Count && e[i + 1].IsOp("(")) { i = Match(e, i + 1); continue; }
                if (e[i].Is("on") && i + 1 < e.Count && e[i + 1].IsName && !e[i + 1].Is("delete") && !e[i + 1].Is("update")) { i++; continue; }
                o.Add(e[i]);
            }
            return o;
        }

        /// <summary>One column definition of CREATE TABLE or ALTER TABLE ADD.</summary>
        public static List<Tok> Column(List<Tok> e, out bool identity)
        {
            identity = false;
            List<Tok> o = new List<Tok> { e[0] };
            int i = 1;
            List<Tok> type = new List<Tok>();
            if (i < e.Count && e[i].IsName) type.Add(new Tok('w', e[i++].Text));
            if (i < e.Count && e[i].IsOp("("))
            {
                int c = Match(e, i);
                if (!e.GetRange(i, c - i).Exists(x => x.Is("max"))) type.AddRange(e.GetRange(i, c - i + 1));
                i = c + 1;
            }
            List<Tok> rest = new List<Tok>();
            for (; i < e.Count; i++)
            {
                if (e[i].Is("identity"))
                {
                    identity = true;
                    if (i + 1 < e.Count && e[i + 1].IsOp("(")) i = Match(e, i + 1);
                }
                else if (e[i].Is("collate")) i++;
                else if (e[i].Is("default") && i + 1 < e.Count && !e[i + 1].IsOp("("))
                {
                    int end = i + 1;
                    if (e[end].IsOp("-")) end++;
                    else if (end + 1 < e.Count && e[end].Kind == 'w' && e[end + 1].IsOp("(")) end = Match(e, end + 1);
                    rest.Add(e[i]);
                    rest.Add(new Tok('o', "("));
                    rest.AddRange(e.GetRange(i + 1, end - i));
                    rest.Add(new Tok('o', ")"));
                    i = end;
                }
                else rest.Add(e[i]);
            }
            rest = Options(rest);
            if (identity)
            {
                int pk = rest.FindIndex(x => x.Is("primary"));
                if (pk >= 0) rest.RemoveRange(pk, 2);
                o.AddRange(Tokenize("integer primary key autoincrement"));
            }
            else o.AddRange(type);
            if (type.Count > 0 && TextTypes.Contains(type[0].Lower)) o.AddRange(Tokenize("collate nocase"));
            o.AddRange(rest);
            return o;
        }
    }
}
