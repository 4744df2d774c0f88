/*
 * Order status type repository exposed as a WCF service with one instance per client session.
 */
using IDataAccess.Models;
using System.ServiceModel;
using PrileTor.ICRUDS.Extension;

namespace DataAccess.Repositories.Order
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionOrderStatusTypeRepository : OrderStatusTypeRepository, IWCFSessionService<OrderStatusType>
    {
    }
}
