// Stand-in for Microsoft SQL Server that lets the project's code run: runs
// translated statements on SQLite, one file per database, and types their results with the T-SQL
// types the tables were declared with (kept in the side table __tsql_types).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

/// <summary>An error reported to the client with a SQL Server error number.</summary>
sealed class SqlError : Exception
{
    public readonly int Number;

    public SqlError(int number, string message) : base(message)
    {
        Number = number;
    }
}

/// <summary>The outcome of one statement: an error, a result set, a row count, or a database change.</summary>
sealed class Result
{
    public string Error, Database;
    public int Number;
    public List<string> Names, Types;
    public List<object[]> Rows;
    public long Count = -1;
}

/// <summary>One session's open SQLite connection to its current database.</summary>
sealed class Engine : IDisposable
{
    /// <summary>The data folder holding one SQLite file per database.</summary>
    public static string Folder;

    SqliteConnection conn;
    readonly bool admin;

    public string Database { get; private set; }
    public bool InTransaction { get; private set; }

    /// <summary>Opens (creating when needed) the database; in admin mode USE creates databases too.</summary>
    public Engine(string database, bool admin)
    {
        this.admin = admin;
        Open(database);
    }

    static string PathOf(string db)
    {
        if (string.IsNullOrEmpty(db) || db.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || db.StartsWith(".")) throw NoDatabase(db);
        return Path.Combine(Folder, db.ToLowerInvariant() + ".sqlite");
    }

    static SqlError NoDatabase(string db) => new SqlError(911, "Database '" + db + "' does not exist. Make sure that the name is entered correctly.");

    /// <summary>Switches to the given database.</summary>
    public void Open(string db)
    {
        // A new file is set to WAL (kept in the file, so readers do not block the writer) and gets the side table.
        bool fresh = !File.Exists(PathOf(db));
        var c = new SqliteConnection("Data Source=" + PathOf(db) + ";Version=3;Journal Mode=Default;");
        c.Open();
        if (fresh) Command(c, "PRAGMA journal_mode=WAL; CREATE TABLE IF NOT EXISTS __tsql_types (tbl TEXT COLLATE NOCASE, col TEXT COLLATE NOCASE, type TEXT, PRIMARY KEY (tbl, col))").ExecuteNonQuery();
        Dispose();
        conn = c;
        Database = db;
        InTransaction = false;
    }

    /// <summary>Closes the connection; an open transaction is rolled back.</summary>
    public void Dispose()
    {
        if (conn != null) conn.Dispose();
    }

    static SqliteCommand Command(SqliteConnection c, string sql, params object[] args)
    {
        var cmd = new SqliteCommand(sql, c);
        for (int i = 0; i < args.Length; i++) cmd.Parameters.Add(new SqliteParameter("@" + i, args[i]));
        return cmd;
    }

    void NonQuery(string sql, params object[] args)
    {
        using (var cmd = Command(conn, sql, args)) cmd.ExecuteNonQuery();
    }

    string Scalar(string sql, params object[] args)
    {
        using (var cmd = Command(conn, sql, args)) return cmd.ExecuteScalar() as string;
    }

    /// <summary>Begins a transaction (TDS transaction manager request or BEGIN TRAN).</summary>
    public void Begin()
    {
        // A nested BEGIN TRAN is flattened into one transaction, so a single COMMIT or ROLLBACK
        // ends it. SQL Server instead counts nesting in @@TRANCOUNT and commits only at the
        // outermost COMMIT.
        if (!InTransaction) NonQuery("BEGIN IMMEDIATE");
        InTransaction = true;
    }

    /// <summary>Commits or rolls back the open transaction, if any.</summary>
    public void End(bool commit)
    {
        bool open = InTransaction;
        InTransaction = false;
        try
        {
            if (open) NonQuery(commit ? "COMMIT" : "ROLLBACK");
        }
        catch (SqliteException) when (!commit)
        {
        }
    }

    /// <summary>Runs a T-SQL batch; stops at the first failing statement, whose result carries the error.</summary>
    public List<Result> Execute(string sql, IDictionary<string, object> args)
    {
        var results = new List<Result>();
        foreach (var stmt in Translator.Split(Translator.Tokenize(sql)))
        {
            var r = new Result();
            results.Add(r);
            try
            {
                Run(stmt, args, r);
            }
            catch (Exception e)
            {
                string m = e.Message.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Last().Trim();
                string arg = m.Substring(m.IndexOf(": ", StringComparison.Ordinal) + 2);
                // SQLite failures other than a missing table, a UNIQUE violation or an existing
                // object all get number 50000 and keep SQLite's own text, where SQL Server raises
                // its own numbered errors. The 2627 text also lacks the constraint and table names
                // that SQL Server puts in it.
                r.Number = e is SqlError ? ((SqlError)e).Number : m.StartsWith("no such table") ? 208 : m.Contains("UNIQUE constraint") ? 2627 : m.Contains("already exists") ? 2714 : 50000;
                r.Error = r.Number == 208 ? "Invalid object name '" + arg + "'." : r.Number == 2627 ? "Violation of PRIMARY KEY constraint. Cannot insert duplicate key (" + arg + ")." :
                    r.Number == 2714 ? "There is already an object named '" + m.Split(' ')[1].Trim('"') + "' in the database." : m;
                r.Names = null;
                break;
            }
        }
        return results;
    }

    void Run(List<Tok> s, IDictionary<string, object> args, Result r)
    {
        // Procedural T-SQL (DECLARE, IF, WHILE, EXEC, MERGE, SET of a variable, BEGIN blocks,
        // procedures, functions, triggers) fails below with error 156. SET, PRINT, GRANT, DENY,
        // REVOKE, DBCC, CHECKPOINT, non-table ALTERs and CREATE SCHEMA/USER/LOGIN/ROLE do nothing.
        // SQL Server executes all of these.
        Tok a = s[0], b = s.Count > 1 ? s[1] : Tok.Raw("");
        if (a.Is("USE"))
        {
            // In admin mode, USE of a database without a file creates that file. SQL Server
            // answers error 911 for any database that does not exist.
            if (!admin && !File.Exists(PathOf(b.Name))) throw NoDatabase(b.Name);
            Open(r.Database = b.Name);
        }
        else if (a.Is("DECLARE", "IF", "WHILE", "EXEC", "EXECUTE", "MERGE", "RAISERROR", "THROW") || (a.Is("SET") && b.K == 'p') ||
            (a.Is("BEGIN") && !b.Is("TRAN", "TRANSACTION")) || (a.Is("CREATE") && b.Is("PROCEDURE", "PROC", "FUNCTION", "TRIGGER")))
            throw new SqlError(156, "Statement not supported by the SQL Server stand-in: " + Translator.Join(s.Take(6)));
        else if (a.Is("BEGIN")) Begin();
        else if (a.Is("COMMIT", "ROLLBACK")) End(a.Is("COMMIT"));
        else if (a.Is("CREATE") && b.Is("DATABASE")) new Engine(s[2].Name, true).Dispose();
        else if (!a.Is("SET", "PRINT", "GO", "GRANT", "DENY", "REVOKE", "DBCC", "CHECKPOINT") && !(a.Is("ALTER") && !b.Is("TABLE")) &&
            !(a.Is("CREATE") && b.Is("SCHEMA", "USER", "LOGIN", "ROLE")))
        {
            var w = Translator.Rewrite(s, this);
            if (a.Is("CREATE") && b.Is("TABLE")) CreateTable(w);
            else if (a.Is("ALTER")) AlterTable(w);
            else if (a.Is("TRUNCATE")) NonQuery("DELETE FROM " + w[2].T);
            else if (a.Is("CREATE", "DROP")) NonQuery(Translator.Join(w));
            else Query(Translator.Join(w), s, args, r);
            if (a.Is("DROP") && b.Is("TABLE")) NonQuery("DELETE FROM __tsql_types WHERE tbl = @0", w[2].Name);
        }
    }

    void Query(string sql, List<Tok> s, IDictionary<string, object> args, Result r)
    {
        using (var cmd = Command(conn, sql))
        {
            foreach (var p in s.Where(t => t.K == 'p' && !t.T.StartsWith("@@")).Select(t => t.T).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                object v;
                if (args == null || !args.TryGetValue(p, out v)) throw new SqlError(137, "Must declare the scalar variable \"" + p + "\".");
                cmd.Parameters.Add(new SqliteParameter(p, v));
            }
            using (var rd = cmd.ExecuteReader())
            {
                if (rd.FieldCount == 0 || !s[0].Is("SELECT"))
                {
                    if (s[0].Is("INSERT", "UPDATE", "DELETE")) r.Count = rd.RecordsAffected;
                    return;
                }
                DataTable schema = null;
                try
                {
                    schema = rd.GetSchemaTable();
                }
                catch (Exception)
                {
                }
                r.Names = Enumerable.Range(0, rd.FieldCount).Select(rd.GetName).ToList();
                r.Rows = new List<object[]>();
                while (rd.Read()) r.Rows.Add(Enumerable.Range(0, rd.FieldCount).Select(i => rd.IsDBNull(i) ? null : rd.GetValue(i)).ToArray());
                r.Count = r.Rows.Count;
                r.Types = TypeColumns(schema, s, r);
            }
        }
    }

    void CreateTable(List<Tok> w)
    {
        int open = w.FindIndex(t => t.Op("(")), close = Translator.Match(w, open);
        string table = w[open - 1].Name, identity = null;
        var items = Translator.SplitTop(w, open + 1, close).Where(it => it.Count > 1).ToList();
        var defs = new List<string>();
        var types = new List<string[]>();
        foreach (var item in items.Where(it => !IsConstraint(it)))
        {
            string type;
            bool id, rv;
            if (item[1].Is("AS"))
            {
                defs.Add(Translator.Join(item));
                continue;
            }
            defs.Add(Translator.ColumnDef(item, false, out type, out id, out rv));
            types.Add(new[] { item[0].Name, type, rv ? item[0].T : null });
            if (id) identity = item[0].Name;
        }
        foreach (var item in items.Where(it => IsConstraint(it) && !it[0].Is("INDEX")))
        {
            // With an IDENTITY column (SQLite's rowid) another primary key becomes a UNIQUE constraint.
            int pk = item.FindIndex(t => t.Is("PRIMARY"));
            var cols = item.Skip(pk + 2).Where(t => t.Ident && !t.Is("ASC", "DESC")).ToList();
            if (identity == null || pk < 0) defs.Add(Translator.Join(item));
            else if (cols.Count != 1 || !cols[0].Named(identity)) defs.Add(Translator.Join(item.Take(pk)) + " UNIQUE " + Translator.Join(item.Skip(pk + 2)));
        }
        NonQuery("CREATE TABLE " + w[open - 1].T + " (" + string.Join(", ", defs) + ")");
        NonQuery("DELETE FROM __tsql_types WHERE tbl = @0", table);
        AddTypes(table, types);
    }

    static bool IsConstraint(List<Tok> item) => item[0].Is("CONSTRAINT", "PRIMARY", "UNIQUE", "FOREIGN", "CHECK", "INDEX");

    /// <summary>Records column types; rowversion columns get a new 8-byte value on every insert and update.</summary>
    void AddTypes(string table, List<string[]> types)
    {
        foreach (var c in types) NonQuery("INSERT OR REPLACE INTO __tsql_types VALUES (@0, @1, @2)", table, c[0], c[1]);
        // Rowversion values here are random 8-byte blobs, so they do not increase. SQL Server's
        // rowversion is a database-wide counter that grows with every change.
        var versions = types.Where(c => c[2] != null).Select(c => c[2] + " = randomblob(8)").ToList();
        string t = Tok.Quoted(table).T;
        foreach (var when in versions.Count > 0 ? new[] { "INSERT", "UPDATE" } : new string[0])
        {
            string name = Tok.Quoted(table + "__rowversion_" + when).T;
            NonQuery("DROP TRIGGER IF EXISTS " + name);
            NonQuery("CREATE TRIGGER " + name + " AFTER " + when + " ON " + t + " BEGIN UPDATE " + t + " SET " + string.Join(", ", versions) + " WHERE rowid = NEW.rowid; END");
        }
    }

    /// <summary>ALTER TABLE .. ADD one or several columns; DROP passes through; other forms (constraints) are ignored.</summary>
    void AlterTable(List<Tok> w)
    {
        if (w.Count > 4 && w[3].Is("DROP")) NonQuery(Translator.Join(w));
        // ALTER TABLE ADD of a constraint is dropped without error here, and constraints in a
        // multi-column ADD are skipped. SQL Server would add and enforce them.
        if (w.Count < 5 || !w[3].Is("ADD") || IsConstraint(w.GetRange(4, 1))) return;
        var types = new List<string[]>();
        foreach (var item in Translator.SplitTop(w, 4, w.Count).Where(it => it.Count > 1 && !IsConstraint(it)))
        {
            string type;
            bool id, rv;
            NonQuery("ALTER TABLE " + w[2].T + " ADD COLUMN " + Translator.ColumnDef(item, true, out type, out id, out rv));
            types.Add(new[] { item[0].Name, type, rv ? item[0].T : null });
        }
        AddTypes(w[2].Name, types);
    }

    /// <summary>SQLite text standing in for a SQL Server catalog view, or null for other names.</summary>
    public string SystemView(string name)
    {
        switch (name.ToLowerInvariant())
        {
            case "sys.databases":
                // Only master and the databases that have files are listed, numbered by position.
                // SQL Server also lists tempdb, model and msdb and has more columns than name and
                // database_id.
                var dbs = new[] { "master" }.Concat(Directory.GetFiles(Folder, "*.sqlite").Select(Path.GetFileNameWithoutExtension)).Distinct();
                return "(SELECT column1 COLLATE NOCASE AS name, column2 AS database_id FROM (VALUES " +
                    string.Join(", ", dbs.Select((d, k) => "(" + Tok.Str(d).T + ", " + (k + 1) + ")")) + "))";
            case "information_schema.tables":
                // Views are left out and every schema reads dbo, while SQL Server also lists views
                // with TABLE_TYPE VIEW and gives each table its real schema.
                return "(SELECT " + Tok.Str(Database).T + " AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name COLLATE NOCASE AS TABLE_NAME, 'BASE TABLE' AS TABLE_TYPE" +
                    " FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name <> '__tsql_types')";
        }
        return null;
    }

    /// <summary>
    /// The T-SQL type of each result column: from the table column it comes from, else inferred from
    /// the expression in the SELECT list (CASTs, functions, aliases of inner queries), else from the values.
    /// </summary>
    List<string> TypeColumns(DataTable schema, List<Tok> s, Result r)
    {
        var items = Projection(s);
        if (items != null && items.Any(it => it.Count == 0 || it[it.Count - 1].Op("*"))) items = null;
        var types = new List<string>();
        for (int i = 0; i < r.Names.Count; i++)
        {
            string type = null;
            var origin = schema != null ? schema.Rows[i] : null;
            if (origin != null && origin["BaseTableName"] is string && origin["BaseColumnName"] is string && (string)origin["BaseTableName"] != "")
                type = Scalar("SELECT type FROM __tsql_types WHERE tbl = @0 AND col = @1", origin["BaseTableName"], origin["BaseColumnName"]) ??
                    FromDeclared(origin["DataTypeName"] as string);
            if (items != null && items.Count == r.Names.Count)
            {
                var e = items[i];
                bool named = e.Count > 2 && e[e.Count - 2].Is("AS");
                if (named) e = e.GetRange(0, e.Count - 2);
                else if (!(e.Count == 1 && e[0].Ident) && !(e.Count == 3 && e[1].Op(".") && e[2].Ident)) r.Names[i] = "";
                type = type ?? TypeOf(e, s, 0);
            }
            types.Add(type ?? FromValues(r.Rows, i));
        }
        return types;
    }

    static string FromDeclared(string decl)
    {
        switch ((decl ?? "").ToUpperInvariant())
        {
            case "INTEGER": return "bigint";
            case "REAL": return "float";
            case "NUMERIC": return "decimal(38,10)";
            case "BLOB": return "varbinary(max)";
            default: return "nvarchar(max)";
        }
    }

    static string FromValues(List<object[]> rows, int i)
    {
        var v = rows.Select(row => row[i]).Where(x => x != null).ToList();
        if (v.Count == 0 || v.All(x => x is long && (long)x == (int)(long)x)) return "int";
        return v.All(x => x is long) ? "bigint" : v[0] is double ? "float" : v[0] is decimal ? "decimal(38,10)" : v[0] is byte[] ? "varbinary(max)" : "nvarchar(max)";
    }

    /// <summary>The items of the outermost SELECT list of a statement, or null.</summary>
    static List<List<Tok>> Projection(List<Tok> s)
    {
        if (!s[0].Is("SELECT")) return null;
        int i = s.Count > 1 && s[1].Is("DISTINCT", "ALL") ? 2 : 1, depth = 0, end;
        if (i + 1 < s.Count && s[i].Is("TOP")) i = s[i + 1].Op("(") ? Translator.Match(s, i + 1) + 1 : i + 2;
        for (end = i; end < s.Count; end++)
            if ((depth += s[end].Op("(") ? 1 : s[end].Op(")") ? -1 : 0) == 0 && s[end].Is("FROM", "WHERE", "GROUP", "ORDER", "UNION", "INTO", "HAVING", "EXCEPT", "INTERSECT")) break;
        return Translator.SplitTop(s, i, end);
    }

    /// <summary>The SELECT-list item that ends just before position k (an AS).</summary>
    static List<Tok> ItemBefore(List<Tok> s, int k)
    {
        int depth = 0, i = k - 1;
        for (; i >= 0 && (depth += s[i].Op(")") ? 1 : s[i].Op("(") ? -1 : 0) >= 0; i--)
            if (depth == 0 && (s[i].Op(",") || s[i].Is("SELECT", "DISTINCT"))) break;
        var item = s.GetRange(i + 1, k - i - 1);
        int top = item.Count > 1 && item[0].Is("TOP") ? (item[1].Op("(") ? Translator.Match(item, 1) + 1 : 2) : 0;
        return item.GetRange(top, item.Count - top);
    }

    /// <summary>Infers the T-SQL type of an expression from its leading operand.</summary>
    string TypeOf(List<Tok> e, List<Tok> s, int depth)
    {
        while (e.Count > 2 && e[0].Op("(") && Translator.Match(e, 0) == e.Count - 1) e = e.GetRange(1, e.Count - 2);
        if (e.Count == 0 || depth > 6) return null;
        Tok t = e[0];
        if (t.Op("(")) return TypeOf(e.GetRange(1, Translator.Match(e, 0) - 1), s, depth);
        if (t.Op("-") || t.Op("+")) return TypeOf(e.GetRange(1, e.Count - 1), s, depth);
        if (t.K == 's') return "nvarchar(max)";
        if (t.K == 'n')
            return t.T.StartsWith("X'") ? "varbinary(max)" : t.T.Contains(".") ? "decimal(18," + (t.T.Length - t.T.IndexOf('.') - 1) + ")" : t.T.Length < 10 ? "int" : "bigint";
        if (t.Is("CASE"))
        {
            // The first THEN/ELSE branch whose type is known.
            for (int i = 1, d = 0; i < e.Count; i++)
            {
                if ((d += e[i].Op("(") ? 1 : e[i].Op(")") ? -1 : 0) != 0 || !e[i].Is("THEN", "ELSE")) continue;
                int j = i + 1, d2 = 0;
                while (j < e.Count && ((d2 += e[j].Op("(") ? 1 : e[j].Op(")") ? -1 : 0) != 0 || !e[j].Is("WHEN", "ELSE", "END"))) j++;
                var r = TypeOf(e.GetRange(i + 1, j - i - 1), s, depth + 1);
                if (r != null) return r;
            }
            return null;
        }
        if (t.K == 'w' && e.Count > 1 && e[1].Op("("))
        {
            var args = Translator.SplitTop(e, 2, Translator.Match(e, 1));
            int k = args[0].FindLastIndex(x => x.Is("AS")) + 1;
            switch (t.T.ToUpperInvariant())
            {
                case "CAST": case "TRY_CAST": return k > 0 && k < args[0].Count ? Translator.ReadType(args[0], ref k) : null;
                case "CONVERT": case "TRY_CONVERT": return Translator.ReadType(args[0], ref k);
                case "COUNT_BIG": case "ROW_NUMBER": case "RANK": case "DENSE_RANK": return "bigint";
                case "GETDATE": case "GETUTCDATE": case "DATEADD": case "SYSDATETIME": case "SYSUTCDATETIME": return "datetime";
                case "MAX": case "MIN": case "SUM": case "AVG": case "ISNULL": case "COALESCE": case "ABS": case "ROUND": case "FLOOR": case "CEILING":
                case "LOWER": case "UPPER": case "LTRIM": case "RTRIM": case "SUBSTRING": case "REPLACE": case "LEFT": case "RIGHT":
                    return args.Select(a => TypeOf(a, s, depth + 1)).FirstOrDefault(x => x != null);
            }
            return null;
        }
        if (!t.Ident || t.Is("NULL")) return null;
        // A column: its declared type in any table, else the type of an inner query's item of that name.
        int c = 0;
        while (c + 2 < e.Count && e[c + 1].Op(".") && e[c + 2].Ident) c += 2;
        string col = e[c].Name, type = null;
        // Qualified: the column of the table so aliased, or the item of that name in the first SELECT of the derived table so aliased.
        for (int a = 2, open = 0, d = 0; c > 0 && type == null && a < s.Count; a++)
        {
            if (!s[a].Named(e[c - 2].Name) || !s[a - 1].Is("AS") || (a + 1 < s.Count && s[a + 1].Op("."))) continue;
            if (s[a - 2].Ident) type = Scalar("SELECT type FROM __tsql_types WHERE tbl = @0 AND col = @1", s[a - 2].Name, col);
            if (!s[a - 2].Op(")")) continue;
            for (open = a - 2; open > 0 && (d += s[open].Op(")") ? 1 : s[open].Op("(") ? -1 : 0) != 0; open--) { }
            if (d != 0) break;
            var item = (Projection(s.GetRange(open + 1, a - 3 - open)) ?? new List<List<Tok>>()).FirstOrDefault(it =>
                it.Count > 0 && it[it.Count - 1].Named(col) && (it.Count == 1 || it[it.Count - 2].Is("AS") || it[it.Count - 2].Op(".")));
            if (item != null) type = TypeOf(item.Count > 2 && item[item.Count - 2].Is("AS") ? item.GetRange(0, item.Count - 2) : item, s, depth + 1);
        }
        type = type ?? Scalar("SELECT type FROM __tsql_types WHERE col = @0", col);
        for (int k = 0; type == null && k + 1 < s.Count; k++)
        {
            if (!s[k].Is("AS") || !s[k + 1].Named(col)) continue;
            var item = ItemBefore(s, k);
            if (item.Count > 0 && !(item[item.Count - 1].Named(col) && (item.Count == 1 || item[item.Count - 2].Op(".")))) type = TypeOf(item, s, depth + 1);
        }
        return type;
    }

}
