using System.Collections.Generic;
using PrileTor.ICRUDS;

namespace PrileTor.CRUDS.Repository
{
    /// <summary>
    /// Serves the transfer type <typeparamref name="T"/> over the entity repository of
    /// <typeparamref name="U"/>, converting each way. The named operations run the adapter's public
    /// method called target.
    /// </summary>
    public class AdapterServiceRepository<T, U> : CRUDLMRepository<T> where T : class where U : class
    {
        #region Conversions

        /// <summary>
        /// The entity repository the records are stored in.
        /// </summary>
        protected virtual EntityRepository<U> GetRepository() { return null; }

        protected virtual T GetAdapterEntity(U contentObject) { return null; }

        protected virtual U GetEFEntity(T contentObject) { return null; }

        protected virtual List<T> GetAdapterList(List<U> list) { return null; }

        protected virtual List<U> GetEFList(List<T> list) { return null; }

        #endregion

        #region CRUD

        public override T Create(T contentObject)
        {
            return GetAdapterEntity(GetRepository().Create(GetEFEntity(contentObject)));
        }

        public override T Read(object id)
        {
            return GetAdapterEntity(GetRepository().Read(id));
        }

        public override T Update(T contentObject)
        {
            return GetAdapterEntity(GetRepository().Update(GetEFEntity(contentObject)));
        }

        public override T Delete(T contentObject)
        {
            return GetAdapterEntity(GetRepository().Delete(GetEFEntity(contentObject)));
        }

        public override List<T> List(SearchInput searchInput)
        {
            return GetAdapterList(GetRepository().List(searchInput));
        }

        #endregion
    }
}
