/*
 * Exposes prospect-customer listing and saving as JSON endpoints backed by CustomerMaster. Listing
 * forwards paging, sort, search and scope values to GetProspectList and returns the DataSet as
 * Json.NET text. Saving deserializes four JSON array strings into model lists, converts each to a
 * DataTable with CommonFunctions and hands them to InsertUpdateProspectCustomer.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using GalsaTo.BusinessLayer.Masters;
using System.Data;
using Newtonsoft.Json;

namespace GalsaTo.Controllers.Masters
{
    [Produces("application/json")]
    [EnableCors("AllowAnyOrigin")]
    [Route("api/Masters/[controller]/[action]")]
    public class ProspectController : ControllerBase
    {
        /// <summary>
        /// userid defaults to 0 when the request omits it.
        /// </summary>
        [HttpGet]
        public ActionResult ProspectList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, int userid = 0)
        {
            CustomerMaster c = new CustomerMaster();
            DataSet ds = c.GetProspectList(PageNumber, PageSize, sort, sortorder, coid, boid, search, userid);

            string strdata = string.Empty;
            strdata = JsonConvert.SerializeObject(ds);
            return Content(strdata, "application/json");
        }
        /// <summary>
        /// The arrays are deserialized contact first, but the tables reach
        /// InsertUpdateProspectCustomer by position as company, contact, bank, license, then fyid.
        /// Swapping two of these arguments would hand one kind of row to the slot for another.
        /// </summary>
        [HttpPost]
        public ActionResult SaveProspectCustomer(string Entrytype, string Userid, string CompanyDataarray, string ContactDataarray, string BankDataArray, string LicenseDataArray, string fyid)
        {
            List<contactmodel> contactmodelarray = JsonConvert.DeserializeObject<List<contactmodel>>(ContactDataarray);
            List<companymodel> companymodelarray = JsonConvert.DeserializeObject<List<companymodel>>(CompanyDataarray);

            List<bankmodel> bankModelArray = JsonConvert.DeserializeObject<List<bankmodel>>(BankDataArray);
            List<licensemodel> licensemodelarray = JsonConvert.DeserializeObject<List<licensemodel>>(LicenseDataArray);

            CommonFunctions objcommon = new CommonFunctions();

            CustomerMaster c = new CustomerMaster();
            DataTable dtcompanymodel = objcommon.ToDataTable(companymodelarray);
            DataTable dtcontactmodel = objcommon.ToDataTable(contactmodelarray);

            DataTable dtbankModel = objcommon.ToDataTable(bankModelArray);
            DataTable dtlicenseModel = objcommon.ToDataTable(licensemodelarray);
            DataTable dt = c.InsertUpdateProspectCustomer(Entrytype, Userid, dtcompanymodel, dtcontactmodel, dtbankModel, dtlicenseModel, fyid);

            string strdata = string.Empty;
            strdata = JsonConvert.SerializeObject(dt);
            return Content(strdata, "application/json");
        }
    }
}
