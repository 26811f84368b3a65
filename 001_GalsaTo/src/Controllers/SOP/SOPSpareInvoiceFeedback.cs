/*
 * One string-only model for a spare feedback row keyed by swoid and itemid. Its three dates are
 * text, so ordering them needs parsing first: as strings, "10/1" sorts before "9/1".
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaTo.Controllers.SOP {
    public class sparefeedbackmodel
    {
        public string id { get; set; }
        public string swoid { get; set; }
        public string customer { get; set; }
        public string blankno { get; set; }
        public string itemid { get; set; }
        public string itemname { get; set; }
        public string itemcode { get; set; }
        public string productionoutput { get; set; }
        public string remarks { get; set; }
        public string deliverydate { get; set; }
        public string nextfeedbackdate { get; set; }
        public string closeddate { get; set; }
    }
}
