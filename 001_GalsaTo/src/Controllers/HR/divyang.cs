/*
 * Holds a row with an id, a name, an isactive flag and audit fields, all as strings that are
 * neither parsed nor checked here.
 */
namespace GalsaTo.Controllers.HR
{
    public class divyang
    {
        public string id { get; set; }
        public string name { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string deactivatedby { get; set; }
        public string deactivatedon { get; set; }
    }
}
