/*
 * Holds one salary row as string properties keyed by empid, catgid, headid and gradeid, with
 * grosspay, grosspercentage and amount values plus audit fields. Nothing in the class parses or
 * validates these values.
 */
namespace GalsaTo.Controllers.HR
{
    public class Salarydtl
    {
        public string id { get; set; }
        public string empid { get; set; }
        public string catgid { get; set; }
        public string headid { get; set; }
        public string gradeid { get; set; }
        public string grosspay { get; set; }
        public string grosspercentage { get; set; }
        public string amount { get; set; }
        public string isactive { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string deactivatedby { get; set; }
        public string deactivatedon { get; set; }
    }
}
