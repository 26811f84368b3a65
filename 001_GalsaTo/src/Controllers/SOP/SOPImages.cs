/*
 * One string-only model for an image row keyed by woid, itemid and srno. isactive is held as text
 * rather than a bool.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaTo.Controllers.SOP {
    public class SOPimageModel
    {
        public string id { get; set; }
        public string woid { get; set; }
        public string itemid { get; set; }
        public string srno { get; set; }
        public string imageinfo { get; set; }
        public string isactive { get; set; }
    }
}
