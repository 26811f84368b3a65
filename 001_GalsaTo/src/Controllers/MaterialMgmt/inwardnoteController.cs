/*
 * Exposes inward note endpoints, each creating a new inwardnote object, forwarding its bound
 * parameters and returning Newtonsoft JSON of the result. The read actions return whole DataSets,
 * so their JSON is keyed by table name, while insertrejectdrcrno returns a DataTable, which
 * serializes as a plain array. saveinwardnote deserializes header and detail JSON into the nested
 * model classes. It then converts them to DataTables through CommonFunctions and passes both to
 * Insertupdateinwardnote.
 */
using GalsaTo.BusinessLayer.MaterialManagement;
using System.Collections.Generic;
using System.Data;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace GalsaTo.Controllers.MaterialMgmt
{

    /// <summary>
    /// The action template yields URLs such as api/MaterialManagement/inwardnote/getinwardnotelist;
    /// each action sets the JSON content type itself through Content.
    /// </summary>
    [Route("api/[controller]")]
    [Route("api/MaterialManagement/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class inwardnoteController : ControllerBase
    {

        [HttpGet]
        public ActionResult commonapiinwardnote(int coid, int boid, int fyid)
        {
            inwardnote obj = new inwardnote();
            DataSet ds = obj.commonapiinwardnote(coid, boid, fyid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }

        /// <summary>
        /// This action and the four read actions after it carry no verb attribute, so their routes
        /// accept any HTTP method.
        /// </summary>
        public ActionResult getinwardnotedata(int coid, int boid, int noteid)
        {
            inwardnote obj = new inwardnote();
            DataSet ds = obj.getinwardnotedata(coid, boid, noteid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }

        public ActionResult getdrcradvicedata(int coid, int boid, int adviceid)
        {
            inwardnote obj = new inwardnote();
            DataSet ds = obj.getdrcradvicedata(coid, boid, adviceid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }

        /// <summary>
        /// Optional strings default to null here, not empty strings as in IndentsController, so
        /// absent values reach getdrcradvicelist as null; suplid defaults to 0.
        /// </summary>
        public ActionResult getdrcradvicelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string searchtype = null, int suplid = 0, string fromdate = null, string todate = null, string type = null)
        {
            inwardnote obj = new inwardnote();
            DataSet ds = obj.getdrcradvicelist(PageNumber, PageSize, sort, sortorder, coid, boid, search, searchtype, suplid, fromdate, todate, type);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }

        public ActionResult getlastreqnno(int coid, int boid, int fyid)
        {
            inwardnote obj = new inwardnote();
            DataSet ds = obj.getlastreqnno(coid, boid, fyid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }

        public ActionResult getinwardnotelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string searchtype = null)
        {
            inwardnote obj = new inwardnote();
            DataSet ds = obj.getinwardnotelist(PageNumber, PageSize, sort, sortorder, coid, boid, search, searchtype);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }

        /// <summary>
        /// No fyid parameter exists, so the year travels only inside the header JSON; the body size
        /// cap is lifted for large detail arrays.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saveinwardnote(string entrytype, string userid, string inwardnoteheaderarray, string inwardnotedetailarray)

        {
            // A null string makes DeserializeObject throw before any business call, and JSON keys
            // match properties without regard to case.
            var inwardnoteheaderlist = JsonConvert.DeserializeObject<List<inwardnoteheadermodel>>(inwardnoteheaderarray);
            var inwardnotedetaillist = JsonConvert.DeserializeObject<List<inwardnotedetailmodel>>(inwardnotedetailarray);
            CommonFunctions objfun = new CommonFunctions();
            inwardnote objGF = new inwardnote();
            // These locals hold DataTables despite sharing names with the nested model classes,
            // and they hide those type names for the rest of the method.
            var inwardnoteheadermodel = objfun.ToDataTable(inwardnoteheaderlist);
            var inwardnotedetailmodel = objfun.ToDataTable(inwardnotedetaillist);
            var tdata = objGF.Insertupdateinwardnote(entrytype, userid, inwardnoteheadermodel, inwardnotedetailmodel);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(tdata);
            return Content(extdata, "application/json");
        }


        /// <summary>
        /// All five values are strings forwarded as received, and the returned DataTable reaches
        /// the client as a JSON array.
        /// </summary>
        [HttpPost]
        public ActionResult insertrejectdrcrno(string userid, string type, string adviceno, string drcrno, string isrejected)
        {
            inwardnote obj = new inwardnote();
            DataTable dt = obj.insertrejectdrcrno(userid, type, adviceno, drcrno, isrejected);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(dt);
            return Content(extdata, "application/json");
        }

        /// <summary>
        /// Nested inside the controller, so code elsewhere names it
        /// inwardnoteController.inwardnoteheadermodel; every field is a string.
        /// </summary>
        public class inwardnoteheadermodel
        {
            public string noteid { get; set; }
            public string noteno { get; set; }
            public string notedate { get; set; }
            public string notetype { get; set; }
            public string billno { get; set; }
            public string billdate { get; set; }
            public string partyacid { get; set; }
            public string purchaseacid { get; set; }
            public string inwardid { get; set; }
            public string drcrvoucherno { get; set; }
            public string amount { get; set; }
            public string boid { get; set; }
            public string coid { get; set; }
            public string remarks { get; set; }
            public string createdby { get; set; }
            public string createdon { get; set; }
            public string modifiedby { get; set; }
            public string modifiedon { get; set; }
            public string fyid { get; set; }
        }


        /// <summary>
        /// Amount and the three tax amounts arrive as separate strings, and nothing here adds them
        /// or checks them against rate and quantity.
        /// </summary>
        public class inwardnotedetailmodel
        {
            public string id { get; set; }
            public string noteid { get; set; }
            public string itemid { get; set; }
            public string adviceid { get; set; }
            public string rate { get; set; }
            public string quantity { get; set; }
            public string amount { get; set; }
            public string igstamount { get; set; }
            public string cgstamount { get; set; }
            public string sgstamount { get; set; }
            public string reference { get; set; }
        }
    }
}
