/*
 * Converts orders between the stored model in IDataAccess.Models and the transfer model in
 * IDataAccess.Models.AdapterType, in both directions, for single orders and for lists. The
 * AdapterRepository base gets its OrderRepository through GetRepository and calls the four
 * conversion overrides to move values across that boundary. Each conversion builds new order and
 * item objects field by field, so the result shares no order or item instance with its input. Item
 * lists are rebuilt in source order, and only the direction toward the transfer model adds a
 * computed ActualCost to each item.
 */
using System.Collections.Generic;
using DataAccess.Repository;
using IDataAccess.Models;
using IDataAccess.Models.AdapterType;
using PrileTor.CRUDS.Repository;

namespace DataAccess.Repositories.Order
{
    /// <summary>
    /// The first type argument is the transfer order and the second is the stored order; the
    /// conversion overrides below translate between exactly these two.
    /// </summary>
    public class OrderAdapterRepository : AdapterRepository<IDataAccess.Models.AdapterType.Order, IDataAccess.Models.Order>
    {
        /// <summary>
        /// Each call builds a new OrderRepository on its own new POSEntities context, naming
        /// OrderItems as related objects so that orders read or listed through it come with the
        /// items these mappings copy.
        /// </summary>
        protected override EntityRepository<IDataAccess.Models.Order> GetRepository()
        {
            return new OrderRepository(new POSEntities(), "read,list:OrderItems");
        }

        /// <summary>
        /// Returns null for a null input. Items that are missing become an empty list rather than
        /// null.
        /// </summary>
        protected override IDataAccess.Models.Order GetEFEntity(IDataAccess.Models.AdapterType.Order contentObject)
        {
            if (contentObject == null)
                return null;
            // A fresh list is created even when the source has items, so the stored order never
            // holds the transfer order's own collection.
            var itemList = new List<IDataAccess.Models.OrderItem>();
            if (contentObject.OrderItems != null)
            {
                // Each transfer item becomes a new stored item with the same values, kept in the
                // order the source enumerates them.
                foreach (var item in contentObject.OrderItems)
                {
                    // Order and Product are set to null, so the new item refers to its order and
                    // product only through its copied ID fields and carries no attached objects.
                    itemList.Add(
                        new IDataAccess.Models.OrderItem
                            {
                                UID = item.UID,
                                ItemCode = item.ItemCode, 
                                ItemID = item.ItemID,
                                ItemName = item.ItemName,
                                OrderID = item.OrderID, 
                                Quantity = item.Quantity, 
                                Cost = item.Cost, 
                                Discount = item.Discount,
                                Description = item.Description,
                                RowVersion = item.RowVersion,
                                Order = null,
                                Product = null
                            }
                        );
                }
            }
            // Every order field is copied unchanged, including RowVersion, SecretWord and Token. A
            // field added to both models must be added here and also in GetEFList, which holds its
            // own copy of this mapping.
            return new IDataAccess.Models.Order
            {
                UID = contentObject.UID,
                OrderNo = contentObject.OrderNo,
                OrderTime = contentObject.OrderTime, 
                OrderType = contentObject.OrderType, 
                Title = contentObject.Title, 
                Company = contentObject.Company, 
                Address = contentObject.Address, 
                Cell = contentObject.Cell,
                City = contentObject.City, 
                Country = contentObject.Country, 
                Email = contentObject.Email, 
                Status = contentObject.Status, 
                PostalCode = contentObject.PostalCode,
                Remarks = contentObject.Remarks,
                SecretWord = contentObject.SecretWord,
                Token = contentObject.Token,
                OrderItems = itemList,
                RowVersion = contentObject.RowVersion
            };
        }

        /// <summary>
        /// Builds the transfer object from a stored order. This is the only direction that computes
        /// ActualCost; when converting back to a stored record, ActualCost is not carried over.
        /// </summary>
        protected override IDataAccess.Models.AdapterType.Order GetAdapterEntity(IDataAccess.Models.Order contentObject)
        {
            // A null stored order returns null before any items are read.
            if (contentObject == null)
                return null;
            var itemList = new List<IDataAccess.Models.AdapterType.OrderItem>();
            // A stored order whose OrderItems is null yields an empty item list rather than null.
            if (contentObject.OrderItems != null)
            {
                foreach (var item in contentObject.OrderItems)
                {
                    // ActualCost is Quantity times Cost minus Quantity times Discount, so the
                    // discount counts once per unit. For Quantity 3, Cost 10 and Discount 2 it is
                    // 30 - 6 = 24; a null Discount counts as 0, giving 30.
                    itemList.Add(
                        new IDataAccess.Models.AdapterType.OrderItem
                            {
                                UID = item.UID,
                                ItemCode = item.ItemCode, 
                                ItemID = item.ItemID,
                                ItemName = item.ItemName,
                                OrderID = item.OrderID, 
                                Quantity = item.Quantity, 
                                Cost = item.Cost, 
                                Discount = item.Discount,
                                Description = item.Description,
                                ActualCost = ((item.Quantity * item.Cost) - ((decimal)(item.Quantity)) * (item.Discount ?? (decimal)0)),
                                RowVersion = item.RowVersion
                            }
                        );
                }
            }
            // Order-level fields are copied unchanged, and only the items gain a computed value;
            // GetAdapterList repeats this mapping, so a change made here must be made there as
            // well.
            return new IDataAccess.Models.AdapterType.Order
            {
                UID = contentObject.UID,
                OrderNo = contentObject.OrderNo,
                OrderTime = contentObject.OrderTime, 
                OrderType = contentObject.OrderType, 
                Title = contentObject.Title, 
                Company = contentObject.Company, 
                Address = contentObject.Address, 
                Cell = contentObject.Cell,
                City = contentObject.City, 
                Country = contentObject.Country, 
                Email = contentObject.Email, 
                Status = contentObject.Status, 
                PostalCode = contentObject.PostalCode,
                Remarks = contentObject.Remarks,
                SecretWord = contentObject.SecretWord,
                Token = contentObject.Token,
                OrderItems = itemList,
                RowVersion = contentObject.RowVersion
            };
        }

        /// <summary>
        /// This performs the same item and order mapping as GetEFEntity, applied to each order in
        /// the list. A null list returns null.
        /// </summary>
        protected override List<IDataAccess.Models.Order> GetEFList(List<IDataAccess.Models.AdapterType.Order> list)
        {
            if (list == null)
                return null;
            // An empty input list gives an empty result list, not null.
            var resultList = new List<IDataAccess.Models.Order>();
            // Orders are converted one at a time and appended, so the result keeps the input order
            // and has the same count.
            foreach (var entity in list)
            {
                // Each order gets its own new item list; reusing one list across iterations would
                // mix items from different orders into one.
                var itemList = new List<IDataAccess.Models.OrderItem>();
                if (entity.OrderItems != null)
                {
                    foreach (var item in entity.OrderItems)
                    {
                        // As in GetEFEntity, each item is rebuilt with Order and Product left null
                        // and every other field copied.
                        itemList.Add(
                            new IDataAccess.Models.OrderItem
                                {
                                    UID = item.UID,
                                    ItemCode = item.ItemCode, 
                                    ItemID = item.ItemID,
                                    ItemName = item.ItemName,
                                    OrderID = item.OrderID, 
                                    Quantity = item.Quantity, 
                                    Cost = item.Cost, 
                                    Discount = item.Discount,
                                    Description = item.Description,
                                    RowVersion = item.RowVersion,
                                    Order = null,
                                    Product = null
                                }
                            );
                    }
                }
                // The order is built only after its item list is complete, so the list assigned to
                // OrderItems already holds every item.
                var efEntity = new IDataAccess.Models.Order
                {
                    UID = entity.UID,
                    OrderNo = entity.OrderNo,
                    OrderTime = entity.OrderTime, 
                    OrderType = entity.OrderType, 
                    Title = entity.Title, 
                    Company = entity.Company, 
                    Address = entity.Address, 
                    Cell = entity.Cell,
                    City = entity.City, 
                    Country = entity.Country, 
                    Email = entity.Email, 
                    Status = entity.Status, 
                    PostalCode = entity.PostalCode,
                    Remarks = entity.Remarks,
                    SecretWord = entity.SecretWord,
                    Token = entity.Token,
                    OrderItems = itemList,
                    RowVersion = entity.RowVersion
                };
                resultList.Add(efEntity);
            }
            return resultList;
        }

        /// <summary>
        /// This performs the same mapping as GetAdapterEntity, including the ActualCost
        /// calculation, applied to each order in the list.
        /// </summary>
        protected override List<IDataAccess.Models.AdapterType.Order> GetAdapterList(List<IDataAccess.Models.Order> list)
        {
            // A null list returns null, and an empty list gives an empty result list.
            if (list == null)
                return null;
            var resultList = new List<IDataAccess.Models.AdapterType.Order>();
            // Orders are converted in input order, one result per input order.
            foreach (var entity in list)
            {
                // A new item list is created for each order, so no two results share a collection.
                var itemList = new List<IDataAccess.Models.AdapterType.OrderItem>();
                if (entity.OrderItems != null)
                {
                    foreach (var item in entity.OrderItems)
                    {
                        // ActualCost is computed here exactly as in GetAdapterEntity; for example,
                        // Quantity 2, Cost 5.50 and Discount 0.50 give 11.00 - 1.00 = 10.00.
                        itemList.Add(
                            new IDataAccess.Models.AdapterType.OrderItem
                                {
                                    UID = item.UID,
                                    ItemCode = item.ItemCode, 
                                    ItemID = item.ItemID,
                                    ItemName = item.ItemName,
                                    OrderID = item.OrderID, 
                                    Quantity = item.Quantity, 
                                    Cost = item.Cost, 
                                    Discount = item.Discount,
                                    Description = item.Description,
                                    ActualCost = ((item.Quantity * item.Cost) - ((decimal)(item.Quantity)) * (item.Discount ?? (decimal)0)),
                                    RowVersion = item.RowVersion
                                }
                            );
                    }
                }
                // Order fields are copied as in GetAdapterEntity, so the two mappings must be
                // changed together.
                var adapterEntity = new IDataAccess.Models.AdapterType.Order
                {
                    UID = entity.UID,
                    OrderNo = entity.OrderNo,
                    OrderTime = entity.OrderTime, 
                    OrderType = entity.OrderType, 
                    Title = entity.Title, 
                    Company = entity.Company, 
                    Address = entity.Address, 
                    Cell = entity.Cell,
                    City = entity.City, 
                    Country = entity.Country, 
                    Email = entity.Email, 
                    Status = entity.Status, 
                    PostalCode = entity.PostalCode,
                    Remarks = entity.Remarks,
                    SecretWord = entity.SecretWord,
                    Token = entity.Token,
                    OrderItems = itemList,
                    RowVersion = entity.RowVersion
                };
                resultList.Add(adapterEntity);
            }
            return resultList;
        }
    }
}
