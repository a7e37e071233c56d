// Stand-in for SQL Server, used by 004_Web (DbHelperSQL, Install page) and 002_Core (src/SQL/Manage.cs):
// the server. It listens on a loopback TCP port and keeps the server catalog (databases and their files,
// logins and server roles, database owners, backup history) in master.mdf, a SQLite file in the data folder. It also runs the
// server-level statements Core sends: create/drop/alter database, logins, server roles, database owners, backup and restore.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    public class Server
    {
        static readonly string[] ServerRoles = { "sysadmin", "serveradmin", "securityadmin", "processadmin", "setupadmin", "bulkadmin", "diskadmin", "dbcreator", "public" };
        const string Views = @"create temp view sysobjects as select rowid as id, name collate nocase as name,
case type when 'table' then 'U' else 'V' end as xtype, case type when 'table' then 'U' else 'V' end as type, 1 as uid
from main.sqlite_master where type in ('table', 'view') and name not like 'sqlite%' and name <> 'sysfunctions';
create temp view syscolumns as select m.rowid as id, p.name collate nocase as name, p.cid + 1 as colid, 0 as cdefault
from main.sqlite_master m join pragma_table_info(m.name, 'main') p where m.type in ('table', 'view');";

        public readonly string DataDir;
        public int Port;
        readonly SqliteDb master;
        readonly object sync = new object();
        readonly List<TcpClient> clients = new List<TcpClient>();
        TcpListener listener;

        public Server(string dataDir, string adminUser, string adminPassword)
        {
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            master = new SqliteDb(MasterPath);
            master.Exec(@"create table if not exists sysdatabases(name nvarchar(128) collate nocase primary key, dbid int, crdate datetime, status nvarchar(20));
create table if not exists sysfiles(dbname nvarchar(128) collate nocase, file_id int, type int, name nvarchar(128) collate nocase, physical_name nvarchar(260), size_mb int);
create table if not exists syslogins(name nvarchar(128) collate nocase primary key, password nvarchar(64), dbname nvarchar(128), roles nvarchar(200));
create table if not exists dbowners(dbname nvarchar(128) collate nocase primary key, owner nvarchar(128) collate nocase);
create table if not exists backupset(database_name nvarchar(128), backup_finish_date datetime, physical_device_name nvarchar(260));
insert or ignore into sysdatabases values ('master', 1, getdate(), 'ONLINE'), ('tempdb', 2, getdate(), 'ONLINE'), ('model', 3, getdate(), 'ONLINE'), ('msdb', 4, getdate(), 'ONLINE');");
            master.Run("insert or replace into syslogins values (@n, @p, 'master', 'sysadmin')", Args("n", adminUser, "p", Hash(adminUser, adminPassword)));
        }

        string MasterPath
        {
            get { return Path.Combine(DataDir, "master.mdf"); }
        }

        public void Start(int port, string address = "127.0.0.1")
        {
            listener = new TcpListener(IPAddress.Parse(address), port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            lock (clients) clients.ForEach(c => c.Close());
        }

        void Accept()
        {
            while (true)
            {
                TcpClient c;
                try
                {
                    c = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (clients) clients.Add(c);
                new Thread(() =>
                {
                    new Session(this, c).Run();
                    lock (clients) clients.Remove(c);
                }) { IsBackground = true }.Start();
            }
        }

        public static Dictionary<string, object> Args(params object[] kv)
        {
            Dictionary<string, object> d = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
            return d;
        }

        static string Hash(string user, string password)
        {
            byte[] h = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(user.ToLowerInvariant() + "\n" + password));
            return BitConverter.ToString(h).Replace("-", "");
        }

        /// <summary>A path as the code writes it (Windows style) on this machine.</summary>
        public static string LocalPath(string path)
        {
            return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
        }

        /// <summary>Default database and roles of a login, or null when the user or password is wrong.</summary>
        public string[] CheckLogin(string user, string password)
        {
            lock (sync)
            {
                Result r = master.Run("select dbname, roles from syslogins where name = @n and password = @p", Args("n", user, "p", Hash(user, password)));
                return r.Rows.Count == 0 ? null : new[] { (string)r.Rows[0][0], (string)r.Rows[0][1] ?? "" };
            }
        }

        /// <summary>Whether a login that is not sysadmin may open a database: master and tempdb, or one it owns.</summary>
        public bool CanOpen(string user, string db)
        {
            lock (sync)
                return new[] { "master", "tempdb" }.Contains(db.ToLowerInvariant()) || master.Run("select 1 from dbowners where dbname = @d and owner = @o", Args("d", db, "o", user)).Rows.Count > 0;
        }

        /// <summary>Name and data file of a database that exists and is online.</summary>
        public string[] Check(string db)
        {
            lock (sync)
            {
                Result r = master.Run("select name, status, (select physical_name from sysfiles f where f.dbname = d.name and type = 0) from sysdatabases d where name = @n", Args("n", db));
                if (r.Rows.Count == 0) throw new SqlError(911, "Database '" + db + "' does not exist. Make sure that the name is entered correctly.");
                if ((string)r.Rows[0][1] == "OFFLINE") throw new SqlError(942, "Database '" + db + "' cannot be opened because it is offline.");
                string name = (string)r.Rows[0][0];
                return new[] { name, name == "master" ? MasterPath : r.Rows[0][2] == null ? Path.Combine(DataDir, name + ".mdf") : LocalPath((string)r.Rows[0][2]) };
            }
        }

        /// <summary>Opens a database of the catalog; master is attached to every other database.</summary>
        public SqliteDb Open(string db, out string name)
        {
            string[] info = Check(db);
            name = info[0];
            SqliteDb d = new SqliteDb(info[1]);
            if (name != "master") d.Run("attach database @m as master", Args("m", MasterPath));
            d.Exec(Views);
            return d;
        }

        /// <summary>Runs a server-level statement; null when st is not one.</summary>
        public Result Admin(Session s, List<Tok> st)
        {
            string w0 = st[0].Lower, w1 = st.Count > 1 ? st[1].Lower : "";
            bool exec = w0 == "exec" || w0 == "execute";
            if (!(exec || w0 == "backup" || w0 == "restore" || w0 == "dbcc" || (w0 == "alter" && w1 == "authorization") || ((w0 == "create" || w0 == "drop" || w0 == "alter") && (w1 == "database" || w1 == "login"))))
                return null;
            if (!s.Sysadmin) throw new SqlError(15247, "User does not have permission to perform this action.");
            string name = st.Count > 2 ? st[2].Text : "";
            lock (sync)
            {
                if (exec) Roles(st);
                else if (w1 == "login") Login(w0, name, st);
                else if (w1 == "authorization") Authorize(st);
                else if (w0 == "create") CreateDatabase(name, st);
                else if (w0 == "drop") DropDatabase(name);
                else if (w0 == "alter") AlterDatabase(name, st);
                else if (w0 == "backup") Backup(name, Disk(st));
                else if (w0 == "restore" && w1 == "filelistonly") return FileList(Disk(st));
                else if (w0 == "restore") Restore(name, st);
                else Shrink(s.Db, st);
            }
            return new Result();
        }

        static Dictionary<string, List<Tok>> KeyValues(List<Tok> t, int from, int to)
        {
            Dictionary<string, List<Tok>> o = new Dictionary<string, List<Tok>>(StringComparer.OrdinalIgnoreCase);
            for (int i = Math.Max(from, 0); i < to; i++)
            {
                if (!t[i].IsName || i + 1 >= to || !t[i + 1].IsOp("=")) continue;
                List<Tok> v = new List<Tok>();
                string key = t[i].Text;
                for (i += 2; i < to && !t[i].IsOp(","); i++) v.Add(t[i]);
                o[key] = v;
            }
            return o;
        }

        static string Val(Dictionary<string, List<Tok>> o, string key, string def)
        {
            return o.ContainsKey(key) && o[key].Count > 0 ? o[key][0].Text : def;
        }

        /// <summary>A size such as 100MB, 10240KB or 5 (MB) in MB.</summary>
        static long Mb(List<Tok> v)
        {
            double n = double.Parse(v[0].Text, System.Globalization.CultureInfo.InvariantCulture);
            string unit = v.Count > 1 ? v[1].Lower : "mb";
            n = unit == "kb" ? n / 1024 : unit == "gb" ? n * 1024 : unit == "tb" ? n * 1048576 : n;
            return (long)Math.Ceiling(n);
        }

        static string Disk(List<Tok> st)
        {
            int i = st.FindIndex(t => t.Is("disk"));
            if (i < 0 || i + 2 >= st.Count) throw new SqlError(102, "Incorrect syntax: DISK = '<file>' expected.");
            return st[i + 2].Text;
        }

        bool LoginExists(string name)
        {
            return master.Run("select 1 from syslogins where name = @n", Args("n", name)).Rows.Count > 0;
        }

        bool Exists(string db)
        {
            return master.Run("select 1 from sysdatabases where name = @n", Args("n", db)).Rows.Count > 0;
        }

        /// <summary>Files of a database: logical name, physical name, type (0 data, 1 log), size in MB, file id.</summary>
        List<object[]> Files(string db)
        {
            return master.Run("select name, physical_name, type, size_mb, file_id from sysfiles where dbname = @n order by file_id", Args("n", db)).Rows;
        }

        static void CheckDir(string file)
        {
            if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(LocalPath(file)))))
                throw new SqlError(5133, "Directory lookup for the file \"" + file + "\" failed.");
        }

        void Roles(List<Tok> st)
        {
            string proc = st[1].Lower;
            List<string> a = st.Skip(2).Where(t => t.Kind != 'o' && t.Kind != 'v').Select(t => t.Text).ToList();
            bool add = proc == "sp_addsrvrolemember";
            if (!add && proc != "sp_dropsrvrolemember") throw new SqlError(2812, "Could not find stored procedure '" + st[1].Text + "'.");
            string role = a.Count < 2 ? "" : a[1].ToLowerInvariant();
            if (!ServerRoles.Contains(role)) throw new SqlError(15402, "'" + role + "' is not a fixed server role.");
            Result r = master.Run("select roles from syslogins where name = @n", Args("n", a[0]));
            if (r.Rows.Count == 0) throw new SqlError(15007, "'" + a[0] + "' is not a valid login or you do not have permission.");
            List<string> roles = ((string)r.Rows[0][0] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            roles.Remove(role);
            if (add) roles.Add(role);
            master.Run("update syslogins set roles = @r where name = @n", Args("n", a[0], "r", string.Join(",", roles)));
        }

        void Login(string verb, string name, List<Tok> st)
        {
            bool exists = LoginExists(name);
            if (verb == "create" && exists) throw new SqlError(15025, "The server principal '" + name + "' already exists.");
            if (verb != "create" && !exists) throw new SqlError(15151, "Cannot " + verb + " the login '" + name + "', because it does not exist or you do not have permission.");
            Dictionary<string, List<Tok>> o = KeyValues(st, st.FindIndex(t => t.Is("with")) + 1, st.Count);
            string pwd = Val(o, "password", null);
            if (verb == "drop") master.Run("delete from syslogins where name = @n", Args("n", name));
            else if (verb == "create") master.Run("insert into syslogins values (@n, @p, @d, '')", Args("n", name, "p", Hash(name, pwd ?? ""), "d", Val(o, "default_database", "master")));
            else if (pwd != null) master.Run("update syslogins set password = @p where name = @n", Args("n", name, "p", Hash(name, pwd)));
        }

        /// <summary>ALTER AUTHORIZATION ON DATABASE::[db] TO [login]: the login becomes the database's owner.</summary>
        void Authorize(List<Tok> st)
        {
            int to = st.FindIndex(t => t.Is("to"));
            if (to < 1 || to + 1 >= st.Count) throw new SqlError(102, "Incorrect syntax near 'AUTHORIZATION'.");
            string db = st[to - 1].Text, owner = st[to + 1].Text;
            if (!Exists(db)) throw new SqlError(15010, "The database '" + db + "' does not exist.");
            if (!LoginExists(owner))
                throw new SqlError(15151, "Cannot find the principal '" + owner + "', because it does not exist or you do not have permission.");
            master.Run("insert or replace into dbowners values (@d, @o)", Args("d", db, "o", owner));
        }

        void CreateDatabase(string name, List<Tok> st)
        {
            if (Exists(name)) throw new SqlError(1801, "Database '" + name + "' already exists. Choose a different database name.");
            List<object[]> files = new List<object[]>();
            bool log = false;
            for (int i = 3; i < st.Count && !st[i].Is("collate"); i++)
            {
                if (st[i].Is("log")) log = true;
                if (!st[i].IsOp("(")) continue;
                int close = TSql.Match(st, i);
                Dictionary<string, List<Tok>> o = KeyValues(st, i + 1, close);
                string suffix = log ? "_log" : "";
                files.Add(new object[] { Val(o, "name", name + suffix), Val(o, "filename", Path.Combine(DataDir, name + suffix + (log ? ".ldf" : ".mdf"))), log ? 1L : 0L, o.ContainsKey("size") ? Mb(o["size"]) : 8L });
                i = close;
            }
            if (!files.Exists(f => (long)f[2] == 0)) files.Insert(0, new object[] { name, Path.Combine(DataDir, name + ".mdf"), 0L, 8L });
            if (!files.Exists(f => (long)f[2] == 1)) files.Add(new object[] { name + "_log", Path.Combine(DataDir, name + "_log.ldf"), 1L, 8L });
            foreach (object[] f in files)
            {
                CheckDir((string)f[1]);
                if (File.Exists(LocalPath((string)f[1])))
                    throw new SqlError(5170, "Cannot create file '" + f[1] + "' because it already exists.");
            }
            foreach (object[] f in files)
            {
                if ((long)f[2] == 1) File.WriteAllBytes(LocalPath((string)f[1]), new byte[0]);
                else using (SqliteDb d = new SqliteDb(LocalPath((string)f[1]))) d.Exec("pragma user_version = 1");
            }
            Register(name, files);
        }

        void Register(string name, List<object[]> files)
        {
            master.Run("delete from sysfiles where dbname = @n; insert or ignore into sysdatabases values (@n, (select max(dbid) + 1 from sysdatabases), getdate(), 'ONLINE');"
                + "update sysdatabases set status = 'ONLINE' where name = @n", Args("n", name));
            for (int i = 0; i < files.Count; i++)
                master.Run("insert into sysfiles values (@d, @i, @t, @n, @p, @s)", Args("d", name, "i", i + 1, "t", files[i][2], "n", files[i][0], "p", files[i][1], "s", files[i][3]));
        }

        void DropDatabase(string name)
        {
            if (new[] { "master", "tempdb", "model", "msdb" }.Contains(name.ToLowerInvariant()))
                throw new SqlError(3708, "Cannot drop the database '" + name + "' because it is a system database.");
            if (!Exists(name)) throw new SqlError(3701, "Cannot drop the database '" + name + "', because it does not exist or you do not have permission.");
            foreach (object[] f in Files(name)) File.Delete(LocalPath((string)f[1]));
            master.Run("delete from sysfiles where dbname = @n; delete from sysdatabases where name = @n; delete from dbowners where dbname = @n", Args("n", name));
        }

        void AlterDatabase(string name, List<Tok> st)
        {
            if (!Exists(name))
                throw new SqlError(5011, "Database '" + name + "' does not exist.");
            int set = st.FindIndex(t => t.Is("set"));
            if (set > 0 && set + 1 < st.Count && (st[set + 1].Is("offline") || st[set + 1].Is("online")))
                master.Run("update sysdatabases set status = @s where name = @n", Args("n", name, "s", st[set + 1].Text.ToUpperInvariant()));
            int modify = st.FindIndex(t => t.Is("modify"));
            if (modify < 0) return;
            int open = st.FindIndex(modify, t => t.IsOp("("));
            Dictionary<string, List<Tok>> o = KeyValues(st, open + 1, TSql.Match(st, open));
            string file = Val(o, "name", "");
            Result r = master.Run("select size_mb from sysfiles where dbname = @d and name = @n", Args("d", name, "n", file));
            if (r.Rows.Count == 0) throw new SqlError(5041, "MODIFY FILE failed. File '" + file + "' does not exist.");
            if (!o.ContainsKey("size")) return;
            long mb = Mb(o["size"]);
            if (mb <= (long)r.Rows[0][0]) throw new SqlError(5039, "MODIFY FILE failed. Specified size is less than or equal to current size.");
            master.Run("update sysfiles set size_mb = @s where dbname = @d and name = @n", Args("d", name, "n", file, "s", mb));
        }

        /// <summary>A backup is a copy of the SQLite file holding the list of the database's files in table _bak_files.</summary>
        void Backup(string name, string disk)
        {
            string dbName;
            string target = LocalPath(disk);
            if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(target))))
                throw new SqlError(3201, "Cannot open backup device '" + disk + "'.");
            File.Delete(target);
            using (SqliteDb d = Open(name, out dbName)) d.Run("vacuum main into @p", Args("p", target));
            using (SqliteDb b = new SqliteDb(target))
            {
                b.Exec("create table _bak_files(LogicalName nvarchar(128), PhysicalName nvarchar(260), Type nchar(1), Size bigint, FileId bigint)");
                foreach (object[] f in Files(dbName))
                    b.Run("insert into _bak_files values (@n, @p, @t, @s, @i)", Args("n", f[0], "p", f[1], "t", (long)f[2] == 1 ? "L" : "D", "s", (long)f[3] * 1048576, "i", f[4]));
            }
            master.Run("insert into backupset values (@n, getdate(), @p)", Args("n", dbName, "p", disk));
        }

        Result FileList(string disk)
        {
            if (!File.Exists(LocalPath(disk)))
                throw new SqlError(3201, "Cannot open backup device '" + disk + "'.");
            using (SqliteDb b = new SqliteDb(LocalPath(disk)))
            {
                try
                {
                    return b.Run("select * from _bak_files order by FileId", null);
                }
                catch (SqlError)
                {
                    throw new SqlError(3241, "The media family on device '" + disk + "' is incorrectly formed.");
                }
            }
        }

        void Restore(string name, List<Tok> st)
        {
            string disk = Disk(st);
            Result list = FileList(disk);
            Dictionary<string, string> moves = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i + 3 < st.Count; i++)
            {
                if (st[i].Is("move") && st[i + 2].Is("to")) moves[st[i + 1].Text] = st[i + 3].Text;
            }
            List<object[]> old = Exists(name) ? Files(name) : new List<object[]>();
            List<object[]> files = new List<object[]>();
            foreach (object[] r in list.Rows)
            {
                string logical = (string)r[0];
                long type = (string)r[2] == "L" ? 1 : 0;
                string target = moves.ContainsKey(logical) ? moves[logical] : old.Where(f => (long)f[2] == type).Select(f => (string)f[1]).FirstOrDefault() ?? (string)r[1];
                CheckDir(target);
                files.Add(new object[] { logical, target, type, Math.Max(1, (long)r[3] / 1048576) });
            }
            foreach (object[] f in files)
            {
                string p = LocalPath((string)f[1]);
                if ((long)f[2] == 1)
                {
                    if (!File.Exists(p)) File.WriteAllBytes(p, new byte[0]);
                    continue;
                }
                File.Copy(LocalPath(disk), p, true);
                using (SqliteDb d = new SqliteDb(p)) d.Exec("drop table _bak_files");
            }
            Register(name, files);
        }

        /// <summary>DBCC SHRINKFILE(N'name', target MB) on a file of the current database.</summary>
        void Shrink(string db, List<Tok> st)
        {
            int open = st.FindIndex(t => t.IsOp("("));
            if (!st[1].Is("shrinkfile") || open < 0) throw new SqlError(2526, "Incorrect DBCC statement.");
            List<List<Tok>> a = TSql.Args(st, open, TSql.Match(st, open));
            string file = a[0][0].Text;
            Result r = master.Run("select size_mb from sysfiles where dbname = @d and name = @n", Args("d", db, "n", file));
            if (r.Rows.Count == 0)
                throw new SqlError(8985, "Could not locate file '" + file + "' for database '" + db + "' in sys.database_files.");
            if (a.Count > 1) master.Run("update sysfiles set size_mb = min(size_mb, @s) where dbname = @d and name = @n", Args("d", db, "n", file, "s", long.Parse(a[1][0].Text)));
        }

        /// <summary>Creates the named databases (the Databases setting) when they are missing.</summary>
        public void EnsureDatabases(string names)
        {
            foreach (string n in (names ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()))
            {
                lock (sync)
                {
                    if (!Exists(n)) CreateDatabase(n, TSql.Tokenize("create database [" + n.Replace("]", "]]") + "]"));
                }
            }
        }
    }
}
