/*
 * Serves a supplier-wise pending orders report as JSON by passing the ids to the purchasereports
 * class and serializing its DataSet whole, one JSON property per table.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer.Production;
using System.Data;
using Microsoft.AspNetCore.Cors;

namespace GalsaTo.Controllers.Production
{
    [Route("api/Production/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    [Produces("application/json")]
    public class purchasereportsController : Controller
    {
        /// <summary>
        /// Routed at api/Production/purchasereports/supplierwisependingdorders. Any id missing from
        /// the query binds as 0 instead of rejecting the request.
        /// </summary>
        [HttpGet]
        public ActionResult supplierwisependingdorders(int coid, int boid, int suplid)
        {
            purchasereports m = new purchasereports();
            DataSet ds = m.supplierwisependingdorders(coid, boid, suplid);
            string json = "";
            json = JsonConvert.SerializeObject(ds);

            return Content(json, "application/json");
        }
        
    }
}
