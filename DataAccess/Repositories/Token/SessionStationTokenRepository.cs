/*
 * Exposes StationTokenRepository as a WCF session service with one instance per client session,
 * adding no members of its own.
 */
using System.Data.Entity;
using System.ServiceModel;
using PrileTor.ICRUDS;
using PrileTor.ICRUDS.Extension;
using IDataAccess.Models;

namespace DataAccess.Repositories.Token
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionStationTokenRepository : StationTokenRepository,
        IWCFSessionService<StationToken>
    {
    }
}
