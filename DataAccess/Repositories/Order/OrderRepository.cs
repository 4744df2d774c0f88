using System;
using System.Configuration;
using System.Linq;
using System.Linq.Expressions;
using DataAccess.Repository;
using PrileTor.ICRUDS;

namespace DataAccess.Repositories.Order
{
    /// <summary>
    /// Repository for orders, the parents of their order items, keyed by a Guid UID, with date,
    /// status and keyword filters.
    /// </summary>
    public class OrderRepository : EFRepository<IDataAccess.Models.Order>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderRepository"/> class.
        /// </summary>
        public OrderRepository()
            : base(new POSEntities())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderRepository"/> class.
        /// </summary>
        /// <param name="dbContext">The database context sets to fetch data from.</param>
        /// <param name="relatedObjects">string of comma-seperated related objects inside "Includes"</param>
        /// <param name="enableLazyLoading">Enable lazy loading?</param>
        public OrderRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading)
        {
        }

        /// <summary>
        /// Gives the new order a fresh Guid, and each of its items that has no key yet one of its
        /// own.
        /// </summary>
        /// <param name="contentObject">Entity Object for which to generate the key</param>
        /// <returns>the EntityObject with its generated key</returns>
        protected override IDataAccess.Models.Order GenerateNewKey(IDataAccess.Models.Order contentObject)
        {
            contentObject.UID = Guid.NewGuid();
            if (contentObject.OrderItems != null)
            {
                foreach (var item in contentObject.OrderItems.Where(l => l.UID == Guid.Empty))
                {
                    item.UID = Guid.NewGuid();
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
        /// Filters by OrderTime within [starttime, endtime) in UTC (both bounds on or after
        /// 1800-01-01), by status (key is the Status name) and by keyword.
        /// </summary>
        /// <param name="query">The EF query object used for the transaction</param>
        /// <param name="searchQuery">The search query based on some related keywords</param>
        /// <returns>IQueryable of the filter objects</returns>
        protected override IQueryable<IDataAccess.Models.Order> QueryRecords(IQueryable<IDataAccess.Models.Order> query, SearchInput searchQuery = null)
        {
            if (searchQuery == null) { return query; }
            Expression<Func<IDataAccess.Models.Order, bool>> filter = null;

            if (searchQuery.starttime >= new DateTime(1800, 1, 1) && searchQuery.endtime >= new DateTime(1800, 1, 1))
            {
                DateTime startTime = searchQuery.starttime.Value.ToUniversalTime();
                DateTime endTime = searchQuery.endtime.Value.ToUniversalTime();
                filter = l => l.OrderTime >= startTime && l.OrderTime < endTime;
                query = query.Where(filter);
            }

            if (!string.IsNullOrEmpty(searchQuery.key))
            {
                filter = l => l.Status == searchQuery.key;
                query = query.Where(filter);
            }

            if (!string.IsNullOrEmpty(searchQuery.keyword))
            {
                filter = l => l.Title.Contains(searchQuery.keyword) || l.Company.Contains(searchQuery.keyword)
                    || l.Cell.Contains(searchQuery.keyword) || l.Email.Contains(searchQuery.keyword)
                    || l.Remarks.Contains(searchQuery.keyword);
                query = query.Where(filter);
            }

            return query;
        }

        /// <summary>
        /// Sorts by OrderTime, then OrderNo; with no search input the result is null.
        /// </summary>
        /// <param name="query">The EF query object used for the transaction</param>
        /// <param name="searchQuery">The search query based on some related keywords</param>
        /// <returns>the sorted IQueryable</returns>
        protected override IOrderedQueryable<IDataAccess.Models.Order> SortRecords(IQueryable<IDataAccess.Models.Order> query, SearchInput searchQuery = null)
        {
            IOrderedQueryable<IDataAccess.Models.Order> orderedQuery = null;

            if (searchQuery != null)
            {
                if (searchQuery.descend.HasValue && searchQuery.descend.Value)
                {
                    orderedQuery = query.OrderByDescending(l => l.OrderTime).ThenBy(l => l.OrderNo);
                }
                else
                {
                    orderedQuery = query.OrderBy(l => l.OrderTime).ThenBy(l => l.OrderNo);
                }
            }

            return orderedQuery;
        }

        /// <summary>
        /// Creates the order with its items. An order without a number gets one more than the
        /// highest OrderNo stored (1 for the first order); it is read before the insert, so two
        /// creates at once can get the same number.
        /// </summary>
        /// <param name="contentObject">Entity Object to be created</param>
        /// <returns>created entity object</returns>
        public override IDataAccess.Models.Order Create(IDataAccess.Models.Order contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }

            if (contentObject.OrderNo <= 0)
            {
                contentObject.OrderNo = (entitySet.Max(l => (long?)l.OrderNo) ?? 0) + 1;
            }
            return base.Create(contentObject);
        }

        /// <summary>
        /// Update the record in database (Overriding just to facilitate security extension)
        /// </summary>
        /// <param name="contentObject">Entity Object to be updated</param>
        /// <returns>updated entity object</returns>
        public override IDataAccess.Models.Order Update(IDataAccess.Models.Order contentObject)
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
        public override IDataAccess.Models.Order Delete(IDataAccess.Models.Order contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }

            return this.Delete(contentObject, contentObject.UID.ToString());
        }
    }
}
