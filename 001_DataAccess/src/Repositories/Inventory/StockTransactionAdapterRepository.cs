namespace DataAccess.Repositories.Inventory
{
    using System.Collections.Generic;
    using IDataAccess.Models.AdapterType;
    using Models = IDataAccess.Models;
    using PrileTor.CRUDS.Repository;
    using DataAccess.Repository;
    using System;

    /// <summary>
    /// Maps stock transactions between the adapter types and the Entity Framework models, copying
    /// the company, the purchased items and the payments into new objects so neither side shares
    /// instances with the other.
    /// </summary>
    public class StockTransactionAdapterRepository: AdapterRepository<StockTransaction, Models.StockTransaction>
    {
        /// <summary>
        /// Each call returns a new StockTransactionRepository, so the base class works through that
        /// repository's own context.
        /// </summary>
        protected override EntityRepository<Models.StockTransaction> GetRepository()
        {
            return new StockTransactionRepository();
        }
        /// <summary>
        /// Builds the adapter form of one entity. A null entity gives null, and the company stays
        /// null when the entity has none.
        /// </summary>
        protected override StockTransaction GetAdapterEntity(Models.StockTransaction contentObject)
        {
            if (contentObject == null)
                return null;
            // The company is copied field by field rather than shared, so edits on the adapter
            // side never reach a tracked entity.
            Company tempCompany = null;
            if (contentObject.Company != null)
            {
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
            // The purchased items are read straight from the entity with no null guard, so this
            // relies on the entity collection being set, even when it is empty. An empty
            // collection gives an empty list.
            List<StockPurchased> _StockPurchaseds = new List<StockPurchased>();
            foreach (var item in contentObject.StockPurchaseds)
            {
                _StockPurchaseds.Add(new StockPurchased()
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
            // Payments follow the same rule as the purchased items: the entity collection is
            // expected to be set, and an empty one gives an empty list.
            List<StockPayment> _StockPayments = new List<StockPayment>();
            foreach (var item in contentObject.StockPayments)
            {
                _StockPayments.Add(new StockPayment()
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
            // Scalar fields are copied one to one. Credit is the only field whose type changes
            // between the two sides.
            StockTransaction rtn = new StockTransaction()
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
                StockPayments = _StockPayments,
                StockPurchaseds = _StockPurchaseds
            };
            return rtn;

        }

        /// <summary>
        /// Builds the entity form of one adapter object. A null input gives null, and absent child
        /// collections give empty lists, so the entity never carries null collections.
        /// </summary>
        protected override Models.StockTransaction GetEFEntity(StockTransaction contentObject)
        {
            if (contentObject == null)
                return null;
            // The company is rebuilt as a new model object. Whether it is attached or inserted
            // depends on how the repository saves the graph.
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
            List<Models.StockPurchased> _StockPurchaseds = new List<Models.StockPurchased>();
            // The cast expects the collection to be a List of StockPurchased. A null collection
            // passes the cast and is skipped by the check below, leaving an empty list.
            List<StockPurchased> temlist = (List<StockPurchased>)contentObject.StockPurchaseds;
            if (temlist != null)
            {
                foreach (var item in temlist)
                {
                    _StockPurchaseds.Add(new Models.StockPurchased()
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
            List<Models.StockPayment> _StockPayments = new List<Models.StockPayment>();
            // Payments are cast and null-checked the same way as the purchased items, so a missing
            // payment list saves as no payments.
            List<StockPayment> temPaymentlist = (List<StockPayment>)contentObject.StockPayments;
            if (temPaymentlist != null)
            {
                foreach (var item in temPaymentlist)
                {
                    _StockPayments.Add(new Models.StockPayment()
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
            // Credit goes across unchanged here, because the adapter value always fits the model's
            // nullable field.
            var rtn = new Models.StockTransaction()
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
                StockPayments = _StockPayments,
                StockPurchaseds = _StockPurchaseds
            };
            return rtn;
        }




        /// <summary>
        /// Maps a list of entities with the same rules as GetAdapterEntity, applied to each element
        /// in turn. A null list gives null, and an empty list gives an empty list.
        /// </summary>
        protected override List<StockTransaction> GetAdapterList(List<Models.StockTransaction> list)
        {
            if (list == null) return null;
            List<StockTransaction> rtnList = new List<StockTransaction>();
            StockTransaction item;
            // Any change to the single-entity mapping must be repeated in this loop, because the
            // field copying is duplicated rather than shared.
            foreach (var contentObject in list)
            {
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
                // As in the single mapping, each entity's purchased item collection must be set,
                // even when it is empty.
                List<StockPurchased> _StockPurchaseds = new List<StockPurchased>();
                foreach (var _item in contentObject.StockPurchaseds)
                {
                    _StockPurchaseds.Add(new StockPurchased()
                    {
                        UID = _item.UID,
                        LegalID = _item.LegalID,
                        PlaceID = _item.PlaceID,
                        ProductID = _item.ProductID,
                        PurchaseID = _item.PurchaseID,
                        StockID = _item.StockID,
                        PlaceName = _item.PlaceName,
                        ProductName = _item.ProductName,
                        SalesPrice = _item.SalesPrice,
                        Quantity = _item.Quantity,
                        Commission = _item.Commission,
                        IncomeTax = _item.IncomeTax,
                        StockTime = _item.StockTime,
                        UnitPrice = _item.UnitPrice,
                        Description = _item.Description,
                        RowVersion = _item.RowVersion,
                        SalesTax = _item.SalesTax
                    });
                }
                // As in the single mapping, each entity's payment collection must be set, even
                // when it is empty.
                List<StockPayment> _StockPayments = new List<StockPayment>();
                foreach (var _item in contentObject.StockPayments)
                {
                    _StockPayments.Add(new StockPayment()
                    {
                        UID = _item.UID,
                        PaymentTime = _item.PaymentTime,
                        TransactionID = _item.TransactionID,
                        UserID = _item.UserID,
                        Amount = _item.Amount,
                        Note = _item.Note,
                        RowVersion = _item.RowVersion
                    });
                }
                item = new StockTransaction()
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
                    StockPayments = _StockPayments,
                    StockPurchaseds = _StockPurchaseds
                };
                rtnList.Add(item);
            }
            return rtnList;
        }

        /// <summary>
        /// Map Adapter Type List with Default Type List.
        /// </summary>
        /// <param name="list">Adapter Models List</param>
        /// <returns>Entity Models List</returns>
        protected override List<Models.StockTransaction> GetEFList(List<StockTransaction> list)
        {
            if (list == null) return null;
            List<Models.StockTransaction> rtnList = new List<Models.StockTransaction>();
            Models.StockTransaction item;
            // Applies the GetEFEntity rules to each element, including the casts and the
            // empty-list fallback for null child collections.
            foreach (var contentObject in list)
            {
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
                List<Models.StockPurchased> _StockPurchaseds = new List<Models.StockPurchased>();
                // The cast and null check here match GetEFEntity. A null collection yields an
                // empty list, and elements keep their input order.
                List<StockPurchased> temlist = (List<StockPurchased>)contentObject.StockPurchaseds;
                if (temlist != null)
                {
                    foreach (var _item in temlist)
                    {
                        _StockPurchaseds.Add(new Models.StockPurchased()
                        {
                            UID = _item.UID,
                            LegalID = _item.LegalID,
                            PlaceID = _item.PlaceID,
                            ProductID = _item.ProductID,
                            PurchaseID = _item.PurchaseID,
                            StockID = _item.StockID,
                            PlaceName = _item.PlaceName,
                            ProductName = _item.ProductName,
                            SalesPrice = _item.SalesPrice,
                            Quantity = _item.Quantity,
                            Commission = _item.Commission,
                            IncomeTax = _item.IncomeTax,
                            StockTime = _item.StockTime,
                            UnitPrice = _item.UnitPrice,
                            Description = _item.Description,
                            RowVersion = _item.RowVersion,
                            SalesTax = _item.SalesTax
                        });
                    }
                }
                List<Models.StockPayment> _StockPayments = new List<Models.StockPayment>();
                // Payments are cast and null-checked the same way as the purchased items, so a
                // missing payment list saves as no payments.
                List<StockPayment> temPaymentlist = (List<StockPayment>)contentObject.StockPayments;
                if (temPaymentlist != null)
                {
                    foreach (var _item in temPaymentlist)
                    {
                        _StockPayments.Add(new Models.StockPayment()
                        {
                            UID = _item.UID,
                            PaymentTime = _item.PaymentTime,
                            TransactionID = _item.TransactionID,
                            UserID = _item.UserID,
                            Amount = _item.Amount,
                            Note = _item.Note,
                            RowVersion = _item.RowVersion
                        });
                    }
                }
                item = new Models.StockTransaction()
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
                    StockPayments = _StockPayments,
                    StockPurchaseds = _StockPurchaseds
                };
                rtnList.Add(item);
            }
            return rtnList;
        }

    }
}
