using System;
using System.Runtime.Serialization;

namespace IDataAccess.Models
{
    /// <summary>
    /// One item of an order. Navigation properties are not data members, so no reference cycle
    /// reaches the wire; the adapter types carry related records.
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
        /// The order (OrderID).
        /// </summary>
        public virtual Order Order { get; set; }

        /// <summary>
        /// The product (ItemID).
        /// </summary>
        public virtual Product Product { get; set; }
    }
}
