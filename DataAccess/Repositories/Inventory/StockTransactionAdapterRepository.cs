/*
 * Converts stock transactions between the entity model types handled by StockTransactionRepository
 * and the adapter types, copying every field by hand. Reading goes from entity to adapter through
 * GetAdapterEntity and GetAdapterList, and writing goes from adapter to entity through GetEFEntity
 * and GetEFList. Each transaction's Company and its StockPurchaseds and StockPayments children are
 * rebuilt as new objects. The list methods repeat the single-object mapping inline instead of
 * calling it, so a field added to one method has to be added to its twin and to the opposite
 * direction as well.
 */
namespace DataAccess.Repositories.Inventory
{
    using System.Collections.Generic;
    using IDataAccess.Models.AdapterType;
    using Models = IDataAccess.Models;
    using PrileTor.CRUDS.Repository;
    using DataAccess.Repository;
    using System;

    /// <summary>
    /// Supplies AdapterRepository with its entity repository and the four mapping hooks; the class
    /// declares no fields of its own.
    /// </summary>
    public class StockTransactionAdapterRepository: AdapterRepository<StockTransaction, Models.StockTransaction>
    {
        /// <summary>
        /// Each call constructs a new StockTransactionRepository through its parameterless
        /// constructor, so this class keeps no repository instance between calls.
        /// </summary>
        protected override EntityRepository<Models.StockTransaction> GetRepository()
        {
            return new StockTransactionRepository();
        }
        /// <summary>
        /// Builds an adapter StockTransaction from an entity, and null in gives null out. The
        /// result, its Company and every child are new instances, so setting properties on them
        /// does not alter the entity passed in.
        /// </summary>
        protected override StockTransaction GetAdapterEntity(Models.StockTransaction contentObject)
        {
            if (contentObject == null)
                return null;
            // Stays null when the entity has no Company, so the adapter's Company is null too
            // rather than an empty object.
            Company tempCompany = null;
            if (contentObject.Company != null)
            {
                // Copies sixteen Company fields. RegistrationTime and PostalCode, which
                // CompanyRepository uses for filtering, are not among them, so an adapter Company
                // carries neither.
                tempCompany = new Company()
                {
                    UID = contentObject.Company.UID,
                    LegalName = contentObject.Company.LegalName,
                    LegalCode = contentObject.Company.LegalCode,
                    Address = contentObject.Company.Address,
                    Cell = contentObject.Company.Cell,
                    City = contentObject.Company.City,
                    Country = contentObject.Company.Country,
                    Description = contentObject.Company.Description,
                    Email = contentObject.Company.Email,
                    NTN = contentObject.Company.NTN,
                    Phone = contentObject.Company.Phone,
                    RowVersion = contentObject.Company.RowVersion,
                    Secretary = contentObject.Company.Secretary,
                    State = contentObject.Company.State,
                    STRN = contentObject.Company.STRN,
                    UserID = contentObject.Company.UserID
                };
            }
            // Purchased items are copied in the entity collection's enumeration order, with the
            // same seventeen fields used by GetEFEntity. This lets an item read here be written
            // back with its UID and RowVersion intact.
            List<StockPurchased> stockPurchaseds = new List<StockPurchased>();
            foreach (var item in contentObject.StockPurchaseds)
            {
                stockPurchaseds.Add(new StockPurchased()
                {
                    UID = item.UID,
                    LegalID = item.LegalID,
                    PlaceID = item.PlaceID,
                    ProductID = item.ProductID,
                    PurchaseID = item.PurchaseID,
                    StockID = item.StockID,
                    PlaceName = item.PlaceName,
                    ProductName = item.ProductName,
                    SalesPrice = item.SalesPrice,
                    Quantity = item.Quantity,
                    Commission = item.Commission,
                    IncomeTax = item.IncomeTax,
                    StockTime = item.StockTime,
                    UnitPrice = item.UnitPrice,
                    Description = item.Description,
                    RowVersion = item.RowVersion,
                    SalesTax = item.SalesTax
                });
            }
            // Payments carry seven fields each. TransactionID is copied as stored and is not
            // compared with the parent transaction's UID.
            List<StockPayment> stockPayments = new List<StockPayment>();
            foreach (var item in contentObject.StockPayments)
            {
                stockPayments.Add(new StockPayment()
                {
                    UID = item.UID,
                    PaymentTime = item.PaymentTime,
                    TransactionID = item.TransactionID,
                    UserID = item.UserID,
                    Amount = item.Amount,
                    Note = item.Note,
                    RowVersion = item.RowVersion
                });
            }
            // Credit is collapsed from the entity's nullable value: null becomes false, true stays
            // true and false stays false. An entity whose Credit is null therefore looks the same
            // to callers as one whose Credit is false, and GetEFEntity then saves false for both.
            return new StockTransaction()
            {
                UID = contentObject.UID,
                TransactionTime = contentObject.TransactionTime,
                SupplierID = contentObject.SupplierID,
                RefName = contentObject.RefName,
                LegalName = contentObject.LegalName,
                RefNumber = contentObject.RefNumber,
                LinkTransaction = contentObject.LinkTransaction,
                DiscountAmount = contentObject.DiscountAmount,
                Address = contentObject.Address,
                Note = contentObject.Note,
                Active = contentObject.Active,
                UserID = contentObject.UserID,
                TotalPurchase = contentObject.TotalPurchase,
                TotalPayments = contentObject.TotalPayments,
                DiscountTotal = contentObject.DiscountTotal,
                RowVersion = contentObject.RowVersion,
                Credit = contentObject.Credit == null ? false : contentObject.Credit.Value,
                Company = tempCompany,
                StockPayments = stockPayments,
                StockPurchaseds = stockPurchaseds
            };

        }

        /// <summary>
        /// Builds a new entity StockTransaction from an adapter object for saving, and null in
        /// gives null out. The result is a freshly constructed object, not one obtained from a
        /// context, and its child collections are new lists rather than the adapter's own.
        /// </summary>
        protected override Models.StockTransaction GetEFEntity(StockTransaction contentObject)
        {
            if (contentObject == null)
                return null;
            // A missing adapter Company leaves the entity's Company null rather than creating an
            // empty Company.
            Models.Company tempCompany = null;
            if (contentObject.Company != null)
            {
                // Copies back the same sixteen fields GetAdapterEntity reads. Company fields
                // outside that set, such as RegistrationTime, are left at their default values on
                // the new entity.
                tempCompany = new Models.Company()
                {
                    UID = contentObject.Company.UID,
                    LegalName = contentObject.Company.LegalName,
                    LegalCode = contentObject.Company.LegalCode,
                    Address = contentObject.Company.Address,
                    Cell = contentObject.Company.Cell,
                    City = contentObject.Company.City,
                    Country = contentObject.Company.Country,
                    Description = contentObject.Company.Description,
                    Email = contentObject.Company.Email,
                    NTN = contentObject.Company.NTN,
                    Phone = contentObject.Company.Phone,
                    RowVersion = contentObject.Company.RowVersion,
                    Secretary = contentObject.Company.Secretary,
                    State = contentObject.Company.State,
                    STRN = contentObject.Company.STRN,
                    UserID = contentObject.Company.UserID
                };
            }
            List<Models.StockPurchased> stockPurchaseds = new List<Models.StockPurchased>();
            // A null collection is skipped by the check below, leaving an empty list.
            List<StockPurchased> purchasedItems = contentObject.StockPurchaseds;
            if (purchasedItems != null)
            {
                foreach (var item in purchasedItems)
                {
                    // The seventeen fields match the set read in GetAdapterEntity, so a
                    // read-then-save round trip keeps each item's UID, prices, taxes and
                    // RowVersion.
                    stockPurchaseds.Add(new Models.StockPurchased()
                    {
                        UID = item.UID,
                        LegalID = item.LegalID,
                        PlaceID = item.PlaceID,
                        ProductID = item.ProductID,
                        PurchaseID = item.PurchaseID,
                        StockID = item.StockID,
                        PlaceName = item.PlaceName,
                        ProductName = item.ProductName,
                        SalesPrice = item.SalesPrice,
                        Quantity = item.Quantity,
                        Commission = item.Commission,
                        IncomeTax = item.IncomeTax,
                        StockTime = item.StockTime,
                        UnitPrice = item.UnitPrice,
                        Description = item.Description,
                        RowVersion = item.RowVersion,
                        SalesTax = item.SalesTax
                    });
                }
            }
            List<Models.StockPayment> stockPayments = new List<Models.StockPayment>();
            // Payments are null-checked the same way as the purchased items, so a missing payment
            // list saves as no payments.
            List<StockPayment> payments = contentObject.StockPayments;
            if (payments != null)
            {
                foreach (var item in payments)
                {
                    stockPayments.Add(new Models.StockPayment()
                    {
                        UID = item.UID,
                        PaymentTime = item.PaymentTime,
                        TransactionID = item.TransactionID,
                        UserID = item.UserID,
                        Amount = item.Amount,
                        Note = item.Note,
                        RowVersion = item.RowVersion
                    });
                }
            }
            // Credit is assigned as it stands, with no conversion back to null. An adapter built
            // from an entity whose Credit was null holds false, so it is saved as false.
            return new Models.StockTransaction()
            {
                UID = contentObject.UID,
                TransactionTime = contentObject.TransactionTime,
                SupplierID = contentObject.SupplierID,
                RefName = contentObject.RefName,
                LegalName = contentObject.LegalName,
                RefNumber = contentObject.RefNumber,
                LinkTransaction = contentObject.LinkTransaction,
                DiscountAmount = contentObject.DiscountAmount,
                Address = contentObject.Address,
                Note = contentObject.Note,
                Active = contentObject.Active,
                UserID = contentObject.UserID,
                TotalPurchase = contentObject.TotalPurchase,
                TotalPayments = contentObject.TotalPayments,
                DiscountTotal = contentObject.DiscountTotal,
                RowVersion = contentObject.RowVersion,
                Credit = contentObject.Credit,
                Company = tempCompany,
                StockPayments = stockPayments,
                StockPurchaseds = stockPurchaseds
            };
        }




        /// <summary>
        /// Maps a list of entities to adapter objects using the same rules as GetAdapterEntity,
        /// written inline for each element. A null list returns null and an empty list returns an
        /// empty list, and the output keeps the input order one-for-one.
        /// </summary>
        protected override List<StockTransaction> GetAdapterList(List<Models.StockTransaction> list)
        {
            if (list == null) return null;
            List<StockTransaction> rtnList = new List<StockTransaction>();
            foreach (var contentObject in list)
            {
                // The fully qualified name refers to the same adapter Company type that
                // GetAdapterEntity reaches through the using directive.
                Models.AdapterType.Company tempCompany = null;
                if (contentObject.Company != null)
                {
                    tempCompany = new Models.AdapterType.Company()
                    {
                        UID = contentObject.Company.UID,
                        LegalName = contentObject.Company.LegalName,
                        LegalCode = contentObject.Company.LegalCode,
                        Address = contentObject.Company.Address,
                        Cell = contentObject.Company.Cell,
                        City = contentObject.Company.City,
                        Country = contentObject.Company.Country,
                        Description = contentObject.Company.Description,
                        Email = contentObject.Company.Email,
                        NTN = contentObject.Company.NTN,
                        Phone = contentObject.Company.Phone,
                        RowVersion = contentObject.Company.RowVersion,
                        Secretary = contentObject.Company.Secretary,
                        State = contentObject.Company.State,
                        STRN = contentObject.Company.STRN,
                        UserID = contentObject.Company.UserID
                    };
                }
                // Each transaction gets its own new child lists, so no two adapter objects in the
                // result share a collection.
                List<StockPurchased> stockPurchaseds = new List<StockPurchased>();
                foreach (var item in contentObject.StockPurchaseds)
                {
                    stockPurchaseds.Add(new StockPurchased()
                    {
                        UID = item.UID,
                        LegalID = item.LegalID,
                        PlaceID = item.PlaceID,
                        ProductID = item.ProductID,
                        PurchaseID = item.PurchaseID,
                        StockID = item.StockID,
                        PlaceName = item.PlaceName,
                        ProductName = item.ProductName,
                        SalesPrice = item.SalesPrice,
                        Quantity = item.Quantity,
                        Commission = item.Commission,
                        IncomeTax = item.IncomeTax,
                        StockTime = item.StockTime,
                        UnitPrice = item.UnitPrice,
                        Description = item.Description,
                        RowVersion = item.RowVersion,
                        SalesTax = item.SalesTax
                    });
                }
                // Copies the same seven payment fields as GetAdapterEntity, in enumeration order.
                List<StockPayment> stockPayments = new List<StockPayment>();
                foreach (var item in contentObject.StockPayments)
                {
                    stockPayments.Add(new StockPayment()
                    {
                        UID = item.UID,
                        PaymentTime = item.PaymentTime,
                        TransactionID = item.TransactionID,
                        UserID = item.UserID,
                        Amount = item.Amount,
                        Note = item.Note,
                        RowVersion = item.RowVersion
                    });
                }
                // Credit gets the same null-to-false conversion as in GetAdapterEntity; keep both
                // copies in step when changing it.
                rtnList.Add(new StockTransaction()
                {
                    UID = contentObject.UID,
                    TransactionTime = contentObject.TransactionTime,
                    SupplierID = contentObject.SupplierID,
                    RefName = contentObject.RefName,
                    LegalName = contentObject.LegalName,
                    RefNumber = contentObject.RefNumber,
                    LinkTransaction = contentObject.LinkTransaction,
                    DiscountAmount = contentObject.DiscountAmount,
                    Address = contentObject.Address,
                    Note = contentObject.Note,
                    Active = contentObject.Active,
                    UserID = contentObject.UserID,
                    TotalPurchase = contentObject.TotalPurchase,
                    TotalPayments = contentObject.TotalPayments,
                    DiscountTotal = contentObject.DiscountTotal,
                    RowVersion = contentObject.RowVersion,
                    Credit = contentObject.Credit == null ? false : contentObject.Credit.Value,
                    Company = tempCompany,
                    StockPayments = stockPayments,
                    StockPurchaseds = stockPurchaseds
                });
            }
            // The result is a new list, and the input list and its entities are left unmodified.
            return rtnList;
        }

        /// <summary>
        /// Map Adapter Type List with Default Type List.
        /// </summary>
        /// <param name="list">Adapter Models List</param>
        /// <returns>Entity Models List</returns>
        protected override List<Models.StockTransaction> GetEFList(List<StockTransaction> list)
        {
            // A null input keeps a missing list distinct from an empty one, which yields an empty
            // result.
            if (list == null) return null;
            List<Models.StockTransaction> rtnList = new List<Models.StockTransaction>();
            // Applies the GetEFEntity rules to each element, including the empty-list fallback
            // for null child collections.
            foreach (var contentObject in list)
            {
                // Uses the same sixteen-field Company copy as GetEFEntity, leaving Company null
                // when the adapter has none.
                Models.Company tempCompany = null;
                if (contentObject.Company != null)
                {
                    tempCompany = new Models.Company()
                    {
                        UID = contentObject.Company.UID,
                        LegalName = contentObject.Company.LegalName,
                        LegalCode = contentObject.Company.LegalCode,
                        Address = contentObject.Company.Address,
                        Cell = contentObject.Company.Cell,
                        City = contentObject.Company.City,
                        Country = contentObject.Company.Country,
                        Description = contentObject.Company.Description,
                        Email = contentObject.Company.Email,
                        NTN = contentObject.Company.NTN,
                        Phone = contentObject.Company.Phone,
                        RowVersion = contentObject.Company.RowVersion,
                        Secretary = contentObject.Company.Secretary,
                        State = contentObject.Company.State,
                        STRN = contentObject.Company.STRN,
                        UserID = contentObject.Company.UserID
                    };
                }
                List<Models.StockPurchased> stockPurchaseds = new List<Models.StockPurchased>();
                // The null check here matches GetEFEntity. A null collection yields an empty list,
                // and elements keep their input order.
                List<StockPurchased> purchasedItems = contentObject.StockPurchaseds;
                if (purchasedItems != null)
                {
                    foreach (var item in purchasedItems)
                    {
                        // The field set matches GetEFEntity's purchased-item copy; a field added
                        // there belongs here too.
                        stockPurchaseds.Add(new Models.StockPurchased()
                        {
                            UID = item.UID,
                            LegalID = item.LegalID,
                            PlaceID = item.PlaceID,
                            ProductID = item.ProductID,
                            PurchaseID = item.PurchaseID,
                            StockID = item.StockID,
                            PlaceName = item.PlaceName,
                            ProductName = item.ProductName,
                            SalesPrice = item.SalesPrice,
                            Quantity = item.Quantity,
                            Commission = item.Commission,
                            IncomeTax = item.IncomeTax,
                            StockTime = item.StockTime,
                            UnitPrice = item.UnitPrice,
                            Description = item.Description,
                            RowVersion = item.RowVersion,
                            SalesTax = item.SalesTax
                        });
                    }
                }
                List<Models.StockPayment> stockPayments = new List<Models.StockPayment>();
                // Payments are null-checked the same way as the purchased items, so a missing
                // payment list saves as no payments.
                List<StockPayment> payments = contentObject.StockPayments;
                if (payments != null)
                {
                    foreach (var item in payments)
                    {
                        stockPayments.Add(new Models.StockPayment()
                        {
                            UID = item.UID,
                            PaymentTime = item.PaymentTime,
                            TransactionID = item.TransactionID,
                            UserID = item.UserID,
                            Amount = item.Amount,
                            Note = item.Note,
                            RowVersion = item.RowVersion
                        });
                    }
                }
                // As in GetEFEntity, Credit is assigned unchanged, and the new entity's child
                // lists are the ones built just above.
                rtnList.Add(new Models.StockTransaction()
                {
                    UID = contentObject.UID,
                    TransactionTime = contentObject.TransactionTime,
                    SupplierID = contentObject.SupplierID,
                    RefName = contentObject.RefName,
                    LegalName = contentObject.LegalName,
                    RefNumber = contentObject.RefNumber,
                    LinkTransaction = contentObject.LinkTransaction,
                    DiscountAmount = contentObject.DiscountAmount,
                    Address = contentObject.Address,
                    Note = contentObject.Note,
                    Active = contentObject.Active,
                    UserID = contentObject.UserID,
                    TotalPurchase = contentObject.TotalPurchase,
                    TotalPayments = contentObject.TotalPayments,
                    DiscountTotal = contentObject.DiscountTotal,
                    RowVersion = contentObject.RowVersion,
                    Credit = contentObject.Credit,
                    Company = tempCompany,
                    StockPayments = stockPayments,
                    StockPurchaseds = stockPurchaseds
                });
            }
            // The result has one entity per input element, in the same order.
            return rtnList;
        }

    }
}
