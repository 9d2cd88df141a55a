using Npgsql;

// Tests share one running program and one database: run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

/// <summary>Sets a test's rows up directly in PostgreSQL, the store behind the SQL Server stand-in.</summary>
public static class Db
{
    public const string Site = "mokisdata";
    public const string Counter = "counter";

    static NpgsqlConnection Open(string database)
    {
        var con = new NpgsqlConnection($"Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres;Database={database}");
        con.Open();
        return con;
    }

    static NpgsqlCommand Command(NpgsqlConnection con, string sql, object[] args)
    {
        var cmd = new NpgsqlCommand(sql, con);
        for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
        return cmd;
    }

    /// <summary>Runs a statement; values go in as @p0, @p1, ...</summary>
    public static int Exec(string database, string sql, params object[] args)
    {
        using var con = Open(database);
        return Command(con, sql, args).ExecuteNonQuery();
    }

    /// <summary>The first value of the first row, or null.</summary>
    public static object Scalar(string database, string sql, params object[] args)
    {
        using var con = Open(database);
        var v = Command(con, sql, args).ExecuteScalar();
        return v is DBNull ? null : v;
    }
}
