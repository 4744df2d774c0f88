// Stand-in for Microsoft SQL Server that lets the project's code run on Linux:
// a small TDS listener that runs what SqlClient sends on SQLite, one file per database.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

/// <summary>
/// Starts the stand-in: <c>mono SqlServer.exe port dataFolder [scriptFile [database]]</c>.
/// </summary>
public static class Program
{
    /// <summary>
    /// Runs the optional start-up script, then listens on 127.0.0.1:port until killed.
    /// </summary>
    public static int Main(string[] args)
    {
        int port;
        if (args.Length < 2 || !int.TryParse(args[0], out port))
        {
            Console.Error.WriteLine("usage: mono SqlServer.exe <port> <dataFolder> [scriptFile [database]]");
            return 2;
        }
        Engine.Folder = Path.GetFullPath(args[1]);
        Directory.CreateDirectory(Engine.Folder);
        SqliteFunction.RegisterFunction(typeof(TsqlFunction));
        if (args.Length > 2 && !RunScript(args[2], args.Length > 3 ? args[3] : "master")) return 1;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("listening on 127.0.0.1:" + port);
        while (true)
        {
            var session = new TdsSession(listener.AcceptTcpClient());
            new Thread(session.Run) { IsBackground = true }.Start();
        }
    }

    /// <summary>
    /// Runs a T-SQL script split into batches on lines holding only GO, as an administrator
    /// would; USE may name a database that does not exist yet. Errors are reported and the
    /// next batch runs.
    /// </summary>
    static bool RunScript(string file, string database)
    {
        if (!File.Exists(file))
        {
            Console.Error.WriteLine("script not found: " + file);
            return false;
        }
        using (var engine = new Engine(database, true))
        {
            foreach (var batch in Regex.Split(File.ReadAllText(file), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                foreach (var r in engine.Execute(batch, null))
                    if (r.Error != null) Console.Error.WriteLine("script error " + r.Number + ": " + r.Error);
            }
        }
        return true;
    }
}
