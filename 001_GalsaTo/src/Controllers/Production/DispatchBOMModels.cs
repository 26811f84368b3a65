/*
 * Holds one dispatchteam_bom row as a flat set of string properties with no behaviour of its own,
 * so every id, quantity and date travels as text.
 */
namespace GalsaTo.Controllers.Production
{
    public class dispatchteam_bom
    {
        public string id { get; set; }
        public string machineid { get; set; }
        public string modelid { get; set; }
        public string partdescription { get; set; }
        public string drawingno { get; set; }
        public string deptid { get; set; }
        public string partno { get; set; }
        public string stdnonstdid { get; set; }
        public string uomid { get; set; }
        /// <summary>
        /// Quantity is text rather than a number, so a value such as "2.50" is kept exactly as
        /// sent, and parsing or range checks happen wherever the row is read.
        /// </summary>
        public string qty { get; set; }
        public string consignmentno { get; set; }
        public string vehicaltypeid { get; set; }
        public string revisionno { get; set; }
        public string revisiondate { get; set; }
        public string revisionremarks { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string isactive { get; set; }
        public string proddispatchid { get; set; }
    }
}
