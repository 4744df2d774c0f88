using System;
using System.ServiceModel;
using PrileTor.CRUDS.Indigo;
using PrileTor.ICRUDS;
using PrileTor.ICRUDS.Extension;

namespace POS.Tests
{
    /// <summary>
    /// A server that hosts the services a test names, and clients of them.
    /// </summary>
    public class TestServer : Server
    {
        public string Messages = string.Empty;

        public TestServer()
        {
            // Each report is appended with a trailing newline, so Messages keeps every message in
            // arrival order.
            OnMessageReporting += m => Messages += m + "\n";
        }

        public void Start(Type serviceInterface, Type serviceType, int port, object instance = null)
        {
            StartService(serviceType.Name, serviceInterface, serviceType, instance, "net.tcp", port.ToString(), "127.0.0.1", serviceType.Name, 1, false, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 1);
        }

        public static EndpointAddress Address(Type serviceType, int port)
        {
            return new EndpointAddress(string.Format("net.tcp://127.0.0.1:{0}/{1}", port, serviceType.Name));
        }

        public static NetTcpBinding Binding()
        {
            // Security is off and received messages may be up to int.MaxValue bytes, so large test
            // payloads are not rejected.
            return new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
        }

        public static WCFServiceClient<T> Client<T>(Type serviceType, int port) where T : class
        {
            return new WCFServiceClient<T>(new ChannelFactory<IWCFService<T>>(Binding(), Address(serviceType, port)));
        }

        public static WCFSessionServiceClient<T> SessionClient<T>(Type serviceType, int port) where T : class
        {
            return new WCFSessionServiceClient<T>(new ChannelFactory<IWCFSessionService<T>>(Binding(), Address(serviceType, port)));
        }
    }
}
