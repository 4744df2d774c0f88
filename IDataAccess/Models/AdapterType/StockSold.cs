using System;
using System.Runtime.Serialization;

namespace IDataAccess.Models.AdapterType
{
    /// <summary>
    /// Transfer form of a sold stock line; a missing sales price reads as 0.
    /// </summary>
    [DataContract]
    public class StockSold
    {
        /// <summary>
        /// Primary key, assigned by the repository before the record is created.
        /// </summary>
        [DataMember]
        public Guid UID { get; set; }

        /// <summary>
        /// Key of the sales transaction.
        /// </summary>
        [DataMember]
        public Guid? StockID { get; set; }

        [DataMember]
        public DateTime StockTime { get; set; }

        [DataMember]
        public string LegalID { get; set; }

        [DataMember]
        public string LegalCode { get; set; }

        [DataMember]
        public string SalesID { get; set; }

        [DataMember]
        public string ReferenceID { get; set; }

        [DataMember]
        public string InventoryCode { get; set; }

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
        public int? OpenQuantity { get; set; }

        [DataMember]
        public int? PackQuantity { get; set; }

        [DataMember]
        public decimal UnitPrice { get; set; }

        [DataMember]
        public decimal SalesPrice { get; set; }

        [DataMember]
        public decimal? Discount { get; set; }

        [DataMember]
        public decimal? TaxRate { get; set; }

        [DataMember]
        public decimal? SalesTax { get; set; }

        [DataMember]
        public decimal? IncomeTax { get; set; }

        [DataMember]
        public decimal? OtherTax { get; set; }

        [DataMember]
        public decimal? Expense { get; set; }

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
