/*
 * Serves stock-transfer and vendor-directory endpoints and declares the row shapes their JSON
 * input binds to. Both controllers follow one pattern: each action creates a new stktransfer or
 * Venddirectory object and forwards its parameters. The resulting DataSet or DataTable is
 * serialized by Json.NET and returned as application/json text. Save actions receive their rows as
 * JSON strings and deserialize them into the model lists declared here. Each list is converted
 * with CommonFunctions.ToDataTable, and the tables go in a fixed positional order to an
 * insert-or-update method. The rgp model classes at the top are string-only shapes with no logic,
 * and nothing is cached or shared between requests.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Cors;
using GalsaTo.BusinessLayer.MaterialManagement;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Net.Http;
using GalsaTo.BusinessLayer;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.FileProviders;
using Microsoft.AspNetCore.StaticFiles;
using System.Net.Mime;
using System.Net.Mail;
using Microsoft.AspNetCore.Http;



namespace GalsaTo.Controllers.MaterialMgmt
{
    #region Goods Return Receipt Note

    /// <summary>
    /// Line of an rgp whose quantities are split into qtysent and three qtyrecd fields. All values
    /// are strings, so no sums or cross-checks between them happen in this class.
    /// </summary>
    public class rgpdetailmodel
    {
        public string id { get; set; }
        public string rgpid { get; set; }
        public string itemid { get; set; }
        public string qtysent { get; set; }
        public string rate { get; set; }
        public string brandid { get; set; }
        public string approxvalue { get; set; }
        public string qtyrecdunused { get; set; }
        public string qtyrecdwoff { get; set; }
        public string qtyrecdrejected { get; set; }
        public string itemspecification { get; set; }
    }

    /// <summary>
    /// Per-item line keyed by rgpid and itemid. expecteddate is held as text in whatever form the
    /// client sends.
    /// </summary>
    public class rgpdetailreturnmodel
    {
        public string id { get; set; }
        public string rgpid { get; set; }
        public string itemid { get; set; }
        public string qty { get; set; }
        public string brandid { get; set; }
        public string expecteddate { get; set; }
        public string itemspecification { get; set; }
    }

    /// <summary>
    /// Header shape for rgprecdback, carrying the scope ids coid, boid and fyid alongside party,
    /// transport, vehicle and store values, all as strings.
    /// </summary>
    public class rgprecdbackheadermodel
    {
        public string rgpid { get; set; }
        public string rgpno { get; set; }
        public string returndate { get; set; }
        public string orderid { get; set; }
        public string partyid { get; set; }
        public string intime { get; set; }
        public string transportid { get; set; }
        public string vehicletypeid { get; set; }
        public string vehiclename { get; set; }
        public string vehicleno { get; set; }
        public string userid { get; set; }
        public string deptid { get; set; }
        public string storeid { get; set; }
        public string boid { get; set; }
        public string coid { get; set; }
        public string fyid { get; set; }
        public string remarks { get; set; }
        public string employeeid { get; set; }
    }
    /// <summary>
    /// Detail shape for rgprecdback, with only rgpid, itemid and qtyreceived per row.
    /// </summary>
    public class rgprecdbackdetailmodel
    {
        public string rgpid { get; set; }
        public string itemid { get; set; }
        public string qtyreceived { get; set; }
    }
    #endregion

    #region Store Transfer

    /// <summary>
    /// Two route templates apply: api/MaterialManagement/stktransfer/{action} reaches each action
    /// by name, while the api/stktransfer template has no action segment. Actions below that lack
    /// an HTTP method attribute answer any verb.
    /// </summary>
    [Route("api/[controller]")]
    [Route("api/MaterialManagement/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class stktransferController : ControllerBase
    {

        #region To Get StkTransfer Data

        /// <summary>
        /// Fetches data for stktransferid within coid/boid. ModelState is not checked, so a missing
        /// or non-numeric id binds as 0 and is passed on.
        /// </summary>
        [HttpGet]
        public ActionResult getstktransferdata(int coid, int boid, int stktransferid)
        {
            stktransfer cm = new stktransfer();
            DataSet da = cm.getstktransferdata(coid, boid, stktransferid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(da);

            return Content(json, "application/json");

        }

        #endregion

        #region to get stktransfer common api

        /// <summary>
        /// Has no HTTP method attribute, so it matches GET, POST or any other verb. fyid is passed
        /// along with coid and boid.
        /// </summary>
        public ActionResult commonapistktransfer(int coid, int boid, int fyid)
        {
            stktransfer cm = new stktransfer();
            DataSet da = cm.commonapistktransfer(coid, boid, fyid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(da);

            return Content(json, "application/json");

        }
#endregion

        #region to get last stktransferno

        /// <summary>
        /// Also accepts any verb, and returns whatever getlaststktransferno yields for the coid,
        /// boid and fyid scope, serialized as a DataSet.
        /// </summary>
        public ActionResult getlaststktransferno(int coid, int boid, int fyid)
        {
            stktransfer st = new stktransfer();
            DataSet ds = st.getlaststktransferno(coid, boid, fyid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);

            return Content(json, "application/json");

        }
        #endregion

        #region To Get StkTransfer List
        /// <summary>
        /// Passes ten values by position: paging, sorting, search text, tfrtype, isconfirmed and
        /// deptid. isconfirmed and deptid are ints, so an absent value arrives as 0, while absent
        /// strings arrive as null.
        /// </summary>
        public ActionResult getstktransferlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string tfrtype, int isconfirmed, int deptid)

        {
            stktransfer st = new stktransfer();
            DataSet ds = st.getstktransferlist(PageNumber, PageSize, sort, sortorder, coid, boid, search, tfrtype, isconfirmed, deptid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);

            return Content(json, "application/json");
        }

        #endregion

        #region To Get Pending StkReq Data

        /// <summary>
        /// Reads data for stkreqnid within coid/boid, using the same int binding as the other
        /// reads, so a missing id becomes 0.
        /// </summary>
        public ActionResult getstkreqdata(int coid, int boid, int stkreqnid)
        {
            stktransfer cm = new stktransfer();
            DataSet da = cm.getstkreqdata(coid, boid, stkreqnid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(da);

            return Content(json, "application/json");

        }

        #endregion

        #region To Save StkTransfer Data 

        [HttpPost]
        [DisableRequestSizeLimit]
       
        public ActionResult savestktransfer(string entrytype, string userid, string tfrtype, string stktransferheaderarray, string stktransferdetailarray, string stkbatchwisearray,int irdid)
        {
            // contactList here holds the stktransferheadermodel rows and contentList the
            // stktransferdetailmodel rows. All three arrays must be valid JSON arrays, or
            // deserialization throws before anything is saved.
            List<stktransferheadermodel> contactList = JsonConvert.DeserializeObject<List<stktransferheadermodel>>(stktransferheaderarray);
            List<stktransferdetailmodel> contentList = JsonConvert.DeserializeObject<List<stktransferdetailmodel>>(stktransferdetailarray);
            List<newissuancebatchwise> stkbatchwiselist = JsonConvert.DeserializeObject<List<newissuancebatchwise>>(stkbatchwisearray);

            CommonFunctions cf = new CommonFunctions();
            stktransfer cm = new stktransfer();

            // dt1 is the header table and dt the detail table. Insertupdatestktransfer receives
            // header, detail and then batch-wise tables in that order, followed by irdid, so the
            // argument order must match its parameters.
            DataTable dt1 = cf.ToDataTable(contactList);
            DataTable dt = cf.ToDataTable(contentList);
            DataTable dt2 = cf.ToDataTable(stkbatchwiselist);

            // entrytype, userid and tfrtype are forwarded as given. tfrtype is also a field of
            // each header row, and this method does not check that the two agree.
            DataTable data = cm.Insertupdatestktransfer(entrytype, userid, tfrtype, dt1, dt, dt2, irdid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(data);

            return Content(json, "application/json");
        }
        #endregion

        #region To print stktransfer Data

        /// <summary>
        /// Takes the same inputs as getstktransferdata but reads through printstktransfer instead.
        /// </summary>
        [HttpGet]
        public ActionResult printstktransferdata(int coid, int boid, int stktransferid)
        {
            stktransfer cm = new stktransfer();
            DataSet da = cm.printstktransfer(coid, boid, stktransferid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(da);

            return Content(json, "application/json");

        }

        #endregion


        #region to confirm the stock

        /// <summary>
        /// Takes every id as a string, so unlike the GET actions nothing is coerced to 0; an absent
        /// value reaches stockconfirm as null.
        /// </summary>
        [HttpPost]
        public ActionResult stockconfirm(string userid, string coid, string boid, string stktrnsfrid)
        {
            stktransfer cm = new stktransfer();
            DataTable da = cm.stockconfirm(userid,coid,boid,stktrnsfrid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(da);

            return Content(json, "application/json");
        }
        #endregion

        /// <summary>
        /// Nested inside the controller, so code outside this class refers to it as
        /// stktransferController.stktransferheadermodel. Rows come from stktransferheaderarray and
        /// become the first table passed to Insertupdatestktransfer.
        /// </summary>
        public class stktransferheadermodel
        {
            public string stktransferid { get; set; }
            public string stktransferno { get; set; }
            public string manualslipno { get; set; }
            public string departmentid { get; set; }
            public string receivingstoreid { get; set; }
            public string issuingstoreid { get; set; }
            public string remarks { get; set; }
            public string coid { get; set; }
            public string boid { get; set; }
            public string fyid { get; set; }
            public string stktransferdate { get; set; }
            public string tfrtype { get; set; }

            public string requestid { get; set; }

        }
        /// <summary>
        /// Detail row of a transfer. Batch values (arno, batchno, batchmfgdate, batchexpdate)
        /// travel on each row as strings, alongside quantity and writeoffqty.
        /// </summary>
        public class stktransferdetailmodel
        {
            public string id { get; set; }
            public string stktransferid { get; set; }
            public string itemid { get; set; }
            public string quantity { get; set; }
            public string arno { get; set; }
            public string batchno { get; set; }
            public string batchmfgdate { get; set; }
            public string batchexpdate { get; set; }
            public string remarks { get; set; }
            public string issuingunit { get; set; }
            public string oldcode { get; set; }
            public string writeoffqty { get; set; }
        }
        /// <summary>
        /// Batch-wise row passed as the third table to Insertupdatestktransfer. Each row carries
        /// its own coid, boid, storeid and audit fields from createdby through modifiedon, all as
        /// strings.
        /// </summary>
        public class newissuancebatchwise
        {
            public string id { get; set; }
            public string trntypeid { get; set; }
            public string trntype { get; set; }
            public string refid { get; set; }
            public string itemid { get; set; }
            public string issuedquantity { get; set; }
            public string brandid { get; set; }
            public string arnumber { get; set; }
            public string batchno { get; set; }
            public string expirydate { get; set; }
            public string mfgdate { get; set; }
            public string coid { get; set; }
            public string boid { get; set; }
            public string createdby { get; set; }
            public string createdon { get; set; }
            public string modifiedby { get; set; }
            public string modifiedon { get; set; }
            public string storeid { get; set; }
            public string grnno { get; set; }
            public string grndate { get; set; }
            public string supplier { get; set; }
            public string suplid { get; set; }
        }
    }
    #endregion


    #region vendordirectory
    /// <summary>
    /// Uses the same two route templates as stktransferController, but here every action has an
    /// explicit HTTP method attribute.
    /// </summary>
    [Route("api/[controller]")]
    [Route("api/MaterialManagement/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class VendorDirectoryController : ControllerBase
    {
        /// <summary>
        /// coid, boid, fyid and userid bind as ints and default to 0 when absent before reaching
        /// getcommonapidata.
        /// </summary>
        [HttpGet]
        public ActionResult getvendircommonapi(int coid, int boid, int fyid, int userid)
        {
            Venddirectory cm = new Venddirectory();
            DataSet da = cm.getcommonapidata(coid, boid, fyid, userid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(da);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Saves a vendor header list and its detail list in one call. The scope ids arrive as
        /// separate strings rather than being read from the rows, even though vendordirctory and
        /// vendordirectorydtl also carry coid and boid.
        /// </summary>
        [HttpPost]
        public ActionResult Savevendordirectory(string statementtype, string hdrdata, string dtldata, string coid, string boid, string fyid, string userid)
        {
            List<vendordirctory> contactList = JsonConvert.DeserializeObject<List<vendordirctory>>(hdrdata);
            List<vendordirectorydtl> contentList1 = JsonConvert.DeserializeObject<List<vendordirectorydtl>>(dtldata);
            CommonFunctions cf = new CommonFunctions();
            Venddirectory pp = new Venddirectory();
            // The header table goes before the detail table in the InsertUpdatedirectory call,
            // followed by coid, boid, fyid and userid.
            System.Data.DataTable dt = cf.ToDataTable(contactList);
            System.Data.DataTable dt1 = cf.ToDataTable(contentList1);
            System.Data.DataTable data = pp.InsertUpdatedirectory(statementtype, dt,dt1, coid,boid,fyid,userid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(data);
            return Content(json, "application/json");
        }

        /// <summary>
        /// type and search are forwarded as raw strings, null when absent, while the int paging and
        /// scope values fall back to 0.
        /// </summary>
        [HttpGet]
        public ActionResult getvendordirectorylist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string type, string search)
        {
            Venddirectory cm = new Venddirectory();
            DataSet da = cm.getvendorlist(PageNumber, PageSize, sort, sortorder, coid, boid, type, search);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(da);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Unlike the list action, every id here is a string, so missing values reach getvendordata
        /// as null instead of 0.
        /// </summary>
        [HttpGet]
        public ActionResult getvendordirdata(string coid, string boid, string userid, string fyid, string dirid)
        {
            Venddirectory cm = new Venddirectory();
            DataSet da = cm.getvendordata(coid, boid, userid, fyid,dirid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(da);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Takes the same int parameters as getvendircommonapi but reads through
        /// getreqitemcommonapi.
        /// </summary>
        [HttpGet]
        public ActionResult getreqitemcommonapi(int coid, int boid, int fyid, int userid)
        {
            Venddirectory cm = new Venddirectory();
            DataSet da = cm.getreqitemcommonapi(coid, boid, fyid, userid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(da);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Saves requestitemcode rows from a single JSON array. statementtype and the scope strings
        /// are forwarded unchanged to InsertUpdatereqitem.
        /// </summary>
        [HttpPost]
        public ActionResult Savereqitem(string statementtype, string arraydata,  string coid, string boid, string fyid, string userid)
        {
            List<requestitemcode> contactList = JsonConvert.DeserializeObject<List<requestitemcode>>(arraydata);
            CommonFunctions cf = new CommonFunctions();
            Venddirectory pp = new Venddirectory();
            System.Data.DataTable dt = cf.ToDataTable(contactList);
            System.Data.DataTable data = pp.InsertUpdatereqitem(statementtype, dt, coid, boid, fyid, userid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(data);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Paged list with a search string but no type filter, unlike getvendordirectorylist.
        /// </summary>
        [HttpGet]
        public ActionResult getreqitemlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid,  string search)
        {
            Venddirectory cm = new Venddirectory();
            DataSet da = cm.getreqitemlist(PageNumber, PageSize, sort, sortorder, coid, boid, search);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(da);
            return Content(json, "application/json");
        }
        /// <summary>
        /// reqitmid, like the other ids here, is a string and is not parsed before reaching
        /// getreqitemdata.
        /// </summary>
        [HttpGet]
        public ActionResult getreqitemdata(string coid, string boid, string userid, string fyid, string reqitmid)
        {
            Venddirectory cm = new Venddirectory();
            DataSet da = cm.getreqitemdata(coid, boid, userid, fyid, reqitmid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(da);
            return Content(json, "application/json");
        }
        /// <summary>
        /// type is passed with search to getvendoritems, which decides what the returned DataSet
        /// holds.
        /// </summary>
        [HttpGet]
        public ActionResult getvendororItem(string coid, string boid, string userid, string type, string search)
        {
            Venddirectory cm = new Venddirectory();
            DataSet da = cm.getvendoritems(coid, boid, userid, type, search);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(da);
            return Content(json, "application/json");
        }

    }
    /// <summary>
    /// Row shape for Savereqitem, holding the item's description, code, uomid and itemtype plus
    /// audit fields, all as strings.
    /// </summary>
    public class requestitemcode
    {
        public string id { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string date { get; set; }
        public string time { get; set; }
        public string deptid { get; set; }
        public string userid { get; set; }
        public string itemdesc { get; set; }
        public string itemcode { get; set; }
        public string uomid { get; set; }
        public string itemtype { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }
    /// <summary>
    /// Header row for Savevendordirectory with party, address and contact fields. Its coid and boid
    /// are separate from the coid and boid parameters of that action.
    /// </summary>
    public class vendordirctory
    {
        public string id { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string vendortype { get; set; }
        public string partyname { get; set; }
        public string address1 { get; set; }
        public string address2 { get; set; }
        public string country { get; set; }

        public string state { get; set; }
        public string city { get; set; }
        public string mobile { get; set; }
        public string otherphone { get; set; }
        public string contactperson { get; set; }
        public string email { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
       
    }
    /// <summary>
    /// Detail row for Savevendordirectory. directoryid, rate and leadtime are text, so no number or
    /// format is checked here.
    /// </summary>
    public class vendordirectorydtl
    {
        public string id { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string directoryid { get; set; }
        public string itemname { get; set; }
        public string techspecs { get; set; }
        public string type { get; set; }
        public string brand { get; set; }
        public string rate { get; set; }
        public string leadtime { get; set; }
        public string vendorstatusid { get; set; }
        public string infosourceid { get; set; }
        public string remarks { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }
    #endregion

}
