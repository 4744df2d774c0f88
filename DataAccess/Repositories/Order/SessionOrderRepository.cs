/*
 * Order repository exposed as a WCF service, keeping one instance for each client session.
 */
using IDataAccess.Models;
using System.ServiceModel;
using PrileTor.ICRUDS.Extension;

namespace DataAccess.Repositories.Order
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionOrderRepository : OrderRepository, IWCFSessionService<IDataAccess.Models.Order>
    {
    }
}
