/*
 * Builds the client side of a net.tcp WCF connection. It takes an endpoint address from app
 * settings and creates one NetTcpBinding on first use, then shares it. Channel factories for the
 * synchronous and asynchronous contracts over T reuse that binding. GetServiceAddress produces a
 * string in the form the factory methods pass to EndpointAddress. Both factories raise the
 * serializer's object-graph limit on their operations before returning.
 */
namespace DataAccess
{
    using System.ServiceModel;
    using PrileTor.ICRUDS;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.Net.Security;
    using System.Configuration;

    /// <summary>
    /// ChannelsAndBindings class.
    /// </summary>
    public class ChannelsAndBindings<T> where T : class
    {
        /// <summary>
        /// Cached binding. As a static field of a generic class there is one per closed type, so
        /// ChannelsAndBindings&lt;A&gt; and ChannelsAndBindings&lt;B&gt; each build their own.
        /// Whichever call builds it first fixes its settings, and later changes to EnableSecurity
        /// are not picked up.
        /// </summary>
        private static NetTcpBinding m_TcpBinding = null;

        /// <summary>
        /// Gets the service address.
        /// </summary>
        public static string GetServiceAddress(string serviceUri)
        {
            return string.Format("net.tcp://{0}:{1}/{2}", ConfigurationManager.AppSettings["ExportIPAddress"],
                ConfigurationManager.AppSettings["ExportTCPPort"], serviceUri);
        }

        /// <summary>
        /// Gets the TCP binding.
        /// </summary>
        public static NetTcpBinding GetTCPBinding()
        {
            // Created lazily on the first call; every later call returns the same instance.
            if (m_TcpBinding == null)
            {
                // EnableSecurity must be present and read true or false in any letter case, or
                // bool.Parse throws. True selects transport security with Windows credentials and
                // encrypted, signed messages. The false argument in both branches turns reliable
                // sessions off.
                if(bool.Parse(ConfigurationManager.AppSettings["EnableSecurity"]))
                {
                    m_TcpBinding = new NetTcpBinding(SecurityMode.Transport, false);
                    m_TcpBinding.Security.Transport.ClientCredentialType =
                        TcpClientCredentialType.Windows;
                    m_TcpBinding.Security.Transport.ProtectionLevel =
                        ProtectionLevel.EncryptAndSign;

                }
                else
                {
                    m_TcpBinding = new NetTcpBinding(SecurityMode.None, false);
                }

                // Both modes lift the received-message size cap to int.MaxValue and stream message
                // bodies instead of buffering them, so large payloads are not rejected for size.
                m_TcpBinding.MaxReceivedMessageSize = int.MaxValue;
                m_TcpBinding.TransferMode = TransferMode.Streamed;
            }
            return m_TcpBinding;
        }

        /// <summary>
        /// Gets the TCP channel asynchronous factory.
        /// </summary>
        public static ChannelFactory<IWCFServiceAsync<T>> GetTCPChannelAsyncFactory(string address)
        {
            // The factory is configured here but no channel is created; the caller opens and
            // closes it.
            var channelFactory = new ChannelFactory<IWCFServiceAsync<T>>(GetTCPBinding(),
                new EndpointAddress(address));


            // Each operation that carries a DataContractSerializerOperationBehavior gets
            // MaxItemsInObjectGraph raised to int.MaxValue so large object graphs deserialize.
            // Operations without that behavior are left as they are.
            foreach (OperationDescription op in channelFactory.Endpoint.Contract.Operations)
            {
                var dataContractBehavior =
                    op.Behaviors.Find<DataContractSerializerOperationBehavior>();

                if (dataContractBehavior != null)
                {
                    dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                }
            }

            return channelFactory;
        }

        /// <summary>
        /// Gets the TCP channel factory.
        /// </summary>
        public static ChannelFactory<IWCFService<T>> GetTCPChannelFactory(string address)
        {
            // Same setup as GetTCPChannelAsyncFactory, differing only in the contract type:
            // IWCFService<T> instead of IWCFServiceAsync<T>.
            var channelFactory = new ChannelFactory<IWCFService<T>>(GetTCPBinding(),
                new EndpointAddress(address));


            foreach (OperationDescription op in channelFactory.Endpoint.Contract.Operations)
            {
                var dataContractBehavior =
                    op.Behaviors.Find<DataContractSerializerOperationBehavior>();

                if (dataContractBehavior != null)
                {
                    dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                }
            }

            return channelFactory;
        }
    }
}
