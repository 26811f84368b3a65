/*
 * Exposes indent operations as HTTP endpoints, each reached by its action name. Every action
 * creates a new Indents object, forwards its bound parameters to a matching business method, and
 * returns the result as JSON built with Newtonsoft in a ContentResult. Each request builds its own
 * Indents instance, so no state is shared between calls. saveindent and saveindentpassing first
 * deserialize JSON strings into the model classes at the end of the file. They then turn those
 * lists into DataTables through CommonFunctions before handing them on.
 */
using GalsaTo.BusinessLayer.MaterialManagement;
using System.Collections.Generic;
using System.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// Because the template ends in [action], the method name is the last URL segment, for example
    /// GET api/MaterialManagement/Indents/getdepartment?coid=1&amp;boid=2, so renaming a method
    /// changes its URL.
    /// </summary>
    [Route("api/MaterialManagement/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    [Produces("application/json")]
    public class IndentsController : Controller
    {
        /// <summary>
        /// Newtonsoft serializes a DataTable as a bare JSON array of row objects, while the
        /// DataSet-returning actions below give an object with one property per table, so clients
        /// of this endpoint get a different shape.
        /// </summary>
        [HttpGet]

        public ActionResult getdepartment(int coid, int boid)
        {
            Indents obj = new Indents();
            DataTable dt = obj.getdepartment(coid, boid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(dt);
            return Content(extdata, "application/json");
        }


        /// <summary>
        /// The URL segment is getmaxindentno while the business call is getmaxindentnumber; the
        /// result is a DataTable and so reaches the client as a plain array.
        /// </summary>
        [HttpGet]
        public ActionResult getmaxindentno(int coid,int boid,int fyid)
        {
            Indents obj = new Indents();
            DataTable dt = obj.getmaxindentnumber(coid, boid,fyid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(dt);
            return Content(extdata, "application/json");

        }
                /// <summary>
                /// The whole DataSet is returned, so the JSON holds one property per table and
                /// clients pick tables by the names the business layer gives them.
                /// </summary>
                [HttpGet]
       
        public ActionResult commonapiindent(int coid, int boid,int fyid)
        {
            Indents obj = new Indents();
            DataSet ds = obj.commonapiindent(coid,boid,fyid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");

        }

        [HttpGet]
     
        public ActionResult getcostcentre(int coid, int boid)
        {
            Indents obj = new Indents();
            DataSet ds = obj.getcostcentre(coid, boid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }

        /// <summary>
        /// An absent costcentreid query value binds as 0 rather than failing, and is forwarded
        /// unchanged.
        /// </summary>
        [HttpGet]
        
        public ActionResult getsubcostcentre(int coid, int boid,int costcentreid)
        {
            Indents obj = new Indents();
            DataSet ds = obj.getsubcostcentre(coid, boid,costcentreid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");

        }



        /// <summary>
        /// With no verb attribute this route accepts any HTTP method; absent search and searchtype
        /// arrive as empty strings and categoryid and itemid as 0, forwarded in the same positional
        /// order.
        /// </summary>
        public ActionResult getitemlistfromindents(long PageNumber, long PageSize, string sort, string sortorder, int coid, int boid, int fyid, string search = "", string searchtype="",int categoryid = 0, int itemid = 0)
        {
            Indents obj = new Indents();
            DataSet ds = obj.getitemlistfromindents(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, search, searchtype, categoryid, itemid);
            var dataset = string.Empty;
            dataset = JsonConvert.SerializeObject(ds);
            return Content(dataset, "application/json");
        }


        [HttpGet]
       
        public ActionResult getindentor(int coid, int boid)
        {
            Indents obj = new Indents();
            DataSet ds = obj.getindentor(coid, boid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }



        /// <summary>
        /// The forwarded order differs from this signature, since fyid moves after search and
        /// accesstoken goes last, so edits must follow the business method's order; omitted paging
        /// and sort values become 1, 0, "name" and "asc".
        /// </summary>
        [HttpGet]

        public ActionResult getindentorlist(int coid, int boid,int fyid, int PageNumber = 1, int PageSize = 0, string sort = "name", string sortorder = "asc",string search = "",string accesstoken="")
        {
            Indents obj = new Indents();
            DataSet ds = obj.getindentorlist(PageNumber, PageSize, sort, sortorder, coid, boid,search,fyid,accesstoken);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }


        [HttpGet]
     
        public ActionResult getbrandlist(int coid, int boid )
        {
            Indents obj = new Indents();
            DataSet ds = obj.getbrandlist(coid, boid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }


        /// <summary>
        /// Unlike getindentorlist, the sort defaults here are empty strings, and paging values
        /// follow coid and boid in the call.
        /// </summary>
        [HttpGet]
       
        public ActionResult getitemlist(int coid, int boid, int PageNumber = 1, int PageSize = 0, string sort = "", string sortorder = "")
        {
            Indents obj = new Indents();
            DataSet ds = obj.getitemlist(coid, boid, PageNumber, PageSize, sort, sortorder);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }

        /// <summary>
        /// type defaults to an empty string when the query omits it; bomid, lotsize and fyid are
        /// passed through untouched.
        /// </summary>
        [HttpGet]
       
        public ActionResult getitemforbombasedindent(int coid, int boid,int bomid,int lotsize,int fyid,string type="")
        {
            Indents obj = new Indents();
            DataSet ds = obj.getitemforbombasedindent(coid, boid, bomid, lotsize, fyid, type);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }

        /// <summary>
        /// userid and fyid are forwarded after search, and type defaults to "p" when not supplied.
        /// </summary>
        [HttpGet]
       
        public ActionResult getindentlist(int coid, int boid, int userid, int fyid, int PageNumber = 1, int PageSize = 0, string sort = "indentnumber", string sortorder = "asc", string search = "", string accesstoken = "", string type = "p")
        {
            Indents obj = new Indents();
            DataSet ds = obj.getindentlist(PageNumber, PageSize, sort, sortorder, coid, boid,search, userid,fyid, accesstoken, type);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }



        [HttpGet]
      
        public ActionResult getindentdata(int coid, int boid,long indentid)
        {
            Indents obj = new Indents();
            DataSet ds = obj.getindentdata(coid, boid,indentid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }



        /// <summary>
        /// reqnid is a long, so values beyond the int range bind correctly here.
        /// </summary>
        [HttpGet]
        
        public ActionResult getautoindentfromissuance(int coid, int boid, long reqnid)
        {
            Indents obj = new Indents();
            DataSet ds = obj.getautoindentfromissuance(coid, boid, reqnid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }




        /// <summary>
        /// PageNumber defaults to 0 here rather than 1 as in the other list actions; fromdate and
        /// todate stay raw strings, so their format is whatever the business layer accepts.
        /// </summary>
        [HttpGet]
        
        public ActionResult getindentlistforpassing(int coid, int boid, int fyid, int PageNumber = 0, int PageSize = 0, string sort = "", string sortorder = "",int deptid=0, int indenterid = 0,string fromdate="",string todate="",string search="",int itemid=0,int orderid=0)
        {
            Indents obj = new Indents();
            DataSet ds = obj.getindentlistforpassing(PageNumber, PageSize, sort, sortorder, coid, boid,fyid, deptid,indenterid, fromdate, todate, search, itemid, orderid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }



        /// <summary>
        /// DisableRequestSizeLimit lifts the body size cap for large detail arrays; with no
        /// [FromBody], each string is bound by name from form, route or query values.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saveindent(string entrytype, string userid, int fyid, string indentheaderarray, string indentdetailarray,string reqnid)

        {
            // A null string makes DeserializeObject throw ArgumentNullException before any
            // business call; JSON keys match model properties without regard to case, and unknown
            // keys are ignored.
            var indentheaderlist = JsonConvert.DeserializeObject<List<indentheadermodel>>(indentheaderarray);
            var indentdetaillist = JsonConvert.DeserializeObject<List<indentdetailmodel>>(indentdetailarray);
            CommonFunctions objfun = new CommonFunctions();
            Indents objGF = new Indents();
            // InsertUpdateindent receives the two lists only as DataTables built by ToDataTable
            // from the indentheadermodel and indentdetailmodel types.
            var indentheader = objfun.ToDataTable(indentheaderlist);
            var indentdetail = objfun.ToDataTable(indentdetaillist);
            // fyid travels both as this argument and as a header field; entrytype, userid and
            // reqnid stay strings as received.
            var tdata = objGF.InsertUpdateindent(entrytype, userid,fyid, indentheader, indentdetail,reqnid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(tdata);
            return Content(extdata, "application/json");
        }



        /// <summary>
        /// coid and boid are strings here, unlike the int parameters of the GET actions, and go to
        /// the business layer as text.
        /// </summary>
        [HttpPost]
       
        public ActionResult saveindentpassing(string userid,string coid,string boid, string indentdetail)

        {
            // The JSON must use indentpassingmodel's key names, such as qtyapproved, not the
            // quantityapproved key of the indent detail model.
            var indentdetaillist = JsonConvert.DeserializeObject<List<indentpassingmodel>>(indentdetail);
            Indents obj = new Indents();
            CommonFunctions objfun = new CommonFunctions();
            var indentdetailarray = objfun.ToDataTable(indentdetaillist);
            var print = obj.saveindentpassing(userid,coid,boid, indentdetailarray);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(print);
            return Content(extdata, "application/json");
        }

   

        /// <summary>
        /// This route has no verb attribute, so it accepts any HTTP method, and it takes only
        /// indentid, without coid or boid.
        /// </summary>
        public ActionResult submitindent(int indentid)
        {
            Indents obj = new Indents();
            DataSet ds = obj.submitindent(indentid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }


        /// <summary>
        /// The URL uses getdepartmentandindenter while the business call is getdeptandindeter.
        /// </summary>
        [HttpGet]
       
        public ActionResult getdepartmentandindenter(int coid,int boid,int fyid)
        {
            Indents obj = new Indents();
            DataSet ds = obj.getdeptandindeter(coid, boid, fyid);
            var extdata = string.Empty;
            extdata = JsonConvert.SerializeObject(ds);
            return Content(extdata, "application/json");
        }
    }



    /// <summary>
    /// One element of indentheaderarray in saveindent; every property is a string, so dates and
    /// numbers are not type-checked on deserialization.
    /// </summary>
    public class indentheadermodel
    {
        public string indentid { get; set; }
        public string indentdate { get; set; }
        public string indentnumber { get; set; }
        public string indentpriority { get; set; }
        public string indentorid { get; set; }
        public string departmentid { get; set; }
        public string billingdescription { get; set; }
        public string remarks { get; set; }
        public string costcentreid { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string deactivatedby { get; set; }
        public string deactivatedon { get; set; }
        public string manualslipno { get; set; }
        public string isjobwork { get; set; }
        public string productid { get; set; }
        public string bomid { get; set; }
        public string lotsize { get; set; }
        public string fyid { get; set; }
    }


    /// <summary>
    /// One element of indentdetailarray in saveindent; like the header, every field is a string and
    /// indentid appears here too.
    /// </summary>
    public class indentdetailmodel
    {
        public string id { get; set; }
        public string indentid { get; set; }
        public string itemid { get; set; }
        public string quantityrequired { get; set; }
        public string quantityapproved { get; set; }
        public string quantitywoff { get; set; }
        public string suplname { get; set; }
        public string itemrate { get; set; }
        public string poid { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }

        public string approvedby { get; set; }
        public string approvedon { get; set; }
        public string deactivatedby { get; set; }
        public string deactivatedon { get; set; }

        public string brandid { get; set; }
        public string remarks { get; set; }

        public string leadtimeremarks { get; set; }

        public string requiredby { get; set; }
        public string suplid { get; set; }

        public string stockinhand { get; set; }


    }

  

    /// <summary>
    /// Element shape for saveindentpassing, whose short names qtyapproved and woffqty differ from
    /// quantityapproved and quantitywoff in indentdetailmodel.
    /// </summary>
    public class indentpassingmodel
    {
        public string itemid { get; set; }
        public string indentid { get; set; }
        public string brandid { get; set; }
        public string qtyapproved { get; set; }
        public string woffqty { get; set; }

    }
}
