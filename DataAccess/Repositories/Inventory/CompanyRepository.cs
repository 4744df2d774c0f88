/*
 * Stores and looks up Company records through the generic Entity Framework repository base, with a
 * Guid UID as the key. When a "DataSecurity" connection string entry exists, Create, Read, Update
 * and Delete return null for unauthenticated callers and never reach the base. Read accepts either
 * Guid text or a cell number or legal name. QueryRecords narrows a query by registration window,
 * key and keyword, and SortRecords then orders it by legal name.
 */
namespace DataAccess.Repositories.Inventory
{
    using IDataAccess.Models;
    using System.Linq;
    using PrileTor.ICRUDS;
    using System;
    using System.Linq.Expressions;
    using DataAccess.Repository;
    using System.Configuration;

    public class CompanyRepository : EFRepository<Company>
    {

        /// <summary>
        /// The parameterless constructor creates its own POSEntities context. The second
        /// constructor lets a caller share a context and passes the related-object list and the
        /// lazy-loading flag straight to the base.
        /// </summary>
        public CompanyRepository() : base(new POSEntities())
        {

        }

        public CompanyRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading)
        {

        }

        /// <summary>
        /// Mutates the object passed in, giving it a fresh random UID, and returns that same
        /// instance.
        /// </summary>
        protected override Company GenerateNewKey(Company contentObject)
        {
            contentObject.UID = Guid.NewGuid();
            return contentObject;
        }
        protected override object GetTypedKey(object key)
        {
            // Keys must arrive as strings. A non-string key throws InvalidCastException at the
            // cast, and text that is not a Guid throws FormatException.
            return Guid.Parse((string)key);
        }
        public override Company Create(Company contentObject)
        {
            // Only the presence of this connection string entry matters; its value is never read.
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated)
                {
                    return null;
                }
            }
            // Any RegistrationTime the caller supplied is overwritten with the current UTC time,
            // which QueryRecords later compares against UTC-converted bounds.
            contentObject.RegistrationTime = DateTime.UtcNow;
            return base.Create(contentObject);
        }

        public override Company Read(object id)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated)
                {
                    return null;
                }
            }
            Guid uid;
            // A null id throws at ToString. Guid text goes to the base with the original id
            // object, while any other text falls through to the cell/name lookup.
            if (Guid.TryParse(id.ToString(), out uid))
            {
                return base.Read(id);
            }
            try
            {
                // Matches Cell or LegalName ignoring case, so "ACME LTD" finds a company stored as
                // "Acme Ltd". The first match is returned, or null when nothing matches.
                return entitySet.Where(l => l.Cell.Equals(id.ToString(), StringComparison.OrdinalIgnoreCase) || l.LegalName.Equals(id.ToString(), StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override Company Update(Company contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated)
                {
                    return null;
                }
            }
            // The UID is passed as a string because GetTypedKey only accepts string keys.
            return Update(contentObject, contentObject.UID.ToString());
        }

        public override Company Delete(Company contentObject)
        {
            if (ConfigurationManager.ConnectionStrings["DataSecurity"] != null)
            {
                if (!IsAuthenticated)
                {
                    return null;
                }
            }
            return Delete(contentObject, contentObject.UID.ToString());
        }

        /// <summary>
        /// Each filter is added as another Where, so all the filters that apply must hold together.
        /// A null searchQuery returns the query unchanged, and any exception while building is
        /// swallowed, leaving the filters added so far.
        /// </summary>
        protected override IQueryable<Company> QueryRecords(IQueryable<Company> query, SearchInput searchQuery = null)
        {
            Expression<Func<Company, bool>> expr = null; 
            try
            {
                if (searchQuery != null)
                {
                    // Both bounds must be set and on or after 1800-01-01. The start is inclusive
                    // and the end exclusive, and records with no RegistrationTime pass this filter
                    // regardless of the window.
                    if (searchQuery.starttime != null && searchQuery.endtime != null && searchQuery.starttime >= new DateTime(1800, 1, 1) && searchQuery.endtime >= new DateTime(1800, 1, 1))
                    {
                        // Converts both bounds to UTC to match the UTC times stored by Create.
                        var _startTime = searchQuery.starttime.Value.ToUniversalTime();
                        var _endTime = searchQuery.endtime.Value.ToUniversalTime();

                        expr = (l => (l.RegistrationTime >= _startTime && l.RegistrationTime < _endTime) || l.RegistrationTime == null);

                        query = query.Where(expr);
                    }
                    if (!string.IsNullOrEmpty(searchQuery.key))
                    { //search single item by id or user id
                        Guid? keyUid = null;
                        // Guid.Parse throws on non-Guid text. The empty catch leaves keyUid null,
                        // so the key is then matched exactly against UserID instead.
                        try
                        {
                            keyUid = Guid.Parse(searchQuery.key);
                        }
                        catch
                        {

                        }
                        if (keyUid != null)
                        {
                            expr = (l => l.UID == keyUid);
                            query = query.Where(expr);
                        }
                        else
                        {
                            expr = (l => l.UserID == searchQuery.key);
                            query = query.Where(expr);
                        }
                    }
                    if (!string.IsNullOrEmpty(searchQuery.keyword))
                    {
                        // Substring match on any one of the nine listed fields is enough to keep a
                        // record.
                        expr = (l => l.LegalCode.Contains(searchQuery.keyword) || l.LegalName.Contains(searchQuery.keyword)
                                || l.PostalCode.Contains(searchQuery.keyword) || l.NTN.Contains(searchQuery.keyword) || l.STRN.Contains(searchQuery.keyword) || l.Phone.Contains(searchQuery.keyword) || l.Cell.Contains(searchQuery.keyword) || l.Email.Contains(searchQuery.keyword) || l.Address.Contains(searchQuery.keyword));
                        query = query.Where(expr);
                    }
                }
            }
            catch { }
            return query;
        }

        /// <summary>
        /// Returns null when searchQuery is null. Otherwise descend set to true sorts by LegalName
        /// descending, and descend null or false sorts ascending.
        /// </summary>
        protected override IOrderedQueryable<Company> SortRecords(IQueryable<Company> query, SearchInput searchQuery = null)
        {
            IOrderedQueryable<Company> orderedQuery = null;
            if (searchQuery != null)
            {
                if (searchQuery.descend.HasValue && searchQuery.descend.Value)
                {
                    orderedQuery = query.OrderByDescending(l => l.LegalName);
                }
                else
                {
                    orderedQuery = query.OrderBy(l => l.LegalName);
                }

            }
            return orderedQuery;
        }
    }
}
