using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace IDataAccess.Models
{
    /// <summary>
    /// An expense booked against an expense type and a place. Navigation properties are not data
    /// members, so no reference cycle reaches the wire; the adapter types carry related records.
    /// </summary>
    [DataContract]
    public class Expense
    {
        /// <summary>
        /// Primary key, assigned by the repository before the record is created.
        /// </summary>
        [DataMember]
        public Guid UID { get; set; }

        /// <summary>
        /// Key of the expense type.
        /// </summary>
        [DataMember]
        public Guid? ExpenseID { get; set; }

        /// <summary>
        /// Key of the place.
        /// </summary>
        [DataMember]
        public Guid? PlaceID { get; set; }

        [DataMember]
        public DateTime ExpenseTime { get; set; }

        [DataMember]
        public decimal Amount { get; set; }

        [DataMember]
        public decimal? RemainingAmount { get; set; }

        [DataMember]
        public decimal? IncomeTax { get; set; }

        [DataMember]
        public decimal? SalesTax { get; set; }

        [DataMember]
        public string Description { get; set; }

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
        /// The expense type (ExpenseID).
        /// </summary>
        public virtual ExpenseType ExpenseType { get; set; }

        /// <summary>
        /// The place (PlaceID).
        /// </summary>
        public virtual Place Place { get; set; }
    }
}
