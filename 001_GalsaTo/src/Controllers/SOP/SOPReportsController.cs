/*
 * Exposes sales report and invoice endpoints under api/SOP/SOPReports/{action}. Most actions
 * create a fresh BusinessLayer.SOP.SOPReport or SOPINVOICE per call, forward their parameters
 * unchanged, and return the resulting DataSet serialized by Newtonsoft as JSON text. The two POST
 * actions receive a JSON array as a string parameter, deserialize it into a model list, convert it
 * with CommonFunctions.ToDataTable, and return the business layer's DataTable. The stockledger
 * actions instead regroup a two-table DataSet into item headers, each holding its date-sorted
 * ledger lines. No state lives between calls beyond the per-controller CommonFunctions field.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalsaTo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GalsaTo.Controllers.SOP
{
    /// <summary>
    /// Every action returns a ContentResult holding pre-serialized JSON, so output formatters are
    /// bypassed and Produces mainly documents the type. DisableRequestSizeLimit lifts the body size
    /// cap for all actions, including the POSTs whose whole payload is one JSON string.
    /// </summary>
    [Produces("application/json")]
    [Route("api/SOP/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    [DisableRequestSizeLimit]
    public class SOPReportsController : Controller
    {
        /// <summary>
        /// Used by ConfirmExportBill for list-to-table conversion; ASP.NET Core creates a
        /// controller per request, so this instance is not shared across requests.
        /// </summary>
        private CommonFunctions lsttodt = new CommonFunctions();

        /// <summary>
        /// Sets the pattern for most actions below: parameters are forwarded in order, and the
        /// whole DataSet is serialized, which Newtonsoft renders as an object keyed by table name
        /// with each table as an array of row objects. Nothing is checked here; business-layer
        /// exceptions propagate to the framework.
        /// </summary>
        [HttpGet]
        public ActionResult getinvoicedata(int coid, int boid,  int invid,int userid,string accesstoken)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.getinvoicedata(coid, boid, invid,userid, accesstoken);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// revisedid falls back to 0 when the query omits it and is forwarded unchanged.
        /// </summary>
        [HttpGet]
        public ActionResult getcustomerorderprintdata(int coid, int boid, int oaid,int userid,string accesstoken,int revisedid = 0)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.customerorderprintdata(coid, boid, oaid,userid, accesstoken,revisedid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// Paging and sort values pass through without bounds checks, so zero or negative page
        /// numbers reach the business layer as given; PageNumber and PageSize are long here but int
        /// in getexportinvoicelist.
        /// </summary>
        [HttpGet]
        public ActionResult getitemlistfromsale(long PageNumber,long PageSize, string sort, string sortorder,
          int coid, int boid, int fyid, string search = "", string searchtype = "", int categoryid=0,int itemid=0)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.getitemlistfromsale(PageNumber,PageSize, sort, sortorder,
            coid, boid, fyid, search, searchtype,categoryid, itemid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// Omitted filters fall back to 0, empty or null; fromdate and todate stay strings, so
        /// their format is whatever the client sends.
        /// </summary>
        [HttpGet]
        public ActionResult getsaleworkorderreport(long PageNumber, long PageSize,
          int coid, int boid, int fyid, int userid, string sort, string sortorder,
         string search = "", string fromdate = null, string todate = null, int ldid = 0, int thicknesid = 0, int fittingid = 0, int statusid=0)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.getsaleworkorderreport(PageNumber, PageSize,
            coid, boid, fyid, userid, sort, sortorder, search, fromdate, todate, ldid, thicknesid, fittingid, statusid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// Unlike the paged variant, this takes no paging or sort arguments and adds itemid as a
        /// string defaulting to empty.
        /// </summary>
        [HttpGet]
        public ActionResult getsaleworkorderreportlist(int coid, int boid, int fyid, int userid,
         string fromdate = null, string todate = null, int ldid = 0, int thicknesid = 0, int fittingid = 0, string itemid="")
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.getsaleworkorderreportlist(coid,boid,fyid,userid, fromdate, todate, ldid, thicknesid, fittingid,itemid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// The filters after fittingid are strings defaulting to null, so omitted ones reach
        /// getdieblankreportlist as null rather than 0.
        /// </summary>
        [HttpGet]
        public ActionResult getdieblankreportlist(int coid, int boid, int fyid, int userid,
         string fromdate = null, string todate = null, int ldid = 0, int thicknesid = 0, int fittingid = 0,string diecat=null,string releif=null, string holesize=null,string wostatus=null,string useridfilter = null)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.getdieblankreportlist(coid, boid, fyid, userid, fromdate, todate, ldid, thicknesid, fittingid,diecat,releif,holesize,wostatus,useridfilter);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// id is long here; the accesstoken is forwarded with userid and not examined at this
        /// layer.
        /// </summary>
        [HttpGet]
        public ActionResult printcustinvorprepare(int coid, int boid, long id, int userid, string accesstoken)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.customerinvoiceorprepareprint(coid, boid, id, userid, accesstoken);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        [HttpGet]
        public ActionResult getcustorderdata(int coid, int boid, int fyid, int userid,  string accesstoken)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.custorderdata(coid, boid, fyid, userid, accesstoken);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// Query names must match these spellings, such as businesssegement;
        /// getcustorderIRDWODA_DTL takes the same filters but calls custorderalldtl instead of
        /// custorderreg.
        /// </summary>
        [HttpGet]
        public ActionResult getcustorderregister(int coid, int boid, int fyid, int userid, 
        string fromdate = null, string todate = null,int businesssegement = 0,int marketexecutive = 0,long custid = 0)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.custorderreg(coid, boid, fyid, userid, fromdate, todate, businesssegement, marketexecutive, custid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        [HttpGet]
        public ActionResult getcovsworeport(int coid, int boid, int fyid, int userid,
        string fromdate = null, string todate = null)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.getcovsworeport(coid,boid,fyid,userid, fromdate, todate);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// itemcat is a string defaulting to "0", whereas getsaleforecastreportTransfdata defaults
        /// its itemcat to an empty string.
        /// </summary>
        [HttpGet]
        public ActionResult getsaleforecastreportdata(int coid, int boid, int fyid, int userid,
        string fromdate = null, string todate = null, string itemcat="0")
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.getsaleforecastreportdata(coid, boid, fyid, userid, fromdate, todate, itemcat);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// Takes no userid, unlike the neighbouring forecast report; every text filter defaults to
        /// an empty string.
        /// </summary>
        [HttpGet]
        public ActionResult getsaleforecastreportTransfdata(int coid, int boid, int fyid,
            string custname="",string monthname="", string itemcat="", string type="", string custcity = "")
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.getsaleforecastreportTransfdata(coid, boid, fyid, custname,monthname,itemcat,type,custcity);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// trnfrArray is a simple string parameter, so it binds from form or query fields rather
        /// than the raw body, and must hold a JSON array of transferforecastModel objects. The
        /// array becomes a DataTable that goes with userid and type to SOPReport.transferforecast,
        /// and the returned table is serialized as an array of rows.
        /// </summary>
        [HttpPost]
        public ActionResult transferforecast(string userid,string type, string trnfrArray)
        {
            // Missing properties stay null, so every model field is nullable text; malformed JSON
            // throws here before any business call.
            List<transferforecastModel> jObject = JsonConvert.DeserializeObject<List<transferforecastModel>>(trnfrArray);
            CommonFunctions objcf = new CommonFunctions();
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();

            DataTable dtForecast = objcf.ToDataTable(jObject);
            DataTable ds = obj.transferforecast(userid,type, dtForecast);
            string json1 = string.Empty;
            json1 = JsonConvert.SerializeObject(ds);
            return Content(json1, "application/json");
        }

        [HttpGet]
        public ActionResult getcustorderIRDWODA_DTL(int coid, int boid, int fyid, int userid,
            string fromdate = null, string todate = null, int businesssegement = 0, int marketexecutive = 0, long custid = 0)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.custorderalldtl(coid, boid, fyid, userid, fromdate, todate, businesssegement, marketexecutive, custid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Same parameters as getdaywiseSale but routed to getdaywisesalereport; custid and itemid
        /// stay 0 when omitted.
        /// </summary>
        [HttpGet]
        public ActionResult getdaywisesalereport(int coid, int boid, int fyid,
        string fromdate = null, string todate = null,long custid=0,long itemid=0)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.getdaywisesalereport(coid, boid, fyid, fromdate, todate,custid,itemid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        [HttpGet]
        public ActionResult getdaywiseSale(int coid, int boid, int fyid,string fromdate = null, string todate = null, long custid = 0, long itemid = 0)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.getdaywisesale(coid,boid,fyid,fromdate,todate,custid,itemid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// itemid is a nullable string here, while catgid and itemtypeid are ints defaulting to 0.
        /// </summary>
        [HttpGet]
        public ActionResult getitemwiseSale(int coid, int boid, int fyid, string fromdate = null, string todate = null, int catgid = 0, int itemtypeid = 0,string itemid=null)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.getItemwisesalereport(coid, boid, fyid, fromdate, todate, catgid,itemtypeid,itemid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Adds associateid to the order-register filter set and calls salereg.
        /// </summary>
        [HttpGet]
        public ActionResult getcustsaleregister(int coid, int boid, int fyid, int userid,
        string fromdate = null, string todate = null, int businesssegement = 0, int marketexecutive = 0, long custid = 0, int associateid = 0)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.salereg(coid, boid, fyid, userid, fromdate, todate, businesssegement, marketexecutive, custid, associateid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        //stock ledger

        [HttpGet]
        public ActionResult stockledger1(int coid, int boid, int fyid
            , string itemid, string fromdate, string todate, int userid, string accesstoken,string storeid)
        {
            // Returns the raw stkledger DataSet without the grouping that stockledger performs.
            // Query binding is by name, so the different position of accesstoken in this signature
            // does not change the call.
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.stkledger(coid, boid, fyid, itemid, fromdate, todate, userid, storeid, accesstoken);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");

        }


        /// <summary>
        /// Tables[0] supplies one row per item and Tables[1] the ledger lines, matched on the
        /// detail column itemid against column 0 of each item row. Columns are read by position, so
        /// the business layer's column order is part of the contract. The response is a JSON array
        /// of itemheader objects.
        /// </summary>
        [HttpGet]
        public ActionResult stockledger(int coid, int boid, int fyid
           , string itemid, string fromdate, string todate, int userid,string storeid,string accesstoken=null)
        {
            // Any exception, such as a missing table or an unparsable date, is caught; its Message
            // text becomes the body with status 200.
            try
            {

          
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.stkledger(coid,boid,fyid,itemid,fromdate,todate,userid,storeid,accesstoken);

                // ih receives one itemheader per row of Tables[0], in that table's order.
                List<itemheader> ih = new List<itemheader>();            
                List<itemdetail> id = new List<itemdetail>();


                // Select() with no filter returns every row in table order.
                DataRow[] drItems = ds.Tables[0].Select();


                foreach (DataRow item in drItems)
                {
                    // Builds a filter expression such as "itemid = 42" from the item's first
                    // column; an item with no matching lines ends up with an empty detailaccount
                    // list.
                    DataRow[] drDetails = ds.Tables[1].Select("itemid = " + item.ItemArray[0]?.ToString());
                    // A new list per item is needed because each header keeps a reference to its
                    // list; reusing one list would give every header the same growing set of
                    // lines.
                    id = new List<itemdetail>();

                    foreach (DataRow itemdetail in drDetails)
                    {
                        // Column 2 feeds stkdate, trndate and trndate1, so all three hold the same
                        // date, as text and parsed. Convert.ToDateTime uses the server's current
                        // culture, so a day-month string can be read month-first; an unparsable
                        // value throws into the catch.
                        id.Add(new itemdetail
                        {
                            id = itemdetail.ItemArray[0].ToString()
                          ,
                            itemid = itemdetail.ItemArray[1].ToString()
                          ,
                            stkdate = itemdetail.ItemArray[2].ToString()
                          ,
                            trndate = itemdetail.ItemArray[2].ToString()
                          ,
                            reference = itemdetail.ItemArray[3].ToString()
                          ,
                            trndate1 = Convert.ToDateTime(itemdetail.ItemArray[2].ToString())
                          ,
                            refid = itemdetail.ItemArray[4].ToString()
                          ,
                            trntypeid = itemdetail.ItemArray[5].ToString()
                          ,
                            arnumber = itemdetail.ItemArray[6].ToString()
                          ,
                            particular = itemdetail.ItemArray[7].ToString()
                          ,
                            Rectqty = itemdetail.ItemArray[8].ToString()
                          ,
                            issqty = itemdetail.ItemArray[9].ToString()
                          ,
                            balanceqty = itemdetail.ItemArray[10].ToString()
                        });

                    }

                    // OrderBy is stable, so lines dated the 5th, 2nd and 5th come out 2nd, 5th,
                    // 5th, with the two 5ths in their Tables[1] order.
                    id = id.OrderBy(m => m.trndate1).ToList();                    

                    // Index 1 is read as itemcode and 2 as itemname, the reverse of the property
                    // order.
                    ih.Add(new itemheader
                    {
                        id = item.ItemArray[0].ToString()
                        ,
                        itemname = item.ItemArray[2].ToString()
                          ,
                        itemcode = item.ItemArray[1].ToString()
                          ,
                        oldcode = item.ItemArray[3].ToString()
                          ,
                        openingrate = item.ItemArray[4].ToString()
                          ,
                        receivingunit = item.ItemArray[5].ToString()
                          ,
                        issuingunit = item.ItemArray[6].ToString()
                          ,
                        detailaccount = id
                    });
                }

               // Serializes the header list rather than the DataSet, so each header nests its
               // lines under detailaccount.
               string json = string.Empty;
                json = JsonConvert.SerializeObject(ih);
            return Content(json, "application/json");
            }
            catch (Exception ex)
            {
                // ex.Message is plain text, not JSON, despite the declared content type.
                return Content(ex.Message, "application/json");
            }
        }
        /// <summary>
        /// Same regrouping as stockledger, but without a try/catch, so failures propagate to the
        /// framework. trndate1 is never set, so it is serialized at DateTime's minimum value.
        /// </summary>
        [HttpGet]
        public ActionResult stockledger2(int coid, int boid, int fyid
           , string itemid, string fromdate, string todate, int userid, string storeid, string accesstoken = null)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.stkledger(coid, boid, fyid, itemid, fromdate, todate, userid, storeid, accesstoken);

            List<itemheader> ih = new List<itemheader>();
            List<itemdetail> id = new List<itemdetail>();


            DataRow[] drItems = ds.Tables[0].Select();


            foreach (DataRow item in drItems)
            {
                DataRow[] drDetails = ds.Tables[1].Select("itemid = " + item.ItemArray[0]?.ToString());
                id = new List<itemdetail>();

                foreach (DataRow itemdetail in drDetails)
                {
                    id.Add(new itemdetail
                    {
                        id = itemdetail.ItemArray[0].ToString()
                      ,
                        itemid = itemdetail.ItemArray[1].ToString()
                      ,
                        stkdate = itemdetail.ItemArray[2].ToString()
                      ,
                        trndate = itemdetail.ItemArray[2].ToString()
                      ,
                      
                        reference = itemdetail.ItemArray[3].ToString()
                      ,                      
                        refid = itemdetail.ItemArray[4].ToString()
                      ,
                        trntypeid = itemdetail.ItemArray[5].ToString()
                      ,
                        arnumber = itemdetail.ItemArray[6].ToString()
                      ,
                        particular = itemdetail.ItemArray[7].ToString()
                      ,
                        Rectqty = itemdetail.ItemArray[8].ToString()
                      ,
                        issqty = itemdetail.ItemArray[9].ToString()
                      ,
                        balanceqty = itemdetail.ItemArray[10].ToString()
                    });

                }

                // Parses trndate inside the sort key instead of storing it; the culture rules and
                // throwing of Convert.ToDateTime apply as before, and equal dates keep their
                // source order.
                id = id.OrderBy(m => Convert.ToDateTime(m.trndate)).ToList();


                ih.Add(new itemheader
                {
                    id = item.ItemArray[0].ToString()
                    ,
                    itemname = item.ItemArray[2].ToString()
                      ,
                    itemcode = item.ItemArray[1].ToString()
                      ,
                    oldcode = item.ItemArray[3].ToString()
                      ,
                    openingrate = item.ItemArray[4].ToString()
                      ,
                    receivingunit = item.ItemArray[5].ToString()
                      ,
                    issuingunit = item.ItemArray[6].ToString()
                      ,
                    detailaccount = id
                });
            }

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ih);
            return Content(json, "application/json");

        }

        /// <summary>
        /// Passes only company, branch and year to getcommanapidata; no user or token is involved.
        /// </summary>
        [HttpGet]
        public ActionResult gstcommanapiforcustomerorder(int coid, int boid, int fyid)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.getcommanapidata(coid, boid, fyid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Mirrors printcustinvorprepare but calls expoertbillprint.
        /// </summary>
        [HttpGet]
        public ActionResult printcustinvorprepareexport(int coid, int boid, long id, int userid, string accesstoken)
        {
            BusinessLayer.SOP.SOPReport obj = new BusinessLayer.SOP.SOPReport();
            DataSet ds = obj.expoertbillprint(coid, boid, id, userid, accesstoken);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Has no HTTP verb attribute, so under this attribute route it answers any method. It uses
        /// SOPINVOICE with int paging and a string userid.
        /// </summary>
        public ActionResult getexportinvoicelist( int PageNumber, int PageSize, string sort, string sortorder,
          int coid, int boid, int fyid,string userid, string search, string type)
        {
            BusinessLayer.SOP.SOPINVOICE obj = new BusinessLayer.SOP.SOPINVOICE();
            DataSet ds = obj.getexportlist(PageNumber, PageSize, sort, sortorder,
            coid, boid, fyid, userid,search, type);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        /// <summary>
        /// data must be a JSON array of exportbillsaleorder objects sent as a form or query field.
        /// It is converted with the lsttodt helper and passed to ConfirmExportBillProof, and the
        /// returned DataTable is serialized as an array of rows.
        /// </summary>
        [HttpPost]
        public ActionResult ConfirmExportBill(int coid, int boid,int fyid,string userid, string data, string accesstoken)
        {
            // Every field is a string, so a value like ishardcopyrecived arrives as whatever text
            // the client sent, untranslated here.
            List<exportbillsaleorder> jObject = JsonConvert.DeserializeObject<List<exportbillsaleorder>>(data);
            BusinessLayer.SOP.SOPINVOICE obj = new BusinessLayer.SOP.SOPINVOICE();
            DataTable dtitems = lsttodt.ToDataTable(jObject);
            DataTable ds = obj.ConfirmExportBillProof( coid,  boid, fyid, userid, dtitems, accesstoken);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

    }



    /// <summary>
    /// Output shape of the stockledger actions: item columns as text, plus detailaccount, which
    /// holds the item's ledger lines in date order.
    /// </summary>
    public class itemheader
    {
        public string id { get; set; }
        public string itemname { get; set; }
        public string itemcode { get; set; }
        public string oldcode { get; set; }
        public string openingrate { get; set; }
        public string receivingunit { get; set; }
        public string issuingunit { get; set; }
        public List<itemdetail> detailaccount { get; set; }
    }
    /// <summary>
    /// trndate1 serves as the sort key in stockledger and is serialized as well, so stockledger2's
    /// output carries it at its default value.
    /// </summary>
    public class itemdetail
    {
        public string id { get; set; }
        public string itemid { get; set; }
        public string stkdate { get; set; }
        public string trndate { get; set; }
        public DateTime trndate1 { get; set; }
        public string reference { get; set; }
        public string refid { get; set; }
        public string trntypeid { get; set; }
        public string arnumber { get; set; }
        public string particular { get; set; }
        public string Rectqty { get; set; }
        public string issqty { get; set; }
        public string balanceqty { get; set; }
    }
    /// <summary>
    /// Property names are the JSON keys ConfirmExportBill expects; Newtonsoft matches them
    /// case-insensitively by default.
    /// </summary>
    public class exportbillsaleorder
    {
        public string id { get; set; }
        public string invno { get; set; }
        public string exportproofno { get; set; }
        public string ishardcopyrecived { get; set; }
        public string remarks { get; set; }

    }
}
