using System;
using System.Runtime.Serialization;

namespace IDataAccess.Models
{
    /// <summary>
    /// A token issued at a counter station, numbered per station and day (table added by update
    /// 0.0.36).
    /// </summary>
    [DataContract]
    public class StationToken
    {
        /// <summary>
        /// Primary key, assigned by the repository before the record is created.
        /// </summary>
        [DataMember]
        public Guid UID { get; set; }

        /// <summary>
        /// Key of the counter station.
        /// </summary>
        [DataMember]
        public Guid StationID { get; set; }

        [DataMember]
        public string StationTitle { get; set; }

        [DataMember]
        public string StationDescription { get; set; }

        [DataMember]
        public double Fee { get; set; }

        [DataMember]
        public DateTime TokenDate { get; set; }

        /// <summary>
        /// Number of the token within its station and day.
        /// </summary>
        [DataMember]
        public int TokenNo { get; set; }

        [DataMember]
        public string TokenReference { get; set; }

        [DataMember]
        public string Attendant { get; set; }

        [DataMember]
        public string LegalID { get; set; }

        [DataMember]
        public string ContactNumber { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Measurement1 { get; set; }

        [DataMember]
        public string Measurement2 { get; set; }

        [DataMember]
        public string Measurement3 { get; set; }

        [DataMember]
        public string Measurement4 { get; set; }

        [DataMember]
        public string UserID { get; set; }

        [DataMember]
        public bool? Cancelled { get; set; }

        /// <summary>
        /// Row version the database sets on every write; used as the concurrency token.
        /// </summary>
        [DataMember]
        public byte[] RowVersion { get; set; }
    }
}
