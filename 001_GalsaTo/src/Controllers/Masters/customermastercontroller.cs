/*
 * Exposes customer and prospect endpoints that forward bound query or form values to a
 * CustomerMaster created per request, then write back its DataTable or DataSet as Newtonsoft.Json
 * text. Read endpoints pass paging, sorting, search and scope ids straight through. Save endpoints
 * first deserialize JSON-array strings into the string-typed models declared here. They then turn
 * each list into a DataTable through CommonFunctions.ToDataTable and hand all the tables to one
 * CustomerMaster call. The controller has no fields, so nothing is shared between requests, and no
 * input is validated before the business layer is reached.
 */
using Microsoft.AspNetCore.Mvc;
using System.Data;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer.Masters;
using System.Net.Mail;

namespace GalsaTo.Controllers.Masters
{
    /// <summary>
    /// One row of the posted ContactDataarray. JSON keys match these names case-insensitively,
    /// missing keys stay null, and numbers or booleans in the JSON are stored as their text.
    /// </summary>
    public class contactmodel
    {
        public string id { get; set; }
        public string name { get; set; }
        public string mobile { get; set; }
        public string phone { get; set; }
        public string fax { get; set; }
        public string email { get; set; }
        public string position { get; set; }
        public string isactive { get; set; }
        public string department { get; set; }
        public string designation { get; set; }
    }
    /// <summary>
    /// One row of BankDataArray, deserialized the same way, so bankid and isactive stay strings.
    /// </summary>
    public class bankmodel
    {
        public string id { get; set; }
        public string bankid { get; set; }
        public string bankacno { get; set; }
        public string branch { get; set; }
        public string ifsc { get; set; }
        public string isactive { get; set; }
    }
    /// <summary>
    /// One row of LicenseDataArray; validtill is kept as unparsed text.
    /// </summary>
    public class licensemodel
    {
        public string id { get; set; }
        public string licensetype { get; set; }
        public string licenseno { get; set; }
        public string validtill { get; set; }
        public string authentication { get; set; }
        public string isactive { get; set; }
    }

    /// <summary>
    /// Header row for both SaveCustomer and SaveProspectCustomer, which deserialize the company
    /// string as a list of these, so the posted value must be a JSON array even for a single
    /// record. Every field is a string, including rates, limits and flags, so no numeric or date
    /// conversion happens in this controller.
    /// </summary>
    public class companymodel
    {
        public string id { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string title { get; set; }
        public string vendorcode { get; set; }
        public string name { get; set; }
        public string categoryid { get; set; }
        public string segmentid { get; set; }
        public string gsTin { get; set; }
        public string pan { get; set; }
        public string address1 { get; set; }
        public string address2 { get; set; }
        public string zone { get; set; }
        public string area { get; set; }
        public string region { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string country { get; set; }
        public string newCity { get; set; }
        public string newCountry { get; set; }
        public string newState { get; set; }
        public string pin { get; set; }
        public string mobile_number { get; set; }
        public string phone_number { get; set; }
        public string fax { get; set; }
        public string email { get; set; }
        public string website { get; set; }
        public string tds_applicable { get; set; }
        public string tds_rate { get; set; }
        public string tcs_applicable { get; set; }
        public string tcs_rate { get; set; }
        public string vat_number { get; set; }
        public string vat_date { get; set; }
        public string excise_regn_number { get; set; }
        public string excise_commissionerate { get; set; }
        public string excise_division { get; set; }
        public string excise_range { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string deactivatedby { get; set; }
        public string deactivatedon { get; set; }
        public string credit_days { get; set; }
        public string credit_limit { get; set; }
        public string currency_preference { get; set; }
        public string openingbal { get; set; }
        public string eximcode { get; set; }
        public string iecno { get; set; }
        public string Isdealer { get; set; }
        public string associateacid { get; set; }
        public string parentid { get; set; }
        public string paymenttermid { get; set; }
        public string mktguserid { get; set; }
        public string territoryid { get; set; }
    }

    /// <summary>
    /// Header row for SaveCustomerCalling. Its customerid, dated, itemcategoryid, projectionvalue
    /// and projectiondt fields also appear on each CustomerCallingdetailarrayModel row.
    /// </summary>
    public class CustomerCallingModel
    {
        public string coid { get; set; }
        public string boid { get; set; }
        public string fyid { get; set; }
        public string userid { get; set; }
        public string customerid { get; set; }
        public string dated { get; set; }
        public string contactpersonid { get; set; }
        public string contactpersonname { get; set; }
        public string discussion { get; set; }
        public string nextfollowupdt { get; set; }
        public string projectionvalue { get; set; }
        public string projectiondt { get; set; }
        public string itemcategoryid { get; set; }
    }
    /// <summary>
    /// Detail row posted in detailarray, holding a subset of the header's fields and no scope ids
    /// of its own.
    /// </summary>
    public class CustomerCallingdetailarrayModel
    {
        public string customerid { get; set; }
        public string dated { get; set; }
        public string itemcategoryid { get; set; }
        public string projectionvalue { get; set; }
        public string projectiondt { get; set; }
    }

    /// <summary>
    /// The route template ends in the [action] token, so each method name below becomes the last
    /// URL segment; the AllowAnyOrigin CORS policy covers every action.
    /// </summary>
    [Produces("application/json")]
    [Route("api/Masters/[controller]/[action]")]
    [Microsoft.AspNetCore.Cors.EnableCors("AllowAnyOrigin")]

    public class customermastercontroller : Controller
    {

        #region "customer list"


        /// <summary>
        /// Only PageNumber, PageSize, coid and boid lack defaults. Omitted optional values arrive
        /// as null strings, 0 for userid, customerid and mktgexecid, and showall = 1, and all
        /// eleven are forwarded in this order to GetCustomerList.
        /// </summary>
        [HttpGet]
        public ActionResult CustomerList(int PageNumber, int PageSize, int coid, int boid, string sort = null, string sortorder = null, string search = null, int userid = 0, int customerid = 0, int showall = 1, int mktgexecid = 0)
        {
            CustomerMaster Master = new CustomerMaster();
            DataSet CustomerList = Master.GetCustomerList(PageNumber, PageSize, coid, boid, sort, sortorder, search, userid, customerid, showall, mktgexecid);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(CustomerList);
            return Content(strJSONValue, "application/json");
        }

        /// <summary>
        /// Same parameters and defaults as CustomerList; the two endpoints differ only in that this
        /// one calls CustomerListfordispatch.
        /// </summary>
        [HttpGet]
        public ActionResult CustomerListfordispatch(int PageNumber, int PageSize, int coid, int boid, string sort = null, string sortorder = null, string search = null, int userid = 0, int customerid = 0, int showall = 1, int mktgexecid = 0)
        {
            CustomerMaster Master = new CustomerMaster();
            DataSet CustomerList = Master.CustomerListfordispatch(PageNumber, PageSize, coid, boid, sort, sortorder, search, userid, customerid, showall, mktgexecid);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(CustomerList);
            return Content(strJSONValue, "application/json");
        }


        /// <summary>
        /// None of the four ints has a default; a missing one binds as 0 and is still passed to
        /// GetCustomerHistory.
        /// </summary>
        [HttpGet]
        public ActionResult customerhistory(int coid, int boid, int fyid, int customerid)
        {
            CustomerMaster Master = new CustomerMaster();
            DataSet CustomerList = Master.GetCustomerHistory(coid, boid, fyid, customerid);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(CustomerList);
            return Content(strJSONValue, "application/json");
        }

        /// <summary>
        /// sort, sortorder and search have no defaults but bind as null when omitted, and userid
        /// defaults to 0. The business call receives sort and sortorder before coid and boid,
        /// following this signature's order rather than CustomerList's.
        /// </summary>
        [HttpGet]
        public ActionResult customerallapi(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search,int fyid, int userid = 0)
        {
            CustomerMaster Master = new CustomerMaster();
            DataSet CustomerList = Master.CustomerAllApiList(PageNumber, PageSize, sort, sortorder, coid, boid, search,fyid, userid);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(CustomerList);
            return Content(strJSONValue, "application/json");
        }

        /// <summary>
        /// GET variant: the scope ids are bound from the query keys CompanyId and BranchId, not
        /// coid and boid, and the call goes to GetCustomerCategoryList.
        /// </summary>
        [HttpGet]
        public ActionResult CustomerCategoryList(int PageNumber, int PageSize, string sort, int CompanyId, int BranchId)
        {
            CustomerMaster Master = new CustomerMaster();
            DataSet CustomerList = Master.GetCustomerCategoryList(PageNumber, PageSize, sort, CompanyId, BranchId);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(CustomerList);
            return Content(strJSONValue, "application/json");
        }



        /// <summary>
        /// Forwards custid with the coid/boid pair to GetCustomerdata and returns every table of
        /// the resulting DataSet.
        /// </summary>
        [HttpGet]
        public ActionResult GetCustomerdata(int coid, int boid, int custid)
        {
            CustomerMaster Master = new CustomerMaster();
            DataSet CustomerList = Master.GetCustomerdata(coid, boid, custid);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(CustomerList);
            return Content(strJSONValue, "application/json");
        }

        /// <summary>
        /// Same inputs as GetCustomerdata, but the lookup goes to GetCustomerContactPersons.
        /// </summary>
        [HttpGet]
        public ActionResult GetCustomerContactPersons(int coid, int boid, int custid)
        {
            CustomerMaster Master = new CustomerMaster();
            DataSet CustomerList = Master.GetCustomerContactPersons(coid, boid, custid);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(CustomerList);
            return Content(strJSONValue, "application/json");
        }



        #endregion

        /// <summary>
        /// Its name differs from CustomerCategoryList only in letter case, and route matching
        /// ignores case, so the HTTP verb decides. POST reaches this action, which binds coid and
        /// boid and calls GetcustomerCategoryList; GET reaches the other.
        /// </summary>
        [HttpPost]
        public ActionResult customerCategoryList(int PageNumber, int PageSize, string sort, int coid, int boid)
        {
            CustomerMaster Master = new CustomerMaster();
            DataSet CustomerList = Master.GetcustomerCategoryList(PageNumber, PageSize, sort, coid, boid);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(CustomerList);
            return Content(strJSONValue, "application/json");
        }

        #region Insert/Update Customer
        /// <summary>
        /// Takes four JSON array strings plus entrytype, userid and fyid, all as strings. An absent
        /// field binds as null, which makes JsonConvert.DeserializeObject throw, so each array must
        /// be posted, with [] when there are no rows.
        /// </summary>
        [HttpPost]
        public ActionResult SaveCustomer(string entrytype, string userid, string companyDataarray, string ContactDataarray, string BankDataArray, string LicenseDataArray, string fyid)
        {
            List<contactmodel> Contactmodel = JsonConvert.DeserializeObject<List<contactmodel>>(ContactDataarray);
            List<companymodel> Companymodel = JsonConvert.DeserializeObject<List<companymodel>>(companyDataarray);
            List<bankmodel> Bankmodel = JsonConvert.DeserializeObject<List<bankmodel>>(BankDataArray);
            List<licensemodel> Licensemodel = JsonConvert.DeserializeObject<List<licensemodel>>(LicenseDataArray);

            CommonFunctions cc = new CommonFunctions();
            CustomerMaster clsupplier = new CustomerMaster();


            // Each list becomes its own DataTable, and the four tables are passed together to one
            // InsertUpdateCustomer call rather than saved one by one.
            DataTable dtcompany = cc.ToDataTable(Companymodel);
            DataTable dtContact = cc.ToDataTable(Contactmodel);
            DataTable dtBank = cc.ToDataTable(Bankmodel);
            DataTable dtLicense = cc.ToDataTable(Licensemodel);


            // The DataTable returned by InsertUpdateCustomer is sent back as a JSON row array.
            DataTable res = clsupplier.InsertUpdateCustomer(entrytype, userid, dtcompany, dtContact, dtBank, dtLicense, fyid);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(res);
            return Content(strJSONValue, "application/json");
        }
        #endregion

        #region Customer calling
        /// <summary>
        /// Header and detail arrive as two separate JSON array strings. Both become DataTables and
        /// go with userid to a single InsertCustomerCalling call. There is no fyid parameter here,
        /// so fyid reaches the business layer only through the header rows.
        /// </summary>
        [HttpPost]
        public ActionResult SaveCustomerCalling(string userid, string customercallingarray, string detailarray)
        {
            List<CustomerCallingModel> Customercallingarray = JsonConvert.DeserializeObject<List<CustomerCallingModel>>(customercallingarray);
            List<CustomerCallingdetailarrayModel> detailpartarray = JsonConvert.DeserializeObject<List<CustomerCallingdetailarrayModel>>(detailarray);


            CommonFunctions cc = new CommonFunctions();
            CustomerMaster clsupplier = new CustomerMaster();


            DataTable dtcustomercallingarray = cc.ToDataTable(Customercallingarray);
            DataTable dtdetailarray = cc.ToDataTable(detailpartarray);


            DataTable res = clsupplier.InsertCustomerCalling(userid, dtcustomercallingarray, dtdetailarray);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(res);
            return Content(strJSONValue, "application/json");
        }
        #endregion



        #region Get Prospect
        /// <summary>
        /// Same inputs as GetCustomerdata, but the lookup goes to GetProspectdata.
        /// </summary>
        [HttpGet]
        public ActionResult GetProspectdata(int coid, int boid, int custid)
        {
            CustomerMaster Master = new CustomerMaster();
            DataSet CustomerList = Master.GetProspectdata(coid, boid, custid);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(CustomerList);
            return Content(strJSONValue, "application/json");
        }
        #endregion

        #region
        /// <summary>
        /// The user id is bound from the query key useid, because binding matches the parameter
        /// name, and custid is a long, wider than the int ids elsewhere. This is a GET that
        /// forwards to ConvertProspectdatatocustdata, so every repeated request repeats that call.
        /// </summary>
        [HttpGet]
        public ActionResult convertProspecttocustomer(int fyid, int useid, long custid)
        {
            CustomerMaster Master = new CustomerMaster();
            DataSet CustomerList = Master.ConvertProspectdatatocustdata(fyid, useid, custid);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(CustomerList);
            return Content(strJSONValue, "application/json");
        }

        /// <summary>
        /// Mirrors SaveCustomer step for step, including the throw when any array field is absent.
        /// Entrytype, Userid and CompanyDataarray match their form keys regardless of case, and the
        /// tables go to InsertUpdateProspectCustomer.
        /// </summary>
        [HttpPost]
        public ActionResult SaveProspectCustomer(string Entrytype, string Userid, string CompanyDataarray, string ContactDataarray, string BankDataArray, string LicenseDataArray, string fyid)
        {
            List<contactmodel> Contactmodel = JsonConvert.DeserializeObject<List<contactmodel>>(ContactDataarray);
            List<companymodel> Companymodel = JsonConvert.DeserializeObject<List<companymodel>>(CompanyDataarray);
            List<bankmodel> Bankmodel = JsonConvert.DeserializeObject<List<bankmodel>>(BankDataArray);
            List<licensemodel> Licensemodel = JsonConvert.DeserializeObject<List<licensemodel>>(LicenseDataArray);

            CommonFunctions cc = new CommonFunctions();
            CustomerMaster clsupplier = new CustomerMaster();


            DataTable dtcompany = cc.ToDataTable(Companymodel);
            DataTable dtContact = cc.ToDataTable(Contactmodel);
            DataTable dtBank = cc.ToDataTable(Bankmodel);
            DataTable dtLicense = cc.ToDataTable(Licensemodel);


            DataTable res = clsupplier.InsertUpdateProspectCustomer(Entrytype, Userid, dtcompany, dtContact, dtBank, dtLicense, fyid);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(res);
            return Content(strJSONValue, "application/json");
        }
        #endregion

        #region Prospect List
        /// <summary>
        /// sort, sortorder and search bind as null if omitted; userid defaults to 0 before all
        /// eight values reach GetProspectList.
        /// </summary>
        [HttpGet]
        public ActionResult ProspectList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, int userid = 0)
        {

            CustomerMaster Master = new CustomerMaster();
            DataSet CustomerList = Master.GetProspectList(PageNumber, PageSize, sort, sortorder, coid, boid, search, userid);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(CustomerList);
            return Content(strJSONValue, "application/json");
        }


        #endregion

        #region "CheckDupCustorprospsupplieremailphone"
        /// <summary>
        /// Unlike the other actions, coid, boid and userid are strings here and are forwarded
        /// unparsed. phone, email and id default to null, so a request can supply either or both
        /// contact values, and id is passed along as given; the result is a single DataTable.
        /// </summary>
        [HttpGet]
        public ActionResult CheckDupCustorprospsupplieremailphone(string coid, string boid, string userid, string type, string phone = null, string email = null, string id = null)
        {
            CustomerMaster Master = new CustomerMaster();
            DataTable CustomerList = Master.CheckDupCustorprosp_supp(coid, boid, userid, type, phone, email, id);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(CustomerList);
            return Content(strJSONValue, "application/json");
        }
        #endregion
        #region Get Customer Calling
        /// <summary>
        /// date is forwarded as raw text with no parsing or format check, along with coid, boid and
        /// custid.
        /// </summary>
        [HttpGet]
        public ActionResult GetCustomercallingdata(int coid, int boid, int custid,string date)
        {
            CustomerMaster Master = new CustomerMaster();
            DataSet CustomerList = Master.GetCustomercallingdata(coid, boid, custid, date);
            string strJSONValue = string.Empty;
            strJSONValue = JsonConvert.SerializeObject(CustomerList);
            return Content(strJSONValue, "application/json");
        }
        #endregion

    }
}
