/*
 * Converts stock-purchase records between the adapter type exposed to callers and the EF model
 * type, so the generic AdapterRepository base can store them through a StockPurchasedRepository.
 * The four mapping methods copy the same fields one for one, in opposite directions. The single
 * and list forms each repeat the field list, so a field added to either type must be added in all
 * four.
 */
using PrileTor.CRUDS.Repository;//Base class repositories
using DataAccess.Repository;
using System.Collections.Generic;
using System.Linq.Expressions;
using PrileTor.ICRUDS;
using PrileTor.ICRUDS.Extension;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using IDataAccess.Models.AdapterType;
using System.ServiceModel;
namespace DataAccess.Repositories.Inventory {
    public class StockPurchasedAdapterRepository : AdapterRepository<StockPurchased, IDataAccess.Models.StockPurchased> {
        /// <summary>
        /// Builds a new repository over a fresh POSEntities on every call, with Product as the
        /// related-objects string; SessionStockPurchasedAdapterRepository overrides this to cache
        /// one.
        /// </summary>
        protected override EntityRepository<IDataAccess.Models.StockPurchased> GetRepository() {
            return new StockPurchasedRepository(new POSEntities(), "Product");
        }


        /// <summary>
        /// Null in gives null out. TotalDiscount is always 0 on the adapter side, whatever the
        /// entity holds. Total, Quantity and UnitPrice are copied as stored and nothing is
        /// recomputed: Total 50 stays 50 even where Quantity 3 times UnitPrice 20 would give 60.
        /// </summary>
        protected override StockPurchased GetAdapterEntity(IDataAccess.Models.StockPurchased contentObject) {
            if (contentObject == null) return null;
            return new StockPurchased() {
                UID = contentObject.UID,
                StockID = contentObject.StockID,
                StockTime = contentObject.StockTime,
                LegalID = contentObject.LegalID,
                PurchaseID = contentObject.PurchaseID,
                PlaceID = contentObject.PlaceID,
                ProductID = contentObject.ProductID,
                ProductCode = contentObject.ProductCode,
                ProductName = contentObject.ProductName,
                PlaceName = contentObject.PlaceName,
                Description = contentObject.Description,
                Quantity = contentObject.Quantity,
                UnitPrice = contentObject.UnitPrice,
                SalesPrice = contentObject.SalesPrice,
                IncomeTax = contentObject.IncomeTax,
                Commission = contentObject.Commission,
                Total = contentObject.Total,
                TotalDiscount = 0,
                RowVersion = contentObject.RowVersion,
                SalesTax = contentObject.SalesTax,
            };
        }

        /// <summary>
        /// Reverse of GetAdapterEntity, with null giving null. TotalDiscount is not copied, so a
        /// discount a caller sets is dropped on the way to the entity. RowVersion is copied back
        /// exactly as received.
        /// </summary>
        protected override IDataAccess.Models.StockPurchased GetEFEntity(StockPurchased contentObject) {
            if (contentObject == null) return null;
            return new IDataAccess.Models.StockPurchased() {
                UID = contentObject.UID,
                StockID = contentObject.StockID,
                StockTime = contentObject.StockTime,
                LegalID = contentObject.LegalID,
                PurchaseID = contentObject.PurchaseID,
                PlaceID = contentObject.PlaceID,
                ProductID = contentObject.ProductID,
                ProductCode = contentObject.ProductCode,
                ProductName = contentObject.ProductName,
                PlaceName = contentObject.PlaceName,
                Description = contentObject.Description,
                Quantity = contentObject.Quantity,
                UnitPrice = contentObject.UnitPrice,
                SalesPrice = contentObject.SalesPrice,
                IncomeTax = contentObject.IncomeTax,
                Commission = contentObject.Commission,
                Total = contentObject.Total,
                RowVersion = contentObject.RowVersion,
                SalesTax = contentObject.SalesTax,
            };
        }

        /// <summary>
        /// A null list yields null and an empty list an empty list. Output order and count follow
        /// the input, with the same per-item mapping as GetAdapterEntity, including TotalDiscount
        /// 0. Elements are read without a null check, so each must be non-null.
        /// </summary>
        protected override List<StockPurchased> GetAdapterList(List<IDataAccess.Models.StockPurchased> list) {
            if (list == null) return null;

            // A fresh list is built, so the caller's input list is not modified.
            var adapterList = new List<StockPurchased>();
            foreach (var contentObject in list) {
                adapterList.Add(new StockPurchased() {
                    UID = contentObject.UID,
                    StockID = contentObject.StockID,
                    StockTime = contentObject.StockTime,
                    LegalID = contentObject.LegalID,
                    PurchaseID = contentObject.PurchaseID,
                    PlaceID = contentObject.PlaceID,
                    ProductID = contentObject.ProductID,
                    ProductCode = contentObject.ProductCode,
                    ProductName = contentObject.ProductName,
                    PlaceName = contentObject.PlaceName,
                    Description = contentObject.Description,
                    Quantity = contentObject.Quantity,
                    UnitPrice = contentObject.UnitPrice,
                    SalesPrice = contentObject.SalesPrice,
                    IncomeTax = contentObject.IncomeTax,
                    Commission = contentObject.Commission,
                    Total = contentObject.Total,
                    TotalDiscount = 0,
                    RowVersion = contentObject.RowVersion,
                    SalesTax = contentObject.SalesTax,
                });
            }

            return adapterList;
        }
        /// <summary>
        /// Mirror of GetEFEntity per element, and a null list gives null. Example: two adapters
        /// with TotalDiscount 5 produce two entities in the same order, with no discount carried.
        /// </summary>
        protected override List<IDataAccess.Models.StockPurchased> GetEFList(List<StockPurchased> list) {
            if (list == null) return null;

            var entityList = new List<IDataAccess.Models.StockPurchased>();
            // Each element's UID is read directly, so a null element throws NullReferenceException
            // rather than mapping to null as GetEFEntity does.
            foreach (var contentObject in list) {
                entityList.Add(new IDataAccess.Models.StockPurchased() {
                    UID = contentObject.UID,
                    StockID = contentObject.StockID,
                    StockTime = contentObject.StockTime,
                    LegalID = contentObject.LegalID,
                    PurchaseID = contentObject.PurchaseID,
                    PlaceID = contentObject.PlaceID,
                    ProductID = contentObject.ProductID,
                    ProductCode = contentObject.ProductCode,
                    ProductName = contentObject.ProductName,
                    PlaceName = contentObject.PlaceName,
                    Description = contentObject.Description,
                    Quantity = contentObject.Quantity,
                    UnitPrice = contentObject.UnitPrice,
                    SalesPrice = contentObject.SalesPrice,
                    IncomeTax = contentObject.IncomeTax,
                    Commission = contentObject.Commission,
                    Total = contentObject.Total,
                    RowVersion = contentObject.RowVersion,
                    SalesTax = contentObject.SalesTax,
                });
            }

            return entityList;
        }
	}
}
