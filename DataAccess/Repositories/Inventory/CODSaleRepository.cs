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
    /// Repository for cash-on-delivery sales, keyed by a Guid UID, with date, sales transaction
    /// and keyword filters.
    /// </summary>
    public class CODSaleRepository : EFRepository<CODSale>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CODSaleRepository"/> class.
        /// </summary>
        public CODSaleRepository()
            : base(new POSEntities())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CODSaleRepository"/> class.
        /// </summary>
        /// <param name="dbContext">The database context sets to fetch data from.</param>
        /// <param name="relatedObjects">string of comma-seperated related objects inside "Includes"</param>
        /// <param name="enableLazyLoading">Enable lazy loading?</param>
        public CODSaleRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading)
        {
        }

        /// <summary>
        /// Gives the new sale a fresh Guid as its UID.
        /// </summary>
        /// <param name="contentObject">Entity Object for which to generate the key</param>
        /// <returns>the EntityObject with its generated key</returns>
        protected override CODSale GenerateNewKey(CODSale contentObject)
        {
            contentObject.UID = Guid.NewGuid();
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
        /// Filters by SaleTime within [starttime, endtime) in UTC (both bounds on or after
        /// 1800-01-01), by sales transaction (key is the TransactionID) and by keyword.
        /// </summary>
        /// <param name="query">The EF query object used for the transaction</param>
        /// <param name="searchQuery">The search query based on some related keywords</param>
        /// <returns>IQueryable of the filter objects</returns>
        protected override IQueryable<CODSale> QueryRecords(IQueryable<CODSale> query, SearchInput searchQuery = null)
        {
            if (searchQuery == null) { return query; }
            Expression<Func<CODSale, bool>> filter = null;

            if (searchQuery.starttime >= new DateTime(1800, 1, 1) && searchQuery.endtime >= new DateTime(1800, 1, 1))
            {
                DateTime startTime = searchQuery.starttime.Value.ToUniversalTime();
                DateTime endTime = searchQuery.endtime.Value.ToUniversalTime();
                filter = l => l.SaleTime >= startTime && l.SaleTime < endTime;
                query = query.Where(filter);
            }

            if (!string.IsNullOrEmpty(searchQuery.key))
            {
                // A key that is not a Guid leaves transactionId null, matching no sale.
                Guid? transactionId = null;
                try { transactionId = Guid.Parse(searchQuery.key); } catch { }
                filter = l => transactionId != null && l.TransactionID == transactionId;
                query = query.Where(filter);
            }

            if (!string.IsNullOrEmpty(searchQuery.keyword))
            {
                filter = l => l.Cell.Contains(searchQuery.keyword) || l.Address.Contains(searchQuery.keyword)
                    || l.Note.Contains(searchQuery.keyword);
                query = query.Where(filter);
            }

            return query;
        }

        /// <summary>
        /// Sorts by SaleTime, then Cell; with no search input the result is null.
        /// </summary>
        /// <param name="query">The EF query object used for the transaction</param>
        /// <param name="searchQuery">The search query based on some related keywords</param>
        /// <returns>the sorted IQueryable</returns>
        protected override IOrderedQueryable<CODSale> SortRecords(IQueryable<CODSale> query, SearchInput searchQuery = null)
        {
            IOrderedQueryable<CODSale> orderedQuery = null;

            if (searchQuery != null)
            {
                if (searchQuery.descend.HasValue && searchQuery.descend.Value)
                {
                    orderedQuery = query.OrderByDescending(l => l.SaleTime).ThenBy(l => l.Cell);
                }
                else
                {
                    orderedQuery = query.OrderBy(l => l.SaleTime).ThenBy(l => l.Cell);
                }
            }

            return orderedQuery;
        }

        /// <summary>
        /// Update the record in database (Overriding just to facilitate security extension)
        /// </summary>
        /// <param name="contentObject">Entity Object to be updated</param>
        /// <returns>updated entity object</returns>
        public override CODSale Update(CODSale contentObject)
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
        public override CODSale Delete(CODSale contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }

            return this.Delete(contentObject, contentObject.UID.ToString());
        }
    }
}
