/*
 * Holds one training row for an empid: organisation, current_org, in_the_year, trainingperiod,
 * topic and status, all kept as strings with no checks.
 */
namespace GalsaTo.Controllers.HR
{
    public class trainingrecords
    {
        public string id { get; set; }
        public string empid { get; set; }
        public string organisation { get; set; }
        public string current_org { get; set; }
        public string in_the_year { get; set; }
        public string trainingperiod { get; set; }
        public string topic { get; set; }
        public string status { get; set; }
    }
}
