using System;
using System.Linq;
using System.Linq.Expressions;
using DataAccess.Repository;
using IDataAccess.Models;
using PrileTor.ICRUDS;

namespace DataAccess.Repositories.Inventory
{
    /// <summary>
    /// Repository for sales payment records, keyed by a Guid UID and sorted by payment time.
    /// </summary>
    public class SalesPaymentRepository : EFRepository<SalesPayment>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SalesPaymentRepository"/> class.
        /// </summary>
        public SalesPaymentRepository()
            : base(new POSEntities())
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SalesPaymentRepository"/> class.
        /// </summary>
        /// <param name="dbContext">The database context sets to fetch data from.</param>
        /// <param name="relatedObjects">string of comma-seperated related objects inside "Includes"</param>
        /// <param name="enableLazyLoading">Enable lazy loading?</param>
        public SalesPaymentRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading)
        { }

        /// <summary>
        /// Every new payment gets a fresh random Guid as its UID, overwriting any value already
        /// set.
        /// </summary>
        protected override SalesPayment GenerateNewKey(SalesPayment contentObject)
        {
            contentObject.UID = Guid.NewGuid();
            return contentObject;
        }

        ///<summary>
        /// Override to convert string key to typed key such as Guid or int
        ///</summary>
        ///<param name="key">Content object key</param>
        ///<returns>typed key</returns>
        protected override object GetTypedKey(object key)
        {
            return Guid.Parse((string)key);
        }

        /// <summary>
        /// Filters by the parent sales transaction (key is the TransactionID). Payments of a
        /// transaction are listed whatever their payment time.
        /// </summary>
        protected override IQueryable<SalesPayment> QueryRecords(IQueryable<SalesPayment> query, SearchInput searchQuery = null)
        {
            Expression<Func<SalesPayment, bool>> filter = null;

            if (searchQuery != null && !string.IsNullOrEmpty(searchQuery.key))
            {
                // A key that is not a Guid leaves transactionId null, so the filter then matches
                // payments whose TransactionID is null.
                Guid? transactionId = null;
                try { transactionId = Guid.Parse(searchQuery.key); } catch { }
                filter = l => l.TransactionID == transactionId;
                query = query.Where(filter);
            }

            return query;
        }

        /// <summary>
        /// Sorts by PaymentTime; with no search input the result is null.
        /// </summary>
        protected override IOrderedQueryable<SalesPayment> SortRecords(IQueryable<SalesPayment> query, SearchInput searchQuery = null)
        {
            IOrderedQueryable<SalesPayment> orderedQuery = null;

            if (searchQuery != null)
            {
                if (searchQuery.descend.HasValue && searchQuery.descend.Value)
                {
                    orderedQuery = query.OrderByDescending(l => l.PaymentTime);
                }
                else
                {
                    orderedQuery = query.OrderBy(l => l.PaymentTime);
                }
            }

            return orderedQuery;
        }
    }
}
