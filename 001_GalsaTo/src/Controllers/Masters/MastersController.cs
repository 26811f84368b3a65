/*
 * Exposes GST, HSN-code and supplier master records as JSON endpoints that are thin wrappers over
 * the business layer. Each read action creates a fresh Gst or Supplier object and passes the query
 * values straight through. It then serializes the returned DataSet with Json.NET and returns it as
 * application/json text. Each save action takes its rows as JSON text in a parameter and
 * deserializes them into a list of the model classes below. It turns that list into a DataTable
 * through CommonFunctions.ToDataTable, hands the table to an insert-or-update method and echoes
 * back the table that method returns. Nothing is kept between requests, because every action
 * creates its own business objects.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Cors;
using GalsaTo.BusinessLayer;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Net.Http;
using GalsaTo.BusinessLayer.Masters;


namespace GalsaTo.Controllers.masters
{
    #region GST MASTER

    /// <summary>
    /// Row shape for a GST entry posted to SaveGst. Every field is a string, so this controller
    /// does no numeric or date parsing and leaves any conversion of rates, ids or createdon to the
    /// layers after it.
    /// </summary>
    public class gstmodel
    {
        public string gstid { get; set; }
        public string description { get; set; }
        public string code { get; set; }
        public string igst { get; set; }
        public string cgst { get; set; }
        public string sgst { get; set; }
        public string cess { get; set; }
        public string igstinputacid { get; set; }
        public string cgstinputacid { get; set; }
        public string sgstinputacid { get; set; }
        public string cessinputacid { get; set; }
        public string igstoutputacid { get; set; }
        public string cgstoutputacid { get; set; }
        public string sgstoutputacid { get; set; }
        public string cessoutputacid { get; set; }
        public string remarks { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string saleacid { get; set; }
        public string purchaseacid { get; set; }
    }

    /// <summary>
    /// Routes resolve to api/Masters/GstMaster/{action}, so each public action below is reached by
    /// its method name. CORS uses the policy registered under the name AllowAnyOrigin.
    /// </summary>
    [Produces("application/json")]
    [Route("api/Masters/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class GstMasterController : Controller
    {
        #region GstList

        /// <summary>
        /// ModelState is never checked here, so a missing or non-numeric PageNumber, PageSize, coid
        /// or boid binds as 0 and is still passed on.
        /// </summary>
        [HttpGet]
        public ActionResult GstList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid)
        {
            Gst gst = new Gst();
            // Sort and sortorder are forwarded as raw strings, and the paging values go to
            // GetGstList unchanged.
            DataSet dt = gst.GetGstList(PageNumber, PageSize, sort, sortorder, coid, boid);

            string json = string.Empty;
            // Json.NET writes a DataSet as an object keyed by table name, each key holding an
            // array of row objects, so the client reads results by table name.
            json = JsonConvert.SerializeObject(dt);

            // A ContentResult bypasses output formatting, so the Produces attribute does not
            // reshape this string and it is written exactly as serialized.
            return Content(json, "application/json");
        }

        #endregion

        #region GetGstData

        /// <summary>
        /// Gstid is an int, so an absent value binds as 0 and is still sent to GetGstData.
        /// </summary>
        [HttpGet]
        public ActionResult GetGstData(int coid, int boid, int Gstid)
        {
            Gst gst = new Gst();
            DataSet dt = gst.GetGstData(coid, boid, Gstid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        #endregion

        #region SaveGst

        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult SaveGst(string Entrytype, string UserId, string gstDataarray)
        {

            // gstDataarray must be a JSON array even for one record. An empty array [] gives an
            // empty list, and malformed JSON makes Json.NET throw before anything is saved.
            List<gstmodel> contentList = JsonConvert.DeserializeObject<List<gstmodel>>(gstDataarray);

            CommonFunctions cf = new CommonFunctions();
            Gst gst = new Gst();

            // The list is converted into the DataTable form that InsertUpdateGst takes.
            DataTable dt = cf.ToDataTable(contentList);

            // Entrytype and UserId are forwarded unchanged, so which operation runs is decided
            // inside InsertUpdateGst.
            DataTable data = gst.InsertUpdateGst(Entrytype, UserId, dt);

            string json = string.Empty;
            // A DataTable serializes as a bare array of row objects, unlike the keyed object
            // produced for the DataSet results of the GET actions.
            json = JsonConvert.SerializeObject(data);

            return Content(json, "application/json");
        }

        #endregion

        #region HSN
        /// <summary>
        /// Takes the HSN fields as separate simple values rather than a JSON array. hsnid is 0 when
        /// the caller omits it and is forwarded unchanged along with the string ids.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savehsn(string Entrytype, string UserId, string hsncode,string gstid, string cocnid, 
            string coid, string boid, int hsnid = 0)
        {
            CommonFunctions cf = new CommonFunctions();
            Gst pp = new Gst();

            DataTable dt = pp.InsertUpdatehsncode(Entrytype,UserId, hsncode,gstid, cocnid , coid, boid, hsnid);

          

            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);

            return Content(json, "application/json");
        }

        /// <summary>
        /// sort, sortorder and search default to null when absent and reach GethsnList as null.
        /// </summary>
        [HttpGet]
        public ActionResult gethsnlist(int PageNumber, int PageSize,int coid, int boid, string sort = null, string sortorder = null, string search = null)
        {
            Gst hh = new Gst();
            DataSet dt = hh.GethsnList(PageNumber, PageSize,coid,boid, sort, sortorder, search);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        /// <summary>
        /// hsnid binds as an int, so a missing value arrives at GethsnData as 0.
        /// </summary>
        [HttpGet]
        public ActionResult gethsndata(int coid, int boid, int hsnid)
        {
            Gst pp = new Gst();
            DataSet dt = pp.GethsnData(coid, boid, hsnid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }
        #endregion
    }

    #endregion

    #region SUPPLIER MASTER

    /// <summary>
    /// One contact row of a supplier, deserialized from ContactDataarray in SaveSupplier.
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
    /// One bank row of a supplier, deserialized from BankDataArray. isactive is kept as text like
    /// every other field.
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
    /// Routes resolve to api/Masters/SupplierMaster/{action}, and the CORS policy name is the same
    /// as on GstMasterController.
    /// </summary>
    [Produces("application/json")]
    [Route("api/Masters/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class SupplierMasterController : Controller
    {
        #region SupplierList

        /// <summary>
        /// Unlike GstList, this action also takes a search string, which is null when absent.
        /// </summary>
        [HttpGet]
        public ActionResult SupplierList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search)
        {
            Supplier spp = new Supplier();
            DataSet dt = spp.GetSupplierList(PageNumber, PageSize, sort, sortorder, coid, boid, search);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);

            return Content(json, "application/json");
        }

        #endregion

        #region GetSupplierData

        [HttpGet]
        public ActionResult GetSupplierData(int coid, int boid, int supplierid)
        {
            Supplier spp = new Supplier();
            DataSet dt = spp.GetSupplierData(coid, boid, supplierid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        #endregion

        #region SupplierCategoryList

        /// <summary>
        /// Takes sort without a sortorder, unlike SupplierList, because GetSupplierCategoryList is
        /// called with only these five values.
        /// </summary>
        [HttpGet]
        public ActionResult SupplierCategoryList(int PageNumber, int PageSize, string sort, int coid, int boid)
        {
            Supplier spp = new Supplier();
            DataSet dt = spp.GetSupplierCategoryList(PageNumber, PageSize, sort, coid, boid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);

            return Content(json, "application/json");
        }

        #endregion

        #region SaveSupplier

        /// <summary>
        /// Saves a supplier from four JSON arrays in one call: company, contact, bank and license
        /// rows.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult SaveSupplier(string Entrytype, string UserId, string CompanyDataarray, string ContactDataarray, string BankDataArray, string LicenseDataArray,string fyid)
        {

            // Each array is parsed on its own. Any malformed array throws and stops the save
            // before the business layer is called.
            List<contactmodel> contactList = JsonConvert.DeserializeObject<List<contactmodel>>(ContactDataarray);
            List<companymodel> comapnyList = JsonConvert.DeserializeObject<List<companymodel>>(CompanyDataarray);
            List<bankmodel> bankList = JsonConvert.DeserializeObject<List<bankmodel>>(BankDataArray);
            List<licensemodel> licenseList = JsonConvert.DeserializeObject<List<licensemodel>>(LicenseDataArray);

            CommonFunctions cf = new CommonFunctions();
            Supplier spp = new Supplier();

            // Tables are built in company, contact, bank, license order, and InsertUpdateSupplier
            // receives them by position in that order with fyid last. Swapping dt through dt3
            // would hand rows to the wrong parameter.
            DataTable dt = cf.ToDataTable(comapnyList);
            DataTable dt1 = cf.ToDataTable(contactList);
            DataTable dt2 = cf.ToDataTable(bankList);
            DataTable dt3 = cf.ToDataTable(licenseList);

            DataTable data = spp.InsertUpdateSupplier(Entrytype, UserId, dt, dt1, dt2, dt3, fyid);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(data);

            return Content(json, "application/json");
        }
        #endregion

        #region supplierallapi
        /// <summary>
        /// Returns Supplier.supplierAllApiList for one coid/boid scope, with no paging, sorting or
        /// search.
        /// </summary>
        [HttpGet]
        public ActionResult supplierallapi(int coid, int boid)
        {
            Supplier spp = new Supplier();
            DataSet dt = spp.supplierAllApiList(coid, boid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);

            return Content(json, "application/json");
        }
        #endregion
    }
    #endregion
}
