/*
 * Stores and searches manufacturers through the EF repository base, with Guid keys, optional
 * per-user and keyword filters, and ordering by Name. Update and Delete return null without acting
 * when a DataSecurity connection string is configured and IsAuthenticated is false. Otherwise they
 * forward the record with its UID as a string key. Create is not overridden, so no registration
 * time is stamped here.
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
    public class ManufacturerRepository : EFRepository<Manufacturer>
    {
        /// <summary>
        /// The parameterless form opens its own POSEntities context; the other form shares the
        /// caller's context.
        /// </summary>
        public ManufacturerRepository() : base(new POSEntities()) { }
        public ManufacturerRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading) { }

        protected override Manufacturer GenerateNewKey(Manufacturer contentObject)
        {
            // Overwrites any existing UID with a new random Guid.
            contentObject.UID = Guid.NewGuid();
            return contentObject;
        }
        protected override object GetTypedKey(object key)
        {
            // Expects the key as Guid text; a non-string key or malformed text throws.
            return Guid.Parse((string)key);
        }
        protected override IQueryable<Manufacturer> QueryRecords(IQueryable<Manufacturer> query, SearchInput searchQuery = null)
        {
            Expression<Func<Manufacturer, bool>> expression = null;
            if (searchQuery != null)
            {
                // A non-empty key restricts results to records whose UserID equals it exactly.
                if (!string.IsNullOrEmpty(searchQuery.key))
                {
                    expression = (l => l.UserID == searchQuery.key);
                    query = query.Where(expression);
                }
                if (!string.IsNullOrEmpty(searchQuery.keyword))
                {
                    // The keyword adds a second filter, AND-ed with the first: a substring of Name
                    // or Description.
                    expression = (l => l.Name.Contains(searchQuery.keyword) || l.Description.Contains(searchQuery.keyword));
                    query = query.Where(expression);
                }
            }
            return query;
        }
        protected override IOrderedQueryable<Manufacturer> SortRecords(IQueryable<Manufacturer> query, SearchInput searchQuery = null)
        {
            // Null when searchQuery is null; descend true gives Name descending, and null or false
            // gives ascending.
            IOrderedQueryable<Manufacturer> orderableQuery = null;
            if (searchQuery != null)
            {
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
        public override Manufacturer Update(Manufacturer contentObject)
        {
            // This guard applies only if the DataSecurity connection string is present.
            if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }
            // The UID goes to the base as Guid text, matching what GetTypedKey parses.
            return Update(contentObject, (contentObject).UID.ToString());
        }
        public override Manufacturer Delete(Manufacturer contentObject)
        {
            if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }
            return Delete(contentObject, (contentObject).UID.ToString());
        }
    }
}
