/*
 * Runs a schema update, chosen by a version code, against a SQL Server database. ExecuteScript
 * asks GetUpdateScript for the T-SQL batch, then opens its own SqlConnection using the entity
 * context's connection string and sends the whole batch as one command. The target database name
 * is checked and bracket-escaped before it is put into a leading USE statement. An unknown code or
 * a rejected name gives a null script, so nothing is run and 0 is returned.
 */
using System;

namespace DataAccess.Repositories.Database
{
    public class UpdatesRepository
    {
        /// <summary>
        /// Returns the DDL batch for the version given by updateCode, or null when the code matches
        /// no branch or the database name is rejected.
        /// </summary>
        private string GetUpdateScript(string updateCode, string databaseName = null)
        {
            string sqlScript = string.Empty;
            // A null or empty name skips the checks, and the USE statement falls back to the
            // default database below.
            if (!string.IsNullOrEmpty(databaseName))
            {
                databaseName = databaseName.ToUpper();
                // The name is upper-cased first, so this test ignores case and the USE statement
                // gets the upper-cased form. For example, "shopdb" passes as "SHOPDB", while "my
                // db" (space) or "DBUPDATE" (contains UPDATE) returns null.
                if (databaseName.Contains("CREATE") || databaseName.Contains("ALTER") || databaseName.Contains("DROP") ||
                    databaseName.Contains("GRANT") || databaseName.Contains("REVOKE") || databaseName.Contains("SELECT") ||
                    databaseName.Contains("INSERT") || databaseName.Contains("UPDATE") || databaseName.Contains("DELETE") ||
                    databaseName.Contains(",") || databaseName.Contains("'") || databaseName.Contains("\"") || databaseName.Contains(" "))
                    return null;
                // Doubling ']' keeps the name inside the [ ] delimiters of USE. For example, A]B
                // becomes [A]]B].
                databaseName = databaseName.Replace("]", "]]");
            }

            if (string.IsNullOrEmpty(updateCode) || updateCode.StartsWith("0.0.36", StringComparison.OrdinalIgnoreCase))
            {
                // Adds a nullable Token column to Order, then creates the CounterStation and
                // StationToken tables, each with a clustered primary key on UID. There are no
                // existence checks, so running it on a database that already has these objects
                // makes ExecuteNonQuery throw a SqlException.
                sqlScript = string.Format("USE [{0}]; ", string.IsNullOrEmpty(databaseName) ? "cashone_db" : databaseName) +
                    "ALTER TABLE [dbo].[Order] ADD [Token] int NULL;" +
                    "SET ANSI_NULLS ON; "+
                    "CREATE TABLE [dbo].[CounterStation]( "+
	                "[UID] [uniqueidentifier] NOT NULL," +
	                "[Title] [nvarchar] (100) NOT NULL,"+
                    "[CounterTitle] [nvarchar] (10) NOT NULL,"+
	                "[Description] [nvarchar] (255) NULL,"+
	                "[Fee] [float] NOT NULL,"+
	                "[TokenLimit] [int] NULL,"+
	                "[TokenLimitNote] [nvarchar] (20) NULL,"+
	                "[Measurement1Title] [nvarchar] (20) NULL,"+
	                "[Measurement1Unit] [nvarchar] (10) NULL,"+
	                "[Measurement2Title] [nvarchar] (20) NULL,"+
	                "[Measurement2Unit] [nvarchar] (10) NULL,"+
	                "[Measurement3Title] [nvarchar] (20) NULL,"+
	                "[Measurement3Unit] [nvarchar] (10) NULL,"+
	                "[Measurement4Title] [nvarchar] (20) NULL,"+
	                "[Measurement4Unit] [nvarchar] (10) NULL,"+
	                "[EnableMeasurements] [bit] NULL,"+
	                "[UserID] [nvarchar] (450) NULL,"+
	                "[RowVersion] [timestamp] NULL,"+
                    "CONSTRAINT [PK_CounterStation] PRIMARY KEY CLUSTERED"+
                    "(" +
	                    "[UID] ASC" +
                    ")WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]" +
                    ") ON [PRIMARY]; "+
                    "SET ANSI_NULLS ON; "+
                    "SET QUOTED_IDENTIFIER ON; "+
                    "CREATE TABLE [dbo].[StationToken](" +
	                "[UID] [uniqueidentifier] NOT NULL," +
	                "[StationID] [uniqueidentifier] NOT NULL," +
	                "[StationTitle] [nvarchar] (100) NOT NULL," +
	                "[StationDescription] [nvarchar] (255) NULL," +
	                "[Fee] [float] NOT NULL," +
	                "[TokenDate] [datetime] NOT NULL,"+
	                "[TokenNo] [int] NOT NULL,"+
	                "[TokenReference] [nvarchar] (30) NULL,"+
	                "[Attendant] [nvarchar] (100) NULL,"+
	                "[LegalID] [nvarchar] (30) NULL,"+
	                "[ContactNumber] [nvarchar] (20) NULL,"+
	                "[Address] [nvarchar] (255) NULL,"+
	                "[Description] [nvarchar] (255) NULL,"+
	                "[Measurement1] [nvarchar] (30) NULL,"+
	                "[Measurement2] [nvarchar] (30) NULL,"+
	                "[Measurement3] [nvarchar] (30) NULL,"+
	                "[Measurement4] [nvarchar] (30) NULL,"+
	                "[UserID] [nvarchar] (450) NULL,"+
	                "[Cancelled] [bit] NULL,"+
	                "[RowVersion] [timestamp] NULL,"+
                    "CONSTRAINT [PK_StationToken] PRIMARY KEY CLUSTERED" +
                    "(" +
	                    "[UID] ASC"+
                    ")WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]"+
                    ") ON [PRIMARY]";
                return sqlScript;
            }
            else if (updateCode.StartsWith("0.0.35", StringComparison.OrdinalIgnoreCase))
            {
                // Creates the StockBatch table with a clustered key on UID, plus nonclustered
                // indexes on BatchCode, ProductCode, ProductName and StockCode. SET ANSI_PADDING
                // ON comes before each index creation.
                sqlScript = string.Format("USE [{0}]; ", string.IsNullOrEmpty(databaseName) ? "cashone_db" : databaseName) +
                    "SET ANSI_NULLS ON; " +
                    "SET QUOTED_IDENTIFIER ON; " +
                    "CREATE TABLE [dbo].[StockBatch]( " +
	                    "[UID] [uniqueidentifier] NOT NULL, " +
	                    "[ProductID] [uniqueidentifier] NOT NULL, " +
	                    "[ProductName] [nvarchar](100) NOT NULL, " +
	                    "[ProductCode] [nvarchar](100) NOT NULL, " +
	                    "[StockCode] [nvarchar](100) NULL, " +
	                    "[BatchCode] [nvarchar](100) NOT NULL, " +
	                    "[BatchStartDate] [datetime] NOT NULL, " +
	                    "[BatchEndDate] [datetime] NOT NULL, " +
	                    "[BatchAlertMessage] [nvarchar](1024) NULL, " +
	                    "[BatchAlertReported] [bit] NULL, " +
	                    "[RowVersion] [timestamp] NULL, " +
                    "CONSTRAINT [PK_StockBatch] PRIMARY KEY CLUSTERED  " +
                    "( " +
	                    "[UID] ASC " +
                    ")WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY] " +
                    ") ON [PRIMARY]; " +
                    "SET ANSI_PADDING ON; " +
                    "CREATE NONCLUSTERED INDEX [IX_StockBatch_BatchCode] ON [dbo].[StockBatch] " +
                    "( " +
	                    "[BatchCode] ASC " +
                    ")WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, " +
                    " ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]; " +
                    "SET ANSI_PADDING ON; " +
                    "CREATE NONCLUSTERED INDEX [IX_StockBatch_ProductCode] ON [dbo].[StockBatch] " +
                    "( " +
	                    "[ProductCode] ASC " +
                    ")WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, " +
                    " ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]; " +
                    "SET ANSI_PADDING ON; " +
                    "CREATE NONCLUSTERED INDEX [IX_StockBatch_ProductName] ON [dbo].[StockBatch] " +
                    "( " +
	                    "[ProductName] ASC " +
                    ")WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, " +
                    " ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]; " +
                    "SET ANSI_PADDING ON; " +
                    "CREATE NONCLUSTERED INDEX [IX_StockBatch_StockCoe] ON [dbo].[StockBatch] " +
                    "( " +
	                    "[StockCode] ASC " +
                    ")WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, " +
                    " ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]; ";
                return sqlScript;
            }
            // Codes such as "0.0.34" reach this line. The null makes ExecuteScript return 0
            // without connecting.
            return null;
        }

        /// <summary>
        /// Returns ExecuteNonQuery's result for the batch. For these DDL statements, which affect
        /// no rows, that is -1 rather than a row count. It returns 0 when there is no script or the
        /// connection did not open. SQL errors propagate to the caller.
        /// </summary>
        public int ExecuteScript(string updateCode, string databaseName = null)
        {
            // Both the name checks and the version choice happen inside this call, so a null here
            // covers both kinds of rejection.
            var sqlScript = GetUpdateScript(updateCode, databaseName);
            if (string.IsNullOrEmpty(sqlScript))
                return 0;

            System.Data.SqlClient.SqlConnection sqlConn = null;
            try
            {
                // The context only supplies the connection string and timeout. The script runs on
                // a separate ADO.NET connection, outside any context transaction.
                POSEntities ctx = new POSEntities();
                sqlConn = new System.Data.SqlClient.SqlConnection(ctx.Database.Connection.ConnectionString);
                System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(sqlScript, sqlConn);
                // The connection's timeout in seconds is reused as the command timeout. A long
                // batch that passes it fails with a SqlException.
                sqlComm.CommandTimeout = ctx.Database.Connection.ConnectionTimeout;
                sqlConn.Open();
                // If the connection is not open after Open, the script is not run and 0 is
                // returned.
                if (sqlConn.State == System.Data.ConnectionState.Open)
                {
                    // The whole concatenated batch is one command text. Statements that ran before
                    // a failing one are not rolled back here.
                    return sqlComm.ExecuteNonQuery();
                }
                return 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // sqlConn stays null if building the context or the connection threw. The finally
                // block runs on success, on return and on exception alike.
                if (sqlConn != null)
                {
                    try
                    {
                        // Closing happens after the return value or exception is decided, so the
                        // connection is released in every path that created it.
                        sqlConn.Close();
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
        }
    }
}
