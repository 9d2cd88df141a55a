// Stand-in for Microsoft SQL Server: a TDS listener (default 127.0.0.1:1433) that runs the T-SQL it is sent on PostgreSQL.
//   dotnet SqlServerStandIn.dll [--port N]          serve (env SQLSTANDIN_PORT also sets the port)
//   dotnet SqlServerStandIn.dll --init DB file.sql  create PostgreSQL database DB and load the T-SQL script, if DB is new
// env PG_CONN: Npgsql base connection string (default Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres)
// env SQLSTANDIN_LOG=1: log each rewritten statement and each error to stderr.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Npgsql;

static class Program
{
    public static string PgBase = Environment.GetEnvironmentVariable("PG_CONN") ?? "Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres";
    public static bool Log = Environment.GetEnvironmentVariable("SQLSTANDIN_LOG") == "1";
    static readonly object CreateLock = new();

    public static void Trace(string s) { if (Log) Console.Error.WriteLine(s.Replace('\n', ' ').Replace('\r', ' ')); }

    static int Main(string[] args)
    {
        if (args.Length >= 3 && args[0] == "--init") return Init(args[1].ToLowerInvariant(), args[2]);
        int port = 1433;
        var env = Environment.GetEnvironmentVariable("SQLSTANDIN_PORT");
        if (!string.IsNullOrEmpty(env)) port = int.Parse(env);
        int pi = Array.IndexOf(args, "--port"); if (pi >= 0 && pi + 1 < args.Length) port = int.Parse(args[pi + 1]);
        var l = new TcpListener(IPAddress.Loopback, port);
        l.Start(512);
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, PostgreSQL: {new NpgsqlConnectionStringBuilder(PgBase) { Password = null }}");
        while (true)
        {
            var c = l.AcceptTcpClient();
            c.NoDelay = true;
            new Thread(() => new TdsSession(c).Run()) { IsBackground = true }.Start();
        }
    }

    public static string ConnString(string db) => new NpgsqlConnectionStringBuilder(PgBase) { Database = db, MaxPoolSize = 200 }.ToString();

    // Creates the PostgreSQL database if it is missing; returns true when it was created.
    public static bool EnsureDatabase(string db)
    {
        lock (CreateLock)
        {
            using var c = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(PgBase) { Database = "postgres", Pooling = false }.ToString());
            c.Open();
            using var q = new NpgsqlCommand("select 1 from pg_database where datname = @d", c);
            q.Parameters.AddWithValue("d", db);
            if (q.ExecuteScalar() != null) return false;
            using var cr = new NpgsqlCommand("create database \"" + db.Replace("\"", "\"\"") + "\"", c);
            cr.ExecuteNonQuery();
            return true;
        }
    }

    static int Init(string db, string file)
    {
        if (!EnsureDatabase(db)) { Console.WriteLine($"database {db} exists; nothing loaded"); return 0; }
        string script;
        using (var r = new StreamReader(file, Encoding.UTF8, true)) script = r.ReadToEnd();
        using var pg = new NpgsqlConnection(ConnString(db));
        pg.Open();
        var ex = new Executor(pg);
        int ok = 0, bad = 0;
        foreach (var batch in Rewriter.Batches(script))
            foreach (var st in Rewriter.Split(batch))
            {
                string sql = null;
                try { sql = Rewriter.Rewrite(st); if (sql != null) ex.Run(sql, null); ok++; }
                catch (Exception e) { bad++; Console.Error.WriteLine($"error: {e.Message}\n  in: {Rewriter.Join(st).Trim()}\n  as: {sql}"); }
            }
        ex.SyncAllIdentities();
        Console.WriteLine($"loaded {file} into {db}: {ok} statements, {bad} errors");
        return 0;
    }
}
