/*
 * Serves the FCR complaint workflow as JSON endpoints. Each action creates its own FcrComplaint,
 * passes it the bound parameters, and serializes the DataSet or DataTable it returns with
 * Json.NET. Savefcr and closefcr receive JSON arrays posted as plain strings. They turn them into
 * typed lists, then into DataTables through CommonFunctions.ToDataTable, before calling the
 * business layer. Nothing is kept between calls, but follow-ups, closure, history and the
 * complaint data all take a complaint id that Savefcr returned.
 */
using System.Collections.Generic;
using System.Data;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer.FCR;

namespace GalsaTo.Controllers.FCR
{
    /// <summary>
    /// The [controller] and [action] tokens make each URL /api/FCR/Fcr/ followed by the method
    /// name, so renaming a method changes its endpoint.
    /// </summary>
    [Route("api/FCR/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    [Produces("application/json")]
    public class FcrController : Controller
    {
        [HttpGet]
        public ActionResult GetCommonApi(int coid, int boid, int fyid, int userid = 0)
        {
            FcrComplaint fcr = new FcrComplaint();
            DataSet ds = fcr.GetCommonApi(coid, boid, fyid, userid);
            // Json.NET writes a DataSet as one object with each table under its name (Table,
            // Table1 and so on), which is how callers reach each result set.
            string json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        [HttpPost]
        public ActionResult Savefcr(string entrytype, string complainthdr, string complaintdtl, string complaintdie)
        {
            // Each argument is a JSON array held in a string rather than a bound model. Its
            // property names must match the fields of fcrcomplaint, problemfound and
            // fcrcomplaintdie, and with Json.NET's default settings any property that matches no
            // field is ignored.
            List<fcrcomplaint> Hmodel = JsonConvert.DeserializeObject<List<fcrcomplaint>>(complainthdr);
            List<problemfound> Dmodel = JsonConvert.DeserializeObject<List<problemfound>>(complaintdtl);
            List<fcrcomplaintdie> Diemodel = JsonConvert.DeserializeObject<List<fcrcomplaintdie>>(complaintdie);

            CommonFunctions functions = new CommonFunctions();
            FcrComplaint fcr = new FcrComplaint();
            // Header, problem lines and dies go to the business layer in one call together with
            // entrytype. A DataTable serializes as a bare array of row objects, so callers read
            // the answer as [0]["id"], not under Table.
            DataTable dt = fcr.Savefcr(entrytype, functions.ToDataTable(Hmodel), functions.ToDataTable(Dmodel), functions.ToDataTable(Diemodel));
            string json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        [HttpPost]
        public ActionResult closefcr(string entrytype, string problemfound, string closurereport, string departmentids)
        {
            // Reuses the problemfound row shape from Savefcr for the problems confirmed at
            // closure. departmentids is passed on untouched as a string, such as 4,5, not
            // converted to a table.
            List<problemfound> Pmodel = JsonConvert.DeserializeObject<List<problemfound>>(problemfound);
            List<closurereport> Cmodel = JsonConvert.DeserializeObject<List<closurereport>>(closurereport);

            CommonFunctions functions = new CommonFunctions();
            FcrComplaint fcr = new FcrComplaint();
            DataTable dt = fcr.closefcr(entrytype, functions.ToDataTable(Pmodel), functions.ToDataTable(Cmodel), departmentids);
            string json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        [HttpGet]
        public ActionResult GetFcrComplaintlist(int PageNumber, int PageSize, string coid, string boid, string sort = "", string sortorder = "", int userid = 0, string filter = "", string search = "")
        {
            FcrComplaint fcr = new FcrComplaint();
            // Here coid and boid are taken as strings, unlike in the other actions. When omitted,
            // sort, sortorder, filter and search default to empty and userid to 0.
            DataSet ds = fcr.GetFcrComplaintlist(PageNumber, PageSize, coid, boid, sort, sortorder, userid, filter, search);
            string json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        [HttpGet]
        public ActionResult getfcrdata(int coid, int boid, int fcrid)
        {
            FcrComplaint fcr = new FcrComplaint();
            DataSet ds = fcr.getfcrdata(coid, boid, fcrid);
            string json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        [HttpGet]
        public ActionResult getfcrcomplaintHistory(int coid, int boid, int complaint)
        {
            FcrComplaint fcr = new FcrComplaint();
            DataSet ds = fcr.getfcrcomplaintHistory(coid, boid, complaint);
            string json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        [HttpGet]
        public ActionResult getfcrregister(int coid, int boid, string type, string fromdate = "", string todate = "")
        {
            FcrComplaint fcr = new FcrComplaint();
            DataSet ds = fcr.getfcrregister(coid, boid, type, fromdate, todate);
            string json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        [HttpPost]
        public ActionResult savemasterdata(string name, string refid, string type, int id, int coid, int boid, int userid, string statementtype)
        {
            FcrComplaint fcr = new FcrComplaint();
            // A single action serves every lookup master: type names the kind of master, and refid
            // carries the id of a parent row (0 for none).
            DataTable dt = fcr.savemasterdata(name, refid, type, id, coid, boid, userid, statementtype);
            string json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        [HttpPost]
        public ActionResult SaveFCRFollowup(string followupdate, string followuptime, string nextfollowupdate, string remarks, int coid, int boid, int userid, int fcrid)
        {
            FcrComplaint fcr = new FcrComplaint();
            // The dates and time arrive as strings and are passed on as given; nextfollowupdate
            // may be empty.
            DataTable dt = fcr.SaveFCRFollowup(followupdate, followuptime, nextfollowupdate, remarks, coid, boid, userid, fcrid);
            string json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        [HttpGet]
        public ActionResult GetmasterdataList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int id, string type, int descriptionid = 0, int productid = 0, int typid = 0)
        {
            FcrComplaint fcr = new FcrComplaint();
            // descriptionid, productid and typid default to 0 when omitted; callers filter by
            // parent through productid.
            DataSet ds = fcr.GetmasterdataList(PageNumber, PageSize, sort, sortorder, coid, boid, id, type, descriptionid, productid, typid);
            string json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        [HttpGet]
        public ActionResult getblanknodata(int coid, int boid, string blankno)
        {
            FcrComplaint fcr = new FcrComplaint();
            // Finds complaints by the die blank number that was saved with them through Savefcr.
            DataSet ds = fcr.getblanknodata(coid, boid, blankno);
            string json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
    }
}
