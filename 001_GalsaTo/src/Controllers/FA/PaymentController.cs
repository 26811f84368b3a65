using System.Collections.Generic;
using System.Net.Mail;
using System.Security.Claims;
using System.Net.Http;
using MimeKit;
using MailKit.Net.Smtp;
using Newtonsoft.Json;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Cors;
using System.Net.Mime;
using static iTextSharp.text.pdf.AcroFields;

namespace GalsaTo.Controllers.FA
{
    /// <summary>
    /// Each action serializes the business-layer result itself and returns it through Content. That
    /// result is a ContentResult, so MVC output formatters never reshape the JSON.
    /// </summary>
    [Produces("application/json")]
    [Route("api/FA/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class PaymentController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core builds a new controller for each request by default, so this helper is not
        /// shared between requests.
        /// </summary>
        CommonFunctions lsttodt = new CommonFunctions();

        #region PaymentRequirment
        /// <summary>
        /// It will save Payment Requirment.   
        /// </summary>   
        /// <returns>It will return data table.</returns>
        /// <param name="action">It accepts string value.</param>
        /// <param name="coid">It accepts int value.</param>
        /// <param name="boid">It accepts int value.</param>
        /// <param name="fyid">It accepts int value.</param>
        /// <param name="userid">It accepts int value.</param> 
        /// <param name="data">It accepts string value.</param>
        /// <param name="accesstoken">It accepts string value.</param>
        [HttpPost]
        public ActionResult SavePaymentRequirment(string action, int coid, int boid, int fyid, int userid, string data, string accesstoken)
        {
            // data must be a JSON array of rows. Malformed JSON throws here, so nothing reaches
            // the business layer. Keys missing from a row leave that property null, and extra keys
            // are ignored.
            var model = JsonConvert.DeserializeObject<List<paymentreqModel>>(data);
            BusinessLayer.FA.Payment objldg = new BusinessLayer.FA.Payment();
            // The rows are passed on as a DataTable, which is the form
            // SavePaymentRequirmentDataTable takes.
            DataTable listdata = lsttodt.ToDataTable(model);
            // action and the ids are forwarded unchanged, and the controller does not validate
            // them. Missing int query values bind to 0, not to an error.
            DataTable dt = objldg.SavePaymentRequirmentDataTable(action, coid, boid, fyid, userid, listdata, accesstoken);
            string json = string.Empty;
            // Newtonsoft writes a DataTable as a JSON array with one object per row.
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }
        #endregion

        #region ConfirmRequirement
        /// <summary>
        /// It will confirm Payment Requirment.   
        /// </summary>   
        /// <returns>It will return data table.</returns>
        /// <param name="data">It accepts string value.</param>
        /// <param name="accesstoken">It accepts string value.</param>
        [HttpPost]
        public ActionResult ConfirmPaymentRequirment(string data, string accesstoken)
        {
            // Unlike the save actions, only the rows and the token are passed on. No company,
            // branch or user id is taken from the query here.
            var model = JsonConvert.DeserializeObject<List<paymentConfirmationModel>>(data);
            BusinessLayer.FA.Payment objldg = new BusinessLayer.FA.Payment();
            DataTable listdata = lsttodt.ToDataTable(model);
            DataTable dt = objldg.ConfirmPaymentRequirmentDataTable(listdata, accesstoken);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }
        #endregion

        #region Save Payment Schedule Data
        /// <summary>
        /// It will Save Payment Schedule.   
        /// </summary>   
        /// <returns>It will return data table.</returns>
        /// <param name="action">It accepts string value.</param>
        /// <param name="coid">It accepts int value.</param>
        /// <param name="boid">It accepts int value.</param>
        /// <param name="fyid">It accepts int value.</param>
        /// <param name="userid">It accepts int value.</param> 
        /// <param name="data">It accepts string value.</param>
        /// <param name="accesstoken">It accepts string value.</param>
        [HttpPost]
        public ActionResult SavePaymentSchedules(string action, int coid, int boid, int fyid, int userid, string data, string accesstoken)
        {
            // Schedule rows use chequeissueddetailModel. The field names on that model decide
            // which JSON keys are read.
            var model = JsonConvert.DeserializeObject<List<chequeissueddetailModel>>(data);
            BusinessLayer.FA.Payment objldg = new BusinessLayer.FA.Payment();
            DataTable listdata = lsttodt.ToDataTable(model);
            DataTable dt = objldg.SavePaymentScheduleDataTable(action, coid, boid, fyid, userid, listdata, accesstoken);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }
        #endregion

        #region getSupplierBankerList
        /// <summary>
        /// It will get Supplier Banker List.
        /// </summary>
        /// <param name="accountid">It accepts int value.</param>
        [HttpGet]
        public ActionResult getSupplierBankerList(int accountid)
        {
            BusinessLayer.FA.Payment objpsv = new BusinessLayer.FA.Payment();
            // A DataSet serializes as one JSON object with a property per table name. Callers read
            // the result by table name, not by position.
            DataSet dt = objpsv.getSupplierBankerDetail(accountid);
            string strData = string.Empty;
            strData = JsonConvert.SerializeObject(dt);
            return Content(strData, "application/json");
        }
        #endregion

        #region getGetPartyWiseChequeIssuedList
        /// <summary>
        /// It will get Cheque Issued List.
        /// </summary>
        /// <param name="coid">It accepts int value.</param>
        /// <param name="boid">It accepts int value.</param>
        /// <param name="accountid">It accepts int value.</param>
        /// <param name="accesstoken">It accepts string value.</param>
        [HttpGet]
        public ActionResult getGetPartyWiseChequeIssuedList(int coid, int boid, int accountid, string accesstoken)
        {
            BusinessLayer.FA.Payment objpsv = new BusinessLayer.FA.Payment();
            DataSet dt = objpsv.getGetPartyWiseChequeIssuedList(coid, boid, accountid, accesstoken);
            string strData = string.Empty;
            strData = JsonConvert.SerializeObject(dt);
            return Content(strData, "application/json");
        }
        #endregion

        #region getPaymentCalendar
        /// <summary>
        /// It will get Payment Calendar
        /// </summary>
        /// <param name="coid">It accepts int value.</param>
        /// <param name="boid">It accepts int value.</param>
        /// <param name="month">It accepts int value.</param>
        /// <param name="year">It accepts int value.</param>
        /// <param name="accesstoken">It accepts string value.</param>
        [HttpGet]
        public ActionResult getPaymentCalendar(int coid, int boid, int month ,int year, string accesstoken)
        {
            BusinessLayer.FA.Payment objpsv = new BusinessLayer.FA.Payment();
            // month and year are not range-checked here, so a value such as month 13 reaches
            // getPaymentCalendar as sent.
            DataSet dt = objpsv.getPaymentCalendar(coid, boid, month, year, accesstoken);
            string strData = string.Empty;
            strData = JsonConvert.SerializeObject(dt);
            return Content(strData, "application/json");
        }
        #endregion

        #region getPayRequirementDetail
        /// <summary>
        /// It will get Payment Requirement Detail.   
        /// </summary>
        /// <param name="id">It accepts int value.</param>
        /// <param name="coid">It accepts int value.</param>
        /// <param name="boid">It accepts int value.</param>
        /// <param name="accesstoken">It accepts string value.</param>
        [HttpGet]
        public ActionResult getPayRequirementDetail(int id, int coid, int boid,string accesstoken=null)
        {
            // accesstoken defaults to null when omitted, and that null is forwarded as is.
            BusinessLayer.FA.Payment objpsv = new BusinessLayer.FA.Payment();
            DataSet dt = objpsv.getPaymentRequirmentDataTable(id, coid, boid,accesstoken);
            string strData = string.Empty;
            strData = JsonConvert.SerializeObject(dt);
            return Content(strData, "application/json");
        }
        #endregion

        #region getPaymentRequirementList
        /// <summary>
        /// It will Get Payment Requirement List.   
        /// </summary>  
        /// <param name="PageNumber">It accepts int value.</param>   
        /// <param name="PageSize">It accepts int value.</param>   
        /// <param name="sort">It accepts string value.</param>   
        /// <param name="sortorder">It accepts string value.</param>   
        /// <param name="coid">It accepts int value.</param> 
        /// <param name="boid">It accepts int value.</param> 
        /// <param name="search">It accepts string value.</param>
        /// <param name="flag">It accepts string value.</param>
        /// <param name="accesstoken">It accepts string value.</param>
        [HttpGet]
        public ActionResult getPaymentRequirementList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string flag, string accesstoken)
        {
            BusinessLayer.FA.Payment objpsv = new BusinessLayer.FA.Payment();
            // Paging, sort and search values go through untouched. An omitted PageNumber or
            // PageSize binds to 0, and an omitted string binds to null.
            DataSet dt = objpsv.getPaymentRequirementList(PageNumber, PageSize, sort, sortorder, coid, boid, search, flag, accesstoken);
            string strData = string.Empty;
            strData = JsonConvert.SerializeObject(dt);
            return Content(strData, "application/json");
        }
        #endregion

        #region getChequePrintList
        /// <summary>
        /// It will Get Cheque Print List.     
        /// </summary> 
        /// <param name="PageNumber">It accepts int value.</param>   
        /// <param name="PageSize">It accepts int value.</param>   
        /// <param name="sort">It accepts string value.</param>   
        /// <param name="sortorder">It accepts string value.</param>   
        /// <param name="coid">It accepts int value.</param> 
        /// <param name="boid">It accepts int value.</param> 
        /// <param name="search">It accepts string value.</param>
        /// <param name="flag">It accepts string value.</param>
        /// <param name="accesstoken">It accepts string value.</param>
        [HttpGet]
        public ActionResult getChequePrintList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string flag, string accesstoken)
        {
            BusinessLayer.FA.Payment objpsv = new BusinessLayer.FA.Payment();
            // Same pass-through as getPaymentRequirementList, so it has the same 0 and null
            // binding for omitted values.
            DataSet dt = objpsv.getChequePrintList(PageNumber, PageSize, sort, sortorder, coid, boid, search, flag, accesstoken);
            string strData = string.Empty;
            strData = JsonConvert.SerializeObject(dt);
            return Content(strData, "application/json");
        }
        #endregion

    }
}
