/*
 * Repository for StockSold records built on EFRepository, supplying the GUID key handling, search
 * filters, ordering and post-load step that its overrides provide. New records get a fresh GUID,
 * and lookup keys are parsed from strings. A SearchInput narrows the query by a UTC time window, a
 * stock GUID and a keyword, each applied as a further Where so all given filters must match.
 * Product-dependent steps check the relatedObjects string and apply only when it contains
 * "Product".
 */
using DataAccess.Repository;
using IDataAccess.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using PrileTor.ICRUDS;
using System.Linq.Expressions;
using PrileTor.ICRUDS.Extension;

namespace DataAccess.Repositories.Inventory
{
    public class StockSoldRepository : EFRepository<StockSold>
    {
        /// <summary>
        /// Parameterless constructor creates its own POSEntities context.
        /// </summary>
        public StockSoldRepository() : base(new POSEntities()) { } 

        public StockSoldRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            :base(dbContext, relatedObjects, enableLazyLoading)
        {
        }

        protected override StockSold GenerateNewKey(StockSold contentObject)
        {
            contentObject.UID = Guid.NewGuid();
            return contentObject;
        }

        protected override object GetTypedKey(object key)
        {
            // The key must be a string in GUID format: a non-string key throws
            // InvalidCastException and a malformed one throws FormatException.
            return Guid.Parse((string)key);
        }

        protected override IQueryable<StockSold> QueryRecords(IQueryable<StockSold> query, SearchInput searchQuery = null)
        {
            if (searchQuery == null) { return query; }
            Expression<Func<StockSold, bool>> whereClauses = null;
            // Both bounds must be set and on or after 1800-01-01; a null bound makes the
            // comparison false, so no time filter is applied.
            if(searchQuery.starttime >= new DateTime(1800,01,01) && searchQuery.endtime >= new DateTime(1800, 01, 01))
            {
                DateTime startTime = searchQuery.starttime.Value.ToUniversalTime();
                DateTime endTime = searchQuery.endtime.Value.ToUniversalTime();
                // Half-open window: start inclusive, end exclusive, so 00:00 to the next day's
                // 00:00 covers exactly one day.
                whereClauses = l => l.StockTime >= startTime && l.StockTime < endTime;
                query = query.Where(whereClauses);
            }
            if (!string.IsNullOrEmpty(searchQuery.key))
            {
                Guid? transactionId = null;
                // A key that is not a valid GUID leaves transactionId null, so the filter then
                // matches no record rather than being skipped.
                try { transactionId = Guid.Parse(searchQuery.key); } catch {}
                whereClauses = l => transactionId != null && l.StockID == transactionId;
                query = query.Where(whereClauses);
            }
            if (!string.IsNullOrEmpty(searchQuery.keyword))
            {
                // Product's Code and SecondTitle are searched only when "Product" appears in
                // relatedObjects; otherwise only the record's own text fields are matched.
                if (relatedObjects.Contains("Product"))
                {
                    whereClauses = l => l.Product.Code.Contains(searchQuery.keyword) || l.Product.SecondTitle.Contains(searchQuery.keyword)
                    || l.ProductName.Contains(searchQuery.keyword) || l.PlaceName.Contains(searchQuery.keyword) || l.Description.Contains(searchQuery.keyword) || l.SalesID.Contains(searchQuery.keyword) || l.LegalID.Contains(searchQuery.keyword);
                }
                else
                {
                    whereClauses = l => l.ProductName.Contains(searchQuery.keyword) || l.PlaceName.Contains(searchQuery.keyword) || l.Description.Contains(searchQuery.keyword) || l.SalesID.Contains(searchQuery.keyword) || l.LegalID.Contains(searchQuery.keyword);
                }
                query = query.Where(whereClauses);
            }
            return query;
        }

        protected override IOrderedQueryable<StockSold> SortRecords(IQueryable<StockSold> query, SearchInput searchQuery = null)
        {
            // With no searchQuery the result stays null, so no ordering is returned.
            IOrderedQueryable<StockSold> orderedQuery = null;
            if (searchQuery != null)
            {
                // A null or false descend sorts ascending; SalesID and then LegalID break ties
                // between equal StockTime values.
                if (searchQuery.descend.HasValue && searchQuery.descend.Value)
                {
                    orderedQuery = query.OrderByDescending(l => l.StockTime).ThenBy(l => l.SalesID).ThenBy(l => l.LegalID);
                }
                else
                {
                    orderedQuery = query.OrderBy(l => l.StockTime).ThenBy(l => l.SalesID).ThenBy(l => l.LegalID);
                }
            }
            return orderedQuery;
        }

        protected override List<StockSold> PostList(List<StockSold> contentsList)
        {
            if (relatedObjects.Contains("Product"))
            {
                foreach (var item in contentsList)
                {
                    // Copies the related product's code onto each item; items without a loaded
                    // Product keep their current ProductCode.
                    if (item.Product != null) { item.ProductCode = item.Product.Code; }
                }
            }
            return contentsList;
        }
    }
}
