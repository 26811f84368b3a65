/*
 * Exposes plans over HTTP. Read actions forward company, branch, paging or plan values to a new
 * plan business object and return its result as Newtonsoft JSON text. saveplan deserializes header
 * and detail arrays into the namespace-level models, converts each to a DataTable and passes both
 * to InsertUpdateplan in one call. Nothing is kept between requests, since every action builds its
 * own plan instance.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using static GalsaTo.Controllers.MaterialMgmt.planController;
using GalsaTo.BusinessLayer.MaterialManagement;
using Microsoft.AspNetCore.Authorization;

namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// With only the [action] template declared, endpoints are addressed by method name. Produces
    /// has no effect on the Content results returned here.
    /// </summary>
    [Produces("application/json")]
    [Route("api/MaterialManagement/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class planController : Controller
    {
       
        [HttpGet]
        public ActionResult getitemlistplan(int coid, int boid)
        {
            plan n = new plan();
            System.Data.DataSet StrErr = n.getitemlistplan(coid, boid);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StrErr);
            return this.Content(StrGt, "application/json");
        }
              
        /// <summary>
        /// This action and the ones after it carry no verb attribute, so routing accepts them under
        /// any HTTP method.
        /// </summary>
        public ActionResult getplanlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search)
        {
            plan n = new plan();
            System.Data.DataSet StrErr = n.getplanlist(PageNumber, PageSize, sort, sortorder, coid, boid,search);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StrErr);
            return this.Content(StrGt, "application/json");
        }

        public ActionResult getplandata(int coid, int boid, int planid)
        {
            plan n = new plan();
            System.Data.DataSet StrErr = n.getplandata(coid, boid, planid);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StrErr);
            return this.Content(StrGt, "application/json");
        }

        /// <summary>
        /// planid defaults to an empty string, level to 1 and oaid to 0. A call giving only coid,
        /// boid and userid therefore sends "", 1 and 0 for the rest, and all six values reach
        /// getGrossRequirement unchanged.
        /// </summary>
        public ActionResult getGrossRequirement(int coid, int boid, int userid,string planid= "", int level=1,int oaid=0)
        {
            plan n = new plan();
            System.Data.DataSet StrErr = n.getGrossRequirement(coid, boid, userid, planid, level, oaid);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StrErr);
            return this.Content(StrGt, "application/json");
        }


        /// <summary>
        /// Unlike the other reads, this returns a single DataTable, so the JSON body is a bare
        /// array of row objects rather than an object keyed by table name.
        /// </summary>
        public ActionResult getbomversion(int coid, int boid, int productid, string type)
        {
            plan n = new plan();
            System.Data.DataTable StrErr = n.getbomversion(coid, boid, productid, type);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StrErr);
            return this.Content(StrGt, "application/json");
        }

        /// <summary>
        /// Lifting the request size limit lets long header and detail strings through in one post.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saveplan(string entrytype, string userid, string planheaderarray, string plandetailarray)
        {
            // Each string must be a JSON array, or deserialization throws before any DataTable is
            // built.
            List<planheadermodel> objHeader = JsonConvert.DeserializeObject<List<planheadermodel>>(planheaderarray);
            List<plandetailmodel> objDetail = JsonConvert.DeserializeObject<List<plandetailmodel>>(plandetailarray);
            CommonFunctions o = new CommonFunctions();
            plan n1 = new plan();
            DataTable HeaderTable = new DataTable();
            DataTable DetailTable = new DataTable();
            HeaderTable = o.ToDataTable(objHeader);
            DetailTable = o.ToDataTable(objDetail);
            // The returned DataTable is serialized as an array of row objects and becomes the
            // response.
            DataTable StrRetMsg = n1.InsertUpdateplan(entrytype, userid, HeaderTable, DetailTable);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StrRetMsg);
            return this.Content(StrGt, "application/json");
        }
    }

    /// <summary>
    /// Plan header holding lot numbering, lot size limits, release date and status, all strings.
    /// Its audit fields are named updatedby and updatedon rather than modifiedby and modifiedon.
    /// </summary>
    public class planheadermodel
    {    
       

        public string planid { get; set; }
        public string plandate { get; set; }
        public string planno { get; set; }
        public string startlotno { get; set; }
        public string lotid { get; set; }
        public string stdlotsize { get; set; }
        public string minlotsize { get; set; }
        public string maxlotsize { get; set; }
        public string lotsize { get; set; }
        public string planreldt { get; set; }
        public string status { get; set; }
        public string remarks { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }       
        public string createdby { get; set; }
        public string createdon { get; set; }      
        public string updatedby { get; set; }
        public string updatedon { get; set; }
    }

    /// <summary>
    /// Plan line per item. customerid, cwono and wodtlid hold references as the client sent them,
    /// and createdon is carried on each line as well as on the header.
    /// </summary>
    public class plandetailmodel
    {
        public string id { get; set; }
        public string planid { get; set; }
        public string itemid { get; set; }
        public string customerid { get; set; }
        public string cwono { get; set; }
        public string createdon { get; set; }
        public string qty { get; set; }
        public string wodtlid { get; set; }



    }
}
