/*
 * Describes the data shapes for production planning summaries: a header per planned entry,
 * per-station planning lines, station close lines and a workstation priority row. Every property
 * is a string, so ids, hours, costs and dates travel as text and are converted, if at all, by
 * whoever reads them. The planning, close and priority classes each carry a pcnid property, while
 * the header carries pcno and pcndate, and no linking logic appears here.
 */
namespace GalsaTo.Controllers.Production
{
    /// <summary>
    /// Keeps original and revised target dates side by side, and planned against actual dates and
    /// hours, as separate text fields. Nothing here checks that they agree or that an end date
    /// follows its start.
    /// </summary>
    public class productionplanningsummary_hdr
    {
        public string id { get; set; }
        public string statusid { get; set; }
        public string pcno { get; set; }
        public string planid { get; set; }
        public string itemname { get; set; }
        public string lotno { get; set; }
        public string lotsize { get; set; }
        public string engineerid { get; set; }
        public string originaltrgtdate { get; set; }
        public string revtargetdate { get; set; }
        public string drawingno { get; set; }
        public string technicalspecs { get; set; }
        public string remarks { get; set; }
        public string plannedstartdate { get; set; }
        public string plannedenddate { get; set; }
        public string actualstartdate { get; set; }
        public string actualenddate { get; set; }
        public string plannedhrs { get; set; }
        public string actualhrs { get; set; }
        public string storeid { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string fyid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string pcndate { get; set; }
        public string categoryid { get; set; }
        
    }

    /// <summary>
    /// Each line holds both an id and a display name for stage and workstation (stageid/stage,
    /// workstationid/workstation), so it can be shown without a lookup. Load is split into loadhrs
    /// and loadmin, and availability and plan times into separate date and time fields.
    /// </summary>
    public class productionplanningsummary_planningstation_dtl
    {
        public string id { get; set; }
        public string pcnid { get; set; }
        public string stageid { get; set; }
        public string stage { get; set; }
        public string workstationid { get; set; }
        public string workstation { get; set; }
        public string contribution { get; set; }
        public string preferedteamid { get; set; }
        public string noofhelpers { get; set; }
        public string loadhrs { get; set; }
        public string loadmin { get; set; }
        public string handlinghrs { get; set; }
        public string costphrmhn { get; set; }
        public string costphrlbr { get; set; }
        public string availableon { get; set; }
        public string availableat { get; set; }
        public string plandt { get; set; }
        public string planat { get; set; }
        public string remarks { get; set; }
        public string workdesc { get; set; }
    }
    /// <summary>
    /// Compact close-out line that pairs a workstation's planned end date with the date it was
    /// closed on, both as text.
    /// </summary>
    public class productionplanningsummary_closestation_dtl
    {
        public string id { get; set; }
        public string pcnid { get; set; }
        public string contribution { get; set; }
        public string wrkstnname { get; set; }
        public string workstationid { get; set; }
        public string planenddt { get; set; }
        public string closeondt { get; set; }
    }

    /// <summary>
    /// Priority row carrying pcnid and stageid. workstationpriority is text, so ordering by it
    /// compares strings unless the reader parses it first; for example "10" sorts before "9".
    /// </summary>
    public class wrkstnpriority
    {
        public string pcnid { get; set; }
        public string stageid { get; set; }
        public string workstationpriority { get; set; }
        public string availableon { get; set; }
        public string availableat { get; set; }
        public string plannedstartdate { get; set; }
        public string plannedenddate { get; set; }
    }
}
