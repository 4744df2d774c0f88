/*
 * Repository for order types, stored under a Guid UID, on top of EFRepository. It gives new
 * records a fresh Guid and parses string keys back into Guids. Searches filter by owning user and
 * keyword and sort by Name. Update and Delete return null when a DataSecurity connection string
 * exists and the repository is not authenticated.
 */
using DataAccess.Repository;
using IDataAccess.Models;
using System;
using System.Configuration;
using System.Linq;
using System.Linq.Expressions;
using PrileTor.ICRUDS;

namespace DataAccess.Repositories.Order
{
    public class OrderTypeRepository : EFRepository<OrderType>
    {
        /// <summary>
        /// Creates its own POSEntities context for this instance.
        /// </summary>
        public OrderTypeRepository() : base(new POSEntities())
        {
            
        }

        public OrderTypeRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false) : base(dbContext, relatedObjects, enableLazyLoading)
        {
        }
        protected override OrderType GenerateNewKey(OrderType contentObject)
        {
            contentObject.UID = Guid.NewGuid();
            return contentObject;
        }

        protected override object GetTypedKey(object key)
        {
            // Accepts only a string holding a Guid; other key types fail the cast, and a null or
            // malformed string throws from Guid.Parse.
            return Guid.Parse((string)key);
        }

        protected override IQueryable<OrderType> QueryRecords(IQueryable<OrderType> query, SearchInput searchQuery = null)
        {
            Expression<Func<OrderType, bool>> queryExpression = null;

            if (searchQuery != null)
            {
                // Both filters apply when both values are set, so a record must match the user key
                // and also contain the keyword in Name or Description.
                if (!string.IsNullOrEmpty(searchQuery.key))
                {
                    queryExpression = l => l.UserID == searchQuery.key;

                    query = query.Where(queryExpression);
                }

                if (!string.IsNullOrEmpty(searchQuery.keyword))
                {
                    queryExpression = l => l.Name.Contains(searchQuery.keyword)
                        || l.Description.Contains(searchQuery.keyword);

                    query = query.Where(queryExpression);
                }
            }

            return query;
        }

        protected override IOrderedQueryable<OrderType> SortRecords(IQueryable<OrderType> query, SearchInput searchQuery = null)
        {
            IOrderedQueryable<OrderType> queryResult = null;
            // A null searchQuery leaves the result null; otherwise a null or false descend sorts
            // by Name ascending.
            if (searchQuery != null)
            {
                if (searchQuery.descend != null
                    && searchQuery.descend.Value == true)
                {
                    queryResult = query.OrderByDescending(l => l.Name);
                }
                else
                {
                    queryResult = query.OrderBy(l => l.Name);
                }
            }

            return queryResult;
        }

        public override OrderType Update(OrderType contentObject)
        {
            // The guard only applies when the DataSecurity entry is configured; an unauthenticated
            // call then returns null without updating.
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated)
                {
                    return null;
                }
            }

            return base.Update(contentObject, contentObject.UID.ToString());
        }

        public override OrderType Delete(OrderType contentObject)
        {
            // Same guard as Update, so a refused delete returns null and the base is never called.
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated)
                {
                    return null;
                }
            }

            return base.Delete(contentObject, contentObject.UID.ToString());
        }
    }
}
