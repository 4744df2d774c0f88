using System.Collections.Generic;
using System.Linq;
using IDataAccess.Models.AdapterType;
using PrileTor.CRUDS.Repository;
using PrileTor.ICRUDS;

namespace DataAccess.Repositories.Inventory
{
    /// <summary>
    /// Summary report service with no entity store of its own: List gives one item per kind of
    /// transaction (sales, purchases, expenses, cash-on-delivery sales) in the search window, with
    /// the number of records and their total amount, read through the entity repositories.
    /// </summary>
    public class ReportRepository : CRUDLMRepository<SummaryReportItem>
    {
        private SalesTransactionRepository m_SalesTransactionRepository = null;
        private StockTransactionRepository m_StockTransactionRepository = null;
        private ExpenseRepository m_ExpenseRepository = null;
        private CODSaleRepository m_CODSaleRepository = null;

        /// <summary>
        /// The repositories are created on first use and kept for the life of this repository, so
        /// a sign-in through Authenticate holds for later lists. They read no related objects.
        /// </summary>
        private SalesTransactionRepository SalesTransactionRepository
        {
            get
            {
                if (m_SalesTransactionRepository == null)
                {
                    m_SalesTransactionRepository = new SalesTransactionRepository(new POSEntities(), string.Empty, false);
                }
                return m_SalesTransactionRepository;
            }
        }

        private StockTransactionRepository StockTransactionRepository
        {
            get
            {
                if (m_StockTransactionRepository == null)
                {
                    m_StockTransactionRepository = new StockTransactionRepository(new POSEntities(), string.Empty, false);
                }
                return m_StockTransactionRepository;
            }
        }

        private ExpenseRepository ExpenseRepository
        {
            get
            {
                if (m_ExpenseRepository == null)
                {
                    m_ExpenseRepository = new ExpenseRepository(new POSEntities(), string.Empty, false);
                }
                return m_ExpenseRepository;
            }
        }

        private CODSaleRepository CODSaleRepository
        {
            get
            {
                if (m_CODSaleRepository == null)
                {
                    m_CODSaleRepository = new CODSaleRepository(new POSEntities(), string.Empty, false);
                }
                return m_CODSaleRepository;
            }
        }

        /// <summary>
        /// Signs every repository of the report in with the DataSecurity credentials of the user
        /// named by key. Returns 1 when all of them accept, otherwise 0.
        /// </summary>
        public int Authenticate(SearchInput searchInput)
        {
            return SalesTransactionRepository.Authenticate(searchInput)
                & StockTransactionRepository.Authenticate(searchInput)
                & ExpenseRepository.Authenticate(searchInput)
                & CODSaleRepository.Authenticate(searchInput);
        }

        /// <summary>
        /// One item each for sales, purchases, expenses and cash-on-delivery sales between
        /// starttime and endtime (every record when the window is not given), in that order. Key
        /// and keyword are not used. Null when DataSecurity is set and the repositories are not
        /// signed in.
        /// </summary>
        public override List<SummaryReportItem> List(SearchInput searchInput)
        {
            SearchInput window = new SearchInput { starttime = searchInput?.starttime, endtime = searchInput?.endtime };

            var sales = SalesTransactionRepository.List(window);
            var purchases = StockTransactionRepository.List(window);
            var expenses = ExpenseRepository.List(window);
            var codSales = CODSaleRepository.List(window);
            if (sales == null || purchases == null || expenses == null || codSales == null)
            {
                return null;
            }

            return new List<SummaryReportItem>
            {
                new SummaryReportItem { Title = "Sales", Description = "Sales transactions and their total sales", Count = sales.Count, Amount = sales.Sum(l => l.TotalSales) },
                new SummaryReportItem { Title = "Purchases", Description = "Stock transactions and their total purchase", Count = purchases.Count, Amount = purchases.Sum(l => l.TotalPurchase) },
                new SummaryReportItem { Title = "Expenses", Description = "Expenses and their total amount", Count = expenses.Count, Amount = expenses.Sum(l => l.Amount) },
                new SummaryReportItem { Title = "COD Sales", Description = "Cash-on-delivery sales and their total amount", Count = codSales.Count, Amount = codSales.Sum(l => l.Amount) }
            };
        }
    }
}
