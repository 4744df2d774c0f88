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
    /// Repository for expenses, keyed by a Guid UID, with date, expense type and keyword filters.
    /// </summary>
    public class ExpenseRepository : EFRepository<Expense>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpenseRepository"/> class.
        /// </summary>
        public ExpenseRepository()
            : base(new POSEntities())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpenseRepository"/> class.
        /// </summary>
        /// <param name="dbContext">The database context sets to fetch data from.</param>
        /// <param name="relatedObjects">string of comma-seperated related objects inside "Includes"</param>
        /// <param name="enableLazyLoading">Enable lazy loading?</param>
        public ExpenseRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading)
        {
        }

        /// <summary>
        /// Gives the new expense a fresh Guid as its UID.
        /// </summary>
        /// <param name="contentObject">Entity Object for which to generate the key</param>
        /// <returns>the EntityObject with its generated key</returns>
        protected override Expense GenerateNewKey(Expense contentObject)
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
        /// Filters by ExpenseTime within [starttime, endtime) in UTC (both bounds on or after
        /// 1800-01-01), by expense type (key is the ExpenseID) and by keyword.
        /// </summary>
        /// <param name="query">The EF query object used for the transaction</param>
        /// <param name="searchQuery">The search query based on some related keywords</param>
        /// <returns>IQueryable of the filter objects</returns>
        protected override IQueryable<Expense> QueryRecords(IQueryable<Expense> query, SearchInput searchQuery = null)
        {
            if (searchQuery == null) { return query; }
            Expression<Func<Expense, bool>> filter = null;

            if (searchQuery.starttime >= new DateTime(1800, 1, 1) && searchQuery.endtime >= new DateTime(1800, 1, 1))
            {
                DateTime startTime = searchQuery.starttime.Value.ToUniversalTime();
                DateTime endTime = searchQuery.endtime.Value.ToUniversalTime();
                filter = l => l.ExpenseTime >= startTime && l.ExpenseTime < endTime;
                query = query.Where(filter);
            }

            if (!string.IsNullOrEmpty(searchQuery.key))
            {
                // A key that is not a Guid leaves expenseTypeId null, matching expenses without an
                // expense type.
                Guid? expenseTypeId = null;
                try { expenseTypeId = Guid.Parse(searchQuery.key); } catch { }
                filter = l => l.ExpenseID == expenseTypeId;
                query = query.Where(filter);
            }

            if (!string.IsNullOrEmpty(searchQuery.keyword))
            {
                filter = l => l.Description.Contains(searchQuery.keyword);
                query = query.Where(filter);
            }

            return query;
        }

        /// <summary>
        /// Sorts by ExpenseTime, then Description; with no search input the result is null.
        /// </summary>
        /// <param name="query">The EF query object used for the transaction</param>
        /// <param name="searchQuery">The search query based on some related keywords</param>
        /// <returns>the sorted IQueryable</returns>
        protected override IOrderedQueryable<Expense> SortRecords(IQueryable<Expense> query, SearchInput searchQuery = null)
        {
            IOrderedQueryable<Expense> orderedQuery = null;

            if (searchQuery != null)
            {
                if (searchQuery.descend.HasValue && searchQuery.descend.Value)
                {
                    orderedQuery = query.OrderByDescending(l => l.ExpenseTime).ThenBy(l => l.Description);
                }
                else
                {
                    orderedQuery = query.OrderBy(l => l.ExpenseTime).ThenBy(l => l.Description);
                }
            }

            return orderedQuery;
        }

        /// <summary>
        /// Creates the expense linked to its type and place by ExpenseID and PlaceID alone, so the
        /// copies of those records that come along with it are not added again.
        /// </summary>
        /// <param name="contentObject">Entity Object to be created</param>
        /// <returns>created entity object</returns>
        public override Expense Create(Expense contentObject)
        {
            contentObject.ExpenseType = null;
            contentObject.Place = null;
            return base.Create(contentObject);
        }

        /// <summary>
        /// Update the record in database (Overriding just to facilitate security extension)
        /// </summary>
        /// <param name="contentObject">Entity Object to be updated</param>
        /// <returns>updated entity object</returns>
        public override Expense Update(Expense contentObject)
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
        public override Expense Delete(Expense contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }

            return this.Delete(contentObject, contentObject.UID.ToString());
        }
    }
}
