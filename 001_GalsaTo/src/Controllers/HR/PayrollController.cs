/*
 * Exposes payroll operations over HTTP as thin pass-through actions. Each action creates a new
 * BusinessLayer.HR.Payroll, forwards its bound parameters to one method on it, and returns the
 * DataSet or DataTable it gets back, serialized to JSON with Newtonsoft. In two actions a type
 * flag picks which of two methods is called. Actions that take a JSON array string first
 * deserialize it into a list of a row class such as hdrdetails or empheadsdetails, pass that list
 * through CommonFunctions.ToDataTable, and hand the table on. The controller has no fields and
 * builds fresh helper objects per request, so it imposes no call order of its own.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;

namespace GalsaTo.Controllers.HR
{
    /// <summary>
    /// The route joins controller and action names, so getcommonapipy is served at
    /// api/HR/Payroll/getcommonapipy, and renaming a method changes its URL. Without an
    /// ApiController attribute, simple parameters bind by name from the query string or form, and
    /// ModelState is never read. A value that fails to convert, such as coid=abc for an int, is
    /// therefore forwarded as its default: 0 for ints, null for strings.
    /// </summary>
    [Produces("application/json")]
    [Route("api/HR/[controller]/[action]")]
    public class PayrollController : ControllerBase
    {
        /// <summary>
        /// Newtonsoft writes a DataSet as one JSON object with a property per table name, each
        /// holding an array of row objects. Clients of this and every other DataSet-returning
        /// action read results by table name, not by position.
        /// </summary>
        [HttpGet]
        public ActionResult getcommonapipy(int coid, int boid, int fyid, int userid)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.GetCommonApiPy(coid, boid, fyid, userid);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// The paging values, sort column and order, coid, boid, catgid and search are forwarded to
        /// getPydetails exactly as received, with no range or value checks here.
        /// </summary>
        [HttpGet]
        public ActionResult getPydetails(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, int catgid, string search)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.getPydetails(PageNumber, PageSize, sort, sortorder, coid, boid, catgid, search);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// headerArray must be a JSON array of hdrdetails objects. Keys are matched to property
        /// names without regard to case, and unmatched keys are dropped. Malformed JSON throws at
        /// deserialization, before SavePY is called.
        /// </summary>
        [HttpPost]
        public ActionResult SavePY(string Entrytype, string headerArray)
        {
            var brep = new BusinessLayer.HR.Payroll();
            CommonFunctions cf = new CommonFunctions();
            var header = JsonConvert.DeserializeObject<List<hdrdetails>>(headerArray);
            // The returned DataTable is serialized as a bare JSON array of row objects, unlike the
            // DataSet actions, which nest rows under table names.
            DataTable masterdata = cf.ToDataTable(header);
            DataTable Result = brep.SavePY(Entrytype, masterdata);
            string res = JsonConvert.SerializeObject(Result);
            return Content(res, "application/json");
        }

        /// <summary>
        /// Uses the same paging contract as getPydetails, plus gradeid and gradecatgid filters.
        /// Here search comes before catgid in the forwarded argument list. Callers bind by name and
        /// don't see this, but the positional order at the business call must stay as written.
        /// </summary>
        [HttpGet]
        public ActionResult getheadwisePydetails(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string search, int catgid, int gradeid, int gradecatgid)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.getheadwisePydetails(PageNumber, PageSize, sort, sortorder, coid, boid, search, catgid, gradeid, gradecatgid);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// Follows the same deserialize, convert and save flow as SavePY. The rows are typed as
        /// hdrgradepydetails, and the target is SaveheadwisegradePY.
        /// </summary>
        [HttpPost]
        public ActionResult SaveheadwisegradePY(string Entrytype, string headerArray)
        {
            var brep = new BusinessLayer.HR.Payroll();
            CommonFunctions cf = new CommonFunctions();
            var header = JsonConvert.DeserializeObject<List<hdrgradepydetails>>(headerArray);
            DataTable masterdata = cf.ToDataTable(header);
            DataTable Result = brep.SaveheadwisegradePY(Entrytype, masterdata);
            string res = JsonConvert.SerializeObject(Result);
            return Content(res, "application/json");
        }

        /// <summary>
        /// Passes id together with coid, boid, fyid and userid to deactivategradewisehead. An id of
        /// 0, produced by a missing or unparseable value, is still forwarded.
        /// </summary>
        [HttpGet]
        public ActionResult deactivategradewiseheadpy(int coid, int boid, int fyid, int userid, int id)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.deactivategradewisehead(coid, boid, fyid, userid, id);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// Takes the same five int parameters and follows the same flow as
        /// deactivategradewiseheadpy, but calls deletepy.
        /// </summary>
        [HttpGet]
        public ActionResult deletepy(int coid, int boid, int fyid, int userid, int id)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.deletepy(coid, boid, fyid, userid, id);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// Looks up by coid, boid, fyid and gradeid, all ints. There is no userid here, unlike the
        /// neighbouring lookups.
        /// </summary>
        [HttpGet]
        public ActionResult GetPayrolldataperGrade(int coid, int boid, int fyid, int gradeid)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.GetPayrolldataperGrade(coid, boid, fyid, gradeid);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// Has the same four int inputs as getcommonapipy but calls GetCommonApiCompanyPy instead
        /// of GetCommonApiPy.
        /// </summary>
        [HttpGet]
        public ActionResult getcommonapicompanypy(int coid, int boid, int fyid, int userid)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.GetCommonApiCompanyPy(coid, boid, fyid, userid);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// Uses the same paging and sort values as getPydetails but has no category filter, and
        /// calls getCompanyPyMasterlist.
        /// </summary>
        [HttpGet]
        public ActionResult getCompanyPylist(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string search)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.getCompanyPyMasterlist(PageNumber, PageSize, sort, sortorder, coid, boid, search);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// Deserializes company rows from headerArray and returns the DataTable produced by
        /// SaveCompanyMaster for the given Entrytype.
        /// </summary>
        [HttpPost]
        public ActionResult SaveCompany(string Entrytype, string headerArray)
        {
            var brep = new BusinessLayer.HR.Payroll();
            CommonFunctions cf = new CommonFunctions();
            var header = JsonConvert.DeserializeObject<List<company>>(headerArray);
            DataTable masterdata = cf.ToDataTable(header);
            DataTable Result = brep.SaveCompanyMaster(Entrytype, masterdata);
            string res = JsonConvert.SerializeObject(Result);
            return Content(res, "application/json");
        }

        /// <summary>
        /// type picks the source. Exactly "s" (the comparison is case-sensitive) calls
        /// getemployeepaydetail with every filter. Any other value, including null when type is
        /// absent, calls getemployeepayarreardetail, which receives only coid, boid, fyid, userid,
        /// year, month, pyid and gradeid. On that path, paging, sorting, empid, electattendance and
        /// search are ignored. For example, type=S takes the arrear path.
        /// </summary>
        [HttpGet]
        public ActionResult getemployeepylist(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string fyid, string userid, int year, int month, int pyid, string type, int gradeid, string empid, string electattendance, string search = null)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = new DataSet();
            if (type == "s")
            {
                ds = dtq.getemployeepaydetail(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, userid, year, month, pyid, gradeid, empid, electattendance, search);
            }
            else {
                ds = dtq.getemployeepayarreardetail(coid, boid, fyid, userid, year, month, pyid, gradeid);
            }
            
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// Forwards one employee's inputs to calculateSalary. workday arrives as a string while
        /// monthdays is an int, and both are passed on unchanged.
        /// </summary>
        [HttpGet]
        public ActionResult calculatesalarypy(string coid, string boid, int year, int month, int gradeid, string workday, int empid, int monthdays)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.calculateSalary(coid, boid, year, month, gradeid, workday, empid, monthdays);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// gradeid defaults to 0 when the query omits it, and that 0 reaches
        /// calculateSalaryforallpy like any other grade id.
        /// </summary>
        [HttpGet]
        public ActionResult calculateSalaryforallpy(string coid, string boid, int year, int month, int monthdays, int gradeid = 0)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.calculateSalaryforallpy(coid, boid, year, month, monthdays, gradeid);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// Uses the same exact-"s" switch as getemployeepylist. Both branches take the same six
        /// arguments, so the flag only selects between getallallowdeductionsdata and
        /// getallarrearallowdeductionsdata.
        /// </summary>
        [HttpGet]
        public ActionResult getallallowdeductions(string coid, string boid, int empid, int catgid, int month, int year, string type)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = new DataSet();
            if (type == "s")
            {
                ds = dtq.getallallowdeductionsdata(coid, boid, empid, catgid, month, year);
            }
            else {
                ds = dtq.getallarrearallowdeductionsdata(coid, boid, empid, catgid, month, year);
            }
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// Here month is forwarded before year, while several other actions forward year before
        /// month. The argument order in this call must match the business method's signature.
        /// </summary>
        [HttpGet]
        public ActionResult getemployeeghrdetails(string coid, string boid, string fyid, string userid, int empid, int month, int year)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = new DataSet();
            ds = dtq.getemployeeghrdet(coid, boid, fyid, userid, empid, month, year);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// ghrarray carries ghrpay rows. UserId is sent as its own parameter and passed to
        /// saveghrdetailpy beside the table, not inside it.
        /// </summary>
        [HttpPost]
        public ActionResult saveghrpy(string Entrytype, string UserId, string ghrarray)
        {
            var brep = new BusinessLayer.HR.Payroll();
            CommonFunctions cf = new CommonFunctions();
            var header = JsonConvert.DeserializeObject<List<ghrpay>>(ghrarray);
            DataTable masterdata = cf.ToDataTable(header);
            DataTable Result = brep.saveghrdetailpy(Entrytype, UserId, masterdata);
            string res = JsonConvert.SerializeObject(Result);
            return Content(res, "application/json");
        }

        /// <summary>
        /// A calculation that takes posted rows. The allowance and deduction rows become a
        /// DataTable, which is handed to calcsalarywithotherallowdeduct with the employee,
        /// category, year and month. Unlike the save actions, it returns a DataSet, so its JSON is
        /// keyed by table name.
        /// </summary>
        [HttpPost]
        public ActionResult calcsalarywithotherallowancedeductpy(string coid, string boid, int year, int month, int empid, int catgid, string allowancedeductionarray)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            var header = JsonConvert.DeserializeObject<List<AllowanceDeduction>>(allowancedeductionarray);
            var cf = new CommonFunctions();
            DataTable masterdata = cf.ToDataTable(header);
            DataSet Result = dtq.calcsalarywithotherallowdeduct(coid, boid, year, month, empid, catgid, masterdata);
            string res = string.Empty;
            res = JsonConvert.SerializeObject(Result);
            return Content(res, "application/json");
        }

        /// <summary>
        /// Identifies one salary record by month, year, gradeid, pyid and empid. locked is a string
        /// forwarded uninterpreted to lockemployeesalary.
        /// </summary>
        [HttpGet]
        public ActionResult lockemployeesalary(string coid, string boid, string fyid, string userid, int month, int year, int gradeid, int pyid, int empid, string locked)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = new DataSet();
            ds = dtq.lockemployeesalary(coid, boid, fyid, userid, month, year, gradeid, pyid, empid, locked);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// Takes no paging parameters; the whole DataSet from getallsalarydatatoexport is
        /// serialized in one response.
        /// </summary>
        [HttpGet]
        public ActionResult getallsalarydatatoexport(int coid, int boid, int gradeid, int month, int year)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.getallsalarydatatoexport(coid, boid, gradeid, month, year);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// Scoped only by coid and boid, with no paging or filters.
        /// </summary>
        [HttpGet]
        public ActionResult getallempheadstoexport(int coid, int boid)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.getallempheadstoexport(coid, boid);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// hdrDataarray carries empheadsdetails rows. coid, boid and userid travel as separate
        /// parameters, not as table columns.
        /// </summary>
        [HttpPost]
        public ActionResult Saveimportempheadsdata(string Entrytype, string userid, string coid, string boid, string hdrDataarray)
        {
            var brep = new BusinessLayer.HR.Payroll();
            CommonFunctions cf = new CommonFunctions();
            var header = JsonConvert.DeserializeObject<List<empheadsdetails>>(hdrDataarray);
            DataTable masterdata = cf.ToDataTable(header);
            DataTable Result = brep.Saveimportempheadsdata(Entrytype, userid, coid, boid, masterdata);
            string res = string.Empty;
            res = JsonConvert.SerializeObject(Result);
            return Content(res, "application/json");
        }

        /// <summary>
        /// When omitted, month and year bind as 0 and empid as the empty string. Those defaults
        /// reach getleftemployees unchanged.
        /// </summary>
        [HttpGet]
        public ActionResult getleftemployeeslist(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string fyid, string userid, int month = 0, int year = 0, string empid = "")
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.getleftemployees(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, userid, month, year, empid);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// month and search default to null, and month is a string here, unlike the int month taken
        /// by most other actions.
        /// </summary>
        [HttpGet]
        public ActionResult getsalaryhistorypylist(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string fyid, string userid, string salarytype, string month = null, string search = null)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.getsalaryhistorylist(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, userid, salarytype, month, search);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// A paged report filtered by year, month and gradeid. search is last and has no default,
        /// so when omitted it binds as null.
        /// </summary>
        [HttpGet]
        public ActionResult getsalarylistreport(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string fyid, string userid, int year, int month, int gradeid, string search)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.getsalarylistreportpy(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, userid, year, month, gradeid, search);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// gradeid has no default but still binds as 0 when absent, and that 0 is forwarded to
        /// getgrademasterdetails.
        /// </summary>
        [HttpGet]
        public ActionResult getgrademasterpy(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string fyid, string userid, int gradeid, string search)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.getgrademasterdetails(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, userid, gradeid, search);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// Fetches a single grade with all-int ids, unlike getgrademasterpy, which takes coid and
        /// boid as strings.
        /// </summary>
        [HttpGet]
        public ActionResult getgrademasterdata(int coid, int boid, int fyid, int userid, int gradeid)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.getgrademasterDetail(coid, boid, fyid, userid, gradeid);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// The parameter is spelled headerarray here. Binding by name ignores case, so a field
        /// named headerArray still fills it. UserId, coid and boid are passed to Savegrade beside
        /// the grade table.
        /// </summary>
        [HttpPost]
        public ActionResult SavegradeMaster(string Entrytype, string UserId, int coid, int boid, string headerarray)
        {
            var brep = new BusinessLayer.HR.Payroll();
            CommonFunctions cf = new CommonFunctions();
            var header = JsonConvert.DeserializeObject<List<Grade>>(headerarray);
            DataTable masterdata = cf.ToDataTable(header);
            DataTable Result = brep.Savegrade(Entrytype, UserId, coid, boid, masterdata);
            string res = JsonConvert.SerializeObject(Result);
            return Content(res, "application/json");
        }

        /// <summary>
        /// Forwards id with coid, boid, fyid and userid to activedeactivegrade and returns its
        /// DataSet.
        /// </summary>
        [HttpGet]
        public ActionResult activedeactivegrade(int coid, int boid, int fyid, int userid, int id)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.activedeactivegrade(coid, boid, fyid, userid, id);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// empid is a string here, whereas other actions take it as an int. It goes to getpayslip
        /// as received.
        /// </summary>
        [HttpGet]
        public ActionResult payslip(int coid, int boid, int year, int month, string empid)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.getpayslip(coid, boid, year, month, empid);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// fromDate and toDate stay raw strings and are not parsed here. They are forwarded with
        /// gradeid and employeeid exactly as sent.
        /// </summary>
        [HttpGet]
        public ActionResult getcommonapiarearpy(int coid, int boid, int fyid, int userid, string fromDate, string toDate, string gradeid, string employeeid)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.GetCommonapiArearpy(coid, boid, fyid, userid, fromDate, toDate, gradeid, employeeid);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// Every filter is optional: gradeid becomes 0, and search and useraccesstoken become empty
        /// strings when omitted. useraccesstoken binds from the query or form like any other
        /// parameter.
        /// </summary>
        [HttpGet]
        public ActionResult GetemployeelistperGrade(string coid, string boid, int gradeid = 0, string search = "", string useraccesstoken = "")
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.GetemployeelistperGrade(coid, boid, gradeid, search, useraccesstoken);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// Takes two arrays in one request: hdrArray as hdrarrear rows and dtArray as dtlarrear
        /// rows. Both are deserialized before savearrearamts is called, so bad JSON in either ends
        /// the request with no save attempted.
        /// </summary>
        [HttpPost]
        public ActionResult SaveArrearAmt(string coid, string boid, string fyid, string userid, string hdrArray, string dtArray)
        {
            var brep = new BusinessLayer.HR.Payroll();
            CommonFunctions cf = new CommonFunctions();
            var header = JsonConvert.DeserializeObject<List<hdrarrear>>(hdrArray);
            var details = JsonConvert.DeserializeObject<List<dtlarrear>>(dtArray);
            DataTable masterdata = cf.ToDataTable(header);
            DataTable detailsdata = cf.ToDataTable(details);
            DataTable Result = brep.savearrearamts(coid, boid, fyid, userid, masterdata, detailsdata);
            string res = JsonConvert.SerializeObject(Result);
            return Content(res, "application/json");
        }

        /// <summary>
        /// Although this is a POST, every parameter is a simple value bound from the query or form,
        /// not from a JSON body. reasoncode is an int handed to updatereasoncodeesi.
        /// </summary>
        [HttpPost]
        public ActionResult updateesireason(string coid, string boid, int year, int month, int gradeid, int empid, int reasoncode)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.updatereasoncodeesi(coid, boid, year, month, gradeid, empid, reasoncode);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// stateid is a string filter added to the usual paging, sort, coid, boid and search
        /// values.
        /// </summary>
        [HttpGet]
        public ActionResult gettaxPylist(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string stateid, string search)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.gettaxPydetlist(PageNumber, PageSize, sort, sortorder, coid, boid, stateid, search);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// Deserializes Tax rows from headerArray and returns the DataTable produced by
        /// Saveproftaxdet.
        /// </summary>
        [HttpPost]
        public ActionResult SaveProfTax(string Entrytype, string headerArray)
        {
            var brep = new BusinessLayer.HR.Payroll();
            CommonFunctions cf = new CommonFunctions();
            var header = JsonConvert.DeserializeObject<List<Tax>>(headerArray);
            DataTable masterdata = cf.ToDataTable(header);
            DataTable Result = brep.Saveproftaxdet(Entrytype, masterdata);
            string res = JsonConvert.SerializeObject(Result);
            return Content(res, "application/json");
        }

        /// <summary>
        /// Every bonus option arrives as a string, including bonuspercentage, checkminwage and
        /// isworkdays, and is forwarded to getbonusregisterdetails without conversion.
        /// </summary>
        [HttpGet]
        public ActionResult getbonusregister(int coid, int boid, int fyid, int userid, string fromDate, string toDate, string basicdabonus,
            string grossbonus, string minwagetocalculatebonus, string checkminwage, string isworkdays, string bonuspercentage)
        {
            BusinessLayer.HR.Payroll dtq = new BusinessLayer.HR.Payroll();
            DataSet ds = dtq.getbonusregisterdetails(coid, boid, fyid, userid, fromDate, toDate, basicdabonus, grossbonus,
                minwagetocalculatebonus, checkminwage, isworkdays, bonuspercentage);
            string ret = string.Empty;
            ret = JsonConvert.SerializeObject(ds);
            return Content(ret, "application/json");
        }

        /// <summary>
        /// month, year and gradeid are strings here and scope the import. The rows in hdrDataarray
        /// are salhdrdetails objects converted to a DataTable.
        /// </summary>
        [HttpPost]
        public ActionResult Saveimportsalarydata(string Entrytype, string userid, string month, string year, string coid, string boid, string gradeid, string hdrDataarray)
        {
            var brep = new BusinessLayer.HR.Payroll();
            CommonFunctions cf = new CommonFunctions();
            var header = JsonConvert.DeserializeObject<List<salhdrdetails>>(hdrDataarray);
            DataTable masterdata = cf.ToDataTable(header);
            DataTable Result = brep.Saveimportsalarydata(Entrytype, userid, month, year, coid, boid, gradeid, masterdata);
            string res = string.Empty;
            res = JsonConvert.SerializeObject(Result);
            return Content(res, "application/json");
        }
    }
}
