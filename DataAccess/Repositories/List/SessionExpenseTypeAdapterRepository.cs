/*
 * Serves ExpenseType adapter records through a per-session WCF service whose backing repository
 * can be swapped for one bound to client credentials. GetRepository lazily creates a default
 * ExpenseTypeRepository in m_EntityRepository. A MethodSearchObject call with target
 * "Authenticate" runs AuthenticateRepository, which on success replaces that field with a
 * repository on a credential-bearing connection. Because the instance lives for the session, later
 * calls in it keep using whichever repository was stored last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Configuration;using System.ServiceModel;
using System.Data.Entity;

using PrileTor.ICRUDS;
using PrileTor.CRUDS;
using PrileTor.ICRUDS.Extension;
using PrileTor.CRUDS.Repository;
using DataAccess.Repository;

using IDataAccess.Models;using IDataAccess.Models.AdapterType;

namespace DataAccess.Repositories.List
{
    /// <summary>
    /// Session Repository Implementation for WCF web-services as Attributes Aware
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionExpenseTypeAdapterRepository : ExpenseTypeAdapterRepository, IWCFSessionService<IDataAccess.Models.AdapterType.ExpenseType>
    {
        /// <summary>
        /// Instance object of EntityRepository
        /// </summary>
        private EntityRepository<IDataAccess.Models.ExpenseType> m_EntityRepository = null;
        
        /// <summary>
        /// Gets the object of EntityRepository - Overloaded to Facilitate Authentication
        /// </summary>
        protected override EntityRepository<IDataAccess.Models.ExpenseType> GetRepository()
        {
            // Built once per session instance; after a successful authentication the field is
            // already non-null, so the credential-bound repository is returned instead.
            if (m_EntityRepository == null)
            {
                m_EntityRepository = new DataAccess.Repositories.List.ExpenseTypeRepository();
                
                // With a DataSecurity entry configured, the default repository starts as
                // unauthenticated until AuthenticateRepository replaces it.
                if(ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                    ((ExpenseTypeRepository)m_EntityRepository).SetAuthenticationStatus(false);
            }
            return m_EntityRepository;
        }

        public override object MethodSearchObject(SearchInput inputObject, string target)
        {
            string sessionId = OperationContext.Current.SessionId;

            // Matching is case-insensitive, so "authenticate" also gets here; every other target
            // goes to the base handler.
            if (target.Equals("Authenticate",
                                System.StringComparison.OrdinalIgnoreCase))
            {
                return AuthenticateRepository(inputObject);
            }
            else return base.MethodSearchObject(inputObject, target);
        }

        /// <summary>
        /// Authenticate Data Repository - Sets Client Connection String with Credentials
        /// </summary>        
        public int AuthenticateRepository(SearchInput searchInput)
        {
            // Boolean.Parse throws if EnableSecurity is missing or not "true"/"false"; the
            // credential path runs only when it parses as false.
            if (!Boolean.Parse(ConfigurationManager.AppSettings["EnableSecurity"]))
            {
                if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    if (!string.IsNullOrEmpty(ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString))
                    {
                        AuthorizedClient authClient = null;

                        if (!String.IsNullOrEmpty(searchInput.key))
                        {
                            using (var db = new POSEntities())
                            {
                                // SingleOrDefault gives null when no username matches and throws
                                // if several rows match.
                                authClient = db.AuthorizedClients.
                                                                  Where(l => l.Username.Equals(searchInput.key, System.StringComparison.OrdinalIgnoreCase)).
                                                                  SingleOrDefault();
                            }
                        }

                        // A null Override counts as false, and the ordinal, case-sensitive
                        // password check fails for a null or differently cased keyword.
                        if (authClient != null)
                            if ((authClient.Override ?? false) && string.Equals(authClient.Password, searchInput.keyword))
                            {
                                var dbContext = new POSEntities();
                                // The DataSecurity string is a format template: {0} receives the
                                // username from key and {1} the stored password.
                                dbContext.Database.Connection.ConnectionString = string.Format(ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString,
                                                                                                searchInput.key, authClient.Password);

                                m_EntityRepository = new DataAccess.Repositories.List.ExpenseTypeRepository(dbContext, "", false);
                                ((ExpenseTypeRepository)m_EntityRepository).SetAuthenticationStatus(true);
                                return 1;
                            }
                    }
                }
            }
            // Reached on any failed check, so callers get 1 for success and 0 otherwise.
            return 0;
        }
    }
}
