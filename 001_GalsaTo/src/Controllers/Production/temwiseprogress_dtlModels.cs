/*
 * Holds one temwiseprogress_dtl row as string properties: header, plan, stage and pcn ids, today's
 * working time as hours and minutes, delay fields, status, locations and a close flag.
 */
namespace GalsaTo.Controllers.Production
{
    public class temwiseprogress_dtl
    {
        public string headerid { get; set; }
        public string planid { get; set; }
        public string todayworkinghr { get; set; }
        public string todayworkingmint { get; set; }
        public string statusid { get; set; }
        public string remarks { get; set; }
        /// <summary>
        /// locationids and shelfids are each one string holding whatever text the caller sends;
        /// splitting it into separate ids is left to the reader.
        /// </summary>
        public string locationids { get; set; }
        public string shelfids { get; set; }
        public string stageid { get; set; }
        public string pcnid { get; set; }
        public string segregation { get; set; }
        public string handling { get; set; }
        public string cranedelay { get; set; }
        public string other { get; set; }
        public string isclosed { get; set; }
    }
}
