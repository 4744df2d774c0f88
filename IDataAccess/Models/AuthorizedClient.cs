using System;
using System.Runtime.Serialization;

namespace IDataAccess.Models
{
    /// <summary>
    /// A workstation registered to use the services, with its approval and user data security
    /// state.
    /// </summary>
    [DataContract]
    public class AuthorizedClient
    {
        /// <summary>
        /// Store-generated identity that numbers the client.
        /// </summary>
        [DataMember]
        public long ClientID { get; set; }

        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string Workstation { get; set; }

        [DataMember]
        public string IPAddress { get; set; }

        [DataMember]
        public string MacAddress { get; set; }

        /// <summary>
        /// Password put into the DataSecurity connection string when Override is on; the client
        /// gives it as the keyword of Authenticate.
        /// </summary>
        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// Feature list granted to the client, replaced as a whole.
        /// </summary>
        [DataMember]
        public string Feature { get; set; }

        [DataMember]
        public bool? Approved { get; set; }

        [DataMember]
        public bool? Blocked { get; set; }

        /// <summary>
        /// Turns user data security on for the client.
        /// </summary>
        [DataMember]
        public bool? Override { get; set; }

        /// <summary>
        /// Time of the last request, in UTC.
        /// </summary>
        [DataMember]
        public DateTime? RequestTime { get; set; }

        /// <summary>
        /// Time of the last approval or refusal, in UTC.
        /// </summary>
        [DataMember]
        public DateTime? ApprovalTime { get; set; }
    }
}
