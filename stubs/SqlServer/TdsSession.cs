// Stand-in for Microsoft SQL Server that lets the project's code run: speaks
// the TDS protocol to one SqlClient connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// One client connection: pre-login, login, SQL batches, sp_executesql RPCs, transaction manager
/// requests and attention, answered as a SQL Server 2008 R2 would (TDS 7.3B, version 10.50.1600).
/// </summary>
sealed class TdsSession
{
    readonly TcpClient client;
    readonly NetworkStream net;
    readonly bool log = Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_LOG") != null;
    Engine engine;
    string loginDb;
    int packetSize = 4096;
    long tranId;
    byte packetId;

    public TdsSession(TcpClient client)
    {
        this.client = client;
        net = client.GetStream();
    }

    /// <summary>Serves requests until the client disconnects.</summary>
    public void Run()
    {
        try
        {
            byte type, status;
            byte[] data;
            while (Read(out type, out status, out data))
            {
                var w = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                // Status 0x08/0x10: reset the pooled connection (end its transaction, back to the login database).
                if ((status & 0x08) != 0 && engine != null) engine.End(false);
                if ((status & 0x18) != 0 && engine != null && !string.Equals(engine.Database, loginDb, StringComparison.OrdinalIgnoreCase))
                {
                    engine.Open(loginDb);
                    Env(w, 1, loginDb, "");
                }
                if (type == 0x12) PreLogin(w);
                else if (type == 0x10) Login(data, w);
                else if (type == 0x01) Results(w, Run(Encoding.Unicode.GetString(data, Headers(data), data.Length - Headers(data)), null), null);
                else if (type == 0x03) Rpc(data, w);
                else if (type == 0x0E) Transaction(data, w);
                else if (type == 0x06) Done(w, 0xFD, 0x20, 0);
                else
                {
                    Error(w, 50000, "TDS request type " + type + " is not supported by the SQL Server stand-in.");
                    Done(w, 0xFD, 2, 0);
                }
                Send(((MemoryStream)w.BaseStream).ToArray());
            }
        }
        catch (Exception e)
        {
            if (!(e is IOException || e is SocketException || e is ObjectDisposedException)) Console.Error.WriteLine("session: " + e);
        }
        finally
        {
            if (engine != null) engine.Dispose();
            client.Close();
        }
    }

    List<Result> Run(string sql, IDictionary<string, object> args)
    {
        if (log) Console.Error.WriteLine("sql: " + sql);
        return engine.Execute(sql, args);
    }

    bool Read(out byte type, out byte status, out byte[] data)
    {
        var ms = new MemoryStream();
        var h = new byte[8];
        type = status = 0;
        data = null;
        do
        {
            if (!ReadExact(h)) return false;
            if (ms.Length == 0)
            {
                type = h[0];
                status = h[1];
            }
            var body = new byte[((h[2] << 8) | h[3]) - 8];
            if (!ReadExact(body)) return false;
            ms.Write(body, 0, body.Length);
        }
        while ((h[1] & 1) == 0);
        data = ms.ToArray();
        return true;
    }

    bool ReadExact(byte[] b)
    {
        for (int n = 0, r; n < b.Length; n += r)
            if ((r = net.Read(b, n, b.Length - n)) <= 0) return false;
        return true;
    }

    /// <summary>Sends a response as type 4 packets of the negotiated size; the last has status 1.</summary>
    void Send(byte[] payload)
    {
        for (int off = 0, chunk = packetSize - 8; off == 0 || off < payload.Length; off += chunk)
        {
            int n = Math.Min(chunk, payload.Length - off);
            var packet = new byte[n + 8];
            packet[0] = 4;
            packet[1] = (byte)(off + n >= payload.Length ? 1 : 0);
            packet[2] = (byte)((n + 8) >> 8);
            packet[3] = (byte)(n + 8);
            // Every session reports server process id 51 in its packet headers, where SQL Server
            // gives each connection its own.
            packet[5] = 51;
            packet[6] = ++packetId;
            Buffer.BlockCopy(payload, off, packet, 8, n);
            net.Write(packet, 0, packet.Length);
        }
    }

    /// <summary>Length of the ALL_HEADERS block that starts batch, RPC and transaction requests.</summary>
    static int Headers(byte[] data)
    {
        int total = data.Length >= 4 ? BitConverter.ToInt32(data, 0) : 0;
        return total >= 4 && total <= data.Length ? total : 0;
    }

    static void BVar(BinaryWriter w, string s)
    {
        w.Write((byte)s.Length);
        w.Write(s.ToCharArray());
    }

    static void Token(BinaryWriter w, byte token, Action<BinaryWriter> body)
    {
        var ms = new MemoryStream();
        body(new BinaryWriter(ms, Encoding.Unicode));
        w.Write(token);
        w.Write((ushort)ms.Length);
        w.Write(ms.ToArray());
    }

    static void Env(BinaryWriter w, byte type, string now, string old) => Token(w, 0xE3, t =>
    {
        t.Write(type);
        BVar(t, now);
        BVar(t, old);
    });

    static void Env(BinaryWriter w, byte type, byte[] now, byte[] old) => Token(w, 0xE3, t =>
    {
        t.Write(new[] { type, (byte)now.Length });
        t.Write(now);
        t.Write((byte)old.Length);
        t.Write(old);
    });

    static void Done(BinaryWriter w, byte token, int status, long count)
    {
        w.Write(token);
        w.Write((ushort)status);
        w.Write((ushort)0);
        w.Write(count);
    }

    static void Error(BinaryWriter w, int number, string message) => Token(w, 0xAA, t =>
    {
        t.Write(number);
        t.Write(new byte[] { 1, 16 });
        t.Write((ushort)message.Length);
        t.Write(message.ToCharArray());
        BVar(t, "SQLSERVER-STANDIN");
        BVar(t, "");
        t.Write(1);
    });

    /// <summary>
    /// Writes statement results (result sets, DONE with row counts, errors); for an RPC (outputs not
    /// null) DONEINPROC per statement, then the return status, output values and DONEPROC.
    /// </summary>
    void Results(BinaryWriter w, List<Result> results, List<byte[]> outputs)
    {
        bool rpc = outputs != null;
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        var ms = (MemoryStream)w.BaseStream;
        for (int i = 0; i < results.Count; i++)
        {
            var r = results[i];
            int more = rpc || i < results.Count - 1 ? 1 : 0;
            if (r.Database != null) Env(w, 1, r.Database, "");
            if (r.Error != null) Error(w, r.Number, r.Error);
            if (r.Names != null)
            {
                var types = r.Types.Select(TdsType.FromTsql).ToList();
                w.Write((byte)0x81);
                w.Write((ushort)types.Count);
                for (int c = 0; c < types.Count; c++)
                {
                    // Each column is described with user type 0 and only the nullable flag,
                    // whatever its definition; SQL Server sets these flags from the column, such
                    // as identity or updatable.
                    w.Write(0);
                    w.Write((ushort)1);
                    types[c].WriteInfo(w);
                    BVar(w, r.Names[c]);
                }
                foreach (var row in r.Rows)
                {
                    w.Write((byte)0xD1);
                    for (int c = 0; c < types.Count; c++)
                    {
                        long at = ms.Position;
                        try
                        {
                            types[c].WriteValue(w, row[c]);
                        }
                        catch (Exception)
                        {
                            // A stored value that does not convert to the column's type is sent as NULL.
                            ms.SetLength(at);
                            types[c].WriteValue(w, null);
                        }
                    }
                }
            }
            Done(w, done, (r.Error != null ? 2 : 0) | (r.Count >= 0 ? 0x10 : 0) | more, Math.Max(0, r.Count));
        }
        if (!rpc && results.Count == 0) Done(w, 0xFD, 0, 0);
        if (!rpc) return;
        w.Write((byte)0x79);
        w.Write(0);
        outputs.ForEach(w.Write);
        Done(w, 0xFE, results.Any(r => r.Error != null) ? 2 : 0, 0);
    }

    static void PreLogin(BinaryWriter w)
    {
        // Options VERSION, ENCRYPTION (2: not supported), INSTOPT, THREADID, MARS, then their data.
        w.Write(new byte[] { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF, 10, 50, 0x06, 0x40, 0, 0, 2, 0, 0 });
    }

    /// <summary>
    /// User name and password in the login record are neither read nor checked, so every login
    /// succeeds; SQL Server rejects bad credentials with error 18456.
    /// </summary>
    void Login(byte[] d, BinaryWriter w)
    {
        int size = BitConverter.ToInt32(d, 8), at = BitConverter.ToUInt16(d, 68), len = BitConverter.ToUInt16(d, 70);
        packetSize = size >= 512 && size <= 32767 ? size : 4096;
        loginDb = len > 0 ? Encoding.Unicode.GetString(d, at, len * 2) : "master";
        try
        {
            engine = new Engine(loginDb, false);
        }
        catch (Exception e)
        {
            Error(w, 4060, "Cannot open database \"" + loginDb + "\" requested by the login. " + e.Message);
            Done(w, 0xFD, 2, 0);
            return;
        }
        Env(w, 1, loginDb, "master");
        Env(w, 7, TdsType.Collation, new byte[0]);
        Env(w, 2, "us_english", "");
        Token(w, 0xAD, t =>
        {
            t.Write(new byte[] { 1, 0x73, 0x0B, 0x00, 0x03 });
            BVar(t, "Microsoft SQL Server");
            t.Write(new byte[] { 10, 50, 0x06, 0x40 });
        });
        Env(w, 4, packetSize.ToString(), "4096");
        Done(w, 0xFD, 0, 0);
    }

    /// <summary>Runs sp_executesql: @stmt, @params, then the typed parameters; OUTPUT parameters return their input value.</summary>
    void Rpc(byte[] d, BinaryWriter w)
    {
        int p = Headers(d), nameLen = BitConverter.ToUInt16(d, p);
        string proc = nameLen == 0xFFFF ? (BitConverter.ToUInt16(d, p + 2) == 10 ? "sp_executesql" : "#proc") : Encoding.Unicode.GetString(d, p + 2, nameLen * 2);
        p += 4 + (nameLen == 0xFFFF ? 2 : nameLen * 2);
        var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        var outputs = new List<byte[]>();
        string sql = null;
        try
        {
            for (int ordinal = 0; p < d.Length && d[p] != 0x80 && d[p] < 0xFE; ordinal++)
            {
                string name = Encoding.Unicode.GetString(d, p + 1, d[p] * 2);
                p += 1 + d[p] * 2;
                byte status = d[p++];
                int info = p;
                object v = TdsType.ReadInfo(d, ref p).ReadValue(d, ref p);
                if (ordinal == 0) sql = v as string;
                else if (ordinal > 1) args[name] = v;
                if ((status & 1) == 0) continue;
                var o = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                o.Write((byte)0xAC);
                o.Write((ushort)ordinal);
                BVar(o, name);
                o.Write(new byte[] { 1, 0, 0, 0, 0, 1, 0 });
                o.Write(d, info, p - info);
                outputs.Add(((MemoryStream)o.BaseStream).ToArray());
            }
        }
        catch (NotSupportedException e)
        {
            sql = null;
            proc = e.Message;
        }
        if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && sql != null)
        {
            Results(w, Run(sql, args), outputs);
            return;
        }
        // Each procedure other than sp_executesql gets error 2812 in this stub, where SQL Server
        // runs a procedure that exists.
        Error(w, 2812, proc.StartsWith("TDS") ? proc : "Could not find stored procedure '" + proc + "'.");
        Done(w, 0xFE, 2, 0);
    }

    /// <summary>Transaction manager request: begin (5), commit (7), rollback (8), with ENVCHANGE of the descriptor.</summary>
    void Transaction(byte[] d, BinaryWriter w)
    {
        int p = Headers(d), request = BitConverter.ToUInt16(d, p);
        try
        {
            // Requests other than begin, commit and rollback, such as save point (9) or promote
            // (6), get error 3902 here, while SQL Server serves them.
            if (request != 5 && request != 7 && request != 8) throw new NotSupportedException("Transaction request " + request + " is not supported by the SQL Server stand-in.");
            if (request != 5)
            {
                engine.End(request == 7);
                Env(w, (byte)(request == 7 ? 9 : 10), new byte[0], BitConverter.GetBytes(tranId));
                p += 3 + d[p + 2] * 2;
            }
            if (request == 5 || (p < d.Length && d[p] != 0))
            {
                // The isolation level and transaction name sent in the request are ignored here,
                // unlike SQL Server, which applies the isolation level to the new transaction.
                engine.Begin();
                Env(w, 8, BitConverter.GetBytes(++tranId), new byte[0]);
            }
            Done(w, 0xFD, 0, 0);
        }
        catch (Exception e)
        {
            Error(w, 3902, e.Message);
            Done(w, 0xFD, 2, 0);
        }
    }

}
