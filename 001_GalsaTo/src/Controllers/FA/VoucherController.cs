using System.Collections.Generic;
using System.Net.Mail;
using System.Security.Claims;
using System.Net.Http;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Cors;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer.FA;

namespace GalsaTo.Controllers.FA
{
    /// <summary>
    /// Each action's URL comes from its method name, so renaming a method changes its path under
    /// api/FA/Voucher. The CORS policy name must match one registered at startup.
    /// </summary>
    [Route("api/FA/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    [Produces("application/json")]
    public class VoucherController : Controller
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request, so each request gets its own helper.
        /// </summary>
        CommonFunctions lsttodt = new CommonFunctions();

        #region SaveVoucher               
        /// <summary> 
        /// It will save voucher.  
        /// </summary> 
        /// <returns>data table</returns>
        /// <param name="VoucherEntryType">It accepts string VoucherEntryType Value.</param>
        /// <param name="voucherarray">It accepts string data Value.</param>
        [HttpPost]
        public ActionResult SaveVoucher(string VoucherEntryType, string voucherarray)
        {
            // voucherarray binds from the query string or form fields, not a JSON body, so it
            // arrives as text that must hold a JSON array of vouchermodeldata.
            var model = JsonConvert.DeserializeObject<List<vouchermodeldata>>(voucherarray);
            voucher objldg = new voucher();
            // SaveVoucherDataTable takes rows as a DataTable, so the parsed list is converted
            // first.
            DataTable listdata = lsttodt.ToDataTable(model);
            DataTable dt = objldg.SaveVoucherDataTable(VoucherEntryType, listdata);
            string json = string.Empty;
            // Content skips the output formatters, so this Newtonsoft call alone shapes the reply:
            // a DataTable becomes an array of row objects keyed by column name.
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }
        #endregion

        #region Account Statement
        /// <summary>
        /// It will Get Account Statement 
        /// </summary>
        /// <param name="PageNumber">It accepts int value.</param>   
        /// <param name="PageSize">It accepts int value.</param>  
        /// <param name="fyid">It accepts int value.</param>   
        /// <param name="sort">It accepts string value.</param>   
        /// <param name="sortorder">It accepts string value.</param>   
        /// <param name="coid">It accepts int value.</param> 
        /// <param name="boid">It accepts int value.</param> 
        /// <param name="accountid">It accepts int value.</param> 
        /// <param name="fromdate">It accepts string value.</param> 
        /// <param name="todate">It accepts string value.</param> 
        [HttpGet]
        public ActionResult MiniAccountStatement(int PageNumber, int PageSize, int fyid, string sort, string sortorder, int coid, int boid, int accountid, string fromdate, string todate)
        {
            voucher objGst = new voucher();
            // Without automatic model validation, a missing int query value binds to 0 instead of
            // failing. fromdate and todate go through unparsed, so StatementofAccount decides
            // their format.
            DataSet dt = objGst.StatementofAccount(PageNumber, PageSize, fyid, sort, sortorder, coid, boid, accountid, fromdate, todate);
            string strData = string.Empty;
            // A DataSet serializes as one object with a property per table name, each holding that
            // table's rows as an array.
            strData = JsonConvert.SerializeObject(dt);
            return Content(strData, "application/json");
        }
        #endregion

        #region voucherdata
        /// <summary>
        /// It will Get voucher data
        /// </summary>
        /// <param name="PageNumber">It accepts int value.</param>   
        /// <param name="PageSize">It accepts int value.</param>  
        /// <param name="fyid">It accepts int value.</param>   
        /// <param name="sort">It accepts string value.</param>   
        /// <param name="sortorder">It accepts string value.</param>   
        /// <param name="coid">It accepts int value.</param> 
        /// <param name="boid">It accepts int value.</param> 
        /// <param name="accountid">It accepts int value.</param> 
        /// <param name="fromdate">It accepts string value.</param> 
        /// <param name="todate">It accepts string value.</param> 
        /// <param name="trntypeid">It accepts int value.</param> 
        [HttpGet]
        public ActionResult voucherdata(int PageNumber, int PageSize, int fyid, string sort, string sortorder, int coid, int boid, int accountid, string fromdate, string todate, int trntypeid)
        {
            voucher objGst = new voucher();
            // Paging and filtering work as in MiniAccountStatement, plus trntypeid, which also
            // becomes 0 when absent.
            DataSet dt = objGst.getvoucherdata(PageNumber, PageSize, fyid, sort, sortorder, coid, boid, accountid, fromdate, todate, trntypeid);
            string strData = string.Empty;
            strData = JsonConvert.SerializeObject(dt);
            return Content(strData, "application/json");
        }
        #endregion

        #region  currentvoucherdata
        /// <summary>
        /// It will Get current voucher data
        /// </summary>
        /// <param name="fyid">It accepts int value.</param> 
        /// <param name="coid">It accepts int value.</param> 
        /// <param name="boid">It accepts int value.</param> 
        /// <param name="voucherdate">It accepts string value.</param> 
        /// <param name="voucherno">It accepts string value.</param> 
        /// <param name="trntypeid">It accepts int value.</param> 
        [HttpGet]
        public ActionResult currentvoucherdata(int fyid, int coid, int boid, string voucherdate, string voucherno, int trntypeid)
        {
            voucher objGst = new voucher();
            // voucherdate and voucherno stay strings here, and any missing id becomes 0.
            DataSet dt = objGst.getcurrentvoucherdata(fyid, coid, boid, voucherdate, voucherno, trntypeid);
            string strData = string.Empty;
            strData = JsonConvert.SerializeObject(dt);
            return Content(strData, "application/json");
        }
        #endregion

        #region Getvoucherno
        /// <summary> 
        /// It will Get last voucher number 
        /// </summary> 
        /// <param name="VoucherEntryid">It accepts int Value.</param>    
        /// <param name="fyid">It accepts int  Value.</param>  
        /// <param name="coid">It accepts int  Value.</param>  
        /// <param name="boid">It accepts int  Value.</param>  
        /// <param name="cashbankid">It accepts int  Value.</param>  
        [HttpGet]
        public ActionResult getlastvoucherno(int VoucherEntryid, int fyid, int coid, int boid, int cashbankid)
        {
            voucher objGst = new voucher();
            // cashbankid is passed with the other ids, so a missing value becomes 0.
            DataTable dt = objGst.getlastvno(VoucherEntryid, fyid, coid, boid, cashbankid);
            string strData = string.Empty;
            strData = JsonConvert.SerializeObject(dt);
            return Content(strData, "application/json");
        }
        #endregion

        #region printvoucher
        /// <summary>
        /// It will Get voucher print data 
        /// </summary>
        /// <param name="fyid">It accepts int value.</param> 
        /// <param name="coid">It accepts int value.</param> 
        /// <param name="boid">It accepts int value.</param> 
        /// <param name="voucherdate">It accepts string value.</param> 
        /// <param name="voucherno">It accepts string value.</param> 
        /// <param name="trntypeid">It accepts int value.</param> 
        [HttpGet]
        public ActionResult printvoucher(int fyid, int coid, int boid, string voucherdate, string voucherno, int trntypeid)
        {
            voucher objGst = new voucher();
            DataSet dt = objGst.printvoucherdata(fyid, coid, boid, voucherdate, voucherno, trntypeid);
            string strData = string.Empty;
            strData = JsonConvert.SerializeObject(dt);
            return Content(strData, "application/json");
        }
        #endregion
    }
}
