// Stand-in for Microsoft SQL Server: rewrites the T-SQL the site sends into PostgreSQL SQL.
// A tokenizer plus a few token rules; not a parser. String literals are never rewritten.
using System.Text;
using System.Text.RegularExpressions;

enum K { Word, Str, Num, Punct, Space, Param }

class Tok
{
    public K Kind; public string Text; public bool Quoted;
    public Tok(K k, string t, bool q = false) { Kind = k; Text = t; Quoted = q; }
    public bool Is(string w) => Kind == K.Word && !Quoted && string.Equals(Text, w, StringComparison.OrdinalIgnoreCase);
    public bool IsQ(string w) => Kind == K.Word && string.Equals(Text, w, StringComparison.OrdinalIgnoreCase);
    public bool P(string p) => Kind == K.Punct && Text == p;
    public override string ToString() => Text;
}

static class Rewriter
{
    // PostgreSQL reserved words that need quoting when the T-SQL bracketed them as names.
    static readonly HashSet<string> Reserved = new(StringComparer.OrdinalIgnoreCase) {
        "all","analyse","analyze","and","any","array","as","asc","asymmetric","both","case","cast","check","collate","column",
        "constraint","create","current_catalog","current_date","current_role","current_time","current_timestamp","current_user",
        "default","deferrable","desc","distinct","do","else","end","except","false","fetch","for","foreign","from","grant","group",
        "having","in","initially","intersect","into","lateral","leading","limit","localtime","localtimestamp","not","null","offset",
        "on","only","or","order","placing","primary","references","returning","select","session_user","some","symmetric","table",
        "then","to","trailing","true","union","unique","user","using","variadic","when","where","window","with" };

    static readonly HashSet<string> SplitWords = new(StringComparer.OrdinalIgnoreCase) {
        "insert","update","delete","create","alter","drop","truncate","select","set","declare","print","use","exec","execute","if" };

    public static List<Tok> Tokenize(string s)
    {
        var r = new List<Tok>(); int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i]; int st = i;
            if (char.IsWhiteSpace(c)) { while (i < n && char.IsWhiteSpace(s[i])) i++; r.Add(new Tok(K.Space, s[st..i])); }
            else if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; r.Add(new Tok(K.Space, " ")); }
            else if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; r.Add(new Tok(K.Space, " ")); }
            else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
            {
                if (c != '\'') i++;
                var sb = new StringBuilder("'"); i++;
                while (i < n) { if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append("''"); i += 2; continue; } i++; break; } sb.Append(s[i++]); }
                r.Add(new Tok(K.Str, sb.Append('\'').ToString()));
            }
            else if (c == '[') { int e = s.IndexOf(']', i); e = e < 0 ? n : e; r.Add(new Tok(K.Word, s[(i + 1)..e], true)); i = Math.Min(n, e + 1); }
            else if (c == '"') { int e = s.IndexOf('"', i + 1); e = e < 0 ? n : e; r.Add(new Tok(K.Word, s[(i + 1)..e], true)); i = Math.Min(n, e + 1); }
            else if (c == '@') { i++; while (i < n && (s[i] == '@' || char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$')) i++; r.Add(new Tok(K.Param, s[st..i])); }
            else if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
            {
                i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++;
                r.Add(new Tok(K.Str, "'\\x" + s[(st + 2)..i] + "'::bytea"));
            }
            else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+')) { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                r.Add(new Tok(K.Num, s[st..i]));
            }
            else if (char.IsLetter(c) || c == '_' || c == '#')
            {
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$')) i++;
                r.Add(new Tok(K.Word, s[st..i]));
            }
            else
            {
                string two = i + 1 < n ? s.Substring(i, 2) : "";
                if (two is "<>" or ">=" or "<=" or "!=" or "!<" or "!>") { r.Add(new Tok(K.Punct, two)); i += 2; }
                else { r.Add(new Tok(K.Punct, c.ToString())); i++; }
            }
        }
        return r;
    }

    // Splits a batch into statements: on ';' and before a statement keyword that starts a line at paren depth 0.
    public static List<List<Tok>> Split(string batch)
    {
        var all = Tokenize(batch); var res = new List<List<Tok>>(); var cur = new List<Tok>();
        int depth = 0; bool lineStart = true, ifPending = false; Tok first = null, prev = null; bool hasSel = false;
        void Flush() { if (cur.Exists(t => t.Kind != K.Space)) res.Add(cur); cur = new List<Tok>(); first = prev = null; ifPending = hasSel = false; }
        foreach (var t in all)
        {
            if (t.Kind == K.Space) { if (t.Text.Contains('\n')) lineStart = true; cur.Add(t); continue; }
            if (t.P("(")) depth++; else if (t.P(")")) depth--;
            if (t.P(";") && depth <= 0) { Flush(); depth = 0; lineStart = false; continue; }
            if (t.Kind == K.Word && !t.Quoted && depth == 0 && first != null && SplitWords.Contains(t.Text))
            {
                bool split = lineStart;
                if (prev != null && ((prev.Is("on") && (t.Is("delete") || t.Is("update"))) || prev.Is("union") || prev.Is("all") || prev.Is("except") || prev.Is("intersect") || prev.Is("as") || prev.P("("))) split = false;
                if (t.Is("select") && first.Is("insert") && !hasSel) split = false;
                if (t.Is("set") && first.Is("update")) split = false;
                if (ifPending) { split = false; ifPending = false; }
                if (split) Flush();
            }
            if (first == null) { first = t; ifPending = t.Is("if"); }
            if (t.Is("select") || t.Is("values")) hasSel = true;
            cur.Add(t); prev = t; lineStart = false;
        }
        Flush();
        return res;
    }

    public static string Join(IEnumerable<Tok> t) => string.Concat(t.Select(x => x.Text));

    static int Next(List<Tok> t, int i) { i++; while (i < t.Count && t[i].Kind == K.Space) i++; return i; }
    static int Prev(List<Tok> t, int i) { i--; while (i >= 0 && t[i].Kind == K.Space) i--; return i; }
    static int Match(List<Tok> t, int i) { int d = 0; for (; i < t.Count; i++) { if (t[i].P("(")) d++; else if (t[i].P(")") && --d == 0) return i; } return t.Count - 1; }
    static Tok W(string s) => new Tok(K.Word, s);
    static Tok At(List<Tok> t, int i) => i >= 0 && i < t.Count ? t[i] : new Tok(K.Space, "");

    // Returns the PostgreSQL text for one statement, or null when the statement is to be skipped.
    // "\u0001IDENTSYNC table" asks the executor to resync the table's identity sequence.
    public static string Rewrite(List<Tok> st)
    {
        var t = new List<Tok>(st);
        int f = Next(t, -1); if (f >= t.Count) return null;
        string w0 = t[f].Kind == K.Word ? t[f].Text.ToLowerInvariant() : "";
        // if exists (...) drop table X / if object_id(...) is not null drop table X
        if (w0 == "if")
        {
            for (int i = f; i < t.Count; i++)
                if (t[i].Is("drop") && At(t, Next(t, i)).Is("table"))
                { var rest = t.Skip(Next(t, Next(t, i))).ToList(); t = new List<Tok> { W("drop table if exists ") }; t.AddRange(rest); f = 0; w0 = "drop"; break; }
        }
        // PRINT, USE and GO are dropped without effect, whereas SQL Server would send a message or
        // switch the database.
        if (w0 is "print" or "use" or "go") return null;
        if (w0 == "set")
        {
            int a = Next(t, f);
            if (a < t.Count && t[a].IsQ("identity_insert"))
            {
                var rest = t.Skip(Next(t, a)).Where(x => x.Kind == K.Word || x.P(".")).ToList();
                // IDENTITY_INSERT ON is dropped because identity columns made by this rewriter are
                // generated by default and already accept explicit values, unlike in SQL Server.
                // Only OFF does anything: it resyncs the sequence past the inserted values.
                if (rest.Count > 0 && rest[^1].IsQ("off")) { var name = rest[^2].Text.ToLowerInvariant(); return "\u0001IDENTSYNC " + name; }
            }
            // Every other SET is skipped, including SET NOCOUNT and assignments such as SET @x =
            // 1, so a variable is not assigned this way as it would be in SQL Server.
            return null;
        }
        if (w0 is "begin" or "commit" or "rollback")
        {
            int a = Next(t, f);
            if (a >= t.Count || t[a].Is("tran") || t[a].Is("transaction") || t[a].Is("work")) return w0 == "begin" ? "begin" : w0;
        }
        bool ddl = (w0 == "create" || w0 == "alter") && Next(t, f) < t.Count && t[Next(t, f)].Is("table");

        // Flat pass: names, N'', dbo., collate, DDL clutter, types, identity, like, insert/delete keywords.
        var o = new List<Tok>();
        for (int i = 0; i < t.Count; i++)
        {
            var k = t[i];
            if (k.Kind == K.Word && k.Text.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i + 1 < t.Count && t[i + 1].P(".")) { i++; continue; }
            if (k.Kind == K.Param)
            {
                var lp = k.Text.ToLowerInvariant();
                // @@ROWCOUNT always reads 0 here, while SQL Server gives the number of rows the
                // previous statement touched. @@IDENTITY becomes lastval(), which raises an error
                // when the session has drawn no sequence value yet, where SQL Server returns NULL.
                o.Add(lp == "@@identity" ? W("lastval()") : lp == "@@rowcount" ? W("0") : new Tok(K.Param, lp)); continue;
            }
            if (k.Kind != K.Word) { o.Add(k); continue; }
            int nx = Next(t, i), pv = Prev(t, i);
            bool typePos = pv >= 0 && ((ddl && t[pv].Kind == K.Word) || (t[pv].Is("as") && nx < t.Count && (t[nx].P(")") || t[nx].P("("))));
            if (typePos) { var mt = MapType(t, i, out int end, out _); if (mt != null) { o.Add(W(mt)); i = end; continue; } }
            if (k.Quoted)
            {
                string nm = k.Text;
                bool simple = Regex.IsMatch(nm, @"^[A-Za-z_][A-Za-z0-9_$]*$") && !Reserved.Contains(nm);
                o.Add(W(simple ? nm : "\"" + nm.ToLowerInvariant().Replace("\"", "\"\"") + "\""));
                continue;
            }
            if (k.Is("collate")) { i = nx; continue; }
            if (k.Is("like")) { o.Add(W("ilike")); continue; }
            if ((k.Is("insert") && (nx >= t.Count || !t[nx].Is("into"))) || (k.Is("delete") && i == f && (nx >= t.Count || !t[nx].Is("from"))))
            { o.Add(W(k.Text + (k.Is("insert") ? " into" : " from"))); continue; }
            if (ddl)
            {
                if (k.Is("clustered") || k.Is("nonclustered") || k.Is("asc") || k.Is("desc")) continue;
                if (k.Is("textimage_on") || (k.Is("on") && nx < t.Count && t[nx].IsQ("primary") && !At(t, Next(t, nx)).IsQ("key"))) { i = nx; continue; }
                if (k.Is("with") && nx < t.Count && t[nx].P("(")) { i = Match(t, nx); continue; }
                if (k.Is("not") && nx < t.Count && t[nx].Is("for")) { i = Next(t, nx); continue; }
                if (k.Is("identity"))
                {
                    string gen = "generated by default as identity";
                    if (nx < t.Count && t[nx].P("("))
                    {
                        int e = Match(t, nx); var nums = t.Skip(nx).Take(e - nx).Where(x => x.Kind == K.Num).ToList();
                        if (nums.Count == 2) gen += " (start with " + nums[0].Text + " increment by " + nums[1].Text + ")";
                        i = e;
                    }
                    o.Add(W(gen)); continue;
                }
            }
            o.Add(k);
        }
        string sql = Level(o, 0, o.Count);
        if (ddl)
        {
            var m = Regex.Match(sql, @"^\s*alter\s+table\s+(\S+)\s+add\s+(?:constraint\s+\S+\s+)?default\s+(.+?)\s+for\s+(\S+)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (m.Success) sql = $"alter table {m.Groups[1].Value} alter column {m.Groups[3].Value} set default {m.Groups[2].Value}";
        }
        return sql;
    }

    // T-SQL type at t[i] (with its "(n)") -> PostgreSQL type; end = index of the last consumed token.
    static string MapType(List<Tok> t, int i, out int end, out string args)
    {
        end = i; args = null;
        int nx = Next(t, i);
        if (nx < t.Count && t[nx].P("(")) { int e = Match(t, nx); args = Join(t.Skip(nx + 1).Take(e - nx - 1)).Trim(); end = e; }
        bool max = args != null && args.Equals("max", StringComparison.OrdinalIgnoreCase);
        string a = args == null ? "" : "(" + args + ")";
        // nvarchar or varchar with no length becomes text, while SQL Server reads it as length 1
        // in a declaration and 30 in CAST or CONVERT. tinyint and bit become smallint, so 300 or 5
        // is stored as given, where SQL Server rejects 300 for tinyint and stores 5 as 1 in a bit.
        string r = t[i].Text.ToLowerInvariant() switch
        {
            "nvarchar" or "varchar" => max || args == null ? "text" : "varchar" + a,
            "nchar" or "char" => "char" + a,
            "ntext" or "text" or "xml" or "sql_variant" => "text",
            "sysname" => "varchar(128)",
            "tinyint" or "bit" => "smallint",
            "int" or "integer" or "bigint" or "smallint" or "real" => t[i].Text.ToLowerInvariant(),
            "float" => "float" + a,
            "decimal" or "numeric" => "numeric" + a,
            "money" => "numeric(19,4)", "smallmoney" => "numeric(10,4)",
            "datetime" or "smalldatetime" or "datetime2" => "timestamp",
            "date" => "date", "time" => "time", "datetimeoffset" => "timestamptz",
            "image" or "varbinary" or "binary" => "bytea",
            "uniqueidentifier" => "uuid",
            _ => null
        };
        if (r == null) end = i;
        return r;
    }

    // One parenthesis level: TOP -> LIMIT at the end of this level, function rewrites, recursion into (...).
    static string Level(List<Tok> t, int from, int to)
    {
        var sb = new StringBuilder(); string limit = null;
        for (int i = from; i < to; i++)
        {
            var k = t[i];
            if (k.Is("select") && limit == null)
            {
                sb.Append(k.Text);
                int j = Next(t, i), dj = -1;
                if (j < to && (t[j].Is("distinct") || t[j].Is("all"))) { dj = j; j = Next(t, j); }
                if (j < to && t[j].Is("top"))
                {
                    if (dj >= 0) sb.Append(' ').Append(t[dj].Text);
                    int v = Next(t, j);
                    if (v < to && t[v].Kind == K.Num) { limit = t[v].Text; i = v; }
                    else if (v < to && t[v].P("(")) { int e = Match(t, v); limit = "(" + Level(t, v + 1, e) + ")"; i = e; }
                    else continue;
                    // PERCENT is skipped and the number is kept as a row count, so TOP 10 PERCENT
                    // returns at most 10 rows instead of a tenth of them.
                    int pc = Next(t, i); if (pc < to && t[pc].Is("percent")) i = pc;
                    continue;
                }
                continue;
            }
            if (k.P("("))
            {
                int e = Math.Min(Match(t, i), to - 1);
                int pv = Prev(t, i);
                string fn = pv >= from && t[pv].Kind == K.Word && !t[pv].Quoted ? t[pv].Text.ToLowerInvariant() : null;
                var args = new List<string>(); int s = i + 1, d = 0;
                for (int j = i + 1; j < e; j++)
                {
                    if (t[j].P("(")) d++; else if (t[j].P(")")) d--;
                    else if (t[j].P(",") && d == 0) { args.Add(Level(t, s, j).Trim()); s = j + 1; }
                }
                args.Add(Level(t, s, e).Trim());
                string rep = fn == null ? null : Func(fn, args, t, i + 1, e);
                if (rep != null)
                {
                    // drop the function name already written
                    int cut = sb.Length - t[pv].Text.Length; for (int q = pv + 1; q < i; q++) cut -= t[q].Text.Length;
                    sb.Length = cut; sb.Append(rep);
                }
                else sb.Append('(').Append(Level(t, i + 1, e)).Append(')');
                i = e; continue;
            }
            // SQL Server sorts NULL lowest: first ascending, last descending
            if (k.Kind == K.Word && !k.Quoted && (k.Is("asc") || k.Is("desc"))) { sb.Append(k.Text).Append(k.Is("asc") ? " nulls first" : " nulls last"); continue; }
            sb.Append(k.Text);
        }
        if (limit != null) { while (sb.Length > 0 && char.IsWhiteSpace(sb[^1])) sb.Length--; sb.Append(" limit ").Append(limit); }
        return sb.ToString();
    }

    static string Unit(string u) => u.ToLowerInvariant().Trim('\'') switch
    {
        "year" or "yy" or "yyyy" => "year", "quarter" or "qq" or "q" => "quarter", "month" or "mm" or "m" => "month",
        "dayofyear" or "dy" or "y" => "doy", "day" or "dd" or "d" => "day", "week" or "wk" or "ww" => "week",
        "weekday" or "dw" or "w" => "dow", "hour" or "hh" => "hour", "minute" or "mi" or "n" => "minute",
        "second" or "ss" or "s" => "second", "millisecond" or "ms" => "milliseconds", _ => u
    };

    static string Func(string fn, List<string> a, List<Tok> t, int s, int e)
    {
        string Ts(string x) => "(" + x + ")::timestamp";
        switch (fn)
        {
            // localtimestamp stays fixed for the whole PostgreSQL transaction, whereas GETDATE
            // reads the clock again for each statement.
            case "getdate": case "sysdatetime": return a[0] == "" ? "localtimestamp" : null;
            case "getutcdate": return "(now() at time zone 'utc')";
            case "scope_identity": return "lastval()";
            case "newid": return "gen_random_uuid()";
            // SQL Server's LEN ignores trailing spaces, but length counts them on text values.
            case "len": return "length(" + a[0] + ")";
            case "isnull": return "coalesce(" + string.Join(", ", a) + ")";
            // A third CHARINDEX argument, the start position, is ignored.
            case "charindex": return a.Count >= 2 ? "strpos(" + a[1] + ", " + a[0] + ")" : null;
            case "year": case "month": case "day": return "extract(" + fn + " from " + Ts(a[0]) + ")::int";
            case "datepart":
                if (a.Count != 2) return null;
                { var u = Unit(a[0]); return u == "dow" ? "(extract(dow from " + Ts(a[1]) + ")::int + 1)" : "extract(" + u + " from " + Ts(a[1]) + ")::int"; }
            case "dateadd":
                if (a.Count != 3) return null;
                { var u = Unit(a[0]); if (u == "quarter") { u = "month"; a[1] = "3*(" + a[1] + ")"; } if (u == "doy" || u == "dow") u = "day";
                  return "(" + Ts(a[2]) + " + (" + a[1] + ") * interval '1 " + u + "')"; }
            case "datediff":
                if (a.Count != 3) return null;
                {
                    var u = Unit(a[0]); string x = Ts(a[1]), y = Ts(a[2]);
                    // week counts whole seven-day spans, while SQL Server counts the Sunday
                    // boundaries crossed, so Saturday to the next day is 1 there and 0 here. Units
                    // with no case of their own, such as millisecond or quarter, fall to the last
                    // arm and count seconds.
                    return u switch
                    {
                        "year" => "(extract(year from " + y + ") - extract(year from " + x + "))::int",
                        "month" => "((extract(year from " + y + ") - extract(year from " + x + "))*12 + extract(month from " + y + ") - extract(month from " + x + "))::int",
                        "day" or "doy" or "dow" => "(" + y + "::date - " + x + "::date)",
                        "week" => "((" + y + "::date - " + x + "::date) / 7)",
                        "hour" => "(extract(epoch from date_trunc('hour', " + y + ") - date_trunc('hour', " + x + ")) / 3600)::int",
                        "minute" => "(extract(epoch from date_trunc('minute', " + y + ") - date_trunc('minute', " + x + ")) / 60)::int",
                        _ => "extract(epoch from date_trunc('second', " + y + ") - date_trunc('second', " + x + "))::int"
                    };
                }
            case "convert":
                {
                    if (a.Count < 2) return null;
                    int ts = s; while (t[ts].Kind == K.Space) ts++;
                    string ty = MapType(t, ts, out _, out string targ) ?? a[0];
                    if (a.Count == 3)
                    {
                        string fmt = a[2] switch
                        {
                            "120" or "20" => "YYYY-MM-DD HH24:MI:SS", "121" or "21" or "126" => "YYYY-MM-DD HH24:MI:SS.MS", "23" => "YYYY-MM-DD",
                            "111" => "YYYY/MM/DD", "112" => "YYYYMMDD", "108" or "8" => "HH24:MI:SS", "102" => "YYYY.MM.DD",
                            "101" => "MM/DD/YYYY", "103" => "DD/MM/YYYY", _ => null
                        };
                        if (fmt != null && (ty.StartsWith("varchar") || ty.StartsWith("char") || ty == "text"))
                        {
                            string r = "to_char(" + Ts(a[1]) + ", '" + fmt + "')";
                            return int.TryParse(targ, out int n) ? "left(" + r + ", " + n + ")" : r;
                        }
                    }
                    // A style missing from the table above, or a non-text target type, ends here,
                    // and the style number is ignored.
                    return "cast(" + a[1] + " as " + ty + ")";
                }
        }
        return null;
    }

    // Splits a script into batches on lines that hold just GO.
    public static string[] Batches(string script) => Regex.Split(script, @"^\s*GO\s*(?:\d+\s*)?$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
}
