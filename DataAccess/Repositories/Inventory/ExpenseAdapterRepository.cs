/*
 * Converts expense records between the data-model Expense and its AdapterType.Expense form, and
 * exposes several repositories as per-session WCF services. ExpenseAdapterRepository gives its
 * AdapterRepository base a fresh ExpenseRepository and four copy routines, single and list, in
 * both directions. These copy scalar fields one by one and rebuild Place and ExpenseType as new
 * child objects. The Session classes add PerSession behavior and an IWCFSessionService contract to
 * existing repositories. The Company, Expense, Product and SalesTransaction adapter variants cache
 * their entity repository in a field and route a search target of "Authenticate" to
 * AuthenticateRepository. When that succeeds, it replaces the cached repository, so later
 * GetRepository calls in the same session return the replacement.
 */
using IDataAccess.Models;
using AdapterType = IDataAccess.Models.AdapterType;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using PrileTor.CRUDS.Repository;
using PrileTor.ICRUDS.Extension;
using DataAccess.Repository;

namespace DataAccess.Repositories.Inventory
{
    /// <summary>
    /// Class ExpenseAdapterRepository
    /// </summary>
    public class ExpenseAdapterRepository : AdapterRepository<AdapterType.Expense, Expense>
    {
        /// <summary>
        /// Builds a new ExpenseRepository on every call and keeps no reference to it;
        /// SessionExpenseAdapterRepository overrides this to keep one per session.
        /// </summary>
        protected override EntityRepository<Expense> GetRepository()
        {
            return new ExpenseRepository();
        }
        /// <summary>
        /// Maps a data-model Expense to its adapter form and returns null for null input. The
        /// result's Place and ExpenseType are never null. For example, an Expense with PlaceID 7
        /// and Place null yields PlaceID 7 and a Place whose UID, Name, Description and RowVersion
        /// hold their default values.
        /// </summary>
        protected override AdapterType.Expense GetAdapterEntity(Expense contentObject)
        {
            if (contentObject == null)
                return null;
            // Both children are created before the null checks so the result always carries them;
            // only the four fields UID, Name, Description and RowVersion are copied into each.
            AdapterType.Place place = new AdapterType.Place();
            AdapterType.ExpenseType expenseType = new AdapterType.ExpenseType();
            if (contentObject.Place != null)
            {
                place.UID = contentObject.Place.UID;
                place.Name = contentObject.Place.Name;
                place.Description = contentObject.Place.Description;
                place.RowVersion = contentObject.Place.RowVersion;
            }
            if (contentObject.ExpenseType != null)
            {
                expenseType.UID = contentObject.ExpenseType.UID;
                expenseType.Name = contentObject.ExpenseType.Name;
                expenseType.Description = contentObject.ExpenseType.Description;
                expenseType.RowVersion = contentObject.ExpenseType.RowVersion;
            }
            // The same twelve members are copied back by GetEFEntity, so a value mapped there and
            // back keeps every listed field, including the parent and child RowVersion values.
            return new AdapterType.Expense
            {
                UID = contentObject.UID,
                Amount = contentObject.Amount,
                RemainingAmount = contentObject.RemainingAmount,
                Description = contentObject.Description,
                ExpenseID = contentObject.ExpenseID,
                ExpenseTime = contentObject.ExpenseTime,
                IncomeTax = contentObject.IncomeTax,
                PlaceID = contentObject.PlaceID,
                SalesTax = contentObject.SalesTax,
                ExpenseType = expenseType,
                Place = place,
                RowVersion = contentObject.RowVersion
            };
        }
        /// <summary>
        /// Reverse of GetAdapterEntity, returning null for null input. The Place and ExpenseType it
        /// attaches are new instances filled only with the four copied fields, or left with default
        /// values when the adapter child is null.
        /// </summary>
        protected override Expense  GetEFEntity(AdapterType.Expense contentObject)
        {
            if (contentObject == null)
                return null;
            IDataAccess.Models.Place place = new IDataAccess.Models.Place();
            IDataAccess.Models.ExpenseType expenseType = new IDataAccess.Models.ExpenseType();
            if (contentObject.Place != null)
            {
                // The local input is scoped to this block, which lets the ExpenseType block below
                // reuse the same name.
                IDataAccess.Models.AdapterType.Place input = contentObject.Place;
                place.UID = input.UID;
                place.Name = input.Name;
                place.Description = input.Description;
                place.RowVersion = input.RowVersion;
            }
            if (contentObject.ExpenseType != null)
            {
                IDataAccess.Models.AdapterType.ExpenseType input = contentObject.ExpenseType;
                expenseType.UID = input.UID;
                expenseType.Name = input.Name;
                expenseType.Description = input.Description;
                expenseType.RowVersion = input.RowVersion;
            }
            // PlaceID is copied on its own and is not checked against Place.UID, so the two can
            // disagree if the caller sent them that way.
            return new Expense
            {
                UID = contentObject.UID,
                Amount = contentObject.Amount,
                RemainingAmount = contentObject.RemainingAmount,
                Description = contentObject.Description,
                ExpenseID = contentObject.ExpenseID,
                ExpenseTime = contentObject.ExpenseTime,
                IncomeTax = contentObject.IncomeTax,
                PlaceID = contentObject.PlaceID,
                SalesTax = contentObject.SalesTax,
                ExpenseType = expenseType,
                Place = place,
                RowVersion = contentObject.RowVersion
            };
        }
        /// <summary>
        /// List form of GetAdapterEntity with the same per-item mapping. A null list gives null, an
        /// empty list gives a new empty list, and item order is kept. For example, three expenses
        /// where the second has ExpenseType null give three adapter items, the second holding an
        /// empty ExpenseType.
        /// </summary>
        protected override List<AdapterType.Expense> GetAdapterList(List<Expense> list)
        {
            if (list == null)
                return null;
            List<AdapterType.Expense> expenses = new List<AdapterType.Expense>();
            foreach (Expense expense in list)
            {
               // New child objects are made for every item, so no two results share a Place or
               // ExpenseType even when several source items reference the same one.
               AdapterType.Place place = new AdapterType.Place();
               AdapterType.ExpenseType expenseType = new AdapterType.ExpenseType();
                if (expense.Place != null)
                {
                    place.UID = expense.Place.UID;
                    place.Name = expense.Place.Name;
                    place.Description = expense.Place.Description;
                    place.RowVersion = expense.Place.RowVersion;
                }
                if (expense.ExpenseType != null)
                {
                    expenseType.UID = expense.ExpenseType.UID;
                    expenseType.Name = expense.ExpenseType.Name;
                    expenseType.Description = expense.ExpenseType.Description;
                    expenseType.RowVersion = expense.ExpenseType.RowVersion;
                }
                expenses.Add(new AdapterType.Expense
                {
                    UID = expense.UID,
                    Amount = expense.Amount,
                    RemainingAmount = expense.RemainingAmount,
                    Description = expense.Description,
                    ExpenseID = expense.ExpenseID,
                    ExpenseTime = expense.ExpenseTime,
                    IncomeTax = expense.IncomeTax,
                    PlaceID = expense.PlaceID,
                    SalesTax = expense.SalesTax,
                    Place = place,
                    ExpenseType = expenseType,
                    RowVersion = expense.RowVersion
                });
            }
            return expenses;
        }
        /// <summary>
        /// List form of GetEFEntity: null gives null, order is kept, and each item gets its own new
        /// Place and ExpenseType filled as in the single-item method.
        /// </summary>
        protected override List<Expense> GetEFList(List<AdapterType.Expense> list)
        {
            if (list == null)
                return null;
            // The returned list is always a new list, never the one passed in.
            List<Expense> expenses = new List<Expense>();
            foreach (AdapterType.Expense expense in list)
            {
                IDataAccess.Models.Place place = new IDataAccess.Models.Place();
                IDataAccess.Models.ExpenseType expenseType = new IDataAccess.Models.ExpenseType();
                if (expense.Place != null)
                {
                    IDataAccess.Models.AdapterType.Place input = expense.Place;
                    place.UID = input.UID;
                    place.Name = input.Name;
                    place.Description = input.Description;
                    place.RowVersion = input.RowVersion;
                }
                if (expense.ExpenseType != null)
                {
                    IDataAccess.Models.AdapterType.ExpenseType input = expense.ExpenseType;
                    expenseType.UID = input.UID;
                    expenseType.Name = input.Name;
                    expenseType.Description = input.Description;
                    expenseType.RowVersion = input.RowVersion;
                }
                expenses.Add(new Expense
                {
                    UID = expense.UID,
                    Amount = expense.Amount,
                    RemainingAmount = expense.RemainingAmount,
                    Description = expense.Description,
                    ExpenseID = expense.ExpenseID,
                    ExpenseTime = expense.ExpenseTime,
                    IncomeTax = expense.IncomeTax,
                    PlaceID = expense.PlaceID,
                    SalesTax = expense.SalesTax,
                    Place = place,
                    ExpenseType = expenseType,
                    RowVersion = expense.RowVersion
                });
            }
            return expenses;
        }
    }

    /// <summary>
    /// With InstanceContextMode.PerSession, WCF keeps one instance of the class for each client
    /// session, so instance fields survive across that session's calls. This class adds that
    /// behavior and the IWCFSessionService&lt;AuthorizedClient&gt; contract to
    /// AuthorizedClientRepository.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionAuthorizedClientRepository : AuthorizedClientRepository, IWCFSessionService<AuthorizedClient>
    {
        /// <summary>
        /// Public parameterless constructor so WCF can create the instance for each new session.
        /// </summary>
        public SessionAuthorizedClientRepository()
        { }
    }

    /// <summary>
    /// Per-session service form of CODSaleRepository, exposed through
    /// IWCFSessionService&lt;CODSale&gt;, with no members of its own.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionCODSaleRepository : CODSaleRepository, IWCFSessionService<CODSale>
    {
        public SessionCODSaleRepository()
        { }
    }

    /// <summary>
    /// Per-session Company adapter service that can swap its entity repository for one opened with
    /// caller-specific credentials. Because the instance lives for the whole session, the swap
    /// lasts until the session ends.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionCompanyAdapterRepository : CompanyAdapterRepository, IWCFSessionService<AdapterType.Company>
    {
        /// <summary>
        /// Null until the first GetRepository call or a successful AuthenticateRepository;
        /// whichever runs sets it, and the later one replaces the earlier value.
        /// </summary>
        private EntityRepository<IDataAccess.Models.Company> m_EntityRepository = null;
        /// <summary>
        /// Creates one CompanyRepository on first use and returns that same object afterwards. When
        /// a DataSecurity connection string entry exists, the new repository is marked with
        /// authentication status false; it stays in use until AuthenticateRepository succeeds.
        /// </summary>
        protected override EntityRepository<Company> GetRepository()
        {
            if (m_EntityRepository == null)
            {
                m_EntityRepository = new CompanyRepository();
                // Only the entry's presence is tested here, so an entry with an empty connection
                // string still triggers the false status, while AuthenticateRepository also
                // requires it to be non-empty.
                if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    ((CompanyRepository)m_EntityRepository).SetAuthenticationStatus(false);
                }
            }
            return m_EntityRepository;
        }
        /// <summary>
        /// Intercepts the target "Authenticate", compared without regard to case, and returns
        /// AuthenticateRepository's int boxed as object; every other target goes to the base. A
        /// null target throws NullReferenceException at Equals.
        /// </summary>
        public override object MethodSearchObject(PrileTor.ICRUDS.SearchInput inputObject, string target)
        {
            if (target.Equals("Authenticate", System.StringComparison.OrdinalIgnoreCase))
            {
                return AuthenticateRepository(inputObject);
            }
            else
                return base.MethodSearchObject(inputObject, target);
        }
        /// <summary>
        /// Returns 1 after replacing the cached repository and 0 otherwise. The checks run in
        /// order: EnableSecurity parses as false, DataSecurity exists with a non-empty connection
        /// string, key is non-empty and matches one AuthorizedClient, Override is true, and
        /// Password equals keyword. bool.Parse throws if EnableSecurity is missing or not boolean
        /// text.
        /// </summary>
        public int AuthenticateRepository(PrileTor.ICRUDS.SearchInput searchInput)
        {
            // With EnableSecurity parsed as true, this returns 0 at once and leaves the cached
            // repository untouched.
            if (!bool.Parse(System.Configuration.ConfigurationManager.AppSettings["EnableSecurity"]))
            {
                if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString))
                    {
                        AuthorizedClient client = null;
                        // A null or empty key skips the lookup, leaving client null and the result
                        // 0.
                        if (!string.IsNullOrEmpty(searchInput.key))
                        {
                            // The lookup uses its own context, disposed before the credentials are
                            // compared.
                            using (POSEntities db = new POSEntities())
                            {
                                // SingleOrDefault gives null when no username matches and throws
                                // InvalidOperationException when more than one does.
                                client = db.AuthorizedClients.Where(l => l.Username.Equals(searchInput.key, System.StringComparison.OrdinalIgnoreCase)).SingleOrDefault();
                            }
                        }
                        if (client!=null) 
                        { 
                        // A null Override counts as false. The password test is an ordinal,
                        // case-sensitive string.Equals, so "Abc" and "abc" do not match.
                        if ((client.Override.HasValue ? client.Override.Value : false) && string.Equals(client.Password, searchInput.keyword))
                        {
                            // This context is not disposed here because it is handed to the
                            // repository stored in m_EntityRepository, which outlives this call.
                            POSEntities entities = new POSEntities();
                            // The DataSecurity connection string serves as a composite format
                            // template: {0} receives the key and {1} the stored password. A
                            // template with a higher placeholder index or unescaped braces makes
                            // string.Format throw FormatException.
                            entities.Database.Connection.ConnectionString = string.Format(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString, searchInput.key, client.Password);
                            // Replacing the field means later GetRepository calls in this session
                            // return this repository, marked with authentication status true; the
                            // Company variant passes an empty string as the second argument.
                            m_EntityRepository = new CompanyRepository(entities, "", false);
                            ((CompanyRepository)m_EntityRepository).SetAuthenticationStatus(true);
                            return 1;
                        }
                        }
                    }
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Per-session service form of CompanyRepository through IWCFSessionService&lt;Company&gt;;
    /// unlike SessionCompanyAdapterRepository it adds no Authenticate handling.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionCompanyRepository : CompanyRepository, IWCFSessionService<Company>
    {
        public SessionCompanyRepository()
        { }
    }

    /// <summary>
    /// Expense counterpart of SessionCompanyAdapterRepository with the same caching, Authenticate
    /// routing and checks, built on ExpenseAdapterRepository so its mapping methods still apply.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionExpenseAdapterRepository : ExpenseAdapterRepository, IWCFSessionService<AdapterType.Expense>
    {
        /// <summary>
        /// Lets GetRepository return one ExpenseRepository per session instead of the new one per
        /// call that ExpenseAdapterRepository gives.
        /// </summary>
        private EntityRepository<IDataAccess.Models.Expense> m_EntityRepository = null;
        /// <summary>
        /// Same lazy creation and DataSecurity marking as the Company variant, with
        /// ExpenseRepository in its place.
        /// </summary>
        protected override EntityRepository<Expense> GetRepository()
        {
            if (m_EntityRepository == null)
            {
                m_EntityRepository = new ExpenseRepository();
                if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    ((ExpenseRepository)m_EntityRepository).SetAuthenticationStatus(false);
                }
            }
            return m_EntityRepository;
        }
        /// <summary>
        /// Routes "Authenticate" the same way as the Company variant; other targets reach the base.
        /// </summary>
        public override object MethodSearchObject(PrileTor.ICRUDS.SearchInput inputObject, string target)
        {
            System.String sessid = OperationContext.Current.SessionId;
            if (target.Equals("Authenticate", System.StringComparison.OrdinalIgnoreCase))
            {
                return AuthenticateRepository(inputObject);
            }
            else
                return base.MethodSearchObject(inputObject, target);
        }
        /// <summary>
        /// Same checks, order and results as the Company variant: 1 after swapping in an
        /// ExpenseRepository marked authenticated, 0 otherwise.
        /// </summary>
        public int AuthenticateRepository(PrileTor.ICRUDS.SearchInput searchInput)
        {
            if (!bool.Parse(System.Configuration.ConfigurationManager.AppSettings["EnableSecurity"]))
            {
                if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString))
                    {
                        AuthorizedClient client = null;
                        if (!string.IsNullOrEmpty(searchInput.key))
                        {
                            using (POSEntities db = new POSEntities())
                            {
                                client = db.AuthorizedClients.Where(l => l.Username.Equals(searchInput.key, System.StringComparison.OrdinalIgnoreCase)).SingleOrDefault();
                            }
                        }
                        if (client!=null) 
                        { 
                        if ((client.Override.HasValue ? client.Override.Value : false) && string.Equals(client.Password, searchInput.keyword))
                        {
                            POSEntities entities = new POSEntities();
                            entities.Database.Connection.ConnectionString = string.Format(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString, searchInput.key, client.Password);
                            // Passes "ExpenseType,Place" as the second argument, naming the same
                            // two children that the mapping methods copy; the Company and Product
                            // variants pass an empty string.
                            m_EntityRepository = new ExpenseRepository(entities, "ExpenseType,Place", false);
                            ((ExpenseRepository)m_EntityRepository).SetAuthenticationStatus(true);
                            return 1;
                        }
                        }
                    }
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Per-session service form of ExpenseRepository through IWCFSessionService&lt;Expense&gt;,
    /// with no members of its own.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionExpenseRepository : ExpenseRepository, IWCFSessionService<Expense>
    {
        public SessionExpenseRepository()
        { }
    }

    /// <summary>
    /// Product counterpart of SessionCompanyAdapterRepository, caching a ProductRepository per
    /// session and replacing it on a successful Authenticate.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionProductAdapterRepository : ProductAdapterRepository, IWCFSessionService<AdapterType.Product>
    {
        private EntityRepository<IDataAccess.Models.Product> m_EntityRepository = null;
        /// <summary>
        /// Creates and caches the default ProductRepository, marked with authentication status
        /// false when the DataSecurity entry exists.
        /// </summary>
        protected override EntityRepository<Product> GetRepository()
        {
            if (m_EntityRepository == null)
            {
                m_EntityRepository = new ProductRepository();
                if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    ((ProductRepository)m_EntityRepository).SetAuthenticationStatus(false);
                }
            }
            return m_EntityRepository;
        }
        public override object MethodSearchObject(PrileTor.ICRUDS.SearchInput inputObject, string target)
        {
            System.String sessid = OperationContext.Current.SessionId;// for a particular session
            if (target.Equals("Authenticate", System.StringComparison.OrdinalIgnoreCase))
            {
                return AuthenticateRepository(inputObject);
            }
            else
                return base.MethodSearchObject(inputObject, target);
        }
        /// <summary>
        /// Same checks and results as the Company variant, returning 1 only after the authenticated
        /// ProductRepository is stored.
        /// </summary>
        public int AuthenticateRepository(PrileTor.ICRUDS.SearchInput searchInput)
        {
            if (!bool.Parse(System.Configuration.ConfigurationManager.AppSettings["EnableSecurity"]))
            {
                if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString))
                    {
                        AuthorizedClient client = null;
                        if (!string.IsNullOrEmpty(searchInput.key))
                        {
                            using (POSEntities db = new POSEntities())
                            {
                                client = db.AuthorizedClients.Where(l => l.Username.Equals(searchInput.key, System.StringComparison.OrdinalIgnoreCase)).SingleOrDefault();
                            }
                        }
                        if (client!=null) 
                        { 
                        if ((client.Override.HasValue ? client.Override.Value : false) && string.Equals(client.Password, searchInput.keyword))
                        {
                            POSEntities entities = new POSEntities();
                            entities.Database.Connection.ConnectionString = string.Format(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString, searchInput.key, client.Password);
                            // Passes an empty string as the second argument, as the Company
                            // variant does.
                            m_EntityRepository = new ProductRepository(entities, "", false);
                            ((ProductRepository)m_EntityRepository).SetAuthenticationStatus(true);
                            return 1;
                        }
                        }
                    }
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Per-session service form of ProductRepository through IWCFSessionService&lt;Product&gt;.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionProductRepository : ProductRepository, IWCFSessionService<Product>
    {
        public SessionProductRepository()
        { }
    }

    /// <summary>
    /// Per-session service form of ReportRepository; its contract type is the adapter
    /// SummaryReportItem rather than a data-model entity.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionReportRepository : ReportRepository, IWCFSessionService<AdapterType.SummaryReportItem>
    {
        public SessionReportRepository()
        { }
    }

    /// <summary>
    /// Per-session service form of SalesPaymentRepository through
    /// IWCFSessionService&lt;SalesPayment&gt;.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionSalesPaymentRepository : SalesPaymentRepository, IWCFSessionService<SalesPayment>
    {
        public SessionSalesPaymentRepository()
        { }
    }

    /// <summary>
    /// SalesTransaction counterpart of SessionCompanyAdapterRepository, caching a
    /// SalesTransactionRepository per session and replacing it on a successful Authenticate.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionSalesTransactionAdapterRepository : SalesTransactionAdapterRepository, IWCFSessionService<AdapterType.SalesTransaction>
    {
        private EntityRepository<IDataAccess.Models.SalesTransaction> m_EntityRepository = null;
        /// <summary>
        /// Creates and caches the default SalesTransactionRepository, marked with authentication
        /// status false when the DataSecurity entry exists.
        /// </summary>
        protected override EntityRepository<SalesTransaction> GetRepository()
        {
            if (m_EntityRepository == null)
            {
                m_EntityRepository = new SalesTransactionRepository();
                if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    ((SalesTransactionRepository)m_EntityRepository).SetAuthenticationStatus(false);
                }
            }
            return m_EntityRepository;
        }
        public override object MethodSearchObject(PrileTor.ICRUDS.SearchInput inputObject, string target)
        {
            System.String sessid = OperationContext.Current.SessionId;// for a particular session
            if (target.Equals("Authenticate", System.StringComparison.OrdinalIgnoreCase))
            {
                return AuthenticateRepository(inputObject);
            }
            else
                return base.MethodSearchObject(inputObject, target);
        }
        /// <summary>
        /// Same checks and results as the Company variant, returning 1 only after the authenticated
        /// SalesTransactionRepository is stored.
        /// </summary>
        public int AuthenticateRepository(PrileTor.ICRUDS.SearchInput searchInput)
        {
            if (!bool.Parse(System.Configuration.ConfigurationManager.AppSettings["EnableSecurity"]))
            {
                if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString))
                    {
                        AuthorizedClient client = null;
                        if (!string.IsNullOrEmpty(searchInput.key))
                        {
                            using (POSEntities db = new POSEntities())
                            {
                                client = db.AuthorizedClients.Where(l => l.Username.Equals(searchInput.key, System.StringComparison.OrdinalIgnoreCase)).SingleOrDefault();
                            }
                        }
                        if (client!=null) 
                        { 
                        if ((client.Override.HasValue ? client.Override.Value : false) && string.Equals(client.Password, searchInput.keyword))
                        {
                            POSEntities entities = new POSEntities();
                            entities.Database.Connection.ConnectionString = string.Format(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString, searchInput.key, client.Password);
                            // Passes "read:SalesPayments,StockSolds" as the second argument, where
                            // the Expense variant passes "ExpenseType,Place" and the Company and
                            // Product variants pass an empty string.
                            m_EntityRepository = new SalesTransactionRepository(entities, "read:SalesPayments,StockSolds", false);
                            ((SalesTransactionRepository)m_EntityRepository).SetAuthenticationStatus(true);
                            return 1;
                        }
                        }
                    }
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Per-session service form of SalesTransactionRepository through
    /// IWCFSessionService&lt;SalesTransaction&gt;, with no Authenticate handling.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionSalesTransactionRepository : SalesTransactionRepository, IWCFSessionService<SalesTransaction>
    {
        public SessionSalesTransactionRepository()
        { }
    }

    /// <summary>
    /// Per-session service form of StockBatchRepository through
    /// IWCFSessionService&lt;StockBatch&gt;.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionStockBatchRepository : StockBatchRepository, IWCFSessionService<StockBatch>
    {
        public SessionStockBatchRepository()
        { }
    }

    /// <summary>
    /// Per-session service form of StockPaymentRepository through
    /// IWCFSessionService&lt;StockPayment&gt;; its constructor, like the others, only lets WCF
    /// create one instance per session.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionStockPaymentRepository : StockPaymentRepository, IWCFSessionService<StockPayment>
    {
        public SessionStockPaymentRepository()
        { }
    }
}
