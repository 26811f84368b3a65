/*
 * Links an empid to a splstatusid, with isactive and audit fields. Every value is a string, so ids
 * and flags are not checked here.
 */
namespace GalsaTo.Controllers.HR
{
    public class emp_splstatus
    {
        public string id { get; set; }
        public string empid { get; set; }
        public string splstatusid { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string deactivatedby { get; set; }
        public string deactivatedon { get; set; }
    }
}
