/*
 * Exposes StockPurchasedRepository unchanged as a WCF service with one instance per client
 * session.
 */
using PrileTor.CRUDS.Repository;
using IDataAccess.Models;
using DataAccess.Repository;
using PrileTor.ICRUDS;
using PrileTor.ICRUDS.Extension;
using System.ServiceModel;
namespace DataAccess.Repositories.Inventory {
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionStockPurchasedRepository : StockPurchasedRepository, IWCFSessionService<StockPurchased> {
    }
}
