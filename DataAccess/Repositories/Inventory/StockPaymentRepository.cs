/*
 * Adapts the generic EF repository to StockPayment records. New records get a random Guid UID, and
 * string keys are parsed into Guids for lookups. A search key narrows results to one transaction
 * ID, and results are ordered by payment time.
 */
using DataAccess.Repository;
using IDataAccess.Models;
using System;
using System.Linq;
using System.Linq.Expressions;
using PrileTor.ICRUDS;

namespace DataAccess.Repositories.Inventory
{
    public class StockPaymentRepository : EFRepository<StockPayment>
    {
        /// <summary>
        /// Creates its own POSEntities context instead of taking one from the caller.
        /// </summary>
        public StockPaymentRepository()
            : base(new POSEntities())
        { }

        public StockPaymentRepository(POSEntities dbContext, string relatedObjects = "", bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading)
        { }

        protected override StockPayment GenerateNewKey(StockPayment contentObject)
        {
            // Every new record gets a fresh random Guid, so any UID the caller set is overwritten.
            contentObject.UID = Guid.NewGuid();
            return contentObject;
        }

        ///<summary>
        /// Overide to convert string key to typed key such as Guid or int
        ///</summary>
        ///<param name="key">Content object key</param>
        ///<returns>typed key</returns>
        protected override object GetTypedKey(object key)
        {
            // The key must be a string in Guid form. Any other object fails the cast, and a
            // malformed string makes Guid.Parse throw.
            return Guid.Parse((string)key);
        }

        protected override IQueryable<StockPayment> QueryRecords(IQueryable<StockPayment> query, SearchInput searchQuery = null)
        {
            Expression<Func<StockPayment, bool>> filter = null;

            // searchQuery is used without a null check, so this override needs a non-null one. A
            // key that does not parse leaves transactionId null, and the filter then compares
            // TransactionID with null.
            if (!string.IsNullOrEmpty(searchQuery.key))
            {
                Guid? transactionId = null;
                try
                {
                    transactionId = Guid.Parse(searchQuery.key);
                }
                catch (Exception ex)
                {
                }
                filter = l => l.TransactionID == transactionId;
                query = query.Where(filter);
            }

            return query;
        }

        protected override IOrderedQueryable<StockPayment> SortRecords(IQueryable<StockPayment> query, SearchInput searchQuery = null)
        {
            // When searchQuery is null, no ordering is built and null is returned; a descend value
            // that is unset counts as ascending.
            IOrderedQueryable<StockPayment> orderedQuery = null;
            if (searchQuery != null)
            {
                if (searchQuery.descend != null && searchQuery.descend.Value)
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
