/*
 * Defines two string-only data shapes for nesting records. One is a header with plan, machine, pcn
 * and lot fields plus created and modified stamps. The other is a detail row of sheet dimensions,
 * weights, efficiency and remarks. Both carry a nestingid property alongside their own id, and
 * nothing in these classes links one to the other.
 */
namespace GalsaTo.Controllers.Production
{
    public class nestingheadermodel
    {
        public string id { get; set; }
        public string nestingid { get; set; }
        public string nestingno { get; set; }
        public string planno { get; set; }
        public string machine { get; set; }
        public string pcnno { get; set; }
        public string lotno { get; set; }
        public string lotsize { get; set; }
        public string closedon { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }
    public class nestingdetailmodel
    {
        public string id { get; set; }
        public string nestingid { get; set; }
        public string preparedby { get; set; }
        public string actulcuttingdate { get; set; }
        /// <summary>
        /// Length, width, thickness, quantity and weights are all text, so any arithmetic on them,
        /// such as working out scrap or efficiency, needs parsing first. An unset value stays null.
        /// </summary>
        public string length { get; set; }
        public string width { get; set; }
        public string thikness { get; set; }
        public string qtyrecd { get; set; }
        public string materialdensityid { get; set; }
        public string totalwt { get; set; }
        public string scrapwt { get; set; }
        public string efficiencey { get; set; }
        public string remarks { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }
}
