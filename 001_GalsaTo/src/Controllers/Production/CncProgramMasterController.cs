/*
 * Serves CNC program, drawing master, material composition and category-wise item lookups under
 * api/Production/CncProgramMaster/{action}. Every action builds a fresh cncprogrammaster business
 * object and forwards its bound parameters to it. It then writes the returned DataSet or DataTable
 * back as a Json.NET string. The three save actions take a JSON array in a string parameter,
 * deserialize it into machineamcscedulemodel, materialcompositionmodel or drawingmastermodel
 * lists, and convert the list to a DataTable through the controller's CommonFunctions field before
 * the call. Those model classes follow the controller and type every property as string.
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
    [Route("api/Production/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    [Produces("application/json")]
    public class CncProgramMasterController : Controller
    {
        /// <summary>
        /// Shared by the three save actions. ASP.NET Core creates a controller per request by
        /// default, so this instance lives only for one request.
        /// </summary>
        CommonFunctions lsttodt = new CommonFunctions();


        /// <summary>
        /// This endpoint forwards to getcncprogrammelist, whose name is spelled differently.
        /// Omitted paging values give page 1 of 20 rows ordered by id descending, and filtertype is
        /// passed on as null unless supplied.
        /// </summary>
        [HttpGet]
        public ActionResult getcncprogramlist(int coid, int boid, int fyid, int userid, int PageNumber = 1, int PageSize = 20, string sort = "id", string sortorder = "desc", string search = null, string searchtype = null, string filtertype = null)
        {


            cncprogrammaster m = new cncprogrammaster();

            // The argument order here must match the business method's parameter order, since
            // every value is passed by position.
            DataSet ds = m.getcncprogrammelist(coid, boid, fyid, userid, PageNumber, PageSize, sort, sortorder, search, searchtype,filtertype);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// This action has no verb attribute and takes no fyid, userid or search values. Only
        /// company, branch, record id, paging and sorting reach the business layer.
        /// </summary>
        public ActionResult getmaterialcompositionlist(int coid, int boid, int id ,int PageNumber = 1, int PageSize = 20, string sort = "id", string sortorder = "desc")
        {


            cncprogrammaster m = new cncprogrammaster();

            DataSet ds = m.getmaterialcompositionlist(coid, boid,id,PageNumber, PageSize, sort, sortorder );

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// Passes fyid along with the record id to getcncmasterdata, so the same id can come back
        /// differently per financial year.
        /// </summary>
        [HttpGet]
        public ActionResult getcncprogramdata(int coid, int boid, int fyid, int id)
        {
            cncprogrammaster m = new cncprogrammaster();

            DataSet ds = m.getcncmasterdata( coid,  boid, fyid, id);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// This is the material composition detail lookup. It is keyed only by company, branch and
        /// id.
        /// </summary>
        public ActionResult getmaterialcompositiondata(int coid, int boid, int id)
        {
            cncprogrammaster m = new cncprogrammaster();

            DataSet ds = m.getmaterialcompositiondata(coid, boid, id);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// Takes no record id. It forwards only company, branch and user to GetCncProdMaster, so
        /// the reply covers lookup data rather than one program.
        /// </summary>
        [HttpGet]
        public ActionResult GetCommonapiforCncProgramMaster(int coid, int boid,int userid)
        {
            cncprogrammaster m = new cncprogrammaster();

            DataSet ds = m.GetCncProdMaster( coid,  boid,  userid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// This is the lookup call for the material composition screen. It answers any HTTP verb
        /// and depends only on company and branch.
        /// </summary>
        public ActionResult GetCommonapiformaterialcomposition(int coid, int boid)
        {
            cncprogrammaster m = new cncprogrammaster();

            DataSet ds = m.Getmaterialcomposition(coid, boid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Entrytype and UserId are forwarded unchanged as strings. cncprogramarray must be a JSON
        /// array of objects in the machineamcscedulemodel shape.
        /// </summary>
        [HttpPost]
        public ActionResult saveCncProgramMaster(string Entrytype, string UserId, string cncprogramarray)
        {
            cncprogrammaster m = new cncprogrammaster();

            // Json.NET's default settings ignore JSON fields that do not match a property and
            // leave absent properties null. A partial object therefore still yields a row, with
            // nulls in the missing fields.
            List<machineamcscedulemodel> cashpaymentdetailarray = JsonConvert.DeserializeObject<List<machineamcscedulemodel>>(cncprogramarray);

            DataTable lstcashpaymentdetailarray = lsttodt.ToDataTable(cashpaymentdetailarray);

            // The business call receives the whole array as one DataTable, so every row is sent in
            // a single call.
            DataTable ds = m.saveCncProgramMaster( Entrytype, UserId, lstcashpaymentdetailarray);
           
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// No UserId is passed here. createdby and modifiedby travel inside each
        /// materialcompositionmodel row instead.
        /// </summary>
        public ActionResult savematerialcomposition(string Entrytype, string materialcompositionarray)
        {
            cncprogrammaster m = new cncprogrammaster();

            List<materialcompositionmodel> lstmaterialcompositionarray = JsonConvert.DeserializeObject<List<materialcompositionmodel>>(materialcompositionarray);

            DataTable lstmaterialcomposition = lsttodt.ToDataTable(lstmaterialcompositionarray);

            DataTable ds = m.savematerialcomposition(Entrytype, lstmaterialcomposition);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }


        /// <summary>
        /// This is the lookup call for the drawing master screen. It is keyed by company, branch
        /// and user.
        /// </summary>
        [HttpGet]
        public ActionResult GetCommonapiforDrawingMaster(int coid, int boid, int userid)
        {
            cncprogrammaster m = new cncprogrammaster();

            DataSet ds = m.GetDrawingMastercommondata(coid, boid, userid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// machinemasterarray is read as a list of drawingmastermodel, and the result goes to
        /// saveDrawingMaster together with Entrytype and UserId.
        /// </summary>
        [HttpPost]
        public ActionResult saveDrawingMaster(string Entrytype, string UserId, string machinemasterarray)
        {

            cncprogrammaster m = new cncprogrammaster();

            List<drawingmastermodel> machinemasterarraylist = JsonConvert.DeserializeObject<List<drawingmastermodel>>(machinemasterarray);

            DataTable lstmachinemasterarray = lsttodt.ToDataTable(machinemasterarraylist);

            DataTable ds = m.saveDrawingMaster(Entrytype, UserId, lstmachinemasterarray);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// This has the same paging and sorting defaults as getcncprogramlist. It also has an
        /// optional filtertype, and it returns drawing master rows.
        /// </summary>
        [HttpGet]
        public ActionResult getdrawingmasterlist(int coid, int boid, int fyid, int userid, int PageNumber = 1, int PageSize = 20, string sort = "id", string sortorder = "desc", string search = null, string searchtype = null, string filtertype = null)
        {


            cncprogrammaster m = new cncprogrammaster();

            DataSet ds = m.getdrawingmasterlist(coid, boid, fyid, userid, PageNumber, PageSize, sort, sortorder, search, searchtype, filtertype);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// The fourth parameter is named batchid and goes in the id position of
        /// getdrawingmasterdata.
        /// </summary>
        [HttpGet]
        public ActionResult getdrawingmasterdata(int coid, int boid, int userid, int batchid)
        {
            cncprogrammaster m = new cncprogrammaster();

            DataSet ds = m.getdrawingmasterdata(coid, boid, userid, batchid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// PageNumber and PageSize are long and have no defaults, so a request without them binds 0
        /// for each. The optional filters default to empty strings or 0 rather than null. For
        /// example, a call giving only storeid=5 forwards categoryid 0, typeids "" and itemid 0.
        /// </summary>
        [HttpGet]
        public ActionResult Getitemlistcategorywise(long PageNumber, long PageSize, string sort, string sortorder, int coid, int boid,int fyid, int userid, string accesstoken = "", string search = "", string searchtype = "", int storeid = 0, int categoryid = 0, string typeids = "", int itemid = 0)
        {
            cncprogrammaster m = new cncprogrammaster();

            DataSet ds = m.getitemlistcategorywise(PageNumber, PageSize, sort, sortorder, coid, boid,  fyid,  userid,  accesstoken,  search,  searchtype,  storeid,  categoryid,  typeids,  itemid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
    }
    /// <summary>
    /// This is the row shape deserialized from saveCncProgramMaster's cncprogramarray. Its fields
    /// cover the drawing, revision, hole and row counts, program numbers and issue and receipt
    /// details. Each field stays a string, so numeric-looking values are not checked when the JSON
    /// is read.
    /// </summary>
    public class machineamcscedulemodel
    {
        public string id { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string holesizeid { get; set; }
        public string catgid { get; set; }
        public string drawingno { get; set; }
        public string revno { get; set; }
        public string size { get; set; }
        public string padwidt { get; set; }
        public string noofholes { get; set; }
        public string noofrows { get; set; }
        public string programno { get; set; }
        public string progrevno { get; set; }
        public string colourcodeid { get; set; }
        public string fileno { get; set; }
        public string lastissueto { get; set; }
        public string recbfrm { get; set; }
        public string createdon { get; set; }
        public string createdby { get; set; }
        public string modifiedon { get; set; }
        public string modifiedby { get; set; }
        public string issuedon { get; set; }
        public string receivedon { get; set; }
        public string remarks { get; set; }
        public string srno { get; set; }

    }

    /// <summary>
    /// This is the row shape for saveDrawingMaster. It includes coid, boid and userid in every row
    /// besides the UserId the action receives separately.
    /// </summary>
    public class drawingmastermodel
    {
        public string id { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string userid { get; set; }
        public string srno { get; set; }
        public string drawingno { get; set; }
        public string deptid { get; set; }
        public string catgid { get; set; }
        public string itemid { get; set; }
        public string drawdob { get; set; }
        public string revno { get; set; }
        public string revdate { get; set; }
        public string noofpages { get; set; }
        public string createdon { get; set; }
        public string createdby { get; set; }
        public string modifiedon { get; set; }
        public string modifiedby { get; set; }
        public string drgdescription { get; set; }



    }

    /// <summary>
    /// This is the row shape for savematerialcomposition. The sample, test and supplier details and
    /// the element readings from carbon through nickel are all held as strings.
    /// </summary>
    public class materialcompositionmodel
    {
        public string id { get; set; }
        public string materialgradeid { get; set; }
        public string sampleno { get; set; }
        public string sampledate { get; set; }
        public string jobtype { get; set; }
        public string customername { get; set; }
        public string make { get; set; }
        public string samplemake { get; set; }
        public string receiptdate { get; set; }
        public string sentby { get; set; }
        public string testingtype { get; set; }
        public string spectrolab { get; set; }
        public string hardnesstest { get; set; }
        public string carbon { get; set; }
        public string silicon { get; set; }
        public string manganese { get; set; }
        public string sulphur { get; set; }
        public string phosphorus { get; set; }
        public string chromium { get; set; }
        public string mo { get; set; }
        public string nickel { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string suplreportgrade { get; set; }
    }
}
