/*
 * Declares two parallel header and detail pairs for pcn job orders, pcnjon_hdr/pcnjon_dtl and
 * pcnjoborderhdr/pcnjoborderdtl, plus a per-department selection row. Every property is a string.
 * Each detail class carries a jonid, while the headers hold the job order number and date, source
 * and target departments, machine, instructions and status.
 */
namespace GalsaTo.Controllers.Production
{
    /// <summary>
    /// Keyed by jonid, it refers to the pcn through pcnid, pcnno and pcndate, whereas
    /// pcnjoborderhdr uses id with the more general refid, refno and refdate.
    /// </summary>
    public class pcnjon_hdr {
        public string jonid { get; set; }
        public string jonno { get; set; }
        public string jondate { get; set; }
        public string pcnid { get; set; }
        public string pcnno { get; set; }
        
        public string pcndate { get; set; }
        public string fromdeptid { get; set; }
        public string todeptid { get; set; }
        public string machineid { get; set; }
        public string splinstructions { get; set; }
        public string jondoneby { get; set; }
        public string statusid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
    }
    public class pcnjon_dtl {
        public string jonid { get; set; }
        public string itemid { get; set; }
        public string qty { get; set; }
        public string drawingfileref { get; set; }
        public string remarks { get; set; }
    }
    /// <summary>
    /// One row per department choice for a pcn and job order type. ischecked is text rather than
    /// bool, so the reader decides which values count as checked.
    /// </summary>
    public class pcnjondept
    {
        public string pcnid { get; set; }
        public string jontype { get; set; }
        public string deptid { get; set; }
        public string ischecked { get; set; }
    }

    /// <summary>
    /// Compared with pcnjon_hdr, it adds otherrefno, fyid and recdbackdate and names its performer
    /// field jobdoneby rather than jondoneby. Mapping between the two by property name therefore
    /// does not line up.
    /// </summary>
    public class pcnjoborderhdr
    {
        public string id { get; set; }
        public string refid { get; set; }
        public string jonno { get; set; }
        public string jondate { get; set; }
        public string refdate { get; set; }
        public string refno { get; set; }
        public string fromdept { get; set; }
        public string todept { get; set; }
        public string otherrefno { get; set; }
        public string machine { get; set; }
        public string splinstruction { get; set; }
        public string jobdoneby { get; set; }
        public string status { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string fyid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string recdbackdate { get; set; }
    }
    public class pcnjoborderdtl
    {
        public string id { get; set; }
        public string jonid { get; set; }
        public string itemid { get; set; }
        public string qty { get; set; }
        public string drawingfileref { get; set; }
        public string remarks { get; set; }
    }

}
