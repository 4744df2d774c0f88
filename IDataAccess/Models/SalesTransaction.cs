using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace IDataAccess.Models
{
    /// <summary>
    /// A sale to a buyer, with its sold lines and payments. Navigation properties are not data
    /// members, so no reference cycle reaches the wire; the adapter types carry related records.
    /// </summary>
    [DataContract]
    public class SalesTransaction
    {
        /// <summary>
        /// Creates the record with empty child collections.
        /// </summary>
        public SalesTransaction()
        {
            StockSolds = new HashSet<StockSold>();
            SalesPayments = new HashSet<SalesPayment>();
        }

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
        public bool? Credit { get; set; }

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
        /// Subscription stamped on the record for export only; not stored.
        /// </summary>
        [NotMapped]
        [DataMember]
        public string SubscriptionID { get; set; }

        /// <summary>
        /// The buyer (BuyerID).
        /// </summary>
        public virtual Company Company { get; set; }

        /// <summary>
        /// Sold lines (StockSold.StockID).
        /// </summary>
        public virtual ICollection<StockSold> StockSolds { get; set; }

        /// <summary>
        /// Payments (SalesPayment.TransactionID).
        /// </summary>
        public virtual ICollection<SalesPayment> SalesPayments { get; set; }
    }
}
