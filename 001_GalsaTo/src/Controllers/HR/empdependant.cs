/*
 * Holds one dependant row for an empid, with its name, dob, gender, address, contact, guardian,
 * blood group and relationid. All values are strings, so dependentpercent is not checked as a
 * number or a range here.
 */
namespace GalsaTo.Controllers.HR
{
    public class empdependant
    {
        public string id { get; set; }
        public string empid { get; set; }
        public string dependenttype { get; set; }
        public string name { get; set; }
        public string dependant_dob { get; set; }
        public string genderid { get; set; }
        public string dependentpercent { get; set; }
        public string dependant_addr { get; set; }
        public string dependant_contact { get; set; }
        public string guardian_name { get; set; }
        public string dependant_bloodgroup { get; set; }
        public string relationid { get; set; }
    }
}
