using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IDataAccess.Models.AdapterType
{
    /// <summary>
    /// Transfer form of a place; its collections are sent empty (null).
    /// </summary>
    [DataContract]
    public class Place
    {
        /// <summary>
        /// Primary key, assigned by the repository before the record is created.
        /// </summary>
        [DataMember]
        public Guid UID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string UserID { get; set; }

        /// <summary>
        /// Time the record was created, in UTC.
        /// </summary>
        [DataMember]
        public DateTime? RegistrationTime { get; set; }

        /// <summary>
        /// Row version the database sets on every write; used as the concurrency token.
        /// </summary>
        [DataMember]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Expenses at this place; left null.
        /// </summary>
        [DataMember]
        public List<Expense> Expenses { get; set; }

        /// <summary>
        /// Purchased lines at this place; left null.
        /// </summary>
        [DataMember]
        public List<StockPurchased> StockPurchaseds { get; set; }

        /// <summary>
        /// Sold lines at this place; left null.
        /// </summary>
        [DataMember]
        public List<StockSold> StockSolds { get; set; }
    }
}
