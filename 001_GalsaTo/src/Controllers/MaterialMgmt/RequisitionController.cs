using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Cors;
using System.Data;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;

namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// There are two route templates, and only the second includes [action]. Action names appear in
    /// the URL only under the MaterialManagement prefix.
    /// </summary>
    [Route("api/[controller]")]
    [Route("api/MaterialManagement/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class RequisitionController : Microsoft.AspNetCore.Mvc.ControllerBase
    {

        #region Masters
        /// <summary>
        /// Only this action has [HttpGet]. The other actions here have no verb attribute, so any
        /// HTTP method matches them.
        /// </summary>
        [HttpGet]
        public ActionResult getstore(int coid,int boid)
        {
            BusinessLayer.MaterialManagement.requisition n = new BusinessLayer.MaterialManagement.requisition();
            var ds = n.getstore(coid,boid);
            string strJSON = string.Empty;
            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(strJSON, "application/json");
        }
        #endregion

        public ActionResult commonapirequisition(int coid, int boid, int fyid)
        {
            BusinessLayer.MaterialManagement.requisition n = new BusinessLayer.MaterialManagement.requisition();
            var ds = n.commonapirequisition(coid, boid, fyid);
            string strJSON = string.Empty;
            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(strJSON, "application/json");
        }
        /// <summary>
        /// All fields are strings. Newtonsoft turns JSON numbers and dates into text, and any typed
        /// parsing happens after this controller.
        /// </summary>
        public class requisitionheadermodel
        {
            public string reqnid { get; set; }
            public string reqnno { get; set; }
            public string batchno { get; set; }
            public string deptid { get; set; }
            public string costcentreid { get; set; }
            public string subcostcenterid { get; set; }
            public string storeid { get; set; }
            public string manualslipno { get; set; }
            public string reqndate { get; set; }
            public string isconfirm { get; set; }
            public string remarks { get; set; }
            public string coid { get; set; }
            public string boid { get; set; }
            public string confirmedby { get; set; }
            public string createdby { get; set; }
            public string createdon { get; set; }
            public string modifiedby { get; set; }
            public string modifiedon { get; set; }
            public string fyid { get; set; }
            public string productid { get; set; }
            public string bomid { get; set; }
            public string lotsize { get; set; }
            public string batchmfgdate { get; set; }
            public string batchexpirydate { get; set; }
            public string irdid { get; set; }
        }
        /// <summary>
        /// Detail rows are tied to their header by reqnid. Quantities stay as text until the
        /// business layer handles them.
        /// </summary>
        public class requisitiondetailmodel
        {
            public string id { get; set; }
            public string reqnid { get; set; }
            public string itemid { get; set; }
            public string brandid { get; set; }
            public string grnid { get; set; }
            public string arno { get; set; }
            public string requestedquantity { get; set; }
            public string exactrequestedquantity { get; set; }
            public string issuedquantity { get; set; }
            public string woffquantity { get; set; }
            public string remarks { get; set; }
            public string leadtimeremarks { get; set; }
            public string receivedby { get; set; }
            public string requiredby { get; set; }
        }
        /// <summary>
        /// These rows break a requisition down by arno. They go to the business layer as their own
        /// table, next to the detail rows.
        /// </summary>
        public class requisitiondetailarwisemodel
        {
            public string id { get; set; }
            public string reqnid { get; set; }
            public string itemid { get; set; }
            public string brandid { get; set; }
            public string arno { get; set; }
            public string requestedquantity { get; set; }
            public string issuedquantity { get; set; }
            public string woffquantity { get; set; }
            public string remarks { get; set; }
            
        }
        /// <summary>
        /// forreqn binds to a single character. A longer query value fails binding and leaves it as
        /// '\0', and this action does not check ModelState.
        /// </summary>
        public ActionResult getrequisitiondata(int coid, int boid, int fyid, int reqnid, char forreqn)
        {
            BusinessLayer.MaterialManagement.requisition n = new BusinessLayer.MaterialManagement.requisition();
            var ds = n.getrequisitiondata(coid, boid, fyid,reqnid, forreqn);
            string strJSON = string.Empty;
            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);  //This Serializes the DataTable along with the columns
            return Content(strJSON, "application/json");
        }
        public ActionResult printrequisitiondata(int coid, int boid, int reqnid)
        {
            BusinessLayer.MaterialManagement.requisition n = new BusinessLayer.MaterialManagement.requisition();
            var ds = n.printrequisition(coid, boid, reqnid);
            string strJSON = string.Empty;
            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);  //This Serializes the DataTable along with the columns
            return Content(strJSON, "application/json");
        }
        public ActionResult getlastreqnno(int coid, int boid, int fyid)
        {
            BusinessLayer.MaterialManagement.requisition n = new BusinessLayer.MaterialManagement.requisition();
            var ds = n.getlastreqnno(coid, boid, fyid);
            string strJSON = string.Empty;
            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(strJSON, "application/json");
        }
        public ActionResult cancelreqn(int coid, int boid, int reqnid)
        {
            BusinessLayer.MaterialManagement.requisition n = new BusinessLayer.MaterialManagement.requisition();
            var ds = n.cancelreqn(coid, boid, reqnid);
            string strJSON = string.Empty;
            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(strJSON, "application/json");
        }
        /// <summary>
        /// The action name is also the URL segment. Renaming the method changes the address that
        /// clients call.
        /// </summary>
        public ActionResult getgetdeptwisereservedstock(int coid, int boid, int itemid)
        {
            BusinessLayer.MaterialManagement.requisition n = new BusinessLayer.MaterialManagement.requisition();
            var ds = n.getdeptwisereservedstock(coid, boid, itemid);
            string strJSON = string.Empty;
            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(strJSON, "application/json");
        }
        /// <summary>
        /// Filters that are left out come in as null or 0 and are passed on unchanged. The business
        /// layer decides what those values mean.
        /// </summary>
        public ActionResult getrequisitionlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int fyid, string search, string searchtype=null,
            int storeid=0, string status=null, int deptid=0)
        {
            BusinessLayer.MaterialManagement.requisition n = new BusinessLayer.MaterialManagement.requisition();
            var ds = n.getrequisitionlist(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, search, searchtype, storeid, status, deptid);
            string strJSON = string.Empty;
            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);  //This Serializes the DataTable along with the columns
            return Content(strJSON, "application/json");
        }
        /// <summary>
        /// type is a single char, with the same binding rule as forreqn: more than one character
        /// leaves it as '\0'.
        /// </summary>
        public ActionResult getitemsforbombasereqn(int productid, int bomversion, int lotsize, char type)
        {
            BusinessLayer.MaterialManagement.requisition n = new BusinessLayer.MaterialManagement.requisition();
            var ds = n.getitemsforbombasereqn(productid, bomversion, lotsize, type);
            string strJSON = string.Empty;
            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(strJSON, "application/json");
        }
        public ActionResult getsupplierwiseleadtime(int coid, int boid, int itemid)
        {
            BusinessLayer.MaterialManagement.requisition n = new BusinessLayer.MaterialManagement.requisition();
            var ds = n.getsupplierwiseleadtime(coid, boid, itemid);
            string strJSON = string.Empty;
            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(strJSON, "application/json");
        }
        #region Save Update Requisition
        //api/MaterialManagement/Requisition/saverequisition
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saverequisition(
            string entrytype,
            string userid,
            int fyid,
            string requisitionheaderarray,
            string requisitiondetailarray,
            string requisitionarwisearray,
            string frommaintorder
            )
        {
            // Each array comes in as a JSON string, not as a body model, which is why the request
            // size limit is lifted above. A missing parameter makes DeserializeObject throw. A
            // literal "null" gives a null list.
            var requisitionheader = Newtonsoft.Json.JsonConvert.DeserializeObject<List<requisitionheadermodel>>(requisitionheaderarray);
            var requisitiondetail = Newtonsoft.Json.JsonConvert.DeserializeObject<List<requisitiondetailmodel>>(requisitiondetailarray);
            var requisitiondetailarwise = Newtonsoft.Json.JsonConvert.DeserializeObject<List<requisitiondetailarwisemodel>>(requisitionarwisearray);
            CommonFunctions cf = new CommonFunctions();
            BusinessLayer.MaterialManagement.requisition n = new BusinessLayer.MaterialManagement.requisition();
            // The header, detail and arwise tables are built from the lists and handed over in a
            // single Insertupdaterequisition call.
            DataTable dtrequisitionheader = cf.ToDataTable(requisitionheader);
            DataTable dtrequisitiondetail = cf.ToDataTable(requisitiondetail);
            DataTable dtrequisitiondetailarwise = cf.ToDataTable(requisitiondetailarwise);

            // entrytype, userid and frommaintorder are passed through as given, with no check
            // here.
            var ds = n.Insertupdaterequisition(
                
                entrytype,
                userid,
                fyid,
                dtrequisitionheader,
                dtrequisitiondetail,
                dtrequisitiondetailarwise,
                frommaintorder

                );
            string strJSON = string.Empty;

            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);  //This Serializes the DataTable along with the columns

            return Content(strJSON, "application/json");
        }
        #endregion
        /// <summary>
        /// This is not the same as printrequisitiondata. This action calls printreqdata, and that
        /// one calls printrequisition.
        /// </summary>
        public ActionResult printrequisition(int coid, int boid, int reqnid)
        {
            BusinessLayer.MaterialManagement.requisition n = new BusinessLayer.MaterialManagement.requisition();
            var ds = n.printreqdata(coid, boid, reqnid);
            string strJSON = string.Empty;
            strJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(strJSON, "application/json");
        }
    }
}
