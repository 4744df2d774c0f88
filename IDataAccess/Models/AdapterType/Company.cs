using System;
using System.Runtime.Serialization;

namespace IDataAccess.Models.AdapterType
{
    /// <summary>
    /// Transfer form of a company.
    /// </summary>
    [DataContract]
    public class Company
    {
        /// <summary>
        /// Primary key, assigned by the repository before the record is created.
        /// </summary>
        [DataMember]
        public Guid UID { get; set; }

        [DataMember]
        public string LegalName { get; set; }

        [DataMember]
        public string LegalCode { get; set; }

        /// <summary>
        /// National tax number.
        /// </summary>
        [DataMember]
        public string NTN { get; set; }

        /// <summary>
        /// Sales tax registration number.
        /// </summary>
        [DataMember]
        public string STRN { get; set; }

        [DataMember]
        public string Secretary { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string State { get; set; }

        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public string PostalCode { get; set; }

        [DataMember]
        public string Cell { get; set; }

        [DataMember]
        public string Phone { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string UserID { get; set; }

        /// <summary>
        /// Row version the database sets on every write; used as the concurrency token.
        /// </summary>
        [DataMember]
        public byte[] RowVersion { get; set; }
    }
}
