using System;
using System.Runtime.Serialization;

namespace IDataAccess.Models
{
    /// <summary>
    /// A service counter that hands out numbered tokens (table added by update 0.0.36).
    /// </summary>
    [DataContract]
    public class CounterStation
    {
        /// <summary>
        /// Primary key, assigned by the repository before the record is created.
        /// </summary>
        [DataMember]
        public Guid UID { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string CounterTitle { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public double Fee { get; set; }

        [DataMember]
        public int? TokenLimit { get; set; }

        [DataMember]
        public string TokenLimitNote { get; set; }

        [DataMember]
        public string Measurement1Title { get; set; }

        [DataMember]
        public string Measurement1Unit { get; set; }

        [DataMember]
        public string Measurement2Title { get; set; }

        [DataMember]
        public string Measurement2Unit { get; set; }

        [DataMember]
        public string Measurement3Title { get; set; }

        [DataMember]
        public string Measurement3Unit { get; set; }

        [DataMember]
        public string Measurement4Title { get; set; }

        [DataMember]
        public string Measurement4Unit { get; set; }

        [DataMember]
        public bool? EnableMeasurements { get; set; }

        [DataMember]
        public string UserID { get; set; }

        /// <summary>
        /// Row version the database sets on every write; used as the concurrency token.
        /// </summary>
        [DataMember]
        public byte[] RowVersion { get; set; }
    }
}
