/*
 * Collects local accounting records, turns each into an export query with GetExportQuery or a
 * cancel or delete variant, and sends the whole batch to a remote net.tcp WCF service in one call.
 * An empty source exports every entity type named in the keywords within the start and end times.
 * A GUID source exports the single record picked by the first keyword's field. Each record becomes
 * a SearchField named "Type[index]" and is appended in order, so child rows follow their parent
 * transaction. Progress text, including messages relayed from the WCF client, goes out through the
 * OnMessage event.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Threading;
using DataAccess.Repositories.Inventory;
using DataAccess.Repositories.List;
using IDataAccess.Models;
using PrileTor.CRUDS.Repository;
using PrileTor.ICRUDS;
using PrileTor.ICRUDS.SQLExtensions;

namespace DataAccess.Repositories.OfficeAccounting
{
    /// <summary>
    /// Save calls no base-class member here; it works only through the repository properties below
    /// and the lazily built WCF client.
    /// </summary>
    public class DataExportRepository : CRUDLMRepository<SearchInput>
    {
        /// <summary>
        /// Stays null until a caller subscribes; ReportMessage checks for that before raising it.
        /// </summary>
        public event MessagingDelegate OnMessage = null;

        /// <summary>
        /// Raises OnMessage with an empty EventArgs; with no subscriber the text is dropped and
        /// nothing fails, so Save runs the same whether or not anyone listens.
        /// </summary>
        public void ReportMessage(string message)
        {
            if (OnMessage != null)
            {
                OnMessage(message, new EventArgs());
            }
        }

        public string GetServiceAddress(string relatedAddress)
        {
            return String.Format("{0}://{1}:{2}/{3}",
                "net.tcp",
                ConfigurationManager.AppSettings["ExportIPAddress"],
                ConfigurationManager.AppSettings["ExportTCPPort"],
                relatedAddress);
        }

        /// <summary>
        /// Backing field for DataExportClient; null until the property is first read, then kept for
        /// the life of this repository.
        /// </summary>
        WCFServiceClient<SearchInput> m_DataExportClient = null;

        /// <summary>
        /// Builds the client on first access and then returns the same instance, so Save's Begin
        /// and End calls both go through one client and the message handler is attached only once.
        /// </summary>
        private WCFServiceClient<SearchInput> DataExportClient
        {
            get
            {
                if (m_DataExportClient == null)
                {
                    // The service path is fixed, and the address is read from app settings only
                    // here, when the client is first built.
                    m_DataExportClient = new WCFServiceClient<SearchInput>(ChannelsAndBindings<SearchInput>.GetTCPChannelAsyncFactory((GetServiceAddress("oa/cashone/data"))), String.Empty);
                    m_DataExportClient.OnMessage += DataExportClient_OnMessage;
                }

                return m_DataExportClient;
            }
        }

        /// <summary>
        /// Relays client messages to OnMessage; the direct cast throws InvalidCastException if the
        /// client passes anything other than an ActionMessage.
        /// </summary>
        private void DataExportClient_OnMessage(object actionMessage)
        {
            ReportMessage(((ActionMessage)actionMessage).Message);
        }

        /// <summary>
        /// Every read builds a new repository over a new POSEntities instance with an empty string
        /// and false, so each lookup in Save uses its own context; the properties below follow the
        /// same pattern.
        /// </summary>
        private CompanyRepository CompanyRepository
        {
            get
            {                
                return new CompanyRepository(new POSEntities(), string.Empty, false);
            }
        }

        private ProductRepository ProductRepository
        {
            get
            {
                return new ProductRepository(new POSEntities(), string.Empty, false);
            }
        }

        private StockTransactionRepository StockTransactionRepository
        {
            get
            {
                return new StockTransactionRepository(new POSEntities(), string.Empty, false);
            }
        }

        private StockPurchasedRepository StockPurchasedRepository
        {
            get
            {
                return new StockPurchasedRepository(new POSEntities(), string.Empty, false);
            }
        }

        private StockPaymentRepository StockPaymentRepository
        {
            get
            {
                return new StockPaymentRepository(new POSEntities(), string.Empty, false);
            }
        }

        private SalesTransactionRepository SalesTransactionRepository
        {
            get
            {
                return new SalesTransactionRepository(new POSEntities(), string.Empty, false);
            }
        }

        private StockSoldRepository StockSoldRepository
        {
            get
            {
                return new StockSoldRepository(new POSEntities(), string.Empty, false);
            }
        }

        private SalesPaymentRepository SalesPaymentRepository
        {
            get
            {
                return new SalesPaymentRepository(new POSEntities(), string.Empty, false);
            }
        }

        private ExpenseTypeRepository ExpenseTypeRepository
        {
            get
            {
                return new ExpenseTypeRepository(new POSEntities(), string.Empty, false);
            }
        }

        private ExpenseRepository ExpenseRepository
        {
            get
            {
                return new ExpenseRepository(new POSEntities(), string.Empty, false);
            }
        }

        private PlaceRepository PlaceRepository
        {
            get
            {
                return new PlaceRepository(new POSEntities(), string.Empty, false);
            }
        }


        /// <summary>
        /// Returns the integer the remote Save gives back, or 0 when nothing was collected and the
        /// service is never called. Indices restart at 0 for each parent, so order is what ties
        /// rows together: two stock transactions with 2 and 1 items give StockTransaction[0],
        /// StockPurchased[0], StockPurchased[1], StockTransaction[1], StockPurchased[0].
        /// </summary>
        public int Save(SearchInput searchInput)
        {
            ReportMessage("Export is in progress.");

            // Grows in the exact order records are appended; this list is sent as the request's
            // keywords.
            List<SearchField> keywords = new List<SearchField>();

            // Read once per call; it is stamped on top-level records only, while purchased, sold
            // and payment rows get no subscription here.
            string Subscription = ConfigurationManager.AppSettings["Subscription"];

            //Export all
            if (string.IsNullOrEmpty(searchInput.source))
            {
                // Only each keyword's field is read; its value is ignored. A type named twice is
                // exported twice, with its indices starting again at 0.
                foreach (SearchField key in searchInput.keywords)
                {
                    // Matching is case-insensitive and each check is independent; a field that
                    // matches no name adds nothing.
                    if (key.field.Equals("Company", StringComparison.OrdinalIgnoreCase))
                    {
                        // Top-level lists are filtered only by the caller's start and end times,
                        // with key and keyword set to null.
                        List<IDataAccess.Models.Company> companies = CompanyRepository.List(new SearchInput() { starttime = searchInput.starttime, endtime = searchInput.endtime, key = null, keyword = null });
                        ReportMessage(string.Format("Found {0} companies.", companies.Count));
                        int j = 0;
                        foreach (IDataAccess.Models.Company company in companies)
                        {
                            ReportMessage(string.Format("Ordering Company / {0}.", company.LegalName));
                            // Set on the in-memory object just before its query is built; nothing
                            // here writes it back through the repository.
                            company.SubscriptionID = Subscription;
                            // Company rows are numbered 0, 1, 2 in list order, e.g. three
                            // companies give Company[0], Company[1] and Company[2].
                            keywords.Add(new SearchField() { field = string.Format("Company[{0}]", j), value = company.GetExportQuery() });
                            j += 1;
                        }
                    }
                    if (key.field.Equals("Product", StringComparison.OrdinalIgnoreCase))
                    {
                        // Same pattern as companies: time-window list, subscription stamped, one
                        // indexed Product entry per row.
                        List<IDataAccess.Models.Product> products = ProductRepository.List(new SearchInput() { starttime = searchInput.starttime, endtime = searchInput.endtime, key = null, keyword = null });
                        ReportMessage(string.Format("Found {0} products.", products.Count));
                        int j = 0;
                        foreach (IDataAccess.Models.Product product in products)
                        {
                            ReportMessage(string.Format("Ordering Product / {0}.", product.Name));
                            product.SubscriptionID = Subscription;
                            keywords.Add(new SearchField() { field = string.Format("Product[{0}]", j), value = product.GetExportQuery() });
                            j += 1;
                        }
                    }
                    if (key.field.Equals("Place", StringComparison.OrdinalIgnoreCase))
                    {
                        // Same pattern again for places, labelled Place[n].
                        List<IDataAccess.Models.Place> places = PlaceRepository.List(new SearchInput() { starttime = searchInput.starttime, endtime = searchInput.endtime, key = null, keyword = null });
                        ReportMessage(string.Format("Found {0} places.", places.Count));
                        int j = 0;
                        foreach (IDataAccess.Models.Place place in places)
                        {
                            ReportMessage(string.Format("Ordering Place {0}.", place.Name));
                            place.SubscriptionID = Subscription;
                            keywords.Add(new SearchField() { field = string.Format("Place[{0}]", j), value = place.GetExportQuery() });
                            j += 1;
                        }
                    }
                    // Each stock transaction is appended first, then its purchased items, then its
                    // payments, so rows belonging to one transaction stay together in the list.
                    if (key.field.Equals("Stock", StringComparison.OrdinalIgnoreCase))
                    {
                        List<IDataAccess.Models.StockTransaction> stocks = StockTransactionRepository.List(new SearchInput() { starttime = searchInput.starttime, endtime = searchInput.endtime, key = null, keyword = null });
                        ReportMessage(string.Format("Found {0} stock transactions.", stocks.Count));
                        int i = 0;
                        foreach (IDataAccess.Models.StockTransaction stock in stocks)
                        {
                            ReportMessage(string.Format("Ordering Stock Transaction {0}", stock.RefNumber));
                            stock.SubscriptionID = Subscription;
                            keywords.Add(new SearchField() { field = string.Format("StockTransaction[{0}]", i), value = stock.GetExportQuery() });

                            // Child rows are requested with the parent's UID as key, together with
                            // the same time window.
                            List<IDataAccess.Models.StockPurchased> purchased = StockPurchasedRepository.List(new SearchInput() { starttime = searchInput.starttime, endtime = searchInput.endtime, key = stock.UID.ToString(), keyword = null });
                            ReportMessage(string.Format("Found {0} stock items.", purchased.Count));
                            int j = 0;
                            foreach (IDataAccess.Models.StockPurchased stockItem in purchased)
                            {
                                ReportMessage(string.Format("Ordering Stock Item {0} / {1} / {2}", stock.RefNumber, stockItem.ProductName, stockItem.Total));
                                // Each purchased item carries its transaction's supplier ID as
                                // text, since the item itself is not stamped with a subscription.
                                stockItem.CompanyID = stock.SupplierID.ToString();

                                // j restarts at 0 for every transaction, so StockPurchased[0]
                                // appears once per transaction that has items.
                                keywords.Add(new SearchField() { field = string.Format("StockPurchased[{0}]", j), value = stockItem.GetExportQuery() });
                                j += 1;
                            }

                            // Payments are always fetched and counted in the message, but the
                            // block below adds them only when the transaction is marked as credit.
                            List<IDataAccess.Models.StockPayment> payments = StockPaymentRepository.List(new SearchInput() { starttime = searchInput.starttime, endtime = searchInput.endtime, key = stock.UID.ToString(), keyword = null });
                            ReportMessage(string.Format("Found {0} stock payments.", payments.Count));

                            // A null or false Credit exports no payments; e.g. a transaction with
                            // Credit false and 3 payments reports "Found 3 stock payments." and
                            // appends none.
                            if (stock.Credit.HasValue)
                            {
                                if (stock.Credit.Value)
                                {
                                    int k = 0;
                                    foreach (IDataAccess.Models.StockPayment payment in payments)
                                    {
                                        ReportMessage(string.Format("Ordering Stock Payment {0} / {1}", stock.RefNumber, payment.Amount));
                                        keywords.Add(new SearchField() { field = string.Format("StockPayment[{0}]", k), value = payment.GetExportQuery() });
                                        k += 1;
                                    }
                                }
                            }
                            // Advanced only after the transaction's children are appended, so the
                            // next transaction gets the next StockTransaction index.
                            i += 1;
                        }
                    }
                    // Mirrors the stock block: the sale, its sold items stamped with the buyer's
                    // ID, then its payments only when Credit is true.
                    if (key.field.Equals("Sales", StringComparison.OrdinalIgnoreCase))
                    {
                        List<IDataAccess.Models.SalesTransaction> sales = SalesTransactionRepository.List(new SearchInput() { starttime = searchInput.starttime, endtime = searchInput.endtime, key = null, keyword = null });
                        ReportMessage(string.Format("Found {0} sales transactions.", sales.Count));
                        int i = 0;
                        foreach (IDataAccess.Models.SalesTransaction sale in sales)
                        {
                            ReportMessage(string.Format("Ordering Sales Transaction {0}", sale.RefNumber));
                            sale.SubscriptionID = Subscription;
                            keywords.Add(new SearchField() { field = string.Format("SalesTransaction[{0}]", i), value = sale.GetExportQuery() });

                            List<IDataAccess.Models.StockSold> sold = StockSoldRepository.List(new SearchInput() { starttime = searchInput.starttime, endtime = searchInput.endtime, key = sale.UID.ToString(), keyword = null });
                            ReportMessage(string.Format("Found {0} sales items.", sold.Count));
                            int j = 0;
                            foreach (IDataAccess.Models.StockSold salesItem in sold)
                            {
                                ReportMessage(string.Format("Ordering Sales Item {0} / {1} / {2}", sale.RefNumber, salesItem.ProductName, salesItem.Total));
                                // Sold items take the sale's BuyerID as their company, as
                                // purchased items take the SupplierID.
                                salesItem.CompanyID = sale.BuyerID.ToString();

                                keywords.Add(new SearchField() { field = string.Format("StockSold[{0}]", j), value = salesItem.GetExportQuery() });
                                j += 1;
                            }

                            // As with stock, payments are fetched and counted even when none will
                            // be exported.
                            List<IDataAccess.Models.SalesPayment> payments = SalesPaymentRepository.List(new SearchInput() { starttime = searchInput.starttime, endtime = searchInput.endtime, key = sale.UID.ToString(), keyword = null });
                            ReportMessage(string.Format("Found {0} sales payments.", payments.Count));

                            if (sale.Credit.HasValue)
                            {
                                if (sale.Credit.Value)
                                {
                                    int k = 0;
                                    foreach (IDataAccess.Models.SalesPayment payment in payments)
                                    {
                                        ReportMessage(string.Format("Ordering Sales Payment {0} / {1}", sale.RefNumber, payment.Amount));
                                        keywords.Add(new SearchField() { field = string.Format("SalesPayment[{0}]", k), value = payment.GetExportQuery() });
                                        k += 1;
                                    }
                                }
                            }
                            i += 1;
                        }
                    }
                    // Expense types are flat records with no children; the message shows the name
                    // and the total count, not the position.
                    if (key.field.Equals("ExpenseType", StringComparison.OrdinalIgnoreCase))
                    {
                        List<IDataAccess.Models.ExpenseType> expenseTypes = ExpenseTypeRepository.List(new SearchInput() { starttime = searchInput.starttime, endtime = searchInput.endtime, key = null, keyword = null });
                        ReportMessage(string.Format("Found {0} expense types.", expenseTypes.Count));
                        int i = 0;
                        foreach (IDataAccess.Models.ExpenseType expenseType in expenseTypes)
                        {
                            ReportMessage(string.Format("Ordering Expense Types {0}/{1}.", expenseType.Name, expenseTypes.Count));
                            expenseType.SubscriptionID = Subscription;
                            keywords.Add(new SearchField() { field = string.Format("ExpenseType[{0}]", i), value = expenseType.GetExportQuery() });
                            i += 1;
                        }
                    }
                    // Expenses are flat too; the message shows description and amount.
                    if (key.field.Equals("Expense", StringComparison.OrdinalIgnoreCase))
                    {
                        List<IDataAccess.Models.Expense> expenses = ExpenseRepository.List(new SearchInput() { starttime = searchInput.starttime, endtime = searchInput.endtime, key = null, keyword = null });
                        ReportMessage(string.Format("Found {0} expenses.", expenses.Count));
                        int i = 0;
                        foreach (IDataAccess.Models.Expense expense in expenses)
                        {
                            ReportMessage(string.Format("Ordering Expenses {0}/{1}.", expense.Description, expense.Amount));
                            expense.SubscriptionID = Subscription;
                            keywords.Add(new SearchField() { field = string.Format("Expense[{0}]", i), value = expense.GetExportQuery() });
                            i += 1;
                        }
                    }
                }
            }
            else
            {
                // Any parse failure is swallowed and leaves recordID null, which leads to the "not
                // valid identifier" message and a return of 0.
                Guid? recordID = null;
                try
                {
                    recordID = Guid.Parse(searchInput.source);
                }
                catch
                {
                }

                if (recordID.HasValue)
                {
                    // Only the first keyword decides what is exported; any further keywords are
                    // ignored in this mode.
                    if (searchInput.keywords != null)
                    {
                        if (searchInput.keywords.Count > 0)
                        {
                            SearchField key = searchInput.keywords[0];

                            // The chain pairs Stock with StockReturn, Sales with SalesReturn and
                            // Expense with ExpenseDelete as if/else-if, but a field can equal only
                            // one name, so at most one branch runs.
                            if (key.field.Equals("Company", StringComparison.OrdinalIgnoreCase))
                            {
                                // The record is read by the source text; a null result adds
                                // nothing and reports nothing, so Save returns 0.
                                IDataAccess.Models.Company company = CompanyRepository.Read(searchInput.source);
                                if (company != null)
                                {
                                    ReportMessage(string.Format("Found {0} companies.", 1));
                                    ReportMessage(string.Format("Ordering Company / {0}.", company.LegalName));
                                    company.SubscriptionID = Subscription;
                                    keywords.Add(new SearchField() { field = string.Format("Company[{0}]", 0), value = company.GetExportQuery() });
                                }
                            }
                            if (key.field.Equals("Product", StringComparison.OrdinalIgnoreCase))
                            {
                                IDataAccess.Models.Product product = ProductRepository.Read(searchInput.source);
                                if (product != null)
                                {
                                    ReportMessage(string.Format("Found {0} products.", 1));
                                    ReportMessage(string.Format("Ordering Product / {0}.", product.Name));
                                    product.SubscriptionID = Subscription;
                                    keywords.Add(new SearchField() { field = string.Format("Product[{0}]", 0), value = product.GetExportQuery() });
                                }
                            }
                            if (key.field.Equals("Place", StringComparison.OrdinalIgnoreCase))
                            {
                                IDataAccess.Models.Place place = PlaceRepository.Read(searchInput.source);
                                if (place != null)
                                {
                                    ReportMessage(string.Format("Found {0} places.", 1));
                                    ReportMessage(string.Format("Ordering Place {0}.", place.Name));
                                    place.SubscriptionID = Subscription;
                                    keywords.Add(new SearchField() { field = string.Format("Place[{0}]", 0), value = place.GetExportQuery() });
                                }
                            }
                            if (key.field.Equals("Stock", StringComparison.OrdinalIgnoreCase))
                            {
                                // For a single stock transaction the company found by its RefName
                                // goes first, labelled Stock_Company[0], before the transaction
                                // itself.
                                IDataAccess.Models.StockTransaction stock = StockTransactionRepository.Read(searchInput.source); if (stock != null)
                                {
                                    // RefName is passed as the company key; if no company matches,
                                    // the transaction is still exported without one.
                                    IDataAccess.Models.Company company = CompanyRepository.Read(stock.RefName);
                                    if (company != null)
                                    {
                                        ReportMessage(string.Format("Found {0} companies.", 1));
                                        ReportMessage(string.Format("Ordering Company / {0}.", company.LegalName));
                                        company.SubscriptionID = Subscription;
                                        keywords.Add(new SearchField() { field = string.Format("Stock_Company[{0}]", 0), value = company.GetExportQuery() });
                                    }


                                    ReportMessage(string.Format("Found {0} stock transactions.", 1));
                                    ReportMessage(string.Format("Ordering Stock Transaction {0}", stock.RefNumber));
                                    stock.SubscriptionID = Subscription;
                                    keywords.Add(new SearchField() { field = string.Format("StockTransaction[{0}]", 0), value = stock.GetExportQuery() });

                                    // Items and payments follow the same rules as in the
                                    // export-all branch, including the credit check.
                                    List<IDataAccess.Models.StockPurchased> purchased = StockPurchasedRepository.List(new SearchInput() { starttime = searchInput.starttime, endtime = searchInput.endtime, key = stock.UID.ToString(), keyword = null });
                                    ReportMessage(string.Format("Found {0} stock items.", purchased.Count));
                                    int j = 0;
                                    foreach (IDataAccess.Models.StockPurchased stockItem in purchased)
                                    {
                                        ReportMessage(string.Format("Ordering Stock Item {0} / {1} / {2}", stock.RefNumber, stockItem.ProductName, stockItem.Total));
                                        stockItem.CompanyID = stock.SupplierID.ToString();

                                        keywords.Add(new SearchField() { field = string.Format("StockPurchased[{0}]", j), value = stockItem.GetExportQuery() });
                                        j += 1;
                                    }

                                    List<IDataAccess.Models.StockPayment> payments = StockPaymentRepository.List(new SearchInput() { starttime = searchInput.starttime, endtime = searchInput.endtime, key = stock.UID.ToString(), keyword = null });
                                    ReportMessage(string.Format("Found {0} stock payments.", payments.Count));

                                    if (stock.Credit.HasValue)
                                    {
                                        if (stock.Credit.Value)
                                        {
                                            int k = 0;
                                            foreach (IDataAccess.Models.StockPayment payment in payments)
                                            {
                                                ReportMessage(string.Format("Ordering Stock Payment {0} / {1}", stock.RefNumber, payment.Amount));
                                                keywords.Add(new SearchField() { field = string.Format("StockPayment[{0}]", k), value = payment.GetExportQuery() });
                                                k += 1;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (key.field.Equals("StockReturn", StringComparison.OrdinalIgnoreCase))
                            {
                                // A return exports a cancel-update query; if the transaction still
                                // exists, its own data is used.
                                IDataAccess.Models.StockTransaction stock = StockTransactionRepository.Read(searchInput.source); if (stock != null)
                                {
                                    ReportMessage(string.Format("Found {0} stock transactions.", 1));
                                    ReportMessage(string.Format("Ordering Stock Transaction {0}", stock.RefNumber));
                                    stock.SubscriptionID = Subscription;
                                    keywords.Add(new SearchField() { field = string.Format("StockTransaction[{0}]", 0), value = stock.GetCancelUpdateExportQuery() });
                                }
                                else
                                {
                                    // When the transaction is gone, a blank one is built from
                                    // searchInput.key, not source; a key that is not a GUID makes
                                    // Guid.Parse throw, and nothing here catches it.
                                    IDataAccess.Models.StockTransaction cancelledStock = new IDataAccess.Models.StockTransaction() { UID = Guid.Parse(searchInput.key), SubscriptionID = Subscription };
                                    // The format string has no placeholder, so the argument is
                                    // unused and the text is always "Found 0 stock transactions."
                                    ReportMessage(string.Format("Found 0 stock transactions.", 1));
                                    keywords.Add(new SearchField() { field = string.Format("StockTransaction[{0}]", 0), value = cancelledStock.GetCancelUpdateExportQuery() });
                                }
                            }
                            if (key.field.Equals("Sales", StringComparison.OrdinalIgnoreCase))
                            {
                                // Mirrors the single stock case: buyer company as
                                // Sales_Company[0], then the sale, its items and credit payments.
                                IDataAccess.Models.SalesTransaction sale = SalesTransactionRepository.Read(searchInput.source);
                                if (sale != null)
                                {
                                    IDataAccess.Models.Company company = CompanyRepository.Read(sale.RefName);
                                    if (company != null)
                                    {
                                        ReportMessage(string.Format("Found {0} companies.", 1));
                                        ReportMessage(string.Format("Ordering Company / {0}.", company.LegalName));
                                        company.SubscriptionID = Subscription;
                                        keywords.Add(new SearchField() { field = string.Format("Sales_Company[{0}]", 0), value = company.GetExportQuery() });
                                    }


                                    ReportMessage(string.Format("Found {0} sales transactions.", 1));
                                    ReportMessage(string.Format("Ordering Sales Transaction {0}", sale.RefNumber));
                                    sale.SubscriptionID = Subscription;
                                    keywords.Add(new SearchField() { field = string.Format("SalesTransaction[{0}]", 0), value = sale.GetExportQuery() });

                                    List<IDataAccess.Models.StockSold> sold = StockSoldRepository.List(new SearchInput() { starttime = searchInput.starttime, endtime = searchInput.endtime, key = sale.UID.ToString(), keyword = null });
                                    ReportMessage(string.Format("Found {0} sales items.", sold.Count));
                                    int j = 0;
                                    foreach (IDataAccess.Models.StockSold salesItem in sold)
                                    {
                                        ReportMessage(string.Format("Ordering Sales Item {0} / {1} / {2}", sale.RefNumber, salesItem.ProductName, salesItem.Total));
                                        salesItem.CompanyID = sale.BuyerID.ToString();

                                        keywords.Add(new SearchField() { field = string.Format("StockSold[{0}]", j), value = salesItem.GetExportQuery() });
                                        j += 1;
                                    }

                                    List<IDataAccess.Models.SalesPayment> payments = SalesPaymentRepository.List(new SearchInput() { starttime = searchInput.starttime, endtime = searchInput.endtime, key = sale.UID.ToString(), keyword = null });
                                    ReportMessage(string.Format("Found {0} sales payments.", payments.Count));

                                    if (sale.Credit.HasValue)
                                    {
                                        if (sale.Credit.Value)
                                        {
                                            int k = 0;
                                            foreach (IDataAccess.Models.SalesPayment payment in payments)
                                            {
                                                ReportMessage(string.Format("Ordering Sales Payment {0} / {1}", sale.RefNumber, payment.Amount));
                                                keywords.Add(new SearchField() { field = string.Format("SalesPayment[{0}]", k), value = payment.GetExportQuery() });
                                                k += 1;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (key.field.Equals("SalesReturn", StringComparison.OrdinalIgnoreCase))
                            {
                                // Mirrors StockReturn: an existing sale gives its cancel-update
                                // query, otherwise a blank sale keyed by searchInput.key is used.
                                IDataAccess.Models.SalesTransaction sale = SalesTransactionRepository.Read(searchInput.source);
                                if (sale != null)
                                {
                                    ReportMessage(string.Format("Found {0} sales transactions.", 1));
                                    ReportMessage(string.Format("Ordering Sales Transaction {0}", sale.RefNumber));
                                    sale.SubscriptionID = Subscription;
                                    keywords.Add(new SearchField() { field = string.Format("SalesTransaction[{0}]", 0), value = sale.GetCancelUpdateExportQuery() });
                                }
                                else
                                {
                                    IDataAccess.Models.SalesTransaction cancelledSale = new IDataAccess.Models.SalesTransaction() { UID = Guid.Parse(searchInput.key), SubscriptionID = Subscription };
                                    ReportMessage(string.Format("Found 0 sales transactions.", 1));
                                    keywords.Add(new SearchField() { field = string.Format("SalesTransaction[{0}]", 0), value = cancelledSale.GetCancelUpdateExportQuery() });
                                }
                            }

                            if (key.field.Equals("ExpenseType", StringComparison.OrdinalIgnoreCase))
                            {
                                IDataAccess.Models.ExpenseType expenseType = ExpenseTypeRepository.Read(searchInput.source);
                                if (expenseType != null)
                                {
                                    ReportMessage(string.Format("Found {0} expense types.", 1));
                                    ReportMessage(string.Format("Ordering Expense Types {0}/{1}.", expenseType.Name, 1));
                                    expenseType.SubscriptionID = Subscription;
                                    keywords.Add(new SearchField() { field = string.Format("ExpenseType[{0}]", 0), value = expenseType.GetExportQuery() });
                                }
                            }
                            if (key.field.Equals("Expense", StringComparison.OrdinalIgnoreCase))
                            {
                                // A single expense is read by source and stamped like the others;
                                // the extra 1 in the message is a fixed count.
                                IDataAccess.Models.Expense expense = ExpenseRepository.Read(searchInput.source);
                                if (expense != null)
                                {
                                    ReportMessage(string.Format("Found {0} expenses.", 1));
                                    ReportMessage(string.Format("Ordering Expenses {0}/{1}/{2}.", expense.Description, expense.Amount, 1));
                                    expense.SubscriptionID = Subscription;
                                    keywords.Add(new SearchField() { field = string.Format("Expense[{0}]", 0), value = expense.GetExportQuery() });
                                }
                            }
                            else if (key.field.Equals("ExpenseDelete", StringComparison.OrdinalIgnoreCase))
                            {
                                ReportMessage(string.Format("Deleting {0} expenses.", 1));
                                keywords.Add(new SearchField() { field = string.Format("Expense[{0}]", 0), value = new IDataAccess.Models.Expense().GetDeleteExportQuery(Subscription, searchInput.source) });
                            }
                        }
                        else
                        {
                            // Reached when the keywords list exists but is empty.
                            ReportMessage("0 or no records found for export. Export data count should be 1 with source key identifiers.");
                        }
                    }
                    else
                    {
                        ReportMessage("Nothing to export.");
                    }
                }
                else
                {
                    ReportMessage("Export key is not valid identifier.");
                }
            }

            // The service is contacted only when at least one record was collected.
            if (keywords.Count > 0)
            {
                ReportMessage(string.Format("Exporting {0} records.", keywords.Count));

                // The request carries this machine's host name as source, passes the caller's key
                // through, and puts the original source, empty or a GUID, in keyword; "Save" names
                // the remote operation.
                IAsyncResult iar = DataExportClient.BeginMethodSearchObject(new SearchInput() { source = Dns.GetHostName(), key = searchInput.key, keywords = keywords, keyword = searchInput.source }, "Save", null, null);

                // Polls every 10 ms and blocks the calling thread until the call finishes; there
                // is no timeout here.
                while (!iar.IsCompleted)
                {
                    Thread.Sleep(10);
                }

                // Reported before EndMethodSearchObject runs, so this message appears even if
                // ending the call then throws.
                ReportMessage("Export completed.");
                
                // The returned object is unboxed to int, which throws InvalidCastException if it
                // holds any other type.
                return (int)DataExportClient.EndMethodSearchObject(iar);
            }
            else return 0;
        }
    }
}
