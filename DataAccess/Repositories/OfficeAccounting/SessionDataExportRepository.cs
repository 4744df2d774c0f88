using System.Linq.Expressions;
using System.Configuration;using System.ServiceModel;
using System.Data.Entity;

using PrileTor.ICRUDS;
using PrileTor.CRUDS;
using PrileTor.ICRUDS.Extension;


using PrileTor.CRUDS.Repository;
using DataAccess.Repository;

using DataAccess.Repositories.List;

namespace DataAccess.Repositories.OfficeAccounting
{
    /// <summary>
    /// Session Repository Implementation for WCF web-services as Attributes Aware
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionDataExportRepository : DataExportRepository, IWCFSessionService<SearchInput>
    {
    }
}
