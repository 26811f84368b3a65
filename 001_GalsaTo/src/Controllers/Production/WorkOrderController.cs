/*
 * Exposes work-order and machine production-stage operations as JSON web endpoints over the
 * workorder class. Each action creates a fresh workorder, passes its bound parameters through, and
 * serializes the returned DataSet or DataTable with Newtonsoft, so the response shape follows
 * whatever tables come back. getwodata instead reshapes four result tables into items with nested
 * schedule and type lists. The save actions run the reverse path, turning JSON strings into model
 * lists and then DataTables. The controller keeps no fields, so calls share no state.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer.Production;
using System.Collections.Generic;
using System.Data;
using Microsoft.AspNetCore.Cors;

namespace GalsaTo.Controllers.Production
{
    /// <summary>
    /// Attribute routing puts each action at api/Production/WorkOrder/{action}, for example
    /// api/Production/WorkOrder/getwodata. Actions without a verb attribute match any HTTP method.
    /// </summary>
    [Route("api/Production/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    [Produces("application/json")]
    public class WorkOrderController : Controller
    {
        /// <summary>
        /// Passes paging, sort and search straight through. The defaults give page 1 of 20 rows
        /// sorted by woid descending with an empty search, and the DataSet is serialized whole as
        /// one JSON property per table.
        /// </summary>
        [HttpGet()]
        public ActionResult getwolist(int coid,int boid,int PageNumber=1, int PageSize = 20, string sort = "woid", string sortorder = "desc", string search="")
        {
            
            workorder M = new workorder();
            DataSet ds = M.getwolist(coid,boid,PageNumber, PageSize, sort, sortorder,search);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// Builds a nested view of one work order. Table 0 is returned as-is, each row of table 1
        /// becomes a woitemdetail, and tables 2 and 3 supply that item's schedules and types.
        /// Columns are read by position, so column order is part of the contract, and a DataSet
        /// with fewer than four tables throws IndexOutOfRangeException.
        /// </summary>
        public ActionResult getwodata(int coid, int boid, int woid)
        {
            workorder M = new workorder();
            DataSet ds = M.getwodata(coid,boid,woid);
            List<woitemdetail> _woitemdetail = new List<woitemdetail>();
            foreach(DataRow dr in ds.Tables[1].Rows)
            {
                // Builds a DataTable.Select filter from the item id in column 1. For item id 42
                // the text is "itemid= 42", which selects the rows of tables 2 and 3 whose itemid
                // column equals 42. Both tables need an itemid column, or Select throws.
                var fil = "itemid= "+dr.ItemArray[1];
                var select = ds.Tables[3].Select(fil);var itemtypelist = new List<itemtypemodel>();
                foreach(DataRow dr1 in select)
                {
                    itemtypelist.Add(new itemtypemodel() { 
                        itemid=dr1.ItemArray[0].ToString(),
                        typeid=dr1.ItemArray[1].ToString(),
                        typename=dr1.ItemArray[2].ToString()
                            
                    });
                }
                var select1 = ds.Tables[2].Select(fil);
                var itemschedulelist = new List<itemschedulemodel>();
                // Schedule columns 0 to 3 map to itemid, delivery date, quantity to dispatch and
                // order id. The two ids go through int.Parse, so an empty or DBNull value (DBNull
                // gives "") throws FormatException and fails the whole request.
                foreach (DataRow dr2 in select1) {
                    itemschedulelist.Add( new itemschedulemodel() { 
                        itemid = int.Parse( dr2.ItemArray[0].ToString()),
                        deliverydate=dr2.ItemArray[1].ToString(),
                        qtytobedispatch=dr2.ItemArray[2].ToString(),
                        orderid= int.Parse(dr2.ItemArray[3].ToString())
                    });
                }
                // Columns 0 to 4, 12, 15 and 17 are parsed as integers and the rest kept as text;
                // column 8 is not read. Every item row must therefore carry numeric batch,
                // supervisor and item type ids, even if they are zero.
                _woitemdetail.Add(new woitemdetail() 
                {
                    id=int.Parse(dr.ItemArray[0].ToString()),
                    itemid=int.Parse(dr.ItemArray[1].ToString()),
                    oaid=int.Parse(dr.ItemArray[2].ToString()),
                    bomid=int.Parse(dr.ItemArray[3].ToString()),
                    woid=int.Parse(dr.ItemArray[4].ToString()),
                    itemname= dr.ItemArray[5].ToString(),
                    itemcode = dr.ItemArray[6].ToString(),
                    oldcode = dr.ItemArray[7].ToString(),
                    woquantity = dr.ItemArray[9].ToString(),
                    quantity = dr.ItemArray[10].ToString(),
                    uom = dr.ItemArray[11].ToString(),
                    batchid = int.Parse(dr.ItemArray[12].ToString()),
                    batchno =dr.ItemArray[13].ToString(),
                    batchdate = dr.ItemArray[14].ToString(),
                    supervisorid = int.Parse(dr.ItemArray[15].ToString()),
                    supervisor =dr.ItemArray[16].ToString(),
                    itemtypeid = int.Parse(dr.ItemArray[17].ToString()),
                    itemschedule =itemschedulelist,
                    itemtype=itemtypelist
                
                });
            }
            string json = string.Empty;
            // Wrapping the header table and the built list in d produces JSON keyed Table and
            // Table1. The DataTable becomes an array of row objects, and each item carries its own
            // schedule and type arrays.
            json = JsonConvert.SerializeObject(new d<DataTable, List<woitemdetail>>(ds.Tables[0], _woitemdetail), Newtonsoft.Json.Formatting.None);
            return Content(json, "application/json");
        }
        
        /// <summary>
        /// When they are omitted, batchid is 0 and qty is "0.00". qty stays text here, and the
        /// returned DataTable is serialized as an array of rows.
        /// </summary>
        public ActionResult allocatebatch(int userid,int wodtlid,int supervisorid, int batchid = 0,string qty="0.00")
        {
            workorder M = new workorder();
            DataTable dt = M.allocateBatch(userid,wodtlid,supervisorid, batchid,qty);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }
        /// <summary>
        /// The defaults woid 0, level 1, batchid 0 and userid 1 are handed to getbatchwiseBOM
        /// unchanged.
        /// </summary>
        public ActionResult getbatchwiseBOM(int coid,int boid,int fyid,int woid = 0, int level = 1, int batchid = 0,int userid=1)
        {
            workorder M = new workorder();
            DataSet ds = M.getbatchwiseBOM(coid,boid,fyid,woid, level, batchid,userid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        public ActionResult getcustomerorderitems(int coid,int boid,string oaid=null, long itemid = 0)
        {
            workorder M = new workorder();
            // The fifth argument is always the literal 0. An omitted oaid passes down as null.
            DataSet ds = M.getcustomerorderitems(coid,boid,oaid,itemid,0);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        public ActionResult commonapiprdnstages(int coid,int boid)
        {
            workorder M = new workorder();
            DataSet ds = M.commonapiprdnstages(coid,boid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// Unlike getwolist, this takes no coid, boid or search text; only paging and sort are
        /// passed on, defaulting to mcprdnstagesno descending.
        /// </summary>
        public ActionResult getmachineprdnstageslist(int PageNumber = 1, int PageSize = 20, string sort = "mcprdnstagesno", string sortorder = "desc")
        {
            workorder M = new workorder();
            DataSet ds = M.getmachineprdnstageslist(PageNumber, PageSize, sort, sortorder);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        public ActionResult getmachineprdnstagesdata(int id)
        {
            workorder M = new workorder();
            DataSet ds = M.getmachineprdnstagesdata(id);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Header and detail arrive as JSON text in simple-type parameters, not as a typed body,
        /// and DisableRequestSizeLimit lifts the server's body size cap so large detail arrays fit.
        /// Both arrays are deserialized before InsertUpdatewo runs, so malformed JSON or
        /// non-numeric text in an int property throws and nothing is saved.
        /// </summary>
        [HttpPost()]
        [DisableRequestSizeLimit]
        public ActionResult savewo(string entrytype, string userid, string woheaderarray, string wodetailarray)
        {
            List<woheadermodel> _woheaderarray = JsonConvert.DeserializeObject<List<woheadermodel>>(woheaderarray);
            List<wodetailmodel> _wodetailarray = JsonConvert.DeserializeObject<List<wodetailmodel>>(wodetailarray);
            CommonFunctions _commonfuntion = new CommonFunctions();
            workorder M = new workorder();
            DataTable dtwoheader = _commonfuntion.ToDataTable(_woheaderarray);
            DataTable dtwodetail = _commonfuntion.ToDataTable(_wodetailarray);
            DataTable dt = M.InsertUpdatewo(entrytype, userid, dtwoheader, dtwodetail);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }
        /// <summary>
        /// Follows the same deserialize, ToDataTable, save and serialize flow as savewo for a
        /// single array. It has no verb or size-limit attribute, so the default request limits
        /// apply.
        /// </summary>
        public ActionResult savemachineprdnstages(string entrytype, string userid, string machineprdnstagesarray)
        {
            List<machineprdnstagesmodel> _machineprdnstagesarray = JsonConvert.DeserializeObject<List<machineprdnstagesmodel>>(machineprdnstagesarray);
            CommonFunctions _commonfuntion = new CommonFunctions();
            workorder M = new workorder();
            DataTable dtmachineprdnstage = _commonfuntion.ToDataTable(_machineprdnstagesarray);
            DataTable dt = M.savemachineprdnstages(entrytype, userid, dtmachineprdnstage);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }
    }

    /// <summary>
    /// Filled from savewo's JSON. The int and bool properties need numeric or boolean values, while
    /// dates stay text. A property missing from the JSON keeps its default, 0 or false.
    /// </summary>
    public class woheadermodel
    {
        public int woid { get; set; }
        public string wodate { get; set; }
        public string wono { get; set; }
        public int wocategoryid { get; set; }
        public string remarks { get; set; }
        public string status { get; set; }
        public string expectedstartdate { get; set; }
        public string expectedcompletiondate { get; set; }
        public string actualstartdate { get; set; }
        public string  actualcompletiondate { get; set; }
        public int boid { get; set; }
        public int coid { get; set; }
        public bool isactive { get; set; }
        public int fyid { get; set; }
    }
    public class wodetailmodel
    {
        public int id { get; set; }
        public int woid { get; set; }
        public int oaid { get; set; }
        public int itemid { get; set; }
        public int bomid { get; set; }
        public string quantity { get; set; }
        public string expectedcompletiondate { get; set; }
        public string deliverypromised { get; set; }
        public string wipstage { get; set; }
        public string wipcost { get; set; }
        public int itemtypeid { get; set; }
    }

    public class woitemdetail
    {
        public int id { get; set; }
        public int itemid { get; set; }
        public int oaid { get; set; }
        public int bomid { get; set; }
        public int woid { get; set; }
        public string itemname { get; set; }
        public string itemcode { get; set; }
        public string oldcode { get; set; }
        public string woquantity { get; set; }
        public string quantity { get; set; }
        public string uom { get; set; }
        public int batchid { get; set; }
        public string batchno { get; set; }
        public string batchdate { get; set; }
        public int supervisorid { get; set; }
        public int itemtypeid { get; set; }
        public string supervisor { get; set; }
        public List<itemschedulemodel> itemschedule { get; set; }
        public List<itemtypemodel> itemtype { get; set; }
    }
    /// <summary>
    /// Generic pair whose property names, Table and Table1, become the JSON keys, letting getwodata
    /// mix a raw DataTable with a typed list in one response.
    /// </summary>
    public class d<T1, T2>
    {
        public T1 Table { get; set; }
        public T2 Table1 { get; set; }

        public d(T1 table, T2 table1)
        {
            Table = table;
            Table1 = table1;
        }
    }
    public class itemschedulemodel
    {
        public int itemid { get; set; }
        public string deliverydate { get; set; }
        public string qtytobedispatch { get; set; }
        public int orderid { get; set; }
    }
    public class machineprdnstagesmodel 
    {
        public int id { get; set; }
        public int machineid { get; set; }
        public string srno { get; set; }
        public string stageid { get; set; }
    }
}
