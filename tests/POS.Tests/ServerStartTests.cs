using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Serialization;
using System.ServiceModel;
using DataAccess.Repositories.List;
using IDataAccess.Models;
using POSLibrary;
using POSLibrary.Repositories;
using PrileTor.CRUDS.Indigo;
using PrileTor.ICRUDS;
using Xunit;

namespace POS.Tests
{
    /// <summary>
    /// The server's start modes behind the licence: the default services and their stop, and user
    /// data security on the session repositories.
    /// </summary>
    [Collection("Database")]
    public class ServerStartTests
    {
        /// <summary>
        /// The port settings the default start mode reads, one per service.
        /// </summary>
        private static readonly string[] DefaultPorts =
        {
            "ManufacturerPort", "ExpenseTypeAdapterPort", "CategoryPort", "UnitPort", "UnitContainerPort", "PlaceAdapterPort", "CityPort",
            "ServiceTypePort", "CounterStationPort", "CODSalePort", "CompanyAdapterPort", "ExpenseAdapterPort", "ProductAdapterPort",
            "StockBatchPort", "SalesPaymentPort", "StockPaymentPort", "StockPurchasedPort", "StockPort", "StockSoldPort",
            "StockTransactionAdapterPort", "SalesTransactionAdapterPort", "StockPurchasedAdapterPort", "StockSoldAdapterPort",
            "SummaryReportItemPort", "StationTokenPort", "OrderAdapterPort", "OrderItemPort", "OrderTypePort", "OrderStatusTypePort",
            "StatisticsPort", "CustomerPort"
        };

        private static bool Accepts(string portSetting)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect("127.0.0.1", int.Parse(ConfigurationManager.AppSettings[portSetting]));
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private static WCFServiceClient<T> Client<T>(string portSetting, string relativeAddress) where T : class
        {
            var address = new EndpointAddress(string.Format("net.tcp://127.0.0.1:{0}/{1}", ConfigurationManager.AppSettings[portSetting], relativeAddress));
            return new WCFServiceClient<T>(new ChannelFactory<IWCFService<T>>(new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue }, address));
        }

        /// <summary>
        /// Calls Server.StopServices, the base's stop of every started service; POSServer's override
        /// stops only the session services and Customers, and only on a licensed machine.
        /// </summary>
        private static void StopAllServices(Server server)
        {
            var stop = new DynamicMethod("StopAllServices", null, new[] { typeof(Server) }, typeof(ServerStartTests).Module, true);
            ILGenerator il = stop.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(Server).GetMethod("StopServices"));
            il.Emit(OpCodes.Ret);
            ((Action<Server>)stop.CreateDelegate(typeof(Action<Server>)))(server);
        }

        /// <summary>
        /// Default start mode: every default service opens on its configured port, the Category
        /// and Customers services answer over net.tcp, and stopping the services closes them all.
        /// </summary>
        [Fact]
        public void DefaultServicesOpenAnswerAndStop()
        {
            var server = (POSServer)FormatterServices.GetUninitializedObject(typeof(POSServer));
            // The base Server's own constructor sets up its host table; POSServer's licensed one
            // does not run.
            typeof(Server).GetConstructor(Type.EmptyTypes).Invoke(server, null);
            var messages = new List<string>();
            server.OnMessageReporting += m => messages.Add(m);

            try
            {
                typeof(POSServer).GetMethod("StartDefaultServices", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(server, new object[] { false });

                Assert.Empty(messages.Where(m => m.Contains(" failed to start: ")));
                Assert.Equal(DefaultPorts.Length, messages.Count(m => m.Contains(" started at net.tcp://")));
                Assert.Empty(DefaultPorts.Where(p => !Accepts(p)));
                Assert.NotNull(Client<Category>("CategoryPort", "Category").List(new SearchInput { keyword = "" }));
                Assert.Equal("7.5:0", Client<AuthorizedClient>("CustomerPort", "Customers").Method("GetConfiguredTaxRates"));
                Assert.NotNull(server.AuthorizedClientServiceRepository);
            }
            finally
            {
                StopAllServices(server);
            }

            Assert.Equal(DefaultPorts.Length, messages.Count(m => m.EndsWith(" stopped")));
            Assert.Empty(DefaultPorts.Where(Accepts));
        }

        /// <summary>
        /// User data security: with DataSecurity configured a session repository serves nothing
        /// until Authenticate names a client whose user data security (Override) is on, with its
        /// password.
        /// </summary>
        [Fact]
        public void SessionRepositoryServesOnlyAfterAuthenticate()
        {
            Assert.Equal("null,0,0,0,null,1,list,0,1", ConsoleRun.InDataSecurityDomain(typeof(ServerStartTests), nameof(AuthenticateThenList)));
        }

        /// <summary>
        /// Lists categories before and after authenticating an unknown user, a client without
        /// user data security and one with it, without and with its password, then authenticates
        /// an adapter session the same way; called inside the DataSecurity domain.
        /// </summary>
        public static string AuthenticateThenList()
        {
            var register = new AuthorizedClientServiceRepository((POSServer)FormatterServices.GetUninitializedObject(typeof(POSServer)));
            string tag = Guid.NewGuid().ToString("N");
            register.AuthorizeClient(new AuthorizedClient { Username = "plain" + tag, Workstation = "ws" + tag }, false);
            AuthorizedClient secured = register.AuthorizeClient(new AuthorizedClient { Username = "secure" + tag, Workstation = "ws" + tag }, false);
            register.SetPassword(secured.ClientID, "pw" + tag);

            var repository = new SessionCategoryRepository();
            Func<string> list = () => repository.List(new SearchInput { keyword = "" }) == null ? "null" : "list";
            var results = new List<string> { list() };
            results.Add(repository.MethodSearchObject(new SearchInput { key = "nobody" + tag }, "Authenticate").ToString());
            results.Add(repository.MethodSearchObject(new SearchInput { key = "plain" + tag }, "Authenticate").ToString());
            results.Add(repository.MethodSearchObject(new SearchInput { key = "SECURE" + tag }, "Authenticate").ToString());
            results.Add(list());
            results.Add(repository.MethodSearchObject(new SearchInput { key = "SECURE" + tag, keyword = "pw" + tag }, "Authenticate").ToString());
            results.Add(list());
            var adapter = new SessionPlaceAdapterRepository();
            results.Add(adapter.MethodSearchObject(new SearchInput { key = "secure" + tag }, "Authenticate").ToString());
            results.Add(adapter.MethodSearchObject(new SearchInput { key = "secure" + tag, keyword = "pw" + tag }, "Authenticate").ToString());
            return string.Join(",", results);
        }
    }
}
