/*
 * Wraps a CRUD-and-method service contract behind lazily created session channels and three ways
 * of calling them. Synchronous calls such as Create or List go through WCFService, which builds
 * one channel from FactoryService under a shared lock and reuses it until a Faulted event or
 * Disconnect aborts it and clears the field, so the next call builds a new one. The XxxAsync
 * methods run those same synchronous calls on the thread pool with delegate BeginInvoke. They
 * report a start message, then either a completion message and the result, or a null result with
 * the exception text, through the base's Report methods. The Begin/End pairs forward to a separate
 * async channel, built the same way from FactoryServiceAsync, and each constructor supplies only
 * one of the two session factories.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace PrileTor.ICRUDS.Extension
{
    /// <summary>
    /// Overrides the base's WCFService and WCFAsyncService channel properties and their fault
    /// handlers so that both hand out session-contract channels, and adds the synchronous,
    /// delegate-based and Begin/End call styles on top of them.
    /// </summary>
    public class WCFSessionServiceClient<T> : WCFServiceClient<T>, IWCFSessionService<T>
        where T : class
    {
        /// <summary>
        /// Source of the synchronous session channel; it is set only by the first constructor and
        /// stays null on instances built with the async constructor.
        /// </summary>
        private ChannelFactory<IWCFSessionService<T>> m_FactoryService;

        /// <summary>
        /// Source of the async session channel; it is set only by the second constructor and stays
        /// null on instances built with the synchronous one.
        /// </summary>
        private ChannelFactory<IWCFSessionServiceAsync<T>> m_FactoryServiceAsync;
        


        /// <summary>
        /// Read-only; the WCFService getter calls CreateChannel on this factory whenever its cached
        /// channel is null.
        /// </summary>
        public ChannelFactory<IWCFSessionService<T>> FactoryService
        {
            get { return m_FactoryService; }
        }

        /// <summary>
        /// Read-only; the WCFAsyncService getter calls CreateChannel on this factory whenever its
        /// cached channel is null.
        /// </summary>
        public ChannelFactory<IWCFSessionServiceAsync<T>> FactoryServiceAsync
        {
            get { return m_FactoryServiceAsync; }
        }

        #region Override for Synchronous Methods  
        // The session channel behind WCFService, created on first use.
        protected IWCFSessionService<T> m_WCFService = null;
        /// <summary>
        /// One lock guards both creating and clearing m_WCFService and m_WCFAsyncService, so two
        /// threads racing on first use get a single channel rather than two.
        /// </summary>
        private object m_ServiceChannelInstantiationLock = new object();


        /// <summary>
        /// The first access, or the first after a fault or Disconnect cleared the field, calls
        /// CreateChannel and hooks Faulted; later accesses return the cached proxy. Every
        /// synchronous wrapper below, and through them every XxxAsync worker, reaches the service
        /// through this property.
        /// </summary>
        protected override IWCFService<T> WCFService
        {
            get
            {
                // The null check, the creation and the assignment all happen inside the lock, so
                // they act as one step; the lock is also held while CreateChannel runs.
                lock (m_ServiceChannelInstantiationLock)
                {
                    if (m_WCFService == null)
                    {
                        // Faulted is hooked right after creation because a faulted channel can no
                        // longer carry calls; the handler drops it so the next access builds a new
                        // one.
                        m_WCFService = FactoryService.CreateChannel();
                        ((ICommunicationObject)m_WCFService).Faulted += new EventHandler(m_WCFService_Faulted);
                    }
                    return m_WCFService;
                }
            }
            // The cast requires a session-contract channel, so assigning a plain IWCFService<T>
            // proxy throws InvalidCastException; assigning null clears the cache, and the next get
            // then creates a new channel.
            set { m_WCFService = (IWCFSessionService<T>)value; }
        }

        /// <summary>
        /// Runs when the sync channel faults. It detaches itself from the dead channel, aborts that
        /// channel to release it without a close handshake, and then clears the field so the
        /// getter's null check triggers a rebuild.
        /// </summary>
        protected override void m_WCFService_Faulted(object sender, EventArgs args)
        {
            ((ICommunicationObject)sender).Faulted -= new EventHandler(m_WCFService_Faulted);
            ((ICommunicationObject)sender).Abort();
            // The lock is taken only for the reset, after Abort, so a getter running at the same
            // time sees either the old channel or null, and in the null case it creates a new one.
            lock (m_ServiceChannelInstantiationLock)
            {
                m_WCFService = null;
            }
        }
       
        #endregion


        #region Override for Aynchronous Methods

        protected IWCFSessionServiceAsync<T> m_WCFAsyncService = null;
      
        /// <summary>
        /// Mirrors WCFService for the async contract, drawing on FactoryServiceAsync and sharing
        /// the same lock; in this class only the Begin/End methods near the end read this property.
        /// </summary>
        protected override IWCFServiceAsync<T> WCFAsyncService
        {
            get
            {
                lock (m_ServiceChannelInstantiationLock)
                {
                    if (m_WCFAsyncService == null)
                    {
                        m_WCFAsyncService = FactoryServiceAsync.CreateChannel();
                        ((ICommunicationObject)m_WCFAsyncService).Faulted += new EventHandler(m_WCFAsyncService_Faulted);
                    }
                    return m_WCFAsyncService;
                }
            }
            // The same cast rule as the sync setter applies: only an IWCFSessionServiceAsync<T> or
            // null can be assigned.
            set { m_WCFAsyncService = (IWCFSessionServiceAsync<T>)value; }
        }

        /// <summary>
        /// The async twin of m_WCFService_Faulted: it unhooks, aborts and clears m_WCFAsyncService
        /// so the next Begin call builds a new channel.
        /// </summary>
        protected override void m_WCFAsyncService_Faulted(object sender, EventArgs args)
        {
            ((ICommunicationObject)sender).Faulted -= new EventHandler(m_WCFAsyncService_Faulted);
            ((ICommunicationObject)sender).Abort();
            lock (m_ServiceChannelInstantiationLock)
            {
                m_WCFAsyncService = null;
            }
        }

        #endregion


        #region "Disconnect"

        /// <summary>
        /// Aborts and forgets both cached channels while the factories stay in place, so any later
        /// call through WCFService or WCFAsyncService creates a new channel and therefore a new
        /// session. Each Faulted handler is detached before Abort so the discarded channel no
        /// longer calls back into this client.
        /// </summary>
        public override void Disconnect()
        {
            // Only a channel that was actually created is aborted, so calling Disconnect again, or
            // before any call, does nothing.
            if (m_WCFService != null)
            {
                ((ICommunicationObject)m_WCFService).Faulted -= new EventHandler(m_WCFService_Faulted);
                ((ICommunicationObject)m_WCFService).Abort();
                m_WCFService = null;
            }

            // The async channel is handled independently of the sync one; either, both or neither
            // may exist at this point.
            if (m_WCFAsyncService != null)
            {
                ((ICommunicationObject)m_WCFAsyncService).Faulted -= new EventHandler(m_WCFAsyncService_Faulted);
                ((ICommunicationObject)m_WCFAsyncService).Abort();
                m_WCFAsyncService = null;
            }

        }

        #endregion

        #region Constructors

        /// <summary>
        /// Synchronous setup: stores the session factory used by WCFService and passes the optional
        /// non-session factory, plus null, up to the base. FactoryServiceAsync stays null on
        /// instances built this way.
        /// </summary>
        public WCFSessionServiceClient(ChannelFactory<IWCFSessionService<T>> sessionServiceFactory, ChannelFactory<IWCFService<T>> serviceFactory = null,
            String serviceEntityMessageTitle = "")
            : base(serviceFactory, null)
        {
            // The factory is stored before OpenFactory runs, and no channel exists yet because
            // channels are only built on first use.
            m_FactoryService = sessionServiceFactory;
            // Hands the session factory to the base's OpenFactory; the plain factory, if any, has
            // already gone to the base constructor.
            OpenFactory(sessionServiceFactory);
            // The title is inserted into the start messages of the XxxAsync methods; for example,
            // the title "Customer" makes CreateAsync report "Creating new Customer...".
            base.ServiceEntityMessageTitle = serviceEntityMessageTitle;
        }

        /// <summary>
        /// Async setup: stores only the async session factory and sends the optional non-session
        /// async factory to the base. FactoryService stays null, and the Begin/End methods are the
        /// members here that build on the factory set now.
        /// </summary>
        public WCFSessionServiceClient(ChannelFactory<IWCFSessionServiceAsync<T>> sessionServiceAsyncFactory, ChannelFactory<IWCFServiceAsync<T>> asyncServiceFactory = null,
            String serviceEntityMessageTitle = "")
            : base(asyncServiceFactory, null)
        {
            m_FactoryServiceAsync = sessionServiceAsyncFactory;
            OpenFactory(sessionServiceAsyncFactory);
            base.ServiceEntityMessageTitle = serviceEntityMessageTitle; 
        }

        #endregion

        #region Public methods to be deprecated

        /// <summary>
        /// Blocks on the session channel until the service replies. The catch rethrows the same
        /// exception object, so a direct caller, or CreateCallback on the delegate path, receives
        /// the exception from the channel. Read, Update and Delete below have the same shape.
        /// </summary>
        public T Create(T contentObject)
        {
            try
            {
                return WCFService.Create(contentObject);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public T Read(Object id)
        {
            try
            {
                return WCFService.Read(id);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public T Update(T contentObject)
        {
            try
            {
                return WCFService.Update(contentObject);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public T Delete(T contentObject)
        {
            try
            {
                return WCFService.Delete(contentObject);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// List, Method and MethodObject keep the same rethrowing catch, written on one line each.
        /// </summary>
        public List<T> List(SearchInput searchInput)
            { try { return WCFService.List(searchInput); } catch (Exception ex) { throw ex; } }

        public object Method(string target)
            { try { return WCFService.Method(target); } catch (Exception ex) { throw ex; } }

        public object MethodObject(Object contentObject, string target)
            { try { return WCFService.MethodObject(contentObject, target); } catch (Exception ex) { throw ex; } }

        /// <summary>
        /// From here on the wrappers have no catch at all, and exceptions from the channel
        /// propagate straight to the caller.
        /// </summary>
        public T MethodContent(T contentObject, string target)
            {  return WCFService.MethodContent(contentObject, target); }

        public List<T> MethodContentList(List<T> contentObjects, string target)
            { return WCFService.MethodContentList(contentObjects, target); }

        public T MethodSearch(SearchInput searchInputObject, string target)
            { return WCFService.MethodSearch(searchInputObject, target); }

        public List<T> MethodSearchList(SearchInput searchInputObject, string target)
            { return WCFService.MethodSearchList(searchInputObject, target); }

        public object MethodSearchObject(SearchInput searchInputObject, string target)
            { return WCFService.MethodSearchObject(searchInputObject, target); }

        #endregion

        #region WCF Aynchronous Methods
        
        // Aynchronous Service calls
        public void CreateAsync(T contentObject)
        {
            // The start message is reported on the calling thread before the work is queued, so it
            // always comes before the completion or failure report from CreateCallback.
            ReportMessage(new ActionMessage { Message = string.Format("Creating new {0}...", ServiceEntityMessageTitle), MethodType = MethodType.Create });

            // Wraps the synchronous Create in a delegate; BeginInvoke runs it on a thread-pool
            // thread, so CreateAsync returns at once and gives the caller no handle to wait on.
            var del = new CRUDContentDelegate(Create);
            // The delegate itself is passed as the async state so the callback can recover it and
            // call EndInvoke, which every BeginInvoke must be paired with.
            del.BeginInvoke(contentObject, CreateCallback, del);
        }

        /// <summary>
        /// Runs on the worker thread after Create finishes, not on the thread that called
        /// CreateAsync, so anything reached through the Report methods is invoked on that thread
        /// unless those methods hand the work off.
        /// </summary>
        public void CreateCallback(IAsyncResult iResult)
        {
            // The cast matches the state passed by CreateAsync; a callback started with any other
            // state would throw InvalidCastException outside the try.
            var del = (CRUDContentDelegate)iResult.AsyncState;
            try
            {
                // EndInvoke returns Create's result or rethrows whatever Create threw, and that
                // exception lands in the catch below.
                var resultObject = del.EndInvoke(iResult);
                ReportMessage(new ActionMessage { Message = "Created successfully.", MethodType = MethodType.CreateCompleted });
                ReportContentObject(resultObject, new MethodEventArgs { MethodType = MethodType.Create });
            }
            catch (Exception ex)
            {
                // Failure is reported as a null object with Exception set and the exception text;
                // no completion message is sent in this case.
                ReportContentObject(null, new MethodEventArgs { MethodType = MethodType.Create, Exception = true, ExceptionMessage = ex.Message });
            }

        }

        /// <summary>
        /// Same pattern as CreateAsync: id is passed unchanged to Read, and ReadCallback reports
        /// the outcome.
        /// </summary>
        public void ReadAsync(Object id)
        {
            ReportMessage(new ActionMessage { Message = string.Format("Reading existing {0}...", ServiceEntityMessageTitle), MethodType = MethodType.Read });

            var del = new CRUDObjectDelegate(Read);
            del.BeginInvoke(id, ReadCallback, del);
        }

        /// <summary>
        /// Recovers the Read delegate from AsyncState, ends the call and reports either the read
        /// object or a null result with the error text.
        /// </summary>
        public void ReadCallback(IAsyncResult iResult)
        {
            var del = (CRUDObjectDelegate)iResult.AsyncState;
            try
            {
                var resultObject = del.EndInvoke(iResult);
                ReportMessage(new ActionMessage { Message = "Read successfully.", MethodType = MethodType.ReadCompleted });
                ReportContentObject(resultObject, new MethodEventArgs { MethodType = MethodType.Read });
            }
            catch (Exception ex)
            {
                ReportContentObject(null, new MethodEventArgs { MethodType = MethodType.Read, Exception = true, ExceptionMessage = ex.Message });
            }

        }

        /// <summary>
        /// Same pattern as CreateAsync, running Update on a worker thread and reporting through
        /// UpdateCallback.
        /// </summary>
        public void UpdateAsync(T contentObject)
        {
            ReportMessage(new ActionMessage { Message = string.Format("Updating existing {0}...", ServiceEntityMessageTitle), MethodType = MethodType.Update });

            var del = new CRUDContentDelegate(Update);
            del.BeginInvoke(contentObject, UpdateCallback, del);
        }

        public void UpdateCallback(IAsyncResult iResult)
        {
            var del = (CRUDContentDelegate)iResult.AsyncState;
            try
            {
                var resultObject = del.EndInvoke(iResult);
                ReportMessage(new ActionMessage { Message = "Updated successfully.", MethodType = MethodType.UpdateCompleted });
                ReportContentObject(resultObject, new MethodEventArgs { MethodType = MethodType.Update });
            }
            catch (Exception ex)
            {
                ReportContentObject(null, new MethodEventArgs { MethodType = MethodType.Update, Exception = true, ExceptionMessage = ex.Message });
            }
        }

        /// <summary>
        /// Same pattern as CreateAsync, running Delete on a worker thread; DeleteCallback reports
        /// the object that Delete returned.
        /// </summary>
        public void DeleteAsync(T contentObject)
        {
            ReportMessage(new ActionMessage { Message = string.Format("Deleting existing {0}...", ServiceEntityMessageTitle), MethodType = MethodType.Delete });

            var del = new CRUDContentDelegate(Delete);
            del.BeginInvoke(contentObject, DeleteCallback, del);
        }

        public void DeleteCallback(IAsyncResult iResult)
        {
            var del = (CRUDContentDelegate)iResult.AsyncState;
            try
            {
                var resultObject = del.EndInvoke(iResult);
                ReportMessage(new ActionMessage { Message = "Deleted successfully.", MethodType = MethodType.DeleteCompleted });
                ReportContentObject(resultObject, new MethodEventArgs { MethodType = MethodType.Delete });
            }
            catch (Exception ex)
            {
                ReportContentObject(null, new MethodEventArgs { MethodType = MethodType.Delete, Exception = true, ExceptionMessage = ex.Message });
            }

        }

        /// <summary>
        /// Uses a fixed message without the entity title, and ListCallback delivers the result
        /// through ReportContentObjectList instead of ReportContentObject.
        /// </summary>
        public void ListAsync(SearchInput queryObject)
        {
            ReportMessage(new ActionMessage { Message = "Listing ...", MethodType = MethodType.List });

            var del = new CRUDSearchListDelegate(List);
            del.BeginInvoke(queryObject, ListCallback, del);
        }

        public void ListCallback(IAsyncResult iResult)
        {
            var del = (CRUDSearchListDelegate)iResult.AsyncState;
            try
            {
                var resultObject = del.EndInvoke(iResult);
                ReportMessage(new ActionMessage { Message = "Listed successfully.", MethodType = MethodType.ListCompleted });
                ReportContentObjectList(resultObject, new MethodEventArgs { MethodType = MethodType.List });
            }
            catch (Exception ex)
            {
                ReportContentObjectList(null, new MethodEventArgs { MethodType = MethodType.List, Exception = true, ExceptionMessage = ex.Message });
            }
        }

        /// <summary>
        /// Method-style calls differ from the CRUD ones by carrying the target in a
        /// MethodStateObject, so the callback can echo it back in MethodEventArgs.MethodInput.
        /// </summary>
        public void MethodAsync(string target)
        {
            ReportMessage(new ActionMessage { Message = string.Format("Processing {0} ...", ServiceEntityMessageTitle), MethodType = MethodType.Method });

            var del = new CRUDMethodDelegate(Method);
            // For MethodAsync("Recalc"), the state holds the delegate plus a MethodInput whose
            // Target is "Recalc", and MethodCallback reads both of them back.
            var methodStateObject = new MethodStateObject { DelegateObject = del, MethodInput = new MethodInput { Target = target } };
            del.BeginInvoke(target, MethodCallback, methodStateObject);
        }

        /// <summary>
        /// Casts AsyncState to MethodStateObject, so it matches only state built as in MethodAsync;
        /// the delegate inside must be cast back to CRUDMethodDelegate before EndInvoke.
        /// </summary>
        public void MethodCallback(IAsyncResult iResult)
        {
            var methodStateObject = (MethodStateObject)iResult.AsyncState;
            var methodInput = methodStateObject.MethodInput;
            try
            {
                var del = (CRUDMethodDelegate)methodStateObject.DelegateObject;
                var resultObject = del.EndInvoke(iResult);
                ReportMessage(new ActionMessage { Message = "Completed successfully.", MethodType = MethodType.MethodCompleted });
                // On success the original target travels with the result in MethodInput, which
                // lets a single handler tell apart the results of different targets.
                ReportObject(resultObject, new MethodEventArgs { MethodType = MethodType.Method, MethodInput = methodInput });
            }
            catch (Exception ex)
            {
                ReportObject(null, new MethodEventArgs { MethodType = MethodType.Method, Exception = true, ExceptionMessage = ex.Message });
            }
        }


        /// <summary>
        /// MethodObject results go out through ReportObject as plain objects, as do the results of
        /// Method and MethodSearchObject.
        /// </summary>
        public void MethodObjectAsync(Object contentObject, string target)
        {
            ReportMessage(new ActionMessage { Message = string.Format("Processing {0} ...", ServiceEntityMessageTitle), MethodType = MethodType.MethodObject });

            var del = new CRUDMethodObjectDelegate(MethodObject);
            var methodStateObject = new MethodStateObject { DelegateObject = del, MethodInput = new MethodInput { Target = target } };
            del.BeginInvoke(contentObject, target, MethodObjectCallback, methodStateObject);
        }

        public void MethodObjectCallback(IAsyncResult iResult)
        {
            var methodStateObject = (MethodStateObject)iResult.AsyncState;
            var methodInput = methodStateObject.MethodInput;
            try
            {
                var del = (CRUDMethodObjectDelegate)methodStateObject.DelegateObject;
                var resultObject = del.EndInvoke(iResult);
                ReportMessage(new ActionMessage { Message = "Completed successfully.", MethodType = MethodType.MethodObjectCompleted });
                ReportObject(resultObject, new MethodEventArgs { MethodType = MethodType.MethodObject, MethodInput = methodInput });
            }
            catch (Exception ex)
            {
                ReportObject(null, new MethodEventArgs { MethodType = MethodType.MethodObject, Exception = true, ExceptionMessage = ex.Message });
            }
        }


        /// <summary>
        /// This call returns a single T, so its callback uses ReportContentObject;
        /// MethodSearchAsync does the same.
        /// </summary>
        public void MethodContentAsync(T contentObject, string target)
        {
            ReportMessage(new ActionMessage { Message = string.Format("Processing content {0}...", ServiceEntityMessageTitle), MethodType = MethodType.MethodContent });

            var del = new CRUDMethodContentDelegate(MethodContent);
            var methodStateObject = new MethodStateObject { DelegateObject = del, MethodInput = new MethodInput { Target = target } };
            del.BeginInvoke(contentObject, target, MethodContentCallback, methodStateObject);
        }

        public void MethodContentCallback(IAsyncResult asyncResult)
        {
            var methodStateObject = (MethodStateObject)asyncResult.AsyncState;
            var methodInput = methodStateObject.MethodInput;
            try
            {
                var del = (CRUDMethodContentDelegate)methodStateObject.DelegateObject;
                var resultObject = del.EndInvoke(asyncResult);
                ReportMessage(new ActionMessage { Message = "Completed successfully.", MethodType = MethodType.MethodContentCompleted });
                // The target from MethodContentAsync is attached here through MethodInput, in the
                // same way as in MethodCallback.
                ReportContentObject(resultObject, new MethodEventArgs { MethodType = MethodType.MethodContent, MethodInput = methodInput });
            }
            catch (Exception ex)
            {
                ReportContentObject(null, new MethodEventArgs { MethodType = MethodType.MethodContent, Exception = true, ExceptionMessage = ex.Message });
            }
        }


        /// <summary>
        /// The list-returning variants, this one and MethodSearchListAsync, report their results
        /// through ReportContentObjectList.
        /// </summary>
        public void MethodContentListAsync(List<T> contentObjects, string target)
        {
            ReportMessage(new ActionMessage { Message = string.Format("Processing content {0}...", ServiceEntityMessageTitle), MethodType = MethodType.MethodContentList });

            var del = new CRUDMethodContentListDelegate(MethodContentList);
            var methodStateObject = new MethodStateObject { DelegateObject = del, MethodInput = new MethodInput { Target = target } };
            del.BeginInvoke(contentObjects, target, MethodContentListCallback, methodStateObject);
        }

        public void MethodContentListCallback(IAsyncResult asyncResult)
        {
            var methodStateObject = (MethodStateObject)asyncResult.AsyncState;
            var methodInput = methodStateObject.MethodInput;
            try
            {
                var del = (CRUDMethodContentListDelegate)methodStateObject.DelegateObject;
                var resultObject = del.EndInvoke(asyncResult);
                ReportMessage(new ActionMessage { Message = "Completed successfully.", MethodType = MethodType.MethodContentListCompleted });
                ReportContentObjectList(resultObject, new MethodEventArgs { MethodType = MethodType.MethodContentList, MethodInput = methodInput });
            }
            catch (Exception ex)
            {
                ReportContentObjectList(null, new MethodEventArgs { MethodType = MethodType.MethodContentList, Exception = true, ExceptionMessage = ex.Message });
            }
        }
        

        /// <summary>
        /// Shares the "Processing content" start message with the other content and search
        /// variants; only the MethodType value tells them apart.
        /// </summary>
        public void MethodSearchAsync(SearchInput searchInputObject, string target)
        {
            ReportMessage(new ActionMessage { Message = string.Format("Processing content {0}...", ServiceEntityMessageTitle), MethodType = MethodType.MethodSearch });

            var del = new CRUDMethodSearchDelegate(MethodSearch);
            var methodStateObject = new MethodStateObject { DelegateObject = del, MethodInput = new MethodInput { Target = target } };
            del.BeginInvoke(searchInputObject, target, MethodSearchCallback, methodStateObject);
        }

        public void MethodSearchCallback(IAsyncResult asyncResult)
        {
            var methodStateObject = (MethodStateObject)asyncResult.AsyncState;
            var methodInput = methodStateObject.MethodInput;
            try
            {
                var del = (CRUDMethodSearchDelegate)methodStateObject.DelegateObject;
                var resultObject = del.EndInvoke(asyncResult);
                ReportMessage(new ActionMessage { Message = "Completed successfully.", MethodType = MethodType.MethodSearchCompleted });
                ReportContentObject(resultObject, new MethodEventArgs { MethodType = MethodType.MethodSearch, MethodInput = methodInput });
            }
            catch (Exception ex)
            {
                ReportContentObject(null, new MethodEventArgs { MethodType = MethodType.MethodSearch, Exception = true, ExceptionMessage = ex.Message });
            }
        }

        /// <summary>
        /// Passes both the search input and the target to MethodSearchList on a worker thread; the
        /// callback reports the returned list with the target attached.
        /// </summary>
        public void MethodSearchListAsync(SearchInput searchInputObject, string target)
        {
            ReportMessage(new ActionMessage { Message = string.Format("Processing content {0}...", ServiceEntityMessageTitle), MethodType = MethodType.MethodSearchList });

            var del = new CRUDMethodSearchListDelegate(MethodSearchList);
            var methodStateObject = new MethodStateObject { DelegateObject = del, MethodInput = new MethodInput { Target = target } };
            del.BeginInvoke(searchInputObject, target, MethodSearchListCallback, methodStateObject);
        }

        public void MethodSearchListCallback(IAsyncResult asyncResult)
        {
            var methodStateObject = (MethodStateObject)asyncResult.AsyncState;
            var methodInput = methodStateObject.MethodInput;
            try
            {
                var del = (CRUDMethodSearchListDelegate)methodStateObject.DelegateObject;
                var resultObject = del.EndInvoke(asyncResult);
                ReportMessage(new ActionMessage { Message = "Completed successfully.", MethodType = MethodType.MethodSearchListCompleted });
                ReportContentObjectList(resultObject, new MethodEventArgs { MethodType = MethodType.MethodSearchList, MethodInput = methodInput });
            }
            catch (Exception ex)
            {
                ReportContentObjectList(null, new MethodEventArgs { MethodType = MethodType.MethodSearchList, Exception = true, ExceptionMessage = ex.Message });
            }
        }

        /// <summary>
        /// Passes both the search input and the target to MethodSearchObject; the callback reports
        /// the plain object result through ReportObject.
        /// </summary>
        public void MethodSearchObjectAsync(SearchInput searchInputObject, string target)
        {
            ReportMessage(new ActionMessage { Message = string.Format("Processing content {0}...", ServiceEntityMessageTitle), MethodType = MethodType.MethodSearchObject });

            var del = new CRUDMethodSearchObjectDelegate(MethodSearchObject);
            var methodStateObject = new MethodStateObject { DelegateObject = del, MethodInput = new MethodInput { Target = target } };
            del.BeginInvoke(searchInputObject, target, MethodSearchObjectCallback, methodStateObject);
        }

        public void MethodSearchObjectCallback(IAsyncResult asyncResult)
        {
            var methodStateObject = (MethodStateObject)asyncResult.AsyncState;
            var methodInput = methodStateObject.MethodInput;
            try
            {
                var del = (CRUDMethodSearchObjectDelegate)methodStateObject.DelegateObject;
                var resultObject = del.EndInvoke(asyncResult);
                ReportMessage(new ActionMessage { Message = "Completed successfully.", MethodType = MethodType.MethodSearchObjectCompleted });
                ReportObject(resultObject, new MethodEventArgs { MethodType = MethodType.MethodSearchObject, MethodInput = methodInput });
            }
            catch (Exception ex)
            {
                ReportObject(null, new MethodEventArgs { MethodType = MethodType.MethodSearchObject, Exception = true, ExceptionMessage = ex.Message });
            }
        }
        #endregion


        #region WCF Asynchronous Callback Methods

        /// <summary>
        /// The Begin/End pairs follow the APM pattern over the async session channel: each End must
        /// receive the IAsyncResult returned by its matching Begin, and cb and state are passed
        /// through untouched. Unlike the XxxAsync methods, these report nothing and use
        /// WCFAsyncService, not WCFService.
        /// </summary>
        public IAsyncResult BeginCreate(T contentObject, AsyncCallback cb, object state)
        { return WCFAsyncService.BeginCreate(contentObject, cb, state); }

        /// <summary>
        /// Blocks until the call completes if it has not yet done so, and rethrows any service or
        /// channel exception to the caller of End.
        /// </summary>
        public T EndCreate(IAsyncResult asyncResult)
        { return WCFAsyncService.EndCreate(asyncResult); }


        public IAsyncResult BeginRead(object id, AsyncCallback cb, object state)
        { return WCFAsyncService.BeginRead(id, cb, state); }

        public T EndRead(IAsyncResult asyncResult)
        { return WCFAsyncService.EndRead(asyncResult); }



        public IAsyncResult BeginUpdate(T contentObject, AsyncCallback cb, object state)
        { return WCFAsyncService.BeginUpdate(contentObject, cb, state); }

        public T EndUpdate(IAsyncResult asyncResult)
        { return WCFAsyncService.EndUpdate(asyncResult); }


        public IAsyncResult BeginDelete(T contentObject, AsyncCallback cb, object state)
        { return WCFAsyncService.BeginDelete(contentObject, cb, state); }

        public T EndDelete(IAsyncResult asyncResult)
        { return WCFAsyncService.EndDelete(asyncResult); }



        public IAsyncResult BeginList(SearchInput searchInput, AsyncCallback cb, object state)
        { return WCFAsyncService.BeginList(searchInput, cb, state); }

        public List<T> EndList(IAsyncResult asyncResult)
        { return WCFAsyncService.EndList(asyncResult); }

        /// <summary>
        /// The target string is sent to the service exactly as given; the Method pairs below do the
        /// same with their extra arguments.
        /// </summary>
        public IAsyncResult BeginMethod(string target, AsyncCallback cb, object state)
        { return WCFAsyncService.BeginMethod(target, cb, state); }

        public object EndMethod(IAsyncResult asyncResult)
        { return WCFAsyncService.EndMethod(asyncResult); }


        public IAsyncResult BeginMethodObject(object contentObject, string target, AsyncCallback cb, object state)
        { return WCFAsyncService.BeginMethodObject(contentObject, target, cb, state); }

        public object EndMethodObject(IAsyncResult asyncResult)
        { return WCFAsyncService.EndMethodObject(asyncResult); }


        public IAsyncResult BeginMethodContent(T contentObject, string target, AsyncCallback asyncCallback, object state)
        { return WCFAsyncService.BeginMethodContent(contentObject, target, asyncCallback, state); }

        public T EndMethodContent(IAsyncResult asyncResult)
        { return WCFAsyncService.EndMethodContent(asyncResult); }


        public IAsyncResult BeginMethodContentList(List<T> contentObjects, string target, AsyncCallback cb, object state)
        { return WCFAsyncService.BeginMethodContentList(contentObjects, target, cb, state); }

        public List<T> EndMethodContentList(IAsyncResult asyncResult)
        { return WCFAsyncService.EndMethodContentList(asyncResult); }


        public IAsyncResult BeginMethodSearch(SearchInput searchInputObject, string target, AsyncCallback cb, object state)
        { return WCFAsyncService.BeginMethodSearch(searchInputObject, target, cb, state); }

        public T EndMethodSearch(IAsyncResult asyncResult)
        { return WCFAsyncService.EndMethodSearch(asyncResult); }


        public IAsyncResult BeginMethodSearchList(SearchInput searchInputObject, string target, AsyncCallback cb, object state)
        { return WCFAsyncService.BeginMethodSearchList(searchInputObject, target, cb, state); }

        public List<T> EndMethodSearchList(IAsyncResult asyncResult)
        { return WCFAsyncService.EndMethodSearchList(asyncResult); }


        public IAsyncResult BeginMethodSearchObject(SearchInput searchInputObject, string target, AsyncCallback cb, object state)
        { return WCFAsyncService.BeginMethodSearchObject(searchInputObject, target, cb, state); }

        public object EndMethodSearchObject(IAsyncResult asyncResult)
        { return WCFAsyncService.EndMethodSearchObject(asyncResult); }
        #endregion
    }
}
