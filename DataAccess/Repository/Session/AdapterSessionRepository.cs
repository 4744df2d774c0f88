/*
 * Per-session WCF service over AdapterRepository. Authenticate recycles the instance before
 * running, so authentication lands on a new instance that then serves the rest of the session.
 */
using DataAccess.Repository.Session;
using System.Data.Entity;
using System.ServiceModel;
using PrileTor.ICRUDS;
using PrileTor.ICRUDS.Extension;

namespace DataAccess.Repository.Session
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class AdapterSessionRepository<T, U> : AdapterRepository<T, U>, IWCFSessionService<T>
         where T : class where U : class
    {
        [OperationBehavior(ReleaseInstanceMode = ReleaseInstanceMode.BeforeCall)]
        public override int Authenticate(SearchInput searchInput)
        {
            return base.Authenticate(searchInput);
        }
    }
}
