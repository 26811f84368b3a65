/*
 * Defines a pcn template header, holding number, name, drawing, item, active flag and creation,
 * modification and deactivation stamps, together with its stage lines, all as string properties
 * with no behaviour.
 */
namespace GalsaTo.Controllers.Production
{
    public class pcntemplatehrd 
    {
        public string id { get; set; }
        public string templateno { get; set; }
        public string templatename { get; set; }
        public string drawingno { get; set; }
        public string itemid { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string deactivatedby { get; set; }
        public string deactivatedon { get; set; }
    }
    /// <summary>
    /// Each stage line carries templateid and a text srno, so sorting by srno as strings puts "10"
    /// before "2". Load is split into loadhrs and loadmins.
    /// </summary>
    public class pcntemplatedtl
    {
        public string id { get; set; }
        public string templateid { get; set; }
        public string stageid { get; set; }
        public string srno { get; set; }
        public string stagename { get; set; }
        public string contribution { get; set; }
        public string loadhrs { get; set; }
        public string loadmins { get; set; }
    }
}
