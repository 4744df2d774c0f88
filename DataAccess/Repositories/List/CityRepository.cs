using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Configuration;
using System.Data.Entity;
using IDataAccess.Models;
using PrileTor.ICRUDS;
using PrileTor.CRUDS;
using PrileTor.ICRUDS.Extension;

using PrileTor.CRUDS.Repository;
using DataAccess.Repository;

using System.ServiceModel;

namespace DataAccess.Repositories.List
{
    /// <summary>
    /// "City" Repository Impelemtation (Entity Framework Implementaion)
    /// </summary>
    public class CityRepository : EFRepository<City>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CityRepository"/> class.
        /// </summary>
        public CityRepository() :
            base(new POSEntities())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CityRepository"/> class.
        /// </summary>
        /// <param name="enableLazyLoading">Enable lazy loading?</param>
        /// <param name="dbContext">The database context sets to fetch data from.</param>
        /// <param name="relatedObjects"> string of comma-seperated related objects inside "Includes" </param>
        public CityRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false) :
            base(dbContext, relatedObjects, enableLazyLoading)
        {
        }

        /// <summary>
        /// Generate a new key for the given EntityObject - Must be overridden by child class
        /// </summary>
        /// <param name="contentObject">Entity Object for which to generate the key</param>
        /// <returns> a new EntityObject with generated key </returns>
        protected override City GenerateNewKey(City contentObject)
        {
            // Any UID already on the object is overwritten with a fresh GUID, and the same
            // instance is returned rather than a copy.
            contentObject.UID = System.Guid.NewGuid();
            return contentObject;
        }

        /// <summary>
        /// Cast key to a specific type - Must be overridden by child class
        /// </summary>
        /// <param name="key">The key that needs to get casted to specific type</param>
        /// <returns> a typed key object </returns>
        protected override object GetTypedKey(object key)
        {
            // The key must be a string in GUID form; any other type fails the cast, and a null or
            // malformed string makes Guid.Parse throw.
            return System.Guid.Parse((string)key);
        }

        /// <summary>
        /// Query records from database - Must be overridden by child class
        /// </summary>
        /// <param name="query">The EF query object used for the transaction</param>
        /// <param name="searchQuery">The search query based on some related keywords</param>
        /// <returns> IQueryable of the filter objects </returns>
        protected override IQueryable<City> QueryRecords(IQueryable<City> query, SearchInput searchQuery = null)
        {
            Expression<Func<City, bool>> filter = null;

            // With no search input the query comes back unfiltered.
            if (searchQuery != null)
            {
                if (!string.IsNullOrEmpty(searchQuery.key))
                {
                    // A non-empty key limits results to records whose UserID equals it exactly.
                    filter = l => l.UserID == searchQuery.key;
                    query = query.Where(filter);
                }

                // The filters stack, so with both key and keyword set a city must belong to that
                // user and contain the keyword in Name or Description.
                if (!string.IsNullOrEmpty(searchQuery.keyword))
                {
                    filter = l => (
                                (l.Name.Contains(searchQuery.keyword)) ||
                                (l.Description.Contains(searchQuery.keyword)));

                    query = query.Where(filter);
                }

            }

            return query;
        }

        /// <summary>
        /// Sorts the query of an EF Transaction - Must be overridden by child class
        /// </summary>
        /// <param name="query">The EF query object used for the transaction</param>
        /// <param name="searchQuery">The search query based on some related keywords</param>
        /// <returns> the sorted IQueryable </returns>
        protected override IOrderedQueryable<City> SortRecords(IQueryable<City> query, SearchInput searchQuery = null)
        {
            IOrderedQueryable<City> newquery = null;

            // A null searchQuery applies no ordering and returns null, not the incoming query.
            if (searchQuery != null)
            {
                // A descend that is null or false sorts by Name ascending.
                if (searchQuery.descend.HasValue && searchQuery.descend.Value)
                {
                    newquery = query.OrderByDescending(l => l.Name);
                }
                else
                {
                    newquery = query.OrderBy(l => l.Name);
                }
            }

            return newquery;
        }

        /// <summary>
        /// Update the record in database (Overriding just to facilitate security extension)
        /// </summary>
        /// <param name="contentObject">Entity Object to be updated</param>
        /// <returns> updated entity object </returns>
        public override City Update(City contentObject)
        {

            // The authentication check applies only when a "DataSecurity" connection string is
            // configured; without one the update goes ahead unchecked.
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                // An unauthenticated caller gets null and no update is attempted.
                if (!IsAuthenticated) return null;
            }

            // The UID is passed in its string form, the form GetTypedKey parses back into a Guid.
            return this.Update(contentObject, contentObject.UID.ToString());
        }

        /// <summary>
        /// Delete record from database (Overriding just to facilitate security extension)
        /// </summary>
        /// <param name="contentObject">Entity Object to be deleted</param>
        /// <returns> deleted object </returns>
        public override City Delete(City contentObject)
        {

            // Same rule as Update: the check runs only when "DataSecurity" is configured.
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                // An unauthenticated caller gets null and no delete is attempted.
                if (!IsAuthenticated) return null;
            }

            return this.Delete(contentObject, contentObject.UID.ToString());
        }
    }
}
