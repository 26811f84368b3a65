/*
 * Serves issue returns over HTTP. Read actions hand ids or paging values to a fresh issuereturn
 * business object and send its DataSet back as Newtonsoft JSON text. saveissuereturn turns a
 * header array and a detail array into DataTables for a single Insertupdateissuereturn call.
 */
using GalsaTo.BusinessLayer.MaterialManagement;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using static GalsaTo.Controllers.MaterialMgmt.issuereturnController;
using Microsoft.AspNetCore.Authorization;

namespace GalsaTo.Controllers.MaterialMgmt
{
    [Route("api/[controller]")]
    [Route("api/MaterialManagement/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class issuereturnController : ControllerBase
    {
        /// <summary>
        /// Header of a return, with issuanceid holding the issuance reference. Every value stays a
        /// string exactly as posted, and missing JSON keys leave nulls.
        /// </summary>
        public class issuereturnheadermodel
        {
            public string issuereturnid { get; set; }
            public string issuereturnno { get; set; }
            public string issuanceid { get; set; }
            public string departmentid { get; set; }
            public string storeid { get; set; }
            public string costcentreid { get; set; }
            public string remarks { get; set; }
            public string coid { get; set; }
            public string boid { get; set; }
            public string createdby { get; set; }
            public string createdon { get; set; }
            public string modifiedby { get; set; }
            public string modifiedon { get; set; }
            public string fyid { get; set; }
 
        }

        /// <summary>
        /// Returned line per item. quantityreturned and returnreason stay text, and issuereturnid
        /// is whatever the client sent, since this controller never fills it in.
        /// </summary>
        public class issuereturndetailmodel
        {
            public string id { get; set; }
            public string issuereturnid { get; set; }
            public string itemid { get; set; }
            public string quantityreturned { get; set; }
            public string arno { get; set; }
            public string batch { get; set; }
            public string returnreason { get; set; }         
        }

        /// <summary>
        /// The DataSet is written as an object keyed by table name with row arrays, giving the
        /// client every table the business call returns.
        /// </summary>
        [HttpGet]
        public ActionResult getissuereturndata(int coid, int boid, int issuereturnid)
        {
            issuereturn c = new issuereturn();
            System.Data.DataSet StRErr = c.getissuereturndata(coid, boid, issuereturnid);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StRErr);
            return Content(StrGt, "application/json");
        }

        /// <summary>
        /// This action has no verb attribute, so it answers any HTTP method, as does
        /// getissuereturnlist.
        /// </summary>
        public ActionResult getlastissuereturnno(int coid, int boid, int fyid)
        {
            issuereturn c = new issuereturn();
            System.Data.DataSet StRErr = c.getlastissuereturnno(coid, boid, fyid);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StRErr);
            return Content(StrGt, "application/json");
        }

        /// <summary>
        /// Unlike the issuance list, this takes no year or store value; the paging, sort and search
        /// inputs go to getissuereturnlist as given, with absent ints bound as 0.
        /// </summary>
        public ActionResult getissuereturnlist(Int32 PageNumber, Int32 PageSize, string sort, string sortorder, int coid, int boid, string search)
        {
            issuereturn c = new issuereturn();
            System.Data.DataSet StRErr = c.getissuereturnlist(PageNumber, PageSize, sort, sortorder, coid, boid, search);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StRErr);
            return Content(StrGt, "application/json");
        }
		
		
        /// <summary>
        /// Unlike saveissuance, this has no fyid parameter, so the only year value passed on is the
        /// fyid field inside the header array.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saveissuereturn(string entrytype, string userid, string issuereturnheaderarray, string issuereturndetailarray)
        {
            // Both strings must be JSON arrays, or deserialization throws before any table is
            // built.
            List<issuereturnheadermodel> objHeader = JsonConvert.DeserializeObject<List<issuereturnheadermodel>>(issuereturnheaderarray);
            List<issuereturndetailmodel> objDetail = JsonConvert.DeserializeObject<List<issuereturndetailmodel>>(issuereturndetailarray);
            CommonFunctions objBatch = new CommonFunctions();
            GalsaTo.BusinessLayer.MaterialManagement.issuereturn o = new GalsaTo.BusinessLayer.MaterialManagement.issuereturn();
            DataTable HeaderTable = new DataTable();
            DataTable DetailTable = new DataTable();

            HeaderTable = objBatch.ToDataTable(objHeader);
            DetailTable = objBatch.ToDataTable(objDetail);

            // The result DataTable serializes as an array of its rows and becomes the entire
            // response.
            DataTable StrRetMsg = o.Insertupdateissuereturn(entrytype, userid, HeaderTable, DetailTable);
            string StrGt = string.Empty;
            StrGt = JsonConvert.SerializeObject(StrRetMsg);
            return Content(StrGt, "application/json");

        }

    }
}
