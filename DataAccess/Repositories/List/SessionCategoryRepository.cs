using System.Collections.Generic;
using System.Linq.Expressions;
using System.Configuration;using System.ServiceModel;
using System.Data.Entity;

using DataAccess.Repository;
using IDataAccess.Models;
using PrileTor.ICRUDS;
using PrileTor.CRUDS;
using PrileTor.ICRUDS.Extension;

namespace DataAccess.Repositories.List
{
    /// <summary>
    /// Session Repository Implementation for WCF web-services as Attributes Aware
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionCategoryRepository : CategoryRepository, IWCFSessionService<Category>
    {
    }
}
