/*
 * Holds health data for an empid, such as blood group, rhfactor, height, weight, eyesight,
 * emergency contacts, checkup dates, allergies and insurance validity, plus audit fields.
 * Measurements and dates are strings, so units and formats are not enforced.
 */
namespace GalsaTo.Controllers.HR
{
    public class emphealthcard
    {
        public string id { get; set; }
        public string empid { get; set; }
        public string bloodgroup { get; set; }
        public string rhfactor { get; set; }
        public string heightcm { get; set; }
        public string weightkg { get; set; }
        public string eyesight { get; set; }
        public string soscontactname { get; set; }
        public string sosdoctorname { get; set; }
        public string sosdoctorno { get; set; }
        public string powerusingglasses { get; set; }
        public string lastcheckup { get; set; }
        public string nextcheckup { get; set; }
        public string allergies { get; set; }
        public string healthinscoid { get; set; }
        public string healthinsvalidupto { get; set; }
        /// <summary>
        /// isactive and the created, modified and deactivated pairs follow the same audit layout as
        /// the other row types.
        /// </summary>
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string deactivatedby { get; set; }
        public string deactivatedon { get; set; }
    }
}
