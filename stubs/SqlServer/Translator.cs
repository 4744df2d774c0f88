// Stand-in for Microsoft SQL Server that lets the project's code run:
// turns the T-SQL that the project and EF6 send into SQLite statements.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>One T-SQL token; K is w word, q quoted name, s string, n number, p variable, o operator, x SQLite text.</summary>
sealed class Tok
{
    public readonly char K;
    public readonly string T, Name;

    public Tok(char k, string t, string name = null)
    {
        K = k;
        T = t;
        Name = name ?? t;
    }

    public bool Ident => K == 'w' || K == 'q';
    public bool Is(params string[] words) => K == 'w' && words.Any(w => string.Equals(T, w, StringComparison.OrdinalIgnoreCase));
    public bool Op(string o) => K == 'o' && T == o;
    public bool Named(string n) => Ident && string.Equals(Name, n, StringComparison.OrdinalIgnoreCase);
    public static Tok Quoted(string n) => new Tok('q', "\"" + n.Replace("\"", "\"\"") + "\"", n);
    public static Tok Str(string s) => new Tok('s', "'" + s.Replace("'", "''") + "'");
    public static Tok Raw(string s) => new Tok('x', s);
}

/// <summary>Tokenizes T-SQL, splits batches into statements and rewrites them for SQLite.</summary>
static class Translator
{
    static readonly Regex Lexer = new Regex(@"(?<c>--[^\n]*|/\*[\s\S]*?(\*/|$)|\s+)|N?(?<s>'(?:[^']|'')*'?)|\[(?<q>(?:[^\]]|\]\])*)\]?" +
        @"|""(?<d>(?:[^""]|"""")*)""?|0x(?<h>[0-9a-f]*)|(?<n>(\d+\.?\d*|\.\d+)(e[-+]?\d+)?)|(?<w>[@#\w][\w@#$]*)|<>|!=|<=|>=|!<|!>|\|\||.",
        RegexOptions.IgnoreCase);

    static readonly HashSet<string> Funcs = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
        "GETDATE", "GETUTCDATE", "SYSDATETIME", "SYSUTCDATETIME", "DATEADD", "DATEDIFF", "DATEPART", "YEAR", "MONTH", "DAY",
        "CHARINDEX", "LEN", "NEWID", "NEWSEQUENTIALID", "SERVERPROPERTY", "LEFT", "RIGHT"
    };

    /// <summary>Splits T-SQL text into tokens, dropping whitespace and comments.</summary>
    public static List<Tok> Tokenize(string s)
    {
        var r = new List<Tok>();
        foreach (Match m in Lexer.Matches(s))
        {
            Func<string, Group> g = name => m.Groups[name];
            if (g("c").Success) continue;
            if (g("s").Success) r.Add(new Tok('s', g("s").Value));
            else if (g("q").Success || g("d").Success) r.Add(Tok.Quoted(g("q").Success ? g("q").Value.Replace("]]", "]") : g("d").Value.Replace("\"\"", "\"")));
            else if (g("h").Success) r.Add(new Tok('n', "X'" + new string('0', g("h").Length % 2) + g("h").Value + "'"));
            else r.Add(new Tok(g("n").Success ? 'n' : !g("w").Success ? 'o' : m.Value[0] == '@' ? 'p' : 'w', m.Value));
        }
        return r;
    }

    /// <summary>
    /// Splits tokens into statements, at semicolons and where a new statement begins without one.
    /// </summary>
    public static List<List<Tok>> Split(List<Tok> tokens)
    {
        var all = new List<List<Tok>> { new List<Tok>() };
        int depth = 0;
        bool values = false;
        foreach (var t in tokens)
        {
            var cur = all[all.Count - 1];
            if (depth == 0 && (t.Op(";") || (cur.Count > 0 && StartsNew(cur, t, values))))
            {
                if (cur.Count > 0) all.Add(cur = new List<Tok>());
                values = false;
                if (t.Op(";")) continue;
            }
            depth = Math.Max(0, depth + (t.Op("(") ? 1 : t.Op(")") ? -1 : 0));
            values |= t.Is("VALUES");
            cur.Add(t);
        }
        return all.Where(x => x.Count > 0).ToList();
    }

    static bool StartsNew(List<Tok> cur, Tok t, bool values)
    {
        Tok first = cur[0], prev = cur[cur.Count - 1];
        if (t.Is("SELECT"))
            return !first.Is("CREATE") && !prev.Is("UNION", "ALL", "EXCEPT", "INTERSECT") && !(first.Is("INSERT") && !values);
        if (t.Is("SET")) return !first.Is("UPDATE", "ALTER");
        if (t.Is("DROP")) return !first.Is("ALTER");
        if (t.Is("DELETE", "UPDATE") && prev.Is("ON")) return false;
        return t.Is("INSERT", "UPDATE", "DELETE", "CREATE", "ALTER", "USE", "DECLARE", "EXEC", "EXECUTE", "PRINT", "TRUNCATE", "GO", "BEGIN", "COMMIT", "ROLLBACK");
    }

    /// <summary>Index of the parenthesis that closes the one at <paramref name="open"/>.</summary>
    public static int Match(List<Tok> s, int open)
    {
        for (int i = open, depth = 0; i < s.Count; i++)
            if ((depth += s[i].Op("(") ? 1 : s[i].Op(")") ? -1 : 0) == 0) return i;
        return s.Count - 1;
    }

    /// <summary>Splits tokens in [from, to) at commas outside parentheses.</summary>
    public static List<List<Tok>> SplitTop(List<Tok> s, int from, int to)
    {
        var r = new List<List<Tok>> { new List<Tok>() };
        for (int i = from, depth = 0; i < to; i++)
        {
            depth += s[i].Op("(") ? 1 : s[i].Op(")") ? -1 : 0;
            if (depth == 0 && s[i].Op(",")) r.Add(new List<Tok>());
            else r[r.Count - 1].Add(s[i]);
        }
        return r;
    }

    public static string Join(IEnumerable<Tok> s) => string.Join(" ", s.Select(t => t.T));

    /// <summary>Reads a type name with its optional (n[,m]) at i, e.g. nvarchar(100), decimal(18,2).</summary>
    public static string ReadType(List<Tok> s, ref int i)
    {
        string type = s[i++].Name.ToLowerInvariant();
        if (i >= s.Count || !s[i].Op("(")) return type;
        int close = Match(s, i);
        type += "(" + string.Concat(s.Skip(i + 1).Take(close - i - 1).Select(t => t.T.ToLowerInvariant())) + ")";
        i = close + 1;
        return type;
    }

    public static string BaseType(string type) => type.Split('(')[0].Trim();

    /// <summary>Rewrites one statement's T-SQL names, functions and clauses into SQLite's forms.</summary>
    public static List<Tok> Rewrite(List<Tok> s, Engine engine)
    {
        var o = new List<Tok>();
        for (int i = 0; i < s.Count; i++)
        {
            Tok t = s[i], next = i + 1 < s.Count ? s[i + 1] : Tok.Raw(""), prev = i > 0 ? s[i - 1] : Tok.Raw("");
            bool call = next.Op("(");
            string view = t.Ident && next.Op(".") && i + 2 < s.Count ? engine.SystemView(t.Name + "." + s[i + 2].Name) : null;
            if (t.Named("dbo") && next.Op(".") && i + 2 < s.Count && s[i + 2].Ident)
            {
                if (o.Count >= 2 && o[o.Count - 1].Op(".") && o[o.Count - 2].Ident) o.RemoveRange(o.Count - 2, 2);
                i++;
            }
            else if (view != null)
            {
                o.Add(Tok.Raw(view));
                i += 2;
            }
            else if (t.K == 'p' && t.T.StartsWith("@@"))
            {
                string v = t.T.ToUpperInvariant();
                // @@ROWCOUNT becomes SQLite's changes(), which counts only rows changed by the
                // last INSERT, UPDATE or DELETE, so unlike SQL Server it does not count rows a
                // SELECT returned; @@TRANCOUNT never goes above 1 for nested transactions; and
                // every other @@ variable, such as @@ERROR or @@SERVERNAME, reads as NULL here,
                // where SQL Server gives it a value.
                o.Add(Tok.Raw(v == "@@ROWCOUNT" ? "changes()" : v == "@@IDENTITY" ? "last_insert_rowid()" : v == "@@TRANCOUNT" ? (engine.InTransaction ? "1" : "0") :
                    v == "@@VERSION" ? "'Microsoft SQL Server 2008 R2 (RTM) - 10.50.1600.1 (stand-in)'" : v == "@@SPID" ? "51" : "NULL"));
            }
            else if (t.Op("+") && (next.K == 's' || prev.K == 's')) o.Add(new Tok('o', "||"));
            else if (t.Is("SCOPE_IDENTITY")) o.Add(new Tok('w', "last_insert_rowid"));
            else if (t.Is("ISNULL") && call) o.Add(new Tok('w', "IFNULL"));
            else if (t.Is("COUNT_BIG")) o.Add(new Tok('w', "COUNT"));
            else if (t.Is("CLUSTERED", "NONCLUSTERED", "ROWGUIDCOL", "SPARSE")) continue;
            else if (t.Is("NOT") && next.Is("FOR")) i += 2;
            else if ((t.Is("WITH") || (t.Is("INCLUDE") && prev.Op(")"))) && call) i = Match(s, i + 1);
            else if (t.Is("ON", "TEXTIMAGE_ON") && next.Named("PRIMARY") && (i + 2 >= s.Count || s[i + 2].K != 'o' || s[i + 2].Op(")") || s[i + 2].Op(","))) i++;
            else if (t.Is("COLLATE") && next.Ident)
            {
                o.Add(t);
                // Collations without _CS map to NOCASE, which in SQLite folds case only for ASCII
                // letters, and accent sensitivity is ignored, unlike SQL Server's case-insensitive
                // collations.
                o.Add(new Tok('w', next.Name.IndexOf("_CS", StringComparison.OrdinalIgnoreCase) >= 0 ? "BINARY" : "NOCASE"));
                i++;
            }
            else if ((t.Is("INSERT") && !next.Is("INTO")) || (t.Is("DELETE") && !next.Is("FROM") && !prev.Is("ON")))
            {
                o.Add(t);
                o.Add(new Tok('w', t.Is("INSERT") ? "INTO" : "FROM"));
            }
            else if (t.Is("DB_NAME") && call && i + 2 < s.Count && s[i + 2].Op(")"))
            {
                o.Add(Tok.Str(engine.Database));
                i += 2;
            }
            else if (t.Is("CAST", "CONVERT", "TRY_CAST", "TRY_CONVERT") && call)
            {
                // CAST(x AS type) and CONVERT(type, x[, style]) become TSQL('cast', x, 'type').
                int close = Match(s, i + 1), at = s.FindLastIndex(close, close - i, x => x.Is("AS")), k = 0;
                var args = SplitTop(s, i + 2, close);
                bool cast = t.T.EndsWith("CAST", StringComparison.OrdinalIgnoreCase) && at > i;
                var expr = cast ? s.GetRange(i + 2, at - i - 2) : args.Count > 1 ? args[1] : new List<Tok>();
                var type = cast ? s.GetRange(at + 1, close - at - 1) : args[0];
                o.Add(Tok.Raw("TSQL('cast', " + Join(Rewrite(expr, engine)) + ", " + Tok.Str(ReadType(type, ref k)).T + ")"));
                i = close;
            }
            else if (t.K == 'w' && call && Funcs.Contains(t.T))
            {
                // GETDATE(), DATEADD(mi, n, d), ... become TSQL('getdate'), TSQL('dateadd', 'mi', n, d), ...
                o.Add(new Tok('w', "TSQL"));
                o.Add(next);
                o.Add(Tok.Str(t.T.ToLowerInvariant()));
                if (i + 2 < s.Count && !s[i + 2].Op(")")) o.Add(new Tok('o', ","));
                i++;
                if (t.Is("DATEADD", "DATEDIFF", "DATEPART") && i + 1 < s.Count && s[i + 1].Ident) o.Add(Tok.Str(s[++i].Name.ToLowerInvariant()));
            }
            else o.Add(t);
        }
        Limits(o);
        return o;
    }

    /// <summary>Turns TOP (n) into LIMIT n at the end of its SELECT, and OFFSET .. FETCH into LIMIT .. OFFSET.</summary>
    static void Limits(List<Tok> o)
    {
        for (int i = 0; i < o.Count; i++)
        {
            if (o[i].Is("TOP") && i > 0 && o[i - 1].Is("SELECT", "DISTINCT", "ALL") && i + 1 < o.Count)
            {
                int end = o[i + 1].Op("(") ? Match(o, i + 1) + 1 : i + 2, k = i, depth = 0;
                var count = Join(o.GetRange(i + 1, end - i - 1));
                // PERCENT and WITH TIES are dropped, so TOP 10 PERCENT returns 10 rows and ties
                // are cut off, where SQL Server returns a share of the rows and includes the ties.
                if (end < o.Count && o[end].Is("PERCENT")) end++;
                if (end + 1 < o.Count && o[end].Is("WITH")) end += 2;
                o.RemoveRange(i, end - i);
                while (k < o.Count && (depth += o[k].Op("(") ? 1 : o[k].Op(")") ? -1 : 0) >= 0) k++;
                o.Insert(k, Tok.Raw("LIMIT " + count));
                i--;
            }
            int rows = o[i].Is("OFFSET") ? o.FindIndex(i, t => t.Is("ROWS", "ROW")) : -1;
            if (rows < 0) continue;
            string offset = Join(o.GetRange(i + 1, rows - i - 1)), limit = "-1";
            int stop = rows + 1;
            if (stop + 1 < o.Count && o[stop].Is("FETCH"))
            {
                int rows2 = o.FindIndex(stop, t => t.Is("ROWS", "ROW"));
                limit = Join(o.GetRange(stop + 2, rows2 - stop - 2));
                stop = Math.Min(o.Count, rows2 + 2);
            }
            o.RemoveRange(i, stop - i);
            o.Insert(i, Tok.Raw("LIMIT " + limit + " OFFSET " + offset));
        }
    }

    /// <summary>SQLite's declared type for a T-SQL column type (strings and GUIDs compare case-insensitively).</summary>
    public static string SqliteType(string type)
    {
        switch (BaseType(type))
        {
            case "bigint": case "int": case "smallint": case "tinyint": case "bit": return "INTEGER";
            case "float": case "real": return "REAL";
            case "decimal": case "numeric": case "money": case "smallmoney": return "NUMERIC";
            case "binary": case "varbinary": case "image": case "timestamp": case "rowversion": return "BLOB";
            case "date": case "datetime": case "datetime2": case "smalldatetime": case "time": case "datetimeoffset": return "TEXT";
            default: return "TEXT COLLATE NOCASE";
        }
    }

    /// <summary>
    /// The SQLite column definition for a T-SQL one; reports the T-SQL type, IDENTITY and rowversion.
    /// An IDENTITY column becomes SQLite's INTEGER PRIMARY KEY AUTOINCREMENT.
    /// </summary>
    public static string ColumnDef(List<Tok> item, bool adding, out string type, out bool identity, out bool rowVersion)
    {
        int i = 1, id = item.FindIndex(t => t.Is("IDENTITY"));
        type = ReadType(item, ref i);
        rowVersion = BaseType(type) == "timestamp" || BaseType(type) == "rowversion";
        identity = id >= 0;
        var rest = item.Skip(i).ToList();
        if (identity)
        {
            // The IDENTITY seed and increment are dropped, so numbering follows SQLite's
            // AUTOINCREMENT from 1 in steps of 1, where SQL Server starts at the seed and steps by
            // the increment.
            rest.RemoveRange(id - i, id + 1 < item.Count && item[id + 1].Op("(") ? Match(item, id + 1) - id + 1 : 1);
            rest.RemoveAll(t => t.Is("PRIMARY", "KEY"));
        }
        int nn = rest.FindIndex(t => t.Is("NOT"));
        // An added column without a DEFAULT loses its NOT NULL, so it accepts nulls; SQL Server
        // refuses such a column on a table that has rows.
        if ((rowVersion || (adding && !rest.Any(t => t.Is("DEFAULT")))) && nn >= 0 && nn + 1 < rest.Count && rest[nn + 1].Is("NULL")) rest.RemoveRange(nn, 2);
        string decl = identity ? "INTEGER PRIMARY KEY AUTOINCREMENT" : SqliteType(type);
        if (rest.Any(t => t.Is("COLLATE"))) decl = decl.Replace(" COLLATE NOCASE", "");
        return item[0].T + " " + decl + " " + Join(rest);
    }
}
