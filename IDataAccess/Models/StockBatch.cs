using System;
using System.Runtime.Serialization;

namespace IDataAccess.Models
{
    /// <summary>
    /// A batch of a product's stock with its validity dates (table added by update 0.0.35).
    /// </summary>
    [DataContract]
    public class StockBatch
    {
        /// <summary>
        /// Primary key, assigned by the repository before the record is created.
        /// </summary>
        [DataMember]
        public Guid UID { get; set; }

        [DataMember]
        public Guid ProductID { get; set; }

        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public string ProductCode { get; set; }

        [DataMember]
        public string StockCode { get; set; }

        [DataMember]
        public string BatchCode { get; set; }

        [DataMember]
        public DateTime BatchStartDate { get; set; }

        [DataMember]
        public DateTime BatchEndDate { get; set; }

        [DataMember]
        public string BatchAlertMessage { get; set; }

        [DataMember]
        public bool? BatchAlertReported { get; set; }

        /// <summary>
        /// Row version the database sets on every write; used as the concurrency token.
        /// </summary>
        [DataMember]
        public byte[] RowVersion { get; set; }
    }
}
