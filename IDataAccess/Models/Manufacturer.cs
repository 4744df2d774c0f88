using System;
using System.Runtime.Serialization;

namespace IDataAccess.Models
{
    /// <summary>
    /// A product manufacturer.
    /// </summary>
    [DataContract]
    public class Manufacturer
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
    }
}
