/*
 * Exposes the HR appraisal endpoints. Each action creates a new Appraisal business object, passes
 * it the query or form values, and returns the DataSet or DataTable it produces as JSON. Read
 * actions forward ids, paging, sorting and filter values unchanged. Save actions first turn
 * JSON-array strings into lists of the row classes at the bottom of the file, convert those lists
 * to DataTables with CommonFunctions.ToDataTable, and hand the tables to the data layer. No state
 * is kept between requests or actions, so they can be called in any order.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer;
using System.Data;
using GalsaTo.BusinessLayer.HR;
using System.Net.Http.Headers;
using Microsoft.Extensions.Hosting;

namespace GalsaTo.Controllers.HR
{
    /// <summary>
    /// Without [ApiController], simple parameters bind from route, query string or form fields, so
    /// the save actions expect their JSON arrays as plain string values rather than as a request
    /// body.
    /// </summary>
    [Produces("application/json")]
    [Route("api/HR/[controller]/[action]")]
    public class AppraisalController : ControllerBase
    {
        /// <summary>
        /// Newtonsoft serializes the whole DataSet as one object holding an array of row objects
        /// per table name. Returning it through Content with a JSON type stops the already
        /// serialized string from being encoded a second time.
        /// </summary>
        [HttpGet()]
        public ActionResult getcommonapi(int coid, int boid, int fyid, int userid)
        {
            Appraisal emp = new Appraisal();
            DataSet ds = emp.GetCommonApi(coid, boid, fyid, userid);
            string resultresp;
            resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(resultresp, "application/json");

        }

        /// <summary>
        /// Each of hdr_Appr, dtl_Appr and apraisaldata must be JSON array text, such as
        /// [{"empid":"12"}], whose fields are matched to properties by name. statementtype is
        /// passed through unchanged together with the three tables.
        /// </summary>
        [HttpPost()]
        public ActionResult SaveAppraisal(string statementtype, string coid, string boid, string fyid, string userid, string hdr_Appr, string dtl_Appr,
            string apraisaldata)
        {
            List<Appraisals> headerls = JsonConvert.DeserializeObject<List<Appraisals>>(hdr_Appr);
            List<dtl_appraisals> dtl_app = JsonConvert.DeserializeObject<List<dtl_appraisals>>(dtl_Appr);
            List<empappraisal> apprlist = JsonConvert.DeserializeObject<List<empappraisal>>(apraisaldata);


            CommonFunctions commonFunctions = new CommonFunctions();

            Appraisal application = new Appraisal();
            // ToDataTable receives the typed lists, so only fields that Appraisals, dtl_appraisals
            // and empappraisal declare as properties survive deserialization and reach the data
            // layer.
            DataTable dt_header = commonFunctions.ToDataTable(headerls);
            DataTable dt_dtl = commonFunctions.ToDataTable(dtl_app);
            DataTable dt_appr = commonFunctions.ToDataTable(apprlist);


            // The returned table is serialized as it is, so whatever columns InsertUpdateApraisal
            // puts in it are exactly what the client receives.
            DataTable validate = application.InsertUpdateApraisal(statementtype, coid, boid, fyid, userid, dt_header, dt_dtl, dt_appr);

            string resultresp = JsonConvert.SerializeObject(validate);
            return Content(resultresp, "application/json");

        }

        /// <summary>
        /// Follows the same pass-through pattern as getcommonapi for the same four ids, backed by
        /// GetAppraisaldata.
        /// </summary>
        [HttpGet()]
        public ActionResult getAppraisaldata(int coid, int boid, int fyid, int userid)
        {
            Appraisal emp = new Appraisal();
            DataSet ds = emp.GetAppraisaldata(coid, boid, fyid, userid);
            string resultresp;
            resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(resultresp, "application/json");
        }


        /// <summary>
        /// Only the paging numbers are typed. Every filter, including fromdate and todate, arrives
        /// as a string and is forwarded untouched, so date format and empty-filter handling are
        /// decided by getAppraisaldetails.
        /// </summary>
        [HttpGet()]
        public ActionResult getAppraisaldetails(int PageNumber, int PageSize,string sort,
           string sortorder, string coid, string boid, string statustype, string userid, string search, string dept,string type,string fromdate,string todate)
        {
            Appraisal appraisal = new Appraisal();
            DataSet dt = appraisal.getAppraisaldetails(PageNumber, PageSize, sort, sortorder, coid, boid, statustype, userid, search, dept, 
                type, fromdate, todate);

            string resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            return Content(resultresp, "application/json");
        }

        /// <summary>
        /// Unlike SaveAppraisal, this action takes only the assignment rows and no statementtype,
        /// and it passes a single table to InsertApraisalDue.
        /// </summary>
        [HttpPost()]
        public ActionResult SaveAssignappraiserandreviewer(string coid, string boid, string fyid, string userid,  string apraisaldata)
        {
            List<empappraisal> apprlist = JsonConvert.DeserializeObject<List<empappraisal>>(apraisaldata);


            CommonFunctions commonFunctions = new CommonFunctions();

            Appraisal application = new Appraisal();
            DataTable dt_appr = commonFunctions.ToDataTable(apprlist);


            DataTable validate = application.InsertApraisalDue(coid, boid, fyid, userid, dt_appr);

            string resultresp = JsonConvert.SerializeObject(validate);
            return Content(resultresp, "application/json");
        }


        /// <summary>
        /// Uses the same paging and filter pass-through as getAppraisaldetails, but without userid
        /// or type.
        /// </summary>
        [HttpGet()]
        public ActionResult getappraisalduelist(int PageNumber, int PageSize, string sort,
           string sortorder, string coid, string boid, string statustype,string search, string dept, string fromdate, string todate)
        {
            Appraisal appraisal = new Appraisal();
            DataSet dt = appraisal.getappraisalduelist(PageNumber, PageSize, sort, sortorder, coid, boid, statustype, search,  dept, fromdate, todate);

            string resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            return Content(resultresp, "application/json");
        }


        /// <summary>
        /// aprid and type are forwarded as strings alongside the numeric ids.
        /// </summary>
        [HttpGet()]
        public ActionResult getallAppraisaldata(int coid, int boid, int fyid, int userid, string aprid, string type)
        {
            Appraisal emp = new Appraisal();
            DataSet ds = emp.getallAppraisal_Data(coid, boid, fyid, userid, aprid, type);
            string resultresp;
            resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(resultresp, "application/json");
        }

        
        /// <summary>
        /// Takes a JSON array of nextappraisaldate rows, such as
        /// [{"id":"3","empid":"12","nextaprdue":"..."}], and saves them through Saveappraisaldate
        /// as one table.
        /// </summary>
        [HttpPost()]
        public ActionResult Saveappraisaldate(string coid, string boid, string fyid, string userid, string nextapraisaldata)
        {
           
            List<nextappraisaldate> nextaprdatelist = JsonConvert.DeserializeObject<List<nextappraisaldate>>(nextapraisaldata);


            CommonFunctions commonFunctions = new CommonFunctions();

            Appraisal application = new Appraisal();
            DataTable dt_appr = commonFunctions.ToDataTable(nextaprdatelist);


            DataTable validate = application.Saveappraisaldate(coid, boid, fyid, userid, dt_appr);

            string resultresp = JsonConvert.SerializeObject(validate);
            return Content(resultresp, "application/json");
        }
    }

    /// <summary>
    /// Header row bound from hdr_Appr. Every field is a string, so Newtonsoft accepts either JSON
    /// strings or numbers, and any parsing of marks, ratings or dates happens below this
    /// controller.
    /// </summary>
    public class Appraisals
    {
        public string id { get; set; }
        public string apr_kra_catgid { get; set; }
        public string empid { get; set; }
        public string current_designation { get; set; }
        public string current_dept { get; set; }
        public string deptid { get; set; }
        public string fyid { get; set; }
        public string apr_from { get; set; }
        public string apr_upto { get; set; }
        public string apr_stage { get; set; }
        public string apr_byid { get; set; }
        public string apr_completedon { get; set; }
        public string apr_reviewbyid { get; set; }
        public string review_completedon { get; set; }
        public string apr_total_marks { get; set; }
        public string apr_max_marks { get; set; }
        public string apr_rating { get; set; }
        public string review_total_marks { get; set; }
        public string review_max_marks { get; set; }
        public string review_rating { get; set; }
        public string apr_final_remarks { get; set; }
        public string review_final_remarks { get; set; }
        public string apr_trg_needs { get; set; }
        public string review_trg_needs { get; set; }
        public string md_final_remarks { get; set; }
        public string md_final_rating { get; set; }
        public string md_completed_date { get; set; }
        public string md_trg_needs { get; set; }
    }

    /// <summary>
    /// Detail rows bound from dtl_Appr, holding appraiser and reviewer values side by side in each
    /// row.
    /// </summary>
    public class dtl_appraisals
    {
        public string id { get; set; }
        public string apr_id { get; set; }
        public string apr_kra_srno { get; set; }
        public string apr_kraname { get; set; }

        public string apr_kradetail { get; set; }
        public string  apr_marks_rating { get; set; }
        public string apr_marksawarded { get; set; }
        public string  apr_max_marks { get; set; }
        public string  apr_remarks { get; set; }
        public string  apr_ratingid { get; set; }
        public string apr_rating { get; set; }
        public string review_ratingid { get; set; }
        public string review_rating { get; set; }
        public string review_marksawarded { get; set; }
        public string review_max_remarks { get; set; }
        public string review_remarks { get; set; }       
    }  
    
    /// <summary>
    /// Assignment row bound from apraisaldata. Both SaveAppraisal and
    /// SaveAssignappraiserandreviewer use it, so a property change affects both save paths.
    /// </summary>
    public class empappraisal
    {
        public string id { get; set; }
        public string empid { get; set; }
        public string appraisaldueon { get; set; }
        public string appraiserid { get; set; }
        public string confirmedbyappraiser { get; set; }
        public string confirmedbyappraiserdate { get; set; }
        public string reviewerid { get; set; }
        public string confirmbyreviewer { get; set; }
        public string confirmbyreviewerdate { get; set; }
        public string confirmedby_md { get; set; }
        public string confirmby_md_date { get; set; }
        public string status { get; set; }
        public string iscancelled { get; set; }
        public string cancelledon { get; set; }
        public string remarks { get; set; }
    }

    /// <summary>
    /// Row shape for Saveappraisaldate. Only these three property names are read from each JSON
    /// object.
    /// </summary>
    public class nextappraisaldate
    {
        public string id { get; set; }
        public string empid { get; set; }
        public string nextaprdue { get; set; }
    }
}
