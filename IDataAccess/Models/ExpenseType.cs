using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace IDataAccess.Models
{
    /// <summary>
    /// A kind of expense.
    /// </summary>
    [DataContract]
    public class ExpenseType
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
        /// Subscription stamped on the record for export only; not stored.
        /// </summary>
        [NotMapped]
        [DataMember]
        public string SubscriptionID { get; set; }
    }
}
