/*
 * HTTP endpoints for invoice, PI and DrCrNote operations, each passing the request straight to a
 * new SOPINVOICE business object and returning its result as JSON. No state is kept between
 * requests, so calls can come in any order. Read actions forward their query values unchanged and
 * serialize the returned DataSet or DataTable with Newtonsoft. Save actions take JSON array
 * strings, deserialize them into the model classes below, turn each list into a DataTable and pass
 * all the tables in one call. Those model classes fix the JSON field names a client must send.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using GalsaTo.BusinessLayer.SOP;
using System.Collections.Generic;
using System.Data;

namespace GalsaTo.Controllers.SOP
{
    /// <summary>
    /// The [controller] token resolves to SOPINVOICE, so getinvoicedata is reached at
    /// api/SOP/SOPINVOICE/getinvoicedata?coid=1&amp;boid=2&amp;invid=3. Actions return
    /// ContentResult with their own content type, so Produces does not change the output.
    /// AllowAnyOrigin has to be registered as a CORS policy under exactly that name. There is no
    /// ApiController attribute, so a missing or non-numeric int query value does not reject the
    /// request: binding leaves it at 0 and the action runs with 0.
    /// </summary>
    [Produces("application/json")]
    [Route("api/SOP/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class SOPINVOICEController : Controller
    {
        /// <summary>
        /// Newtonsoft writes a DataSet as an object with one property per table, named by TableName
        /// and holding an array of row objects. A set with tables Table and Table1 becomes
        /// {"Table":[...],"Table1":[...]}, and a null result is written as the text null.
        /// </summary>
        [HttpGet]
        public ActionResult getinvoicedata(int coid, int boid, int invid)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataSet ds = new DataSet();
            ds = obj.getinvoicedata(coid, boid, invid);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Submission runs over GET: all six values come from the query string and go to
        /// submitinvoice in the same order. issubmit is forwarded as raw text, not as a bool.
        /// </summary>
        [HttpGet]
        public ActionResult submitinvoice(int coid, int boid, int fyid, int userid, int id, string issubmit)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataSet ds = new DataSet();
            ds = obj.submitinvoice(coid, boid, fyid, userid, id, issubmit);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// oaid is a string here, unlike the int ids beside it, so whatever text the client sends
        /// reaches getcustomerorderitems untouched.
        /// </summary>
        [HttpGet]
        public ActionResult getcustomerorderitems(int coid, int boid, string oaid)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataSet ds = new DataSet();
            ds = obj.getcustomerorderitems(coid, boid, oaid);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// ordertype is an int in this action but a string in getordertypecustomers below.
        /// </summary>
        [HttpGet]
        public ActionResult getcustomerorders(int coid, int boid, int customerid, int ordertype)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataSet ds = new DataSet();
            ds = obj.getcustomerorders(coid, boid, customerid, ordertype);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Same parameters as getcustomerorders; the only difference between the two routes is
        /// which business method they call.
        /// </summary>
        [HttpGet]
        public ActionResult getcustomerordersPI(int coid, int boid, int customerid, int ordertype)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataSet ds = new DataSet();
            ds = obj.getcustomerordersPI(coid, boid, customerid, ordertype);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// The result is a DataTable rather than a DataSet, so the JSON is a bare array of row
        /// objects: one row with id 5 serializes as [{"id":5}]. ids is forwarded as one string
        /// without being split here.
        /// </summary>
        [HttpGet]
        public ActionResult confirmProformaInvoice(int coid, int boid, int userid, string ids)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataTable dt = new DataTable();
            dt = obj.confirmProformaInvoice(coid, boid, userid, ids);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        /// <summary>
        /// ordertype arrives as text and is not parsed, so 1 and 01 reach the business layer as two
        /// different strings.
        /// </summary>
        [HttpGet]
        public ActionResult getordertypecustomers(int coid, int boid, string ordertype)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataSet ds = new DataSet();
            ds = obj.getordertypecustomers(coid, boid, ordertype);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// The query key here is custid, not customerid as in the order actions.
        /// </summary>
        [HttpGet]
        public ActionResult getcustomersinvoice(int coid, int boid, int custid)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataSet ds = new DataSet();
            ds = obj.getcustomersinvoice(coid, boid, custid);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// getmaxorderno yields a DataTable, so its JSON is an array, while getmaxpino below yields
        /// a DataSet, so its JSON is an object keyed by table name. Clients must read the two
        /// shapes differently.
        /// </summary>
        [HttpGet]
        public ActionResult getmaxorderno(int coid, int boid, int fyid)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataTable dt = new DataTable();
            dt = obj.getmaxorderno(coid, boid, fyid);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        [HttpGet]
        public ActionResult getmaxpino(int coid, int boid, int fyid)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataSet ds = new DataSet();
            ds = obj.getmaxpino(coid, boid, fyid);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// The route uses the action name, so the URL ends in getpaymentterms even though the
        /// business method is Getpytterms.
        /// </summary>
        [HttpGet]
        public ActionResult getpaymentterms(int coid, int boid)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataSet ds = new DataSet();
            ds = obj.Getpytterms(coid, boid);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Paging, sorting and search values are passed through in the same positional order
        /// without checks. A missing PageNumber or PageSize therefore reaches getinvoicelist as 0.
        /// </summary>
        [HttpGet]
        public ActionResult getinvoicelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int fyid, string search, string type, string searchtype)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataSet ds = new DataSet();
            ds = obj.getinvoicelist(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, search, type, searchtype);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Routed as getdocumentsreqd while calling Getdocreqd.
        /// </summary>
        [HttpGet]
        public ActionResult getdocumentsreqd(int coid, int boid)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataSet ds = new DataSet();
            ds = obj.Getdocreqd(coid, boid);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// No HTTP verb attribute, so under attribute routing this action answers any method, GET
        /// and POST alike.
        /// </summary>
        public ActionResult cancelinvoice(int coid, int boid, int invid)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataSet ds = new DataSet();
            ds = obj.cancelinvoice(coid, boid, invid);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Without [FromBody] each string parameter is bound from the form, route or query.
        /// DisableRequestSizeLimit lifts the server's body size limit for this action, which lets
        /// large array payloads be posted.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saveinvoice(string entrytype, string userid, string invoiceheaderArray, string invoicedetailArray, string itembatcharray, string leviesarray, string lcarray, string expcarriagearray, string paymentterms, string transportarray, string packinglistarray)
        {
            // One converter instance serves all nine lists below.
            CommonFunctions clsCommonFunc = new CommonFunctions();
            // Every array parameter must be sent. A missing one binds as null, and Newtonsoft
            // throws on null input. Because all nine deserializations run before the save, one
            // missing array stops the request before anything reaches InsertUpdateinvoice. A
            // single header is still sent as a JSON array, since it is read as a list.
            List<SOPINVOICEheadermodel> obj = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SOPINVOICEheadermodel>>(invoiceheaderArray);
            List<SOPINVOICEdetailmodel> det = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SOPINVOICEdetailmodel>>(invoicedetailArray);
            // itembatchdetailsmodel has int and decimal properties, so text that does not convert,
            // such as "abc" for qty, makes this line throw. A numeric string like "2.5" becomes
            // 2.5.
            List<itembatchdetailsmodel> bat = Newtonsoft.Json.JsonConvert.DeserializeObject<List<itembatchdetailsmodel>>(itembatcharray);
            // levies and lc also use long, int and decimal fields, so the same conversion rules
            // apply to these arrays.
            List<levies> lev = Newtonsoft.Json.JsonConvert.DeserializeObject<List<levies>>(leviesarray);
            List<lc> lctbl = Newtonsoft.Json.JsonConvert.DeserializeObject<List<lc>>(lcarray);
            List<expcarriage> exp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<expcarriage>>(expcarriagearray);
            // paymentterms names both the string parameter and a model type; the
            // namespace-qualified form refers to the type.
            List<GalsaTo.Controllers.SOP.paymentterms> pyt = Newtonsoft.Json.JsonConvert.DeserializeObject<List<GalsaTo.Controllers.SOP.paymentterms>>(paymentterms);
            List<SOPtransportmodel> trns = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SOPtransportmodel>>(transportarray);
            List<SOPpackinglistmodel> packlst = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SOPpackinglistmodel>>(packinglistarray);
            SOPINVOICE buc = new SOPINVOICE();
            // The tables are built in list order and passed to InsertUpdateinvoice by position.
            // Every argument is a DataTable, so swapping two of them would compile without error
            // and pass one table where another is expected.
            DataTable headertbl = clsCommonFunc.ToDataTable(obj);
            DataTable dettbl = clsCommonFunc.ToDataTable(det);
            DataTable battbl = clsCommonFunc.ToDataTable(bat);
            DataTable levtbl = clsCommonFunc.ToDataTable(lev);
            DataTable lctb = clsCommonFunc.ToDataTable(lctbl);
            DataTable exptbl = clsCommonFunc.ToDataTable(exp);
            DataTable pttbl = clsCommonFunc.ToDataTable(pyt);
            DataTable transporttbl = clsCommonFunc.ToDataTable(trns);
            DataTable packingtbl = clsCommonFunc.ToDataTable(packlst);

            // entrytype and userid go through as received strings; the single returned DataTable
            // is serialized as a JSON array.
            DataTable dt = buc.InsertUpdateinvoice(entrytype, userid, headertbl, dettbl, battbl, levtbl, lctb, exptbl, pttbl, transporttbl, packingtbl);

            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        /// <summary>
        /// No verb attribute, so any HTTP method reaches it. coid, boid, fyid and userid stay
        /// strings here instead of ints.
        /// </summary>
        public ActionResult saveinvoicepassing(string userid, string coid, string boid, string fyid, string invoicepassingdetail)
        {
            // invoicepassingdetail must be a JSON array of objects with an invid field:
            // [{"invid":"12"},{"invid":"13"}] gives two rows.
            List<invoicepassingdetailmodel> transresjson = Newtonsoft.Json.JsonConvert.DeserializeObject<List<invoicepassingdetailmodel>>(invoicepassingdetail);
            SOPINVOICE buc = new SOPINVOICE();
            CommonFunctions clsCommonFunc = new CommonFunctions();
            DataTable invoicepassingdetailtbl = clsCommonFunc.ToDataTable(transresjson);

            // The business layer returns a string, not a table. Serializing a string wraps it as a
            // JSON string literal, so ok comes back as "ok" with quotes.
            string dt = buc.saveinvoicepassing(userid, coid, boid, fyid, invoicepassingdetailtbl);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        /// <summary>
        /// accesstoken is optional, defaults to null when absent, and is forwarded as is to
        /// getDrCrNotedata.
        /// </summary>
        [HttpGet]
        public ActionResult getdrcrnotedata(int coid, int boid, int noteid, string accesstoken = null)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataSet ds = new DataSet();

            ds = obj.getDrCrNotedata(coid, boid, noteid, accesstoken);
            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// No verb attribute, so any method is accepted. The parameters match getinvoicelist except
        /// that fyid is absent and accesstoken is added.
        /// </summary>
        public ActionResult getDrCrNotelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string type, string searchtype, string accesstoken = null)
        {
            SOPINVOICE obj = new SOPINVOICE();
            DataSet ds = new DataSet();
            ds = obj.getDrCrNotelist(PageNumber, PageSize, sort, sortorder, coid, boid, search, type, searchtype, accesstoken);

            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Unlike saveinvoice, coid, boid and fyid are ints bound outside the JSON, so a
        /// non-numeric value becomes 0 rather than failing. The header and detail arrays are still
        /// required, because null input makes deserialization throw.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savedrcrnote(string entrytype, string userid, int coid, int boid, int fyid, string headerarray, string detailarray, string accesstoken = null)
        {
            CommonFunctions clsCommonFunc = new CommonFunctions();
            List<SOPDrCrNoteHeaderModel> obj = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SOPDrCrNoteHeaderModel>>(headerarray);
            List<SOPDrCrNoteDetailModel> det = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SOPDrCrNoteDetailModel>>(detailarray);
            SOPINVOICE buc = new SOPINVOICE();
            DataTable headertbl = clsCommonFunc.ToDataTable(obj);
            DataTable dettbl = clsCommonFunc.ToDataTable(det);

            DataTable dt = buc.InsertUpdateDrCrNote(entrytype, userid, coid, boid, fyid, headertbl, dettbl, null);

            string json = string.Empty;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }
    }

    /// <summary>
    /// Header fields for saveinvoice. Every property is a string, so amounts such as basicamt and
    /// invamt and dates such as invdate are carried as text, and a JSON number sent for one of them
    /// is kept in text form.
    /// </summary>
    public class SOPINVOICEheadermodel
    {
        public string id { get; set; }
        public string oaids { get; set; }
        public string pino { get; set; }
        public string pidate { get; set; }
        public string confirmed { get; set; }
        public string confirmedbyuserid { get; set; }
        public string confirmedon { get; set; }
        public string invno { get; set; }
        public string invdate { get; set; }
        public string revisedbyuserid { get; set; }
        public string revisedon { get; set; }
        public string cancelledon { get; set; }
        public string cancelledbyuserid { get; set; }
        public string invprefix { get; set; }
        public string invpostfix { get; set; }
        public string customerid { get; set; }
        public string customername { get; set; }
        public string customeraddr1 { get; set; }
        public string customeraddr2 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string pin { get; set; }
        public string customergstno { get; set; }
        public string billtocustomerid { get; set; }
        public string billtocustomername { get; set; }
        public string billtocustomeraddr1 { get; set; }
        public string billtocustomeraddr2 { get; set; }
        public string billtocity { get; set; }
        public string billtostate { get; set; }
        public string billtopin { get; set; }
        public string billtocustomergstno { get; set; }
        public string consigneecustomerid { get; set; }
        public string consigneecustomername { get; set; }
        public string consigneecustomeraddr1 { get; set; }
        public string consigneecustomeraddr2 { get; set; }
        public string consigneecity { get; set; }
        public string consigneestate { get; set; }
        public string consigneepin { get; set; }
        public string consigneecustomergstno { get; set; }
        public string custPoNo { get; set; }
        public string custPodate { get; set; }
        public string basicamt { get; set; }
        public string discamt { get; set; }
        public string netamt { get; set; }
        public string igstamt { get; set; }
        public string cgstamt { get; set; }
        public string sgstamt { get; set; }
        public string invamt { get; set; }
        public string userid { get; set; }
        public string approvedbymarketingheaduserid { get; set; }
        public string approvedbycommercialuserid { get; set; }
        public string approvedbyaccountsuserid { get; set; }
        public string remarks { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string fyid { get; set; }
        public string invoicetype { get; set; }
        public string currency { get; set; }
        public string conversionrate { get; set; }
        public string invcertification { get; set; }
        public string totalamtinfc { get; set; }
        public string levyamount { get; set; }
        public string title { get; set; }
    }
    /// <summary>
    /// Detail line for saveinvoice. It holds rate and rateinfc, and totalamt and totalamtinfc, as
    /// separate strings; nothing in the class links them through the header's conversionrate.
    /// </summary>
    public class SOPINVOICEdetailmodel
    {
        public string id { get; set; }
        public string fyid { get; set; }
        public string invid { get; set; }
        public string oaid { get; set; }
        public string itemid { get; set; }
        public string billingdescription { get; set; }
        public string isfoc { get; set; }
        public string issample { get; set; }
        public string specialcode { get; set; }
        public string packing { get; set; }
        public string uom { get; set; }
        public string gstid { get; set; }
        public string igstrate { get; set; }
        public string sgstrate { get; set; }
        public string cgstrate { get; set; }
        public string cessrate { get; set; }
        public string basicamount { get; set; }
        public string rate { get; set; }
        public string itemdiscpercent { get; set; }
        public string itemdiscamt { get; set; }
        public string netrate { get; set; }
        public string orderedquantity { get; set; }
        public string qtyalreadydispatched { get; set; }
        public string qtytodispatch { get; set; }
        public string netamt { get; set; }
        public string igstamt { get; set; }
        public string cgstamt { get; set; }
        public string sgstamt { get; set; }
        public string cessamt { get; set; }
        public string totalamt { get; set; }
        public string remarks { get; set; }
        public string batch { get; set; }
        public string totalamtinfc { get; set; }
        public string rateinfc { get; set; }
    }
    /// <summary>
    /// Row shape for saveinvoicepassing: only invid, one row per invoice in the posted array.
    /// </summary>
    public class invoicepassingdetailmodel
    {
        public string invid { get; set; }
    }

    /// <summary>
    /// Batch model with typed ints and decimals, so its values are checked for convertibility
    /// during deserialization rather than kept as text.
    /// </summary>
    public class itembatchdetailsmodel
    {
        public int id { get; set; }
        public int invid { get; set; }
        public int oaid { get; set; }
        public int itemid { get; set; }
        public string packing { get; set; }
        /// <summary>
        /// qty and focqty are decimals, so fractional quantities such as 0.25 are accepted, unlike
        /// the int ids above.
        /// </summary>
        public decimal qty { get; set; }
        public decimal focqty { get; set; }
        public string batch { get; set; }
        public string mfgdate { get; set; }
        public string expdate { get; set; }
        public string grnno { get; set; }
        public string grndate { get; set; }
        public string supplier { get; set; }
        public string suplid { get; set; }
        public string arnumber { get; set; }
    }

    /// <summary>
    /// A string-only batch shape whose fields overlap itembatchdetailsmodel under other names, such
    /// as batchno and expirydate instead of batch and expdate.
    /// </summary>
    public class newitembatchwise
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

    /// <summary>
    /// Levy row read from leviesarray. Ids are long, levyid, uomid and gstid are int, and
    /// quantities, rates and tax amounts are decimal, so non-numeric text in any of them makes
    /// deserialization throw.
    /// </summary>
    public class levies
    {
        public long id { get; set; }
        public long invid { get; set; }
        public int levyid { get; set; }
        public decimal quantity { get; set; }
        public decimal rate { get; set; }
        public string uom { get; set; }
        public int uomid { get; set; }
        public decimal amount { get; set; }
        public string hsncode { get; set; }
        public int gstid { get; set; }
        public decimal igstamt { get; set; }
        public decimal cgstamt { get; set; }
        public decimal sgstamt { get; set; }
        public decimal igstrate { get; set; }
        public decimal cgstrate { get; set; }
        public decimal sgstrate { get; set; }
    }

    /// <summary>
    /// Row read from lcarray. Only id and invid are typed as long; all dates and numbers such as
    /// lctinno stay strings.
    /// </summary>
    public class lc
    {
        public long id { get; set; }
        public long invid { get; set; }
        public string lcno { get; set; }
        public string lcdate { get; set; }
        public string lcamendmentno { get; set; }
        public string lcamendmentdate { get; set; }
        public string lcdescription { get; set; }
        public string lcbankname { get; set; }
        public string lcbankbranch { get; set; }
        public string lcareacode { get; set; }
        public string lctinno { get; set; }
        public string lcvatno { get; set; }
    }
}
