/*
 * Holds one referral contact for an empid: name, organization, contactno and ref_email, stored as
 * unchecked strings.
 */
namespace GalsaTo.Controllers.HR
{
    public class empreferral
    {
        public string id { get; set; }
        public string empid { get; set; }
        public string name { get; set; }
        public string organization { get; set; }
        public string contactno { get; set; }
        public string ref_email { get; set; }
    }
}
