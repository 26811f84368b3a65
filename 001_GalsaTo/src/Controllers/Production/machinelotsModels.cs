/*
 * Holds one machinelots record as string properties: a lot prefix, a starting lot number,
 * standard, minimum and maximum lot sizes, model ids and audit stamps.
 */
namespace GalsaTo.Controllers.Production
{
    public class machinelots
    {
        public string coid { get; set; }
        public string boid { get; set; }
        public string id { get; set; }
        public string itemid { get; set; }
        public string lotprefix { get; set; }
        /// <summary>
        /// The three sizes are text, so no ordering between minimum, standard and maximum is
        /// enforced here. modelids is a single string, not a list.
        /// </summary>
        public string stdlotsize { get; set; }
        public string minlotsize { get; set; }
        public string maxlotsize { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string isactive { get; set; }
        public string startlotno { get; set; }
        public string modelids { get; set; }

    }
}
