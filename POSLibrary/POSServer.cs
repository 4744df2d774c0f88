/*
 * Hosts the point-of-sale WCF services and keeps client authorization up to date while they run.
 * The constructor checks the license and starts a one-minute timer. Each tick asks the shared
 * AuthorizedClientServiceRepository to block unauthorized clients once a configured timeout is
 * reached. StartServices first checks machine activation and the enableSecurity setting. It then
 * starts either a default set of IWCFService endpoints or a session-based set, and both sets end
 * with the customer service, which is built around that shared repository. DefineCustomEndPoints
 * turns the two custom net.tcp binding names into configured ServiceHost objects. StopServices
 * stops the session services by name and leaves the rest to the base class.
 */
using DataAccess.Repositories.Inventory;
using DataAccess.Repositories.List;
using DataAccess.Repositories.OfficeAccounting;
using DataAccess.Repositories.Order;
using DataAccess.Repositories.Token;
using IDataAccess.Models;
using IDataAccess.Models.AdapterType;
using POSLibrary.Repositories;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using System.Threading;
using System.Net.Security;
using System.ComponentModel;
using PrileTor.CRUDS.Indigo;
using PrileTor.CRUDS.Repository;
using DataAccess;
using IDataAccess;
using System.Security.Principal;

namespace POSLibrary
{
    /// <summary>
    /// LicenseManager.Validate in the constructor uses the provider named in this attribute, so any
    /// check done by PosLicenseProvider runs every time a POSServer is created.
    /// </summary>
    [LicenseProvider(typeof(Licensing.PosLicenseProvider))]
    public class POSServer : Server
    {
        /// <summary>
        /// Kept in a field so the periodic Logout callback has a live reference for the whole
        /// lifetime of the server object. A System.Threading.Timer held only by a local variable
        /// can be garbage collected, and its callbacks would then stop.
        /// </summary>
        private System.Threading.Timer timer;

        /// <summary>
        /// Set to the UTC time at construction. Later code that compares it with DateTime.UtcNow
        /// gets a timezone-independent difference.
        /// </summary>
        public DateTime ClientAuthorizationTime;
        public int ClientTimeoutMinutes;

        /// <summary>
        /// Shared between the timer callback and the customer service. It stays null until
        /// StartServices or StartDefaultServices creates it, and Logout does nothing while it is
        /// null. Each start replaces it with a new instance bound to this server.
        /// </summary>
        public AuthorizedClientServiceRepository AuthorizedClientServiceRepository;

        /// <summary>
        /// Construction order matters: the license is validated before any state is set, so a
        /// failed validation leaves no timer running.
        /// </summary>
        public POSServer()
        {
            #region License Validation
            // LicenseManager.Validate throws a LicenseException when the provider grants no valid
            // license, so an unlicensed environment cannot construct the server at all.
            LicenseManager.Validate(typeof(POSServer));
            #endregion

            // Records the start of the authorization window in UTC.
            ClientAuthorizationTime = DateTime.UtcNow;
            // The due time and the period are both one minute, so the first Logout runs one minute
            // after construction and then once a minute, on a thread-pool thread rather than the
            // caller's thread.
            timer = new Timer(new TimerCallback(Logout), null, new TimeSpan(0, 1, 0), new TimeSpan(0, 1, 0));
        }

        /// <summary>
        /// Timer callback whose state argument is unused. The check-then-call reads the shared
        /// field once per branch, so a repository swapped in by a later StartServices call is
        /// picked up on the next tick.
        /// </summary>
        private void Logout(Object e)
        {
            // Before services are started the repository does not exist yet, so the early ticks
            // are skipped rather than failing.
            if (AuthorizedClientServiceRepository != null)
            {
                // The setting is read again on every tick, so a changed config value can take
                // effect without rebuilding the timer. If ClientTimeoutMinutes is missing or not a
                // number, int.Parse throws inside the timer callback.
                int timeoutMinutes = int.Parse(ConfigurationManager.AppSettings["ClientTimeoutMinutes"]);
                // Zero or a negative value turns the blocking off; for example,
                // ClientTimeoutMinutes=0 makes every tick a no-op, while 15 passes 15 minutes to
                // the repository.
                if (timeoutMinutes > 0)
                {
                    // The named arguments make the call explicit: block is always true here, and
                    // minutes carries the configured timeout.
                    AuthorizedClientServiceRepository.BlockUnauthorized(block: true, minutes: timeoutMinutes);
                }
            }
        }

        /// <summary>
        /// Builds a ServiceHost only for the two custom binding names "net.tcp.buffered" and
        /// "net.tcp.streamed". Any other bindingType falls through both branches and returns null.
        /// Of the size and limit parameters, only maxMessageSize and enableSecurity affect the
        /// result, together with the address parts.
        /// </summary>
        protected override ServiceHost DefineCustomEndPoints(string bindingType, string ipAddress, string port, string relativeAddress, Type serviceInterface, Type serviceType, bool enableSecurity, int timeOutInMinutes, int maxBufferSize, int maxMessageSize, int maxRecords, int arrayLength, int nodeDepth)
        {
            // Stays null unless one of the two string comparisons matches; Equals is ordinal and
            // case-sensitive, so "NET.TCP.BUFFERED" does not match.
            ServiceHost host = null;
            // Buffered variant: whole messages are held in memory before dispatch.
            if (bindingType.Equals("net.tcp.buffered"))
            {
                // Removing the suffix gives the scheme GetAddress receives. For example,
                // "net.tcp.buffered" becomes "net.tcp", which is combined with ipAddress, port and
                // the security flag into the host's base address.
                host = new ServiceHost(serviceType, new Uri[] { new Uri(GetAddress(bindingType.Replace(".buffered", ""), ipAddress, port, enableSecurity)) });
                // The authorization policy is set on the host before any endpoint is added, so
                // every endpoint added below shares it.
                SetTCPAuthorizationPolicy(host);

                NetTcpBinding tcpBinding = null;
                // The security flag chooses between encrypted Windows-authenticated transport and
                // no security at all. There is no message-level option in between.
                if (enableSecurity)
                {
                    // The second constructor argument is reliableSessionEnabled, set to false
                    // here, so no WS-ReliableMessaging session is layered over the TCP connection.
                    tcpBinding = new NetTcpBinding(SecurityMode.Transport, false);
                    // Clients must authenticate with Windows credentials over the transport, so a
                    // secured endpoint only accepts callers the host's Windows environment can
                    // authenticate.
                    tcpBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;
                    // EncryptAndSign both encrypts and signs every message on the wire, which is
                    // the strongest transport protection level.
                    tcpBinding.Security.Transport.ProtectionLevel = ProtectionLevel.EncryptAndSign;
                }
                else
                {
                    // With SecurityMode.None the channel carries no authentication and no
                    // encryption.
                    tcpBinding = new NetTcpBinding(SecurityMode.None);
                }

                // Buffered transfer means MaxReceivedMessageSize below bounds the memory used per
                // incoming message.
                tcpBinding.TransferMode = TransferMode.Buffered;
                // Messages larger than this are rejected by the binding. When a caller passes
                // int.MaxValue, the limit is effectively removed.
                tcpBinding.MaxReceivedMessageSize = maxMessageSize;
                // Default of 180 seconds, or three minutes, used when the setting cannot be
                // parsed.
                int timeout = 180;
                try
                {
                    // A missing or non-numeric BindingTimeoutSeconds makes int.Parse throw before
                    // the assignment, so the empty catch leaves timeout at 180.
                    timeout = int.Parse(ConfigurationManager.AppSettings["BindingTimeoutSeconds"]);
                }
                catch { }
                // TimeSpan(0, 0, timeout) interprets the value as seconds; for example, 600 gives
                // ten minutes for each of the four binding timeouts.
                tcpBinding.OpenTimeout = new TimeSpan(0, 0, timeout);
                tcpBinding.CloseTimeout = new TimeSpan(0, 0, timeout);
                tcpBinding.ReceiveTimeout = new TimeSpan(0, 0, timeout);
                tcpBinding.SendTimeout = new TimeSpan(0, 0, timeout);

                // The host's own open and close timeouts use the same value as the binding, so
                // opening the host and opening a channel fail after the same delay.
                host.OpenTimeout = new TimeSpan(0, 0, timeout);
                host.CloseTimeout = new TimeSpan(0, 0, timeout);

                // The endpoint address is relativeAddress resolved against the base address built
                // above. serviceInterface is the contract clients bind to.
                host.AddServiceEndpoint(serviceInterface, tcpBinding, relativeAddress);

            }
            else if (bindingType.Equals("net.tcp.streamed"))
            {
                // Streamed variant: same address handling, with ".streamed" stripped so GetAddress
                // again receives "net.tcp".
                host = new ServiceHost(serviceType, new Uri[] { new Uri(GetAddress(bindingType.Replace(".streamed", ""), ipAddress, port, enableSecurity)) });
                // Same authorization policy as the buffered branch, applied before the endpoint
                // exists.
                SetTCPAuthorizationPolicy(host);

                NetTcpBinding tcpBinding = null;
                // Security choice identical to the buffered branch: Windows transport security
                // with encryption and signing, or none.
                if (enableSecurity)
                {
                    // Reliable sessions are again disabled through the false argument.
                    tcpBinding = new NetTcpBinding(SecurityMode.Transport, false);
                    tcpBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;
                    tcpBinding.Security.Transport.ProtectionLevel = ProtectionLevel.EncryptAndSign;
                }
                else
                {
                    // Unsecured streamed channel, with no authentication or encryption.
                    tcpBinding = new NetTcpBinding(SecurityMode.None);
                }

                // Streamed transfer delivers message bodies as a stream instead of buffering them
                // whole, which suits large payloads. MaxReceivedMessageSize still caps the total
                // bytes accepted.
                tcpBinding.TransferMode = TransferMode.Streamed;
                tcpBinding.MaxReceivedMessageSize = maxMessageSize;
                // Same 180-second default and the same fallback on a parse failure as the buffered
                // branch.
                int timeout = 180;
                try
                {
                    timeout = int.Parse(ConfigurationManager.AppSettings["BindingTimeoutSeconds"]);
                }
                catch { }
                // All four binding timeouts share one value. A long streamed transfer must
                // complete its send or receive within this many seconds.
                tcpBinding.OpenTimeout = new TimeSpan(0, 0, timeout);
                tcpBinding.CloseTimeout = new TimeSpan(0, 0, timeout);
                tcpBinding.ReceiveTimeout = new TimeSpan(0, 0, timeout);
                tcpBinding.SendTimeout = new TimeSpan(0, 0, timeout);

                // Host open and close timeouts mirror the binding's value here too.
                host.OpenTimeout = new TimeSpan(0, 0, timeout);
                host.CloseTimeout = new TimeSpan(0, 0, timeout);

                // Registers the streamed endpoint; the host is returned unopened.
                host.AddServiceEndpoint(serviceInterface, tcpBinding, relativeAddress);

            }
            // Null for any bindingType other than the two handled names.
            return host;
        }

        /// <summary>
        /// Starts the non-session service set, ending with the customer service built around a
        /// fresh AuthorizedClientServiceRepository. It is used when security is on, and as the
        /// fallback when the POS connection string is missing or empty.
        /// </summary>
        private void StartDefaultServices(bool enableSecurity)
        {
            // Both branches report the same message.
            if (enableSecurity)
            {
                ReportMessage(Strings.POSLibrary_POSServer_StartDefaultServices_System_configuration_not_detected_Default_configuration_is_loaded__);
            }
            else
            {
                ReportMessage(Strings.POSLibrary_POSServer_StartDefaultServices_System_configuration_not_detected_Default_configuration_is_loaded__);
            }

            // The connection string is looked up through the name held in
            // Strings.logEntities_connectionString. It is reported only when the entry exists and
            // is non-empty, and starting the services below does not depend on this check.
            if (ConfigurationManager.ConnectionStrings[Strings.logEntities_connectionString] != null && !string.IsNullOrEmpty(ConfigurationManager.ConnectionStrings[Strings.logEntities_connectionString].ConnectionString))
            {
                ReportMessage(Strings.POSLibrary_POSServer_StartDefaultServices__POSEntities_connection_detected__);
            }

            #region Master

            // Pattern shared by every call below: a registration name string, the IWCFService<T>
            // contract, the repository type that implements it, a null instance, and the binding
            // type and relative address from the PrileTor.ICRUDS settings. The port comes from a
            // per-service AppSettings key, and all services share the IPAddress setting.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_Manufacturer___PrileTor_CRUDS_Indigo_Service_Manufacturers, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.Manufacturer>), typeof(DataAccess.Repositories.List.ManufacturerRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.ManufacturerBindingType, ConfigurationManager.AppSettings["ManufacturerPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.ManufacturerRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // ExpenseType adapter service; its port key, ExpenseTypeAdapterPort, follows the same
            // per-service naming.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_ExpenseType___PrileTor_CRUDS_Indigo_Service_ExpenseTypeAdapters, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.AdapterType.ExpenseType>), typeof(DataAccess.Repositories.List.ExpenseTypeAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.ExpenseTypeAdapterBindingType, ConfigurationManager.AppSettings["ExpenseTypeAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.ExpenseTypeAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // Category list service on the CategoryPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_Category___PrileTor_CRUDS_Indigo_Service_Categorys, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.Category>), typeof(DataAccess.Repositories.List.CategoryRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.CategoryBindingType, ConfigurationManager.AppSettings["CategoryPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.CategoryRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // Unit list service on the UnitPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_Unit___PrileTor_CRUDS_Indigo_Service_Units, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.Unit>), typeof(DataAccess.Repositories.List.UnitRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.UnitBindingType, ConfigurationManager.AppSettings["UnitPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.UnitRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // Color model served by ColorRepository. The binding type and relative address come
            // from the Color settings, but the port is read from the UnitContainerPort key, so
            // that key must be set for this service to get a port.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_Color___PrileTor_CRUDS_Indigo_Service_UnitContainers, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.Color>), typeof(DataAccess.Repositories.List.ColorRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.ColorBindingType, ConfigurationManager.AppSettings["UnitContainerPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.ColorRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // Place adapter service on the PlaceAdapterPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_Place___PrileTor_CRUDS_Indigo_Service_PlaceAdapters, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.AdapterType.Place>), typeof(DataAccess.Repositories.List.PlaceAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.PlaceAdapterBindingType, ConfigurationManager.AppSettings["PlaceAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.PlaceAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // City list service on the CityPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_City___PrileTor_CRUDS_Indigo_Service_Cities, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.City>), typeof(DataAccess.Repositories.List.CityRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.CityBindingType, ConfigurationManager.AppSettings["CityPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.CityRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // ServiceType list service on the ServiceTypePort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_ServiceType___PrileTor_CRUDS_Indigo_Service_ServiceTypes, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.ServiceType>), typeof(DataAccess.Repositories.List.ServiceTypeRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.ServiceTypeBindingType, ConfigurationManager.AppSettings["ServiceTypePort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.ServiceTypeRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // CounterStation service on the CounterStationPort key; last of the master-data group.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_CounterStation___PrileTor_CRUDS_Indigo_Service_CounterStation, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.CounterStation>), typeof(DataAccess.Repositories.List.CounterStationRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.CounterStationBindingType, ConfigurationManager.AppSettings["CounterStationPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.CounterStationRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            #endregion

            #region Product

            // Inventory group: repositories from DataAccess.Repositories.Inventory, starting with
            // cash-on-delivery sales on the CODSalePort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_CODSale___PrileTor_CRUDS_Indigo_Service_CODSales, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.CODSale>), typeof(DataAccess.Repositories.Inventory.CODSaleRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.CODSaleBindingType, ConfigurationManager.AppSettings["CODSalePort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.CODSaleRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // Company adapter service on the CompanyAdapterPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_Company___PrileTor_CRUDS_Indigo_Service_CompanyAdapters, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.AdapterType.Company>), typeof(DataAccess.Repositories.Inventory.CompanyAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.CompanyAdapterBindingType, ConfigurationManager.AppSettings["CompanyAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.CompanyAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // Expense adapter service on the ExpenseAdapterPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_Expense___PrileTor_CRUDS_Indigo_Service_ExpenseAdapters, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.AdapterType.Expense>), typeof(DataAccess.Repositories.Inventory.ExpenseAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.ExpenseAdapterBindingType, ConfigurationManager.AppSettings["ExpenseAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.ExpenseAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // Product adapter service on the ProductAdapterPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_Product___PrileTor_CRUDS_Indigo_Service_ProductAdapters, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.AdapterType.Product>), typeof(DataAccess.Repositories.Inventory.ProductAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.ProductAdapterBindingType, ConfigurationManager.AppSettings["ProductAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.ProductAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // Stock batch service on the StockBatchPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_StockBatch___PrileTor_CRUDS_Indigo_Service_StockBatchs, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.StockBatch>), typeof(DataAccess.Repositories.Inventory.StockBatchRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.StockBatchBindingType, ConfigurationManager.AppSettings["StockBatchPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.StockBatchRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // SalesPayment model, served by SalesPaymentRepository on the SalesPaymentPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_SalesPayment___PrileTor_CRUDS_Indigo_Service_InvoicePayments, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.SalesPayment>), typeof(DataAccess.Repositories.Inventory.SalesPaymentRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SalesPaymentBindingType, ConfigurationManager.AppSettings["SalesPaymentPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SalesPaymentRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // StockPayment model on the StockPaymentPort key. Its registration name differs from
            // the StockPurchased adapter's name further down only in the model part.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_StockPayment___PrileTor_CRUDS_Indigo_Service_PurchasedStockPayments, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.StockPayment>), typeof(DataAccess.Repositories.Inventory.StockPaymentRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.StockPaymentBindingType, ConfigurationManager.AppSettings["StockPaymentPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.StockPaymentRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // StockPurchased entity service on the StockPurchasedPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_StockPurchased___PrileTor_CRUDS_Indigo_Service_PurchasedStocks, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.StockPurchased>), typeof(DataAccess.Repositories.Inventory.StockPurchasedRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.StockPurchasedBindingType, ConfigurationManager.AppSettings["StockPurchasedPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.StockPurchasedRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // Stock service on the StockPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_Stock___PrileTor_CRUDS_Indigo_Service_Stocks, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.Stock>), typeof(DataAccess.Repositories.Inventory.StockRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.StockBindingType, ConfigurationManager.AppSettings["StockPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.StockRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // StockSold entity service on the StockSoldPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_StockSold___PrileTor_CRUDS_Indigo_Service_SoldStocks, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.StockSold>), typeof(DataAccess.Repositories.Inventory.StockSoldRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.StockSoldBindingType, ConfigurationManager.AppSettings["StockSoldPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.StockSoldRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // Stock transaction adapter service on the StockTransactionAdapterPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_StockTransaction___PrileTor_CRUDS_Indigo_Service_StockTransactionAdapters, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.AdapterType.StockTransaction>), typeof(DataAccess.Repositories.Inventory.StockTransactionAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.StockTransactionAdapterBindingType, ConfigurationManager.AppSettings["StockTransactionAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.StockTransactionAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // Sales transaction adapter service on the SalesTransactionAdapterPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_SalesTransaction___PrileTor_CRUDS_Indigo_Service_SalesTransactionAdapters, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.AdapterType.SalesTransaction>), typeof(DataAccess.Repositories.Inventory.SalesTransactionAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SalesTransactionAdapterBindingType, ConfigurationManager.AppSettings["SalesTransactionAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SalesTransactionAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // Adapter-type StockPurchased model served by StockPurchasedAdapterRepository on the
            // StockPurchasedAdapterPort key. This is a separate contract from the entity
            // StockPurchased service above.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_StockPurchased___PrileTor_CRUDS_Indigo_Service_PurchasedStockPayments, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.AdapterType.StockPurchased>), typeof(DataAccess.Repositories.Inventory.StockPurchasedAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.StockPurchasedAdapterBindingType, ConfigurationManager.AppSettings["StockPurchasedAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.StockPurchasedAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // Adapter-type StockSold model on the StockSoldAdapterPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_StockSold___PrileTor_CRUDS_Indigo_Service_SoldStockAdapters, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.AdapterType.StockSold>), typeof(DataAccess.Repositories.Inventory.StockSoldAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.StockSoldAdapterBindingType, ConfigurationManager.AppSettings["StockSoldAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.StockSoldAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // The SummaryReportItem adapter contract is implemented by ReportRepository rather
            // than by a class named after the model.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_SummaryReportItem___PrileTor_CRUDS_Indigo_Service_SummaryReportItemAdapters, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.AdapterType.SummaryReportItem>), typeof(DataAccess.Repositories.Inventory.ReportRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SummaryReportItemBindingType, ConfigurationManager.AppSettings["SummaryReportItemPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SummaryReportItemRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // Token group: StationTokenRepository from DataAccess.Repositories.Token, on the
            // StationTokenPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_StationToken___PrileTor_CRUDS_Indigo_Service_StationTokens, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.StationToken>), typeof(DataAccess.Repositories.Token.StationTokenRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.StationTokenBindingType, ConfigurationManager.AppSettings["StationTokenPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.StationTokenRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // Order group begins; the repositories come from DataAccess.Repositories.Order, here
            // the order adapter on the OrderAdapterPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_Order___PrileTor_CRUDS_Indigo_Service_OrderAdapters, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.AdapterType.Order>), typeof(DataAccess.Repositories.Order.OrderAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.OrderAdapterBindingType, ConfigurationManager.AppSettings["OrderAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.OrderAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // OrderItem service on the OrderItemPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_OrderItem___PrileTor_CRUDS_Indigo_Service_BorrowedItems, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.OrderItem>), typeof(DataAccess.Repositories.Order.OrderItemRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.OrderItemBindingType, ConfigurationManager.AppSettings["OrderItemPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.OrderItemRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // OrderType service on the OrderTypePort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_OrderType___PrileTor_CRUDS_Indigo_Service_OrderTypeAdapters, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.OrderType>), typeof(DataAccess.Repositories.Order.OrderTypeRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.OrderTypeBindingType, ConfigurationManager.AppSettings["OrderTypePort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.OrderTypeRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            // OrderStatusType service on the OrderStatusTypePort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_OrderStatusType___PrileTor_CRUDS_Indigo_Service_TransactionTypeAdapters, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.OrderStatusType>), typeof(DataAccess.Repositories.Order.OrderStatusTypeRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.OrderStatusTypeBindingType, ConfigurationManager.AppSettings["OrderStatusTypePort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.OrderStatusTypeRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            #endregion

            #region Report

            // The statistics contract is typed on SearchInput instead of a data model, and is
            // implemented by DataExportRepository on the StatisticsPort key.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_PrileTor_ICRUDS_SearchInput___PrileTor_CRUDS_Indigo_Service_Statistics, typeof(PrileTor.ICRUDS.IWCFService<PrileTor.ICRUDS.SearchInput>), typeof(DataAccess.Repositories.OfficeAccounting.DataExportRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.StatisticsBindingType, ConfigurationManager.AppSettings["StatisticsPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.StatisticsRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            #endregion

            #region Customer

            // A new repository is created, holding this server, before the customer service
            // starts. From then on each timer tick calls BlockUnauthorized on this instance.
            AuthorizedClientServiceRepository = new AuthorizedClientServiceRepository(posServer: this);
            // Unlike every other call, this one passes the prebuilt repository instance instead of
            // null, so the object handed to StartService is the same one Logout uses. Binding type
            // and relative address are read from AppSettings rather than from PrileTor settings.
            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AuthorizedClient___PrileTor_CRUDS_Indigo_Service_Customers, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.AuthorizedClient>), typeof(AuthorizedClientServiceRepository), AuthorizedClientServiceRepository, ConfigurationManager.AppSettings["CustomerBindingType"], ConfigurationManager.AppSettings["CustomerPort"], ConfigurationManager.AppSettings["IPAddress"], ConfigurationManager.AppSettings["CustomerRelativeAddress"], 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

            #endregion


        }

        /// <summary>
        /// Chooses which service set to start. An unactivated machine starts nothing and only
        /// reports its machine code. With security on, the default set starts. With security off,
        /// the session set starts when the POS connection string is present and non-empty, and
        /// otherwise the default set starts.
        /// </summary>
        public override void StartServices()
        {
            // Every service start in this method sits behind this activation check.
            if (ActivationState.IsUserMachineAuthorized())
            {
                // bool.Parse accepts only "True" or "False", in any letter case. A missing or
                // malformed enableSecurity setting throws here before any service starts.
                bool enableSecurity = bool.Parse(ConfigurationManager.AppSettings["enableSecurity"]);
                if (enableSecurity)
                {
                    // A secured configuration always gets the default, non-session services.
                    StartDefaultServices(enableSecurity);
                }
                else
                {
                    // The entry must exist before its ConnectionString can be read; both checks
                    // are needed to reach the session set.
                    if (ConfigurationManager.ConnectionStrings["DataAccess.Properties.Settings.POSConnectionString"] != null)
                    {
                        if (!string.IsNullOrEmpty(ConfigurationManager.ConnectionStrings["DataAccess.Properties.Settings.POSConnectionString"].ConnectionString))
                        {
                            // Reports the detected POS connection before the session services
                            // start.
                            ReportMessage(Strings.POSLibrary_POSServer_StartDefaultServices__POSEntities_connection_detected__);

                            #region LocalUserDependent


                            // Announces that the custom, session-based configuration is in use.
                            ReportMessage(Strings.POSLibrary_POSServer_StartDefaultServices_System_configuration_detected__Custom_configuration_is_loaded__);

                            #endregion

                            #region Master

                            // Session variants use the IWCFSessionService<T> contract, Session*
                            // repositories and Session*-prefixed settings and port keys.
                            // enableSecurity is always false on this path, since the secured case
                            // never reaches this branch. Each name here must match a StopService
                            // call in StopServices for the service to be stopped there.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_Manufacturer___PrileTor_CRUDS_Indigo_Service_SessionManufacturers, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.Manufacturer>), typeof(DataAccess.Repositories.List.SessionManufacturerRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionManufacturerBindingType, ConfigurationManager.AppSettings["SessionManufacturerPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionManufacturerRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session ExpenseType adapters on the SessionExpenseTypeAdapterPort
                            // key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_ExpenseType___PrileTor_CRUDS_Indigo_Service_SessionExpenseTypeAdapters, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.AdapterType.ExpenseType>), typeof(DataAccess.Repositories.List.SessionExpenseTypeAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionExpenseTypeAdapterBindingType, ConfigurationManager.AppSettings["SessionExpenseTypeAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionExpenseTypeAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session categories on the SessionCategoryPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_Category___PrileTor_CRUDS_Indigo_Service_SessionCategorys, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.Category>), typeof(DataAccess.Repositories.List.SessionCategoryRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionCategoryBindingType, ConfigurationManager.AppSettings["SessionCategoryPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionCategoryRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session units on the SessionUnitPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_Unit___PrileTor_CRUDS_Indigo_Service_SessionUnits, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.Unit>), typeof(DataAccess.Repositories.List.SessionUnitRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionUnitBindingType, ConfigurationManager.AppSettings["SessionUnitPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionUnitRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Color model served by SessionColorRepository. Here the binding type,
                            // relative address and port all come from SessionUnitContainer-named
                            // keys.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_Color___PrileTor_CRUDS_Indigo_Service_SessionUnitContainers, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.Color>), typeof(DataAccess.Repositories.List.SessionColorRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionUnitContainerBindingType, ConfigurationManager.AppSettings["SessionUnitContainerPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionUnitContainerRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session place adapters on the SessionPlaceAdapterPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_Place___PrileTor_CRUDS_Indigo_Service_SessionPlaceAdapters, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.AdapterType.Place>), typeof(DataAccess.Repositories.List.SessionPlaceAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionPlaceAdapterBindingType, ConfigurationManager.AppSettings["SessionPlaceAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionPlaceAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session cities on the SessionCityPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_City___PrileTor_CRUDS_Indigo_Service_SessionCities, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.City>), typeof(DataAccess.Repositories.List.SessionCityRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionCityBindingType, ConfigurationManager.AppSettings["SessionCityPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionCityRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session service types on the SessionServiceTypePort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_ServiceType___PrileTor_CRUDS_Indigo_Service_SessionServiceTypes, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.ServiceType>), typeof(DataAccess.Repositories.List.SessionServiceTypeRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionServiceTypeBindingType, ConfigurationManager.AppSettings["SessionServiceTypePort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionServiceTypeRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session counter stations on the SessionCounterStationPort key; last
                            // of the session master group.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_CounterStation___PrileTor_CRUDS_Indigo_Service_SessionCounterStation, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.CounterStation>), typeof(DataAccess.Repositories.List.SessionCounterStationRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionCounterStationBindingType, ConfigurationManager.AppSettings["SessionCounterStationPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionCounterStationRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            #endregion

                            #region Product

                            // Session inventory group begins with cash-on-delivery sales on the
                            // SessionCODSalePort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_CODSale___PrileTor_CRUDS_Indigo_Service_SessionCODSales, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.CODSale>), typeof(DataAccess.Repositories.Inventory.SessionCODSaleRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionCODSaleBindingType, ConfigurationManager.AppSettings["SessionCODSalePort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionCODSaleRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session company adapters on the SessionCompanyAdapterPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_Company___PrileTor_CRUDS_Indigo_Service_SessionCompanyAdapters, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.AdapterType.Company>), typeof(DataAccess.Repositories.Inventory.SessionCompanyAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionCompanyAdapterBindingType, ConfigurationManager.AppSettings["SessionCompanyAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionCompanyAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session expense adapters on the SessionExpenseAdapterPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_Expense___PrileTor_CRUDS_Indigo_Service_SessionExpenseAdapters, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.AdapterType.Expense>), typeof(DataAccess.Repositories.Inventory.SessionExpenseAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionExpenseAdapterBindingType, ConfigurationManager.AppSettings["SessionExpenseAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionExpenseAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session product adapters on the SessionProductAdapterPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_Product___PrileTor_CRUDS_Indigo_Service_SessionProductAdapters, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.AdapterType.Product>), typeof(DataAccess.Repositories.Inventory.SessionProductAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionProductAdapterBindingType, ConfigurationManager.AppSettings["SessionProductAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionProductAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session stock batches on the SessionStockBatchPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_StockBatch___PrileTor_CRUDS_Indigo_Service_SessionStockBatchs, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.StockBatch>), typeof(DataAccess.Repositories.Inventory.SessionStockBatchRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionStockBatchBindingType, ConfigurationManager.AppSettings["SessionStockBatchPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionStockBatchRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session sales payments, served by SessionSalesPaymentRepository on
                            // the SessionSalesPaymentPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_SalesPayment___PrileTor_CRUDS_Indigo_Service_SessionInvoicePayments, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.SalesPayment>), typeof(DataAccess.Repositories.Inventory.SessionSalesPaymentRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionSalesPaymentBindingType, ConfigurationManager.AppSettings["SessionSalesPaymentPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionSalesPaymentRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session stock payments on the SessionStockPaymentPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_StockPayment___PrileTor_CRUDS_Indigo_Service_SessionPurchasedStockPayments, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.StockPayment>), typeof(DataAccess.Repositories.Inventory.SessionStockPaymentRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionStockPaymentBindingType, ConfigurationManager.AppSettings["SessionStockPaymentPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionStockPaymentRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session purchased-stock entities on the SessionStockPurchasedPort
                            // key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_StockPurchased___PrileTor_CRUDS_Indigo_Service_SessionPurchasedStocks, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.StockPurchased>), typeof(DataAccess.Repositories.Inventory.SessionStockPurchasedRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionStockPurchasedBindingType, ConfigurationManager.AppSettings["SessionStockPurchasedPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionStockPurchasedRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session stock on the SessionStockPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_Stock___PrileTor_CRUDS_Indigo_Service_SessionStocks, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.Stock>), typeof(DataAccess.Repositories.Inventory.SessionStockRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionStockBindingType, ConfigurationManager.AppSettings["SessionStockPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionStockRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session sold-stock entities on the SessionStockSoldPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_StockSold___PrileTor_CRUDS_Indigo_Service_SessionSoldStocks, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.StockSold>), typeof(DataAccess.Repositories.Inventory.SessionStockSoldRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionStockSoldBindingType, ConfigurationManager.AppSettings["SessionStockSoldPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionStockSoldRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session stock transaction adapters on the
                            // SessionStockTransactionAdapterPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_StockTransaction___PrileTor_CRUDS_Indigo_Service_SessionStockTransactionAdapters, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.AdapterType.StockTransaction>), typeof(DataAccess.Repositories.Inventory.SessionStockTransactionAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionStockTransactionAdapterBindingType, ConfigurationManager.AppSettings["SessionStockTransactionAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionStockTransactionAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session sales transaction adapters on the
                            // SessionSalesTransactionAdapterPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_SalesTransaction___PrileTor_CRUDS_Indigo_Service_SessionSalesTransactionAdapters, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.AdapterType.SalesTransaction>), typeof(DataAccess.Repositories.Inventory.SessionSalesTransactionAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionSalesTransactionAdapterBindingType, ConfigurationManager.AppSettings["SessionSalesTransactionAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionSalesTransactionAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // The adapter-type StockPurchased session service is registered under
                            // the SessionPurchasedStockPayments name. StopServices stops it
                            // through that same string.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_StockPurchased___PrileTor_CRUDS_Indigo_Service_SessionPurchasedStockPayments, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.AdapterType.StockPurchased>), typeof(DataAccess.Repositories.Inventory.SessionStockPurchasedAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionStockPurchasedAdapterBindingType, ConfigurationManager.AppSettings["SessionStockPurchasedAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionStockPurchasedAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session sold-stock adapters on the SessionStockSoldAdapterPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_StockSold___PrileTor_CRUDS_Indigo_Service_SessionSoldStockAdapters, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.AdapterType.StockSold>), typeof(DataAccess.Repositories.Inventory.SessionStockSoldAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionStockSoldAdapterBindingType, ConfigurationManager.AppSettings["SessionStockSoldAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionStockSoldAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session summary report items, implemented by
                            // SessionReportRepository.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_SummaryReportItem___PrileTor_CRUDS_Indigo_Service_SessionSummaryReportItemAdapters, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.AdapterType.SummaryReportItem>), typeof(DataAccess.Repositories.Inventory.SessionReportRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionSummaryReportItemBindingType, ConfigurationManager.AppSettings["SessionSummaryReportItemPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionSummaryReportItemRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session station tokens, from the Token repositories.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_StationToken___PrileTor_CRUDS_Indigo_Service_SessionStationTokens, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.StationToken>), typeof(DataAccess.Repositories.Token.SessionStationTokenRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionStationTokenBindingType, ConfigurationManager.AppSettings["SessionStationTokenPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionStationTokenRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session order adapters on the SessionOrderAdapterPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_Order___PrileTor_CRUDS_Indigo_Service_SessionOrderAdapters, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.AdapterType.Order>), typeof(DataAccess.Repositories.Order.SessionOrderAdapterRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionOrderAdapterBindingType, ConfigurationManager.AppSettings["SessionOrderAdapterPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionOrderAdapterRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session order items on the SessionOrderItemPort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_OrderItem___PrileTor_CRUDS_Indigo_Service_SessionBorrowedItems, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.OrderItem>), typeof(DataAccess.Repositories.Order.SessionOrderItemRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionOrderItemBindingType, ConfigurationManager.AppSettings["SessionOrderItemPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionOrderItemRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session order types on the SessionOrderTypePort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_OrderType___PrileTor_CRUDS_Indigo_Service_SessionOrderTypeAdapters, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.OrderType>), typeof(DataAccess.Repositories.Order.SessionOrderTypeRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionOrderTypeBindingType, ConfigurationManager.AppSettings["SessionOrderTypePort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionOrderTypeRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            // Session order status types on the SessionOrderStatusTypePort key.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_OrderStatusType___PrileTor_CRUDS_Indigo_Service_SessionTransactionTypeAdapters, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<IDataAccess.Models.OrderStatusType>), typeof(DataAccess.Repositories.Order.SessionOrderStatusTypeRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionOrderStatusTypeBindingType, ConfigurationManager.AppSettings["SessionOrderStatusTypePort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionOrderStatusTypeRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            #endregion                            

                            #region Report

                            // Session statistics, typed on SearchInput and implemented by
                            // SessionDataExportRepository.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_PrileTor_ICRUDS_SearchInput___PrileTor_CRUDS_Indigo_Service_SessionStatistics, typeof(PrileTor.ICRUDS.Extension.IWCFSessionService<PrileTor.ICRUDS.SearchInput>), typeof(DataAccess.Repositories.OfficeAccounting.SessionDataExportRepository), null, PrileTor.ICRUDS.Properties.Settings.Default.SessionStatisticsBindingType, ConfigurationManager.AppSettings["SessionStatisticsPort"], ConfigurationManager.AppSettings["IPAddress"], PrileTor.ICRUDS.Properties.Settings.Default.SessionStatisticsRelativeAddress, 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            #endregion                                                        

                            #region Customer

                            // Same role as in the default path: the repository is rebuilt with
                            // this server and becomes the instance the timer's Logout works on.
                            AuthorizedClientServiceRepository = new AuthorizedClientServiceRepository(this);
                            // The customer service is not session-based. It uses the same
                            // IWCFService contract, name and AppSettings keys as the default path,
                            // and receives the shared repository instance.
                            StartService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AuthorizedClient___PrileTor_CRUDS_Indigo_Service_Customers, typeof(PrileTor.ICRUDS.IWCFService<IDataAccess.Models.AuthorizedClient>), typeof(AuthorizedClientServiceRepository), AuthorizedClientServiceRepository, ConfigurationManager.AppSettings["CustomerBindingType"], ConfigurationManager.AppSettings["CustomerPort"], ConfigurationManager.AppSettings["IPAddress"], ConfigurationManager.AppSettings["CustomerRelativeAddress"], 1, enableSecurity, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);

                            #endregion

                        }
                        else
                        {
                            // Connection entry present but empty: falls back to the default
                            // services.
                            StartDefaultServices(enableSecurity);
                        }
                    }
                    else
                    {
                        // No connection entry at all: falls back to the default services.
                        StartDefaultServices(enableSecurity);
                    }
                }
            }
            else
            {
                // An unactivated machine reports its machine code, formatted into two message
                // templates, and starts no services.
                ReportMessage(string.Format(Strings.POSLibrary_POSServer_StartServices__0__, ActivationState.MachineCode()));
                ReportMessage(string.Format(Strings.BackupRestore_BackupRestoreServer_StartServices__0__, ActivationState.MachineCode()));
            }
        }

        /// <summary>
        /// Stops services only on an activated machine, mirroring the check in StartServices. The
        /// named stops cover the session services and the customer service, and the final base call
        /// handles the rest.
        /// </summary>
        public override void StopServices()
        {
            // On an unactivated machine StartServices started nothing, so nothing is stopped here
            // either, including through the base class.
            if (ActivationState.IsUserMachineAuthorized())
            {
                #region SessionDependent

                // Each name must match the string used when the session service was started; the
                // order of these calls follows the start order.
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_Manufacturer___PrileTor_CRUDS_Indigo_Service_SessionManufacturers);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_ExpenseType___PrileTor_CRUDS_Indigo_Service_SessionExpenseTypeAdapters);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_Category___PrileTor_CRUDS_Indigo_Service_SessionCategorys);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_Unit___PrileTor_CRUDS_Indigo_Service_SessionUnits);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_Color___PrileTor_CRUDS_Indigo_Service_SessionUnitContainers);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_Place___PrileTor_CRUDS_Indigo_Service_SessionPlaceAdapters);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_City___PrileTor_CRUDS_Indigo_Service_SessionCities);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_ServiceType___PrileTor_CRUDS_Indigo_Service_SessionServiceTypes);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_CounterStation___PrileTor_CRUDS_Indigo_Service_SessionCounterStation);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_CODSale___PrileTor_CRUDS_Indigo_Service_SessionCODSales);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_Company___PrileTor_CRUDS_Indigo_Service_SessionCompanyAdapters);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_Expense___PrileTor_CRUDS_Indigo_Service_SessionExpenseAdapters);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_Product___PrileTor_CRUDS_Indigo_Service_SessionProductAdapters);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_StockBatch___PrileTor_CRUDS_Indigo_Service_SessionStockBatchs);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_SalesPayment___PrileTor_CRUDS_Indigo_Service_SessionInvoicePayments);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_StockPayment___PrileTor_CRUDS_Indigo_Service_SessionPurchasedStockPayments);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_StockPurchased___PrileTor_CRUDS_Indigo_Service_SessionPurchasedStocks);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_Stock___PrileTor_CRUDS_Indigo_Service_SessionStocks);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_StockSold___PrileTor_CRUDS_Indigo_Service_SessionSoldStocks);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_StockTransaction___PrileTor_CRUDS_Indigo_Service_SessionStockTransactionAdapters);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_SalesTransaction___PrileTor_CRUDS_Indigo_Service_SessionSalesTransactionAdapters);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_StockPurchased___PrileTor_CRUDS_Indigo_Service_SessionPurchasedStockPayments);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_StockSold___PrileTor_CRUDS_Indigo_Service_SessionSoldStockAdapters);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_SummaryReportItem___PrileTor_CRUDS_Indigo_Service_SessionSummaryReportItemAdapters);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_StationToken___PrileTor_CRUDS_Indigo_Service_SessionStationTokens);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AdapterType_Order___PrileTor_CRUDS_Indigo_Service_SessionOrderAdapters);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_OrderItem___PrileTor_CRUDS_Indigo_Service_SessionBorrowedItems);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_OrderType___PrileTor_CRUDS_Indigo_Service_SessionOrderTypeAdapters);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_OrderStatusType___PrileTor_CRUDS_Indigo_Service_SessionTransactionTypeAdapters);
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_PrileTor_ICRUDS_SearchInput___PrileTor_CRUDS_Indigo_Service_SessionStatistics);
                // The customer service has the same name in both start paths, so this single stop
                // covers it whichever set was started.
                StopService(Strings.PrileTor_ICRUDS_IWCFService_1_DataAccess_Models_AuthorizedClient___PrileTor_CRUDS_Indigo_Service_Customers);
                #endregion

                // The default services, and any other service still running.
                base.StopServices();
            }
        }

        /// <summary>
        /// Builds a new POSEntities context and repository on each call, then lists clients that
        /// match the keyword and whose BlackList field equals the value held in Strings._1.
        /// </summary>
        public List<AuthorizedClient> GetUnAuthorizedClients(string keyword)
        {
            // The search input combines the free-text keyword with one field filter. The result is
            // whatever List returns for that input.
            return new AuthorizedClientRepository(new POSEntities(), "", false).List(new PrileTor.ICRUDS.SearchInput { keyword = keyword, options = new List<PrileTor.ICRUDS.SearchField> { new PrileTor.ICRUDS.SearchField { field = Strings.BlackList, value = Strings._1 } } });
        }

        /// <summary>
        /// Same query as GetUnAuthorizedClients except the BlackList filter uses the value held in
        /// Strings._0, which selects the opposite group of clients.
        /// </summary>
        public List<AuthorizedClient> GetAuthorizedClients(string keyword)
        {
            // A fresh context per call means the two lookups share no tracked entities or cached
            // results.
            return new AuthorizedClientRepository(new POSEntities(), "", false).List(new PrileTor.ICRUDS.SearchInput { keyword = keyword, options = new List<PrileTor.ICRUDS.SearchField> { new PrileTor.ICRUDS.SearchField { field = Strings.BlackList, value = Strings._0 } } });
        }
    }
}
