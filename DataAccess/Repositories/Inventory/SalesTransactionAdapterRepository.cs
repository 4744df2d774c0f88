/*
 * Converts sales transactions between the persistence models in IDataAccess.Models and the
 * adapter-type models imported from IDataAccess.Models.AdapterType, in both directions, for single
 * objects and for lists. Each conversion builds new objects field by field, including a new
 * Company and new StockSold and SalesPayment lists, so the result shares no nested object or
 * collection with its source. GetRepository gives the base AdapterRepository a fresh
 * SalesTransactionRepository, and the four mapping overrides translate what is sent to it and what
 * comes back. The model-to-adapter direction turns a null SalesPrice into zero and a null Credit
 * into false, while the reverse direction copies both back unchanged.
 */
using System.Collections.Generic;
using DataAccess.Repository;
using IDataAccess.Models.AdapterType;
using PrileTor.CRUDS.Repository;

namespace DataAccess.Repositories.Inventory
{
    /// <summary>
    /// The first generic argument is the adapter SalesTransaction from the AdapterType namespace
    /// and the second is the IDataAccess.Models persistence type; every override below converts
    /// between exactly these two shapes.
    /// </summary>
    public class SalesTransactionAdapterRepository : AdapterRepository<SalesTransaction, IDataAccess.Models.SalesTransaction>
    {
        /// <summary>
        /// A new SalesTransactionRepository is created on every call, so this adapter holds no
        /// repository instance or state between calls.
        /// </summary>
        protected override EntityRepository<IDataAccess.Models.SalesTransaction> GetRepository()
        {
            return new SalesTransactionRepository();
        }

        /// <summary>
        /// Maps one persistence transaction to its adapter form in four steps: a copied Company if
        /// one is present, the sold stock lines, the payments, and then the header fields that tie
        /// them together.
        /// </summary>
        protected override SalesTransaction GetAdapterEntity(IDataAccess.Models.SalesTransaction contentObject)
        {
            // A null input yields null rather than an empty transaction, so a lookup that found
            // nothing maps straight through.
            if (contentObject == null) return null;

            // Stays null when the source has no Company, so the adapter's Company is null in
            // exactly those cases and is never an empty placeholder.
            Company company = null;

            if (contentObject.Company != null)
            {
                // Only these sixteen scalar fields are copied; any other member of the new Company
                // keeps its default value.
                company = new Company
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
                    UserID = contentObject.Company.UserID,
                };
            }

          
            // Always a new list, so the adapter gets a non-null StockSolds collection even when
            // the source list is empty.
            List<StockSold> stockSolds = new List<StockSold>();
            // There is no null check here, unlike the reverse mapping, so the source must carry a
            // StockSolds collection, even if it is empty. Iteration order is kept, so the line
            // order in the adapter matches the source.
            foreach (var item in contentObject.StockSolds)
            {
                // SalesPrice is the only field with a fallback: a null price becomes 0, so null
                // maps to 0m and 12.50 maps to 12.50. The other fields, including SalesID and
                // StockID, are copied as they are and are not reset to the parent transaction's
                // UID.
                stockSolds.Add(new StockSold
                {
                    UID = item.UID,
                    LegalID = item.LegalID,
                    PlaceID = item.PlaceID,
                    ProductID = item.ProductID,
                    SalesID = item.SalesID,
                    StockID = item.StockID,
                    PlaceName = item.PlaceName,
                    ProductName = item.ProductName,
                    SalesPrice = item.SalesPrice ?? decimal.Zero,
                    Quantity = item.Quantity,
                    Expense = item.Expense,
                    SalesTax = item.SalesTax,
                    StockTime = item.StockTime,
                    UnitPrice = item.UnitPrice,
                    Description = item.Description,
                    RowVersion = item.RowVersion,
                    OpenQuantity=item.OpenQuantity,
                    PackQuantity=item.PackQuantity,
                    TaxRate=item.TaxRate,
                    IncomeTax=item.IncomeTax,
                    Discount=item.Discount,
                    OtherTax=item.OtherTax,
                    Total=item.Total,
                    ReferenceID=item.ReferenceID,
                    InventoryCode=item.InventoryCode,
                    LegalCode=item.LegalCode
                });
            }


            // Always a new list, so the adapter's SalesPayments is non-null even when the
            // transaction has no payments.
            List<SalesPayment> salesPayments = new List<SalesPayment>();
            // The same precondition applies as in the stock loop: SalesPayments must be non-null
            // on the source, or the foreach throws.
            foreach (var item in contentObject.SalesPayments)
            {
                // Each payment's TransactionID is copied from the source rather than taken from
                // the parent's UID, so whatever value the payment holds passes through unchanged.
                salesPayments.Add(new SalesPayment
                {
                    UID=item.UID,
                   PaymentTime=item.PaymentTime,
                   TransactionID=item.TransactionID,
                   UserID=item.UserID,
                   Amount=item.Amount,
                   Note=item.Note,
                    RowVersion=item.RowVersion
                });
            }


            // Credit is the only defaulted header field: a null Credit becomes false, and true or
            // false is kept. TotalSales, TotalPayments and DiscountTotal are copied as they are
            // and are not recalculated from the stock lines and payments built above.
            return new SalesTransaction
            {
                UID=contentObject.UID,
                TransactionTime=contentObject.TransactionTime,
                BuyerID=contentObject.BuyerID,
                RefName=contentObject.RefName,
                RefNumber=contentObject.RefNumber,
                LinkTransaction=contentObject.LinkTransaction,
                DiscountAmount=contentObject.DiscountAmount,
                Address=contentObject.Address,
                Note=contentObject.Note,
                Active=contentObject.Active,
                LegalName=contentObject.LegalName,
                Credit=contentObject.Credit??false,
                UserID=contentObject.UserID,
                TotalSales=contentObject.TotalSales,
                TotalPayments=contentObject.TotalPayments,
                DiscountTotal=contentObject.DiscountTotal,
                RowVersion=contentObject.RowVersion,
                Company=company,
                SalesPayments=salesPayments,
                StockSolds=stockSolds,
                IntegrationNumber1=contentObject.IntegrationNumber1,
                IntegrationNumber2=contentObject.IntegrationNumber2,
                IntegrationError=contentObject.IntegrationError,
                IntegrationMessage=contentObject.IntegrationMessage,
                TaxNumber=contentObject.TaxNumber,
                OtherTax=contentObject.OtherTax,
                InvoiceType=contentObject.InvoiceType,
                PaymentMode=contentObject.PaymentMode,
                ReferenceID=contentObject.ReferenceID,
            };
        }

        /// <summary>
        /// Maps an adapter transaction back to the persistence model, the inverse of
        /// GetAdapterEntity. Unlike that method, it guards both child collections against null.
        /// </summary>
        protected override IDataAccess.Models.SalesTransaction GetEFEntity(SalesTransaction contentObject)
        {

            // Null in gives null out, mirroring GetAdapterEntity.
            if (contentObject == null) return null;

            IDataAccess.Models.Company company = null;
            
            // When the adapter has no Company, the persistence object's Company also stays null.
            if (contentObject.Company!=null)
            {
               
                // Copies the same sixteen fields as the forward mapping, so a round trip keeps
                // them; members outside this list are left at their defaults on the new object.
                company= new IDataAccess.Models.Company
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
                    UserID = contentObject.Company.UserID,
                };
            }

            // Starts empty, so a missing adapter collection yields an empty list on the
            // persistence side rather than null.
            List<IDataAccess.Models.StockSold> stockSolds = new List<IDataAccess.Models.StockSold>();
            // The adapter may arrive without StockSolds, for example when it is built by hand; the
            // loop is then skipped and the list stays empty instead of throwing.
            if (contentObject.StockSolds!=null)
            {
                foreach (var item in contentObject.StockSolds)
                {
                    // SalesPrice is assigned directly here. Because the forward mapping replaced
                    // null with 0, a price that was null before a round trip comes back as 0.
                    stockSolds.Add(new IDataAccess.Models.StockSold
                    {
                        UID = item.UID,
                        LegalID = item.LegalID,
                        PlaceID = item.PlaceID,
                        ProductID = item.ProductID,
                        SalesID = item.SalesID,
                        StockID = item.StockID,
                        PlaceName = item.PlaceName,
                        ProductName = item.ProductName,
                        SalesPrice = item.SalesPrice,
                        Quantity = item.Quantity,
                        Expense = item.Expense,
                        SalesTax = item.SalesTax,
                        StockTime = item.StockTime,
                        UnitPrice = item.UnitPrice,
                        Description = item.Description,
                        RowVersion = item.RowVersion,
                        OpenQuantity=item.OpenQuantity,
                        PackQuantity=item.PackQuantity,
                        TaxRate=item.TaxRate,
                        IncomeTax=item.IncomeTax,
                        Discount=item.Discount,
                        OtherTax=item.OtherTax,
                        Total=item.Total,
                        ReferenceID=item.ReferenceID,
                        InventoryCode=item.InventoryCode,
                        LegalCode=item.LegalCode
                    });
                }
            }

            // Built the same way as stockSolds: it is always non-null and is filled only when the
            // adapter supplies payments.
            List<IDataAccess.Models.SalesPayment> salesPayments = new List<IDataAccess.Models.SalesPayment>();
            if (contentObject.SalesPayments!=null)
            {
                foreach (var item in contentObject.SalesPayments)
                {
                    salesPayments.Add(new IDataAccess.Models.SalesPayment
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
            
            // Credit is copied directly. After a round trip, a Credit that was originally null
            // comes back as false because of the forward mapping's default.
            return new IDataAccess.Models.SalesTransaction
            {
                UID = contentObject.UID,
                TransactionTime = contentObject.TransactionTime,
                BuyerID = contentObject.BuyerID,
                RefName = contentObject.RefName,
                LegalName = contentObject.LegalName,
                RefNumber = contentObject.RefNumber,
                LinkTransaction = contentObject.LinkTransaction,
                DiscountAmount = contentObject.DiscountAmount,
                Address = contentObject.Address,
                Note = contentObject.Note,
                Active = contentObject.Active,
                Credit = contentObject.Credit,
                UserID = contentObject.UserID,
                TotalSales = contentObject.TotalSales,
                TotalPayments = contentObject.TotalPayments,
                DiscountTotal = contentObject.DiscountTotal,
                RowVersion = contentObject.RowVersion,
                Company = company,
                SalesPayments = salesPayments,
                StockSolds = stockSolds,
                IntegrationNumber1 = contentObject.IntegrationNumber1,
                IntegrationNumber2 = contentObject.IntegrationNumber2,
                IntegrationError = contentObject.IntegrationError,
                IntegrationMessage = contentObject.IntegrationMessage,
                TaxNumber = contentObject.TaxNumber,
                OtherTax = contentObject.OtherTax,
                InvoiceType = contentObject.InvoiceType,
                PaymentMode = contentObject.PaymentMode,
                ReferenceID = contentObject.ReferenceID,
            };
        }


        /// <summary>
        /// Maps each persistence transaction in order, repeating GetAdapterEntity's field list
        /// inline rather than calling it. A field added to one mapping must also be added to the
        /// other to keep single and list results the same.
        /// </summary>
        protected override List<SalesTransaction> GetAdapterList(List<IDataAccess.Models.SalesTransaction> list)
        {

            // A null list gives null. An empty list falls through and gives a new empty list, so
            // zero inputs yield Count 0, not null.
            if (list == null) return null;

            List<SalesTransaction> salesTransactions = new List<SalesTransaction>();

            // Elements are not null-checked, and each element's Company is read first, so every
            // element must be non-null. A single call to GetAdapterEntity would instead return
            // null for a null element.
            foreach (var contentObject in list)
            {

                // Declared inside the loop, so one transaction's Company can never carry over to
                // the next.
                Company company = null;

                if (contentObject.Company != null)
                {
                    // Copies the same sixteen Company fields as GetAdapterEntity.
                    company = new Company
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
                        UserID = contentObject.Company.UserID,
                    };
                }


                // Created fresh for each element, so stock lines never leak between transactions
                // in the list.
                List<StockSold> stockSolds = new List<StockSold>();
                // As in GetAdapterEntity, each element must have non-null StockSolds and
                // SalesPayments collections, or the iteration throws.
                foreach (var item in contentObject.StockSolds)
                {
                    // A null SalesPrice becomes 0 here too, matching the single-object mapping.
                    stockSolds.Add(new StockSold
                    {
                        UID = item.UID,
                        LegalID = item.LegalID,
                        PlaceID = item.PlaceID,
                        ProductID = item.ProductID,
                        SalesID = item.SalesID,
                        StockID = item.StockID,
                        PlaceName = item.PlaceName,
                        ProductName = item.ProductName,
                        SalesPrice = item.SalesPrice ?? decimal.Zero,
                        Quantity = item.Quantity,
                        Expense = item.Expense,
                        SalesTax = item.SalesTax,
                        StockTime = item.StockTime,
                        UnitPrice = item.UnitPrice,
                        Description = item.Description,
                        RowVersion = item.RowVersion,
                        OpenQuantity = item.OpenQuantity,
                        PackQuantity = item.PackQuantity,
                        TaxRate = item.TaxRate,
                        IncomeTax = item.IncomeTax,
                        Discount = item.Discount,
                        OtherTax = item.OtherTax,
                        Total = item.Total,
                        ReferenceID = item.ReferenceID,
                        InventoryCode = item.InventoryCode,
                        LegalCode = item.LegalCode
                    });
                }


                // Created fresh for each element, so the payments of one transaction never appear
                // on another.
                List<SalesPayment> salesPayments = new List<SalesPayment>();
                foreach (var item in contentObject.SalesPayments)
                {
                    salesPayments.Add(new SalesPayment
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

                // Credit defaults to false when null, as in GetAdapterEntity. Each result is
                // appended, so output index i corresponds to input index i.
                salesTransactions.Add(new SalesTransaction
                {
                    UID = contentObject.UID,
                    TransactionTime = contentObject.TransactionTime,
                    BuyerID = contentObject.BuyerID,
                    RefName = contentObject.RefName,
                    LegalName = contentObject.LegalName,
                    RefNumber = contentObject.RefNumber,
                    LinkTransaction = contentObject.LinkTransaction,
                    DiscountAmount = contentObject.DiscountAmount,
                    Address = contentObject.Address,
                    Note = contentObject.Note,
                    Active = contentObject.Active,
                    Credit = contentObject.Credit ?? false,
                    UserID = contentObject.UserID,
                    TotalSales = contentObject.TotalSales,
                    TotalPayments = contentObject.TotalPayments,
                    DiscountTotal = contentObject.DiscountTotal,
                    RowVersion = contentObject.RowVersion,
                    Company = company,
                    SalesPayments = salesPayments,
                    StockSolds = stockSolds,
                    IntegrationNumber1 = contentObject.IntegrationNumber1,
                    IntegrationNumber2 = contentObject.IntegrationNumber2,
                    IntegrationError = contentObject.IntegrationError,
                    IntegrationMessage = contentObject.IntegrationMessage,
                    TaxNumber = contentObject.TaxNumber,
                    OtherTax = contentObject.OtherTax,
                    InvoiceType = contentObject.InvoiceType,
                    PaymentMode = contentObject.PaymentMode,
                    ReferenceID = contentObject.ReferenceID,
                });
            }
            
            // The result has the same count as the input, because every element yields exactly one
            // transaction.
            return salesTransactions;
        }

        /// <summary>
        /// The inverse list mapping, repeating GetEFEntity's per-item rules inline, including null
        /// guards on each element's child collections.
        /// </summary>
        protected override List<IDataAccess.Models.SalesTransaction> GetEFList(List<SalesTransaction> list)
        {
            // Null in gives null out; an empty list in gives a new empty list out.
            if (list == null) return null;

            List<IDataAccess.Models.SalesTransaction> salesTransactions = new List<IDataAccess.Models.SalesTransaction>();

            // The elements themselves are not null-checked, and contentObject.Company is read
            // first, so every element must be non-null.
            foreach (var contentObject in list)
            {
                // Reset for every element, so a transaction without a Company never picks up the
                // previous one's.
                IDataAccess.Models.Company company = null;

                if (contentObject.Company != null)
                {

                    // Copies the same sixteen fields as GetEFEntity.
                    company = new IDataAccess.Models.Company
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
                        UserID = contentObject.Company.UserID,
                    };
                }

                List<IDataAccess.Models.StockSold> stockSolds = new List<IDataAccess.Models.StockSold>();
                // A missing StockSolds on one element only leaves that element's list empty; the
                // other elements are unaffected.
                if (contentObject.StockSolds != null)
                {
                    foreach (var item in contentObject.StockSolds)
                    {
                        // SalesPrice and the other values pass through unchanged; no defaulting is
                        // applied in this direction.
                        stockSolds.Add(new IDataAccess.Models.StockSold
                        {
                            UID = item.UID,
                            LegalID = item.LegalID,
                            PlaceID = item.PlaceID,
                            ProductID = item.ProductID,
                            SalesID = item.SalesID,
                            StockID = item.StockID,
                            PlaceName = item.PlaceName,
                            ProductName = item.ProductName,
                            SalesPrice = item.SalesPrice,
                            Quantity = item.Quantity,
                            Expense = item.Expense,
                            SalesTax = item.SalesTax,
                            StockTime = item.StockTime,
                            UnitPrice = item.UnitPrice,
                            Description = item.Description,
                            RowVersion = item.RowVersion,
                            OpenQuantity = item.OpenQuantity,
                            PackQuantity = item.PackQuantity,
                            TaxRate = item.TaxRate,
                            IncomeTax = item.IncomeTax,
                            Discount = item.Discount,
                            OtherTax = item.OtherTax,
                            Total = item.Total,
                            ReferenceID = item.ReferenceID,
                            InventoryCode = item.InventoryCode,
                            LegalCode = item.LegalCode
                        });
                    }
                }

                // Always non-null on the persistence object, whatever the adapter holds.
                List<IDataAccess.Models.SalesPayment> salesPayments = new List<IDataAccess.Models.SalesPayment>();
                // Payments get the same guard, so a transaction without payments maps to an empty
                // SalesPayments list.
                if (contentObject.SalesPayments != null)
                {
                    foreach (var item in contentObject.SalesPayments)
                    {
                        salesPayments.Add(new IDataAccess.Models.SalesPayment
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

                // Credit is copied directly, as in GetEFEntity, and the totals are copied rather
                // than recomputed from the lines and payments.
                salesTransactions.Add(new IDataAccess.Models.SalesTransaction
                {
                    UID = contentObject.UID,
                    TransactionTime = contentObject.TransactionTime,
                    BuyerID = contentObject.BuyerID,
                    RefName = contentObject.RefName,
                    LegalName = contentObject.LegalName,
                    RefNumber = contentObject.RefNumber,
                    LinkTransaction = contentObject.LinkTransaction,
                    DiscountAmount = contentObject.DiscountAmount,
                    Address = contentObject.Address,
                    Note = contentObject.Note,
                    Active = contentObject.Active,
                    Credit = contentObject.Credit,
                    UserID = contentObject.UserID,
                    TotalSales = contentObject.TotalSales,
                    TotalPayments = contentObject.TotalPayments,
                    DiscountTotal = contentObject.DiscountTotal,
                    RowVersion = contentObject.RowVersion,
                    Company = company,
                    SalesPayments = salesPayments,
                    StockSolds = stockSolds,
                    IntegrationNumber1 = contentObject.IntegrationNumber1,
                    IntegrationNumber2 = contentObject.IntegrationNumber2,
                    IntegrationError = contentObject.IntegrationError,
                    IntegrationMessage = contentObject.IntegrationMessage,
                    TaxNumber = contentObject.TaxNumber,
                    OtherTax = contentObject.OtherTax,
                    InvoiceType = contentObject.InvoiceType,
                    PaymentMode = contentObject.PaymentMode,
                    ReferenceID = contentObject.ReferenceID,
                });
            }

            // The output order and count match the input list one for one.
            return salesTransactions;
        }
    }
}
