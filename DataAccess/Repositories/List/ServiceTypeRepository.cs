/*
 * Persists and searches service types through the EF repository base, adding Guid key generation
 * and parsing, an exact UserID filter, a keyword filter and Name ordering. Update and Delete
 * return null when a DataSecurity connection string is configured and IsAuthenticated is false.
 * Otherwise they forward the object with its UID as the string key. Create and Read are not
 * overridden here.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using DataAccess.Repository;
using IDataAccess.Models;
using PrileTor.ICRUDS;

namespace DataAccess.Repositories.List
{
    public class ServiceTypeRepository : EFRepository<ServiceType>
    {
        /// <summary>
        /// The default constructor opens a private POSEntities context; the second reuses one
        /// supplied by the caller.
        /// </summary>
        public ServiceTypeRepository() : base(new POSEntities()) { }
        public ServiceTypeRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading) { }

        protected override ServiceType GenerateNewKey(ServiceType contentObject)
        {
            // Each insert gets a new random Guid, replacing whatever UID was set.
            contentObject.UID = Guid.NewGuid();
            return contentObject;
        }
        protected override object GetTypedKey(object key)
        {
            // Casts the key to string and parses it; a non-string or malformed key throws.
            return Guid.Parse((string)key);
        }
        protected override IQueryable<ServiceType> QueryRecords(IQueryable<ServiceType> query, SearchInput searchQuery = null)
        {
            Expression<Func<ServiceType, bool>> expression = null;
            if (searchQuery != null)
            {
                // A null or empty key skips the owner filter; otherwise UserID must match exactly.
                if (!string.IsNullOrEmpty(searchQuery.key))
                {
                    expression = (l => l.UserID == searchQuery.key);
                    query = query.Where(expression);
                }
                if (!string.IsNullOrEmpty(searchQuery.keyword))
                {
                    // This filter is AND-ed with the UserID filter when both are given.
                    expression = (l => l.Name.Contains(searchQuery.keyword) || l.Description.Contains(searchQuery.keyword));
                    query = query.Where(expression);
                }
            }
            return query;
        }
        protected override IOrderedQueryable<ServiceType> SortRecords(IQueryable<ServiceType> query, SearchInput searchQuery = null)
        {
            // Without search input nothing is ordered and null is returned.
            IOrderedQueryable<ServiceType> orderableQuery = null;
            if (searchQuery != null)
            {
                // Only an explicit true reverses the Name order.
                if (searchQuery.descend != null && searchQuery.descend.Value)
                {
                    orderableQuery = query.OrderByDescending(l => l.Name);
                }
                else
                {
                    orderableQuery = query.OrderBy(l => l.Name);
                }
            }
            return orderableQuery;
        }
        public override ServiceType Update(ServiceType contentObject)
        {
            // Authentication is checked only when the DataSecurity connection string is
            // configured.
            if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }
            // The string UID is what GetTypedKey turns back into a Guid.
            return Update(contentObject, (contentObject).UID.ToString());
        }
        public override ServiceType Delete(ServiceType contentObject)
        {
            if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }
            return Delete(contentObject, (contentObject).UID.ToString());
        }
    }
}
