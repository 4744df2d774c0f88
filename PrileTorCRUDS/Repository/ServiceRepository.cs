/*
 * Serves an EntityRepository<T> as an IWCFService<T>: the CRUD and list operations are inherited
 * from the entity repository. Each named operation wraps its target in a new MethodInput and
 * passes it, with its argument, to a protected CRUDMethod hook. By default the hook dispatches by
 * name through MethodDispatcher on this instance. Overriding a hook changes how that group of
 * operations runs while the public operations stay the same.
 */
using System.Collections.Generic;
using System.Data.Entity;
using PrileTor.ICRUDS;

namespace PrileTor.CRUDS.Repository
{
    /// <summary>
    /// An entity repository served as a WCF service. The named operations run the repository's
    /// public method called target, through the CRUDMethod hooks.
    /// </summary>
    public class ServiceRepository<T> : EntityRepository<T>, IWCFService<T> where T : class
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceRepository{T}"/> class.
        /// </summary>
        public ServiceRepository(DbContext context, string relatedObjects = "", bool enableLazyLoading = false)
            : base(context, relatedObjects, enableLazyLoading)
        {
        }

        #region CRUDMethodStructure

        /// <summary>
        /// Hooks receive the whole MethodInput rather than a bare name; these defaults read only
        /// its Target.
        /// </summary>
        protected virtual object CRUDMethod(MethodInput methodInput)
        {
            // Dispatching on this instance reaches subclass methods as well as inherited ones:
            // target "ListAll" with no argument calls EntityRepository.ListAll, which takes no
            // parameters.
            return MethodDispatcher.Invoke(this, methodInput.Target);
        }

        protected virtual object CRUDMethod(object inputObject, MethodInput methodInput)
        {
            return MethodDispatcher.Invoke(this, methodInput.Target, inputObject);
        }

        protected virtual T CRUDMethodContent(T contentObject, MethodInput methodInput)
        {
            // The target must return a T or null; any other result fails the cast with
            // InvalidCastException.
            return (T)MethodDispatcher.Invoke(this, methodInput.Target, contentObject);
        }

        protected virtual List<T> CRUDMethodList(List<T> contentObjects, MethodInput methodInput)
        {
            return (List<T>)MethodDispatcher.Invoke(this, methodInput.Target, contentObjects);
        }

        protected virtual T CRUDMethodSearchContent(SearchInput inputObject, MethodInput methodInput)
        {
            return (T)MethodDispatcher.Invoke(this, methodInput.Target, inputObject);
        }

        protected virtual List<T> CRUDMethodSearchList(SearchInput inputObject, MethodInput methodInput)
        {
            // Target "ListRandom" with a SearchInput calls ListRandom(SearchInput) and returns its
            // list. "ListTotal" returns an int, which fails this cast, so it has to be reached
            // through MethodSearchObject.
            return (List<T>)MethodDispatcher.Invoke(this, methodInput.Target, inputObject);
        }

        #endregion

        #region CompositeMethodStructre

        public virtual object Method(string target)
        {
            // The MethodInput is built anew on each call and carries only the target.
            return CRUDMethod(new MethodInput { Target = target });
        }

        public virtual object MethodObject(object contentObject, string target)
        {
            return CRUDMethod(contentObject, new MethodInput { Target = target });
        }

        public virtual T MethodContent(T contentObject, string target)
        {
            return CRUDMethodContent(contentObject, new MethodInput { Target = target });
        }

        public virtual List<T> MethodContentList(List<T> contentObjects, string target)
        {
            return CRUDMethodList(contentObjects, new MethodInput { Target = target });
        }

        public virtual T MethodSearch(SearchInput inputObject, string target)
        {
            return CRUDMethodSearchContent(inputObject, new MethodInput { Target = target });
        }

        public virtual List<T> MethodSearchList(SearchInput inputObject, string target)
        {
            return CRUDMethodSearchList(inputObject, new MethodInput { Target = target });
        }

        public virtual object MethodSearchObject(SearchInput inputObject, string target)
        {
            // Shares the object hook with MethodObject, so overriding CRUDMethod(object,
            // MethodInput) changes both operations.
            return CRUDMethod(inputObject, new MethodInput { Target = target });
        }

        #endregion
    }
}
