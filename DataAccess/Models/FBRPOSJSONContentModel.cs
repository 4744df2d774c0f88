/*
 * Holds an invoice number, code, response and error text as data-contract members. Two read-only
 * properties without DataMember, so left out of serialization, give Response and Errors cut to at
 * most 100 characters.
 */
using System.Runtime.Serialization;

namespace DataAccess.Models
{
    [DataContract]
    public class FBRPOSJSONContentModel
    {
        [DataMember]
        public string InvoiceNumber { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Response { get; set; }

        [DataMember]
        public string Errors { get; set; }

        public string Get100CharacterResponse
        {
            // Null gives an empty string. A 250-character response gives its first 100 characters,
            // and one of 100 or fewer comes back unchanged.
            get { return Response == null ? "" : Response.Length <= 100 ? Response : Response.Substring(0, 100); }
        }

        public string Get100CharacterErrors
        {
            get { return Errors == null ? "" : Errors.Length <= 100 ? Errors : Errors.Substring(0, 100); }
        }
    }
}
