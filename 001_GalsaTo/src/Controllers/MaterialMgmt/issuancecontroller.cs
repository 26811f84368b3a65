/*
 * Serves material issuance over HTTP. Each read action takes company, branch, year or record ids
 * from the request, calls a fresh issuance business object and returns its DataSet as Newtonsoft
 * JSON text. saveissuance receives three JSON-encoded arrays (header, detail and batch rows) and
 * deserializes each into a nested model. It converts each list to a DataTable and passes all three
 * to Insertupdateissuance in one call. No state lives between requests, and bodies go out through
 * Content with an application/json type, so the serialized text is sent unchanged.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using static GalsaTo.Controllers.MaterialMgmt.issuancecontroller;
using GalsaTo.BusinessLayer.MaterialManagement;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// Both templates attach to every action, but only the second contains [action], so it is the
    /// one that tells the actions apart by their method names.
    /// </summary>
    [Route("api/[controller]")]
    [Route("api/MaterialManagement/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class issuancecontroller : ControllerBase
    {
        /// <summary>
        /// One header row as posted by the client. Every field is a string, so ids and dates pass
        /// through unparsed. Newtonsoft matches JSON keys to these names without regard to case,
        /// and a missing key leaves its property null.
        /// </summary>
        public class issuanceheadermodel
        {
            public string issuanceid { get; set; }
            public string issuanceno { get; set; }
            public string reqnid { get; set; }
            public string reqnno { get; set; }
            public string batchno { get; set; }
            public string deptid { get; set; }
            public string costcentreid { get; set; }
            public string subcostcentreid { get; set; }
            public string storeid { get; set; }
            public string manualslipno { get; set; }
            public string issuancedate { get; set; }
            public string remarks { get; set; }
            public string coid { get; set; }
            public string boid { get; set; }
            public string confirmedby { get; set; }
            public string createdby { get; set; }
            public string createdon { get; set; }
            public string modifiedby { get; set; }
            public string modifiedon { get; set; }
            public string fyid { get; set; }
            public string batchmfgdate { get; set; }
            public string batchexpirydate { get; set; }
            public string collectedby { get; set; }

        }

        /// <summary>
        /// One issued line per item. It carries the requested quantities next to the issued
        /// quantity, plus batch, store, assay and lod values, all kept as text.
        /// </summary>
        public class issuancedetailmodel
        {
            public string id { get; set; }
            public string issuanceid { get; set; }
            public string itemid { get; set; }
            public string brandid { get; set; }
            public string grnid { get; set; } 
            public string arno { get; set; }
            public string requestedquantity { get; set; }
            public string exactrequestedquantity { get; set; }
            public string issuedquantity { get; set; }
            public string remarks { get; set; }
            public string partno { get; set; }
            public string batchno { get; set; }
            public string expirydate { get; set; }
            public string mfgdate { get; set; }
            public string storeid { get; set; }
            public string assay { get; set; }
            public string lod { get; set; }

        }
        public class issuancebatchwisemodel
        {
            public string id { get; set; }
            public string issuanceid { get; set; }
            public string itemid { get; set; }
            public string issuedquantity { get; set; }
            public string brandid { get; set; }
            public string arno { get; set; }
            public string batchno { get; set; }
            public string expirydate { get; set; }
            public string mfgdate { get; set; }
            public string storeid { get; set; }
            public string assay { get; set; }
            public string lod { get; set; }

        }
        /// <summary>
        /// The batch array of saveissuance is read into this shape, which carries its own company,
        /// branch, store and audit fields apart from the header rows.
        /// </summary>
        public class newissuancebatchwise
        {            
            public  string id {get;set;}
            public  string trntypeid {get;set;}
            public  string trntype {get;set;}
            public  string refid {get;set;}
            public  string itemid {get;set;}
            public  string issuedquantity {get;set;}
            public  string brandid {get;set;}
            public  string arnumber {get;set;}
            public  string batchno {get;set;}
            public  string expirydate {get;set;}
            public  string mfgdate {get;set;}
            public  string coid {get;set;}
            public  string boid {get;set;}
            public  string createdby {get;set;}
            public  string createdon {get;set;}
            public  string modifiedby {get;set;}
            public  string modifiedon {get;set;}            
            public  string storeid {get;set;}
            public  string grnno {get;set;}
            public  string grndate {get;set;}
            public  string supplier {get;set;}
            public  string suplid {get;set;}


        }

        /// <summary>
        /// Newtonsoft writes a DataSet as a JSON object keyed by table name, each value an array of
        /// row objects, so the client receives every table the business call returns.
        /// </summary>
        [HttpGet]
        public ActionResult getlastissuanceno(int coid, int boid, int fyid)
        {
            issuance c = new issuance();
            System.Data.DataSet StRErr = c.getlastissuanceno(coid, boid, fyid);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StRErr);
            return Content(StrGt, "application/json");
        }

        /// <summary>
        /// This action has no HTTP verb attribute, so routing matches it for any method, as it does
        /// the other unattributed reads below.
        /// </summary>
        public ActionResult getpendingreqn(int coid, int boid)
        {
            issuance c = new issuance();
            System.Data.DataSet StRErr = c.getpendingreqn(coid, boid);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StRErr);
            return Content(StrGt, "application/json");
        }

        public ActionResult getissuancedata(int coid, int boid, int issuanceid)
        {
            issuance c = new issuance();
            System.Data.DataSet StRErr = c.getissuancedata(coid, boid, issuanceid);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StRErr);
            return Content(StrGt, "application/json");
        }
        
        /// <summary>
        /// The paging, sort and search values are forwarded unchanged. If the query string omits
        /// storeid, it arrives as 0, and the other int parameters also bind to 0 when absent.
        /// </summary>
        public ActionResult getissuancelist(Int32 PageNumber, Int32 PageSize, string sort, string sortorder, int coid, int boid, int fyid, string search,int storeid=0)
        {
            issuance c = new issuance();
            System.Data.DataSet StRErr = c.getissuancelist(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, search, storeid);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StRErr);
            return Content(StrGt, "application/json");
        }

        public ActionResult printissuancedata(int coid, int boid, int issuanceid)
        {
            issuance c = new issuance();
            System.Data.DataSet StRErr = c.printissuance(coid, boid, issuanceid);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StRErr);
            return Content(StrGt, "application/json");
        }

        /// <summary>
        /// The arrays come in as plain string parameters. Lifting the request size limit lets long
        /// array strings through.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saveissuance(string entrytype, string userid, int fyid, string issuanceheaderarray, string issuancedetailarray, string issuancebatchwisearray)
        {
            // Each string must hold a JSON array; a lone object instead makes DeserializeObject
            // throw, and nothing in this method catches it.
            List<issuanceheadermodel> objHeader = JsonConvert.DeserializeObject<List<issuanceheadermodel>>(issuanceheaderarray);
            List<issuancedetailmodel> objDetail = JsonConvert.DeserializeObject<List<issuancedetailmodel>>(issuancedetailarray);

            List<newissuancebatchwise> objNewbatch = JsonConvert.DeserializeObject<List<newissuancebatchwise>>(issuancebatchwisearray);

            CommonFunctions objBatch = new CommonFunctions();
            GalsaTo.BusinessLayer.MaterialManagement.issuance o = new GalsaTo.BusinessLayer.MaterialManagement.issuance();
            DataTable HeaderTable = new DataTable();
            DataTable DetailTable = new DataTable();
            DataTable BatchTable = new DataTable();

            // The three lists are converted independently, and no matching of rows by issuanceid
            // or refid happens in this method.
            HeaderTable = objBatch.ToDataTable(objHeader);
            DetailTable = objBatch.ToDataTable(objDetail);
            BatchTable = objBatch.ToDataTable(objNewbatch);

            // entrytype, userid and fyid reach the business layer untouched. The returned
            // DataTable serializes as an array of row objects and forms the whole response body.
            DataTable StrRetMsg = o.Insertupdateissuance(entrytype, userid, fyid, HeaderTable, DetailTable, BatchTable);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StrRetMsg);
            return Content(StrGt, "application/json");
        }
    }
}
