/*
 * Serves item-master data as JSON. This covers categories (flat, as a tree or filtered on
 * childcnt), units, types, brands, item lists and history, stock, suppliers and requested items,
 * plus saving categories, items and requested items and uploading files. Almost every action
 * creates its own ItemMaster object, forwards its arguments and serializes the DataSet or
 * DataTable it gets back. Save actions receive their rows as JSON array strings, deserialize them
 * into typed lists and turn each list into a DataTable before making a single business-layer call.
 * The category tree is built from a flat table by matching level and parentgroupid, with AddNodes
 * recursing for depth.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer.Masters;

namespace GalsaTo.Controllers.Masters
{
    /// <summary>
    /// [controller] resolves to ItemMAster, so routes read api/Masters/ItemMAster/{action}; ASP.NET
    /// Core route matching ignores case.
    /// </summary>
    [Produces("application/json")]
    [Route("api/Masters/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class ItemMAsterController : Controller
    {
        #region "Item Category"
        /// <summary>
        /// Some actions write the response text into this property, while others declare a local of
        /// the same name that hides it. The property only ever holds the last response built by
        /// this controller instance.
        /// </summary>
        public string jsonString { get; private set; }

        [HttpGet]
        public ActionResult getitemcategory(int coid)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.getitemcategorylist(coid);
            string jsonString = string.Empty;
            // A DataSet serializes to an object of named tables, whereas the DataTable results
            // further down serialize to a bare array of row objects.
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }
        /// <summary>
        /// Shared converter that the category and item save actions use to turn deserialized lists
        /// into DataTables.
        /// </summary>
        private CommonFunctions lsttodt = new CommonFunctions();
        /// <summary>
        /// Item-category tree builder, where children are the rows whose parentgroupid equals a
        /// row's first column, its id. Each call fills two levels and recurses on the
        /// grandchildren, so depth has no fixed limit. For example, row id 5 selects "parentgroupid
        /// = 5", and a child with id 9 then selects "parentgroupid = 9" for the next call.
        /// </summary>
        private List<itemSubCategory> AddNodes(DataRow[] theSelectedRows, DataTable theDt)
        {
            List<itemSubCategory> childrens3 = new List<itemSubCategory>();
            List<itemSubCategory> childrens2 = new List<itemSubCategory>();
            List<itemSubCategory> childrens1 = new List<itemSubCategory>();

            foreach (DataRow row in theSelectedRows)
            {
                string expressionchild;
                expressionchild = "parentgroupid = " + row.ItemArray[0];
                DataRow[] filtered = theDt.Select(expressionchild);
                // A new list for each row keeps siblings from sharing children; rows without
                // matches keep an empty list rather than null.
                childrens2 = new List<itemSubCategory>();
                if (filtered.Length > 0)
                {
                    foreach (DataRow row2 in filtered)
                    {
                        string expressionchild2;
                        expressionchild2 = "parentgroupid = " + row2.ItemArray[0];
                        DataRow[] filtered1 = theDt.Select(expressionchild2);
                        childrens1 = new List<itemSubCategory>();
                        //if there is child then 
                        if (filtered1.Length > 0)
                        {
                            childrens1 = AddNodes(filtered1, theDt);
                        }
                        // Columns are read by position as id, name, code and parent id, so the
                        // category query must keep that order.
                        childrens2.Add(new itemSubCategory { id = row2.ItemArray[0].ToString(), value = row2.ItemArray[1].ToString(),code= row2.ItemArray[2].ToString(), parentGroupId = row2.ItemArray[3].ToString(), children = childrens1 });
                    }
                }
                childrens3.Add(new itemSubCategory { id = row.ItemArray[0].ToString(), value = row.ItemArray[1].ToString(), code = row.ItemArray[2].ToString(), parentGroupId = row.ItemArray[3].ToString(), children = childrens2 });
            }
            return childrens3;
        }
        /// <summary>
        /// Has no verb attribute, so it answers any method. Level-0 rows of the first table become
        /// itemMainCategory roots, and their descendants become itemSubCategory nodes.
        /// </summary>
        public ActionResult getitemcategorylist(int coid)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.getitemcategorylist(coid);

            List<itemMainCategory> nodes = new List<itemMainCategory>();
            string expression;
            expression = "level = " + 0;
            DataRow[] foundRows;
            foundRows = ds.Tables[0].Select(expression);
            foreach (DataRow row in foundRows)
            {
                string expression1;
                // A root's direct children are matched on its id, the same key that AddNodes uses
                // for deeper levels.
                expression1 = "parentgroupid= " + row.ItemArray[0];
                DataRow[] filtered = ds.Tables[0].Select(expression1);
                List<itemSubCategory> childrens = new List<itemSubCategory>();
                if (filtered.Length > 0)
                {
                    childrens = AddNodes(filtered, ds.Tables[0]);
                }
               
                // Every value is turned into a string, including the numeric id and parent id.
                nodes.Add(new itemMainCategory { id = row.ItemArray[0].ToString(), value = row.ItemArray[1].ToString(), code = row.ItemArray[2].ToString(), parentGroupId = row.ItemArray[3].ToString(), children = childrens });
            }
            jsonString = JsonConvert.SerializeObject(nodes);
            return Content(jsonString, "application/json");
        }
        /// <summary>
        /// Uses the same category query but returns only the rows whose childcnt column is 0, as a
        /// flat array. ToTable copies just the rows that pass the view's filter.
        /// </summary>
        public ActionResult getitemcategorylistIM(int coid)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.getitemcategorylist(coid);

            var dt = ds.Tables[0].DefaultView;
            dt.RowFilter = "childcnt = 0";
            DataTable dtNew = dt.ToTable();

            jsonString = JsonConvert.SerializeObject(dtNew);
            return Content(jsonString, "application/json");
        }
        /// <summary>
        /// Same category query as the tree action, returned as the untouched DataSet.
        /// </summary>
        public ActionResult getitemcategories(int coid)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.getitemcategorylist(coid);
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }
        #endregion

        #region "Get Item Uom And Get Item Type And Get Item Brand"

        [HttpGet]
        public ActionResult getitemuom(int coid, int boid)
        {
            ItemMaster _itm = new ItemMaster();
            // Returns a single DataTable, so the JSON is a plain array of rows.
            DataTable dt = _itm.getitemuom(coid, boid);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dt);
            return Content(jsonString, "application/json");
        }
        [HttpGet]
        public ActionResult getitemtype(int coid)
        {
            ItemMaster _itm = new ItemMaster();
            DataTable dt = _itm.getitemtype(coid);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dt);
            return Content(jsonString, "application/json");
        }
        #endregion

        #region "Get Item Detail"
        /// <summary>
        /// Reads one item by its itemid within the given company and branch and returns every table
        /// the business layer produces.
        /// </summary>
        [HttpGet]
        public ActionResult Getitemdata(int coid, int boid, int itemid)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.Getitemdata(coid, boid, itemid);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }
        #endregion

        #region "common api item master "
        /// <summary>
        /// Optional itemid and userid bind to 0 when they are absent from the query string.
        /// </summary>
        [HttpGet]
        public ActionResult commonapiItemmaster(int coid, int boid, int fyid, int itemid = 0, int userid = 0)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.commonapiItemmaster(coid, boid, fyid, itemid, userid);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");

        }
        /// <summary>
        /// Has no verb attribute and sends only the oldcode text, with no coid or boid alongside
        /// it.
        /// </summary>
        public ActionResult checkforduplicateoldcode(string oldcode)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds=_itm.checkforduplicateoldcode(oldcode);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }
        #endregion

        #region "Get Item List"

        /// <summary>
        /// Fetches a page through getitemlist with itemid fixed at 0, then keeps only the rows of
        /// the first table whose stockinhand is above 0. The filter runs after the rows come back,
        /// so the response can hold fewer rows than PageSize. Only that one table is returned, as a
        /// plain array.
        /// </summary>
        [HttpGet]
        public ActionResult GetStockItems(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int fyid, int userid, string accesstoken = "", string search = "", string searchtype = "", int storeid = 0, int categoryid = 0, string typeids = "")
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.getitemlist(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, userid, accesstoken, search, searchtype, storeid, categoryid, typeids,0);
            DataTable dt = ds.Tables[0];
          
            DataView dv = dt.DefaultView;
            dv.RowFilter = "stockinhand > 0";
            DataTable dt2 = dv.ToTable();
            jsonString = JsonConvert.SerializeObject(dt2);
            return Content(jsonString, "application/json");
        }

        /// <summary>
        /// subcategoryid and typeids are strings that are forwarded untouched; this action does not
        /// parse them.
        /// </summary>
        [HttpGet]
        public ActionResult getitemmasterlistapi(int fyid, int coid, int boid, int categoryid = 0, string subcategoryid = "", string typeids = "", int userid = 0, string accesstoken = "", string search = "", string searchtype = "")
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.getitemmasterlistapi(fyid,coid,boid,categoryid,subcategoryid,typeids,userid,accesstoken,search,searchtype);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }

        /// <summary>
        /// Same business call as GetStockItems, but it uses long paging values, applies no stock
        /// filter, passes the caller's itemid and returns the full DataSet.
        /// </summary>
        [HttpGet]
        public ActionResult Getitemlist(long PageNumber, long PageSize, string sort, string sortorder, int coid, int boid, int fyid, int userid, string accesstoken = "", string search = "", string searchtype = "", int storeid = 0, int categoryid = 0, string typeids = "",int itemid=0)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.getitemlist(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, userid, accesstoken, search, searchtype, storeid, categoryid, typeids,itemid);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }

        /// <summary>
        /// itemid defaults to 0 when it is omitted.
        /// </summary>
        [HttpGet]
        public ActionResult GetitemHistory(int coid, int boid, int fyid,int itemid=0)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.GetitemHistory(coid, boid, fyid,itemid);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }

        [HttpGet]
        public ActionResult getitembrand(int coid, int boid)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.getitembrand(coid, boid);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }

        /// <summary>
        /// The supplier listing is paged and sorted by the caller's arguments, and all of them are
        /// forwarded as received.
        /// </summary>
        [HttpGet]
        public ActionResult getsupplierlist(int PageNumber, int PageSize, string sort, string sortorder, int supplierid, int coid, int boid, string search)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.getsupplierdetaillist(PageNumber, PageSize, sort, sortorder, supplierid, coid, boid, search);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }

        /// <summary>
        /// Stock lookup for one item in one store; every argument is required and forwarded
        /// unchanged.
        /// </summary>
        [HttpGet]
        public ActionResult getARStock(int coid, int boid, int fyid, int itemid, int storeid)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.getARStock(coid, boid, fyid, itemid, storeid);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }
        #endregion

        #region "Item Category Manage"

        /// <summary>
        /// Returns the data of one category identified by categoryid within the given company and
        /// branch.
        /// </summary>
        [HttpGet]
        public ActionResult getitemcategorydata(int coid, int boid,int categoryid)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.getitemcategorydata(coid, boid,categoryid);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }

        /// <summary>
        /// DisableRequestSizeLimit lifts the request-body size cap for this action. dimenstionarray
        /// must be JSON array text: a null string makes DeserializeObject throw, and the literal
        /// text null yields a null list that is passed on to ToDataTable.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saveitemcategory(string categorycode, string categoryname, string isactive,int parentcategoryid,string purchaseitem,string saleitem,int coid,int boid,int userid,int id,string statementtype, string dimenstionarray)
        {
            List<catgdimenstion> catgdimenstionparams = JsonConvert.DeserializeObject<List<catgdimenstion>>(dimenstionarray);
            ItemMaster _itm = new ItemMaster();
            DataTable dtcatgdimenstion = lsttodt.ToDataTable(catgdimenstionparams);
            // The category fields and the dimension table go to the business layer in a single
            // call, and statementtype and id are forwarded unchanged.
            DataTable dt = _itm.saveitemcategory(categorycode,categoryname, isactive, parentcategoryid, purchaseitem, saleitem, coid, boid, userid, id, statementtype, dtcatgdimenstion);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dt);
            return Content(jsonString, "application/json");
        }
        #endregion

        #region "ITEM MASTER INSERT UPDATE"

        /// <summary>
        /// Each of the five array parameters carries one JSON array. They are deserialized to typed
        /// lists, converted to DataTables and handed, with Entrytype and UserId, to a single
        /// InsertUpdateitem call whose returned table becomes the response.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult Saveitemmaster(string Entrytype, string UserId,string itemDataarray, string supplieritemDataarray, string itembrandDataArray, string itemtypearray, string itemdimenstionarray)
        {
            List<itemmodel> itemparams = JsonConvert.DeserializeObject<List<itemmodel>>(itemDataarray);
            List<supplieritemmodel> supplieritemparams = JsonConvert.DeserializeObject<List<supplieritemmodel>>(supplieritemDataarray);
            List<itembrandmodel> itembrandparams = JsonConvert.DeserializeObject<List<itembrandmodel>>(itembrandDataArray);
            List<itemtypemodel> itemtypeparams = JsonConvert.DeserializeObject<List<itemtypemodel>>(itemtypearray);
            List<itemdimenstion> itemdimenstionlistparams = JsonConvert.DeserializeObject<List<itemdimenstion>>(itemdimenstionarray);
            ItemMaster _itm = new ItemMaster();
           
            DataTable dtitemdata = lsttodt.ToDataTable(itemparams);
            DataTable dtsupplieritemdata = lsttodt.ToDataTable(supplieritemparams);
            DataTable dtitembranddata = lsttodt.ToDataTable(itembrandparams);
            DataTable dtitemtypedata = lsttodt.ToDataTable(itemtypeparams);      
            DataTable dtitemdimenstiondata= lsttodt.ToDataTable(itemdimenstionlistparams);
            // The tables are passed in the order item, supplier, brand, type, dimension, so this
            // order must match the business method's parameters.
            DataTable dtvariables = _itm.InsertUpdateitem(Entrytype,UserId,dtitemdata, dtsupplieritemdata, dtitembranddata, dtitemtypedata, dtitemdimenstiondata);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtvariables);
            return Content(jsonString, "application/json");
        }

        /// <summary>
        /// Saves every uploaded form file under a QuamelinImages/{module}/{form}/{Itemid}/ folder
        /// placed beside the galsato directory and records each file through InsertUpdateIteminfo.
        /// Any exception, including reading Request.Form on a request without a form body, ends the
        /// loop and is reported as an "Upload Failed" JSON string. Files written before that point
        /// stay on disk and remain recorded.
        /// </summary>
        public ActionResult UploadFile(string module, string form, string Itemid, string coid, string boid, string fyid, string userid, string osservertype) {
            ItemMaster _itm = new ItemMaster();
            string uploadfolderStore = "";
            try
            {
                for (int i = 0; i < Request.Form.Files.Count; i++)
                {
                    var file = Request.Form.Files[i];
                    // The path depends only on the parameters, so every iteration computes the
                    // same folder.
                    var uploads = "QuamelinImages/" + module + "/" + form + "/" + Itemid + "/";
                    var path1 = AppDomain.CurrentDomain.BaseDirectory;
                    // The base directory is cut just before its first "galsato/", a case-sensitive
                    // match. For example, /srv/app/galsato/bin/ gives /srv/app/ and hence
                    // /srv/app/QuamelinImages/inv/item/42/. If "galsato/" is absent, IndexOf
                    // returns -1 and Substring throws, which the catch turns into the failure
                    // message.
                    uploadfolderStore = Path.Combine(path1.Substring(0, path1.IndexOf("galsato/")) + uploads);
                    // The target folder must lie inside the QuamelinImages root, and this is
                    // checked before any folder is created. When the check fails, the thrown
                    // exception becomes the failure message.
                    if (!CommonFunctions.IsInsideFolder(path1.Substring(0, path1.IndexOf("galsato/")) + "QuamelinImages/", uploadfolderStore))
                    {
                        throw new InvalidOperationException("Invalid upload path.");
                    }
                    if (!Directory.Exists(uploadfolderStore))
                    {
                        Directory.CreateDirectory(uploadfolderStore);
                    }
                    // Empty files are skipped, although their folder has already been created.
                    if (file.Length > 0)
                    {
                        // The name comes from the Content-Disposition header with surrounding
                        // quotes trimmed, and Path.GetFileName keeps only its last path segment.
                        string fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                        string fileheirarchy = Path.Combine(uploadfolderStore, fileName);
                        // FileMode.Create replaces any existing file with the same name in that
                        // folder.
                        using (var fileStream = new FileStream(fileheirarchy, FileMode.Create))
                        {
                            file.CopyTo(fileStream);                           
                            // The record is written after the copy but while the stream is still
                            // open, using the literal values "Insert" and "1".
                            _itm.InsertUpdateIteminfo("Insert","1", fileName, fileheirarchy, Itemid, coid, boid, fyid);
                        }
                    }
                }
                // On success the message includes the full folder path, and both outcomes are
                // returned as a JSON string with the default 200 status.
                return Json("Upload Success." + uploadfolderStore);
            }
            catch (System.Exception ex)
            {
                return Json("Upload Failed: " + ex.Message);
            }
        }
        #endregion

        #region "Get Requested Item"

        /// <summary>
        /// userid defaults to 0 when it is not supplied.
        /// </summary>
        [HttpGet]
        public ActionResult commonapirequestedItems(int coid, int boid, int fyid, int userid = 0)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.commonapirequestedItem(coid, boid, fyid, userid);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");

        }


        /// <summary>
        /// Has no verb attribute. The code, parent id and name are forwarded together, so the
        /// business layer receives all three for its duplicate test.
        /// </summary>
        public ActionResult checkitemcategorycodeduplicate(int coid, int boid,string code,int parentid,string name)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.itemcategoryduplicate(coid,boid,code,parentid,name);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }

        /// <summary>
        /// type is one more filter value that is forwarded unchanged alongside search.
        /// </summary>
        [HttpGet]
        public ActionResult getrequestedItemlist(long PageNumber, long PageSize, string sort, string sortorder, int coid, int boid, int fyid, int userid = 0, string accesstoken = "", string search = "", string type = "")
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.getrequestedItemList(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, userid, accesstoken, search, type);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }

        /// <summary>
        /// Here userid is required, unlike the requested-item list above, where it defaults to 0.
        /// </summary>
        [HttpGet]
        public ActionResult getrequestedItemsforconfirmation(long PageNumber, long PageSize, string sort, string sortorder, int coid, int boid, int fyid, int userid, string accesstoken = "", string search = "")
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.getrequestedItemsforconfirmation(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, userid, accesstoken, search);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }

        /// <summary>
        /// Reads one requested item by reqitemid within the given company and branch.
        /// </summary>
        [HttpGet]
        public ActionResult Getrequesteditemdata(int coid, int boid, int reqitemid)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.getrequesteditem(coid, boid, reqitemid);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }
        #endregion

        #region "Save Requested Item"

        /// <summary>
        /// Header and detail rows arrive as two JSON arrays and are saved in a single
        /// InsertUpdaterequestedItem call. This action uses its own CommonFunctions instance rather
        /// than the shared field.
        /// </summary>
        [HttpPost]
        public ActionResult saverequestedItem(string EntryType, string UserId, string requesteditemhdrarray, string requesteditemdtlarray)
        {
            List<requesteditem_hdr> requesteditemhdrparams = JsonConvert.DeserializeObject<List<requesteditem_hdr>>(requesteditemhdrarray);
            List<requesteditem_dtl> requesteditemdtlparams = JsonConvert.DeserializeObject<List<requesteditem_dtl>>(requesteditemdtlarray);
            CommonFunctions _common = new CommonFunctions();
            ItemMaster _itm = new ItemMaster();
            DataTable dtRequesteditemheader = _common.ToDataTable(requesteditemhdrparams);
            DataTable dtRequestedItemdata = _common.ToDataTable(requesteditemdtlparams);

            DataTable dt =_itm.InsertUpdaterequestedItem(EntryType, UserId, dtRequesteditemheader, dtRequestedItemdata);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dt);
            return Content(jsonString, "application/json");
        }
        #endregion

        #region "item workspace"
        /// <summary>
        /// A paged listing in the same form as Getitemlist, but without store, category, type or
        /// item filters.
        /// </summary>
        [HttpGet]
        public ActionResult Gettenderitemlist(long PageNumber, long PageSize, string sort, string sortorder, int coid, int boid, int fyid, int userid, string accesstoken = "", string search = "", string searchtype = "" )
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.gettenderitemlist(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, userid, accesstoken, search, searchtype);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }
        #endregion

        #region "getitemstockstorewise"
        /// <summary>
        /// Stock for one item split by store; every argument is required and forwarded as received.
        /// </summary>
        [HttpGet]
        public ActionResult GetitemStockStorewise(int coid, int boid, int fyid,int itemid)
        {
            ItemMaster _itm = new ItemMaster();
            DataSet ds = _itm.getitemstockstorewise(coid,boid,fyid,itemid);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }
        #endregion

    }
}
