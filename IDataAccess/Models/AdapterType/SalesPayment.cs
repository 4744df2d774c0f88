using System;
using System.Runtime.Serialization;

namespace IDataAccess.Models.AdapterType
{
    /// <summary>
    /// Transfer form of a sales payment.
    /// </summary>
    [DataContract]
    public class SalesPayment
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
        public Guid? TransactionID { get; set; }

        [DataMember]
        public DateTime PaymentTime { get; set; }

        [DataMember]
        public decimal Amount { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public string UserID { get; set; }

        /// <summary>
        /// Row version the database sets on every write; used as the concurrency token.
        /// </summary>
        [DataMember]
        public byte[] RowVersion { get; set; }
    }
}
