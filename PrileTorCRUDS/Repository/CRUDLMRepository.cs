/*
 * Gives IWCFService<T> a base with no store of its own. The CRUD members return null or an empty
 * list unless a subclass overrides them. Each named operation hands this instance, the target name
 * and its one argument to MethodDispatcher, then casts the result to the declared return type.
 */
using System.Collections.Generic;
using PrileTor.ICRUDS;

namespace PrileTor.CRUDS.Repository
{
    /// <summary>
    /// A service with no entity store of its own: the CRUD operations store nothing, and the named
    /// operations run the repository's public method called target.
    /// </summary>
    public class CRUDLMRepository<T> : IWCFService<T> where T : class
    {
        #region CRUD

        /// <summary>
        /// Null here means nothing was created; AdapterServiceRepository overrides these members to
        /// go through an entity repository.
        /// </summary>
        public virtual T Create(T contentObject) { return null; }

        public virtual T Read(object id) { return null; }

        public virtual T Update(T contentObject) { return null; }

        public virtual T Delete(T contentObject) { return null; }

        /// <summary>
        /// Returns an empty list rather than null, so a caller can enumerate the result without a
        /// check.
        /// </summary>
        public virtual List<T> List(SearchInput searchInput) { return new List<T>(); }

        #endregion

        #region Methods

        public virtual object Method(string target)
        {
            // No arguments are passed, so only a public method named target whose parameters are
            // all optional can match. Because this instance is passed, public methods declared by
            // subclasses are found too.
            return MethodDispatcher.Invoke(this, target);
        }

        public virtual object MethodObject(object contentObject, string target)
        {
            return MethodDispatcher.Invoke(this, target, contentObject);
        }

        public virtual T MethodContent(T contentObject, string target)
        {
            // A null result passes the cast as null; any other result that is not a T throws
            // InvalidCastException.
            return (T)MethodDispatcher.Invoke(this, target, contentObject);
        }

        public virtual List<T> MethodContentList(List<T> contentObjects, string target)
        {
            return (List<T>)MethodDispatcher.Invoke(this, target, contentObjects);
        }

        public virtual T MethodSearch(SearchInput searchInputObject, string target)
        {
            return (T)MethodDispatcher.Invoke(this, target, searchInputObject);
        }

        public virtual List<T> MethodSearchList(SearchInput searchInputObject, string target)
        {
            return (List<T>)MethodDispatcher.Invoke(this, target, searchInputObject);
        }

        public virtual object MethodSearchObject(SearchInput searchInputObject, string target)
        {
            return MethodDispatcher.Invoke(this, target, searchInputObject);
        }

        #endregion
    }
}
