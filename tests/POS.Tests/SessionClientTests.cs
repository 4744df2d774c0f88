using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using DataAccess.Repositories.List;
using IDataAccess.Models;
using PrileTor.ICRUDS;
using PrileTor.ICRUDS.Extension;
using Xunit;

namespace POS.Tests
{
    /// <summary>
    /// The client library against a session service: sync calls, async calls with their report
    /// events, and a new channel after a fault.
    /// </summary>
    [Collection("Database")]
    public class SessionClientTests
    {
        private static int s_Port = 19470;

        /// <summary>
        /// The synchronous calls and the event-reporting asynchronous calls reach the service; a
        /// failed named method is reported on the same event as its result.
        /// </summary>
        [Fact]
        public void SyncAndReportedAsyncCalls()
        {
            int port = Interlocked.Increment(ref s_Port);
            var server = new TestServer();
            server.Start(typeof(IWCFSessionService<Category>), typeof(SessionCategoryRepository), port);
            try
            {
                string keyword = "session" + Guid.NewGuid().ToString("N");
                var client = TestServer.SessionClient<Category>(typeof(SessionCategoryRepository), port);
                var created = client.Create(new Category { Name = keyword });
                Assert.Equal(keyword, client.Read(created.UID.ToString()).Name);
                Assert.Equal(0, client.MethodSearchObject(new SearchInput { key = "nobody" }, "Authenticate"));

                var messages = new List<string>();
                var done = new ManualResetEvent(false);
                List<Category> listed = null;
                MethodEventArgs listArgs = null;
                client.OnMessage += m => { lock (messages) messages.Add(((ActionMessage)m).Message); };
                client.OnContentObjectList += (list, args) => { listed = list; listArgs = args; done.Set(); };
                client.ListAsync(new SearchInput { keyword = keyword });
                Assert.True(done.WaitOne(30000));
                Assert.Equal(MethodType.List, listArgs.MethodType);
                Assert.False(listArgs.Exception);
                Assert.Equal(created.UID, listed[0].UID);
                Assert.Equal(new[] { "Listing ...", "Listed successfully." }, messages);

                done.Reset();
                MethodEventArgs deleteArgs = null;
                client.OnContentObject += (entity, args) => { deleteArgs = args; done.Set(); };
                client.DeleteAsync(created);
                Assert.True(done.WaitOne(30000));
                Assert.Equal(MethodType.Delete, deleteArgs.MethodType);
                Assert.Null(client.Read(created.UID.ToString()));

                var failures = new List<MethodType>();
                client.OnObject += (value, args) => { lock (failures) { if (args.Exception) failures.Add(args.MethodType); } done.Set(); };
                done.Reset();
                client.MethodAsync("NoSuchTarget");
                Assert.True(done.WaitOne(30000));
                done.Reset();
                client.MethodObjectAsync(keyword, "NoSuchTarget");
                Assert.True(done.WaitOne(30000));
                Assert.Equal(new[] { MethodType.Method, MethodType.MethodObject }, failures.ToArray());

                var asyncClient = new WCFSessionServiceClient<Category>(new ChannelFactory<IWCFSessionServiceAsync<Category>>(TestServer.Binding(), TestServer.Address(typeof(SessionCategoryRepository), port)));
                var result = asyncClient.BeginList(new SearchInput { keyword = keyword }, null, null);
                Assert.Empty(asyncClient.EndList(result));
            }
            finally
            {
                server.StopServices();
            }
        }

        /// <summary>
        /// Mono's channels never enter the Faulted state by themselves, so this client raises the
        /// channel's fault as WCF would.
        /// </summary>
        private class FaultingClient : WCFSessionServiceClient<Category>
        {
            public FaultingClient(int port)
                : base(new ChannelFactory<IWCFSessionService<Category>>(TestServer.Binding(), TestServer.Address(typeof(SessionCategoryRepository), port)))
            {
            }

            public ICommunicationObject Fault()
            {
                var channel = (ICommunicationObject)m_WCFService;
                m_WCFService_Faulted(channel, EventArgs.Empty);
                return channel;
            }

            public bool HasChannel
            {
                get { return m_WCFService != null; }
            }
        }

        /// <summary>
        /// A call on a stopped service fails; once its channel has faulted, the channel is aborted
        /// and dropped, so the next call opens a new one. (Under Mono, aborting a channel also
        /// disposes its factory, so no new channel can be made there; the handling is checked.)
        /// </summary>
        [Fact]
        public void NewChannelAfterFault()
        {
            int port = Interlocked.Increment(ref s_Port);
            var server = new TestServer();
            server.Start(typeof(IWCFSessionService<Category>), typeof(SessionCategoryRepository), port);
            var client = new FaultingClient(port);
            var search = new SearchInput { keyword = Guid.NewGuid().ToString("N") };
            Assert.Empty(client.List(search));
            server.StopServices();
            Assert.ThrowsAny<Exception>(() => client.List(search));
            var faulted = client.Fault();
            Assert.Equal(CommunicationState.Closed, faulted.State);
            Assert.False(client.HasChannel);
        }
    }
}
