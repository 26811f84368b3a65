/*
 * Holds one prior-employment row for an empid, with its organization, position, reporting line,
 * dates, deptid and remarks.
 */
namespace GalsaTo.Controllers.HR
{
    public class empexperience
    {
        public string id { get; set; }
        public string empid { get; set; }
        public string organization { get; set; }
        /// <summary>
        /// Total and relevant experience are each held as a pair of string fields ending in yy and
        /// mm. Nothing here relates the pairs or bounds their values.
        /// </summary>
        public string totexpyy { get; set; }
        public string totexpmm { get; set; }
        public string relevantexpyy { get; set; }
        public string relevantexpmm { get; set; }
        public string positionheld { get; set; }
        public string reportingto { get; set; }
        public string remarks { get; set; }
        public string expfrom { get; set; }
        public string expto { get; set; }
        public string deptid { get; set; }
    }
}
