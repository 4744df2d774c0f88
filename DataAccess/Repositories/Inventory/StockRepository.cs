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
    /// Repository for the stock of each product at each place, keyed by a Guid UID, with product
    /// and keyword filters.
    /// </summary>
    public class StockRepository : EFRepository<Stock>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StockRepository"/> class.
        /// </summary>
        public StockRepository()
            : base(new POSEntities())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StockRepository"/> class.
        /// </summary>
        /// <param name="dbContext">The database context sets to fetch data from.</param>
        /// <param name="relatedObjects">string of comma-seperated related objects inside "Includes"</param>
        /// <param name="enableLazyLoading">Enable lazy loading?</param>
        public StockRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading)
        {
        }

        /// <summary>
        /// Gives the new stock record a fresh Guid as its UID.
        /// </summary>
        /// <param name="contentObject">Entity Object for which to generate the key</param>
        /// <returns>the EntityObject with its generated key</returns>
        protected override Stock GenerateNewKey(Stock contentObject)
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
        /// Filters by product (key is the ProductID) and by a keyword found in the product code or
        /// name, the place name or the description.
        /// </summary>
        /// <param name="query">The EF query object used for the transaction</param>
        /// <param name="searchQuery">The search query based on some related keywords</param>
        /// <returns>IQueryable of the filter objects</returns>
        protected override IQueryable<Stock> QueryRecords(IQueryable<Stock> query, SearchInput searchQuery = null)
        {
            Expression<Func<Stock, bool>> filter = null;

            if (searchQuery != null)
            {
                if (!string.IsNullOrEmpty(searchQuery.key))
                {
                    // A key that is not a Guid leaves productId null, matching stock without a
                    // product.
                    Guid? productId = null;
                    try { productId = Guid.Parse(searchQuery.key); } catch { }
                    filter = l => l.ProductID == productId;
                    query = query.Where(filter);
                }

                if (!string.IsNullOrEmpty(searchQuery.keyword))
                {
                    filter = l => l.ProductCode.Contains(searchQuery.keyword)
                        || l.ProductName.Contains(searchQuery.keyword)
                        || l.PlaceName.Contains(searchQuery.keyword)
                        || l.Description.Contains(searchQuery.keyword);
                    query = query.Where(filter);
                }
            }

            return query;
        }

        /// <summary>
        /// Sorts by ProductName, then PlaceName; with no search input the result is null.
        /// </summary>
        /// <param name="query">The EF query object used for the transaction</param>
        /// <param name="searchQuery">The search query based on some related keywords</param>
        /// <returns>the sorted IQueryable</returns>
        protected override IOrderedQueryable<Stock> SortRecords(IQueryable<Stock> query, SearchInput searchQuery = null)
        {
            IOrderedQueryable<Stock> newquery = null;

            if (searchQuery != null)
            {
                if (searchQuery.descend.HasValue && searchQuery.descend.Value)
                {
                    newquery = query.OrderByDescending(l => l.ProductName).ThenBy(l => l.PlaceName);
                }
                else
                {
                    newquery = query.OrderBy(l => l.ProductName).ThenBy(l => l.PlaceName);
                }
            }

            return newquery;
        }

        /// <summary>
        /// Update the record in database (Overriding just to facilitate security extension)
        /// </summary>
        /// <param name="contentObject">Entity Object to be updated</param>
        /// <returns>updated entity object</returns>
        public override Stock Update(Stock contentObject)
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
        public override Stock Delete(Stock contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }

            return this.Delete(contentObject, contentObject.UID.ToString());
        }
    }
}
