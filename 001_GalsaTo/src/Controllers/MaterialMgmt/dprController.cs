/*
 * Serves dpr records as JSON under api/MaterialManagement/dpr/{method name}. Each action builds a
 * business-layer dpr object, calls its same-named method and serializes the result with
 * Newtonsoft.Json. savedpr deserializes header and detail JSON strings into dprheadermodel and
 * dprdetailmodel lists, converts them to DataTables through CommonFunctions and hands both to
 * InsertUpdatedpr. dprconfirm instead posts only userid and three keys as plain strings.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using GalsaTo.BusinessLayer.MaterialManagement;
using System.Collections.Generic;
using System.Data;

namespace GalsaTo.Controllers.MaterialMgmt
{
    [Produces("application/json")]
    [Route("api/MaterialManagement/[controller]/[action]")]
    [Microsoft.AspNetCore.Cors.EnableCors("AllowAnyOrigin")]
    public class dprController : Controller
    {
        /// <summary>
        /// Only this action and getitemlistfromdpr are limited to GET, and only savedpr and
        /// dprconfirm to POST; the rest accept any method.
        /// </summary>
        [HttpGet]
        public ActionResult getdepartment(int coid, int boid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.dpr m = new BusinessLayer.MaterialManagement.dpr();
            DataSet ds = m.getdepartment(coid, boid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }
        public ActionResult commonapidpr(int coid, int boid, int fyid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.dpr m = new BusinessLayer.MaterialManagement.dpr();
            DataSet ds = m.commonapidpr(coid, boid, fyid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// PageNumber and PageSize are long here, unlike the int paging of getdprlist. Omitted
        /// filters arrive as empty strings and zeros and are passed on as those values.
        /// </summary>
        [HttpGet]
        public ActionResult getitemlistfromdpr(long PageNumber, long PageSize, string sort, string sortorder, int coid, int boid, int fyid, string search = "", string searchtype = "", int categoryid = 0, int itemid = 0)
        {
            GalsaTo.BusinessLayer.MaterialManagement.dpr m = new BusinessLayer.MaterialManagement.dpr();
            DataSet ds = m.getitemlistfromdpr(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, search, searchtype, categoryid, itemid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }
        /// <summary>
        /// The business layer returns a DataTable here, so the JSON is a bare array of row objects
        /// rather than the object of named tables the DataSet actions produce.
        /// </summary>
        public ActionResult getmaxdprno(int coid, int boid, int fyid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.dpr m = new BusinessLayer.MaterialManagement.dpr();
            DataTable dt = m.getmaxdprno(coid, boid, fyid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }
        /// <summary>
        /// fromstore and tostore default to 0 when omitted; isconfirmed has no default, so a
        /// missing value binds as 0 too, since nothing here marks it required.
        /// </summary>
        public ActionResult getdprlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search,int isconfirmed,int fromstore=0,int tostore = 0)
        {
            GalsaTo.BusinessLayer.MaterialManagement.dpr m = new BusinessLayer.MaterialManagement.dpr();
            DataSet ds = m.getdprlist(PageNumber, PageSize, sort, sortorder, coid, boid, search, isconfirmed, fromstore, tostore);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }
        public ActionResult getdprdata(int coid, int boid, int dprid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.dpr m = new BusinessLayer.MaterialManagement.dpr();
            DataSet ds = m.getdprdata(coid, boid, dprid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }
        
        /// <summary>
        /// itemid is a string defaulting to null, unlike the int itemid of other actions, and
        /// fromdate and todate pass through as unparsed strings.
        /// </summary>
        public ActionResult getdprreportdata(int coid, int boid, int fyid, string fromdate, string todate, string itemid = null,int categoryid=0,int fromstoreid=0,int tostoreid=0)
        {
            GalsaTo.BusinessLayer.MaterialManagement.dpr m = new BusinessLayer.MaterialManagement.dpr();
            DataSet ds = m.getdprreportdata(coid, boid, fyid, fromdate, todate, itemid, categoryid, fromstoreid, tostoreid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }
        /// <summary>
        /// Follows the same steps as savebom: JSON strings become model lists, then DataTables,
        /// then one InsertUpdatedpr call whose DataTable is the response. A null or malformed
        /// string throws during deserialization, and DisableRequestSizeLimit removes the body size
        /// cap.
        /// </summary>
        [HttpPost, DisableRequestSizeLimit]
        public ActionResult savedpr(string entrytype, string userid, string dprheaderarray, string dprdetailarray)
        {
            var dprheaderdata = Newtonsoft.Json.JsonConvert.DeserializeObject<List<dprheadermodel>>(dprheaderarray);
            var dprdetaildata = Newtonsoft.Json.JsonConvert.DeserializeObject<List<dprdetailmodel>>(dprdetailarray);
            CommonFunctions cmf = new CommonFunctions();
            GalsaTo.BusinessLayer.MaterialManagement.dpr m = new BusinessLayer.MaterialManagement.dpr();
            System.Data.DataTable dprheaderdetails = cmf.ToDataTable(dprheaderdata);
            System.Data.DataTable dprdetaildetails = cmf.ToDataTable(dprdetaildata);
            System.Data.DataTable dt = m.InsertUpdatedpr(entrytype, userid, dprheaderdetails, dprdetaildetails);
            string JSONString = string.Empty;
            JSONString = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// All four values are strings passed unchanged; no JSON is read, and the returned
        /// DataTable is serialized as a row array.
        /// </summary>
        [HttpPost]
        public ActionResult dprconfirm(string userid, string coid, string boid, string dprid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.dpr r = new GalsaTo.BusinessLayer.MaterialManagement.dpr();
            System.Data.DataTable dt = r.dprconfirm(userid,coid,boid,dprid);
            string JSONString = string.Empty;
            JSONString = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            return Content(JSONString, "application/json");
        }
    }

    /// <summary>
    /// One header entry in dprheaderarray; every field, dates and fyid included, is a string.
    /// </summary>
    public class dprheadermodel
    {


        public string dprid { get; set; }


        public string dprdate { get; set; }


        public string dprnumber { get; set; }


        public string departmentid { get; set; }


        public string remarks { get; set; }


        public string coid { get; set; }


        public string boid { get; set; }


        public string confirmedby { get; set; }


        public string confirmedon { get; set; }


        public string createdby { get; set; }


        public string createdon { get; set; }


        public string modifiedby { get; set; }


        public string modifiedon { get; set; }


        public string manualslipno { get; set; }
        public string fyid { get; set; }

        public string storeid { get; set; }
    }


    /// <summary>
    /// One detail line in dprdetailarray; quantities, dates, bomid and qcrequired are all carried
    /// as strings.
    /// </summary>
    public class dprdetailmodel
    {


        public string id { get; set; }


        public string dprid { get; set; }


        public string itemid { get; set; }


        public string quantity { get; set; }


        public string rejectedquantity { get; set; }


        public string rejectionreason { get; set; }


        public string batchno { get; set; }


        public string mfgdate { get; set; }


        public string expirydate { get; set; }

        public string coid { get; set; }


        public string boid { get; set; }


        public string approvedby { get; set; }


        public string approvedon { get; set; }

        public string brandid { get; set; }

        public string bomid { get; set; }
        public string arnumber { get; set; }
        public string qcrequired { get; set; }

        public string sampleqty { get; set; }
        public string remarks { get; set; }

    }
}
