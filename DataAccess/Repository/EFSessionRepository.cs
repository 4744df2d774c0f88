/*
 * Serves an EFRepository as a WCF session service with one instance per client session.
 * IsAuthenticated and the connection set by Authenticate therefore carry over to later calls in
 * that session. Authenticate releases the current instance before it runs, so it works on a
 * freshly constructed repository.
 */
namespace DataAccess.Repository
{
    using IDataAccess.Models;
    using System.ServiceModel;
    using PrileTor.ICRUDS.Extension;
    using System.Data.Entity;
    using PrileTor.ICRUDS;

    /// <summary>
    /// EFSessionRepository class.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class EFSessionRepository<T> : EFRepository<T>, IWCFSessionService<T> where T : class
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EFSessionRepository(DbContext context, string relatedObjects = "", bool enableLazyLoading = false)
            : base(context, relatedObjects, enableLazyLoading)
        {

        }

        [OperationBehavior(ReleaseInstanceMode = ReleaseInstanceMode.BeforeCall)]
        public override int Authenticate(SearchInput searchInput)
        {
            return base.Authenticate(searchInput);
        }
    }
}
