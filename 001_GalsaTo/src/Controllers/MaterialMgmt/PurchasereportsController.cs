using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Net.Http;
using System.Web;

namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// [Produces] does not change the output here. The action returns a ContentResult that already
    /// carries its own content type.
    /// </summary>
    [Produces("application/json")]
    [Route("api/MaterialManagement/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class PurchasereportsController : Controller
    {

        [HttpGet]

        public ActionResult purchaseregister(int coid,   int boid, int fyid)
        {
           
            GalsaTo.BusinessLayer.MaterialManagement.Purchasereports n = new BusinessLayer.MaterialManagement.Purchasereports();

            var ds = n.purchaseregister(coid,   boid, fyid);
            string strJSON = string.Empty;

            // The string is returned as raw Content, so the client gets Newtonsoft's layout of the
            // result, not the MVC output formatter's.
            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);  //This Serializes the DataTable along with the columns
            return Content(strJSON, "application/json");

        }       
    }
}
