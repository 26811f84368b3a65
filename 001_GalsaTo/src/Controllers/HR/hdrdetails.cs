/*
 * Holds one row of the headerArray JSON posted to SavePY, where it is deserialized into a list and
 * passed to ToDataTable. JSON keys match these properties without regard to case. Keys with no
 * matching property are dropped, and properties with no key stay null. All fields are strings, so
 * a JSON number like 1 becomes "1".
 */
namespace GalsaTo.Controllers.HR
{
    public class hdrdetails
    {
        public string coid { get; set; }
        public string boid { get; set; }
        public string id { get; set; }
        public string head { get; set; }
        public string catgid { get; set; }
        public string displayname { get; set; }
        public string pf { get; set; }
        public string esi { get; set; }
        public string workdays { get; set; }
        public string itax { get; set; }
        public string arrear { get; set; }
        public string gratuity { get; set; }
        public string bonus { get; set; }
        public string payreg { get; set; }
        public string payslip { get; set; }
        public string frozen { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string deactivatedby { get; set; }
        public string deactivatedon { get; set; }
        public string otherdisplayname { get; set; }
    }
}
