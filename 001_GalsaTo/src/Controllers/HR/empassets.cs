/*
 * Holds one asset row for an empid, with its type, name, value, issue and return dates, return
 * status and remarks. Dates and amounts are strings, so no format is enforced.
 */
namespace GalsaTo.Controllers.HR
{
    public class empassets
    {
        public string id { get; set; }
        public string empid { get; set; }
        public string assettypeid { get; set; }
        public string name { get; set; }
        public string wtystatus { get; set; }
        public string assetvalue { get; set; }
        public string issuedate { get; set; }
        public string returndate { get; set; }
        public string returnstatusid { get; set; }
        public string assetremarks { get; set; }
        /// <summary>
        /// Only createdby and createdon follow; there are no modified or deactivated fields.
        /// </summary>
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
    }
}
