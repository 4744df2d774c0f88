using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IDataAccess.Models.AdapterType
{
    /// <summary>
    /// Transfer form of a stock transaction, with copies of its supplier, purchased lines and
    /// payments; a missing credit flag reads as false.
    /// </summary>
    [DataContract]
    public class StockTransaction
    {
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
        public bool Credit { get; set; }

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
        /// Copy of the supplier.
        /// </summary>
        [DataMember]
        public Company Company { get; set; }

        /// <summary>
        /// Copies of the purchased lines.
        /// </summary>
        [DataMember]
        public List<StockPurchased> StockPurchaseds { get; set; }

        /// <summary>
        /// Copies of the payments.
        /// </summary>
        [DataMember]
        public List<StockPayment> StockPayments { get; set; }
    }
}
