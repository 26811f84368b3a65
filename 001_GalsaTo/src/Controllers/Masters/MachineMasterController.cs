/*
 * Defines machine, fixed-asset and maintenance-schedule row shapes and a JSON web API over a
 * MachineMaster business object. Each GET action forwards its query values to one MachineMaster
 * method and returns the resulting DataSet, serialized with Json.NET, as the response text. The
 * two POST actions take JSON arrays as strings and deserialize them into lists of the model
 * classes. They turn each list into a DataTable through the shared CommonFunctions field, then
 * pass the tables with the entry type and user id to MachineMaster and return its result table as
 * JSON.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Data;
using GalsaTo.Controllers;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer.Masters;


namespace GalsaTo.Controllers.Masters
{
    /// <summary>
    /// Every property is a string, dates and numbers included. Renaming one changes both the JSON
    /// key read from the client and the objects handed to ToDataTable.
    /// </summary>
    public class machinemodel
    {
        public string id { get; set; }
        public string MachineName { get; set; }
        public string MCCatgId { get; set; }
        public string MCSRNo { get; set; }
        public string MCChassisNo { get; set; }
        public string MCModel { get; set; }
        public string MCCapacity { get; set; }
        public string MCSupplierId { get; set; }
        public string MCManufacturer { get; set; }
        public string MaintBy { get; set; }
        public string MainSupplierId { get; set; }
        public string UnderWty { get; set; }
        public string Wtyupto { get; set; }
        public string UnderAMC { get; set; }
        public string AMCFrom { get; set; }
        public string AMCUpto { get; set; }
        public string EmergencyContactNo { get; set; }
        public string LastMaint { get; set; }
        public string LMAfterOps { get; set; }
        public string LastBDownMaint { get; set; }
        public string BMAfterOps { get; set; }
        public string NextMaint { get; set; }
        public string NMAfterOps { get; set; }
        public string SplTools { get; set; }
        public string SplTeam { get; set; }
        public string ProjLifeYY { get; set; }
        public string ProjLifeMM { get; set; }
        public string ProjLifeOps { get; set; }
        public string ActualLifeYY { get; set; }
        public string ActualLifeMM { get; set; }
        public string ActualLifeOps { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string calibrationdueon { get; set; }
        public string calibrationAfterOps { get; set; }
        public string splremarks { get; set; }
        public string location { get; set; }
        public string deptid { get; set; }
    }


    /// <summary>
    /// Unlike machinemodel, id is an int. A missing id deserializes to 0, while text that can't be
    /// read as an integer makes DeserializeObject throw.
    /// </summary>
    public class fixedassetmodel
    {
        public int id { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string mcid { get; set; }
        public string assetno { get; set; }
        public string currentloc { get; set; }
        public string procuredon { get; set; }
        public string installedon { get; set; }
        public string operationalon { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string remarks { get; set; }
    }


    /// <summary>
    /// id is also an int and follows the same rule; every other field, amount and the dates
    /// included, is text.
    /// </summary>
    public class machineamcscedulemodel
    {
        public int id { get; set; }
        public string machineid { get; set; }
        public string fromdate { get; set; }
        public string todate { get; set; }
        public string typeid { get; set; }
        public string scheduledate { get; set; }

        public string settled { get; set; }
        public string amount { get; set; }
        public string remarks { get; set; }
    }



    /// <summary>
    /// Actions are reached by name, e.g. GET
    /// api/Masters/MachineMaster/GetMachineData?coid=1&amp;boid=2&amp;id=5.
    /// </summary>
    [Produces("application/json")]
    [EnableCors("AllowAnyOrigin")]
    [Route("api/Masters/[controller]/[action]")]
    public class MachineMasterController : Controller
    {
        /// <summary>
        /// Paging, sorting and search values go to GetMachineMasterList unchanged. Json.NET writes
        /// the DataSet as an object with one property per table, each holding an array of row
        /// objects.
        /// </summary>
        [HttpGet]
        public ActionResult MachineMasterList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search)
        {
            MachineMaster s = new MachineMaster();
            DataSet dsresult = s.GetMachineMasterList(PageNumber, PageSize, sort, sortorder, coid, boid, search);

            string strdata = string.Empty;
            strdata = JsonConvert.SerializeObject(dsresult);
            // Returning Content with text that is already serialized bypasses the MVC output
            // formatters, so the Json.NET DataSet shape reaches the client as is.
            return Content(strdata, "application/json");
        }

        [HttpGet]
        public ActionResult GetMachineData(int coid, int boid, int id)
        {
            MachineMaster s = new MachineMaster();
            DataSet dsresult = s.GetMachineData(coid, boid, id);

            string strdata = string.Empty;
            strdata = JsonConvert.SerializeObject(dsresult);
            return Content(strdata, "application/json");
        }

        [HttpGet]
        public ActionResult GetCommonapiformachinemaster (int coid, int boid, int userid)
        {
            MachineMaster s = new MachineMaster();
            DataSet dsresult = s.GetCommonMachineData(coid, boid, userid);

            string strdata = string.Empty;
            strdata = JsonConvert.SerializeObject(dsresult);
            return Content(strdata, "application/json");
        }
        /// <summary>
        /// Differs from GetCommonapiformachinemaster only in calling
        /// GetCommonMachineDataForJobCard.
        /// </summary>
        [HttpGet]
        public ActionResult GetCommonapiformachinemasterForJobCard(int coid, int boid, int userid)
        {
            MachineMaster s = new MachineMaster();
            DataSet dsresult = s.GetCommonMachineDataForJobCard(coid, boid, userid);

            string strdata = string.Empty;
            strdata = JsonConvert.SerializeObject(dsresult);
            return Content(strdata, "application/json");
        }
        /// <summary>
        /// Instance field used by both POST actions. ASP.NET Core creates a controller per request,
        /// so each request gets its own CommonFunctions.
        /// </summary>
        CommonFunctions lsttodt = new CommonFunctions();


        /// <summary>
        /// Plain string parameters bind from form fields, route or query string, not from a JSON
        /// body, so the arrays arrive as JSON text. For example, machinemasterarray =
        /// [{"id":"0","MachineName":"Lathe"}] yields one machinemodel with every other property
        /// null.
        /// </summary>
        [HttpPost]
        public ActionResult SaveMachinemaster(string Entrytype, string UserId, string machinemasterarray, string fixedassetarray)
        {
            MachineMaster s = new MachineMaster();

            List<machinemodel> machinemodel_array = JsonConvert.DeserializeObject<List<machinemodel>>(machinemasterarray);
            DataTable dtmachinemodel = lsttodt.ToDataTable(machinemodel_array);


            List<fixedassetmodel> fixedassetmodel_array = JsonConvert.DeserializeObject<List<fixedassetmodel>>(fixedassetarray);
            DataTable dtfixedassetmodel = lsttodt.ToDataTable(fixedassetmodel_array);

            // Both tables go to InsertUpdatedata in one call, with Entrytype and UserId unchanged,
            // so the business layer receives machine and asset rows together. The DataTable it
            // returns is serialized as an array of row objects.
            DataTable dtresult = s.InsertUpdatedata(Entrytype, UserId, dtmachinemodel, dtfixedassetmodel);

            string strdata = string.Empty;
            strdata = JsonConvert.SerializeObject(dtresult);
            return Content(strdata, "application/json");
        }

        /// <summary>
        /// Same flow as SaveMachinemaster but with a single table. Each id must be numeric or
        /// absent because the model's id is an int.
        /// </summary>
        [HttpPost]
        public ActionResult savemachineamcschedule(string Entrytype, string UserId, string machineamcschedulearray)
        {
            MachineMaster s = new MachineMaster();
            List<machineamcscedulemodel> machineamcscedulemodel_array = JsonConvert.DeserializeObject<List<machineamcscedulemodel>>(machineamcschedulearray);
            DataTable dtmachineamcscedulemodel = lsttodt.ToDataTable(machineamcscedulemodel_array);
            DataTable dtresult = s.savemachineamcschedule(Entrytype, UserId, dtmachineamcscedulemodel);

            string strdata = string.Empty;
            strdata = JsonConvert.SerializeObject(dtresult);
            return Content(strdata, "application/json");
        }


    }
}
