/*
 * Serves HTTP endpoints that pass query or form values to the business-layer Purchase class and
 * return its results as JSON text. Each action creates its own Purchase instance, so no state is
 * shared between requests or actions. Read actions serialize the returned DataSet or DataTable
 * directly with Json.NET. Save actions first deserialize JSON strings into lists of model classes,
 * turn each list into a DataTable through CommonFunctions.ToDataTable, and pass those tables on.
 * getindentitems is the one action that reshapes data itself: it nests each item's indent and
 * supplier rows under that item before serializing.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using System;
using Newtonsoft.Json;
using System.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Cors;
using GalsaTo.BusinessLayer.MaterialManagement;

namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// The [controller] and [action] tokens make each method reachable at
    /// api/MaterialManagement/Purchase/&lt;method name&gt;, for example
    /// api/MaterialManagement/Purchase/getlastpono, so renaming a method changes its URL.
    /// EnableCors applies whatever policy was registered under the name AllowAnyOrigin at startup.
    /// </summary>
    [Route("api/MaterialManagement/[controller]/[action]")]
    [Produces("application/json")]
    [EnableCors("AllowAnyOrigin")]
    public class PurchaseController : Controller
    {



        /// <summary>
        /// Parameters bind by name from the request. An omitted int without a default binds as 0
        /// and an omitted string as null, and these values are forwarded to the business layer
        /// unchanged.
        /// </summary>
        [HttpGet]

        public ActionResult getdaywiseactivityregister(int coid, int boid, int fyid, int userid, string fromdate, string todate)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = objdata.getdaywiseactivityregister(coid, boid, fyid, userid, fromdate, todate);
            dynamic Json = string.Empty;
            // Json.NET writes a DataSet as an object keyed by table name, with each table as an
            // array of row objects whose properties are the column names. Content sends that text
            // with the given media type, bypassing the output formatters.
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }




        /// <summary>
        /// Takes only coid, boid and fyid and returns the business layer's DataTable.
        /// </summary>
        [HttpGet]
        public ActionResult getlastpono(int coid, int boid, int fyid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataTable dt = objdata.getlastpono(coid, boid, fyid);
            dynamic Json = string.Empty;
            // A DataTable serializes as a bare JSON array of row objects, not wrapped in a
            // table-name key as a DataSet would be.
            Json = JsonConvert.SerializeObject(dt);
            return Content(Json, "application/json");
        }

        [HttpGet]
        public ActionResult commonapipurchaseorder(int coid, int boid, int fyid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = objdata.commonapipurchaseorder(coid, boid, fyid);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        /// <summary>
        /// Takes only coid, so the result is not narrowed by boid or fyid at this level.
        /// </summary>
        [HttpGet]
        public ActionResult getcompanybranches(int coid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = objdata.getcompanybranches(coid);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        /// <summary>
        /// suplid is a long here while most other ids are ints, so clients can send values beyond
        /// the int range.
        /// </summary>
        [HttpGet]
        public ActionResult getpaymentterms(int coid, int boid, long suplid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = objdata.getpaymentterms(coid, boid, suplid);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        [HttpGet]
        public ActionResult gettermsandconditions(int coid, int boid, long suplid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = objdata.gettermsandconditions(coid, boid, suplid);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        /// <summary>
        /// searchtype defaults to an empty string when omitted. search has no default and binds as
        /// null when absent.
        /// </summary>
        [HttpGet]
        public ActionResult getitemlistpo(int coid, int boid, string search, string searchtype = "")
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = objdata.getitemlistpo(coid, boid, search, searchtype);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        /// <summary>
        /// Same shape as getitemlistpo, with fyid and indentid passed in addition.
        /// </summary>
        [HttpGet]
        public ActionResult getindentwiseitems(int coid, int boid, int fyid, int indentid, string search, string searchtype = "")
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = objdata.getindentwiseitems(coid, boid, fyid, indentid, search, searchtype);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        [HttpGet]
        public ActionResult getpodata(int coid, int boid, int orderid, int revisedno = 0)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = new DataSet();
            // ds starts as an empty DataSet but is replaced by the business result, so the
            // response is whatever getpodata returns.
            ds = objdata.getpodata(coid, boid, orderid);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        [HttpGet]
        public ActionResult getporeviseddata(int coid, int boid, int orderid, int revisedno = 0)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = new DataSet();
            // revisedno defaults to 0 when the client omits it and is forwarded to
            // getporeviseddata.
            ds = objdata.getporeviseddata(coid, boid, orderid, revisedno);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        /// <summary>
        /// orderid is a long here, and amendmentno has no default, so an omitted value arrives as
        /// 0.
        /// </summary>
        [HttpGet]
        public ActionResult poprint(int coid, int boid, long orderid, int amendmentno)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = new DataSet();
            // The business method is named getpoprint, while the URL uses the action name poprint.
            ds = objdata.getpoprint(coid, boid, orderid, amendmentno);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }



        /// <summary>
        /// With nothing supplied, the defaults request page 1 of 10 rows sorted by listno
        /// descending, with userid 1 and supervisorid 0.
        /// </summary>
        [HttpGet]

        public ActionResult getvendorallocationappvllist(int coid, int boid, int userid = 1, int PageNumber = 1, int PageSize = 10, int supervisorid = 0, string sort = "listno", string sortorder = "desc", string search = "", string searchtype = "")
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = objdata.getvendorallocationappvllist(coid, boid, userid, PageNumber, PageSize, supervisorid, sort, sortorder, search, searchtype);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        /// <summary>
        /// listtype defaults to "U" when omitted and is passed as the last argument.
        /// </summary>
        [HttpGet]

        public ActionResult getvendorallocationlist(int coid, int boid, int userid = 1, int PageNumber = 1, int PageSize = 10, string sort = "listno", string sortorder = "desc", string search = "", string searchtype = "", string listtype = "U")
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            // PageNumber and PageSize are passed ahead of userid here, unlike this action's own
            // parameter order, so any edit to either signature must keep the argument positions
            // matched.
            DataSet ds = objdata.getvendorallocationlist(coid, boid, PageNumber, PageSize, userid, sort, sortorder, search, searchtype, listtype);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        /// <summary>
        /// No parameter has a default, so omitted paging values bind as 0 and omitted sort strings
        /// as null.
        /// </summary>
        [HttpGet]

        public ActionResult getsupplierlist(int PageNumber, int PageSize, string sort, string sortorder, int supplierid, int coid, int boid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = objdata.getsupplierlist(PageNumber, PageSize, sort, sortorder, supplierid, coid, boid);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        /// <summary>
        /// Unlike the vendor-allocation lists, PageSize defaults to 0 and sort and sortorder
        /// default to empty strings. suplid is read explicitly from the query string.
        /// </summary>
        [HttpGet]

        public ActionResult getpolist(int coid, int boid, int fyid, int PageNumber = 1, int PageSize = 0, string sort = "", string sortorder = "", string search = "", int deptid = 0, [FromQuery] long suplid = 0, int preparedby = 0, string fromdate = "", string todate = "", int isjobwork = 0)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            // Paging and sort arguments go first, followed by coid and boid, then the filters;
            // this differs from the action's parameter order.
            DataSet ds = objdata.getpolist(PageNumber, PageSize, sort, sortorder, coid, boid, search, fyid, deptid, suplid, preparedby, fromdate, todate, isjobwork);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        [HttpGet]

        public ActionResult getvalistitems(int coid, int boid, int fyid, int listid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            // listid selects the list whose items are returned for the given coid, boid and fyid.
            DataSet ds = objdata.getvalistitems(coid, boid, fyid, listid);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        [HttpGet]
        public ActionResult getvallistPOs(int coid, int boid, int fyid, int listid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            // Same inputs as getvalistitems, routed to the business call that returns the list's
            // POs.
            DataSet ds = objdata.getvallistPOs(coid, boid, fyid, listid);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        //--------------------------VENDOR ALLOCATION PORTION----------------//

        [HttpGet]
        public ActionResult getindentitems(int coid, int boid, int userid, string fromdate, string todate, int itemid = 0, string batchno = null, string jobno = null, long indentno = 0)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();
            // The code below reads Tables[0], Tables[1] and Tables[2] by index, so a result with
            // fewer than three tables throws before any response is built.
            DataSet ds = objdata.getindentitems(coid, boid, userid, fromdate, todate, itemid, batchno, jobno, indentno);

            // Collects one indentitems entry per row of Tables[0]. This list becomes the "headers"
            // part of the response.
            List<indentitems> fiilist = new List<indentitems>();

            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // Builds a DataTable.Select filter from the row's first column. For example, an
                // item row whose column 0 holds 42 gives "itemid= 42". Tables[1] and Tables[2]
                // must therefore each have a column named itemid, and the value is spliced in as
                // text, so it has to be a plain number.
                string filter2 = "itemid= " + dr.ItemArray[0];
                DataRow[] filtereindentitems = ds.Tables[1].Select(filter2);

                List<itemindents> itemindentlist = new List<itemindents>();

                // Tables[1] is read by position: column 0 is itemid, 1 indentid, 2 indentnumber, 3
                // indentdate, 4 quantityrequired, 5 quantityapproved, 6 batchno and 7 jobno. A
                // DBNull becomes an empty string and makes int.Parse, long.Parse or decimal.Parse
                // throw FormatException, which fails the whole request. decimal.Parse uses the
                // server's current culture.
                foreach (DataRow dr1 in filtereindentitems)
                {
                    itemindentlist.Add(new itemindents
                    {
                        itemid = int.Parse(dr1.ItemArray[0].ToString()),
                        indentid = long.Parse(dr1.ItemArray[1].ToString()),
                        indentnumber = long.Parse(dr1.ItemArray[2].ToString()),
                        indentdate = dr1.ItemArray[3].ToString(),
                        quantityrequired = decimal.Parse(dr1.ItemArray[4].ToString()),
                        quantityapproved = decimal.Parse(dr1.ItemArray[5].ToString()),
                        batchno = dr1.ItemArray[6].ToString(),
                        jobno = dr1.ItemArray[7].ToString()


                    });
                }

                // The same item filter is applied to Tables[2]. An item with no matching rows gets
                // empty indents or suppliers lists, never null.
                DataRow[] filteritemsuppliers = ds.Tables[2].Select(filter2);

                List<itemsuppliers> itemsupplierlist = new List<itemsuppliers>();

                foreach (DataRow dr2 in filteritemsuppliers)
                {
                    // Tables[2] is read out of column order: itemid from column 7, supplierid 3,
                    // supplier 4, gsTin 6, grnid 1, purchasedate 0, purchaserate 13,
                    // quantityreceived 11 and quantityrejected 12. It therefore needs at least 14
                    // columns. grnid and purchasedate stay as text.
                    itemsupplierlist.Add(new itemsuppliers
                    {
                        itemid = int.Parse(dr2.ItemArray[7].ToString()),
                        supplierid = int.Parse(dr2.ItemArray[3].ToString()),
                        supplier = dr2.ItemArray[4].ToString(),
                        gsTin = dr2.ItemArray[6].ToString(),
                        grnid = dr2.ItemArray[1].ToString(),
                        purchasedate = dr2.ItemArray[0].ToString(),
                        purchaserate = decimal.Parse(dr2.ItemArray[13].ToString()),
                        quantityreceived = decimal.Parse(dr2.ItemArray[11].ToString()),
                        quantityrejected = decimal.Parse(dr2.ItemArray[12].ToString())
                    }); ;
                }
                // Header fields come from columns 0 to 8 of Tables[0] in order, with the two
                // filtered lists attached as nested arrays.
                fiilist.Add(new indentitems
                {
                    itemid = int.Parse(dr.ItemArray[0].ToString()),
                    itemname = dr.ItemArray[1].ToString(),
                    itemcode = dr.ItemArray[2].ToString(),
                    oldcode = dr.ItemArray[3].ToString(),
                    gstid = int.Parse(dr.ItemArray[4].ToString()),
                    gstname = dr.ItemArray[5].ToString(),
                    hsncode = dr.ItemArray[6].ToString(),
                    quantityrequired = decimal.Parse(dr.ItemArray[7].ToString()),
                    quantityapproved = decimal.Parse(dr.ItemArray[8].ToString()),
                    indents = itemindentlist,
                    suppliers = itemsupplierlist
                });
            };



            // details carries the whole of Tables[2], unfiltered. Each supplier row therefore
            // appears twice in the response: once nested under its item and once here with all its
            // columns.
            DataTable dt = ds.Tables[2];


            dynamic Json = string.Empty;
            // The anonymous object gives the response the shape {"headers": [...], "details":
            // [...]}, with no indentation.
            Json = JsonConvert.SerializeObject(new { headers = fiilist, details = dt }, Formatting.None);
            return Content(Json, "application/json");


        }

        /// <summary>
        /// deptid, fromdate and todate are strings that default to null and are passed through
        /// unparsed.
        /// </summary>
        [HttpGet]

        public ActionResult getpolistforpassing(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "", string deptid = null, string fromdate = null, string todate = null)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = objdata.getpolistforpassing(PageNumber, PageSize, sort, sortorder, coid, boid, search, deptid, fromdate, todate);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        /// <summary>
        /// None of the eight parameters has a default, so omitted strings reach the business layer
        /// as null.
        /// </summary>
        [HttpGet]

        public ActionResult getpolistforknockoff(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string searchtype)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = objdata.getpolistforknockoff(PageNumber, PageSize, sort, sortorder, coid, boid, search, searchtype);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }


        /// <summary>
        /// Runs as a GET, with listid choosing the list and userid passed along to
        /// generatePOforVAL. Its DataSet result is returned as is.
        /// </summary>
        [HttpGet]

        public ActionResult generatePOforVAL(int coid, int boid, int fyid, int userid, int listid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = objdata.generatePOforVAL(coid, boid, fyid, userid, listid);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }


        /// <summary>
        /// itemid defaults to 0 when omitted.
        /// </summary>
        [HttpGet]

        public ActionResult getitemsuppliers(int coid, int boid, int userid, int itemid = 0)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = objdata.getitemsuppliers(coid, boid, userid, itemid);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        /// <summary>
        /// Takes only userid and listid, with no coid or boid, and returns the business DataTable
        /// as a bare JSON array.
        /// </summary>
        [HttpGet]

        public ActionResult confirmVendorAllocationList(int userid, int listid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataTable dt = objdata.confirmVendorAllocationList(userid, listid);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(dt);
            return Content(Json, "application/json");
        }


        //--------------------------END VENDOR ALLOCATION PORTION----------------//





        [HttpGet]

        public ActionResult getGRNforVoucherConfirmation(int coid, int boid, int fyid, string accesstoken)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            // accesstoken is forwarded to the business layer together with coid, boid and fyid.
            DataSet ds = objdata.getGRNforVoucherConfirmation(coid, boid, fyid, accesstoken);

            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        [HttpGet]

        public ActionResult getPuchaseVoucherDetail(int coid, int boid, int fyid, int grnid, string accesstoken)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            // grnid picks the record, and accesstoken is forwarded as in
            // getGRNforVoucherConfirmation.
            DataSet ds = objdata.getPuchaseVoucherDetail(coid, boid, fyid, grnid, accesstoken);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        /// <summary>
        /// DisableRequestSizeLimit lifts the server's request-body size limit for this action, so
        /// large item arrays can be posted. itemsarray arrives as a JSON array string, not as a
        /// bound model.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savevendorAllocationApproval(int coid, int boid, int userid, int listid, int level, string itemsarray, string remarks = "", string statementtype = "save")
        {
            // A missing itemsarray (null) makes DeserializeObject throw ArgumentNullException
            // before anything is saved.
            List<VendorApprovalItemList> itemslst = JsonConvert.DeserializeObject<List<VendorApprovalItemList>>(itemsarray);


            CommonFunctions commonFunctions = new CommonFunctions();
            // The list becomes one DataTable, so every item travels to the business layer in a
            // single parameter.
            DataTable itemdt = commonFunctions.ToDataTable(itemslst);


            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();
            // remarks defaults to an empty string and statementtype to "save". Both are forwarded
            // unchanged with level and listid.
            DataTable ds = objdata.savevendorAllocationApproval(coid, boid, userid, listid, level, itemdt, remarks, statementtype);



            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }



        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saveVendorAllocationList(string entrytype, int userid, string listheader, string listdetail)
        {
            // listheader and listdetail are separate JSON arrays. Even the header is parsed as a
            // list, and both tables go to the business layer in one call.
            List<listheadermodel> listheaderlst = JsonConvert.DeserializeObject<List<listheadermodel>>(listheader);
            List<listdetailmodel> listdetaillst = JsonConvert.DeserializeObject<List<listdetailmodel>>(listdetail);

            CommonFunctions commonFunctions = new CommonFunctions();
            DataTable lstheaderdt = commonFunctions.ToDataTable(listheaderlst);
            DataTable listdtldt = commonFunctions.ToDataTable(listdetaillst);

            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();
            DataTable ds = objdata.saveVendorAllocationList(entrytype, userid, lstheaderdt, listdtldt);



            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        /// <summary>
        /// Eight JSON array strings arrive together with entrytype, userid, directpo and fyid.
        /// userid and directpo stay strings and are forwarded unconverted.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savepurchaseorder(string entrytype, string userid, string poheaderarray, string podetailarray, string paymenttermarray, string termsandconditionarray, string deliveryschedulearray, string directpo, string pofollowuparray, string poleviesarray, string indentdetailarray, int fyid)
        {
            try
            {
                // Every array parameter must be present: a null string throws here, before any
                // table is built or InsertUpdatepo is reached.
                List<poheadermodel> poheaderlist = JsonConvert.DeserializeObject<List<poheadermodel>>(poheaderarray);
                List<podetailmodel> podetaillist = JsonConvert.DeserializeObject<List<podetailmodel>>(podetailarray);
                List<paymenttermmodel> paymenttermlist = JsonConvert.DeserializeObject<List<paymenttermmodel>>(paymenttermarray);
                List<termsandconditionsmodel> termsandcoditionlist = JsonConvert.DeserializeObject<List<termsandconditionsmodel>>(termsandconditionarray);
                List<deliveryschedulemodel> deliveryschedulelist = JsonConvert.DeserializeObject<List<deliveryschedulemodel>>(deliveryschedulearray);
                List<pofollowupmodel> pofollowuplist = JsonConvert.DeserializeObject<List<pofollowupmodel>>(pofollowuparray);
                List<poleviesmodel> podeleviesmodel = JsonConvert.DeserializeObject<List<poleviesmodel>>(poleviesarray);
                List<indentsdetailmodel> indentdetailslist = JsonConvert.DeserializeObject<List<indentsdetailmodel>>(indentdetailarray);

                CommonFunctions commonFunctions = new CommonFunctions();
                Purchase objdata = new Purchase();

                // Each list is converted separately, keeping a one-to-one pairing between incoming
                // arrays and outgoing tables.
                DataTable poheaderdt = commonFunctions.ToDataTable(poheaderlist);
                DataTable podetaildt = commonFunctions.ToDataTable(podetaillist);
                DataTable paymenttermdt = commonFunctions.ToDataTable(paymenttermlist);
                DataTable termandconditiondt = commonFunctions.ToDataTable(termsandcoditionlist);
                DataTable deliveryScheduledt = commonFunctions.ToDataTable(deliveryschedulelist);
                DataTable pofollowupdt = commonFunctions.ToDataTable(pofollowuplist);
                DataTable poleviesdt = commonFunctions.ToDataTable(podeleviesmodel);
                DataTable indentdetaildt = commonFunctions.ToDataTable(indentdetailslist);

                // The eight tables are passed in a fixed positional order alongside entrytype,
                // userid, fyid and directpo. The single result table is what the client receives.
                DataTable ds = objdata.InsertUpdatepo(entrytype, userid, fyid, poheaderdt, podetaildt, paymenttermdt, termandconditiondt, deliveryScheduledt, directpo, pofollowupdt, poleviesdt, indentdetaildt);

                dynamic Json = string.Empty;
                Json = JsonConvert.SerializeObject(ds);
                return Content(Json, "application/json");
            }
            catch (Exception)
            {

                // A bare throw rethrows the caught exception with its original stack trace, so
                // callers see the same failure as if there were no try block.
                throw;
            }
        }

        [HttpPost]

        public ActionResult updatepurchasefollowup(string entrytype, int orderid, string pofollowuparray)
        {
            // Takes the same pofollowupmodel array shape as savepurchaseorder, but applies it with
            // only entrytype and orderid.
            List<pofollowupmodel> pofollowuplist = JsonConvert.DeserializeObject<List<pofollowupmodel>>(pofollowuparray);



            CommonFunctions commonFunctions = new CommonFunctions();
            Purchase objdata = new Purchase();
            DataTable pofollowupdt = commonFunctions.ToDataTable(pofollowuplist);
            DataTable ds = objdata.updatepurchasefollowup(entrytype, orderid, pofollowupdt);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        [HttpPost]

        public ActionResult savepopassing(string userid, string coid, string boid, string orderid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();
            // All four identifiers arrive as strings and are passed to the business layer
            // unconverted.
            DataTable ds = objdata.savepopassing(userid, coid, boid, orderid);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        [HttpPost]

        public ActionResult savepoknockoff(string userid, string coid, string boid, string orderid, string iscancelled = "")
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();
            // iscancelled defaults to an empty string when omitted and is forwarded as is.
            DataTable ds = objdata.savepoknockoff(userid, coid, boid, orderid, iscancelled);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        [HttpGet]
        public ActionResult getpreaperbyandsupplier(int coid, int boid, int fyid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            // The business method called is getposupplierandby, while the URL uses the action name
            // getpreaperbyandsupplier.
            DataSet ds = objdata.getposupplierandby(coid, boid, fyid);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        /// <summary>
        /// Filters arrive as strings with defaults. For example, partyid and itemid become "0" and
        /// reportid becomes "4" when omitted, and all of them go through unchanged.
        /// </summary>
        [HttpGet]
        public ActionResult getpurchasereportdata(int coid, int boid, int fyid, string fromdate, string todate, string status = "", string partyid = "0", string itemid = "0", string reportid = "4", string supplierid = "", string preparedby = "")
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            DataSet ds = objdata.getpurchasereportdata(coid, boid, fyid, fromdate, todate, status, partyid, itemid, reportid, supplierid, preparedby);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

        [HttpPost]

        [DisableRequestSizeLimit]
        public ActionResult updatePurchaseVoucher(int coid, int boid, int fyid, int userid, string data, string accesstoken = null)
        {
            // data is a JSON array of purchaseEdit rows, converted into one table for
            // updatePurchaseVoucher.
            List<purchaseEdit> dtllist = JsonConvert.DeserializeObject<List<purchaseEdit>>(data);

            CommonFunctions commonFunctions = new CommonFunctions();
            DataTable dtldt = commonFunctions.ToDataTable(dtllist);


            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            // accesstoken is optional and defaults to null when not sent.
            DataTable dt = objdata.updatePurchaseVoucher(coid, boid, fyid, userid, dtldt, accesstoken);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(dt);
            return Content(Json, "application/json");
        }
       

        [HttpPost]

        [DisableRequestSizeLimit]
        public ActionResult ConfirmPurchaseVoucherByAccount(int coid, int boid, int fyid, int grnid, int subtrantype, string accesstoken = null)
        {

            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();

            // Takes no arrays: only the identifiers, subtrantype and the optional accesstoken are
            // posted, and the business result table is returned.
            DataTable dt = objdata.ConfirmPurchaseVoucherByAccount(coid, boid, fyid, grnid, subtrantype, accesstoken);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(dt);
            return Content(Json, "application/json");
        }


        [HttpPost]

        public ActionResult savevendorpriority(string userid, string coid, string boid, string dtlarray)
        {
            GalsaTo.BusinessLayer.MaterialManagement.Purchase objdata = new GalsaTo.BusinessLayer.MaterialManagement.Purchase();


            // dtlarray is deserialized into vendorpriority rows, and a null string throws as in
            // the other save actions.
            List<vendorpriority> detaillist = JsonConvert.DeserializeObject<List<vendorpriority>>(dtlarray);

            CommonFunctions commonFunctions = new CommonFunctions();
            DataTable dtldt = commonFunctions.ToDataTable(detaillist);

            // The detail table is sent together with userid, coid and boid, all of which are still
            // strings.
            DataTable ds = objdata.savevendorpriority(userid, coid, boid, dtldt);
            dynamic Json = string.Empty;
            Json = JsonConvert.SerializeObject(ds);
            return Content(Json, "application/json");
        }

    }
}
