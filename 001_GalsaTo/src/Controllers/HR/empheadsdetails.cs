/*
 * Holds one row of the employee head import posted to Saveimportempheadsdata, where a list of
 * these is passed to ToDataTable. Every property is a string, so a JSON number such as an amount
 * of 1500 is stored as the text "1500".
 */
namespace GalsaTo.Controllers.HR
{
    public class empheadsdetails
    {
        public string id { get; set; }
        public string empid { get; set; }
        public string catgid { get; set; }
        public string empno { get; set; }
        public string empname { get; set; }
        public string gradecode { get; set; }
        public string headid { get; set; }
        public string gradeid { get; set; }
        public string head { get; set; }
        public string amount { get; set; }
        public string grosspay { get; set; }
        public string grosspercentage { get; set; }
        public string revisedno { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
    }
}
