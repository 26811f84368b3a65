/*
 * Handles nrgp documents over HTTP. The GET actions forward company, branch, year, record or
 * paging values to a new nrgp business object and return its DataSet as Newtonsoft JSON text.
 * savenrgp deserializes a header array and a detail array into the namespace-level model classes,
 * converts both to DataTables and passes them to InsertUpdatenrgp. Because the models sit in the
 * namespace rather than inside the controller, they can be named without a controller prefix.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using static GalsaTo.Controllers.MaterialMgmt.nrgpController;
using GalsaTo.BusinessLayer.MaterialManagement;
using Microsoft.AspNetCore.Authorization;

namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// Only the template containing [action] is declared, so every endpoint is addressed by its
    /// method name. Produces governs ObjectResult output, while these actions set their content
    /// type themselves through Content.
    /// </summary>
    [Produces("application/json")]
    [Route("api/MaterialManagement/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class nrgpController : Controller
    {
      

        /// <summary>
        /// invid is passed alongside the paging, sort and search values, and a request that omits
        /// it binds 0.
        /// </summary>
        [HttpGet]
        public ActionResult getnrgplist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, int invid)
        {
            nrgp n = new nrgp();
            System.Data.DataSet StrErr = n.getnrgplist(PageNumber, PageSize, sort, sortorder, coid, boid, search, invid);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StrErr);
            return this.Content(StrGt, "application/json");
        }
              
        /// <summary>
        /// The controller does not inspect this DataSet; every table the business call builds for
        /// the company, branch and year is serialized as it stands.
        /// </summary>
        [HttpGet]
        public ActionResult commonapinrgp(int coid, int boid, int fyid)
        {
            nrgp n = new nrgp();
            System.Data.DataSet StrErr = n.commonapinrgp(coid, boid,fyid);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StrErr);
            return this.Content(StrGt, "application/json");
        }

        /// <summary>
        /// Returns one record's DataSet keyed by company, branch and nrgpid; a missing nrgpid binds
        /// as 0 and is forwarded as such.
        /// </summary>
        [HttpGet]
        public ActionResult getnrgpdata(int coid, int boid, int nrgpid)
        {
            nrgp n = new nrgp();
            System.Data.DataSet StrErr = n.getnrgpdata(coid, boid, nrgpid);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StrErr);
            return this.Content(StrGt, "application/json");
        }

        [HttpGet]
        public ActionResult getlastnrgpno(int coid, int boid, int fyid)
        {
            nrgp n = new nrgp();
            System.Data.DataSet StRErr = n.getlastnrgpno(coid, boid, fyid);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StRErr);
            return Content(StrGt, "application/json");
        }



        /// <summary>
        /// The header and detail arrays travel as string parameters, and the lifted size limit lets
        /// long strings through.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savenrgp(string entrytype, string userid, string nrgpheaderarray, string nrgpdetailarray)
        {
            // Both strings must be JSON arrays. Detail rows keep the nrgpid they were sent with,
            // and this method does not link them to the header.
            List<nrgpheadermodel> objHeader = JsonConvert.DeserializeObject<List<nrgpheadermodel>>(nrgpheaderarray);
            List<nrgpdetailmodel> objDetail = JsonConvert.DeserializeObject<List<nrgpdetailmodel>>(nrgpdetailarray);
            CommonFunctions o = new CommonFunctions();
            nrgp n1 = new nrgp();
            DataTable HeaderTable = new DataTable();
            DataTable DetailTable = new DataTable();
            HeaderTable = o.ToDataTable(objHeader);
            DetailTable = o.ToDataTable(objDetail);
            // The DataTable result is serialized to an array of row objects and returned as the
            // response body.
            DataTable StrRetMsg = n1.InsertUpdatenrgp(entrytype, userid, HeaderTable, DetailTable);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StrRetMsg);
            return this.Content(StrGt, "application/json");
        }
    }

    /// <summary>
    /// Header of an nrgp document, holding party, invoice, transport, vehicle, store, address and
    /// approval fields. All are strings bound by JSON key name, case-insensitively.
    /// </summary>
    public class nrgpheadermodel
    {    
        public string nrgpid {get;set;}
        public string coid {get;set;}
        public string boid {get;set;}
        public string fyid {get;set;}
        public string nrgpno {get;set;}
        public string nrgpdate {get;set;}
        public string partyid {get;set;}
        public string invid {get;set;}
        public string invno {get;set;}
        public string invdate {get;set;}
        public string outtime {get;set;}
        public string transportid {get;set;}
        public string vehicletypeid {get;set;}
        public string vehiclename {get;set;}
        public string vehicleno {get;set;}
        public string employeeid {get;set;}
        public string deptid {get;set;}
        public string storeid {get;set;}
        public string remarks {get;set;}
        public string deliveryaddress {get;set;}
        public string nrgptype {get;set;}
        public string createdby {get;set;}
        public string createdon {get;set;}
        public string modifiedby {get;set;}
        public string modifiedon {get;set;}
        public string approvedby {get;set;}
        public string approvedon {get;set;}
        public string notedesc { get; set; }
    }

    /// <summary>
    /// One line per item with tax and amount fields. Rate, quantity, weight and the igst, cgst and
    /// sgst amounts arrive as text, and nothing here computes amount from them.
    /// </summary>
    public class nrgpdetailmodel
    {
        public string id {get;set;}
        public string nrgpid {get;set;}
        public string itemid {get;set;}
        public string brandid {get;set;}
        public string gstid {get;set;}
        public string hsncode {get;set;}
        public string itemuom {get;set;}
        public string quantity {get;set;}      
        public string rate {get;set;}
        public string weight {get;set;}
        public string igstamount {get;set;}
        public string cgstamount {get;set;}
        public string sgstamount {get;set;}
        public string amount {get;set;}
    }
}
