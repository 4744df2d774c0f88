/*
 * Wraps the two channel factories of an entity service and forwards every call to a channel
 * created on first use. A constructor stores one factory and opens it on a helper thread. The
 * getters of WCFService or WCFAsyncService then create a channel under a shared lock and subscribe
 * to its Faulted event. When a channel faults, the handler aborts it and clears the field, so the
 * next call through the getter builds a new channel from the same factory; Disconnect does the
 * same on demand. The events and Report methods let derived classes publish progress and results.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace PrileTor.ICRUDS
{
    /// <summary>
    /// Client of an entity service. The channel is created on first use; a faulted channel is
    /// aborted and dropped, and the next call opens a new one. Progress and results of the
    /// asynchronous calls are reported through events.
    /// </summary>
    public class WCFServiceClient<T> where T : class
    {
        #region Delegates

        /// <summary>
        /// Delegate types shaped like the calls below: CRUDContentDelegate fits Create, Update and
        /// Delete, CRUDObjectDelegate fits Read, and each Method delegate fits the method of the
        /// same name.
        /// </summary>
        public delegate T CRUDContentDelegate(T contentObject);
        public delegate T CRUDObjectDelegate(object id);
        public delegate List<T> CRUDSearchListDelegate(SearchInput searchInput);
        public delegate object CRUDMethodDelegate(string target);
        public delegate object CRUDMethodObjectDelegate(object contentObject, string target);
        public delegate T CRUDMethodContentDelegate(T contentObject, string target);
        public delegate List<T> CRUDMethodContentListDelegate(List<T> contentObjects, string target);
        public delegate T CRUDMethodSearchDelegate(SearchInput searchInputObject, string target);
        public delegate List<T> CRUDMethodSearchListDelegate(SearchInput searchInputObject, string target);
        public delegate object CRUDMethodSearchObjectDelegate(SearchInput searchInputObject, string target);

        /// <summary>
        /// Handler types of the events; MessageDelegate takes object, so a handler casts it back to
        /// the ActionMessage that ReportMessage passes.
        /// </summary>
        public delegate void MessageDelegate(object actionMessage);
        public delegate void ContentObjectDelegate(T contentObject, MethodEventArgs args);
        public delegate void ContentObjectListDelegate(List<T> contentObjects, MethodEventArgs args);
        public delegate void ObjectDelegate(object resultObject, MethodEventArgs args);

        #endregion

        #region Events

        /// <summary>
        /// Raised with an <see cref="ActionMessage"/> as a call starts and completes.
        /// </summary>
        public event MessageDelegate OnMessage;

        /// <summary>
        /// Raised with the entity an asynchronous call returned.
        /// </summary>
        public event ContentObjectDelegate OnContentObject;

        /// <summary>
        /// Raised with the list an asynchronous call returned.
        /// </summary>
        public event ContentObjectListDelegate OnContentObjectList;

        /// <summary>
        /// Raised with the untyped result an asynchronous call returned.
        /// </summary>
        public event ObjectDelegate OnObject;

        protected void ReportMessage(ActionMessage actionMessage)
        {
            // The null-conditional invoke reads the event field once, so nothing is called when no
            // handler is attached, and a handler removed on another thread cannot cause a call
            // through null.
            OnMessage?.Invoke(actionMessage);
        }

        protected void ReportContentObject(T contentObject, MethodEventArgs args)
        {
            // Each Report method raises its event this way; they are protected, so only this class
            // and derived ones publish results.
            OnContentObject?.Invoke(contentObject, args);
        }

        protected void ReportContentObjectList(List<T> contentObjects, MethodEventArgs args)
        {
            OnContentObjectList?.Invoke(contentObjects, args);
        }

        protected void ReportObject(object resultObject, MethodEventArgs args)
        {
            OnObject?.Invoke(resultObject, args);
        }

        #endregion

        #region Channels

        /// <summary>
        /// Only one of the two factories is set, by whichever constructor ran, and the client then
        /// serves only the matching set of methods.
        /// </summary>
        private readonly ChannelFactory<IWCFService<T>> m_ServiceFactory;
        private readonly ChannelFactory<IWCFServiceAsync<T>> m_AsyncServiceFactory;
        private IWCFService<T> m_Service;
        private IWCFServiceAsync<T> m_AsyncService;
        /// <summary>
        /// Guards creation of both channels so that concurrent first calls share a single channel
        /// instead of each creating one.
        /// </summary>
        private readonly object m_ChannelLock = new object();

        /// <summary>
        /// Title of the entity placed into progress messages.
        /// </summary>
        public string ServiceEntityMessageTitle { get; set; }

        /// <summary>
        /// The synchronous channel, created on first use.
        /// </summary>
        protected virtual IWCFService<T> WCFService
        {
            get
            {
                lock (m_ChannelLock)
                {
                    // The lock keeps two first callers from each creating a channel, and the
                    // Faulted subscription is what later lets a broken channel be replaced. The
                    // channel is not opened here; WCF opens it on the first call.
                    if (m_Service == null)
                    {
                        m_Service = m_ServiceFactory.CreateChannel();
                        ((ICommunicationObject)m_Service).Faulted += m_WCFService_Faulted;
                    }
                    return m_Service;
                }
            }
            // The setter stores a channel as given, without the lock and without a Faulted
            // subscription, so a channel set here is not replaced automatically when it faults.
            set { m_Service = value; }
        }

        /// <summary>
        /// The asynchronous channel, created on first use.
        /// </summary>
        protected virtual IWCFServiceAsync<T> WCFAsyncService
        {
            get
            {
                lock (m_ChannelLock)
                {
                    if (m_AsyncService == null)
                    {
                        // Same creation on first use as WCFService, for the Begin/End channel.
                        m_AsyncService = m_AsyncServiceFactory.CreateChannel();
                        ((ICommunicationObject)m_AsyncService).Faulted += m_WCFAsyncService_Faulted;
                    }
                    return m_AsyncService;
                }
            }
            set { m_AsyncService = value; }
        }

        /// <summary>
        /// Detaches itself, then aborts, because a faulted channel cannot be closed gracefully.
        /// Clearing the field makes the next WCFService read create a fresh channel from the same,
        /// still open factory.
        /// </summary>
        protected virtual void m_WCFService_Faulted(object sender, EventArgs args)
        {
            ((ICommunicationObject)sender).Faulted -= m_WCFService_Faulted;
            ((ICommunicationObject)sender).Abort();
            m_Service = null;
        }

        /// <summary>
        /// Same steps for the asynchronous channel, cleared so that WCFAsyncService recreates it.
        /// </summary>
        protected virtual void m_WCFAsyncService_Faulted(object sender, EventArgs args)
        {
            ((ICommunicationObject)sender).Faulted -= m_WCFAsyncService_Faulted;
            ((ICommunicationObject)sender).Abort();
            m_AsyncService = null;
        }

        /// <summary>
        /// Aborts the open channels.
        /// </summary>
        public virtual void Disconnect()
        {
            // Detaches the handler before aborting and then clears the field. The factories stay
            // open, so a later call reconnects through the getter.
            if (m_Service != null)
            {
                ((ICommunicationObject)m_Service).Faulted -= m_WCFService_Faulted;
                ((ICommunicationObject)m_Service).Abort();
                m_Service = null;
            }
            if (m_AsyncService != null)
            {
                ((ICommunicationObject)m_AsyncService).Faulted -= m_WCFAsyncService_Faulted;
                ((ICommunicationObject)m_AsyncService).Abort();
                m_AsyncService = null;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Client of the synchronous calls.
        /// </summary>
        public WCFServiceClient(ChannelFactory<IWCFService<T>> serviceFactory, String serviceEntityMessageTitle = "")
        {
            // The factory is stored before it is opened; if Open throws, the exception leaves the
            // constructor and no client is returned.
            m_ServiceFactory = serviceFactory;
            OpenFactory(serviceFactory);
            ServiceEntityMessageTitle = serviceEntityMessageTitle;
        }

        /// <summary>
        /// Client of the asynchronous calls.
        /// </summary>
        public WCFServiceClient(ChannelFactory<IWCFServiceAsync<T>> asyncServiceFactory, String serviceEntityMessageTitle = "")
        {
            // The asynchronous constructor does the same for the Begin/End factory and leaves the
            // synchronous factory null.
            m_AsyncServiceFactory = asyncServiceFactory;
            OpenFactory(asyncServiceFactory);
            ServiceEntityMessageTitle = serviceEntityMessageTitle;
        }

        /// <summary>
        /// Opens a channel factory on a thread of its own (see <see cref="CommunicationThread"/>).
        /// </summary>
        protected static void OpenFactory(ICommunicationObject factory)
        {
            // Opens only a factory still in the Created state. One the caller already opened, or
            // one that has been closed or faulted, is passed over and used as it is.
            if (factory != null && factory.State == CommunicationState.Created)
            {
                // CommunicationThread.Run blocks until Open finishes on the helper thread and
                // rethrows its failure here, so the constructor returns with the factory open or
                // fails.
                CommunicationThread.Run(factory.Open);
            }
        }

        #endregion

        #region Synchronous Methods

        /// <summary>
        /// Each synchronous call forwards to the channel from WCFService. A failure is thrown to
        /// the caller, and one that faults the channel also makes the next call use a new channel.
        /// </summary>
        public T Create(T contentObject) { return WCFService.Create(contentObject); }

        public T Read(object id) { return WCFService.Read(id); }

        public T Update(T contentObject) { return WCFService.Update(contentObject); }

        public T Delete(T contentObject) { return WCFService.Delete(contentObject); }

        public List<T> List(SearchInput searchInput) { return WCFService.List(searchInput); }

        public object Method(string target) { return WCFService.Method(target); }

        public object MethodObject(object contentObject, string target) { return WCFService.MethodObject(contentObject, target); }

        public T MethodContent(T contentObject, string target) { return WCFService.MethodContent(contentObject, target); }

        public List<T> MethodContentList(List<T> contentObjects, string target) { return WCFService.MethodContentList(contentObjects, target); }

        public T MethodSearch(SearchInput searchInputObject, string target) { return WCFService.MethodSearch(searchInputObject, target); }

        public List<T> MethodSearchList(SearchInput searchInputObject, string target) { return WCFService.MethodSearchList(searchInputObject, target); }

        public object MethodSearchObject(SearchInput searchInputObject, string target) { return WCFService.MethodSearchObject(searchInputObject, target); }

        #endregion

        #region Asynchronous Methods

        /// <summary>
        /// Each Begin returns the channel's IAsyncResult, which the caller passes to the matching
        /// End. Both halves read WCFAsyncService, so each reaches the channel cached at the moment
        /// it runs.
        /// </summary>
        public IAsyncResult BeginCreate(T contentObject, AsyncCallback cb, object state) { return WCFAsyncService.BeginCreate(contentObject, cb, state); }
        public T EndCreate(IAsyncResult asyncResult) { return WCFAsyncService.EndCreate(asyncResult); }

        public IAsyncResult BeginRead(object id, AsyncCallback cb, object state) { return WCFAsyncService.BeginRead(id, cb, state); }
        public T EndRead(IAsyncResult asyncResult) { return WCFAsyncService.EndRead(asyncResult); }

        public IAsyncResult BeginUpdate(T contentObject, AsyncCallback cb, object state) { return WCFAsyncService.BeginUpdate(contentObject, cb, state); }
        public T EndUpdate(IAsyncResult asyncResult) { return WCFAsyncService.EndUpdate(asyncResult); }

        public IAsyncResult BeginDelete(T contentObject, AsyncCallback cb, object state) { return WCFAsyncService.BeginDelete(contentObject, cb, state); }
        public T EndDelete(IAsyncResult asyncResult) { return WCFAsyncService.EndDelete(asyncResult); }

        public IAsyncResult BeginList(SearchInput searchInput, AsyncCallback cb, object state) { return WCFAsyncService.BeginList(searchInput, cb, state); }
        public List<T> EndList(IAsyncResult asyncResult) { return WCFAsyncService.EndList(asyncResult); }

        public IAsyncResult BeginMethod(string target, AsyncCallback cb, object state) { return WCFAsyncService.BeginMethod(target, cb, state); }
        public object EndMethod(IAsyncResult asyncResult) { return WCFAsyncService.EndMethod(asyncResult); }

        public IAsyncResult BeginMethodObject(object contentObject, string target, AsyncCallback cb, object state) { return WCFAsyncService.BeginMethodObject(contentObject, target, cb, state); }
        public object EndMethodObject(IAsyncResult asyncResult) { return WCFAsyncService.EndMethodObject(asyncResult); }

        public IAsyncResult BeginMethodContent(T contentObject, string target, AsyncCallback cb, object state) { return WCFAsyncService.BeginMethodContent(contentObject, target, cb, state); }
        public T EndMethodContent(IAsyncResult asyncResult) { return WCFAsyncService.EndMethodContent(asyncResult); }

        public IAsyncResult BeginMethodContentList(List<T> contentObjects, string target, AsyncCallback cb, object state) { return WCFAsyncService.BeginMethodContentList(contentObjects, target, cb, state); }
        public List<T> EndMethodContentList(IAsyncResult asyncResult) { return WCFAsyncService.EndMethodContentList(asyncResult); }

        public IAsyncResult BeginMethodSearch(SearchInput searchInputObject, string target, AsyncCallback cb, object state) { return WCFAsyncService.BeginMethodSearch(searchInputObject, target, cb, state); }
        public T EndMethodSearch(IAsyncResult asyncResult) { return WCFAsyncService.EndMethodSearch(asyncResult); }

        public IAsyncResult BeginMethodSearchList(SearchInput searchInputObject, string target, AsyncCallback cb, object state) { return WCFAsyncService.BeginMethodSearchList(searchInputObject, target, cb, state); }
        public List<T> EndMethodSearchList(IAsyncResult asyncResult) { return WCFAsyncService.EndMethodSearchList(asyncResult); }

        public IAsyncResult BeginMethodSearchObject(SearchInput searchInputObject, string target, AsyncCallback cb, object state) { return WCFAsyncService.BeginMethodSearchObject(searchInputObject, target, cb, state); }
        public object EndMethodSearchObject(IAsyncResult asyncResult) { return WCFAsyncService.EndMethodSearchObject(asyncResult); }

        #endregion
    }
}
