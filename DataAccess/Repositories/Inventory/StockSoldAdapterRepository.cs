/*
 * Maps stock-sold records between the caller-facing adapter type and the EF model, supplying the
 * conversions AdapterRepository needs around a StockSoldRepository. Besides one-for-one field
 * copies, the mappings normalize a few values: a missing SalesPrice becomes 0 toward the adapter,
 * and OpenQuantity and PackQuantity are forced to 0 in both directions. The single and list
 * methods each repeat the field list, so a field change touches all four.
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
    public class StockSoldAdapterRepository : AdapterRepository<StockSold, IDataAccess.Models.StockSold> {
        /// <summary>
        /// Creates a new repository and POSEntities on every call, with Product as related objects;
        /// SessionStockSoldAdapterRepository overrides this to keep one per session.
        /// </summary>
        protected override EntityRepository<IDataAccess.Models.StockSold> GetRepository() {
            return new StockSoldRepository(new POSEntities(), "Product");
        }


        /// <summary>
        /// Null gives null. The entity's nullable SalesPrice becomes 0 when absent, and
        /// TotalDiscount, OpenQuantity and PackQuantity are 0 whatever is stored. For example, an
        /// entity with SalesPrice null and Total 30 yields SalesPrice 0 and Total 30, with Total
        /// copied rather than recomputed.
        /// </summary>
        protected override StockSold GetAdapterEntity(IDataAccess.Models.StockSold contentObject) {
            if (contentObject == null) return null;
            return new StockSold() {
                UID = contentObject.UID,
                StockID = contentObject.StockID,
                StockTime = contentObject.StockTime,
                LegalID = contentObject.LegalID,
                SalesID = contentObject.SalesID,
                PlaceID = contentObject.PlaceID,
                ProductID = contentObject.ProductID,
                ProductCode = contentObject.ProductCode,
                ProductName = contentObject.ProductName,
                PlaceName = contentObject.PlaceName,
                Description = contentObject.Description,
                Quantity = contentObject.Quantity,
                UnitPrice = contentObject.UnitPrice,
                SalesPrice = contentObject.SalesPrice ?? 0,
                SalesTax = contentObject.SalesTax,
                Expense = contentObject.Expense,
                Total = contentObject.Total,
                TotalDiscount = 0,
                OpenQuantity = 0,
                PackQuantity = 0,
                RowVersion = contentObject.RowVersion,
                IncomeTax = contentObject.IncomeTax,
            };
        }

        /// <summary>
        /// SalesPrice goes back as given, so a price read as 0 from a null is written as 0, not
        /// null: entity null becomes adapter 0, which becomes entity 0. OpenQuantity and
        /// PackQuantity are written as 0 whatever the caller sent, and TotalDiscount is not carried
        /// to the entity.
        /// </summary>
        protected override IDataAccess.Models.StockSold GetEFEntity(StockSold contentObject) {
            if (contentObject == null) return null;
            return new IDataAccess.Models.StockSold() {
                UID = contentObject.UID,
                StockID = contentObject.StockID,
                StockTime = contentObject.StockTime,
                LegalID = contentObject.LegalID,
                SalesID = contentObject.SalesID,
                PlaceID = contentObject.PlaceID,
                ProductID = contentObject.ProductID,
                ProductCode = contentObject.ProductCode,
                ProductName = contentObject.ProductName,
                PlaceName = contentObject.PlaceName,
                Description = contentObject.Description,
                Quantity = contentObject.Quantity,
                UnitPrice = contentObject.UnitPrice,
                SalesPrice = contentObject.SalesPrice,
                SalesTax = contentObject.SalesTax,
                Expense = contentObject.Expense,
                Total = contentObject.Total,
                OpenQuantity = 0,
                PackQuantity = 0,
                RowVersion = contentObject.RowVersion,
                IncomeTax = contentObject.IncomeTax,
            };
        }

        /// <summary>
        /// Per-element copy of GetAdapterEntity's mapping with the same zero defaults. A null list
        /// returns null, an empty one an empty list, and a null element throws when its UID is
        /// read.
        /// </summary>
        protected override List<StockSold> GetAdapterList(List<IDataAccess.Models.StockSold> list) {
            if (list == null) return null;

            // A new list is filled in input order, so element i of the result comes from element i
            // of the input.
            var adapterList = new List<StockSold>();
            foreach (var contentObject in list) {
                adapterList.Add(new StockSold() {
                    UID = contentObject.UID,
                    StockID = contentObject.StockID,
                    StockTime = contentObject.StockTime,
                    LegalID = contentObject.LegalID,
                    SalesID = contentObject.SalesID,
                    PlaceID = contentObject.PlaceID,
                    ProductID = contentObject.ProductID,
                    ProductCode = contentObject.ProductCode,
                    ProductName = contentObject.ProductName,
                    PlaceName = contentObject.PlaceName,
                    Description = contentObject.Description,
                    Quantity = contentObject.Quantity,
                    UnitPrice = contentObject.UnitPrice,
                    SalesPrice = contentObject.SalesPrice ?? 0,
                    SalesTax = contentObject.SalesTax,
                    Expense = contentObject.Expense,
                    Total = contentObject.Total,
                    TotalDiscount = 0,
                    OpenQuantity = 0,
                    PackQuantity = 0,
                    RowVersion = contentObject.RowVersion,
                    IncomeTax = contentObject.IncomeTax,
                });
            }

            return adapterList;
        }
        /// <summary>
        /// Per-element form of GetEFEntity: the output keeps input order and count, OpenQuantity
        /// and PackQuantity become 0, and TotalDiscount is dropped. Example: three adapters with
        /// OpenQuantity 4 give three entities with OpenQuantity 0.
        /// </summary>
        protected override List<IDataAccess.Models.StockSold> GetEFList(List<StockSold> list) {
            if (list == null) return null;

            // A new list is built, leaving the caller's list untouched; a null list has already
            // returned null above.
            var entityList = new List<IDataAccess.Models.StockSold>();
            foreach (var contentObject in list) {
                entityList.Add(new IDataAccess.Models.StockSold() {
                    UID = contentObject.UID,
                    StockID = contentObject.StockID,
                    StockTime = contentObject.StockTime,
                    LegalID = contentObject.LegalID,
                    SalesID = contentObject.SalesID,
                    PlaceID = contentObject.PlaceID,
                    ProductID = contentObject.ProductID,
                    ProductCode = contentObject.ProductCode,
                    ProductName = contentObject.ProductName,
                    PlaceName = contentObject.PlaceName,
                    Description = contentObject.Description,
                    Quantity = contentObject.Quantity,
                    UnitPrice = contentObject.UnitPrice,
                    SalesPrice = contentObject.SalesPrice,
                    SalesTax = contentObject.SalesTax,
                    Expense = contentObject.Expense,
                    Total = contentObject.Total,
                    OpenQuantity = 0,
                    PackQuantity = 0,
                    RowVersion = contentObject.RowVersion,
                    IncomeTax = contentObject.IncomeTax,
                });
            }

            return entityList;
        }
	}
}
