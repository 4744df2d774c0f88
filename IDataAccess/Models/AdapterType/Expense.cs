using System;
using System.Runtime.Serialization;

namespace IDataAccess.Models.AdapterType
{
    /// <summary>
    /// Transfer form of an expense, with copies of its expense type and place.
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
        /// Copy of the expense type.
        /// </summary>
        [DataMember]
        public ExpenseType ExpenseType { get; set; }

        /// <summary>
        /// Copy of the place.
        /// </summary>
        [DataMember]
        public Place Place { get; set; }
    }
}
