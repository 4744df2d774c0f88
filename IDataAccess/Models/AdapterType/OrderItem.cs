using System;
using System.Runtime.Serialization;

namespace IDataAccess.Models.AdapterType
{
    /// <summary>
    /// Transfer form of an order item.
    /// </summary>
    [DataContract]
    public class OrderItem
    {
        /// <summary>
        /// Primary key, assigned by the repository before the record is created.
        /// </summary>
        [DataMember]
        public Guid UID { get; set; }

        /// <summary>
        /// Key of the order.
        /// </summary>
        [DataMember]
        public Guid? OrderID { get; set; }

        /// <summary>
        /// Key of the product.
        /// </summary>
        [DataMember]
        public Guid? ItemID { get; set; }

        [DataMember]
        public string ItemCode { get; set; }

        [DataMember]
        public string ItemName { get; set; }

        [DataMember]
        public int Quantity { get; set; }

        /// <summary>
        /// Unit cost.
        /// </summary>
        [DataMember]
        public decimal Cost { get; set; }

        /// <summary>
        /// Discount per unit.
        /// </summary>
        [DataMember]
        public decimal? Discount { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Row version the database sets on every write; used as the concurrency token.
        /// </summary>
        [DataMember]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Quantity times cost less quantity times discount; computed when read, not stored.
        /// </summary>
        [DataMember]
        public decimal ActualCost { get; set; }
    }
}
