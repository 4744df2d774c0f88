/*
 * Runs the POS server as a console process. Main applies any security arguments to the in-memory
 * settings, starts the server's services, and then runs a prompt loop. Each typed command becomes
 * a call on the server's AuthorizedClientServiceRepository, or on a database updates repository,
 * and the results are printed. The single Program instance holds the lazily created POSServer and
 * the registration timer. openr sets the server's authorization time and timeout and starts the
 * timer; the timer callback closes the window and lists the clients matched since it opened.
 * Services are stopped whether the loop ends by the shutdown command or by an exception.
 */
using IDataAccess.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using POSLibrary;
using PrileTor.CRUDS.Indigo;
using PrileTor.ICRUDS;
using PrileTor.CRUDS.Repository;
using System.Threading;

namespace POSConsole
{
    /// <summary>
    /// One instance, created in Main, carries all the mutable console state: the server reference
    /// and the registration timer. The timer callback is an instance method that runs on another
    /// thread and reaches the same fields, which is why openr and the callback both lock on this
    /// instance.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Created on first access through Server, so the message handler is attached exactly once.
        /// </summary>
        private POSServer m_Server = null;
        /// <summary>
        /// Lazy Server instance creation
        /// </summary>
        public POSServer Server
        {
            // The null check and assignment are not locked. Main reads Server on its own thread
            // before any timer can exist, so the instance is already set by the time the callback
            // reads it.
            get
            {
                // The first access in Main is StartServices, so later commands and the shutdown
                // path reuse the same instance even when starting failed.
                if (m_Server == null)
                {
                    m_Server = new POSServer();
                    // The handler is attached before the instance is returned, so any message the
                    // server raises while StartServices runs is already printed.
                    m_Server.OnMessageReporting += M_Server_OnMessageReporting;
                }

                return m_Server;
            }
        }

        /// <summary>
        /// Console output is the only place server messages go. The handler runs on whichever
        /// thread raises the event, so its lines can land between the prompt and the user's typing.
        /// </summary>
        private void M_Server_OnMessageReporting(string msg)
        {
            // Each server message gets a local timestamp prefix, e.g. "20240105 14:03:07 client
            // connected".
            Console.WriteLine(string.Format("{0} {1}",
                                    DateTime.Now.ToString("yyyyMMdd HH:mm:ss"),
                                    msg));
        }

        /// <summary>
        /// Non-null only while a registration window is open. openr refuses to start a second
        /// window until the callback clears this field.
        /// </summary>
        public System.Threading.Timer RegistrationTimer = null;
        /// <summary>
        /// Startup, the command loop and shutdown run in sequence on the main thread, each in its
        /// own try block. A failed start still reaches the prompt, and a failed loop still reaches
        /// StopServices.
        /// </summary>
        static void Main(string[] args)
        {
            // An instance is needed because the timer callback is an instance method and must
            // share the server and timer fields with the loop below.
            Program program = new Program();

            // The banner is written before any setting is touched, so it appears even when
            // argument handling throws.
            Console.Out.WriteLine("BRIGHTPATH SOFTWARE");
            Console.Out.WriteLine("CASHONE POS SERVER");
            Console.Out.WriteLine("STARTING SERVER");
            // Argument handling and StartServices share this try. A failure in either skips the OK
            // lines and prints the FAILED line with the message, and the command loop still runs
            // afterwards.
            try
            {
                Console.Out.WriteLine("STARTING INDIGO SERVICES");
                //PROCESS ARGUMENTS
                if (args != null)
                {
                    foreach (var a in args)
                    {
                        // Arguments are matched whole and case-insensitively. Each match
                        // overwrites the in-memory setting, so the last one given wins.
                        if (a.Equals("EnableSecurity", StringComparison.OrdinalIgnoreCase))
                        {
                            // Only the in-memory AppSettings value changes; the configuration file
                            // on disk is untouched. It has to be set before StartServices below so
                            // the services see it.
                            SetAppSetting("EnableSecurity", "true");
                        }
                        // The argument text is matched exactly as written here; any other spelling
                        // is ignored.
                        if (a.Equals("DisbleSecurity", StringComparison.OrdinalIgnoreCase))
                        {
                            SetAppSetting("EnableSecurity", "false");
                        }
                    }
                }
                // This is the first read of Server, which creates the instance and attaches the
                // message handler before StartServices runs.
                program.Server.StartServices();
                Console.Out.WriteLine("STARTING INDIGO SERVICES - OK");
                Console.Out.WriteLine("CASHONE POS SERVER IS UP");
            }
            catch (Exception ex)
            {
                // Nothing retries the start. The prompt still opens, and whether repository
                // commands print anything then depends on whether
                // AuthorizedClientServiceRepository was set.
                Console.Out.WriteLine("STARTING INDIGO SERVICES - FAILED");
                Console.Out.WriteLine(ex.Message);
            }

            // The whole loop sits inside this try, but each command branch has its own catch. Only
            // errors outside a branch, such as the null from ReadLine at the end of input, end the
            // loop.
            try
            {
                // Starts empty, so the first pass matches no command and goes straight to the
                // prompt.
                String cmnd = "";
                // Each pass runs the command read on the previous pass, then prompts for the next
                // one. Parameters are split on single spaces, so a doubled space adds an empty
                // element and fails the length checks.
                do
                {
                    // help, about, list, lista, listu, blockall, unblockall and security use
                    // Equals, so trailing text makes them invalid. The commands with parameters
                    // use StartsWith, so the order of this else-if chain decides which branch a
                    // line reaches.
                    if (cmnd.Equals("help",StringComparison.OrdinalIgnoreCase))
                    {
                        program.PrintHelp();
                    }
                    else if (cmnd.Equals("about", StringComparison.OrdinalIgnoreCase))
                    {
                        program.PrintAbout();
                    }
                    else if (cmnd.Equals("list", StringComparison.OrdinalIgnoreCase))
                    {
                        //ALL RECORDS
                        try
                        {
                            // Every repository command does nothing, silently, while the
                            // repository is null.
                            if (program.Server.AuthorizedClientServiceRepository != null)
                            {
                                // An empty keyword with no options returns every client regardless
                                // of state.
                                var authorizedClients = program.Server.AuthorizedClientServiceRepository.List(new SearchInput
                                {
                                    keyword = ""
                                });

                                // PrintList walks the returned list. A null result would throw
                                // inside PrintList and be reported by the catch below instead of
                                // ending the loop.
                                program.PrintList(authorizedClients, "ALL");
                            }
                        }
                        catch (Exception ex)
                        {
                            // No usage text is passed because the command takes no parameters, so
                            // only the generic line and the exception message are printed.
                            program.PrintException(ex);
                        }

                    }
                    else if (cmnd.Equals("lista", StringComparison.OrdinalIgnoreCase))
                    {
                        //AUTHORIZED RECORDS
                        try
                        {
                            if (program.Server.AuthorizedClientServiceRepository != null)
                            {
                                // The option carries a field name and a text value. How
                                // "authorized" with "true" selects records is decided inside the
                                // repository's List, not here.
                                var authorizedClients = program.Server.AuthorizedClientServiceRepository.List(new SearchInput
                                {
                                    keyword = "",
                                    options= new List<SearchField>() { new SearchField() { field = "authorized", value = "true" }}
                                });

                                program.PrintList(authorizedClients, "AUTHORIZED");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }

                    }
                    else if (cmnd.Equals("listu", StringComparison.OrdinalIgnoreCase))
                    {
                        //UN-AUTHORIZED RECORDS
                        try
                        {
                            if (program.Server.AuthorizedClientServiceRepository != null)
                            {
                                // The only difference from lista is the option value "false". The
                                // header label passed to PrintList is what tells the two outputs
                                // apart on screen.
                                var authorizedClients = program.Server.AuthorizedClientServiceRepository.List(new SearchInput
                                {
                                    keyword = "",
                                    options = new List<SearchField>() { new SearchField() { field = "authorized", value = "false" } }
                                });

                                program.PrintList(authorizedClients, "UNAUTHORIZED");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }

                    }
                    else if (cmnd.StartsWith("openr", StringComparison.OrdinalIgnoreCase))
                    {
                        // Any line beginning with openr reaches this branch. A bare "openr" splits
                        // into one element and gets the usage message below.
                        try
                        {
                            // "openr 5" splits into ["openr", "5"]. "openr  5" with two spaces
                            // splits into three elements and is refused as invalid.
                            var parameters = cmnd.Split(' ');
                            if (parameters.Length == 2)
                            {
                                if (program.Server.AuthorizedClientServiceRepository != null)
                                {
                                    // int.Parse throws on text that is not a number; the outer
                                    // catch reports it.
                                    int minutes = int.Parse(parameters[1]);
                                    // Used when RegistrationTimeLimit is missing or not an
                                    // integer, because the empty catch below swallows the parse
                                    // failure.
                                    int registrationTimeLimit = 10;
                                    try
                                    {
                                        registrationTimeLimit = int.Parse(ConfigurationManager.AppSettings["RegistrationTimeLimit"]);
                                    }
                                    catch { }
                                    // The requested minutes may not exceed the limit. With the
                                    // default of 10, "openr 10" opens a window and "openr 11" is
                                    // refused.
                                    if (minutes <= registrationTimeLimit)
                                    {
                                        // The due time and the period are both the window length.
                                        // The callback disposes the timer on its first run, so in
                                        // practice it fires only once.
                                        if (program.RegistrationTimer == null)
                                        {
                                            //Set Client Authorization Duration
                                            program.Server.ClientAuthorizationTime = DateTime.UtcNow;
                                            // Both server fields are set before the timer exists.
                                            // The callback later sets ClientTimeoutMinutes back to
                                            // 0 and uses ClientAuthorizationTime as the start time
                                            // of its query.
                                            program.Server.ClientTimeoutMinutes = minutes;
                                            //Initialize and start the timer
                                            lock (program)
                                            {
                                                // The timer is created and stored under the same
                                                // lock the callback takes. A callback that fires at
                                                // once, as with "openr 0" where the due time is
                                                // zero, therefore waits until RegistrationTimer is
                                                // assigned before it disposes it.
                                                program.RegistrationTimer = new Timer(program.RegistrationTimer_Callback, null,
                                                new TimeSpan(0, program.Server.ClientTimeoutMinutes, 0),
                                                new TimeSpan(0, program.Server.ClientTimeoutMinutes, 0));
                                            }
                                            // The confirmation is printed after the lock is
                                            // released. The callback's list, printed later from a
                                            // pool thread, can appear after the next prompt.
                                            Console.WriteLine("");
                                            Console.WriteLine("------------------------------");
                                            Console.WriteLine("CLIENTS REGISTRATION OPENED:");
                                            Console.WriteLine("------------------------------");
                                            // ClientAuthorizationTime holds DateTime.UtcNow and is
                                            // formatted as stored. Unlike the list output, which
                                            // calls ToLocalTime, this line shows UTC.
                                            Console.WriteLine(string.Format("TIME: {0}, VALIDITY: {1} MINUTES", program.Server.ClientAuthorizationTime.ToString("yyyy-MM-dd HH:mm:ss"), program.Server.ClientTimeoutMinutes));
                                            Console.WriteLine("Wait...");
                                        }
                                        else
                                        {
                                            // The refusal goes through PrintException, so it
                                            // appears under the generic exception header followed
                                            // by this message.
                                            program.PrintException(new Exception("Registration is already opened, please wait..."));
                                        }
                                    }
                                    else
                                    {
                                        // Reached only when the requested minutes exceed the
                                        // configured or default limit. The comparison itself
                                        // accepts zero.
                                        program.PrintException(new Exception("Incorrect registration time limit."));
                                    }
                                }


                            }
                            else
                            {
                                // The usage text is passed separately, so PrintException prints it
                                // between the generic line and the exception message.
                                program.PrintException(new Exception("Invalid parameters."), "FORMAT: OPENR MINUTES");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }

                    }
                    else if (cmnd.StartsWith("info", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            // Any line beginning with info lands here. Exactly one id must follow
                            // after a single space.
                            var parameters = cmnd.Split(' ');
                            if (parameters.Length == 2)
                            {
                                if (program.Server.AuthorizedClientServiceRepository != null)
                                {
                                    // The id is passed through as text here. The other commands
                                    // parse it with Int64.Parse first.
                                    var authorizedClient = program.Server.AuthorizedClientServiceRepository.Read(parameters[1]);
                                    // An unknown id ends in output either way. A null result is
                                    // handled by PrintAction, and an exception from Read is
                                    // handled by the catch below.
                                    program.PrintAction(authorizedClient, "INFORMATION");
                                }

                            }
                            else
                            {
                                program.PrintException(new Exception("Invalid parameters."), "FORMAT: INFO ID");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }

                    }
                    else if (cmnd.StartsWith("authorize", StringComparison.OrdinalIgnoreCase))
                    {
                        // Because "unauthorize" does not begin with "authorize", testing authorize
                        // first does not capture the unauthorize command.
                        try
                        {
                            var parameters = cmnd.Split(' ');
                            if (parameters.Length == 2)
                            {
                                if (program.Server.AuthorizedClientServiceRepository != null)
                                {
                                    // AuthorizeClient gets false as its second argument and
                                    // UnAuthorizeClient gets true. These flags are passed as they
                                    // stand.
                                    var authorizedClient = program.Server.AuthorizedClientServiceRepository.AuthorizeClient(new AuthorizedClient() { ClientID = Int64.Parse(parameters[1]) }, false);
                                    program.PrintAction(authorizedClient, "AUTHORIZED");
                                }

                            }
                            else
                            {
                                program.PrintException(new Exception("Invalid parameters."), "FORMAT: AUTHORIZE ID");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }

                    }
                    else if (cmnd.StartsWith("unauthorize", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            var parameters = cmnd.Split(' ');
                            if (parameters.Length == 2)
                            {
                                if (program.Server.AuthorizedClientServiceRepository != null)
                                {
                                    // Int64.Parse throws FormatException for text that is not a
                                    // number and OverflowException for a value outside the long
                                    // range. Either one is caught and printed below before the
                                    // repository is called.
                                    var authorizedClient = program.Server.AuthorizedClientServiceRepository.UnAuthorizeClient(new AuthorizedClient() { ClientID = Int64.Parse(parameters[1]) }, true);
                                    program.PrintAction(authorizedClient, "UNAUTHORIZED");
                                }

                            }
                            else
                            {
                                program.PrintException(new Exception("Invalid parameters."), "FORMAT: UNAUTHORIZE ID");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }

                    }
                    else if (cmnd.StartsWith("remove", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            var parameters = cmnd.Split(' ');
                            if (parameters.Length == 2)
                            {
                                if (program.Server.AuthorizedClientServiceRepository != null)
                                {
                                    // Unlike info, the id is parsed to a long first, so "remove
                                    // abc" fails before any repository call. The record returned,
                                    // or null, is printed with the REMOVED label.
                                    var authorizedClient = program.Server.AuthorizedClientServiceRepository.RemoveClient(Int64.Parse(parameters[1]));
                                    program.PrintAction(authorizedClient, "REMOVED");
                                }

                            }
                            else
                            {
                                program.PrintException(new Exception("Invalid parameters."), "FORMAT: REMOVE ID");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }

                    }
                    else if (cmnd.StartsWith("password", StringComparison.OrdinalIgnoreCase))
                    {
                        //Set Password
                        try
                        {
                            // Exactly three elements are needed: the command, the client id and
                            // the password string.
                            var parameters = cmnd.Split(' ');
                            if (parameters.Length == 3)
                            {
                                if (program.Server.AuthorizedClientServiceRepository != null)
                                {
                                    // Split(' ') means the password itself cannot contain spaces.
                                    // A null result is reported as a failure instead of throwing.
                                    var authorizedClient = program.Server.AuthorizedClientServiceRepository.SetPassword(Int64.Parse(parameters[1]),parameters[2]);
                                    Console.WriteLine("");
                                    Console.WriteLine("------------------------------");
                                    Console.WriteLine(string.Format("CASHONE CLIENT ({0})", "PASSWORD"));
                                    Console.WriteLine("------------------------------");
                                    // Only a non-null result counts as success. The returned
                                    // record is not printed, so no field of it is shown after a
                                    // password change.
                                    if (authorizedClient != null)
                                    {
                                        Console.WriteLine("PASSWORD OK");
                                    }
                                    else
                                    {
                                        Console.WriteLine("PASSWORD FAILED");
                                    }
                                }

                            }
                            else
                            {
                                program.PrintException(new Exception("Invalid parameters."), "FORMAT: PASSWORD ID PASSWORD_STRING");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }

                    }
                    else if (cmnd.StartsWith("nopassword", StringComparison.OrdinalIgnoreCase))
                    {
                        //Clear Password
                        try
                        {
                            // "nopassword" does not start with "password", so the earlier password
                            // branch never takes it. Exactly one id must follow.
                            var parameters = cmnd.Split(' ');
                            if (parameters.Length == 2)
                            {
                                if (program.Server.AuthorizedClientServiceRepository != null)
                                {
                                    // ClearPassword receives only the parsed id. Success is judged
                                    // by a non-null result, as in the password command.
                                    var authorizedClient = program.Server.AuthorizedClientServiceRepository.ClearPassword(Int64.Parse(parameters[1]));
                                    Console.WriteLine("");
                                    Console.WriteLine("------------------------------");
                                    Console.WriteLine(string.Format("CASHONE CLIENT ({0})", "NOPASSWORD"));
                                    Console.WriteLine("------------------------------");
                                    if (authorizedClient != null)
                                    {
                                        Console.WriteLine("NOPASSWORD OK");
                                    }
                                    else
                                    {
                                        Console.WriteLine("NOPASSWORD FAILED");
                                    }
                                }

                            }
                            else
                            {
                                program.PrintException(new Exception("Invalid parameters."), "FORMAT: NOPASSWORD ID");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }

                    }
                    else if (cmnd.StartsWith("featurerole", StringComparison.OrdinalIgnoreCase))
                    {
                        //Set Features by Role
                        try
                        {
                            // This branch must stay ahead of the plain feature branch because
                            // "featurerole" also starts with "feature". Swapped, a role command
                            // with three elements would store the role name itself as the client's
                            // feature string.
                            var parameters = cmnd.Split(' ');
                            // Null until a matching role entry is found. It is read only when
                            // hasException is false, so this initial null never reaches
                            // SetFeatures from this branch.
                            string feature = null;
                            // Stays true unless a configured role entry with a colon is found.
                            // This covers the empty role name, a missing setting and an unknown
                            // role alike.
                            bool hasException = true;
                            if (parameters.Length == 3)
                            {
                                //check config name
                                if (!string.IsNullOrEmpty(parameters[2]))
                                {
                                    // Expected as comma-separated entries of the form
                                    // role:item;item. For "cashier:sale;refund" the feature string
                                    // becomes "sale,refund".
                                    var features = ConfigurationManager.AppSettings["FeatureCommands"];
                                    // An absent or empty FeatureCommands setting leaves
                                    // hasException true, so the command prints the role error
                                    // instead of calling the repository.
                                    if (!string.IsNullOrEmpty(features))
                                    {
                                        // Entries are not trimmed. A space after a comma in the
                                        // setting becomes part of the next entry, and that entry
                                        // then no longer starts with the typed role name.
                                        var entries = features.Split(',');
                                        if (entries != null)
                                        {
                                            foreach (var entry in entries)
                                            {
                                                // This is a case-sensitive prefix match, and the
                                                // first matching entry wins. A role name that is a
                                                // prefix of an earlier entry's name selects that
                                                // entry.
                                                if (entry.StartsWith(parameters[2]))
                                                {
                                                    //found
                                                    if (entry.IndexOf(":") > 0)
                                                    {
                                                        // Only the "role:" text is removed, leaving the item
                                                        // list.
                                                        feature = entry.Replace(string.Format("{0}:", parameters[2]), "");
                                                        // Replace finds nothing when the typed name is only
                                                        // a prefix. For example, "cash" against the entry
                                                        // "cashier:sale" leaves the entry whole, so
                                                        // "cashier:sale" becomes the feature string.
                                                        feature = feature.Replace(";", ",");
                                                        // Clearing the flag lets the repository call below
                                                        // run. The break keeps the first matching entry and
                                                        // ignores any later one with the same role.
                                                        hasException = false;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // Role errors are reported before the repository null check, so a
                                // missing role is reported even when the repository is
                                // unavailable.
                                if(hasException)
                                {
                                    program.PrintException(new Exception("Invalid parameters or role is not configured."), "FORMAT: FEATUREROLE ID ROLE_NAME");
                                }
                                else
                                {
                                    if (program.Server.AuthorizedClientServiceRepository != null)
                                    {
                                        // The id is parsed only after the role lookup succeeds. A
                                        // bad id with a known role fails here and is reported by
                                        // the catch below.
                                        var authorizedClient = program.Server.AuthorizedClientServiceRepository.SetFeatures(Int64.Parse(parameters[1]), feature);
                                        Console.WriteLine("");
                                        Console.WriteLine("------------------------------");
                                        Console.WriteLine(string.Format("CASHONE CLIENT ({0})", "FEATUREROLE"));
                                        Console.WriteLine("------------------------------");
                                        if (authorizedClient != null)
                                        {
                                            Console.WriteLine("FEATURE SET OK");
                                        }
                                        else
                                        {
                                            Console.WriteLine("FEATURE SET FAILED");
                                        }
                                    }
                                }
                                


                            }
                            else
                            {
                                program.PrintException(new Exception("Invalid parameters."), "FORMAT: FEATUREROLE ID ROLE_NAME");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }

                    }
                    else if (cmnd.StartsWith("feature", StringComparison.OrdinalIgnoreCase))
                    {
                        //Set Features
                        try
                        {
                            // Two forms share this branch. "feature ID" clears the client's
                            // features by passing null, and "feature ID TEXT" stores TEXT.
                            var parameters = cmnd.Split(' ');
                            if (parameters.Length == 2)
                            {
                                //Clear the features settings
                                if (program.Server.AuthorizedClientServiceRepository != null)
                                {
                                    // The repository receives null, not an empty string, as the
                                    // reset value.
                                    var authorizedClient = program.Server.AuthorizedClientServiceRepository.SetFeatures(Int64.Parse(parameters[1]),null);
                                    Console.WriteLine("");
                                    Console.WriteLine("------------------------------");
                                    Console.WriteLine(string.Format("CASHONE CLIENT ({0})", "FEATURE"));
                                    Console.WriteLine("------------------------------");
                                    if (authorizedClient != null)
                                    {
                                        Console.WriteLine("FEATURE RESET OK");
                                    }
                                    else
                                    {
                                        Console.WriteLine("FEATURE RESET FAILED");
                                    }
                                }


                            }
                            else if (parameters.Length == 3)
                            {
                                if (program.Server.AuthorizedClientServiceRepository != null)
                                {
                                    // Spaces cannot appear in the argument because the command is
                                    // split on spaces, so underscores stand for spaces. For
                                    // example, "Sale_Mode" is stored as "Sale Mode".
                                    var authorizedClient = program.Server.AuthorizedClientServiceRepository.SetFeatures(Int64.Parse(parameters[1]), parameters[2].Replace("_"," "));
                                    Console.WriteLine("");
                                    Console.WriteLine("------------------------------");
                                    Console.WriteLine(string.Format("CASHONE CLIENT ({0})", "FEATURE"));
                                    Console.WriteLine("------------------------------");
                                    if (authorizedClient != null)
                                    {
                                        Console.WriteLine("FEATURE SET OK");
                                    }
                                    else
                                    {
                                        Console.WriteLine("FEATURE SET FAILED");
                                    }
                                }

                            }
                            else
                            {
                                program.PrintException(new Exception("Invalid parameters."), "FORMAT: FEATURE ID FEATURE_STRING");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }

                    }
                    else if (    cmnd.StartsWith("update-database", StringComparison.OrdinalIgnoreCase)
                              || cmnd.Equals("update", StringComparison.OrdinalIgnoreCase)
                              )
                    {
                        //update-database 4.5.5.1003
                        try
                        {
                            // Bare "update" is matched with Equals. "update 1.0" therefore matches
                            // no branch and ends in the invalid-command help, while
                            // update-database accepts up to two arguments.
                            var parameters = cmnd.Split(' ');
                            // One element means bare update or update-database, two adds a version
                            // code, and three adds a database name. Four or more elements are
                            // refused with the usage text.
                            if (parameters.Length == 1 || parameters.Length == 2 || parameters.Length == 3)
                            {
                                int result = 0;
                                if (parameters.Length == 1)
                                {
                                    // A null version and a null database are passed on to
                                    // ExecuteScript, whose handling decides what runs.
                                    result = program.UpdateDatabaseScript(null, null);
                                }
                                else if (parameters.Length == 2)
                                {
                                    result = program.UpdateDatabaseScript(parameters[1], null);
                                }
                                else if (parameters.Length == 3)
                                {
                                    result = program.UpdateDatabaseScript(parameters[1], parameters[2]);
                                }
                                Console.WriteLine("");
                                Console.WriteLine("------------------------------");
                                Console.WriteLine(string.Format("CASHONE DATABASE ({0})", "UPDATE-DATABASE"));
                                Console.WriteLine("------------------------------");
                                // Any non-zero return from ExecuteScript counts as success; zero
                                // is reported as a failure.
                                if (result != 0)
                                {
                                    Console.WriteLine("CASHONE DATABASE UPDATE OK");
                                }
                                else
                                {
                                    Console.WriteLine("CASHONE DATABASE UPDATE FAILED");
                                }
                            }
                            else
                            {
                                program.PrintException(new Exception("Invalid parameters."), "FORMAT: UPDATE-DATABASE VERSIONCODE [DatabaseName]");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }

                    }
                    else if (cmnd.Equals("blockall", StringComparison.OrdinalIgnoreCase))
                    {
                        // BlockAll and the list are two separate repository calls. If BlockAll
                        // throws, the catch reports it and no list is printed.
                        try
                        {
                            //BlockAll
                            if (program.Server.AuthorizedClientServiceRepository != null)
                            {
                                // The result is not checked. The full list printed afterwards
                                // shows the outcome.
                                var result = program.Server.AuthorizedClientServiceRepository.BlockAll();

                                //Pick the List
                                var authorizedClients = program.Server.AuthorizedClientServiceRepository.List(new SearchInput
                                {
                                    keyword = ""
                                });

                                program.PrintList(authorizedClients, "ALL");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }

                    }
                    else if (cmnd.Equals("unblockall", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            //UnBlockAll
                            if (program.Server.AuthorizedClientServiceRepository != null)
                            {
                                // Same flow as blockall. The list printed afterwards is the only
                                // sign of what changed.
                                var result = program.Server.AuthorizedClientServiceRepository.UnBlockAll();

                                //Pick the List
                                var authorizedClients = program.Server.AuthorizedClientServiceRepository.List(new SearchInput
                                {
                                    keyword = ""
                                });

                                program.PrintList(authorizedClients, "ALL");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }

                    }
                    else if(cmnd.Equals("security", StringComparison.OrdinalIgnoreCase))
                    {
                        // The TLS check and the data security check have separate try blocks. A
                        // bad EnableSecurity value is reported, and the data security line still
                        // prints.
                        try
                        {
                            // bool.Parse throws when the setting is missing or not "true" or
                            // "false". The catch reports that instead of stopping the console.
                            if (bool.Parse(ConfigurationManager.AppSettings["EnableSecurity"]))
                            {
                                // This reflects the in-memory value, which an EnableSecurity or
                                // DisbleSecurity startup argument may have replaced. It can differ
                                // from the value in the configuration file.
                                Console.WriteLine("TLS security mode is active.");
                            }
                            else
                            {
                                Console.WriteLine("TLS security mode is off.");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }
                        try
                        {
                            // User data security counts as active only when a non-empty
                            // DataSecurity connection string exists.
                            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                            {
                                if(!string.IsNullOrEmpty(ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString))
                                {
                                    Console.WriteLine("User data security mode is active.");
                                }
                                else
                                {
                                    Console.WriteLine("User data security mode is off.");
                                }
                            }
                            else
                            {
                                Console.WriteLine("User data security mode is off.");
                            }
                        }
                        catch (Exception ex)
                        {
                            program.PrintException(ex);
                        }
                    }
                    else
                    {
                        // An empty line just shows the prompt again; any other unknown text shows
                        // the help.
                        if (!string.IsNullOrEmpty(cmnd))
                        {
                            // Only text that matches no branch gets here. Because of the prefix
                            // matching above, something like "information x" goes to info rather
                            // than to this message.
                            Console.WriteLine("Invalid program command.");
                            program.PrintHelp();
                        }
                    }
                    // Write keeps the cursor on the prompt line, so the typed command appears
                    // beside the prompt.
                    Console.Out.Write("\nCASHONE>");
                    // At the end of input ReadLine returns null, so the loop condition throws. The
                    // outer catch then prints the message and the server shuts down normally.
                    cmnd = Console.ReadLine();
                } while (!cmnd.Equals("shutdown", StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                // Only the message is printed, and control falls through to the shutdown steps
                // below.
                Console.Out.WriteLine(ex.Message);
            }

            Console.Out.WriteLine("SHUTTING DOWN CASHONE POS SERVER");
            try
            {
                Console.Out.WriteLine("STOPPING INDIGO SERVICES");
                // Runs whether the loop ended by "shutdown" or by an exception.
                program.Server.StopServices();
                Console.Out.WriteLine("STOPPING INDIGO SERVICES - OK");
            }
            catch (Exception ex)
            {
                // A failure while stopping is printed but not rethrown. The final line still
                // appears and Main returns normally.
                Console.Out.WriteLine("STOPPING INDIGO SERVICES - FAILED");
                Console.Out.WriteLine(ex.Message);
            }
            Console.Out.WriteLine("CASHONE POS SERVER IS DOWN");
        }

        /// <summary>
        /// Runs on a thread-pool thread when the window expires. It must close the window first so
        /// a new openr can be accepted while the list is printed; the timer is released under the
        /// lock that openr holds while it sets the timer.
        /// </summary>
        public void RegistrationTimer_Callback(Object state)
        {
            // lock (this) is the same lock as lock (program) in openr, because the timer delegate
            // was bound to that instance.
            lock (this)
            {
                // Only the timeout is reset. ClientAuthorizationTime keeps the window's start so
                // the query below can still use it.
                Server.ClientTimeoutMinutes = 0;
                // Disposing the timer from inside its own callback stops further periods, and
                // clearing the field lets the next openr create a new timer.
                RegistrationTimer.Dispose();
                RegistrationTimer = null;
            }
            // This code runs on a pool thread, so its errors cannot reach the loop's catch blocks.
            // They are caught and printed here, because an unhandled exception on a pool thread
            // would end the process.
            try
            {
                if (Server.AuthorizedClientServiceRepository != null)
                {
                    // Only clients matched by the openr option from the window's start time onward
                    // are listed.
                    var authorizedClients = Server.AuthorizedClientServiceRepository.List(new SearchInput
                    {
                        keyword = "",
                        starttime = Server.ClientAuthorizationTime,
                        options = new List<SearchField>() { new SearchField() { field = "openr", value = "true" } }
                    });
                    PrintList(authorizedClients, "NEW");
                }

            }
            catch (Exception ex)
            {
                PrintException(ex);
            }
        }


        /// <summary>
        /// Sets an application setting in memory. The settings read through ConfigurationManager
        /// are read-only copies of the loaded configuration, so the change is made in the loaded
        /// configuration itself (Mono's configuration system); the file on disk is untouched.
        /// </summary>
        private static void SetAppSetting(string key, string value)
        {
            // Reads ConfigurationManager's non-public static ConfigurationSystem property through
            // reflection. If the running runtime has no such property, GetProperty returns null
            // and this line throws, and Main reports that as a failed start.
            var configSystem = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null, null);
            // The cast expects the non-public Configuration property to return a
            // System.Configuration.Configuration. Its AppSettings section can be written, unlike
            // the collection ConfigurationManager.AppSettings exposes.
            var configuration = (Configuration)configSystem.GetType().GetProperty("Configuration", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(configSystem, null);
            // Settings[key] is null when the key is absent from the loaded configuration, so the
            // assignment throws. Only existing keys can be changed, and none are added. For
            // EnableSecurity, a missing entry makes startup print the FAILED line and skip
            // StartServices.
            configuration.AppSettings.Settings[key].Value = value;
        }

        /// <summary>
        /// All command errors use this output. correctFormat adds a usage line when it is given.
        /// </summary>
        public void PrintException(Exception ex, string correctFormat="")
        {
            // The output order is a blank line, the header, the generic line, the usage line if
            // given, then the message. An openr without minutes prints "Invalid command or
            // parameters.", "FORMAT: OPENR MINUTES", then "Invalid parameters.".
            Console.WriteLine("");
            Console.WriteLine("----------");
            Console.Out.WriteLine("EXCEPTION:");
            Console.WriteLine("----------");
            Console.Out.WriteLine("Invalid command or parameters.");
            if (!string.IsNullOrEmpty(correctFormat))
            {
                Console.Out.WriteLine(correctFormat);
            }
            Console.Out.WriteLine(ex.Message);
        }
        public void PrintAbout()
        {
            Console.WriteLine("");
            // The version text is a literal and is not read from the assembly.
            Console.Out.WriteLine(string.Format("CASHONE POS SERVER VERSION {0}", "0.0.40"));
            Console.Out.WriteLine("BRIGHTPATH SOFTWARE LLC");
            Console.Out.WriteLine("COPYRIGHT (2019-2023)");
        }
        /// <summary>
        /// The menu is literal text and is separate from the command chain in Main. The bare update
        /// alias that Main accepts is not listed here.
        /// </summary>
        public void PrintHelp()
        {
            Console.WriteLine("");
            Console.WriteLine("-----------------");
            Console.WriteLine("CASHONE HELP MENU");
            Console.WriteLine("-----------------");
            Console.WriteLine("1. help");
            Console.WriteLine("2. about");
            Console.WriteLine("3. shutdown");
            Console.WriteLine("4. list");
            Console.WriteLine("5. lista");
            Console.WriteLine("6. listu");
            Console.WriteLine("7. openr minutes");
            Console.WriteLine("8. info client_id");
            Console.WriteLine("9. authorize client_id");
            Console.WriteLine("10. unauthorize client_id");
            Console.WriteLine("11. remove client_id");
            Console.WriteLine("12. blockall");
            Console.WriteLine("13. unblockall");
            Console.WriteLine("14. password client_id password_string");
            Console.WriteLine("15. nopassword client_id");
            Console.WriteLine("16. feature client_id feature_string");
            Console.WriteLine("17. featurerole client_id configured_role_name");
            Console.WriteLine("18. update-database version_code [database_name]");
            Console.WriteLine("-----------------");
            Console.WriteLine("Type in command name and press Enter key to continue.");
        }
        /// <summary>
        /// Each row packs flags right after the id. Y or N shows approval, with N also when it is
        /// unknown. B means blocked, " UDSM" means Override is true, and " F" means a feature
        /// string is set. For client 7, approved and blocked, with no override or feature, the row
        /// starts "7 YB", then the tab-separated user, IP and MAC, the approval flag again and the
        /// approval time.
        /// </summary>
        public void PrintList(List<AuthorizedClient> list, string action)
        {
            Console.WriteLine("");
            Console.WriteLine("---------------------------------------------------------");
            Console.WriteLine(string.Format("CASHONE CLIENTS LIST ({0})", action.ToUpper()));
            Console.WriteLine("---------------------------------------------------------");
            Console.WriteLine("ID\tUSER");
            // A null list throws here. Every caller wraps the call in a catch that prints the
            // exception.
            foreach (var a in list)
            {
                // The approval time is converted to local time and written as twelve digits in
                // yyMMddHHmmss form. A missing time leaves the text after the colon empty.
                Console.WriteLine("{0} {1}{2}{3}{4}\t{5}\t{6}\t{7}\t{8}: {9}",
                    a.ClientID,
                    a.Approved.HasValue ? a.Approved.Value ? "Y" : "N" : "N",
                    a.Blocked.HasValue ? a.Blocked.Value ? "B" : "" : "",
                    a.Override.HasValue ? a.Override.Value ? " UDSM" : "" : "",
                    string.IsNullOrEmpty(a.Feature) ? "" : " F",
                    a.Username,
                    a.IPAddress, a.MacAddress, 
                    a.Approved.HasValue ? a.Approved.Value ? "Y" : "N" : "N",
                    a.ApprovalTime.HasValue ? a.ApprovalTime.Value.ToLocalTime().ToString("yyMMddHHmmss") : "");
            }
            Console.WriteLine("---------------------------------------------------------");
            // The total is the count of the list as returned. No filtering happens in this method.
            Console.WriteLine(string.Format("TOTAL= {0}", list.Count));
        }
        /// <summary>
        /// Prints a single client on one tab-separated line. The short flags after the id follow
        /// the same rules as in PrintList, and the long forms APPROVED or NOT APPROVED and BLOCKED
        /// or READY repeat them in words.
        /// </summary>
        public void PrintAction(AuthorizedClient authorizedClient, string action)
        {
            Console.WriteLine("");
            Console.WriteLine("------------------------------");
            Console.WriteLine(string.Format("CASHONE CLIENT ({0})", action.ToUpper()));
            Console.WriteLine("------------------------------");
            // A null client prints "No record found." instead of throwing.
            if (authorizedClient != null)
            {
                // Missing nullable flags all count as false, so a client with no Blocked value
                // shows READY and no B. A null Feature prints as empty brackets, "[]".
                Console.WriteLine("ID: {0} {1}{2}\tUSER: {3}\tCOMP: {4}\tIP: {5}\tMAC: {6}\tREQUEST: {7}\tAPPROVAL: {8}\t{9}\t{10}\tUSER_DATA_SECURITY_MODE (UDSM):{11}\tFEATURES:[{12}]",
                    authorizedClient.ClientID,
                    authorizedClient.Approved.HasValue ? authorizedClient.Approved.Value ? "Y" : "N" : "N",
                    authorizedClient.Blocked.HasValue ? authorizedClient.Blocked.Value ? "B" : "" : "",
                    authorizedClient.Username,
                    authorizedClient.Workstation,
                    authorizedClient.IPAddress,
                    authorizedClient.MacAddress,
                    authorizedClient.RequestTime.HasValue ? authorizedClient.RequestTime.Value.ToLocalTime().ToString("yyMMddHHmmss") : "",
                    authorizedClient.ApprovalTime.HasValue ? authorizedClient.ApprovalTime.Value.ToLocalTime().ToString("yyMMddHHmmss") : "",
                    authorizedClient.Approved.HasValue ? authorizedClient.Approved.Value ? "APPROVED" : "NOT APPROVED" : "NOT APPROVED",
                    authorizedClient.Blocked.HasValue ? authorizedClient.Blocked.Value ? "BLOCKED" : "READY" : "READY",
                    authorizedClient.Override.HasValue ? authorizedClient.Override.Value ? "ON" : "OFF" : "OFF",
                    authorizedClient.Feature
                    );
            }
            else
            {
                Console.WriteLine("No record found.");
            }
        }
        /// <summary>
        /// Updates the database script
        /// </summary>
        /// <param name="versionCode">The version code</param>
        /// <param name="database">Database, if not provided default one will be used.</param>
        /// <returns></returns>
        public int UpdateDatabaseScript(string versionCode, string database = null)
        {
            // Nothing is kept between updates. Each call builds its own UpdatesRepository and
            // returns ExecuteScript's value unchanged to the update-database branch.
            return new DataAccess.Repositories.Database.UpdatesRepository().ExecuteScript(versionCode, database);
        }
    }
}
