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
    /// "Product" Repository Implementation (Entity Framework Implementation)
    /// </summary>
    public class ProductRepository : EFRepository<Product>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductRepository"/> class.
        /// </summary>
        public ProductRepository()
            : base(new POSEntities())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductRepository"/> class.
        /// </summary>
        /// <param name="dbContext">The database context sets to fetch data from.</param>
        /// <param name="relatedObjects">string of comma-seperated related objects inside "Includes"</param>
        /// <param name="enableLazyLoading">Enable lazy loading?</param>
        public ProductRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading)
        {
        }

        /// <summary>
        /// Gives the new product a fresh Guid as its UID.
        /// </summary>
        /// <param name="contentObject">Entity Object for which to generate the key</param>
        /// <returns>the EntityObject with its generated key</returns>
        protected override Product GenerateNewKey(Product contentObject)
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
        /// Filters by RegistrationTime within [starttime, endtime) in UTC (both bounds on or after
        /// 1800-01-01; products without a registration time always pass), by owner (key is the
        /// UserID) and by a keyword found in any of the product's names, codes or classifications.
        /// </summary>
        /// <param name="query">The EF query object used for the transaction</param>
        /// <param name="searchQuery">The search query based on some related keywords</param>
        /// <returns>IQueryable of the filter objects</returns>
        protected override IQueryable<Product> QueryRecords(IQueryable<Product> query, SearchInput searchQuery = null)
        {
            Expression<Func<Product, bool>> filter = null;

            if (searchQuery != null)
            {
                if (searchQuery.starttime >= new DateTime(1800, 1, 1) && searchQuery.endtime >= new DateTime(1800, 1, 1))
                {
                    DateTime startTime = searchQuery.starttime.Value.ToUniversalTime();
                    DateTime endTime = searchQuery.endtime.Value.ToUniversalTime();
                    filter = l => (l.RegistrationTime >= startTime && l.RegistrationTime < endTime) || l.RegistrationTime == null;
                    query = query.Where(filter);
                }

                if (!string.IsNullOrEmpty(searchQuery.key))
                {
                    filter = l => l.UserID == searchQuery.key;
                    query = query.Where(filter);
                }

                if (!string.IsNullOrEmpty(searchQuery.keyword))
                {
                    filter = l => l.Name.Contains(searchQuery.keyword)
                        || l.SecondTitle.Contains(searchQuery.keyword)
                        || l.Code.Contains(searchQuery.keyword)
                        || l.Reference.Contains(searchQuery.keyword)
                        || l.Category.Contains(searchQuery.keyword)
                        || l.Manufacturer.Contains(searchQuery.keyword)
                        || l.Description.Contains(searchQuery.keyword);
                    query = query.Where(filter);
                }
            }

            return query;
        }

        /// <summary>
        /// Sorts by Name, then Code; with no search input the result is null.
        /// </summary>
        /// <param name="query">The EF query object used for the transaction</param>
        /// <param name="searchQuery">The search query based on some related keywords</param>
        /// <returns>the sorted IQueryable</returns>
        protected override IOrderedQueryable<Product> SortRecords(IQueryable<Product> query, SearchInput searchQuery = null)
        {
            IOrderedQueryable<Product> newquery = null;

            if (searchQuery != null)
            {
                if (searchQuery.descend.HasValue && searchQuery.descend.Value)
                {
                    newquery = query.OrderByDescending(l => l.Name).ThenBy(l => l.Code);
                }
                else
                {
                    newquery = query.OrderBy(l => l.Name).ThenBy(l => l.Code);
                }
            }

            return newquery;
        }

        /// <summary>
        /// Creates the product with its registration time set to now, in UTC.
        /// </summary>
        /// <param name="contentObject">Entity Object to be created</param>
        /// <returns>created entity object</returns>
        public override Product Create(Product contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }

            contentObject.RegistrationTime = DateTime.UtcNow;
            return base.Create(contentObject);
        }

        /// <summary>
        /// Update the record in database (Overriding just to facilitate security extension)
        /// </summary>
        /// <param name="contentObject">Entity Object to be updated</param>
        /// <returns>updated entity object</returns>
        public override Product Update(Product contentObject)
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
        public override Product Delete(Product contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }

            return this.Delete(contentObject, contentObject.UID.ToString());
        }
    }
}
