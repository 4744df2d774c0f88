using System.Runtime.Serialization;

namespace IDataAccess.Models.AdapterType
{
    /// <summary>
    /// One row of a summary report.
    /// </summary>
    [DataContract]
    public class SummaryReportItem
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Number of records the row sums up.
        /// </summary>
        [DataMember]
        public int Count { get; set; }

        /// <summary>
        /// Total amount of those records.
        /// </summary>
        [DataMember]
        public decimal Amount { get; set; }
    }
}
