using System;
using System.Runtime.Serialization;

namespace IDataAccess.Models.AdapterType
{
    /// <summary>
    /// Transfer form of a purchased stock line.
    /// </summary>
    [DataContract]
    public class StockPurchased
    {
        /// <summary>
        /// Primary key, assigned by the repository before the record is created.
        /// </summary>
        [DataMember]
        public Guid UID { get; set; }

        /// <summary>
        /// Key of the stock transaction.
        /// </summary>
        [DataMember]
        public Guid? StockID { get; set; }

        [DataMember]
        public DateTime StockTime { get; set; }

        [DataMember]
        public string LegalID { get; set; }

        [DataMember]
        public string PurchaseID { get; set; }

        [DataMember]
        public Guid? PlaceID { get; set; }

        [DataMember]
        public Guid? ProductID { get; set; }

        [DataMember]
        public string ProductCode { get; set; }

        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public string PlaceName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int Quantity { get; set; }

        [DataMember]
        public decimal UnitPrice { get; set; }

        [DataMember]
        public decimal? SalesPrice { get; set; }

        [DataMember]
        public decimal? Commission { get; set; }

        [DataMember]
        public decimal? IncomeTax { get; set; }

        [DataMember]
        public decimal? SalesTax { get; set; }

        [DataMember]
        public decimal Total { get; set; }

        /// <summary>
        /// Row version the database sets on every write; used as the concurrency token.
        /// </summary>
        [DataMember]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Total discount of the line; always 0 when read.
        /// </summary>
        [DataMember]
        public decimal TotalDiscount { get; set; }
    }
}
