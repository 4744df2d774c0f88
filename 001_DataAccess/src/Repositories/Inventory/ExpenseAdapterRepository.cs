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
        protected override EntityRepository<Expense> GetRepository()
        {
            return new ExpenseRepository();
        }
        protected override AdapterType.Expense GetAdapterEntity(Expense contentObject)
        {
            if (contentObject == null)
                return null;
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
        protected override Expense  GetEFEntity(AdapterType.Expense contentObject)
        {
            if (contentObject == null)
                return null;
            IDataAccess.Models.Place place = new IDataAccess.Models.Place();
            IDataAccess.Models.ExpenseType expenseType = new IDataAccess.Models.ExpenseType();
            if (contentObject.Place != null)
            {
                IDataAccess.Models.AdapterType.Place input =( IDataAccess.Models.AdapterType.Place)contentObject.Place;
                place.UID = input.UID;
                place.Name = input.Name;
                place.Description = input.Description;
                place.RowVersion = input.RowVersion;
            }
            if (contentObject.ExpenseType != null)
            {
                IDataAccess.Models.AdapterType.ExpenseType input = (IDataAccess.Models.AdapterType.ExpenseType)(contentObject.ExpenseType);
                expenseType.UID = input.UID;
                expenseType.Name = input.Name;
                expenseType.Description = input.Description;
                expenseType.RowVersion = input.RowVersion;
            }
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
        protected override List<AdapterType.Expense> GetAdapterList(List<Expense> list)
        {
            if (list == null)
                return null;
            List<AdapterType.Expense> colors = new List<AdapterType.Expense>();
            foreach (Expense color in list)
            {
               AdapterType.Place place = new AdapterType.Place();
               AdapterType.ExpenseType expenseType = new AdapterType.ExpenseType();
                if (color.Place != null)
                {
                    place.UID = color.Place.UID;
                    place.Name = color.Place.Name;
                    place.Description = color.Place.Description;
                    place.RowVersion = color.Place.RowVersion;
                }
                if (color.ExpenseType != null)
                {
                    expenseType.UID = color.ExpenseType.UID;
                    expenseType.Name = color.ExpenseType.Name;
                    expenseType.Description = color.ExpenseType.Description;
                    expenseType.RowVersion = color.ExpenseType.RowVersion;
                }
                colors.Add(new AdapterType.Expense
                {
                    UID = color.UID,
                    Amount = color.Amount,
                    RemainingAmount = color.RemainingAmount,
                    Description = color.Description,
                    ExpenseID = color.ExpenseID,
                    ExpenseTime = color.ExpenseTime,
                    IncomeTax = color.IncomeTax,
                    PlaceID = color.PlaceID,
                    SalesTax = color.SalesTax,
                    Place = place,
                    ExpenseType = expenseType,
                    RowVersion = color.RowVersion
                });
            }
            return colors;
        }
        protected override List<Expense> GetEFList(List<AdapterType.Expense> list)
        {
            if (list == null)
                return null;
            List<Expense> colors = new List<Expense>();
            foreach (AdapterType.Expense color in list)
            {
                IDataAccess.Models.Place place = new IDataAccess.Models.Place();
                IDataAccess.Models.ExpenseType expenseType = new IDataAccess.Models.ExpenseType();
                if (color.Place != null)
                {
                    IDataAccess.Models.AdapterType.Place input = (IDataAccess.Models.AdapterType.Place)(color.Place);
                    place.UID = input.UID;
                    place.Name = input.Name;
                    place.Description = input.Description;
                    place.RowVersion = input.RowVersion;
                }
                if (color.ExpenseType != null)
                {
                    IDataAccess.Models.AdapterType.ExpenseType input = (IDataAccess.Models.AdapterType.ExpenseType)(color.ExpenseType);
                    expenseType.UID = input.UID;
                    expenseType.Name = input.Name;
                    expenseType.Description = input.Description;
                    expenseType.RowVersion = input.RowVersion;
                }
                colors.Add(new Expense
                {
                    UID = color.UID,
                    Amount = color.Amount,
                    RemainingAmount = color.RemainingAmount,
                    Description = color.Description,
                    ExpenseID = color.ExpenseID,
                    ExpenseTime = color.ExpenseTime,
                    IncomeTax = color.IncomeTax,
                    PlaceID = color.PlaceID,
                    SalesTax = color.SalesTax,
                    Place = place,
                    ExpenseType = expenseType,
                    RowVersion = color.RowVersion
                });
            }
            return colors;
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionAuthorizedClientRepository : AuthorizedClientRepository, IWCFSessionService<AuthorizedClient>
    {
        public SessionAuthorizedClientRepository()
        { }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionCODSaleRepository : CODSaleRepository, IWCFSessionService<CODSale>
    {
        public SessionCODSaleRepository()
        { }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionCompanyAdapterRepository : CompanyAdapterRepository, IWCFSessionService<AdapterType.Company>
    {
        private EntityRepository<IDataAccess.Models.Company> m_EntityRepository = null;
        protected override EntityRepository<Company> GetRepository()
        {
            if (m_EntityRepository == null)
            {
                m_EntityRepository = new CompanyRepository();
                if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    ((CompanyRepository)m_EntityRepository).SetAuthenticationStatus(false);
                }
            }
            return m_EntityRepository;
        }
        public override object MethodSearchObject(PrileTor.ICRUDS.SearchInput inputObject, string target)
        {
            if (target.Equals("Authenticate", System.StringComparison.OrdinalIgnoreCase))
            {
                return AuthenticateRepository(inputObject);
            }
            else
                return base.MethodSearchObject(inputObject, target);
        }
        public int AuthenticateRepository(PrileTor.ICRUDS.SearchInput searchInput)
        {
            if (!bool.Parse(System.Configuration.ConfigurationManager.AppSettings["EnableSecurity"]))
            {
                if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString))
                    {
                        AuthorizedClient role = null;
                        if (!string.IsNullOrEmpty(searchInput.key))
                        {
                            using (POSEntities db = new POSEntities())
                            {
                                role = db.AuthorizedClients.Where(l => l.Username.Equals(searchInput.key, System.StringComparison.OrdinalIgnoreCase)).SingleOrDefault();
                            }
                        }
                        if (role!=null) 
                        { 
                        if ((role.Override.HasValue ? role.Override.Value : false) && string.Equals(role.Password, searchInput.keyword))
                        {
                            POSEntities entities = new POSEntities();
                            entities.Database.Connection.ConnectionString = string.Format(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString, searchInput.key, role.Password);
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

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionCompanyRepository : CompanyRepository, IWCFSessionService<Company>
    {
        public SessionCompanyRepository()
        { }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionExpenseAdapterRepository : ExpenseAdapterRepository, IWCFSessionService<AdapterType.Expense>
    {
        private EntityRepository<IDataAccess.Models.Expense> m_EntityRepository = null;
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
        public int AuthenticateRepository(PrileTor.ICRUDS.SearchInput searchInput)
        {
            if (!bool.Parse(System.Configuration.ConfigurationManager.AppSettings["EnableSecurity"]))
            {
                if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString))
                    {
                        AuthorizedClient role = null;
                        if (!string.IsNullOrEmpty(searchInput.key))
                        {
                            using (POSEntities db = new POSEntities())
                            {
                                role = db.AuthorizedClients.Where(l => l.Username.Equals(searchInput.key, System.StringComparison.OrdinalIgnoreCase)).SingleOrDefault();
                            }
                        }
                        if (role!=null) 
                        { 
                        if ((role.Override.HasValue ? role.Override.Value : false) && string.Equals(role.Password, searchInput.keyword))
                        {
                            POSEntities entities = new POSEntities();
                            entities.Database.Connection.ConnectionString = string.Format(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString, searchInput.key, role.Password);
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

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionExpenseRepository : ExpenseRepository, IWCFSessionService<Expense>
    {
        public SessionExpenseRepository()
        { }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionProductAdapterRepository : ProductAdapterRepository, IWCFSessionService<AdapterType.Product>
    {
        private EntityRepository<IDataAccess.Models.Product> m_EntityRepository = null;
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
            System.String sessid = OperationContext.Current.SessionId;// for a particular sesiion
            if (target.Equals("Authenticate", System.StringComparison.OrdinalIgnoreCase))
            {
                return AuthenticateRepository(inputObject);
            }
            else
                return base.MethodSearchObject(inputObject, target);
        }
        public int AuthenticateRepository(PrileTor.ICRUDS.SearchInput searchInput)
        {
            if (!bool.Parse(System.Configuration.ConfigurationManager.AppSettings["EnableSecurity"]))
            {
                if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString))
                    {
                        AuthorizedClient role = null;
                        if (!string.IsNullOrEmpty(searchInput.key))
                        {
                            using (POSEntities db = new POSEntities())
                            {
                                role = db.AuthorizedClients.Where(l => l.Username.Equals(searchInput.key, System.StringComparison.OrdinalIgnoreCase)).SingleOrDefault();
                            }
                        }
                        if (role!=null) 
                        { 
                        if ((role.Override.HasValue ? role.Override.Value : false) && string.Equals(role.Password, searchInput.keyword))
                        {
                            POSEntities entities = new POSEntities();
                            entities.Database.Connection.ConnectionString = string.Format(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString, searchInput.key, role.Password);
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

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionProductRepository : ProductRepository, IWCFSessionService<Product>
    {
        public SessionProductRepository()
        { }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionReportRepository : ReportRepository, IWCFSessionService<AdapterType.SummaryReportItem>
    {
        public SessionReportRepository()
        { }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionSalesPaymentRepository : SalesPaymentRepository, IWCFSessionService<SalesPayment>
    {
        public SessionSalesPaymentRepository()
        { }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionSalesTransactionAdapterRepository : SalesTransactionAdapterRepository, IWCFSessionService<AdapterType.SalesTransaction>
    {
        private EntityRepository<IDataAccess.Models.SalesTransaction> m_EntityRepository = null;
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
            System.String sessid = OperationContext.Current.SessionId;// for a particular sesiion
            if (target.Equals("Authenticate", System.StringComparison.OrdinalIgnoreCase))
            {
                return AuthenticateRepository(inputObject);
            }
            else
                return base.MethodSearchObject(inputObject, target);
        }
        public int AuthenticateRepository(PrileTor.ICRUDS.SearchInput searchInput)
        {
            if (!bool.Parse(System.Configuration.ConfigurationManager.AppSettings["EnableSecurity"]))
            {
                if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
                {
                    if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString))
                    {
                        AuthorizedClient role = null;
                        if (!string.IsNullOrEmpty(searchInput.key))
                        {
                            using (POSEntities db = new POSEntities())
                            {
                                role = db.AuthorizedClients.Where(l => l.Username.Equals(searchInput.key, System.StringComparison.OrdinalIgnoreCase)).SingleOrDefault();
                            }
                        }
                        if (role!=null) 
                        { 
                        if ((role.Override.HasValue ? role.Override.Value : false) && string.Equals(role.Password, searchInput.keyword))
                        {
                            POSEntities entities = new POSEntities();
                            entities.Database.Connection.ConnectionString = string.Format(System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"].ConnectionString, searchInput.key, role.Password);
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

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionSalesTransactionRepository : SalesTransactionRepository, IWCFSessionService<SalesTransaction>
    {
        public SessionSalesTransactionRepository()
        { }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionStockBatchRepository : StockBatchRepository, IWCFSessionService<StockBatch>
    {
        public SessionStockBatchRepository()
        { }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class SessionStockPaymentRepository : StockPaymentRepository, IWCFSessionService<StockPayment>
    {
        public SessionStockPaymentRepository()
        { }
    }
}
