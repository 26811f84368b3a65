using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Data;
using System.Net.Http;
using System.Web;

namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// [Produces] has no effect on these actions. Each one returns a ContentResult that sets
    /// application/json itself.
    /// </summary>
    [Produces("application/json")]
    [Route("api/MaterialManagement/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class rgpController : Controller
    {
        #region APIs
        /// <summary>
        /// Only getrgplist is limited to GET. The other actions have no verb attribute and match
        /// any HTTP method.
        /// </summary>
        [HttpGet]

        public ActionResult getrgplist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search)
        {
            BusinessLayer.MaterialManagement.rgp n = new BusinessLayer.MaterialManagement.rgp();

            var ds = n.getrgplist(PageNumber, PageSize, sort, sortorder, coid, boid, search);
            string strJSON = string.Empty;

            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);  //This Serializes the DataTable along with the columns
            return Content(strJSON, "application/json");

        }

        /// <summary>
        /// Takes the same paging, sorting and search parameters as getrgplist, but reads the
        /// received-back list.
        /// </summary>
        public ActionResult getrgprecdbacklist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search)
        {
            BusinessLayer.MaterialManagement.rgp n = new BusinessLayer.MaterialManagement.rgp();

            var ds = n.getrgprecdbacklist(PageNumber, PageSize, sort, sortorder, coid, boid, search);
            string strJSON = string.Empty;

            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);  //This Serializes the DataTable along with the columns
            return Content(strJSON, "application/json");

        }
        public ActionResult commonapirgp(int coid, int boid, int fyid)
        {

            BusinessLayer.MaterialManagement.rgp n = new BusinessLayer.MaterialManagement.rgp();

            var ds = n.commonapirgp(coid, boid, fyid);
            string strJSON = string.Empty;

            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);  //This Serializes the DataTable along with the columns
            return Content(strJSON, "application/json");
        }
        public ActionResult getrgpdata(int coid, int boid, int rgpid)
        {
            BusinessLayer.MaterialManagement.rgp n = new BusinessLayer.MaterialManagement.rgp();

            var ds = n.getrgpdata(coid, boid, rgpid);
            string strJSON = string.Empty;

            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);  //This Serializes the DataTable along with the columns
            return Content(strJSON, "application/json");
        }
        public ActionResult getrgprecdbackdata(int coid, int boid,  int rgpid)
        {
            BusinessLayer.MaterialManagement.rgp n = new BusinessLayer.MaterialManagement.rgp();

            var ds = n.getrgprecdbackdata(coid, boid, rgpid);
            string strJSON = string.Empty;

            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);  //This Serializes the DataTable along with the columns
            return Content(strJSON, "application/json");
        }
        public ActionResult getlastrgpno(int coid, int boid, int fyid)
        {
            BusinessLayer.MaterialManagement.rgp n = new BusinessLayer.MaterialManagement.rgp();

            var ds = n.getlastrgpno(coid, boid, fyid);
            string strJSON = string.Empty;

            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);  //This Serializes the DataTable along with the columns
            return Content(strJSON, "application/json");
        }
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savergp(


            string entrytype,
            string userid,
          
            string rgpheaderarray,
            string rgpdetailarray,
            string rgpexpdetailarray
          
            )
        {
            // rgpexpdetailarray is deserialized into rgpdetailreturnmodel rows. A missing array
            // parameter makes DeserializeObject throw, and a literal "null" gives a null list.
            var rgpheader = Newtonsoft.Json.JsonConvert.DeserializeObject<List<rgpheadermodel>>(rgpheaderarray);
            var rgpdetail = Newtonsoft.Json.JsonConvert.DeserializeObject<List<rgpdetailmodel>>(rgpdetailarray);
            var rgpexpdetail = Newtonsoft.Json.JsonConvert.DeserializeObject<List<rgpdetailreturnmodel>>(rgpexpdetailarray);
            
           
            CommonFunctions cf = new CommonFunctions();
            BusinessLayer.MaterialManagement.rgp n = new BusinessLayer.MaterialManagement.rgp();
          // The three tables go to InsertUpdatergp together, so header, detail and return rows are
          // saved in one call.
          DataTable  dtrgpheader = cf.ToDataTable(rgpheader);
            DataTable dtrgpdetail = cf.ToDataTable(rgpdetail);
            DataTable dtrgpexpdetail = cf.ToDataTable(rgpexpdetail);
         

            var ds = n.InsertUpdatergp(

                entrytype,
                userid,
               
                dtrgpheader,
                dtrgpdetail,
                dtrgpexpdetail
                


                );
            string strJSON = string.Empty;

            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);  //This Serializes the DataTable along with the columns

            return Content(strJSON, "application/json");
        }
        /// <summary>
        /// This action has neither [HttpPost] nor [DisableRequestSizeLimit], unlike savergp. It
        /// matches any verb, and the server's default request size limit applies to it.
        /// </summary>
        public ActionResult savergprecdback(
            string entrytype,
            string userid,
            string rgprecdbackheaderarray,
            string rgprecdbackdetailarray
            )
        {
            // The same rule as in savergp applies here: a missing parameter throws, and the JSON
            // literal null gives a null list.
            var rgprecdbackheader = Newtonsoft.Json.JsonConvert.DeserializeObject<List<rgprecdbackheadermodel>>(rgprecdbackheaderarray);
            var rgprecdbackdetail = Newtonsoft.Json.JsonConvert.DeserializeObject<List<rgprecdbackdetailmodel>>(rgprecdbackdetailarray);
            CommonFunctions cf = new CommonFunctions();
            BusinessLayer.MaterialManagement.rgp n = new BusinessLayer.MaterialManagement.rgp();
            DataTable dtrgpheader = cf.ToDataTable(rgprecdbackheader);
            DataTable dtrgpdetail = cf.ToDataTable(rgprecdbackdetail);
           

            // Only the header and detail tables are sent. Received-back entries have no third
            // table.
            var ds = n.InsertUpdatergprecdback(

                entrytype,
                userid,
              
                dtrgpheader,
                dtrgpdetail
               
               



                );
            string strJSON = string.Empty;

            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);  //This Serializes the DataTable along with the columns

            return Content(strJSON, "application/json");
        }
        #endregion
    }
    #region Classes
    /// <summary>
    /// The savergp userid parameter travels apart from this header's userid, createdby and
    /// employeeid fields. Both sets reach InsertUpdatergp unchanged.
    /// </summary>
    public class rgpheadermodel
    {
        public string id { get; set; }
        public string rgpno { get; set; }
        public string rgpdate { get; set; }
        public string orderid { get; set; }
        public string partyid { get; set; }
        public string outtime { get; set; }
        public string transportid { get; set; }
        public string vehicletypeid { get; set; }
        public string vehiclename { get; set; }
        public string vehicleno { get; set; }
        public string userid { get; set; }
        public string cosigneeid { get; set; }
        public string deliveryaddress { get; set; }
        public string approvedby { get; set; }
        public string approvedon { get; set; }
        public string grno { get; set; }
        public string grdate { get; set; }
        public string deptid { get; set; }
        public string storeid { get; set; }
        public string boid { get; set; }
        public string coid { get; set; }
        public string fyid { get; set; }
        public string remarks { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string employeeid {  get; set; }
    }
    
    #endregion
}
