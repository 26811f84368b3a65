/*
 * Exposes the quality-control module over HTTP: lookup lists, paged lists of tests and
 * intimations, detail reads, and saves for the test setup and the inspection report. Each read
 * action passes its arguments to a new IQC business object and serializes whatever comes back with
 * Newtonsoft. Each save action receives its rows as JSON strings, deserializes them into the
 * nested all-string DTO classes, turns them into DataTables with CommonFunctions.ToDataTable, and
 * hands them to IQC together with a statement type. The resulting DataTable is returned as JSON.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using GalsaTo.BusinessLayer.qc;
using Newtonsoft.Json;
using System.Net.Mail;
using System.Data;
using GalsaTo.BusinessLayer.QC;
using Microsoft.AspNetCore.Cors;

namespace GalsaTo.Controllers.qc
{
    /// <summary>
    /// The [controller] token drops the Controller suffix, so actions are reached at
    /// api/QC/QC/{action}.
    /// </summary>
    [Produces("application/json")]
    [Route("api/QC/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]

    public class QCController : Controller
    {

        /// <summary>
        /// Returns the lookup data for the QC setup screen for one company and branch, serialized
        /// as it comes back from GetqccommanapiList.
        /// </summary>
        [HttpGet]
        public ActionResult commanapiqc(int coid, int boid)

        {
            IQC comapi = new IQC();
            var ds = comapi.GetqccommanapiList(coid, boid);

            string strJsonContent = string.Empty;

            strJsonContent = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(strJsonContent, "application/json");
        }
        /// <summary>
        /// Two-field id/item pair; SaveSetupQc and SaveQcInsrpt deserialize into the other DTOs,
        /// not this one.
        /// </summary>
        public class itemdetails
        {
            public string id { get; set; }
            public string itemid { get; set; }
        }

        /// <summary>
        /// Header row of a QC setup save. Every field is a string, so ids, numbers and dates keep
        /// the client's text format until the business layer handles them.
        /// </summary>
        public class hdrdetails
        {
            public string id { get; set; }
            public string coid { get; set; }
            public string boid { get; set; }
            public string userid { get; set; }
            public string fyid { get; set; }
            public string qctypeid { get; set; }
            public string testno { get; set; }
            public string testdate { get; set; }
            public string qctestname { get; set; }
        }

        /// <summary>
        /// Per-test row of a setup save. The two standard values hold the limits or expected values
        /// for the test, as entered.
        /// </summary>
        public class testdetails
        {
            public string id { get; set; }
            public string testid { get; set; }
            public string itemid { get; set; }
            public string qctestid { get; set; }
            public string qcvaluetypeid { get; set; }
            public string qcstdvalue1 { get; set; }
            public string qcstdvalue2 { get; set; }
            public string createdby { get; set; }
            public string createdon { get; set; }
            public string modifiedby { get; set; }
            public string modifiedon { get; set; }
            public string operatorid { get; set; }
            public string unitid { get; set; }
            public string groupid { get; set; }
            public string coid { get; set; }
            public string boid { get; set; }
            public string fyid { get; set; }
            public string userid { get; set; }
        }

        /// <summary>
        /// Links items to a test. Deserialized from the qcitmdetails argument of SaveSetupQc.
        /// </summary>
        public class QCitmdetail
        {
            public string id { get; set; }
            public string coid { get; set; }
            public string boid { get; set; }
            public string userid { get; set; }
            public string testid { get; set; }
            public string itemid { get; set; }
        }
        /// <summary>
        /// Saves a QC test setup. statementtype is passed through unchanged and picks the operation
        /// inside IQC.SaveSetupQc. The three JSON arrays carry the header rows, the test rows and
        /// the item links.
        /// </summary>
        [HttpPost]
        public ActionResult SaveSetupQc(string statementtype, string hdrdetails, string testdetails, string qcitmdetails)
        {
            IQC ieqc = new IQC();

            CommonFunctions commonFun = new CommonFunctions();
            // Each argument must be a JSON array of objects. Keys that match no property are
            // ignored by Newtonsoft's default settings, and missing keys leave the property null.
            var hdrresult = JsonConvert.DeserializeObject<List<hdrdetails>>(hdrdetails);
            var testresult = JsonConvert.DeserializeObject<List<testdetails>>(testdetails);
            var qcitmresult = JsonConvert.DeserializeObject<List<QCitmdetail>>(qcitmdetails);

            // All three tables are built before anything is saved, so a malformed argument stops
            // the request before IQC is called.
            DataTable dth = commonFun.ToDataTable<hdrdetails>(hdrresult);
            DataTable dtt = commonFun.ToDataTable<testdetails>(testresult);
            DataTable dtitm = commonFun.ToDataTable<QCitmdetail>(qcitmresult);

            // The DataTable returned by the save is sent back to the client as it is.
            DataTable dt = ieqc.SaveSetupQc(statementtype, dth, dtt, dtitm);


            string strJSONContent = string.Empty;
            strJSONContent = Newtonsoft.Json.JsonConvert.SerializeObject(dt);

            return Content(strJSONContent, "application/json");
        }

        /// <summary>
        /// Header of a QC inspection report, with GRN, batch, quantity, deviation and approval
        /// details, all carried as strings.
        /// </summary>
        public class QCInsitemDetails
        {
            /// <summary>
            /// Master Data
            /// </summary>

            public string coid { get; set; }
            public string boid { get; set; }
            public string id { get; set; }
            public string testid { get; set; }
            public string testno { get; set; }
            public string qcintimationno { get; set; }
            public string qcintimationdate { get; set; }
            public string qclablocationid { get; set; }
            public string arno { get; set; }
            public string date { get; set; }
            public string grnno { get; set; }
            public string grndate { get; set; }
            public string grnid { get; set; }
            public string grnqty { get; set; }
            public string itemid { get; set; }
            public string brandid { get; set; }
            public string mfgdate { get; set; }
            public string expirydate { get; set; }
            public string batchno { get; set; }
            public string qty { get; set; }
            public string sampleqty { get; set; }
            public string samplecollectedon { get; set; }
            public string qcby { get; set; }
            public string nextqcdate { get; set; }
            public string releasedate { get; set; }
            public string okqty { get; set; }
            public string quantityrejected { get; set; }
            public string remarks { get; set; }
            public string generalobservations { get; set; }
            public string isdeviation { get; set; }
            public string deviationrefno { get; set; }
            public string deviationrefdt { get; set; }
            public string deviationapprovedby { get; set; }
            public string deviationapprovedon { get; set; }
            public string createdby { get; set; }
            public string createdon { get; set; }
            public string modifiedby { get; set; }
            public string modifiedon { get; set; }
            public string supplierid { get; set; }
            public string refno { get; set; }
            public string refdate { get; set; }
            public string inspectedon { get; set; }
            public string apvlremarks { get; set; }
        }

        /// <summary>
        /// Observed values of one parameter in an inspection, stored next to the standard values
        /// they are checked against.
        /// </summary>
        public class QcInsstlitemDetails
        {

            public string coid { get; set; }
            public string boid { get; set; }
            public string fyid { get; set; }
            public string id { get; set; }
            public string testid { get; set; }
            public string qcparameterid { get; set; }
            public string qcparametername { get; set; }
            public string qcstdvalue1 { get; set; }
            public string qcstdvalue2 { get; set; }
            public string qcobservedvalue1 { get; set; }
            public string qcobservedvalue2 { get; set; }
            public string createdby { get; set; }
            public string createdon { get; set; }
            public string modifiedby { get; set; }
            public string modifiedon { get; set; }
        }

        /// <summary>
        /// Saves an inspection report from a header array and a parameter array, following the same
        /// deserialize, convert and save sequence as SaveSetupQc, but through
        /// IQC.SaveQcInspectionrpt.
        /// </summary>
        [HttpPost]
        public ActionResult SaveQcInsrpt(string statementtype, string hdrqcdetails, string itmprmdetails)
        {
            IQC ieqc = new IQC();




            CommonFunctions commonFun = new CommonFunctions();
            var qcinsresult = JsonConvert.DeserializeObject<List<QCInsitemDetails>>(hdrqcdetails);
            var qcinsstlresult = JsonConvert.DeserializeObject<List<QcInsstlitemDetails>>(itmprmdetails);


            DataTable dth = commonFun.ToDataTable<QCInsitemDetails>(qcinsresult);
            DataTable dtitm = commonFun.ToDataTable<QcInsstlitemDetails>(qcinsstlresult);

            // statementtype is passed through unchanged and selects the operation in the business
            // layer.
            DataTable dt = ieqc.SaveQcInspectionrpt(statementtype, dth, dtitm);


            string strJSONContent = string.Empty;


            strJSONContent = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            return Content(strJSONContent, "application/json");
        }

        /// <summary>
        /// Paged list of QC setups. coid and boid arrive as strings here, unlike the int ids of the
        /// detail actions. The sort, order and search arguments default to empty strings when the
        /// query leaves them out.
        /// </summary>
        [HttpGet]
        public ActionResult GetqcItems(int PageNumber, int PageSize, string coid, string boid, string sort = "", string sortorder = "", string search = "")

        {

            IQC ieqc = new IQC();

            var ds = ieqc.Getqclist(PageNumber, PageSize, coid, boid, sort, sortorder, search);

            string strJSONContent = string.Empty;

            strJSONContent = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(strJSONContent, "application/json");

        }

        /// <summary>
        /// Loads the setup of one item and test within a company, branch and financial year.
        /// </summary>
        [HttpGet]
        public ActionResult GetQCdetails(int coid, int boid, int fyid, string itemid, string testid)
        {
            IQC ieqc = new IQC();

            var ds = ieqc.GetQCdetails(coid, boid, fyid, itemid, testid);

            string strJSONContent = string.Empty;

            strJSONContent = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(strJSONContent, "application/json");
        }

        /// <summary>
        /// Lookup data for the inspection screen, fetched per company and branch like commanapiqc
        /// but from GetinspectioncommonnapiList.
        /// </summary>
        [HttpGet]
        public ActionResult GetInsCommonapi(int coid, int boid)

        {
            IQC comapi = new IQC();
            var ds = comapi.GetinspectioncommonnapiList(coid, boid);

            string strJsonContent = string.Empty;

            strJsonContent = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(strJsonContent, "application/json");
        }
        /// <summary>
        /// Reads one intimation by id and intimation number within a company, branch and financial
        /// year.
        /// </summary>
        [HttpGet]
        public ActionResult Getintimationdetail(int coid, int boid, int fyid, string id, string intimationno)
        {
            IQC ieqc = new IQC();

            var ds = ieqc.Getintimationdetail(coid, boid, fyid, id, intimationno);

            string strJSONContent = string.Empty;

            strJSONContent = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(strJSONContent, "application/json");
        }

        /// <summary>
        /// Paged, sortable and searchable list of QC intimations, taking the same arguments as
        /// GetqcItems but read through getQcintimationList.
        /// </summary>
        [HttpGet]
        public ActionResult getQcintimationList(int PageNumber, int PageSize, string coid, string boid, string sort = "", string sortorder = "", string search = "")

        {

            IQC ieqc = new IQC();

            var ds = ieqc.getQcintimationList(PageNumber, PageSize, coid, boid, sort, sortorder, search);

            string strJSONContent = string.Empty;

            strJSONContent = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(strJSONContent, "application/json");

        }




    }







}
