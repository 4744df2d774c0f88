using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IDataAccess.Models.AdapterType
{
    /// <summary>
    /// Transfer form of a sales transaction, with copies of its buyer, sold lines and payments; a
    /// missing credit flag reads as false.
    /// </summary>
    [DataContract]
    public class SalesTransaction
    {
        /// <summary>
        /// Primary key, assigned by the repository before the record is created.
        /// </summary>
        [DataMember]
        public Guid UID { get; set; }

        [DataMember]
        public DateTime TransactionTime { get; set; }

        /// <summary>
        /// Key of the buyer company.
        /// </summary>
        [DataMember]
        public Guid? BuyerID { get; set; }

        [DataMember]
        public string RefName { get; set; }

        [DataMember]
        public string LegalName { get; set; }

        [DataMember]
        public string RefNumber { get; set; }

        /// <summary>
        /// Key of a linked transaction, such as the one a return belongs to.
        /// </summary>
        [DataMember]
        public Guid? LinkTransaction { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public bool? Active { get; set; }

        /// <summary>
        /// Sold on credit; payments are then exported too.
        /// </summary>
        [DataMember]
        public bool Credit { get; set; }

        [DataMember]
        public decimal TotalSales { get; set; }

        [DataMember]
        public decimal TotalPayments { get; set; }

        [DataMember]
        public decimal? DiscountAmount { get; set; }

        [DataMember]
        public decimal? DiscountTotal { get; set; }

        [DataMember]
        public decimal? OtherTax { get; set; }

        [DataMember]
        public string TaxNumber { get; set; }

        [DataMember]
        public int? InvoiceType { get; set; }

        [DataMember]
        public int? PaymentMode { get; set; }

        [DataMember]
        public string ReferenceID { get; set; }

        /// <summary>
        /// Invoice number given by the tax authority's service.
        /// </summary>
        [DataMember]
        public string IntegrationNumber1 { get; set; }

        [DataMember]
        public string IntegrationNumber2 { get; set; }

        [DataMember]
        public string IntegrationError { get; set; }

        [DataMember]
        public string IntegrationMessage { get; set; }

        [DataMember]
        public string UserID { get; set; }

        /// <summary>
        /// Row version the database sets on every write; used as the concurrency token.
        /// </summary>
        [DataMember]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Copy of the buyer.
        /// </summary>
        [DataMember]
        public Company Company { get; set; }

        /// <summary>
        /// Copies of the sold lines.
        /// </summary>
        [DataMember]
        public List<StockSold> StockSolds { get; set; }

        /// <summary>
        /// Copies of the payments.
        /// </summary>
        [DataMember]
        public List<SalesPayment> SalesPayments { get; set; }
    }
}
