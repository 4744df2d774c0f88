using System;
using System.Configuration;
using System.Linq;
using System.Linq.Expressions;
using DataAccess.Repository;
using IDataAccess.Models;
using PrileTor.ICRUDS;

namespace DataAccess.Repositories.Inventory
{
    /// <summary>
    /// Repository for stock (purchase) transactions, the parents of their purchased items and
    /// payments, keyed by a Guid UID, with date, supplier and keyword filters.
    /// </summary>
    public class StockTransactionRepository : EFRepository<StockTransaction>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StockTransactionRepository"/> class whose
        /// reads include the purchased items and payments, as in the session repositories.
        /// </summary>
        public StockTransactionRepository()
            : base(new POSEntities(), "read:StockPurchaseds,StockPayments", false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StockTransactionRepository"/> class.
        /// </summary>
        /// <param name="dbContext">The database context sets to fetch data from.</param>
        /// <param name="relatedObjects">string of comma-seperated related objects inside "Includes"</param>
        /// <param name="enableLazyLoading">Enable lazy loading?</param>
        public StockTransactionRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading)
        {
        }

        /// <summary>
        /// Gives the new transaction a fresh Guid, and each of its items and payments that has no
        /// key yet one of their own.
        /// </summary>
        /// <param name="contentObject">Entity Object for which to generate the key</param>
        /// <returns>the EntityObject with its generated key</returns>
        protected override StockTransaction GenerateNewKey(StockTransaction contentObject)
        {
            contentObject.UID = Guid.NewGuid();
            if (contentObject.StockPurchaseds != null)
            {
                foreach (var item in contentObject.StockPurchaseds.Where(l => l.UID == Guid.Empty))
                {
                    item.UID = Guid.NewGuid();
                }
            }
            if (contentObject.StockPayments != null)
            {
                foreach (var payment in contentObject.StockPayments.Where(l => l.UID == Guid.Empty))
                {
                    payment.UID = Guid.NewGuid();
                }
            }
            return contentObject;
        }

        /// <summary>
        /// Keys arrive as Guid strings.
        /// </summary>
        /// <param name="key">The key that needs to get casted to specific type</param>
        /// <returns>a typed key object</returns>
        protected override object GetTypedKey(object key)
        {
            return Guid.Parse((string)key);
        }

        /// <summary>
        /// Filters by TransactionTime within [starttime, endtime) in UTC (both bounds on or after
        /// 1800-01-01), by supplier (key is the SupplierID) and by keyword.
        /// </summary>
        /// <param name="query">The EF query object used for the transaction</param>
        /// <param name="searchQuery">The search query based on some related keywords</param>
        /// <returns>IQueryable of the filter objects</returns>
        protected override IQueryable<StockTransaction> QueryRecords(IQueryable<StockTransaction> query, SearchInput searchQuery = null)
        {
            if (searchQuery == null) { return query; }
            Expression<Func<StockTransaction, bool>> filter = null;

            if (searchQuery.starttime >= new DateTime(1800, 1, 1) && searchQuery.endtime >= new DateTime(1800, 1, 1))
            {
                DateTime startTime = searchQuery.starttime.Value.ToUniversalTime();
                DateTime endTime = searchQuery.endtime.Value.ToUniversalTime();
                filter = l => l.TransactionTime >= startTime && l.TransactionTime < endTime;
                query = query.Where(filter);
            }

            if (!string.IsNullOrEmpty(searchQuery.key))
            {
                // A key that is not a Guid leaves supplierId null, matching transactions without
                // a supplier.
                Guid? supplierId = null;
                try { supplierId = Guid.Parse(searchQuery.key); } catch { }
                filter = l => l.SupplierID == supplierId;
                query = query.Where(filter);
            }

            if (!string.IsNullOrEmpty(searchQuery.keyword))
            {
                filter = l => l.RefNumber.Contains(searchQuery.keyword) || l.RefName.Contains(searchQuery.keyword)
                    || l.LegalName.Contains(searchQuery.keyword) || l.Note.Contains(searchQuery.keyword);
                query = query.Where(filter);
            }

            return query;
        }

        /// <summary>
        /// Sorts by TransactionTime, then RefNumber; with no search input the result is null.
        /// </summary>
        /// <param name="query">The EF query object used for the transaction</param>
        /// <param name="searchQuery">The search query based on some related keywords</param>
        /// <returns>the sorted IQueryable</returns>
        protected override IOrderedQueryable<StockTransaction> SortRecords(IQueryable<StockTransaction> query, SearchInput searchQuery = null)
        {
            IOrderedQueryable<StockTransaction> orderedQuery = null;

            if (searchQuery != null)
            {
                if (searchQuery.descend.HasValue && searchQuery.descend.Value)
                {
                    orderedQuery = query.OrderByDescending(l => l.TransactionTime).ThenBy(l => l.RefNumber);
                }
                else
                {
                    orderedQuery = query.OrderBy(l => l.TransactionTime).ThenBy(l => l.RefNumber);
                }
            }

            return orderedQuery;
        }

        /// <summary>
        /// Creates the transaction with its items and payments, linked to its supplier by
        /// SupplierID alone, so the copy of the company that comes along is not added again.
        /// </summary>
        /// <param name="contentObject">Entity Object to be created</param>
        /// <returns>created entity object</returns>
        public override StockTransaction Create(StockTransaction contentObject)
        {
            contentObject.Company = null;
            return base.Create(contentObject);
        }

        /// <summary>
        /// Update the record in database (Overriding just to facilitate security extension)
        /// </summary>
        /// <param name="contentObject">Entity Object to be updated</param>
        /// <returns>updated entity object</returns>
        public override StockTransaction Update(StockTransaction contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }

            return this.Update(contentObject, contentObject.UID.ToString());
        }

        /// <summary>
        /// Delete record from database (Overriding just to facilitate security extension)
        /// </summary>
        /// <param name="contentObject">Entity Object to be deleted</param>
        /// <returns>deleted object</returns>
        public override StockTransaction Delete(StockTransaction contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }

            return this.Delete(contentObject, contentObject.UID.ToString());
        }
    }
}
