/*
 * Persists and searches units through the EF repository base, with new Guid keys, an exact UserID
 * filter, a substring keyword filter and Name ordering. Update and Delete return null without
 * acting when a DataSecurity connection string is configured and IsAuthenticated is false.
 * Otherwise they pass the unit on with its UID rendered as text. Create is not overridden, so no
 * registration time is set here.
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
    public class UnitRepository : EFRepository<Unit>
    {
        /// <summary>
        /// Without arguments a new POSEntities context is created; the second constructor shares an
        /// existing one.
        /// </summary>
        public UnitRepository() : base(new POSEntities()) { }
        public UnitRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading) { }

        protected override Unit GenerateNewKey(Unit contentObject)
        {
            // A fresh random Guid replaces any UID the caller set.
            contentObject.UID = Guid.NewGuid();
            return contentObject;
        }
        protected override object GetTypedKey(object key)
        {
            // The key must be a string holding Guid text, or the cast or the parse throws.
            return Guid.Parse((string)key);
        }
        protected override IQueryable<Unit> QueryRecords(IQueryable<Unit> query, SearchInput searchQuery = null)
        {
            Expression<Func<Unit, bool>> expression = null;
            if (searchQuery != null)
            {
                // A non-empty key keeps only units whose UserID equals it.
                if (!string.IsNullOrEmpty(searchQuery.key))
                {
                    expression = (l => l.UserID == searchQuery.key);
                    query = query.Where(expression);
                }
                if (!string.IsNullOrEmpty(searchQuery.keyword))
                {
                    // The keyword matches inside Name or Description and is AND-ed with the owner
                    // filter.
                    expression = (l => l.Name.Contains(searchQuery.keyword) || l.Description.Contains(searchQuery.keyword));
                    query = query.Where(expression);
                }
            }
            return query;
        }
        protected override IOrderedQueryable<Unit> SortRecords(IQueryable<Unit> query, SearchInput searchQuery = null)
        {
            // Null is returned when there is no search input.
            IOrderedQueryable<Unit> orderableQuery = null;
            if (searchQuery != null)
            {
                // Descending only for an explicit true; null or false sorts ascending by Name.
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
        public override Unit Update(Unit contentObject)
        {
            // The guard is skipped entirely when no DataSecurity connection string exists.
            if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }
            // Guid text is passed so the base can resolve the record through GetTypedKey.
            return Update(contentObject, (contentObject).UID.ToString());
        }
        public override Unit Delete(Unit contentObject)
        {
            if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }
            return Delete(contentObject, (contentObject).UID.ToString());
        }
    }
}
