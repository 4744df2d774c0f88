/*
 * WCF service exposing order adapters with one instance per client session, so the repository it
 * caches and that repository's authentication state last for the whole session. GetRepository
 * lazily builds an OrderRepository and marks it unauthenticated when DataSecurity is configured. A
 * client authenticates through MethodSearchObject with the target "Authenticate". On matching
 * credentials, AuthenticateRepository swaps the cached repository for one bound to a DataSecurity
 * connection and marked authenticated.
 */
using IDataAccess.Models;
using System.Linq;
using PrileTor.ICRUDS;
using IDataAccess.Models.AdapterType;
using System.Collections.Generic;
using DataAccess.Repository;
using System.Configuration;
using PrileTor.CRUDS.Repository;
using System.ServiceModel;
using PrileTor.ICRUDS.Extension;

namespace DataAccess.Repositories.Order
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionOrderAdapterRepository : OrderAdapterRepository, IWCFSessionService<IDataAccess.Models.AdapterType.Order>
    {
        /// <summary>
        /// Null until GetRepository first runs; a successful AuthenticateRepository replaces it for
        /// the rest of the session.
        /// </summary>
        EntityRepository<IDataAccess.Models.Order> m_EntityRepository = null;

        protected override EntityRepository<IDataAccess.Models.Order> GetRepository()
        {
            if (m_EntityRepository == null)
            {
                // The relatedObjects string is the same one AuthenticateRepository uses, so
                // swapping repositories keeps this setting.
                m_EntityRepository = new OrderRepository(new POSEntities(), "read,list:OrderItems");

                if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    ((OrderRepository)m_EntityRepository).SetAuthenticationStatus(false);
                }
            }
            return m_EntityRepository;
        }

        public override List<IDataAccess.Models.AdapterType.Order> List(SearchInput searchInput)
        {
            return base.List(searchInput);
        }

        public override object MethodSearchObject(SearchInput inputObject, string target)
        {
            // The target is compared ignoring case, so "authenticate" also matches; every other
            // target goes to the base.
            if (target.Equals("Authenticate", System.StringComparison.OrdinalIgnoreCase))
            {
                return this.AuthenticateRepository(inputObject);
            }
            else
                return base.MethodSearchObject(inputObject, target);
        }

        public int AuthenticateRepository(SearchInput searchInput)
        {
            // Authentication only proceeds when EnableSecurity is false; bool.Parse throws if that
            // app setting is missing or not a boolean.
            if (!bool.Parse(ConfigurationManager.AppSettings["EnableSecurity"]))
            {
                if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    if (!string.IsNullOrEmpty(ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString))
                    {
                        AuthorizedClient authorizedClient = null;
                        // An empty key leaves authorizedClient null and falls through to return 0;
                        // SingleOrDefault throws if more than one client matches the username.
                        if (!string.IsNullOrEmpty(searchInput.key))
                        {
                            using (var db = new POSEntities())
                            {
                                authorizedClient = db.AuthorizedClients.Where(l =>
                                   l.Username.Equals(searchInput.key, System.StringComparison.OrdinalIgnoreCase)
                                ).SingleOrDefault();
                            }
                        }
                        if (authorizedClient != null)
                        {
                            // The Override flag must be set and true (a null Override counts as
                            // false), and the password must match exactly, including case.
                            if (authorizedClient.Override.HasValue && authorizedClient.Override.Value
                                && string.Equals(authorizedClient.Password, searchInput.keyword))
                            {
                                POSEntities dbContext = new POSEntities();

                                // string.Format fills the DataSecurity template with the username
                                // as argument 0 and the stored password as argument 1.
                                dbContext.Database.Connection.ConnectionString =
                                    string.Format(ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString,
                                        searchInput.key,
                                        authorizedClient.Password);


                                // Replacing the cached repository makes later calls in this
                                // session use the new connection; the new context is not disposed
                                // here.
                                m_EntityRepository = new OrderRepository(dbContext, "read,list:OrderItems");

                                ((OrderRepository)m_EntityRepository).SetAuthenticationStatus(true);

                                // Returns 1 on success; any failed check ends at return 0.
                                return 1;
                            }
                        }

                    }
                }
            }

            return 0;
        }
    }
}
