/*
 * Defines plain property-bag types named for quotes, user and role rights, users, branches,
 * generated letters, territory figures and tree data, plus a controller with two country
 * endpoints. Each endpoint creates a new CountryMaster for the request and passes its bound query
 * or form values straight through. It then returns the resulting DataTable or DataSet as raw JSON
 * text produced by Newtonsoft.Json. Nothing in the models is parsed or validated here, because
 * every value is carried exactly as it was bound.
 */
using Microsoft.AspNetCore.Mvc;
using System.Data;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer.Masters;
using System.Net.Mail;

namespace GalsaTo.Controllers.Masters
{
    /// <summary>
    /// Id, name and value triple, each held as a string with no parsing.
    /// </summary>
    public class reportparametrs
    {
        public string id { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// Flat header record in which every field is a string, amounts and dates included, so values
    /// such as basicamt, discamt, the tax amounts and roundoff are neither parsed nor checked when
    /// this type is bound or serialized.
    /// </summary>
    public class Quotehdr
    {
        public string id { get; set; }
        public string quoteid { get; set; }
        public string quoteno { get; set; }
        public string quotedate { get; set; }
        public string enqid { get; set; }
        public string marketexecutive { get; set; }
        public string custtype { get; set; }
        public string customerid { get; set; }
        public string customername { get; set; }
        public string customeraddr1 { get; set; }
        public string customeraddr2 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string pin { get; set; }
        public string customergstno { get; set; }
        public string customercontactpersonname { get; set; }
        public string customercontactpersonphone { get; set; }
        public string customercontactpersondesignation { get; set; }
        public string customercontactpersondepartment { get; set; }
        public string enqNo { get; set; }
        public string enqdate { get; set; }
        public string quotstage { get; set; }
        public string bsegment { get; set; }
        public string ourquoteno { get; set; }
        public string ourquotedate { get; set; }
        public string basicamt { get; set; }
        public string discamt { get; set; }
        public string netamt { get; set; }
        public string igstamt { get; set; }
        public string cgstamt { get; set; }
        public string sgstamt { get; set; }
        public string orderamt { get; set; }
        public string cessamt { get; set; }
        public string roundoff { get; set; }
        public string userid { get; set; }
        public string orderstatus { get; set; }
        public string remarks { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string fyid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }

    }


    /// <summary>
    /// Self-referencing tree node: childrens nests further masterlist nodes, and parentId carries
    /// the parent's id as text, so a tree can be expressed either by nesting or by flat parent
    /// links.
    /// </summary>
    public class masterlist
    {
        public string id { get; set; }
        public string name { get; set; }
        public string code { get; set; }
        public string parentId { get; set; }

        public List<masterlist> childrens { get; set; }
    }


    /// <summary>
    /// Links one userid to one itemcategoryid within a coid/boid pair, all as integers, so unset
    /// values are 0.
    /// </summary>
    public class categoryrights
    {

        public int id { get; set; }
        public int userid { get; set; }
        public int itemcategoryid { get; set; }
        public int coid { get; set; }
        public int boid { get; set; }
    }

    /// <summary>
    /// Per-user permission row for one moduleid and functionalityid. It matches roleright field for
    /// field, except that it is keyed by userid instead of roleid and adds canconfirm.
    /// </summary>
    public class userrights
    {

        public int id { get; set; }
        public int userid { get; set; }
        public int moduleid { get; set; }
        public int functionalityid { get; set; }
        public bool canview { get; set; }
        public bool cancreate { get; set; }
        public bool canedit { get; set; }
        public bool candelete { get; set; }
        public bool canprint { get; set; }
        public bool canemail { get; set; }
        public bool canimport { get; set; }
        public bool canexport { get; set; }
        public bool canconfirm { get; set; }
        public int createdby { get; set; }
        public string createdon { get; set; }
        public int coid { get; set; }
        public int boid { get; set; }
    }

    /// <summary>
    /// Role-level counterpart of userrights; because its fields are integers and booleans, fields
    /// absent from bound input stay 0 or false.
    /// </summary>
    public class roleright
    {

        public int id { get; set; }
        public int roleid { get; set; }
        public int moduleid { get; set; }
        public int functionalityid { get; set; }
        public bool canview { get; set; }
        public bool cancreate { get; set; }
        public bool canedit { get; set; }
        public bool candelete { get; set; }
        public bool canprint { get; set; }
        public bool canemail { get; set; }
        public bool canimport { get; set; }
        public bool canexport { get; set; }
        public int createdby { get; set; }
        public string createdon { get; set; }
        public int coid { get; set; }
        public int boid { get; set; }


    }

    /// <summary>
    /// Task row in which duedate, reminderdate, afterdays and afterhrs are all strings, so no date
    /// or number arithmetic is done on this type.
    /// </summary>
    public class groupactivity
    {
        public string id { get; set; }
        public string groupid { get; set; }
        public string activity { get; set; }
        public string referenceno { get; set; }
        public string duedate { get; set; }
        public string reminderdate { get; set; }
        public string assignedto { get; set; }
        public string taskstatus { get; set; }
        public string actiontakenon { get; set; }
        public string actiontakenby { get; set; }
        public string esclatetouser { get; set; }
        public string afterdays { get; set; }
        public string afterhrs { get; set; }
        public string remarks { get; set; }
    }
    /// <summary>
    /// User payload whose flags (isactive, mobileuser) and ids are strings, unlike the integer
    /// isactive and ids of userbranches.
    /// </summary>
    public class usermodel
    {
        public string firstname { get; set; }
        public string lastname { get; set; }
        public string emailid { get; set; }
        public string username { get; set; }
        public string usrpwd { get; set; }
        public string department { get; set; }
        public string departmentid { get; set; }
        public string designationid { get; set; }
        public string mobile { get; set; }
        public string isactive { get; set; }
        public string mobileuser { get; set; }
        public string designation { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string userid { get; set; }
        public string shifttimein { get; set; }
        public string shifttimeout { get; set; }
        public string roleid { get; set; }
    }
    /// <summary>
    /// Ties a userid to a boid within a coid, together with a roleid and a reportingto value, all
    /// held as integers.
    /// </summary>
    public class userbranches
    {
        public int id { get; set; }
        public int userid { get; set; }
        public int boid { get; set; }
        public int coid { get; set; }
        public int isactive { get; set; }
        public int reportingto { get; set; }
        public int roleid { get; set; }
    }
    /// <summary>
    /// Recursive tree node: children nests further childrendata and parentid names the owning node;
    /// expanded and styleClass are strings, so they serialize as JSON text rather than booleans.
    /// </summary>
    public class childrendata
    {
        public string childrenid { get; set; }
        public string label { get; set; }
        public string type { get; set; }
        public string styleClass { get; set; }
        public string expanded { get; set; }
        public string parentid { get; set; }
        public List<childrendata> children { get; set; }
    }
    /// <summary>
    /// Root of the same tree: it shares childrendata's label, type, styleClass and expanded fields,
    /// holds the first level of children, and adds a data list of name/avatar pairs.
    /// </summary>
    public class parentdata
    {
        public string parentid { get; set; }
        public string label { get; set; }
        public string type { get; set; }
        public string styleClass { get; set; }
        public string expanded { get; set; }
        public List<childrendata> children { get; set; }
        public List<dataarray> data { get; set; }
    }
    public class dataarray
    {
        public string name { get; set; }
        public string avatar { get; set; }
    }
    /// <summary>
    /// Header of a generated-letter record; empids is a single string, while each
    /// dtlgeneratedletterarray row carries one empid with its documenttext and a letterid field.
    /// </summary>
    public class hdrgeneratedletterarray
    {
        public string id { get; set; }
        public string documenttype { get; set; }
        public string deptid { get; set; }
        public string subjectid { get; set; }
        public string titleid { get; set; }
        public string empids { get; set; }
        public string emptype { get; set; }
        public string lettertype { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }
    public class dtlgeneratedletterarray
    {
        public string id { get; set; }
        public string letterid { get; set; }
        public string empid { get; set; }
        public string documenttext { get; set; }
    }

    /// <summary>
    /// Territory header with coid, boid, fyid and userid scope fields around territoryid,
    /// territoryname and territorycode.
    /// </summary>
    public class hdrterritorymaster
    {
        public string coid { get; set; }
        public string boid { get; set; }
        public string fyid { get; set; }
        public string userid { get; set; }
        public string territoryid { get; set; }
        public string territoryname { get; set; }
        public string territorycode { get; set; }
        public string followupweekdays { get; set; }
        public string assignuserid { get; set; }
        public string zoneheadid { get; set; }
    }
    /// <summary>
    /// One row per territoryid and categoryid, carrying a value for each of the twelve calendar
    /// months plus yearlytarget; all thirteen are strings, and no code here relates them to each
    /// other.
    /// </summary>
    public class dtlterritorymaster
    {
        public string January { get; set; }
        public string February { get; set; }
        public string March { get; set; }
        public string April { get; set; }
        public string May { get; set; }
        public string June { get; set; }
        public string July { get; set; }
        public string August { get; set; }
        public string September { get; set; }
        public string October { get; set; }
        public string November { get; set; }
        public string December { get; set; }
        public string categoryid { get; set; }
        public string yearlytarget { get; set; }
        public string territoryid { get; set; }
    }
    /// <summary>
    /// The route template turns actions into URLs such as api/Masters/CountryMaster/Savemaster, and
    /// the named CORS policy AllowAnyOrigin applies to every action in the class.
    /// </summary>
    [Produces("application/json")]
    [Route("api/Masters/[controller]/[action]")]
    [Microsoft.AspNetCore.Cors.EnableCors("AllowAnyOrigin")]

    public class CountryMasterController : Controller
    {

        private CommonFunctions lsttodt = new CommonFunctions();

        #region "Insert Country"
        /// <summary>
        /// Without [ApiController], a missing or non-numeric coid or boid binds as 0 and the call
        /// still runs. Entrytype, UserId and name are forwarded as given, null when absent.
        /// </summary>
        [HttpPost]
        public ActionResult Savemaster(int coid, int boid, string Entrytype, string UserId, string name)
        {
            CountryMaster Master = new CountryMaster();
            DataTable res = Master.InsertUpdatedata(coid, boid, Entrytype, UserId, name);
            string strJSONValue = string.Empty;
            // Newtonsoft writes a DataTable as a JSON array with one object per row, keyed by
            // column name, so an empty table returns []. Content sends that text unchanged with
            // the JSON content type.
            strJSONValue = JsonConvert.SerializeObject(res);
            return Content(strJSONValue, "application/json");
        }
        #endregion

        #region "Get Country"
        /// <summary>
        /// None of the seven parameters has a default, yet omitted ints still bind as 0 and omitted
        /// strings as null, and all of them reach getcountrylist in this order.
        /// </summary>
        [HttpGet]
        public ActionResult getCountrylist(int PageNumber, int PageSize, string sort, string sortorder, int countryid, int coid, int boid)
        {
            CountryMaster Master = new CountryMaster();
            DataSet res = Master.getcountrylist(PageNumber, PageSize, sort, sortorder, countryid, coid, boid);
            string strJSONValue = string.Empty;
            // A DataSet serializes as one JSON object whose property names are its table names,
            // each holding that table's row array, so clients address result sets by table name.
            strJSONValue = JsonConvert.SerializeObject(res);
            return Content(strJSONValue, "application/json");
        }

        #endregion
    }
}
