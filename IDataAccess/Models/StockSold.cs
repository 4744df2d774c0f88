using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace IDataAccess.Models
{
    /// <summary>
    /// One sold line of a sales transaction. Navigation properties are not data members, so no
    /// reference cycle reaches the wire; the adapter types carry related records.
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
        public decimal? SalesPrice { get; set; }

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
        /// Company key stamped on the line for export only; not stored.
        /// </summary>
        [NotMapped]
        [DataMember]
        public string CompanyID { get; set; }

        /// <summary>
        /// The sales transaction (StockID).
        /// </summary>
        public virtual SalesTransaction SalesTransaction { get; set; }

        /// <summary>
        /// The product (ProductID).
        /// </summary>
        public virtual Product Product { get; set; }
    }
}
