/*
 * Adapts the generic EF repository to StockPurchased records. New records get a random Guid UID,
 * and string keys parse into Guids. Searches combine a stock-time range, a stock ID key and a text
 * keyword, each applied only when its input is set. The keyword search and the product code copy
 * in PostList reach into Product only when relatedObjects names it, so both depend on how the
 * repository was constructed. Results sort by stock time, then purchase ID and legal ID.
 */
using DataAccess.Repository;
using IDataAccess.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using PrileTor.ICRUDS;

namespace DataAccess.Repositories.Inventory
{
    public class StockPurchasedRepository : EFRepository<StockPurchased>
    {
        public StockPurchasedRepository()
            : base(new POSEntities())
        { }

        public StockPurchasedRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading)
        { }

        protected override StockPurchased GenerateNewKey(StockPurchased contentObject)
        {
            contentObject.UID = Guid.NewGuid();
            return contentObject;
        }

        ///<summary>
        /// Overide to convert string key to typed key such as Guid or int
        ///</summary>
        ///<param name="key">Content object key</param>
        ///<returns>typed key</returns>
        protected override object GetTypedKey(object key)
        {
            return Guid.Parse((string)key);
        }

        protected override IQueryable<StockPurchased> QueryRecords(IQueryable<StockPurchased> query, SearchInput searchQuery = null)
        {
            Expression<Func<StockPurchased, bool>> filter = null;

            // searchQuery is dereferenced without a null check, so callers must always pass one
            // here.
            // Both bounds must be present and on or after 1800-01-01, or no date filter applies at
            // all.
            if (searchQuery.starttime.HasValue && searchQuery.starttime.Value >= new DateTime(1800, 1, 1) && searchQuery.endtime.HasValue && searchQuery.endtime.Value >= new DateTime(1800, 1, 1))
            {
                // Both bounds are converted to UTC before comparing, and the range is half-open. A
                // record stamped exactly at endtime is excluded, so two consecutive ranges that
                // share a bound never count the same record twice.
                var startTime = searchQuery.starttime.Value.ToUniversalTime();
                var endTime = searchQuery.endtime.Value.ToUniversalTime();
                filter = l => l.StockTime >= startTime && l.StockTime < endTime;
                query = query.Where(filter);
            }

            if (!string.IsNullOrEmpty(searchQuery.key))
            {
                Guid? transactionId = null;
                try
                {
                    // A key that is not a Guid leaves transactionId null, so the filter then
                    // matches no purchase.
                    transactionId = Guid.Parse(searchQuery.key);
                }
                catch (Exception ex)
                {
                }
                filter = l => transactionId != null && l.StockID == transactionId;
                query = query.Where(filter);
            }

            if (!string.IsNullOrEmpty(searchQuery.keyword))
            {
                // Contains is a substring test on relatedObjects, so Product's code and second
                // title are searched only when that navigation is included. The record's own text
                // fields are searched either way, and a match in any one field keeps the record.
                if (relatedObjects.Contains("Product"))
                {
                    filter = l => l.Product.Code.Contains(searchQuery.keyword) || l.Product.SecondTitle.Contains(searchQuery.keyword) || l.ProductName.Contains(searchQuery.keyword) || l.PlaceName.Contains(searchQuery.keyword) || l.Description.Contains(searchQuery.keyword) || l.PurchaseID.Contains(searchQuery.keyword) || l.LegalID.Contains(searchQuery.keyword);
                    query = query.Where(filter);
                }
                else
                {
                    filter = l => l.ProductName.Contains(searchQuery.keyword) || l.PlaceName.Contains(searchQuery.keyword) || l.Description.Contains(searchQuery.keyword) || l.PurchaseID.Contains(searchQuery.keyword) || l.LegalID.Contains(searchQuery.keyword);
                    query = query.Where(filter);
                }
            }


            return query;
        }

        protected override IOrderedQueryable<StockPurchased> SortRecords(IQueryable<StockPurchased> query, SearchInput searchQuery = null)
        {
            // A null searchQuery leaves the order null, and that null is what gets returned.
            IOrderedQueryable<StockPurchased> orderedQuery = null;

            if (searchQuery != null)
            {
                if (searchQuery.descend != null && searchQuery.descend.Value)
                {
                    // PurchaseID and LegalID break ties in ascending order, even when stock time
                    // is sorted descending.
                    orderedQuery = query.OrderByDescending(l => l.StockTime).ThenBy(l => l.PurchaseID).ThenBy(l => l.LegalID);
                }
                else
                {
                    orderedQuery = query.OrderBy(l => l.StockTime).ThenBy(l => l.PurchaseID).ThenBy(l => l.LegalID);
                }
            }

            return orderedQuery;
        }


        protected override List<StockPurchased> PostList(List<StockPurchased> contentsList)
        {
            // ProductCode is filled from the loaded Product only when Product was requested.
            // Otherwise items keep whatever ProductCode they already had, and items with no
            // Product are skipped.
            if (relatedObjects.Contains("Product"))
            {
                foreach (var item in contentsList)
                {
                    if (item.Product != null)
                    {
                        item.ProductCode = item.Product.Code;
                    }
                }
            }


            return contentsList;
        }
    }
}
