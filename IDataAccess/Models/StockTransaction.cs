using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace IDataAccess.Models
{
    /// <summary>
    /// A stock purchase from a supplier, with its purchased lines and payments. Navigation
    /// properties are not data members, so no reference cycle reaches the wire; the adapter types
    /// carry related records.
    /// </summary>
    [DataContract]
    public class StockTransaction
    {
        /// <summary>
        /// Creates the record with empty child collections.
        /// </summary>
        public StockTransaction()
        {
            StockPurchaseds = new HashSet<StockPurchased>();
            StockPayments = new HashSet<StockPayment>();
        }

        /// <summary>
        /// Primary key, assigned by the repository before the record is created.
        /// </summary>
        [DataMember]
        public Guid UID { get; set; }

        [DataMember]
        public DateTime TransactionTime { get; set; }

        /// <summary>
        /// Key of the supplier company.
        /// </summary>
        [DataMember]
        public Guid? SupplierID { get; set; }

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
        /// Bought on credit; payments are then exported too.
        /// </summary>
        [DataMember]
        public bool? Credit { get; set; }

        [DataMember]
        public decimal TotalPurchase { get; set; }

        [DataMember]
        public decimal TotalPayments { get; set; }

        [DataMember]
        public decimal? DiscountAmount { get; set; }

        [DataMember]
        public decimal? DiscountTotal { get; set; }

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
        /// The supplier (SupplierID).
        /// </summary>
        public virtual Company Company { get; set; }

        /// <summary>
        /// Purchased lines (StockPurchased.StockID).
        /// </summary>
        public virtual ICollection<StockPurchased> StockPurchaseds { get; set; }

        /// <summary>
        /// Payments (StockPayment.TransactionID).
        /// </summary>
        public virtual ICollection<StockPayment> StockPayments { get; set; }
    }
}
