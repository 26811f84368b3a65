/*
 * Exposes batch operations under api/Production/Batch/{action}. Each action creates a new
 * business-layer batch object and calls its method of the same name. It returns the resulting
 * DataSet or DataTable as a JSON string written by Json.NET. generateRequisition and releaseBatch
 * first take a JSON array from a string parameter, deserialize it into requestitem or
 * releasebatchmodel lists, and turn the list into a DataTable with CommonFunctions.ToDataTable
 * before the business call. Nothing is kept between requests.
 */
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Cors;
using GalsaTo.BusinessLayer.Production;
using Newtonsoft.Json;
using Microsoft.Extensions.Configuration;
using System.Net.Http;


namespace GalsaTo.Controllers.Production
{
    /// <summary>
    /// The [action] token makes each public method name part of its own URL, so renaming a method
    /// changes the route clients call.
    /// </summary>
    [Route("api/Production/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    [Produces("application/json")]
    public class BatchController : Controller
    {

        /// <summary>
        /// When the query leaves out the optional values, the call gets page 1 of 20 rows sorted by
        /// batchid descending, with search and searchtype passed as null.
        /// </summary>
        [HttpGet]
        public ActionResult getbatchlist(int coid, int boid, int fyid, int userid, int PageNumber = 1, int PageSize = 20, string sort = "batchid", string sortorder = "desc", string search = null, string searchtype = null)
        {
           

            batch m = new batch();

            DataSet ds = m.getbatchlist(coid, boid, fyid, userid, PageNumber, PageSize, sort, sortorder, search, searchtype);

            string json = string.Empty;
            // Json.NET writes a DataSet as one object keyed by table name, each holding an array
            // of row objects. Returning it through Content keeps the already-built string from
            // being serialized a second time.
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// With no HTTP verb attribute, this action answers any method on its route.
        /// </summary>
        public ActionResult getbatchdata(int userid, int batchid)
        {
            batch m = new batch();

            DataSet ds = m.getbatchdata(userid, batchid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Unlike getbatchdata, batchid is bound as a long here.
        /// </summary>
        public ActionResult getBatchNetRequirement(int coid , int boid , int fyid, long batchid)
        {
            batch m = new batch();

            DataSet ds = m.getBatchNetRequirement(coid, boid, fyid, batchid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }


        public ActionResult generateRequisition(int coid, int boid, int fyid, int userid, string calledfrom, long refid,string itemarray)
        {
            // Malformed JSON in itemarray throws here, before any business call, and the exception
            // leaves the action uncaught.
            List<requestitem> lst = JsonConvert.DeserializeObject<List<requestitem>>(itemarray);
            CommonFunctions lsttodt = new CommonFunctions();
            batch m = new batch();
            DataTable dt = lsttodt.ToDataTable(lst);
            DataTable ds = m.generateRequisition(coid, boid,  fyid, userid,  calledfrom,  refid, dt);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        [HttpPost]
        [DisableRequestSizeLimit]//to remove denial
        public ActionResult releaseBatch(string releasebatcharray, string userid)
        {
            List<releasebatchmodel> releasebatchlist = JsonConvert.DeserializeObject<List<releasebatchmodel>>(releasebatcharray);
            CommonFunctions lsttodt = new CommonFunctions();
            batch m = new batch();
            DataTable dt = lsttodt.ToDataTable(releasebatchlist);
            DataTable ds = m.releaseBatch( dt, userid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
    }

    /// <summary>
    /// One row of the releaseBatch array. The quantity and release date are kept as the strings the
    /// client sent.
    /// </summary>
    public class releasebatchmodel
    {
        public int id { get; set; }
        public int batchid { get; set; }
        public string qtytobereleased { get; set; }
        public string releasedate { get; set; }
        public int userid { get; set; }
    }

    /// <summary>
    /// One row of the generateRequisition array. netReqd and quantity are decimals, so JSON numbers
    /// with fractions bind without loss.
    /// </summary>
    public class requestitem
    {
        public int itemid { get; set; }
        public int itemtypeid { get; set; }
        public decimal netReqd { get; set; }
        public decimal quantity { get; set; }
        public int level { get; set; }
    }
}
