/*
 * Serves destruction records as JSON: each action creates a business-layer destruction object,
 * calls its same-named method and serializes what it returns with Newtonsoft.Json. savedestruction
 * first deserializes header and detail JSON strings into the nested model classes. It then
 * converts them to DataTables through CommonFunctions and passes both to Insertupdatedestruction
 * in one call.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using GalsaTo.BusinessLayer.MaterialManagement;
using System.Collections.Generic;
using System.Data;

namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// The second template carries the action name, so actions are reached as
    /// api/MaterialManagement/destruction/{method name}; the first template names no action.
    /// </summary>
    [Route("api/[controller]")]
    [Route("api/MaterialManagement/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class destructionController : ControllerBase
    {
        /// <summary>
        /// Only this action is limited to GET and only savedestruction to POST; the rest have no
        /// verb attribute and accept any method.
        /// </summary>
        [HttpGet]
        public ActionResult getdestructiondata(int coid, int boid, int destructionid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.destruction m = new BusinessLayer.MaterialManagement.destruction();
            DataSet ds = m.getdestructiondata(coid, boid, destructionid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }
        /// <summary>
        /// Takes the same keys as getdestructiondata but calls printdestruction, whose DataSet is
        /// returned unaltered.
        /// </summary>
        public ActionResult printdestruction(int coid, int boid, int destructionid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.destruction m = new BusinessLayer.MaterialManagement.destruction();
            DataSet ds = m.printdestruction(coid, boid, destructionid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }
        /// <summary>
        /// fyid is passed along with coid and boid; the raw DataSet is the response.
        /// </summary>
        public ActionResult getlastdestructionno(int coid, int boid,int fyid)
        {
            GalsaTo.BusinessLayer.MaterialManagement.destruction m = new BusinessLayer.MaterialManagement.destruction();
            DataSet ds = m.getlastdestructionno(coid, boid, fyid);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }
        public ActionResult getdestructionlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid,string search)
        {
            GalsaTo.BusinessLayer.MaterialManagement.destruction m = new BusinessLayer.MaterialManagement.destruction();
            DataSet ds = m.getdestructionlist(PageNumber, PageSize, sort, sortorder, coid, boid,search);
            string JSONresult = string.Empty;
            JSONresult = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }


        /// <summary>
        /// Header and detail arrive as JSON strings in form or query fields; a null or malformed
        /// string makes deserialization throw before anything is saved. Both DataTables go with
        /// entrytype and userid to Insertupdatedestruction, and the DataTable it returns is the
        /// response.
        /// </summary>
        [HttpPost, DisableRequestSizeLimit]
        public ActionResult savedestruction(string entrytype, string userid, string destructionheaderarray, string destructiondetailarray)
        {
            var desheaderdata = Newtonsoft.Json.JsonConvert.DeserializeObject<List<destructionheadermodel>>(destructionheaderarray);
            var desdetaildata = Newtonsoft.Json.JsonConvert.DeserializeObject<List<destructiondetailmodel>>(destructiondetailarray);
            CommonFunctions cmf = new CommonFunctions();
            GalsaTo.BusinessLayer.MaterialManagement.destruction m = new BusinessLayer.MaterialManagement.destruction();
            // The header table is stored in destructiondetails and the detail table in
            // destructiondetail; the call below takes header first, detail second.
            System.Data.DataTable destructiondetails = cmf.ToDataTable(desheaderdata);
            System.Data.DataTable destructiondetail = cmf.ToDataTable(desdetaildata);
            DataTable dt = m.Insertupdatedestruction(entrytype, userid, destructiondetails, destructiondetail);
            string JSONString = string.Empty;
            JSONString = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            return Content(JSONString, "application/json");
        }



        /// <summary>
        /// Nested inside the controller, so code outside refers to it as
        /// destructionController.destructionheadermodel; amounts and ids are all strings.
        /// </summary>
        public class destructionheadermodel
        {


            public string destructionid { get; set; }


            public string destructionno { get; set; }


            public string olnrno { get; set; }


            public string presenceofuserid1 { get; set; }


            public string presenceofuserid2 { get; set; }


            public string presenceofuserid3 { get; set; }


            public string approvedbyproduction { get; set; }


            public string approvedbystorehead { get; set; }


            public string approvedbyqa { get; set; }

            public string igstamt { get; set; }


            public string cgstamt { get; set; }


            public string sgstamt { get; set; }
            public string totalamt { get; set; }

            public string coid { get; set; }


            public string boid { get; set; }
            public string remarks { get; set; }

            public string fyid { get; set; }


            public string othercharges { get; set; }



        }

        /// <summary>
        /// One line of destructiondetailarray; dates, rates and tax amounts are all strings in this
        /// controller.
        /// </summary>
        public class destructiondetailmodel
        {


            public string id { get; set; }


            public string destructionid { get; set; }


            public string itemid { get; set; }


            public string suplid { get; set; }


            public string quantity { get; set; }


            public string itemrate { get; set; }


            public string brandid { get; set; }


            public string arnumber { get; set; }


            public string grnno { get; set; }


            public string batchno { get; set; }


            public string batchmfgdate { get; set; }


            public string batchexpdate { get; set; }


            public string destructionreason { get; set; }


            public string destructionmodeid { get; set; }


            public string igstamount { get; set; }


            public string cgstamount { get; set; }


            public string sgstamount { get; set; }



        }
    }
}
