using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IDataAccess.Models.AdapterType
{
    /// <summary>
    /// Transfer form of an order with copies of its items.
    /// </summary>
    [DataContract]
    public class Order
    {
        /// <summary>
        /// Primary key, assigned by the repository before the record is created.
        /// </summary>
        [DataMember]
        public Guid UID { get; set; }

        /// <summary>
        /// Order number.
        /// </summary>
        [DataMember]
        public long OrderNo { get; set; }

        [DataMember]
        public DateTime OrderTime { get; set; }

        /// <summary>
        /// Order type name.
        /// </summary>
        [DataMember]
        public string OrderType { get; set; }

        /// <summary>
        /// Order status name.
        /// </summary>
        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public string Title { get; set; }

        /// <summary>
        /// Customer name.
        /// </summary>
        [DataMember]
        public string Company { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public string PostalCode { get; set; }

        [DataMember]
        public string Cell { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string Remarks { get; set; }

        [DataMember]
        public string SecretWord { get; set; }

        /// <summary>
        /// Station token number of a token order (column added by update 0.0.36).
        /// </summary>
        [DataMember]
        public int? Token { get; set; }

        /// <summary>
        /// Row version the database sets on every write; used as the concurrency token.
        /// </summary>
        [DataMember]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Copies of the items.
        /// </summary>
        [DataMember]
        public List<OrderItem> OrderItems { get; set; }
    }
}
