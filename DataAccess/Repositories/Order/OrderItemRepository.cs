/*
 * Stores and queries order line items through the shared Entity Framework repository base, keyed
 * by a Guid UID. Searches can narrow items by owning order Guid, by numeric order number or by a
 * text match on item name and code, and results sort by quantity.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using DataAccess.Repository;
using IDataAccess.Models;
using PrileTor.ICRUDS;

namespace DataAccess.Repositories.Order
{
    /// <summary>
    /// Repository for OrderItem rows; the base class drives create, read and list, and calls these
    /// overrides for key generation, key parsing, filtering and sorting.
    /// </summary>
    public class OrderItemRepository : EFRepository<OrderItem>
    {
        public OrderItemRepository()
            : base(new POSEntities())
        {

        }

        public OrderItemRepository(
            POSEntities dbContext,
            string relatedObjects = "",
            bool enableLazyLoading = false)
            : base(dbContext, relatedObjects, enableLazyLoading)
        {

        }

        /// <summary>
        /// Gives each new item a fresh Guid in UID and returns the same object.
        /// </summary>
        protected override OrderItem GenerateNewKey(OrderItem contentObject)
        {
            contentObject.UID = System.Guid.NewGuid();
            return contentObject;
        }

        /// <summary>
        /// Keys arrive as strings and are parsed to Guid; a non-string key fails the cast and an
        /// invalid string throws a FormatException.
        /// </summary>
        protected override object GetTypedKey(object key)
        {
            return Guid.Parse((string)key);
        }

        protected override IQueryable<OrderItem> QueryRecords(
            IQueryable<OrderItem> query, PrileTor.ICRUDS.SearchInput searchQuery = null)
        {
            Guid? orderID = null;
            Expression<Func<OrderItem, bool>> orderItemFilter = null;
            try
            {
                // A null searchQuery or a key that is not a Guid throws here, and the empty catch
                // just skips the order filter.
                orderID = Guid.Parse(searchQuery.key);
                orderItemFilter = l => l.OrderID == orderID;
                query = query.Where(orderItemFilter);
            }
            catch
            {
            }

            long orderNumber = 0;
            try
            {
                // Keyword "1024" with "Order" in relatedObjects filters on OrderNo 1024; a
                // non-numeric keyword throws, is swallowed, and leaves orderNumber at 0.
                if (this.relatedObjects.Contains("Order"))
                {
                    orderNumber = long.Parse(searchQuery.keyword);
                    orderItemFilter = l => l.Order.OrderNo == orderNumber;
                    query = query.Where(orderItemFilter);
                }
            }
            catch
            {

            }
            // When no order number was applied, a keyword is matched instead as a substring of
            // ItemName or ItemCode; without one no keyword filter applies.
            if (orderNumber == 0 && searchQuery != null && !string.IsNullOrEmpty(searchQuery.keyword))
            {
                orderItemFilter = l => l.ItemName.Contains(searchQuery.keyword) || l.ItemCode.Contains(searchQuery.keyword);
                query = query.Where(orderItemFilter);
            }
            return query;
        }

        protected override IOrderedQueryable<OrderItem> SortRecords(
            IQueryable<OrderItem> query, PrileTor.ICRUDS.SearchInput searchQuery = null)
        {
            // Stays null when no search input is given; otherwise both directions order only by
            // Quantity.
            IOrderedQueryable<OrderItem> sortQuery = null;
            if (searchQuery != null)
            {
                if (searchQuery.descend != null && searchQuery.descend.Value)
                {
                    sortQuery = query.OrderByDescending(l => l.Quantity);
                }
                else
                {
                    sortQuery = query.OrderBy(l => l.Quantity);
                }
            }
            return sortQuery;
        }
    }
}
