// Stand-in for Microsoft SQL Server that lets the project's code run: gives
// SQLite the T-SQL built-in functions and the CAST/CONVERT that the project and EF6 use.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;

/// <summary>
/// The SQLite function TSQL('name', args...) that the translator calls for T-SQL built-ins.
/// Dates are stored as text yyyy-MM-dd HH:mm:ss.fffffff, so they sort and compare; GUIDs as upper-case text.
/// </summary>
[SqliteFunction(Name = "TSQL", Arguments = -1, FuncType = FunctionType.Scalar)]
public sealed class TsqlFunction : SqliteFunction
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly string[] Formats = { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd", "yyyyMMdd", "yyyy-MM-dd HH:mm" };

    /// <summary>Formats a date as stored text.</summary>
    public static string Format(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fffffff", Inv);

    /// <summary>Reads a date from stored text.</summary>
    public static DateTime ParseDate(object v)
    {
        string s = Convert.ToString(v, Inv).Trim();
        DateTime d;
        return DateTime.TryParseExact(s, Formats, Inv, DateTimeStyles.None, out d) ? d : DateTime.Parse(s, Inv);
    }

    /// <summary>Runs the named function; NULL arguments and failed conversions give NULL.</summary>
    public override object Invoke(object[] a)
    {
        try
        {
            switch ((string)a[0])
            {
                case "getdate": case "sysdatetime": return Format(DateTime.Now);
                case "getutcdate": case "sysutcdatetime": return Format(DateTime.UtcNow);
                case "newid": case "newsequentialid": return Guid.NewGuid().ToString().ToUpperInvariant();
                case "serverproperty":
                    string p = Text(a[1]).ToLowerInvariant();
                    // The version and edition answers are fixed strings, not read from any running
                    // server.
                    return p == "engineedition" ? 3L : p == "productversion" ? "10.50.1600.1" : p == "edition" ? "Enterprise Edition" : (object)DBNull.Value;
            }
            if (a.Skip(1).Any(x => x == null || x is DBNull)) return DBNull.Value;
            switch ((string)a[0])
            {
                case "cast": return Cast(a[1], (string)a[2]);
                case "year": return (long)ParseDate(a[1]).Year;
                case "month": return (long)ParseDate(a[1]).Month;
                case "day": return (long)ParseDate(a[1]).Day;
                case "datepart": return DatePart(Part(a[1]), ParseDate(a[2]));
                case "dateadd": return Format(DateAdd(Part(a[1]), (int)Convert.ToDouble(a[2], Inv), ParseDate(a[3])));
                case "datediff": return DateDiff(Part(a[1]), ParseDate(a[2]), ParseDate(a[3]));
                case "len": return (long)Text(a[1]).TrimEnd(' ').Length;
                case "left": return new string(Text(a[1]).Take(Convert.ToInt32(a[2])).ToArray());
                case "right": return new string(Text(a[1]).Reverse().Take(Convert.ToInt32(a[2])).Reverse().ToArray());
                case "charindex":
                    int start = a.Length > 3 ? Math.Max(0, Convert.ToInt32(a[3]) - 1) : 0;
                    // The search always ignores case, whereas in SQL Server that depends on the
                    // collation.
                    return start > Text(a[2]).Length ? 0L : Text(a[2]).IndexOf(Text(a[1]), start, StringComparison.OrdinalIgnoreCase) + 1L;
            }
        }
        catch (Exception)
        {
        }
        // A failed CAST or CONVERT gives NULL here. SQL Server raises a conversion error unless
        // TRY_CAST or TRY_CONVERT is used.
        return DBNull.Value;
    }

    static string Text(object v) => Convert.ToString(v, Inv);

    const string Parts = " yy:year yyyy:year mm:month m:month dd:day d:day hh:hour mi:minute n:minute ss:second s:second ms:millisecond dy:dayofyear y:dayofyear dw:weekday w:weekday wk:week ww:week ";

    static string Part(object p)
    {
        string s = Text(p).ToLowerInvariant();
        int i = Parts.IndexOf(" " + s + ":", StringComparison.Ordinal);
        return i < 0 ? s : Parts.Substring(i + s.Length + 2).Split(' ')[0];
    }

    static long Ticks(string part) => part == "hour" ? TimeSpan.TicksPerHour : part == "minute" ? TimeSpan.TicksPerMinute : part == "second" ? TimeSpan.TicksPerSecond : TimeSpan.TicksPerMillisecond;

    static DateTime DateAdd(string part, int n, DateTime d) =>
        part == "year" ? d.AddYears(n) : part == "month" ? d.AddMonths(n) : part == "day" || part == "dayofyear" || part == "weekday" ? d.AddDays(n) :
        part == "week" ? d.AddDays(7 * n) : d.AddTicks(n * Ticks(part));

    /// <summary>DATEDIFF counts the boundaries of the given part crossed between the two dates.</summary>
    static long DateDiff(string part, DateTime a, DateTime b) =>
        part == "year" ? b.Year - a.Year : part == "month" ? (b.Year - a.Year) * 12 + b.Month - a.Month : part == "day" ? (b.Date - a.Date).Days :
        b.Ticks / Ticks(part) - a.Ticks / Ticks(part);

    /// <summary>
    /// Weekday always counts Sunday as 1, ignoring SET DATEFIRST.
    /// </summary>
    static long DatePart(string part, DateTime d) =>
        part == "year" ? d.Year : part == "month" ? d.Month : part == "dayofyear" ? d.DayOfYear : part == "weekday" ? (int)d.DayOfWeek + 1 :
        part == "hour" ? d.Hour : part == "minute" ? d.Minute : part == "second" ? d.Second : part == "millisecond" ? d.Millisecond : d.Day;

    /// <summary>CAST / CONVERT to a T-SQL type, giving the stored form of that type.</summary>
    static object Cast(object v, string type)
    {
        var args = type.Contains("(") ? type.Split('(')[1].TrimEnd(')').Split(',') : new string[0];
        string s = v as string;
        long l;
        int n;
        switch (Translator.BaseType(type))
        {
            case "bigint": case "int": case "smallint": case "tinyint":
                return v is long ? v : s != null && long.TryParse(s.Trim(), NumberStyles.Integer, Inv, out l) ? l : (long)Math.Truncate(Convert.ToDecimal(v, Inv));
            case "bit":
                return s != null && s.Trim().Length > 3 ? (s.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) ? 1L : 0L) : Convert.ToDouble(v, Inv) != 0 ? 1L : 0L;
            case "float": case "real":
                return Convert.ToDouble(v, Inv);
            case "decimal": case "numeric": case "money": case "smallmoney":
                // The rounded decimal is returned as a double, so digits beyond double precision
                // are lost, unlike SQL Server's exact decimal.
                return (double)Math.Round(Convert.ToDecimal(v, Inv), args.Length > 1 ? int.Parse(args[1]) : type.EndsWith("money") ? 4 : 0, MidpointRounding.AwayFromZero);
            case "date": return Format(ParseDate(v).Date);
            case "datetime": case "datetime2": case "smalldatetime": case "datetimeoffset": return Format(ParseDate(v));
            case "uniqueidentifier": return (v is byte[] ? new Guid((byte[])v) : Guid.Parse(Text(v))).ToString().ToUpperInvariant();
            case "binary": case "varbinary": return v is byte[] ? v : Encoding.Unicode.GetBytes(Text(v));
        }
        string text = v is double ? ((double)v).ToString("R", Inv) : v is byte[] ? Encoding.Unicode.GetString((byte[])v) : Text(v);
        return args.Length == 1 && int.TryParse(args[0], out n) && text.Length > n ? text.Substring(0, n) : text;
    }
}
