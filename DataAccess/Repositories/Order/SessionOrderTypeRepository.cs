/*
 * Exposes OrderTypeRepository unchanged as a WCF session service; PerSession gives each client
 * session its own repository instance.
 */
using IDataAccess.Models;
using System.ServiceModel;
using PrileTor.CRUDS.Repository;
using PrileTor.ICRUDS.Extension;
using PrileTor.ICRUDS.SQLExtensions;

namespace DataAccess.Repositories.Order
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionOrderTypeRepository : OrderTypeRepository, IWCFSessionService<IDataAccess.Models.OrderType>
    {
    }
}
