using System;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using POSLibrary;
using Xunit;

namespace POS.Tests
{
    /// <summary>
    /// The console program run as its user runs it: POSConsole.Program.Main with typed commands.
    /// </summary>
    [Collection("Database")]
    public class ConsoleTests
    {
        /// <summary>
        /// The database the fixture creates with the base schema only. Its name must hold none of
        /// the SQL keywords update-database refuses in a name (UPDATE, DROP, ...).
        /// </summary>
        private const string BaseSchemaDatabase = "UPGRADETEST";

        private static int Count(string text, string part)
        {
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }

        /// <summary>
        /// Start and shutdown: the banner, the licence refusal naming the machine code, the prompt,
        /// the commands typed, and nothing read after shutdown; help, about, an empty line and an
        /// unknown command (message and help); featurerole looks the role up in FeatureCommands.
        /// </summary>
        [Fact]
        public void RunsTypedCommandsUntilShutdown()
        {
            string output = ConsoleRun.Main("help\nabout\n\nbogus\nfeaturerole 1 unknownrole\nfeaturerole 1 manager\nshutdown\nabout\n");

            Assert.StartsWith("BRIGHTPATH SOFTWARE" + Environment.NewLine + "CASHONE POS SERVER" + Environment.NewLine + "STARTING SERVER", output);
            Assert.Contains("STARTING INDIGO SERVICES - FAILED", output);
            Assert.DoesNotContain("CASHONE POS SERVER IS UP", output);
            Assert.Contains("Machine code: " + ActivationState.MachineCode(), output);
            Assert.Equal(7, Count(output, "\nCASHONE>"));
            Assert.Equal(2, Count(output, "CASHONE HELP MENU"));
            Assert.Contains("18. update-database version_code [database_name]", output);
            Assert.Equal(1, Count(output, "CASHONE POS SERVER VERSION 0.0.40"));
            Assert.Equal(1, Count(output, "Invalid program command."));
            Assert.Equal(1, Count(output, "Invalid parameters or role is not configured."));
            Assert.Contains("FORMAT: FEATUREROLE ID ROLE_NAME", output);
            // A configured role goes on to the client register, which lies behind the licence.
            Assert.Equal(3, Count(output, "Licence not activated for this machine."));
            string shutdown = output.Substring(output.LastIndexOf("\nCASHONE>", StringComparison.Ordinal));
            Assert.Contains("SHUTTING DOWN CASHONE POS SERVER" + Environment.NewLine + "STOPPING INDIGO SERVICES" + Environment.NewLine + "STOPPING INDIGO SERVICES - FAILED", shutdown);
            Assert.EndsWith("CASHONE POS SERVER IS DOWN" + Environment.NewLine, output);
        }

        /// <summary>
        /// security: TLS mode follows the EnableSecurity and DisbleSecurity start arguments (the
        /// last one wins); user data security is active only with a DataSecurity connection string.
        /// </summary>
        [Fact]
        public void SecurityReportsTheConfiguredModes()
        {
            try
            {
                string enabled = ConsoleRun.Main("security\nshutdown\n", "EnableSecurity");
                string disabled = ConsoleRun.Main("security\nshutdown\n", "EnableSecurity", "DisbleSecurity");

                Assert.Contains("TLS security mode is active.", enabled);
                Assert.DoesNotContain("TLS security mode is off.", enabled);
                Assert.Contains("TLS security mode is off.", disabled);
                Assert.DoesNotContain("TLS security mode is active.", disabled);
                Assert.Contains("User data security mode is off.", disabled);
                Assert.Contains("User data security mode is active.", ConsoleRun.InDataSecurityDomain(typeof(ConsoleTests), nameof(SecurityCommand)));
            }
            finally
            {
                typeof(POSConsole.Program).GetMethod("SetAppSetting", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { "EnableSecurity", "false" });
            }
        }

        /// <summary>
        /// Runs the security command; called inside the DataSecurity domain.
        /// </summary>
        public static string SecurityCommand()
        {
            return ConsoleRun.Main("security\nshutdown\n");
        }

        /// <summary>
        /// update-database: the 0.0.35 and 0.0.36 scripts run on the named database, which then
        /// holds their tables and column; a database name holding a SQL keyword is refused.
        /// </summary>
        [Fact]
        public void UpdateDatabaseRunsTheScriptsOnTheNamedDatabase()
        {
            string output = ConsoleRun.Main("update-database 0.0.35 " + BaseSchemaDatabase + "\nupdate-database 0.0.36 " + BaseSchemaDatabase + "\nupdate-database 0.0.35 DROP\nshutdown\n");

            string[] results = Regex.Matches(output, "CASHONE DATABASE UPDATE (OK|FAILED)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(new[] { "OK", "OK", "FAILED" }, results);
            using (var connection = new SqlConnection("Data Source=127.0.0.1,14331;Initial Catalog=" + BaseSchemaDatabase + ";User ID=pos;Password=pos"))
            {
                connection.Open();
                Assert.Equal(0, Convert.ToInt32(new SqlCommand("SELECT COUNT(*) FROM [dbo].[StockBatch]", connection).ExecuteScalar()));
                Assert.Equal(0, Convert.ToInt32(new SqlCommand("SELECT COUNT(*) FROM [dbo].[StationToken]", connection).ExecuteScalar()));
                Assert.Equal(0, Convert.ToInt32(new SqlCommand("SELECT COUNT([Token]) FROM [dbo].[Order]", connection).ExecuteScalar()));
            }
        }
    }
}
