/*
 * Holds one forecast transfer row; SOPReportsController.transferforecast deserializes a JSON array
 * of these and turns it into a table.
 */
namespace GalsaTo.Controllers.SOP
{
    public class transferforecastModel
    {
        public string swodetailid { get; set; }
        public string prdntargetitemdate { get; set; }
        public string remarks { get; set; }
        public string issuspect { get; set; }
        public string suspectremarks { get; set; }
    }
}
