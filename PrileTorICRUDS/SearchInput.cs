using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PrileTor.ICRUDS
{
    /// <summary>
    /// Search criteria sent to a service: a key, a keyword, a time window, sort direction, one-based
    /// paging and named options.
    /// </summary>
    [DataContract]
    public class SearchInput
    {
        /// <summary>
        /// Key of a record, or of the parent whose child records are listed.
        /// </summary>
        [DataMember]
        public string key { get; set; }

        /// <summary>
        /// Named keys that select special listings.
        /// </summary>
        [DataMember]
        public List<SearchField> keys { get; set; }

        /// <summary>
        /// Free text matched against the searchable fields.
        /// </summary>
        [DataMember]
        public string keyword { get; set; }

        /// <summary>
        /// Named values, such as the kinds of records to export.
        /// </summary>
        [DataMember]
        public List<SearchField> keywords { get; set; }

        /// <summary>
        /// Named filter options.
        /// </summary>
        [DataMember]
        public List<SearchField> options { get; set; }

        /// <summary>
        /// Start of the time window.
        /// </summary>
        [DataMember]
        public DateTime? starttime { get; set; }

        /// <summary>
        /// End of the time window.
        /// </summary>
        [DataMember]
        public DateTime? endtime { get; set; }

        /// <summary>
        /// Sorts in descending order when true.
        /// </summary>
        [DataMember]
        public bool? descend { get; set; }

        /// <summary>
        /// Origin of the request or the source record.
        /// </summary>
        [DataMember]
        public string source { get; set; }

        /// <summary>
        /// Page size; paging applies when both size and page are positive.
        /// </summary>
        [DataMember]
        public int? size { get; set; }

        /// <summary>
        /// One-based page number.
        /// </summary>
        [DataMember]
        public int? page { get; set; }
    }

    /// <summary>
    /// A named value of a search.
    /// </summary>
    [DataContract]
    public class SearchField
    {
        /// <summary>
        /// Name of the field.
        /// </summary>
        [DataMember]
        public string field { get; set; }

        /// <summary>
        /// Value of the field.
        /// </summary>
        [DataMember]
        public string value { get; set; }
    }
}
