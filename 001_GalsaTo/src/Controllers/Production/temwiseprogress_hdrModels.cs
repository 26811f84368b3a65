/*
 * Holds one temwiseprogress_hdr row as string properties: team id, working date, time totals, a
 * reason, remarks and audit stamps.
 */
namespace GalsaTo.Controllers.Production
{
    public class temwiseprogress_hdr
    {
        public string id { get; set; }
        public string teamid { get; set; }
        public string workingdate { get; set; }
        /// <summary>
        /// Working, overtime and productive time are each stored as separate hour and minute text.
        /// A total in minutes is hours × 60 + minutes, so "7" and "30" give 450.
        /// </summary>
        public string workinghr { get; set; }
        public string workingmint { get; set; }
        public string overtimehr { get; set; }
        public string overtimemint { get; set; }
        public string productivehr { get; set; }
        public string productivemint { get; set; }
        public string reasonid { get; set; }
        public string remarks { get; set; }
        public string boid { get; set; }
        public string coid { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string fyid { get; set; }
    }
}
