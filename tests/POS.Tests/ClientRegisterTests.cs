using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using IDataAccess.Models;
using POSConsole;
using POSLibrary;
using POSLibrary.Repositories;
using PrileTor.ICRUDS;
using Xunit;

namespace POS.Tests
{
    /// <summary>
    /// The client register behind the licence: the console's register commands, the Customers
    /// service a POS client calls, and the server's timer that blocks unapproved clients.
    /// </summary>
    [Collection("Database")]
    public class ClientRegisterTests
    {
        /// <summary>
        /// A server made without its licensed constructor, holding the register, with its
        /// registration window opened at the given time for the given minutes.
        /// </summary>
        private static POSServer Server(DateTime opened, int minutes)
        {
            var server = (POSServer)FormatterServices.GetUninitializedObject(typeof(POSServer));
            server.ClientAuthorizationTime = opened;
            server.ClientTimeoutMinutes = minutes;
            server.AuthorizedClientServiceRepository = new AuthorizedClientServiceRepository(server);
            return server;
        }

        private static AuthorizedClient NewClient(string tag)
        {
            return new AuthorizedClient { Username = "user" + tag, Workstation = "ws" + tag, IPAddress = "10.0.0.7", MacAddress = "mac" + tag };
        }

        private static List<AuthorizedClient> List(AuthorizedClientServiceRepository register, string authorized)
        {
            return register.List(new SearchInput { keyword = "", options = authorized == null ? null : new List<SearchField> { new SearchField { field = "authorized", value = authorized } } });
        }

        private static string Print(Action<Program> print)
        {
            return ConsoleRun.Capture(() => print(new Program()));
        }

        /// <summary>
        /// The register commands as the console runs them: listu, authorize, lista, password,
        /// feature (underscores as spaces), info, list, nopassword, remove; a client that has no
        /// request or approval time is listed and shown too.
        /// </summary>
        [Fact]
        public void RegisterCommandsManageAClient()
        {
            var register = Server(DateTime.UtcNow.AddHours(-1), 10).AuthorizedClientServiceRepository;
            string tag = Guid.NewGuid().ToString("N");
            long id = register.AuthorizeRemoteClient(NewClient(tag)).ClientID;

            Assert.Contains(id + " N\tuser" + tag, Print(p => p.PrintList(List(register, "false"), "UNAUTHORIZED")));
            Assert.Contains("APPROVED\tREADY", Print(p => p.PrintAction(register.AuthorizeClient(new AuthorizedClient { ClientID = id }, false), "AUTHORIZED")));
            Assert.Contains(id + " Y\tuser" + tag, Print(p => p.PrintList(List(register, "true"), "AUTHORIZED")));
            Assert.DoesNotContain(id + " N\t", Print(p => p.PrintList(List(register, "false"), "UNAUTHORIZED")));
            Assert.NotNull(register.SetPassword(id, "secret"));
            Assert.NotNull(register.SetFeatures(id, "Sale_Mode".Replace("_", " ")));

            string info = Print(p => p.PrintAction(register.Read(id.ToString()), "INFORMATION"));
            Assert.Contains("CASHONE CLIENT (INFORMATION)", info);
            Assert.Contains("USER: user" + tag + "\tCOMP: ws" + tag, info);
            Assert.Contains("(UDSM):ON\tFEATURES:[Sale Mode]", info);
            Assert.Contains(id + " Y UDSM F\tuser" + tag, Print(p => p.PrintList(List(register, null), "ALL")));

            Assert.NotNull(register.ClearPassword(id));
            AuthorizedClient cleared = register.Read(id.ToString());
            Assert.Null(cleared.Password);
            Assert.False(cleared.Override);

            Assert.Contains("USER: user" + tag, Print(p => p.PrintAction(register.RemoveClient(id), "REMOVED")));
            Assert.Contains("No record found.", Print(p => p.PrintAction(register.Read(id.ToString()), "INFORMATION")));
            Assert.DoesNotContain("user" + tag, Print(p => p.PrintList(List(register, null), "ALL")));

            var neverApproved = new AuthorizedClient { ClientID = id, Username = "user" + tag };
            Assert.Contains(id + " N\tuser" + tag, Print(p => p.PrintList(new List<AuthorizedClient> { neverApproved }, "NEW")));
            Assert.Contains("NOT APPROVED\tREADY", Print(p => p.PrintAction(neverApproved, "INFORMATION")));
        }

        /// <summary>
        /// Approval commands: unauthorize blocks a client; blockall blocks and unapproves every
        /// client; authorize then approves and unblocks one again; unblockall approves all.
        /// </summary>
        [Fact]
        public void ApprovalFollowsTheLastCommand()
        {
            var register = Server(DateTime.UtcNow, 10).AuthorizedClientServiceRepository;
            string tag = Guid.NewGuid().ToString("N");
            long id = register.AuthorizeRemoteClient(NewClient(tag)).ClientID;
            long other = register.AuthorizeRemoteClient(NewClient(tag + "b")).ClientID;

            register.UnAuthorizeClient(new AuthorizedClient { ClientID = id }, true);
            AuthorizedClient unauthorized = register.Read(id.ToString());
            Assert.Equal(new bool?[] { false, true }, new[] { unauthorized.Approved, unauthorized.Blocked });

            Assert.True(register.BlockAll() >= 2);
            AuthorizedClient blocked = register.Read(other.ToString());
            Assert.Equal(new bool?[] { false, true }, new[] { blocked.Approved, blocked.Blocked });

            register.AuthorizeClient(new AuthorizedClient { ClientID = other }, false);
            AuthorizedClient authorized = register.Read(other.ToString());
            Assert.Equal(new bool?[] { true, false }, new[] { authorized.Approved, authorized.Blocked });
            AuthorizedClient stillBlocked = register.Read(id.ToString());
            Assert.Equal(new bool?[] { false, true }, new[] { stillBlocked.Approved, stillBlocked.Blocked });

            Assert.True(register.UnBlockAll() >= 2);
            AuthorizedClient unblocked = register.Read(id.ToString());
            Assert.Equal(new bool?[] { true, false }, new[] { unblocked.Approved, unblocked.Blocked });
        }

        /// <summary>
        /// Commands naming an unknown client id find nothing: password, nopassword, feature and
        /// remove return null (the console prints FAILED) and info prints "No record found.".
        /// </summary>
        [Fact]
        public void CommandsOnAnUnknownClientFindNothing()
        {
            var register = Server(DateTime.UtcNow, 10).AuthorizedClientServiceRepository;
            long unknown = long.MaxValue - 7;

            Assert.Null(register.SetPassword(unknown, "secret"));
            Assert.Null(register.ClearPassword(unknown));
            Assert.Null(register.SetFeatures(unknown, "sale"));
            Assert.Null(register.RemoveClient(unknown));
            Assert.Contains("No record found.", Print(p => p.PrintAction(register.Read(unknown.ToString()), "INFORMATION")));
        }

        /// <summary>
        /// The Customers service as a POS client calls it: a new client registering inside the
        /// window is approved and reported authenticated; the subscription and tax rates come from
        /// the settings, read alike in any culture.
        /// </summary>
        [Fact]
        public void CustomersServiceAnswersAPosClient()
        {
            var register = Server(DateTime.UtcNow, 10).AuthorizedClientServiceRepository;
            string tag = Guid.NewGuid().ToString("N");

            AuthorizedClient client = register.MethodContent(NewClient(tag), "AuthorizeRemoteClient");

            Assert.True(client.ClientID > 0);
            Assert.Equal(new bool?[] { true, false }, new[] { client.Approved, client.Blocked });
            Assert.Equal(1, register.MethodSearchObject(new SearchInput { key = "USER" + tag, source = "ws" + tag }, "GetAuthenticatedClientStatus"));
            Assert.Equal("Retail", register.MethodSearchObject(new SearchInput(), "GetOfficeSubscription"));
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal("7.5:0", register.Method("GetConfiguredTaxRates"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// A register whose listing runs while the operator opens a new five-minute window.
        /// </summary>
        private class ReopenedRegister : AuthorizedClientServiceRepository
        {
            private readonly POSServer m_Server;

            public ReopenedRegister(POSServer server)
                : base(server)
            {
                m_Server = server;
            }

            public override List<AuthorizedClient> List(SearchInput queryObject)
            {
                m_Server.ClientTimeoutMinutes = 5;
                return base.List(queryObject);
            }
        }

        /// <summary>
        /// openr's timer: when the window expires it is closed and the timer released, then the
        /// clients registered in it are listed; a window opened again meanwhile stays open.
        /// </summary>
        [Fact]
        public void RegistrationTimerClosesTheWindowAndListsNewClients()
        {
            POSServer server = Server(DateTime.UtcNow, 10);
            string tag = Guid.NewGuid().ToString("N");
            server.AuthorizedClientServiceRepository.AuthorizeRemoteClient(NewClient(tag));
            server.AuthorizedClientServiceRepository = new ReopenedRegister(server);
            var program = new Program { RegistrationTimer = new Timer(s => { }, null, Timeout.Infinite, Timeout.Infinite) };
            typeof(Program).GetField("m_Server", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(program, server);

            string listed = ConsoleRun.Capture(() => program.RegistrationTimer_Callback(null));

            Assert.Contains("CASHONE CLIENTS LIST (NEW)", listed);
            Assert.Contains(" Y\tuser" + tag, listed);
            Assert.Null(program.RegistrationTimer);
            Assert.Equal(5, server.ClientTimeoutMinutes);
        }

        /// <summary>
        /// The registration window: after it closes a new client is kept unapproved and a repeated
        /// request changes nothing; the minute timer blocks it once its request is older than
        /// ClientTimeoutMinutes, not before; a request inside a new window approves and unblocks it.
        /// </summary>
        [Fact]
        public void RegistrationWindowAndTimeoutDecideApproval()
        {
            POSServer server = Server(DateTime.UtcNow.AddMinutes(-11), 10);
            var register = server.AuthorizedClientServiceRepository;
            string tag = Guid.NewGuid().ToString("N");
            MethodInfo timer = typeof(POSServer).GetMethod("Logout", BindingFlags.NonPublic | BindingFlags.Instance);

            AuthorizedClient late = register.AuthorizeRemoteClient(NewClient(tag));
            AuthorizedClient fresh = register.AuthorizeRemoteClient(NewClient(tag + "b"));
            Assert.False(late.Approved);
            Assert.Equal(late.ClientID, register.AuthorizeRemoteClient(NewClient(tag)).ClientID);
            Assert.False(register.Read(late.ClientID.ToString()).Approved);
            Assert.Equal(0, register.GetAuthenticatedClientStatus(new SearchInput { key = "user" + tag, source = "ws" + tag }));
            Assert.Equal(0, register.GetAuthenticatedClientStatus(new SearchInput { key = "user" + tag }));

            AuthorizedClient stale = register.Read(late.ClientID.ToString());
            stale.RequestTime = DateTime.UtcNow.AddMinutes(-31);
            ((IWCFService<AuthorizedClient>)register).Update(stale);
            timer.Invoke(server, new object[] { null });
            Assert.True(register.Read(late.ClientID.ToString()).Blocked);
            Assert.False(register.Read(fresh.ClientID.ToString()).Blocked);

            server.ClientAuthorizationTime = DateTime.UtcNow;
            register.AuthorizeRemoteClient(NewClient(tag));
            AuthorizedClient approved = register.Read(late.ClientID.ToString());
            Assert.Equal(new bool?[] { true, false }, new[] { approved.Approved, approved.Blocked });
            Assert.Equal(1, register.GetAuthenticatedClientStatus(new SearchInput { key = "user" + tag, source = "ws" + tag }));
        }
    }
}
