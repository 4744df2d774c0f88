/*
 * Declares the entity service contract twice: once with plain request-reply operations for hosts
 * and synchronous callers, and once in Begin/End form for callers that must not block. Both carry
 * the same contract name, and WCF names an AsyncPattern operation after its Begin method without
 * the prefix. So BeginCreate/EndCreate and Create are the same operation on the wire, and a client
 * of either form can call a service that implements only the synchronous one. Entity operations
 * pass T; the Method family adds a target string and differs only in what it sends and returns.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace PrileTor.ICRUDS
{
    /// <summary>
    /// Service contract of an entity service: CRUD, listing and named methods.
    /// </summary>
    [ServiceContract(Name = "IWCFServiceOf{0}")]
    public interface IWCFService<T> where T : class
    {
        [OperationContract]
        T Create(T contentObject);

        /// <summary>
        /// Because id is typed object, the serializer writes its runtime type into the message, so
        /// only types it knows can be sent as keys.
        /// </summary>
        [OperationContract]
        T Read(object id);

        [OperationContract]
        T Update(T contentObject);

        [OperationContract]
        T Delete(T contentObject);

        [OperationContract]
        List<T> List(SearchInput searchInput);

        /// <summary>
        /// The Method operations pair a target string with no payload, an untyped object, an
        /// entity, a list of entities or a SearchInput. They return an untyped object, an entity or
        /// a list, and the object forms carry the same serializer type limit as Read.
        /// </summary>
        [OperationContract]
        object Method(string target);

        [OperationContract]
        object MethodObject(object contentObject, string target);

        [OperationContract]
        T MethodContent(T contentObject, string target);

        [OperationContract]
        List<T> MethodContentList(List<T> contentObjects, string target);

        [OperationContract]
        T MethodSearch(SearchInput searchInputObject, string target);

        [OperationContract]
        List<T> MethodSearchList(SearchInput searchInputObject, string target);

        [OperationContract]
        object MethodSearchObject(SearchInput searchInputObject, string target);
    }

    /// <summary>
    /// Asynchronous form of <see cref="IWCFService{T}"/> for clients; it talks to the same service.
    /// </summary>
    [ServiceContract(Name = "IWCFServiceOf{0}")]
    public interface IWCFServiceAsync<T> where T : class
    {
        /// <summary>
        /// BeginCreate starts the Create operation and returns at once. EndCreate needs no
        /// attribute of its own: it takes the IAsyncResult that BeginCreate returned, blocks until
        /// the reply, and yields the entity or throws the call's failure. Every Begin/End pair
        /// below follows the same rule.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCreate(T contentObject, AsyncCallback cb, object state);
        T EndCreate(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginRead(object id, AsyncCallback cb, object state);
        T EndRead(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginUpdate(T contentObject, AsyncCallback cb, object state);
        T EndUpdate(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginDelete(T contentObject, AsyncCallback cb, object state);
        T EndDelete(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginList(SearchInput searchInput, AsyncCallback cb, object state);
        List<T> EndList(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginMethod(string target, AsyncCallback cb, object state);
        object EndMethod(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginMethodObject(object contentObject, string target, AsyncCallback cb, object state);
        object EndMethodObject(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginMethodContent(T contentObject, string target, AsyncCallback cb, object state);
        T EndMethodContent(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginMethodContentList(List<T> contentObjects, string target, AsyncCallback cb, object state);
        List<T> EndMethodContentList(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginMethodSearch(SearchInput searchInputObject, string target, AsyncCallback cb, object state);
        T EndMethodSearch(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginMethodSearchList(SearchInput searchInputObject, string target, AsyncCallback cb, object state);
        List<T> EndMethodSearchList(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginMethodSearchObject(SearchInput searchInputObject, string target, AsyncCallback cb, object state);
        object EndMethodSearchObject(IAsyncResult asyncResult);
    }
}
