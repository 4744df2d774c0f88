/*
 * Carries a product across the service boundary as a data contract with no logic of its own: each
 * property is a DataMember, so DataContractSerializer writes and reads every one. Related records
 * travel only as names (Category, Manufacturer, Color, PlaceName), not as keys or nested copies as
 * in the expense transfer form.
 */
using System;
using System.Runtime.Serialization;

namespace IDataAccess.Models.AdapterType
{
    /// <summary>
    /// Transfer form of a product.
    /// </summary>
    [DataContract]
    public class Product
    {
        /// <summary>
        /// Primary key, assigned by the repository before the record is created.
        /// </summary>
        [DataMember]
        public Guid UID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string SecondTitle { get; set; }

        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Reference { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Category name.
        /// </summary>
        [DataMember]
        public string Category { get; set; }

        /// <summary>
        /// Manufacturer name.
        /// </summary>
        [DataMember]
        public string Manufacturer { get; set; }

        /// <summary>
        /// Unit container (colour) name.
        /// </summary>
        [DataMember]
        public string Color { get; set; }

        [DataMember]
        public string Picture { get; set; }

        /// <summary>
        /// The place is carried by name only, with no key, so this type gives a receiver no key to
        /// look up a Place record.
        /// </summary>
        [DataMember]
        public string PlaceName { get; set; }

        /// <summary>
        /// PurchaseCost and SalesPrice are not nullable, so an unset value goes out as 0 rather
        /// than null; the price and tax fields after them can be null.
        /// </summary>
        [DataMember]
        public decimal PurchaseCost { get; set; }

        [DataMember]
        public decimal SalesPrice { get; set; }

        [DataMember]
        public decimal? PublishedPrice { get; set; }

        [DataMember]
        public decimal? Discount { get; set; }

        [DataMember]
        public decimal? Commission { get; set; }

        /// <summary>
        /// Tax amounts and tax rates are separate fields, and nothing here derives one from the
        /// other, so the sender must set each.
        /// </summary>
        [DataMember]
        public decimal? IncomeTax { get; set; }

        [DataMember]
        public decimal? SalesTax { get; set; }

        [DataMember]
        public decimal? SalesTaxRate { get; set; }

        [DataMember]
        public decimal? IncomeTaxRate { get; set; }

        [DataMember]
        public decimal? FurtherTax { get; set; }

        /// <summary>
        /// A null quantity means not supplied, which differs from a stock of 0.
        /// </summary>
        [DataMember]
        public int? StockLevel { get; set; }

        [DataMember]
        public int? AvailableQuantity { get; set; }

        [DataMember]
        public int? AvailableOpenQuantity { get; set; }

        /// <summary>
        /// These flags are nullable, so each can be true, false or not set.
        /// </summary>
        [DataMember]
        public bool? Published { get; set; }

        [DataMember]
        public bool? Top { get; set; }

        [DataMember]
        public bool? Favourite { get; set; }

        [DataMember]
        public string UserID { get; set; }

        /// <summary>
        /// Row version the database sets on every write; used as the concurrency token.
        /// </summary>
        [DataMember]
        public byte[] RowVersion { get; set; }
    }
}
