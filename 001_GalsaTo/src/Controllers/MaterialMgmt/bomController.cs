/*
 * Exposes bom read, copy, save and explode operations as JSON endpoints. Most actions create a
 * fresh business-layer bom object, call its matching method and serialize the returned DataSet or
 * DataTable with Newtonsoft.Json, with no shared state between calls. The save actions first
 * deserialize header and detail JSON strings into the model classes below and turn those lists
 * into DataTables through CommonFunctions. explodeBOM instead builds a nested BOMItem tree from
 * flat rows linked by parentid, using AddNodes recursively, before it serializes.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using GalsaTo.BusinessLayer.MaterialManagement;
using System.Collections.Generic;
using System.Data;
namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// The route puts the action name in the URL, so each public method is reached as
    /// api/MaterialManagement/bom/{method name}, and the CORS policy named AllowAnyOrigin applies
    /// to every action.
    /// </summary>
    [Produces("application/json")]
    [Route("api/MaterialManagement/[controller]/[action]")]
    [Microsoft.AspNetCore.Cors.EnableCors("AllowAnyOrigin")]
    public class bomController : Controller
    {
        /// <summary>
        /// Only explodeBOM writes or reads this; since ASP.NET Core creates a controller per
        /// request by default, the value does not carry over between requests.
        /// </summary>
        public string jsonString { get; private set; }

        /// <summary>
        /// Only this action is limited to GET, and only the two save actions to POST; the others
        /// have no verb attribute and answer any method. Newtonsoft.Json writes a DataSet as an
        /// object keyed by table name, each holding an array of row objects.
        /// </summary>
        [HttpGet]
        public ActionResult getitemlist(int coid, int boid, int PageNumber, int PageSize, string sort, string sortorder)
        {
            GalsaTo.BusinessLayer.MaterialManagement.bom m = new BusinessLayer.MaterialManagement.bom();
            DataSet ds = m.getitemlist(coid,boid ,PageNumber, PageSize, sort, sortorder);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Paging, sort and filter values go to the business layer unchanged, in its own order,
        /// which puts PageNumber first here but coid first in getitemlist.
        /// </summary>
        public ActionResult getbomlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string type, string search)
        {
            GalsaTo.BusinessLayer.MaterialManagement.bom m = new BusinessLayer.MaterialManagement.bom();
            DataSet ds = m.getbomlist(PageNumber, PageSize, sort, sortorder, coid, boid, type, search);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        public ActionResult getbomdata(int coid, int boid, int bomid, string type)
        {
            GalsaTo.BusinessLayer.MaterialManagement.bom m = new BusinessLayer.MaterialManagement.bom();
            DataSet ds = m.getbomdata(coid, boid, bomid, type);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        public ActionResult usageofiteminbom(int coid, int boid, int itemid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.bom m = new BusinessLayer.MaterialManagement.bom();
            DataSet ds = m.usageofiteminbom(coid, boid, itemid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        public ActionResult commonapibom(int coid, int boid, int fyid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.bom m = new BusinessLayer.MaterialManagement.bom();
            DataSet ds = m.commonapibom(coid, boid, fyid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        public ActionResult getstandardbomdata(int coid, int boid, string checkbomtype)
        {
            GalsaTo.BusinessLayer.MaterialManagement.bom m = new BusinessLayer.MaterialManagement.bom();
            DataSet ds = m.getstandardbomdata(coid, boid, checkbomtype);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }
        /// <summary>
        /// A request that omits search gets an empty string rather than null.
        /// </summary>
        public ActionResult getstandardbomlist(int coid, int boid, string checkbomtype, string search = "")
        {
            GalsaTo.BusinessLayer.MaterialManagement.bom m = new BusinessLayer.MaterialManagement.bom();
            DataSet ds = m.getstandardbomlist(coid, boid, checkbomtype, search);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }
        public ActionResult checkforduplicatebom(int itemid, int coid, int boid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.bom m = new BusinessLayer.MaterialManagement.bom();
            DataSet ds = m.checkforduplicatebom(itemid, coid, boid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }
        /// <summary>
        /// bomid is a long here, while getbomdata takes an int bomid.
        /// </summary>
        public ActionResult copybomdata(int coid, int boid, long bomid, string type, int userid, int productid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.bom m = new BusinessLayer.MaterialManagement.bom();
            DataSet ds = m.copybomdata(coid,boid,bomid, type, userid, productid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }
        public ActionResult copycustbomdata(int coid, int boid, long bomid, string type, int userid, int productid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.bom m = new BusinessLayer.MaterialManagement.bom();
            DataSet ds = m.copycustbomdata(coid, boid, bomid, type, userid, productid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Turns the flat first table from explodebom into a forest: rows with level 0 become
        /// roots, and every other row hangs under the row whose column 4 value equals its parentid.
        /// Columns are read by position (4 id, 5 value, 6 code, 1 parentGroupId), so a change in
        /// the column order of the result set changes the output. An empty first table gives the
        /// JSON [].
        /// </summary>
        public ActionResult explodeBOM(int coid, int boid, int itemid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.bom m = new BusinessLayer.MaterialManagement.bom();
            DataSet ds = m.explodebom(coid, boid, itemid);
            List<BOMItem> sampleData = new List<BOMItem>();

            // The filter needs columns named level and parentid in the table; DataTable.Select
            // throws if one is missing.
            string expression = "level = 0";
            DataRow[] foundRows = ds.Tables[0].Select(expression);
            foreach (DataRow row in foundRows)
            {
                // The id is pasted into the filter text without quotes, so the match relies on
                // parentid and the ids being numeric.
                string expression1 = "parentid= " + row.ItemArray[4];
                DataRow[] foundRows1 = ds.Tables[0].Select(expression1);

                List<BOMItem> sampleLogic = new List<BOMItem>();
                if (foundRows1.Length > 0)
                {
                    // A root with no children keeps the empty list, so its children serialize as
                    // [] rather than null.
                    sampleLogic = AddNodes(foundRows1, ds.Tables[0]);
                }
                sampleData.Add(new BOMItem() { id = row.ItemArray[4].ToString(), value = row.ItemArray[5].ToString(), code=row.ItemArray[6].ToString(), parentGroupId= row.ItemArray[1].ToString(), children = sampleLogic });
            }

             jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(sampleData);
            return Content(jsonString,"application/json");
        }
        /// <summary>
        /// Returns one BOMItem per row in theSelectedRows and fills two levels at each call: the
        /// row's children are built inline, and each child's own children go back into AddNodes.
        /// Example: root A (id 1), B (parentid 1, id 2), C (parentid 2, id 3), D (parentid 3, id
        /// 4); explodeBOM calls AddNodes([B]), C is built inline under B, AddNodes([D]) returns D
        /// with no children, giving A→B→C→D.
        /// </summary>
        private List<BOMItem> AddNodes(DataRow[] theSelectedRows, DataTable theDt)
        {
            List<BOMItem> TempArray = new List<BOMItem>();

            // Both lists are replaced with new ones on each pass, so every node gets its own
            // children list instead of siblings sharing one.
            List<BOMItem> CSChild = new List<BOMItem>();
            List<BOMItem> CSLSON = new List<BOMItem>();
            foreach (DataRow theRow in theSelectedRows)
            {
                // Recursion stops only at rows that no row names as parent, so the parentid links
                // must not loop back to an ancestor.
                string expression = "parentid = " + theRow.ItemArray[4];
                DataRow[] selRows = theDt.Select(expression);
                CSChild = new List<BOMItem>();
                if (selRows.Length > 0)
                {
                    foreach (DataRow dra in selRows)
                    {
                        string expression1 = "parentid = " + dra.ItemArray[4];
                        DataRow[] foundRows1 = theDt.Select(expression1);
                        CSLSON = new List<BOMItem>();
                        if (foundRows1.Length > 0)
                        {
                            CSLSON = AddNodes(foundRows1, theDt);
                        }
                        CSChild.Add(new BOMItem() { id = dra.ItemArray[4].ToString(), value = dra.ItemArray[5].ToString(), code= dra.ItemArray[6].ToString(), parentGroupId= dra.ItemArray[1].ToString(), children = CSLSON });
                    }
                }
                TempArray.Add(new BOMItem() { id = theRow.ItemArray[4].ToString(), value = theRow.ItemArray[5].ToString(), code= theRow.ItemArray[6].ToString(), parentGroupId = theRow.ItemArray[1].ToString(), children = CSChild });
            }
            return TempArray;

        }

        /// <summary>
        /// Header and detail arrive as JSON strings in form or query fields, not as a bound body. A
        /// null or malformed string makes deserialization throw before anything is saved. Both
        /// lists become DataTables and go with entrytype, userid and type to InsertUpdatebom, whose
        /// DataTable is the response. DisableRequestSizeLimit removes the server's body size cap.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [Microsoft.AspNetCore.Mvc.DisableRequestSizeLimit]
        public ActionResult savebom(string entrytype, string userid, string bomheaderarray, string bomdetailarray,string type)
        {
            List<bomheadermodel> headerdata = Newtonsoft.Json.JsonConvert.DeserializeObject<List<bomheadermodel>>(bomheaderarray);
            List<bomdetailmodel> detaildata = Newtonsoft.Json.JsonConvert.DeserializeObject<List<bomdetailmodel>>(bomdetailarray);
            CommonFunctions cmf = new CommonFunctions();
            bom reg = new bom();
            System.Data.DataTable bomheaderdetails = cmf.ToDataTable(headerdata);
            System.Data.DataTable bomdetaildetails = cmf.ToDataTable(detaildata);
            System.Data.DataTable dt = reg.InsertUpdatebom(entrytype, userid, bomheaderdetails, bomdetaildetails,type);
            string JSONString = string.Empty;
            JSONString = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// Unlike explodeBOM, this takes a bomid, calls explodebombomidwidse and returns the flat
        /// DataSet without building a tree.
        /// </summary>
        public ActionResult explodeBOMforexcel(int coid, int boid, int bomid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.bom m = new BusinessLayer.MaterialManagement.bom();
            DataSet ds = m.explodebombomidwidse(coid, boid, bomid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }
        /// <summary>
        /// Same arguments and output shape as getbomlist, read through the business layer's
        /// getbomlist_prod.
        /// </summary>
        public ActionResult getbomlist_prod(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string type, string search)
        {
            GalsaTo.BusinessLayer.MaterialManagement.bom m = new BusinessLayer.MaterialManagement.bom();
            DataSet ds = m.getbomlist_prod(PageNumber, PageSize, sort, sortorder, coid, boid, type, search);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }
        /// <summary>
        /// Same arguments as getbomdata, read through getbomdata_prod.
        /// </summary>
        public ActionResult getbomdata_prod(int coid, int boid, int bomid, string type)
        {
            GalsaTo.BusinessLayer.MaterialManagement.bom m = new BusinessLayer.MaterialManagement.bom();
            DataSet ds = m.getbomdata_prod(coid, boid, bomid, type);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Same flow as savebom, ending in InsertUpdatebom_prod instead of InsertUpdatebom.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [Microsoft.AspNetCore.Mvc.DisableRequestSizeLimit]
        public ActionResult savebom_prod(string entrytype, string userid, string bomheaderarray, string bomdetailarray, string type)
        {
            List<bomheadermodel> headerdata = Newtonsoft.Json.JsonConvert.DeserializeObject<List<bomheadermodel>>(bomheaderarray);
            List<bomdetailmodel> detaildata = Newtonsoft.Json.JsonConvert.DeserializeObject<List<bomdetailmodel>>(bomdetailarray);
            CommonFunctions cmf = new CommonFunctions();
            bom reg = new bom();
            System.Data.DataTable bomheaderdetails = cmf.ToDataTable(headerdata);
            System.Data.DataTable bomdetaildetails = cmf.ToDataTable(detaildata);
            System.Data.DataTable dt = reg.InsertUpdatebom_prod(entrytype, userid, bomheaderdetails, bomdetaildetails, type);
            string JSONString = string.Empty;
            JSONString = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            return Content(JSONString, "application/json");
        }
        /// <summary>
        /// Same arguments as copybomdata, passed to copybomdata_prod.
        /// </summary>
        public ActionResult copybomdata_prod(int coid, int boid, long bomid, string type, int userid, int productid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.bom m = new BusinessLayer.MaterialManagement.bom();
            DataSet ds = m.copybomdata_prod(coid, boid, bomid, type, userid, productid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }
    }
    /// <summary>
    /// One entry of the bomheaderarray JSON in savebom and savebom_prod. Every field, dates and ids
    /// included, is a string, so no value is parsed in this controller.
    /// </summary>
    public class bomheadermodel
    {

        public string bomid { get; set; }
       
        public string productid { get; set; }
       
        public string version { get; set; }
        
        public string createdby { get; set; }
        
        public string createdon { get; set; }
        
        public string revisedby { get; set; }
        
        public string revisedon { get; set; }
        
        public string revisedreason { get; set; }
        
        public string amendedby { get; set; }
       
        public string amendedon { get; set; }
        
        public string amendentmentreason { get; set; }
       
        public string confirmedby { get; set; }
       
        public string confirmedon { get; set; }
        
        public string approvedby { get; set; }
        
        public string approvedon { get; set; }
       
        public string deactivatedby { get; set; }
       
        public string deactivatedon { get; set; }
        
        public string remarks { get; set; }
       
        public string coid { get; set; }
        
        public string boid { get; set; }
        
        public string drawingno { get; set; }
        
        public string batchsize { get; set; }

        public string bomcategoryid { get; set; }



    }
    /// <summary>
    /// One line of bomdetailarray; numbers such as quantity, wastagepercent, length and width stay
    /// strings in this controller.
    /// </summary>
    public class bomdetailmodel
    {
        
        public string id { get; set; }
       
        public string bomid { get; set; }
       
        public string pid { get; set; }
        
        public string cid { get; set; }
        
        public string unit { get; set; }
     
        public string quantity { get; set; }
        
        public string tolerance { get; set; }
        
        public string brandid { get; set; }
        
        public string wastagequantity { get; set; }
        
        public string wastagepercent { get; set; }
        
        public string coid { get; set; }
       
        public string boid { get; set; }
        
        public string componentweight { get; set; }

        public string rmtype { get; set; }

        public string length { get; set; }

        public string width { get; set; }
    }
  
    /// <summary>
    /// Node of the tree explodeBOM serializes; nodes built by explodeBOM and AddNodes always get a
    /// children list, empty for leaves, never null.
    /// </summary>
    public class BOMItem
    {
        public string id { get; set; }
       
        public string value { get; set; }
       
        public string code { get; set; }
        public string parentGroupId { get; set; }
       
        public List<BOMItem> children { get; set; }
    }

}
