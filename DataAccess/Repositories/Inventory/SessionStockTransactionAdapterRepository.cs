/*
 * Serves stock-transaction adapter records per WCF session, caching one repository across a
 * client's calls. The default comes from the parameterless StockTransactionRepository constructor
 * and is flagged unauthenticated when a DataSecurity connection string is configured. A search
 * targeting Authenticate can replace it with a repository on a per-client connection, which later
 * calls in the session reuse.
 */
using System;
using System.Linq;
using PrileTor.CRUDS.Repository;//Base class repositories
using System.ServiceModel;
using DataAccess.Repository;
using PrileTor.ICRUDS;
using IDataAccess.Models.AdapterType;
using PrileTor.ICRUDS.Extension;
namespace DataAccess.Repositories.Inventory {
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionStockTransactionAdapterRepository : StockTransactionAdapterRepository, IWCFSessionService<StockTransaction> {

	#region Override Methods
		/// <summary>
		/// Null until GetRepository or a successful AuthenticateRepository assigns it.
		/// </summary>
		private EntityRepository<IDataAccess.Models.StockTransaction> m_EntityRepository = null;
		protected override EntityRepository<IDataAccess.Models.StockTransaction> GetRepository() {
			if (m_EntityRepository == null) {
				m_EntityRepository = new StockTransactionRepository();
				if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null) {
				   ((StockTransactionRepository)m_EntityRepository).SetAuthenticationStatus(false);
				}
			}
			return m_EntityRepository;
		}

		/// <summary>
		/// A case-insensitive Authenticate target returns AuthenticateRepository's 0 or 1 boxed as
		/// object; other targets defer to the base.
		/// </summary>
		public override object MethodSearchObject(SearchInput inputObject, string target) {
			String detectSessionId = OperationContext.Current.SessionId;
			if (target.Equals("Authenticate", StringComparison.OrdinalIgnoreCase)) {
				return AuthenticateRepository(inputObject);
			}
			return base.MethodSearchObject(inputObject, target);
		}

		/// <summary>
		/// Succeeds only when EnableSecurity reads false, DataSecurity has a value, and key is
		/// non-empty and names an AuthorizedClient with Override true whose Password equals
		/// keyword. An Override of null counts as false.
		/// </summary>
		public int AuthenticateRepository(SearchInput searchInput) {
			
				if (!bool.Parse(System.Configuration.ConfigurationManager.AppSettings["EnableSecurity"])) {
						if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null) {
						
						if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString)) {
							IDataAccess.Models.AuthorizedClient authClient = null;
							
										  if (!string.IsNullOrEmpty(searchInput.key)) {
											  using (POSEntities db = new POSEntities()) {
												  authClient = db.AuthorizedClients.Where(l => l.Username.Equals(searchInput.key, StringComparison.OrdinalIgnoreCase)).SingleOrDefault();
											  }
										  }
									   
							if (authClient != null) {
								if ((authClient.Override ?? false) && string.Equals(authClient.Password, searchInput.keyword)) {
								  POSEntities dbContext = new POSEntities();
								  dbContext.Database.Connection.ConnectionString = string.Format(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString, searchInput.key, authClient.Password);
								  // Unlike the default, the authenticated repository gets this
								  // related-objects string and a context whose connection string
								  // is the DataSecurity template with key as {0} and the password
								  // as {1}.
								  m_EntityRepository = new StockTransactionRepository(dbContext, "read:StockPurchaseds,StockPayments", false);
								  ((StockTransactionRepository)m_EntityRepository).SetAuthenticationStatus(true);
								  
								 return 1;
								}
							}
						}
						
			}
			}
			return 0;
		}
	#endregion
    }
}
