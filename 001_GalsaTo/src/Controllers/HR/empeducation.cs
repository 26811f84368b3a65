/*
 * Holds one education row for an empid: qualificationid, institute, passingyear, grades and
 * remarks, all as unchecked strings.
 */
namespace GalsaTo.Controllers.HR
{
    public class empeducation
    {
        public string id { get; set; }
        public string empid { get; set; }
        public string qualificationid { get; set; }
        public string institute { get; set; }
        public string passingyear { get; set; }
        public string grades { get; set; }
        public string remarks { get; set; }
    }
}
