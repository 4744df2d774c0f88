using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Xml;
using PrileTor.ICRUDS;

namespace PrileTor.CRUDS.Indigo
{
    /// <summary>
    /// Callback for the messages a server reports.
    /// </summary>
    public delegate void MessageReportingDelegate(string message);

    /// <summary>
    /// Hosts WCF services by name. Subclasses start their services in StartServices and may give
    /// their own hosts and endpoints through DefineCustomEndPoints.
    /// </summary>
    public class Server
    {
        private readonly Dictionary<string, ServiceHost> m_Hosts = new Dictionary<string, ServiceHost>();

        /// <summary>
        /// Raised with each message the server reports.
        /// </summary>
        public event MessageReportingDelegate OnMessageReporting;

        /// <summary>
        /// Reports a message to the listeners of <see cref="OnMessageReporting"/>.
        /// </summary>
        protected void ReportMessage(string message)
        {
            OnMessageReporting?.Invoke(message);
        }

        /// <summary>
        /// Starts the services of the server.
        /// </summary>
        public virtual void StartServices()
        {
        }

        /// <summary>
        /// Stops every service the server has started.
        /// </summary>
        public virtual void StopServices()
        {
            foreach (string name in m_Hosts.Keys.ToList())
            {
                StopService(name);
            }
        }

        /// <summary>
        /// The base address of a service: scheme, host and port.
        /// </summary>
        protected string GetAddress(string bindingType, string ipAddress, string port, bool enableSecurity)
        {
            return string.Format("{0}://{1}:{2}/", bindingType, ipAddress, port);
        }

        /// <summary>
        /// Lets the operations see the caller's Windows identity as their principal.
        /// </summary>
        protected void SetTCPAuthorizationPolicy(ServiceHost host)
        {
            host.Authorization.PrincipalPermissionMode = PrincipalPermissionMode.UseWindowsGroups;
        }

        /// <summary>
        /// A host with its endpoints for a binding type of the subclass's own, or null for the
        /// server's plain net.tcp endpoint.
        /// </summary>
        protected virtual ServiceHost DefineCustomEndPoints(string bindingType, string ipAddress, string port, string relativeAddress, Type serviceInterface, Type serviceType, bool enableSecurity, int timeOutInMinutes, int maxBufferSize, int maxMessageSize, int maxRecords, int arrayLength, int nodeDepth)
        {
            return null;
        }

        /// <summary>
        /// Hosts the service type, or the given instance of it, under the name, at the address of
        /// the binding type, IP address and port plus the relative address. A failure is reported,
        /// not thrown.
        /// </summary>
        protected void StartService(string name, Type serviceInterface, Type serviceType, object instance, string bindingType, string port, string ipAddress, string relativeAddress, int timeOutInMinutes, bool enableSecurity, int maxBufferSize, int maxMessageSize, int maxRecords, int arrayLength, int nodeDepth)
        {
            try
            {
                StopService(name);
                ServiceHost host = DefineCustomEndPoints(bindingType, ipAddress, port, relativeAddress, serviceInterface, serviceType, enableSecurity, timeOutInMinutes, maxBufferSize, maxMessageSize, maxRecords, arrayLength, nodeDepth);
                if (host == null || instance != null)
                {
                    Uri[] baseAddresses = host != null ? host.BaseAddresses.ToArray() : new[] { new Uri(GetAddress("net.tcp", ipAddress, port, enableSecurity)) };
                    ServiceHost instanceHost = instance != null ? new ServiceHost(instance, baseAddresses) : new ServiceHost(serviceType, baseAddresses);
                    SetTCPAuthorizationPolicy(instanceHost);
                    if (host != null)
                    {
                        foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
                        {
                            instanceHost.AddServiceEndpoint(endpoint);
                        }
                    }
                    else
                    {
                        instanceHost.AddServiceEndpoint(serviceInterface, GetTCPBinding(enableSecurity, timeOutInMinutes, maxBufferSize, maxMessageSize), relativeAddress);
                    }
                    host = instanceHost;
                }

                CommunicationThread.Run(host.Open);
                m_Hosts[name] = host;
                ReportMessage(string.Format("Service {0} started at {1}{2}", name, host.BaseAddresses[0], relativeAddress));
            }
            catch (Exception ex)
            {
                ReportMessage(string.Format("Service {0} failed to start: {1}", name, ex.Message));
            }
        }

        /// <summary>
        /// Closes the host of the named service, if it runs.
        /// </summary>
        protected void StopService(string name)
        {
            ServiceHost host;
            if (name != null && m_Hosts.TryGetValue(name, out host))
            {
                m_Hosts.Remove(name);
                try
                {
                    CommunicationThread.Run(host.Close);
                }
                catch (Exception)
                {
                    host.Abort();
                }
                ReportMessage(string.Format("Service {0} stopped", name));
            }
        }

        /// <summary>
        /// A buffered net.tcp binding, with Windows transport security when enabled.
        /// </summary>
        private static NetTcpBinding GetTCPBinding(bool enableSecurity, int timeOutInMinutes, int maxBufferSize, int maxMessageSize)
        {
            NetTcpBinding binding = enableSecurity ? new NetTcpBinding(SecurityMode.Transport, false) : new NetTcpBinding(SecurityMode.None);
            binding.TransferMode = TransferMode.Buffered;
            binding.MaxBufferSize = maxBufferSize;
            binding.MaxReceivedMessageSize = maxMessageSize;
            binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
            binding.SendTimeout = binding.OpenTimeout = binding.CloseTimeout = TimeSpan.FromMinutes(timeOutInMinutes);
            return binding;
        }
    }
}
