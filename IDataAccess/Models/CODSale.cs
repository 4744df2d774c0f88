using System;
using System.Runtime.Serialization;

namespace IDataAccess.Models
{
    /// <summary>
    /// A cash-on-delivery sale.
    /// </summary>
    [DataContract]
    public class CODSale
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
        public DateTime SaleTime { get; set; }

        [DataMember]
        public decimal Amount { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string Cell { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public string UserID { get; set; }
    }
}
