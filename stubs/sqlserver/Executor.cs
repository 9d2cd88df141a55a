// Stand-in for Microsoft SQL Server: runs rewritten statements on one PostgreSQL connection and buffers their results.
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

enum CT { Bit, I2, I4, I8, F4, F8, Dt, Guid, Bin, Str, StrMax }

class Result
{
    public string[] Names; public CT[] Types; public List<object[]> Rows;
    public long Count; public bool HasCount; public ushort CurCmd;
}

class Executor
{
    readonly NpgsqlConnection pg;
    public bool InTx;
    public Executor(NpgsqlConnection c) { pg = c; }

    // Runs a T-SQL batch statement by statement; stops at the first error (returned in err).
    public List<Result> RunBatch(string tsql, Func<NpgsqlParameter[]> ps, out Exception err)
    {
        var res = new List<Result>(); err = null;
        if (pg.State != System.Data.ConnectionState.Open) { try { pg.Close(); pg.Open(); } catch (Exception e) { err = e; return res; } }
        foreach (var st in Rewriter.Split(tsql))
        {
            string sql = null;
            try
            {
                sql = Rewriter.Rewrite(st);
                if (sql == null) continue;
                res.Add(Run(sql, ps));
            }
            catch (Exception e)
            {
                Program.Trace("error: " + e.Message + " | " + (sql ?? Rewriter.Join(st)));
                // Unlike SQL Server, where many statement errors still let the rest of the batch
                // run, this stub stops at the first failing statement and returns only the results
                // gathered before it.
                err = e is PostgresException pe ? new Exception(pe.MessageText + " [" + pe.SqlState + "] in: " + sql, pe) : e;
                return res;
            }
        }
        return res;
    }

    public Result Run(string sql, Func<NpgsqlParameter[]> ps)
    {
        if (sql.StartsWith("\u0001IDENTSYNC ")) { SyncIdentity(sql.Substring(11).Trim()); return new Result(); }
        var m = Regex.Match(sql, @"^\s*insert\s+into\s+([A-Za-z_][\w$]*(?:\.[A-Za-z_][\w$]*)?)\s+values\b", RegexOptions.IgnoreCase);
        if (m.Success)
        {
            var cols = Columns(m.Groups[1].Value);
            if (cols.Exists(c => c.ident)) sql = sql.Substring(0, m.Groups[1].Index + m.Groups[1].Length) + " (" + string.Join(", ", cols.Where(c => !c.ident).Select(c => c.name)) + ")" + sql.Substring(m.Groups[1].Index + m.Groups[1].Length);
        }
        Program.Trace("sql: " + sql);
        string w = Regex.Match(sql, @"^\s*(\w+)").Groups[1].Value.ToLowerInvariant();
        if (w == "begin") InTx = true; else if (w == "commit" || w == "rollback") InTx = false;
        using var cmd = new NpgsqlCommand(sql, pg);
        if (ps != null) cmd.Parameters.AddRange(ps());
        using var rd = cmd.ExecuteReader();
        var r = new Result();
        if (rd.FieldCount > 0)
        {
            int n = rd.FieldCount;
            r.Names = new string[n]; r.Types = new CT[n]; r.Rows = new List<object[]>();
            var ft = new Type[n];
            for (int i = 0; i < n; i++) { r.Names[i] = rd.GetName(i) == "?column?" ? "" : rd.GetName(i); ft[i] = rd.GetFieldType(i); }
            while (rd.Read())
            {
                var row = new object[n];
                for (int i = 0; i < n; i++)
                {
                    object v;
                    try { v = rd.GetValue(i); } catch { v = rd.IsDBNull(i) ? DBNull.Value : rd.GetFieldValue<string>(i); }
                    row[i] = v;
                }
                r.Rows.Add(row);
            }
            for (int i = 0; i < n; i++) r.Types[i] = Decide(ft[i], r.Rows, i);
            r.Count = r.Rows.Count; r.HasCount = true; r.CurCmd = 0xC1;
        }
        else if (w is "insert" or "update" or "delete")
        {
            r.Count = Math.Max(0, rd.RecordsAffected); r.HasCount = true;
            r.CurCmd = (ushort)(w == "insert" ? 0xC3 : w == "delete" ? 0xC4 : 0xC5);
        }
        return r;
    }

    static CT Decide(Type t, List<object[]> rows, int i)
    {
        var vals = rows.Select(r => r[i]).Where(v => v != null && v is not DBNull);
        if (t == typeof(bool)) return CT.Bit;
        if (t == typeof(short) || t == typeof(byte) || t == typeof(sbyte)) return CT.I2;
        if (t == typeof(int)) return CT.I4;
        // A bigint column whose values all fit in int is reported as int, and a numeric column as
        // int or float, whereas SQL Server reports each column's declared type.
        if (t == typeof(long)) return vals.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? CT.I4 : CT.I8;
        if (t == typeof(decimal)) return vals.All(v => (decimal)v == decimal.Truncate((decimal)v) && (decimal)v >= int.MinValue && (decimal)v <= int.MaxValue) ? CT.I4 : CT.F8;
        if (t == typeof(float)) return CT.F4;
        if (t == typeof(double)) return CT.F8;
        if (t == typeof(DateTime) || t == typeof(DateOnly) || t == typeof(DateTimeOffset)) return CT.Dt;
        if (t == typeof(Guid)) return CT.Guid;
        if (t == typeof(byte[])) return CT.Bin;
        // A text column is reported as max only when some value in this result is longer than 4000
        // characters, not by its declared length as in SQL Server.
        return vals.Any(v => Str(v).Length > 4000) ? CT.StrMax : CT.Str;
    }

    public static string Str(object v) => v switch
    {
        string s => s, null => null, DBNull => null,
        IFormattable f => f.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
        _ => v.ToString()
    };

    List<(string name, bool ident)> Columns(string table)
    {
        var parts = table.ToLowerInvariant().Split('.');
        using var c = new NpgsqlCommand("select column_name, is_identity = 'YES' or coalesce(column_default, '') like 'nextval(%' from information_schema.columns where table_name = @t and table_schema = current_schema() order by ordinal_position", pg);
        c.Parameters.AddWithValue("t", parts[^1]);
        var r = new List<(string, bool)>();
        using var rd = c.ExecuteReader();
        while (rd.Read()) r.Add((rd.GetString(0), rd.GetBoolean(1)));
        return r;
    }

    void SyncIdentity(string table)
    {
        table = table.Split('.')[^1];
        foreach (var (col, ident) in Columns(table))
            if (ident)
            {
                using var c = new NpgsqlCommand($"select setval(pg_get_serial_sequence('{table}', '{col}'), coalesce((select max({col}) from {table}), 0) + 1, false)", pg);
                c.ExecuteNonQuery();
            }
    }

    public void SyncAllIdentities()
    {
        var tables = new List<string>();
        using (var c = new NpgsqlCommand("select distinct table_name from information_schema.columns where table_schema = current_schema() and (is_identity = 'YES' or column_default like 'nextval(%')", pg))
        using (var rd = c.ExecuteReader()) while (rd.Read()) tables.Add(rd.GetString(0));
        foreach (var t in tables) SyncIdentity(t);
    }

    // A TDS parameter value as an Npgsql parameter. Strings go as 'unknown' so PostgreSQL casts them to the column's type.
    public static NpgsqlParameter Param(string name, object v)
    {
        var p = new NpgsqlParameter { ParameterName = name };
        switch (v)
        {
            case null: case DBNull: p.NpgsqlDbType = NpgsqlDbType.Unknown; p.Value = DBNull.Value; break;
            case string s: p.NpgsqlDbType = NpgsqlDbType.Unknown; p.Value = s; break;
            case bool b: p.NpgsqlDbType = NpgsqlDbType.Integer; p.Value = b ? 1 : 0; break;
            case byte b: p.NpgsqlDbType = NpgsqlDbType.Smallint; p.Value = (short)b; break;
            case DateTime d: p.NpgsqlDbType = NpgsqlDbType.Timestamp; p.Value = DateTime.SpecifyKind(d, DateTimeKind.Unspecified); break;
            default: p.Value = v; break;
        }
        return p;
    }
}
