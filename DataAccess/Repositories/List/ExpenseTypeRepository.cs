/*
 * Stores and searches expense types through the EF repository base. It supplies the Guid keys,
 * search filters and Name ordering that the base leaves open. Create stamps a UTC registration
 * time before handing the record to the base. Create, Update and Delete return null without acting
 * when a DataSecurity connection string is configured and IsAuthenticated is false. Searches
 * narrow the query by a registration-time window and then by a keyword.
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
    public class ExpenseTypeRepository : EFRepository<ExpenseType>
    {
        /// <summary>
        /// Builds its own new POSEntities context; the second constructor works on a
        /// caller-supplied context instead, so several repositories can share one.
        /// </summary>
        public ExpenseTypeRepository() : base(new POSEntities()) { }
        public ExpenseTypeRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading) { }

        /// <summary>
        /// Gives each new record a fresh random Guid and overwrites any UID already set.
        /// </summary>
        protected override ExpenseType GenerateNewKey(ExpenseType contentObject)
        {
            contentObject.UID = Guid.NewGuid();
            return contentObject;
        }
        protected override object GetTypedKey(object key)
        {
            // Keys arrive as strings: a non-string key fails the cast and malformed text makes
            // Guid.Parse throw, so callers must pass Guid text, as Update and Delete do below.
            return Guid.Parse((string)key);
        }
        protected override IQueryable<ExpenseType> QueryRecords(IQueryable<ExpenseType> query, SearchInput searchQuery = null)
        {
            Expression<Func<ExpenseType, bool>> expression = null;
            // With no search input the query comes back unfiltered.
            if (searchQuery == null) return query;
            // The window applies only when both bounds are set and neither is before 1800;
            // otherwise no time filter is added.
            if (searchQuery.starttime != null && searchQuery.starttime.Value >= new DateTime(1800, 1, 1) &&
                searchQuery.endtime != null && searchQuery.endtime.Value >= new DateTime(1800, 1, 1))
            {
                // Bounds are converted to UTC to match the UtcNow stamp that Create writes. Start
                // is inclusive and end exclusive, so with start 09:00 and end 17:00 a record at
                // 17:00 falls outside.
                DateTime startTime = searchQuery.starttime.Value.ToUniversalTime();
                DateTime endTime = searchQuery.endtime.Value.ToUniversalTime();
                expression = (l => 
                    (l.RegistrationTime >= startTime && l.RegistrationTime < endTime)
                     || l.RegistrationTime == null); //for users with old format data
                query = query.Where(expression);
            }
            if (!string.IsNullOrEmpty(searchQuery.keyword))
            {
                // Matches the keyword as a substring of Name or Description. Successive Where
                // calls combine as AND, so a keyword narrows the time-filtered results further.
                expression = (l => l.Name.Contains(searchQuery.keyword) || l.Description.Contains(searchQuery.keyword));
                query = query.Where(expression);
            }
            return query;
        }

        protected override IOrderedQueryable<ExpenseType> SortRecords(IQueryable<ExpenseType> query, SearchInput searchQuery = null)
        {
            // Stays null when no search input is given, so no ordering is produced then.
            IOrderedQueryable<ExpenseType> orderableQuery = null;
            if (searchQuery != null)
            {
                // Sorts descending only when descend is explicitly true; null or false sorts by
                // Name ascending.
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
        public override ExpenseType Create(ExpenseType contentObject)
        {
            // The authentication check is enforced only when a DataSecurity connection string
            // exists in the configuration.
            if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }
            contentObject.RegistrationTime = DateTime.UtcNow;
            return base.Create(contentObject);
        }
        public override ExpenseType Update(ExpenseType contentObject)
        {
            if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }
            // The UID is passed as its string form, which is the form GetTypedKey parses back into
            // a Guid.
            return Update(contentObject, (contentObject).UID.ToString());
        }
        public override ExpenseType Delete(ExpenseType contentObject)
        {
            if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }
            return Delete(contentObject, (contentObject).UID.ToString());
        }
    }
}
