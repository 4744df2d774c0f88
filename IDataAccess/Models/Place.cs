using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace IDataAccess.Models
{
    /// <summary>
    /// A place (shop, store or branch) that expenses and stock lines belong to. Navigation
    /// properties are not data members, so no reference cycle reaches the wire; the adapter types
    /// carry related records.
    /// </summary>
    [DataContract]
    public class Place
    {
        /// <summary>
        /// Creates the record with empty child collections.
        /// </summary>
        public Place()
        {
            Expenses = new HashSet<Expense>();
            StockPurchaseds = new HashSet<StockPurchased>();
            StockSolds = new HashSet<StockSold>();
        }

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
        /// Subscription stamped on the record for export only; not stored.
        /// </summary>
        [NotMapped]
        [DataMember]
        public string SubscriptionID { get; set; }

        /// <summary>
        /// Expenses booked at this place.
        /// </summary>
        public virtual ICollection<Expense> Expenses { get; set; }

        /// <summary>
        /// Purchased stock lines at this place.
        /// </summary>
        public virtual ICollection<StockPurchased> StockPurchaseds { get; set; }

        /// <summary>
        /// Sold stock lines at this place.
        /// </summary>
        public virtual ICollection<StockSold> StockSolds { get; set; }
    }
}
