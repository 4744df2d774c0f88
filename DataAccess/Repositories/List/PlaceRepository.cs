/*
 * Stores and looks up places through the EF repository base, with Guid keys, a registration-time
 * window, UID and keyword filters, and ordering by Name. Read first tries the base key lookup, and
 * if that throws it falls back to a case-insensitive match on the place name, so callers may pass
 * either Guid text or a name. Create stamps a UTC registration time. Read, Create, Update and
 * Delete return null without acting when a DataSecurity connection string is configured and
 * IsAuthenticated is false.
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
    public class PlaceRepository : EFRepository<Place>
    {
        /// <summary>
        /// The parameterless constructor creates a private POSEntities context; the other reuses
        /// the caller's context.
        /// </summary>
        public PlaceRepository() : base(new POSEntities()) { }
        public PlaceRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading) { }

        protected override Place GenerateNewKey(Place contentObject)
        {
            // Replaces any UID with a fresh random Guid.
            contentObject.UID = Guid.NewGuid();
            return contentObject;
        }
        protected override object GetTypedKey(object key)
        {
            // A non-string key or malformed Guid text throws here.
            return Guid.Parse((string)key);
        }
        /// <summary>
        /// If base.Read returns null without throwing, that null is returned and the name lookup is
        /// not tried.
        /// </summary>
        public override Place Read(object id)
        {
            if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }
            try
            {
                // Any exception from the key lookup is swallowed so that the name fallback below
                // can run.
                return base.Read(id);
            }
            catch { /*ignore*/ }
            // A non-string id throws here, as this cast is outside the try block.
            string placeName = (string)id;
            // Queries the Places set directly on the repository's context and returns the first
            // place whose Name equals the id ignoring case, or null when none does.
            return (context as POSEntities).Places.Where(l => l.Name.Equals(placeName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        }
        public override Place Create(Place contentObject)
        {
            if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }
            // Stamped in UTC, which matches the UTC conversion QueryRecords applies to its bounds.
            contentObject.RegistrationTime = DateTime.UtcNow;
            return base.Create(contentObject);
        }

        protected override IQueryable<Place> QueryRecords(IQueryable<Place> query, SearchInput searchQuery = null)
        {
            Expression<Func<Place, bool>> expression = null;
            if (searchQuery != null)
            {
                
                // The time window is added only when both bounds exist and neither is before 1800.
                // Start is inclusive and end exclusive, and records with no RegistrationTime
                // always pass.
                if (searchQuery.starttime != null && searchQuery.starttime.Value >= new DateTime(1800, 1, 1) &&
                    searchQuery.endtime != null && searchQuery.endtime.Value >= new DateTime(1800, 1, 1))
                {
                    DateTime startTime = searchQuery.starttime.Value.ToUniversalTime();
                    DateTime endTime = searchQuery.endtime.Value.ToUniversalTime();
                    expression = (l => (l.RegistrationTime >= startTime && l.RegistrationTime < endTime)
                        || l.RegistrationTime == null); //for users with old format data
                    query = query.Where(expression);
                }

                Guid? keyUid = null;
                try
                {
                    // Guid.Parse throws on a null or malformed key. The catch turns that into no
                    // UID filter, so a non-Guid key is ignored rather than failing the search.
                    keyUid = Guid.Parse(searchQuery.key);
                }
                catch { /*ignore*/ }
                if (keyUid != null)
                {
                    // Requires an exact UID match, AND-ed with any time window already applied.
                    expression = (l => l.UID == keyUid);
                    query = query.Where(expression);
                }

                if (!string.IsNullOrEmpty(searchQuery.keyword))
                {
                    // The keyword adds a further substring test on Name or Description.
                    expression = (l => l.Name.Contains(searchQuery.keyword) || l.Description.Contains(searchQuery.keyword));
                    query = query.Where(expression);
                }
            }
            return query;
        }
        protected override IOrderedQueryable<Place> SortRecords(IQueryable<Place> query, SearchInput searchQuery = null)
        {
            // Remains null without search input; descend true sorts Name descending, otherwise
            // ascending.
            IOrderedQueryable<Place> orderableQuery = null;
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
        public override Place Update(Place contentObject)
        {
            if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }
            // The UID goes to the base as Guid text, matching what GetTypedKey parses.
            return Update(contentObject, (contentObject).UID.ToString());
        }
        public override Place Delete(Place contentObject)
        {
            if (System.Configuration.ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated) return null;
            }
            // Delete hands the base the same string key form as Update.
            return Delete(contentObject, (contentObject).UID.ToString());
        }
    }
}
