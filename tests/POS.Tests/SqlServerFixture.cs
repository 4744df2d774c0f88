/*
 * Runs one database server under mono for the xUnit "Database" collection. A throwaway server
 * builds UPGRADETEST and is killed once listening. The long-lived cashone_db server then starts on
 * the same folder and gets two update scripts, and Dispose kills it.
 */
using System;
using System.Diagnostics;
using System.IO;
using DataAccess.Repositories.Database;
using Xunit;

namespace POS.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in on a fresh data folder: database UPGRADETEST holds the base
    /// schema only; cashone_db, the configured database, has the base schema and the updates.
    /// </summary>
    public sealed class SqlServerFixture : IDisposable
    {
        private Process m_Server;

        public SqlServerFixture()
        {
            // A GUID-named temp folder gives each fixture instance its own data, so files from
            // earlier runs are never reused.
            string data = Path.Combine(Path.GetTempPath(), "pos-tests-" + Guid.NewGuid().ToString("N"));
            Start(data, "UPGRADETEST").Kill();
            m_Server = Start(data, "cashone_db");
            // These scripts run only after Start has returned, which is once the server printed
            // its listening line.
            new UpdatesRepository().ExecuteScript("0.0.35");
            new UpdatesRepository().ExecuteScript("0.0.36");
        }

        private static Process Start(string data, string database)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // Arguments are port 14331, data folder, schema file and database name. The executable
            // is found by replacing tests/POS.Tests with stubs/SqlServer in the output directory
            // path.
            var process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" 14331 \"{1}\" \"{2}\" {3}",
                Path.Combine(bin.Replace(Path.Combine("tests", "POS.Tests"), Path.Combine("stubs", "SqlServer")), "SqlServer.exe"), data, Path.Combine(bin, "Schema", "POSSchema.sql"), database))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string line;
            // Blocks until a line starting with "listening" appears; if output ends first, the
            // process is returned anyway.
            while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("listening"))
            {
            }
            return process;
        }

        public void Dispose()
        {
            m_Server.Kill();
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<SqlServerFixture>
    {
    }
}
