// Stand-in for Microsoft SQL Server that lets the project's code run: reads
// typed RPC parameters and writes typed column values in the TDS wire format.
using System;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>A TDS data type (TYPE_INFO): type code, maximum length, precision and scale.</summary>
sealed class TdsType
{
    /// <summary>The collation sent with character types: SQL_Latin1_General_CP1_CI_AS.</summary>
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);

    public byte Code, Prec, Scale;
    public int Len;

    /// <summary>True for (max) types, sent in chunks (PLP).</summary>
    public bool Plp;

    /// <summary>The type used to send a column of the given T-SQL type.</summary>
    public static TdsType FromTsql(string type)
    {
        var args = type.Contains("(") ? type.Split('(')[1].TrimEnd(')').Split(',') : new string[0];
        int n = args.Length > 0 && int.TryParse(args[0], out n) ? n : -1;
        switch (Translator.BaseType(type))
        {
            case "bigint": return new TdsType { Code = 0x26, Len = 8 };
            case "int": return new TdsType { Code = 0x26, Len = 4 };
            case "smallint": return new TdsType { Code = 0x26, Len = 2 };
            case "tinyint": return new TdsType { Code = 0x26, Len = 1 };
            case "bit": return new TdsType { Code = 0x68, Len = 1 };
            case "float": return new TdsType { Code = 0x6D, Len = 8 };
            case "real": return new TdsType { Code = 0x6D, Len = 4 };
            case "decimal": case "numeric": return new TdsType { Code = 0x6A, Len = 17, Prec = (byte)(n > 0 ? n : 18), Scale = (byte)(args.Length > 1 ? int.Parse(args[1]) : 0) };
            // smallmoney goes out as 8-byte money, whereas SQL Server sends it as 4-byte
            // smallmoney.
            case "money": case "smallmoney": return new TdsType { Code = 0x6E, Len = 8 };
            case "uniqueidentifier": return new TdsType { Code = 0x24, Len = 16 };
            // smalldatetime goes out as 8-byte datetime, whereas SQL Server sends the 4-byte
            // smalldatetime form.
            case "datetime": case "smalldatetime": return new TdsType { Code = 0x6F, Len = 8 };
            // datetimeoffset is sent as datetime2 with scale 7, so its offset is lost; SQL Server
            // sends its own datetimeoffset type.
            case "datetime2": case "datetimeoffset": return new TdsType { Code = 0x2A, Scale = 7 };
            case "date": return new TdsType { Code = 0x28 };
            case "timestamp": case "rowversion": return new TdsType { Code = 0xA5, Len = 8 };
            case "binary": case "varbinary": case "image": return new TdsType { Code = 0xA5, Len = n, Plp = n <= 0 || n > 8000 };
            // Each T-SQL type not listed above, such as varchar, char, time or xml, is sent as
            // nvarchar, where SQL Server sends each in its own TDS type.
            default: return new TdsType { Code = 0xE7, Len = n * 2, Plp = n <= 0 || n > 4000 };
        }
    }

    /// <summary>Writes the TYPE_INFO.</summary>
    public void WriteInfo(BinaryWriter w)
    {
        w.Write(Code);
        if (Code == 0x6A) w.Write(new[] { (byte)Len, Prec, Scale });
        else if (Code == 0x2A) w.Write(Scale);
        else if (Code == 0xA5 || Code == 0xE7) w.Write((ushort)(Plp ? 0xFFFF : Len));
        else if (Code != 0x28) w.Write((byte)Len);
        if (Code == 0xE7) w.Write(Collation);
    }

    /// <summary>Writes a value of this type, converted from what SQLite returned; null writes NULL.</summary>
    public void WriteValue(BinaryWriter w, object v)
    {
        if (v == null)
        {
            if (Code != 0xA5 && Code != 0xE7) w.Write((byte)0);
            else if (Plp) w.Write(ulong.MaxValue);
            else w.Write((ushort)0xFFFF);
            return;
        }
        string s = v as string;
        if (Code == 0x26 || Code == 0x68)
        {
            long x = s != null && s.Length > 3 && "truefalse".Contains(s.ToLowerInvariant()) ? (s.Length == 4 ? 1 : 0) : v is long ? (long)v : (long)Convert.ToDecimal(v, Inv);
            w.Write((byte)Len);
            w.Write(BitConverter.GetBytes(Code == 0x68 && x != 0 ? 1 : x), 0, Len);
        }
        else if (Code == 0x6D)
        {
            w.Write((byte)Len);
            if (Len == 4) w.Write((float)Convert.ToDouble(v, Inv));
            else w.Write(Convert.ToDouble(v, Inv));
        }
        else if (Code == 0x6E)
        {
            long units = (long)decimal.Round(Convert.ToDecimal(v, Inv) * 10000m);
            w.Write((byte)8);
            w.Write((int)(units >> 32));
            w.Write((uint)units);
        }
        else if (Code == 0x24)
        {
            w.Write((byte)16);
            w.Write(v as byte[] ?? Guid.Parse(s).ToByteArray());
        }
        else if (Code == 0x6F)
        {
            // Days since 1900-01-01 and 1/300 seconds since midnight.
            DateTime d = TsqlFunction.ParseDate(v);
            long t300 = (long)Math.Round(d.TimeOfDay.Ticks * 3 / 100000.0);
            w.Write((byte)8);
            w.Write((d.Date - Epoch1900).Days + (t300 >= 25920000 ? 1 : 0));
            w.Write((int)(t300 % 25920000));
        }
        else if (Code == 0x2A || Code == 0x28)
        {
            // 100ns units since midnight (5 bytes, datetime2 only) and days since 0001-01-01 (3 bytes).
            DateTime d = TsqlFunction.ParseDate(v);
            w.Write((byte)(Code == 0x28 ? 3 : 8));
            if (Code == 0x2A) w.Write(BitConverter.GetBytes(d.TimeOfDay.Ticks), 0, 5);
            w.Write(BitConverter.GetBytes((d.Date - DateTime.MinValue).Days), 0, 3);
        }
        else if (Code == 0x6A)
        {
            decimal m = decimal.Truncate(decimal.Round(Convert.ToDecimal(v, Inv), Scale, MidpointRounding.AwayFromZero) * (decimal)Math.Pow(10, Scale));
            int[] bits = decimal.GetBits(Math.Abs(m));
            w.Write(new byte[] { 17, (byte)(m >= 0 ? 1 : 0) });
            w.Write(bits[0]);
            w.Write(bits[1]);
            w.Write(bits[2]);
            w.Write(0);
        }
        else
        {
            byte[] b = Code == 0xA5 ? v as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(v, Inv))
                : Encoding.Unicode.GetBytes(v is double ? ((double)v).ToString("R", Inv) : s ?? Convert.ToString(v, Inv));
            if (Plp) w.Write((ulong)b.Length);
            if (Plp && b.Length > 0) w.Write(b.Length);
            if (!Plp) w.Write((ushort)b.Length);
            w.Write(b);
            if (Plp) w.Write(0);
        }
    }

    /// <summary>Reads a TYPE_INFO at p, as SqlClient sends it for RPC parameters.</summary>
    public static TdsType ReadInfo(byte[] d, ref int p)
    {
        var t = new TdsType { Code = d[p++] };
        switch (t.Code)
        {
            case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: t.Len = d[p++]; break;
            case 0x6A: case 0x6C: t.Len = d[p++]; t.Prec = d[p++]; t.Scale = d[p++]; break;
            case 0x28: break;
            case 0x22: case 0x23: case 0x63: t.Len = BitConverter.ToInt32(d, p); p += t.Code == 0x22 ? 4 : 9; break;
            case 0x2A: t.Scale = d[p++]; break;
            case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                t.Len = BitConverter.ToUInt16(d, p);
                t.Plp = t.Len == 0xFFFF;
                p += t.Code == 0xA5 || t.Code == 0xAD ? 2 : 7;
                break;
            // Parameter types not listed, such as time, datetimeoffset, xml, sql_variant or
            // table-valued ones, throw here, though SQL Server accepts them.
            default: throw new NotSupportedException("TDS type 0x" + t.Code.ToString("X2") + " is not supported by the SQL Server stand-in.");
        }
        return t;
    }

    /// <summary>
    /// Reads a parameter value at p in the form SQLite stores it: integers as long, decimals as
    /// double, dates as text, uniqueidentifiers as upper-case text.
    /// </summary>
    public object ReadValue(byte[] d, ref int p)
    {
        // image, text and ntext (SqlClient's form of a long @stmt) have a 4-byte length, -1 for NULL.
        bool text = Code == 0x22 || Code == 0x23 || Code == 0x63;
        int n = text ? BitConverter.ToInt32(d, (p += 4) - 4) : Code >= 0xA5 && !Plp ? BitConverter.ToUInt16(d, (p += 2) - 2) : Plp ? 0 : d[p++];
        if (text ? n < 0 : n == 0 && Code < 0xA5 || n == 0xFFFF) return DBNull.Value;
        var b = new MemoryStream();
        if (Plp)
        {
            // Total length (all ones for NULL), then chunks each with its length, ending with a zero length.
            if (BitConverter.ToUInt64(d, (p += 8) - 8) == ulong.MaxValue) return DBNull.Value;
            for (; (n = BitConverter.ToInt32(d, p)) > 0; p += n) b.Write(d, p += 4, n);
            p += 4;
        }
        else
        {
            b.Write(d, p, n);
            p += n;
        }
        var v = b.ToArray();
        switch (Code)
        {
            case 0x26: return n == 1 ? v[0] : n == 2 ? BitConverter.ToInt16(v, 0) : n == 4 ? BitConverter.ToInt32(v, 0) : BitConverter.ToInt64(v, 0);
            case 0x68: return v[0] != 0 ? 1L : 0L;
            case 0x6D: return n == 4 ? (double)BitConverter.ToSingle(v, 0) : BitConverter.ToDouble(v, 0);
            case 0x6E: return (double)((n == 4 ? BitConverter.ToInt32(v, 0) : ((long)BitConverter.ToInt32(v, 0) << 32) | BitConverter.ToUInt32(v, 4)) / 10000m);
            case 0x6F:
                return TsqlFunction.Format(n == 4 ? Epoch1900.AddDays(BitConverter.ToUInt16(v, 0)).AddMinutes(BitConverter.ToUInt16(v, 2))
                    : Epoch1900.AddDays(BitConverter.ToInt32(v, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(v, 4) * 100000.0 / 3)));
            case 0x24: return new Guid(v).ToString().ToUpperInvariant();
            case 0x6A: case 0x6C:
                var ints = new int[4];
                Buffer.BlockCopy(v, 1, ints, 0, Math.Min(16, n - 1));
                return (double)new decimal(ints[0], ints[1], ints[2], v[0] == 0, Scale);
            case 0x28: case 0x2A:
                int tl = Code == 0x28 ? 0 : Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;
                long ticks = 0;
                for (int i = tl - 1; i >= 0; i--) ticks = ticks * 256 + v[i];
                return TsqlFunction.Format(DateTime.MinValue.AddDays(v[tl] | v[tl + 1] << 8 | v[tl + 2] << 16).AddTicks(ticks * (long)Math.Pow(10, 7 - Scale)));
            case 0x23: case 0xA7: case 0xAF: return Encoding.GetEncoding(1252).GetString(v);
            case 0x63: case 0xE7: case 0xEF: return Encoding.Unicode.GetString(v);
            default: return v;
        }
    }
}
