/*
 * Exposes the sales order (SOP) screens as JSON web actions: customer orders, contract reviews,
 * dispatch advices, customer ledgers, sale and customized work orders, spare feedback, IRD
 * records, GST registers and order image uploads. Nearly every action follows one path: read query
 * or form values, build a new SOPDetail, call one business method and serialize the returned
 * DataSet, DataTable or string with Newtonsoft.Json. Save and confirm actions first turn JSON
 * array strings into typed lists and then into DataTables through CommonFunctions.ToDataTable, and
 * pass them on in a fixed argument order. A few actions reshape rows into nested trees before
 * serializing them: the PPC stage tree, the IRD item list and the segment hierarchy. The class
 * keeps no fields, so requests share no state and the actions need no particular call order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.IdentityModel.Tokens;


using Microsoft.AspNetCore.Cors;

using Newtonsoft.Json;
using GalsaTo.BusinessLayer.SOP;
using GalsaTo.BusinessLayer.Production;
using ppc = GalsaTo.BusinessLayer.Production.ProductionPlanningControl;

namespace GalsaTo.Controllers.SOP
{
    /// <summary>
    /// Every action is reached at api/SOP/{action method name}, for example
    /// api/SOP/getpaymentterms, and the named CORS policy is looked up in the application's startup
    /// configuration. An action with no verb attribute, such as UploadFile,
    /// getcustorderreviseddata, getcustomerlistforswo, the PPC stage actions, approvewoorder and
    /// confirmirditems, matches any HTTP method under attribute routing. Simple parameters are
    /// bound from the query string or the posted form.
    /// </summary>
    [Produces("application/json")]
    [Route("api/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]

    public class SOPController : Controller
    {
        /// <summary>
        /// Returns the terms-and-conditions DataSet for coid and boid. Newtonsoft writes a DataSet
        /// as one JSON object with a property per table name, each holding an array of row objects.
        /// A DataSet with no tables becomes {}. Most actions in this controller return that same
        /// shape, so clients read the result by table name.
        /// </summary>
        [HttpGet]
        public ActionResult gettermsandconditions(int coid, int boid)
        {
            var userDetail = new SOPDetail();
            DataSet dtTnc = userDetail.Gettc(coid, boid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtTnc);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Saves every file in the multipart form under QuamelinImages/{module}/{form}/{Orderno}/
        /// and records each saved file through InsertUpdateOrderinfo with the string ids as given.
        /// The files come from Request.Form.Files and not from any parameter. Both success and
        /// failure return HTTP 200 with a JSON string, so the caller has to check the "Upload
        /// Success." or "Upload Failed:" prefix.
        /// </summary>
        public ActionResult UploadFile(string module, string form, string Orderid, string Orderno, string coid, string boid, string fyid, string userid, string osservertype, string imagesArray)
        {
            var userDetail = new SOPDetail();
            // path and prjPath are declared outside the loop so the success message can report the
            // last folder used. With zero files the loop never runs and the reply is just "Upload
            // Success.".
            string path = "";
            string prjPath = "";
            try
            {
                // The storage folder depends only on the request parameters, so it comes out the
                // same for each file in one request even though it is rebuilt on every pass.
                for (int i = 0; i < Request.Form.Files.Count; i++)
                {
                    var file = this.Request.Form.Files[i];

                    // A relative folder with forward slashes and a trailing slash. For example,
                    // module "SOP", form "OA" and Orderno "1001" give
                    // "QuamelinImages/SOP/OA/1001/".
                    string prjStoragePath = "QuamelinImages/" + module + "/" + form + "/" + Orderno + "/";
                    // The match is exact and case-sensitive. "linux", null or any other value
                    // takes the Desktop branch.
                    if (osservertype == "Linux")
                    {
                        // Keeps the base directory up to, but not including, "galsato/", so
                        // uploads sit beside the application folder. For example,
                        // "/srv/app/galsato/bin/" becomes "/srv/app/". If "galsato/" is not in the
                        // path, IndexOf returns -1 and Substring throws
                        // ArgumentOutOfRangeException, which the catch below reports as "Upload
                        // Failed".
                        prjPath = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));
                    }
                    else
                    {
                        // For any osservertype other than "Linux", the root is the Desktop folder
                        // of the account the process runs under.
                        prjPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    }
                    // Path.Combine with a single argument returns it unchanged; the real join is
                    // the string concatenation. The storage folder therefore lands under prjPath
                    // only when prjPath ends in a separator, which the Linux branch gives because
                    // its cut stops just before "galsato/".
                    path = Path.Combine(prjPath+prjStoragePath);
                    // Checks that the folder built from module, form and Orderno still resolves
                    // inside the QuamelinImages root, for example when a value carries ".."
                    // segments. The check runs before CreateDirectory, so a failing path creates
                    // no folder. The exception is turned into an "Upload Failed" reply by the
                    // catch.
                    if (!CommonFunctions.IsInsideFolder(prjPath + "QuamelinImages/", path))
                        throw new UnauthorizedAccessException("Invalid upload path.");

                    // Check if the directory does not exist
                    if (!Directory.Exists(path))
                    {
                        // Create the directory
                        Directory.CreateDirectory(path);
                    }

                    // Zero-length parts are skipped. They write no file and insert no record, and
                    // the loop goes on with the next file.
                    if (file.Length > 0)
                    {
                        // The name comes from the part's Content-Disposition header with its
                        // surrounding quotes trimmed. Path.GetFileName then keeps only the last
                        // segment, so a sent name like "sub/photo.jpg" is stored as "photo.jpg".
                        var fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                        var fullPath = Path.Combine(path, fileName);
                        // A second containment check on the final file path, because the file name
                        // is client-supplied and is joined after the folder check.
                        if (!CommonFunctions.IsInsideFolder(prjPath + "QuamelinImages/", fullPath))
                            throw new UnauthorizedAccessException("Invalid upload path.");

                        // FileMode.Create overwrites a file of the same name already in that order
                        // folder. The database record is written after CopyTo, while the stream is
                        // still open. If the insert throws, the file stays on disk and the reply
                        // reports failure.
                        using (var stream = new FileStream(fullPath, FileMode.Create))
                        {
                            file.CopyTo(stream);
                            userDetail.InsertUpdateOrderinfo("Insert",userid, fileName, fullPath,Orderid, Orderno,coid, boid, fyid);
                        }
                    }
                }
                // path holds the folder of the last file handled, so the reply shows where the
                // files were written.
                return Json("Upload Success." + path);
            }
            catch (Exception ex)
            {
                // Any exception ends the whole request with its message: a path check, an IO error
                // or a database error. Files saved and recorded earlier in the same loop are not
                // removed.
                return Json("Upload Failed: " + ex.Message);
            }
           
        }

        /// <summary>
        /// Fetches the shared lookup data for the customer order screen for the given coid, boid
        /// and fyid, returned in the usual table-per-property JSON shape.
        /// </summary>
        [HttpGet]
        public ActionResult commonapicustomerorder(int coid, int boid,int fyid)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.commonapicustomerorder(coid, boid,fyid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Forwards the submit request for order oaid with issubmit passed on as a raw string. Any
        /// interpretation of its value happens in SOPDetail.submitcustomerorder.
        /// </summary>
        [HttpGet]
        public ActionResult submitcustomerorder(int coid, int boid, int fyid, int userid, int oaid, string issubmit)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.submitcustomerorder(coid, boid, fyid, userid, oaid, issubmit);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        // last oa number
        [HttpGet]
        public ActionResult getlastoano(int coid, int boid, int fyid, string accesstoken)
        {
            // accesstoken is only forwarded to Getlastoano. This action does not check it.
            var vendor = new SOPDetail();
            DataSet dtSet = vendor.Getlastoano(coid, boid,fyid,accesstoken);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }
        /// <summary>
        /// Returns the delivery schedule rows for order oaid under coid and boid.
        /// </summary>
        [HttpGet]
        public ActionResult Getdeliveryschedule(int coid, int boid, int oaid)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.Getdeliveryschedule(coid, boid, oaid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// No verb attribute, so any HTTP method reaches it. The empty DataSet created first is
        /// replaced at once by the business result for the given revision id.
        /// </summary>
        public ActionResult getcustorderreviseddata(int coid, int boid, int oaid, int revisedid, int userid)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = new DataSet();
            dtSet = userDetail.getcustorderreviseddata(coid, boid, oaid, revisedid, userid);


            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Looks up an order by its number text oano instead of the numeric oaid that
        /// getcustomerorderdata uses. type and fyid travel as strings.
        /// </summary>
        [HttpGet]
        public ActionResult getcustomerorderdatabyno(int coid, int boid, string oano, string type, string fyid)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.getcustomerorderdatabyno(coid, boid, oano, type, fyid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Returns the full stored data of customer order oaid as a DataSet.
        /// </summary>
        [HttpGet]
        public ActionResult getcustomerorderdata(int coid, int boid, int oaid)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.getcustomerorderdata(coid, boid, oaid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Returns the contract review rows of order oaid. They are saved back through
        /// saveContractReview.
        /// </summary>
        [HttpGet]
        public ActionResult getcontractreviewdata(int coid, int boid, int oaid)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.getcontractreviewdata(coid, boid, oaid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Returns the payment terms master rows for coid and boid through Getpytterms.
        /// </summary>
        [HttpGet]
        public ActionResult getpaymentterms(int coid, int boid)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.Getpytterms(coid, boid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Lists the orders for coid, boid and fyid that Getpending OAlistforMRP returns, in the
        /// usual DataSet JSON shape.
        /// </summary>
        [HttpGet]
        public ActionResult getPendingOAlistforMRP(int coid, int boid, int fyid)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.getPendingOAlistforMRP(coid, boid,fyid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Serves two different lists from one URL. The optional parameters default to "" or 0 so
        /// that either kind of caller can omit the ones it does not use.
        /// </summary>
        [HttpGet]
        public ActionResult getcustomerorderlist(int coid, int boid, int fyid, int userid,int menuid, string fromdate, string todate,
            string passtype = "",string ordertype = "", int PageNumber = 0, int PageSize = 0, string sort = "", string sortorder = "", string search = "",
            string flag = "",string searchtype = "",int requestedid = 0)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = new DataSet();
            // A non-empty passtype selects the confirmation or pending list, which uses userid,
            // menuid, passtype, ordertype and requestedid but not the dates. Null or "" selects
            // the plain list, which uses fromdate and todate instead. Paging, sorting, search,
            // flag and searchtype go to both.
            if(passtype != "" && passtype != null)
            {
                dtSet = userDetail.getcustomerorderconfirmpendinglist(coid,boid,fyid,userid,menuid,passtype,ordertype, PageNumber, PageSize, sort, sortorder, search,flag,searchtype,requestedid);
            }
            else
            {
                dtSet = userDetail.getcustomerorderlist(coid, boid, fyid, fromdate, todate, PageNumber, PageSize, sort, sortorder, search,flag,searchtype);
            }
            
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Returns the customer order data used by production planning (PPC) for coid and boid.
        /// </summary>
        [HttpGet]
        public ActionResult getcustomerorderppc(int coid, int boid)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.getcustomerorderppc(coid, boid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Returns the documents-required master rows through Getdocreqd.
        /// </summary>
        [HttpGet]
        public ActionResult getdocumentsreqd(int coid, int boid)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.Getdocreqd(coid,  boid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// fromdate and todate are passed on as unparsed strings, so their format is whatever
        /// getgstr1data expects.
        /// </summary>
        [HttpGet]// gst reports
        public ActionResult getgstr1data(int coid, int boid,string fromdate, string todate)//Register 1
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.getgstr1data(coid, boid, fromdate, todate);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Same pattern as getgstr1data, for the GSTR-2 register over the given date range.
        /// </summary>
        [HttpGet]
        public ActionResult getgstr2data(int coid, int boid, string fromdate, string todate)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.getgstr2data(coid, boid, fromdate, todate);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Returns GST utilization rows for the date range. The dates are passed through as
        /// strings.
        /// </summary>
        [HttpGet]
        public ActionResult getgstutilization(int coid, int boid, string fromdate, string todate)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.getgstutilization(coid, boid, fromdate, todate);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// contractreviewarray is a JSON array of ContractReviewModel objects. It is converted to a
        /// list and then to a DataTable, and handed to saveContractReview with entrytype and
        /// userid. DisableRequestSizeLimit lifts the request body size limit for this action so
        /// large arrays can be posted. Malformed JSON throws in DeserializeObject; nothing here
        /// catches it, so the error reaches the framework's error handling. The returned DataTable
        /// serializes as a JSON array of row objects.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saveContractReview(string entrytype, int userid, string contractreviewarray, int coid, int boid)
        {
            CommonFunctions commFun = new CommonFunctions();
            var ContractReviewModelList = JsonConvert.DeserializeObject<List<ContractReviewModel>>(contractreviewarray);
            var userDetail = new SOPDetail();
            DataTable dtContractReviewModel = commFun.ToDataTable(ContractReviewModelList);

            DataTable dtSet = userDetail.saveContractReview(entrytype, userid, dtContractReviewModel, coid, boid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Saves a whole customer order in one call. Eleven JSON array strings (header, details,
        /// payment terms, terms and conditions, delivery schedule, documents, accessories, packing,
        /// installation, discount summary and levies) become DataTables. sopdiscount is accepted
        /// but not passed on.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saveSaleOrder(string entrytype, string userid, string SOPheaderArray, string sopdetailarray, string soppaymenttermarray, string soptermsandconditionarray, string sopdeliveryschedulearray, string SOPdocumentsrequiredarray, string SOPaccessoriesarray, string SOPpackinginstructions,string SOPinstallationinfo,string sopdiscount, string SopDiscSummary, string leviesarray)
        {
            CommonFunctions commFun = new CommonFunctions();
            var SOPheaderList = JsonConvert.DeserializeObject<List<SOPheadermodel>>(SOPheaderArray);
            var SOPdetailList = JsonConvert.DeserializeObject<List<SOPdetailmodel>>(sopdetailarray);
            // The levies list is deserialized third, but its table dt_lev is the last argument to
            // InsertUpdateCustomerOrder.
            var Discount_lev = JsonConvert.DeserializeObject<List<levies_pi>>(leviesarray);
            var SOPpaymenttermList = JsonConvert.DeserializeObject<List<SOPpaymenttermmodel>>(soppaymenttermarray);
            var SOPtermsandconditionList = JsonConvert.DeserializeObject<List<SOPtermsandconditionsmodel>>(soptermsandconditionarray);
            var SOPdeliveryscheduleList = JsonConvert.DeserializeObject<List<SOPdeliveryschedulemodel>>(sopdeliveryschedulearray);
            var SOPdocumentsrequiredList = JsonConvert.DeserializeObject<List<SOPdocumentsrequiredmodel>>(SOPdocumentsrequiredarray);
            var SOPaccessoriesList = JsonConvert.DeserializeObject<List<SOPaccessoriesmodel>>(SOPaccessoriesarray);
            var SOPpackinginstructionList = JsonConvert.DeserializeObject<List<SOPpackinginstructionmodel>>(SOPpackinginstructions);
            var SOPinstallationinfoList = JsonConvert.DeserializeObject<List<SOPinstallationinfomodel>>(SOPinstallationinfo);

            var SOPsopDiscSummary = JsonConvert.DeserializeObject<List<SopDiscSummary>>(SopDiscSummary);

            var userDetail = new SOPDetail();
            DataTable dtSOPheaderModel = commFun.ToDataTable(SOPheaderList);
            DataTable dtSOPdetailModel = commFun.ToDataTable(SOPdetailList);
            DataTable dtSOPpaymenttermmodel = commFun.ToDataTable(SOPpaymenttermList);
            DataTable dtSOPtermsandconditionmodel = commFun.ToDataTable(SOPtermsandconditionList);
            DataTable dtSOPdeliveryschedule = commFun.ToDataTable(SOPdeliveryscheduleList);
            DataTable dtSOPdocumentsrequired = commFun.ToDataTable(SOPdocumentsrequiredList);
            DataTable dtSOPaccessories = commFun.ToDataTable(SOPaccessoriesList);
            DataTable dtSOPpackinginstruction = commFun.ToDataTable(SOPpackinginstructionList);
            DataTable dtSOPinstallationinfo = commFun.ToDataTable(SOPinstallationinfoList);
            DataTable dtSopDiscSummary = commFun.ToDataTable(SOPsopDiscSummary);
            DataTable dt_lev = commFun.ToDataTable(Discount_lev);
            // The arguments are positional DataTables of one type, so the compiler cannot catch a
            // swap. Their order must match InsertUpdateCustomerOrder's parameter list exactly.
            DataTable dtSet = userDetail.InsertUpdateCustomerOrder(entrytype, userid, dtSOPheaderModel, dtSOPdetailModel, dtSOPpaymenttermmodel, dtSOPtermsandconditionmodel, dtSOPdeliveryschedule, dtSOPdocumentsrequired, dtSOPaccessories, dtSOPpackinginstruction,dtSOPinstallationinfo, dtSopDiscSummary, dt_lev);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");

        }

        /// <summary>
        /// A GET whose delivery schedule arrives as a JSON array in the query string, so the array
        /// size is bounded by the URL length the server accepts. The rows and flag go to
        /// orderconfirmbyprdn.
        /// </summary>
        [HttpGet]
        public ActionResult orderconfirmbyprdn(string flag,string userid, string sopdeliveryschedulearray)
        {
            CommonFunctions commFun = new CommonFunctions();
            var SOPdeliveryscheduleList = JsonConvert.DeserializeObject<List<SOPdeliveryschedulemodel>>(sopdeliveryschedulearray);
            var userDetail = new SOPDetail();            
            DataTable dtSOPdeliveryschedule = commFun.ToDataTable(SOPdeliveryscheduleList);
            DataTable dtSet = userDetail.orderconfirmbyprdn(flag,userid,dtSOPdeliveryschedule);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Forwards submission of record swoid with issubmit unchanged, mirroring
        /// submitcustomerorder.
        /// </summary>
        [HttpGet]
        public ActionResult submitcustproj(int coid, int boid, int fyid, int userid, int swoid, string issubmit)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.submitcustproj(coid, boid, fyid, userid,swoid,issubmit);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// bomid is a long, unlike the int ids elsewhere, and is passed to Getbomdata as is.
        /// </summary>
        [HttpGet]
        public ActionResult getbomsubassbly(int coid, int boid, long bomid)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.Getbomdata(coid, boid, bomid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Returns the shared lookup data for the dispatch advice screens for coid, boid and fyid.
        /// </summary>
        [HttpGet]
        public ActionResult commonapida(int coid, int boid, int fyid)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.commonapida(coid, boid, fyid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Saves a dispatch advice from twelve JSON array strings: header, details, packing list,
        /// carriage, packing instruction, payment terms, LC, terms, delivery schedule, documents,
        /// transport and levies. Each becomes a DataTable and all of them go to InsertUpdateda in
        /// that order.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savedispatch(string entrytype, string userid, string headerArray, string detailarray,string packinglistarray, string expcarriagearray, string packinginstruction, string paymentterms, string lcarray,string termsandconditionarray,string deliveryschedulearray,string documentsrequiredarray,string transportarray, string leviesarray)
        {
            var userDetail = new SOPDetail();
            CommonFunctions commFun = new CommonFunctions();


            var DispatchheaderList = JsonConvert.DeserializeObject<List<Dispatchheader>>(headerArray);
            var DispatchdtlList = JsonConvert.DeserializeObject<List<Dispatchdtl>>(detailarray);
            var DispatchpackinglistList = JsonConvert.DeserializeObject<List<Dispatchpackinglistmodel>>(packinglistarray);
            var DispatchexpcarriageList = JsonConvert.DeserializeObject<List<Dispatchexpcarriage>>(expcarriagearray);
            var DispatchpackinginstructionList = JsonConvert.DeserializeObject<List<DispatchpackingInstruction>>(packinginstruction);
            var DispatchpaymenttermList = JsonConvert.DeserializeObject<List<Dispatchpaymenttermmodel>>(paymentterms);
            var DispatchlcList = JsonConvert.DeserializeObject<List<Dispatchlcmodel>>(lcarray);
            var DispatchtermsandconditionList = JsonConvert.DeserializeObject<List<Dispatchtermsandconditionmodel>>(termsandconditionarray);
            var DispatchdeliveryscheduleList = JsonConvert.DeserializeObject<List<Dispatchdeliveryschedule>>(deliveryschedulearray);
            var DispatchdocumentsrequiredList = JsonConvert.DeserializeObject<List<Dispatchdocumentsrequiredmodel>>(documentsrequiredarray);
            var DispatchTransportList = JsonConvert.DeserializeObject<List<Dispatchtransport>>(transportarray);
            var DispatchleviesList = JsonConvert.DeserializeObject<List<Dispatchlevies>>(leviesarray);
            
            DataTable dtDispatchheaderModel = commFun.ToDataTable(DispatchheaderList);
            DataTable dtDispatchdtlModel = commFun.ToDataTable(DispatchdtlList);
            DataTable dtDispatchpackinglistModel = commFun.ToDataTable(DispatchpackinglistList);
            DataTable dtDispatchexpcarriageModel = commFun.ToDataTable(DispatchexpcarriageList);
            DataTable dtDispatchpackinginstructionModel = commFun.ToDataTable(DispatchpackinginstructionList);
            DataTable dtDispatchpaymenttermModel = commFun.ToDataTable(DispatchpaymenttermList);
            DataTable dtDispatchlcModel = commFun.ToDataTable(DispatchlcList);
            DataTable dtDispatchtermsandconditionModel = commFun.ToDataTable(DispatchtermsandconditionList);
            DataTable dtDispatchdeliveryscheduleModel = commFun.ToDataTable(DispatchdeliveryscheduleList);
            DataTable dtDispatchdocumentsrequiredModel = commFun.ToDataTable(DispatchdocumentsrequiredList);
            DataTable dtDispatchTransportModel = commFun.ToDataTable(DispatchTransportList);
            DataTable dtDispatchleviesModel = commFun.ToDataTable(DispatchleviesList);
            // The positional order of the twelve tables must match InsertUpdateda's parameters,
            // since all of them share the DataTable type.
            DataTable dtSet = userDetail.InsertUpdateda(entrytype, userid, dtDispatchheaderModel, dtDispatchdtlModel, dtDispatchpackinglistModel, dtDispatchexpcarriageModel, dtDispatchpackinginstructionModel,
                                                                dtDispatchpaymenttermModel,dtDispatchlcModel,dtDispatchtermsandconditionModel,dtDispatchdeliveryscheduleModel,dtDispatchdocumentsrequiredModel,dtDispatchTransportModel,dtDispatchleviesModel);
        
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }


        /// <summary>
        /// A non-empty passtype routes to the pending or accepted list, which takes passtype before
        /// userid. Otherwise the plain dispatch list gets userid last. userid defaults to 0 when
        /// omitted.
        /// </summary>
        [HttpGet]
        public ActionResult getdispatchlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string type, int userid = 0,string passtype = "")
        {
            var userDetail = new SOPDetail();

            DataSet dtSet = new DataSet();
            if(passtype != "" && passtype != null)
            {
                dtSet = userDetail.getpendingaccepteddispatchlist(PageNumber, PageSize, sort, sortorder, coid, boid, search, type,passtype,userid);
            }
            else
            {
                dtSet = userDetail.getdispatchlist(PageNumber, PageSize, sort, sortorder, coid, boid, search, type,userid);
            }            
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");

        }
        // DA list in admin page
        [HttpGet]
        public ActionResult getpendingaccepteddispatchlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string type)
        {
            var userDetail = new SOPDetail();          
            // Calls the same business method as getdispatchlist's pending branch, with passtype ""
            // and userid 0, and so returns the unfiltered admin view.
            DataSet dtSet = userDetail.getpendingaccepteddispatchlist(PageNumber, PageSize, sort, sortorder, coid, boid, search, type, "",0);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");

        }

        [HttpGet]
        public ActionResult getaccepteddispatchlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string type)
        {
            var userDetail = new SOPDetail();
            // Returns the paged accepted dispatch list using the given sort, search and type.
            DataSet dtSet = userDetail.getaccepteddispatchlist(PageNumber, PageSize, sort, sortorder, coid, boid, search, type);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");

        }
    
        /// <summary>
        /// No verb attribute. Returns the customers that match search, for the sale work order
        /// screen.
        /// </summary>
        public ActionResult getcustomerlistforswo(int coid, int boid, int fyid,string search)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.getcustomerlistforswo(coid, boid, fyid,search);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpGet]
        public ActionResult getdispatchdata(string coid, string boid, string fyid, string daid)
        {
            // All ids arrive as strings and go to getdispatchdata unconverted.
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.getdispatchdata(coid, boid, fyid, daid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");

        }

        [HttpPost]
        public ActionResult confirmdispatchadvice(string coid, string boid, string fyid, string daids)
        {
            // daids is a JSON array of confirmdamodel rows. They go to the business layer as one
            // DataTable, so several advices are confirmed in one call.
            var DAidList = JsonConvert.DeserializeObject<List<confirmdamodel>>(daids);
            var userDetail = new SOPDetail();
            CommonFunctions commFun = new CommonFunctions();
            DataTable dtDispatchadvicemodel = commFun.ToDataTable(DAidList);


            string response = userDetail.confirmdispatchadvice(coid, boid,fyid, dtDispatchadvicemodel);

            string jsonString = string.Empty;
            // The business method returns a plain string, so the reply is a JSON string literal.
            // For example, text abc becomes "abc" with quotes.
            jsonString = JsonConvert.SerializeObject(response);
            return this.Content(jsonString, "application/json");

        }
        // DA check
        [HttpPost]
        public ActionResult checkdispatchorder(string coid, string boid, string fyid,string userid,string passtype, string daids,string actiontaken)
        {
            // Same array-to-table pattern as confirmdispatchadvice, using checkapproveamodel rows.
            // passtype and actiontaken decide the check outcome inside checkdispatchorder.
            var DAidList = JsonConvert.DeserializeObject<List<checkapproveamodel>>(daids);
            var userDetail = new SOPDetail();
            CommonFunctions commFun = new CommonFunctions();
            DataTable dtapproveacceptmodel = commFun.ToDataTable(DAidList);


            DataTable dtSet = userDetail.checkdispatchorder(coid, boid, fyid, userid, passtype, dtapproveacceptmodel, actiontaken);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");

        }

        // DA accept
        [HttpPost]
        public ActionResult acceptdispatchorder(string coid, string boid, string fyid,string userid, string daids, string actiontaken)
        {
            // Accepts the listed dispatch advices. The acceptdamodel rows and actiontaken go to
            // acceptdispatchorder, and the resulting DataTable is returned.
            var DAidList = JsonConvert.DeserializeObject<List<acceptdamodel>>(daids);
            var userDetail = new SOPDetail();
            CommonFunctions commFun = new CommonFunctions();
            DataTable dtacceptmodel = commFun.ToDataTable(DAidList);


            DataTable dtSet = userDetail.acceptdispatchorder(coid, boid, fyid,userid, dtacceptmodel, actiontaken);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");

        }


        [HttpGet]
        public ActionResult getdispatchadvicelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string type)
        {
            var userDetail = new SOPDetail();

            // Returns the paged dispatch advice list with sort, search and type passed through.
            DataSet dtSet = userDetail.getdispatchadvicelist(PageNumber, PageSize, sort, sortorder, coid, boid, search, type);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");

        }
        [HttpPost]
        public ActionResult confirmdispatchadvicetoinvoice(string coid, string boid, string fyid, string daids)
        {
            // Calls the same confirmdispatchadvice business method as the confirmdispatchadvice
            // action, so both endpoints give the same result for the same input.
            var DAidList = JsonConvert.DeserializeObject<List<confirmdamodel>>(daids);
            var userDetail = new SOPDetail();
            CommonFunctions commFun = new CommonFunctions();
            DataTable dtDispatchadvicemodel = commFun.ToDataTable(DAidList);


            string response = userDetail.confirmdispatchadvice(coid, boid,fyid, dtDispatchadvicemodel);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(response);
            return this.Content(jsonString, "application/json");

        }
        [HttpPost]
        public ActionResult Convertdatoproforma(string coid,string boid,string userid,string daid,string fyid)
        {
            var userDetail = new SOPDetail();
            CommonFunctions commFun = new CommonFunctions();
          

            // Only coid, boid, fyid and daid are used, and fyid comes before daid here, unlike the
            // action's parameter order. userid is not forwarded.
            DataTable dtSet = userDetail.Convertdatoproforma(coid, boid , fyid,daid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpGet]
        public ActionResult dispatchprintout(int coid, int boid, int fyid, int userid, long id)
        {
            var userDetail = new SOPDetail();
            // id is a long, and the printout data is built for that record by dispatchprint.
            DataSet dtSet = userDetail.dispatchprint(coid, boid, fyid, userid, id);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpGet]
        public ActionResult commonapicustledger(int coid, int boid, int fyid, int userid)
        {
            var userDetail = new SOPDetail();
            // Returns the lookup data for the customer ledger screen for coid, boid, fyid and
            // userid.
            DataSet dtSet = userDetail.commonapicustledger(coid, boid, fyid, userid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpPost]
        public ActionResult SaveCustLedger(string entrytype, int coid, int boid, int userid, int fyid,
            string ledgerdata)
        {
            var userDetail = new SOPDetail();
            CommonFunctions commFun = new CommonFunctions();

            // ledgerdata is a JSON array of custledger rows. Together with entrytype and the ids,
            // it goes to InsertUpdateCustLedger as a DataTable.
            var custledgerList = JsonConvert.DeserializeObject<List<custledger>>(ledgerdata);
            DataTable dtcustledger = commFun.ToDataTable(custledgerList);
            DataTable dtSet = userDetail.InsertUpdateCustLedger(entrytype, coid,boid, userid, fyid, dtcustledger);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpGet]
        public ActionResult getcustledgerlist(int PageNumber, int PageSize, string sort, string sortorder, int coid,
            int boid, int fyid, string userid, int menuid,string custtype,
            string passtype = "",string type=null, string search = null, string fromdate = null, string todate = null, int requestedid = 0)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = new DataSet();
            // A non-empty passtype selects the confirmation or pending list, which also uses
            // userid, menuid and requestedid. The plain list ignores those. type, search and the
            // dates default to null here rather than "".
            if (passtype != null && passtype != "")
            {
                dtSet = userDetail.getcustledgerconfirmedpendinglist(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, userid, menuid, custtype, passtype,type, search, fromdate, todate, requestedid);
            }

            else
            {
                dtSet = userDetail.getcustledgerlist(PageNumber, PageSize, sort, sortorder, coid, boid, fyid,
                custtype,type,search, fromdate, todate);
            }
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");

        }
        [HttpGet]
        public ActionResult confirmcustledgerforsale(int coid, int boid, int userid, string menuid, string passtype, string checkbyacct)
        {
            var userDetail = new SOPDetail();
            // Forwards to getconfirmcustledgerforsale, with menuid, passtype and checkbyacct as
            // strings.
            DataSet dtSet = userDetail.getconfirmcustledgerforsale(coid, boid, userid, menuid, passtype, checkbyacct);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        //Cust Ledger page 

        [HttpGet]
        public ActionResult getcustledgerdata(string coid, string boid, string fyid, string id)
        {
            // All ids are strings. id selects the ledger record whose data is returned.
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.getcustledgerdata(coid, boid, fyid, id);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        #region Sales Work Order

        /// <summary>
        /// Two lists behind one URL. A non-empty passtype gives the confirmation or pending list,
        /// using userid, menuid, ordertype and requestedid. Otherwise the plain list uses fyid,
        /// ordertype, type, filtertype, deptid, useridfilter and urgent.
        /// </summary>
        [HttpGet]
        public ActionResult getsaleworkorderlist(int PageNumber,int PageSize,string sort,string sortorder,int coid,int boid, int userid, int menuid,string search, int fyid, string passtype = "", string ordertype = "", int requestedid = 0, string type = "",
            string filtertype = "",int deptid=0, int useridfilter = 0,string urgent="")
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = new DataSet();
            if(passtype != "" && passtype != null)
            {
                dtSet = userDetail.getsaleworkorderconfirmedpendinglist(PageNumber, PageSize, sort, sortorder, coid, boid, userid, menuid,search, passtype,ordertype,requestedid);
            }
            else
            {
                dtSet = userDetail.getsaleworkorderlist(PageNumber, PageSize, sort, sortorder, coid, boid, search,fyid,ordertype,type,filtertype,deptid,useridfilter,urgent);
            }
            
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpGet]
        public ActionResult getsaleworkorderdata(int coid,int boid,int swoid)
        {
            var userDetail = new SOPDetail();
            // Returns the stored data of sale work order swoid.
            DataSet dtSet = userDetail.getsaleworkorderdata(coid, boid, swoid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }
        
        /// <summary>
        /// Builds a nested JSON tree from a PPC stage DataSet. Each tab holds its stages, each
        /// stage holds its parameters, and each parameter carries dropdown options and radio names.
        /// The client gets the tree rather than flat tables.
        /// </summary>
        public ActionResult getwoitemwiseppcstages_data(int coid, int boid)//old for SWO
        {
            try
            {
                ppc Ppc = new ppc();

                // The DataSet must hold four tables: 0 for tabs (id, name, class, iscalendarreqd),
                // 1 for stages with a ppc_stages_statusid column, 2 for parameters with a
                // stages_id column, and 3 for radio names with a stageparamid column.
                DataSet ds_indent1 = Ppc.getwowiseppccstages(coid, boid);
                string jsonString = string.Empty;
                List<ParentCategory> ParentCategories = new List<ParentCategory>();
                // Select() with no filter returns every row of the tab table, in table order.
                DataRow[] ppcStages = ds_indent1.Tables[0].Select();
                foreach (DataRow ppcRow in ppcStages)
                {
                    // The filter is built by concatenation. For example, tab id 3 gives
                    // "ppc_stages_statusid= 3", which DataTable.Select evaluates as an expression.
                    string condition = "ppc_stages_statusid= " + ppcRow.ItemArray[0]?.ToString();
                    DataRow[] selectedRows = ds_indent1.Tables[1].Select(condition);
                    List<ChildCategory> SecondCategories = new List<ChildCategory>();
                    // A tab with no matching stages is still emitted, with an empty children list.
                    if (selectedRows.Length > 0)
                    {
                        SecondCategories = AddNodes(selectedRows, ds_indent1.Tables[2], ds_indent1.Tables[3]);
                    }

                    // Columns 0 to 3 are read without length checks, so the tab table must have at
                    // least four columns.
                    ParentCategories.Add(new ParentCategory
                    {
                        tabid = ppcRow.ItemArray[0].ToString(),
                        tabname = ppcRow.ItemArray[1].ToString(),
                        tabclass = ppcRow.ItemArray[2].ToString(),
                        iscalendarreqd = ppcRow.ItemArray[3].ToString(),
                        children = SecondCategories
                    });
                }

                jsonString = JsonConvert.SerializeObject(ParentCategories);
                return this.Content(jsonString, "application/json");

            }

            catch (Exception)
            {
                // throw; rethrows with the original stack trace, so the error reaches the
                // framework unchanged.
                throw;
            }
            finally
            {

            }

        }
        /// <summary>
        /// Builds the same tab, stage and parameter tree as getwoitemwiseppcstages_data, but from
        /// data filtered by woid and itemid. Both default to 0 when omitted.
        /// </summary>
        public ActionResult getwoitemwiseppcstages_data_new(int coid, int boid, int woid = 0, int itemid = 0)
        {
            try
            {
                ppc Ppc = new ppc();

                // Expects the same four-table layout described for getwoitemwiseppcstages_data,
                // since it reuses the same AddNodes.
                DataSet ds_indent1 = Ppc.getwoitemwiseppcstages_data_new(coid, boid, woid,itemid);
                string jsonString = string.Empty;
                List<ParentCategory> ParentCategories = new List<ParentCategory>();
                DataRow[] ppcStages = ds_indent1.Tables[0].Select();
                foreach (DataRow ppcRow in ppcStages)
                {
                    // For example, tab id 5 selects the stage rows whose ppc_stages_statusid
                    // equals 5.
                    string condition = "ppc_stages_statusid= " + ppcRow.ItemArray[0]?.ToString();
                    DataRow[] selectedRows = ds_indent1.Tables[1].Select(condition);
                    List<ChildCategory> SecondCategories = new List<ChildCategory>();
                    if (selectedRows.Length > 0)
                    {
                        SecondCategories = AddNodes(selectedRows, ds_indent1.Tables[2], ds_indent1.Tables[3]);
                    }

                    // The tree is built the same way as in the older action, so the client can
                    // read both with one model.
                    ParentCategories.Add(new ParentCategory
                    {
                        tabid = ppcRow.ItemArray[0].ToString(),
                        tabname = ppcRow.ItemArray[1].ToString(),
                        tabclass = ppcRow.ItemArray[2].ToString(),
                        iscalendarreqd = ppcRow.ItemArray[3].ToString(),                        
                        children = SecondCategories
                    });
                }

                jsonString = JsonConvert.SerializeObject(ParentCategories);               
                return this.Content(jsonString, "application/json");

            }

            catch (Exception)
            {
                throw;
            }
            finally
            {

            }

        }
        /// <summary>
        /// Turns the stage rows of one tab into ChildCategory nodes. For each stage it finds the
        /// parameter rows in theDt by stages_id. It attaches radio names from theradiobtnDt and
        /// dropdown options fetched per parameter through Ppc.getdropdownlistdata, so each
        /// parameter with a dropdown type adds one more business-layer call.
        /// </summary>
        private List<ChildCategory> AddNodes(DataRow[] theSelectedRows, DataTable theDt, DataTable theradiobtnDt)
        {
            try
            {
                ppc Ppc = new ppc();
                List<ChildCategory> ThirdCategories = new List<ChildCategory>();
                List<SubChildCategory> FourthCategories = new List<SubChildCategory>();
                List<dropdownmstmodel> DDLCategories = new List<dropdownmstmodel>();
                List<radiobuttonamesmodel> radiobtnCategories = new List<radiobuttonamesmodel>();
                // minDt is the fallback for stages with no usable close or start date.
                // "01/01/1900" reads the same in month-first and day-first cultures.
                DateTime minDt = Convert.ToDateTime("01/01/1900");
                foreach (DataRow itemRow in theSelectedRows)
                {
                    // For example, stage id 12 gives the filter "stages_id = 12" against the
                    // parameter table.
                    string childCondition = "stages_id = " + itemRow.ItemArray[0]?.ToString();
                    DataRow[] childItemRow = theDt.Select(childCondition);
                    // A fresh list for each stage keeps one stage's parameters from appearing
                    // under the next.
                    FourthCategories = new List<SubChildCategory>();
                    if (childItemRow.Length > 0)
                    {
                        foreach (DataRow stgRow in childItemRow)
                        {                           
                                // Column 4 holds the input field type. The length checks let
                                // narrower parameter tables pass without an index error.
                                if (stgRow.ItemArray.Length > 4)
                                {
                                    // DataRow keeps database NULL as DBNull.Value, not null, so
                                    // this test passes for empty cells. DBNull.ToString() gives
                                    // "", which the next check treats as no type.
                                    if (stgRow.ItemArray[4] != null)
                                    {
                                        string inputfieldtype = stgRow.ItemArray[4].ToString();
                                        // Reset for each parameter row, so radio names of one
                                        // parameter do not carry into the next.
                                        radiobtnCategories = new List<radiobuttonamesmodel>();
                                        if (inputfieldtype != "" && inputfieldtype == "4") //Radio Button
                                        {
                                            // The options belong to the parameter id in column 0.
                                            // For example, parameter 57 selects "stageparamid =
                                            // 57".
                                            string condition = "stageparamid = " + stgRow.ItemArray[0]?.ToString();
                                            DataRow[] radiobtnItemRow = theradiobtnDt.Select(condition);                                       
                                            foreach (DataRow crow in radiobtnItemRow)
                                            {                                           
                                                // Each option takes id, name and value from columns
                                                // 0 to 2, and "" stands in for any column the table
                                                // lacks.
                                                radiobtnCategories.Add(new radiobuttonamesmodel
                                                {
                                                    radioid = crow.ItemArray.Length > 0 ? crow.ItemArray[0].ToString() : "",
                                                    radioname = crow.ItemArray.Length > 1 ? crow.ItemArray[1].ToString() : "",
                                                    radiovalue = crow.ItemArray.Length > 2 ? crow.ItemArray[2].ToString(): ""
                                                });
                                            }                                            
                                        }
                                    }
                                }
                                if (stgRow.ItemArray.Length > 6)
                                {
                                    if (stgRow.ItemArray[6] != null)
                                    {
                                        // Column 6 holds a dropdown type id. A non-empty id
                                        // triggers a query, and each row of its first table
                                        // becomes an id and name pair.
                                        string dropdowntypeid = stgRow.ItemArray[6].ToString();
                                        if (dropdowntypeid != "")
                                        {
                                            DataSet DDLds_indent = Ppc.getdropdownlistdata(stgRow.ItemArray[6].ToString());
                                            DataRow[] DDLItemRows = DDLds_indent.Tables[0].Select();
                                            DDLCategories = new List<dropdownmstmodel>();

                                            foreach (DataRow itempgRow in DDLItemRows)
                                            {
                                                DDLCategories.Add(new dropdownmstmodel
                                                {
                                                    id = itempgRow.ItemArray.Length > 0 ? itempgRow.ItemArray[0].ToString() : "",
                                                    name = itempgRow.ItemArray.Length > 1 ? itempgRow.ItemArray[1].ToString() : "",
                                                });
                                            }
                                        }
                                        else
                                        {
                                            // An empty dropdown type id yields an empty option
                                            // list for this parameter.
                                            DDLCategories = new List<dropdownmstmodel>();
                                        }
                                    }
                                }

                                // Column 6 is not copied as a field because it was used above to
                                // fetch dropdownmst. Missing columns give "" for texts, "0" for
                                // columnlength, columnwidth and paramuniqid, and false for
                                // isreadonly.
                                FourthCategories.Add(new SubChildCategory
                                {
                                    paramid = stgRow.ItemArray[0] != null ? stgRow.ItemArray[0].ToString() : "", 
                                    paramname = stgRow.ItemArray.Length > 1 ? stgRow.ItemArray[1].ToString() : "",
                                    stageid = stgRow.ItemArray.Length > 2 ? stgRow.ItemArray[2].ToString() : "",
                                    tabid = stgRow.ItemArray.Length > 3 ? stgRow.ItemArray[3].ToString() : "",
                                    typeid = stgRow.ItemArray.Length > 4 ? stgRow.ItemArray[4].ToString() : "",
                                    typename = stgRow.ItemArray.Length > 5 ? stgRow.ItemArray[5].ToString() : "",
                                    value1 = stgRow.ItemArray.Length > 7 ? stgRow.ItemArray[7].ToString() : "",
                                    value2 = stgRow.ItemArray.Length > 8 ? stgRow.ItemArray[8].ToString() : "",
                                    columnlength = stgRow.ItemArray.Length > 9 ? stgRow.ItemArray[9].ToString() : "0",
                                    columnwidth = stgRow.ItemArray.Length > 10 ? stgRow.ItemArray[10].ToString() : "0",
                                    isreadonly = stgRow.ItemArray.Length > 11 ? Convert.ToBoolean(stgRow.ItemArray[11]):false,
                                    paramuniqid = stgRow.ItemArray.Length > 12 ? stgRow.ItemArray[12].ToString() : "0",
                                    dropdownmst = DDLCategories,
                                    radiobtnnames = radiobtnCategories
                                });
                           
                        }
                    }

                    // closedondate and StartDate are parsed with Convert.ToDateTime in the current
                    // culture only when their text is longer than 8 characters. Shorter or empty
                    // text, including DBNull's "", gives minDt.
                    ThirdCategories.Add(new ChildCategory
                    {
                        stageid = itemRow.ItemArray.Length > 0 ? itemRow.ItemArray[0].ToString() : "",
                        stagename = itemRow.ItemArray.Length > 1 ? itemRow.ItemArray[1].ToString() : "",
                        tabid = itemRow.ItemArray.Length > 2 ? itemRow.ItemArray[2].ToString() : "",
                        isstagechecked = itemRow.ItemArray.Length > 3 ? Convert.ToBoolean(itemRow.ItemArray[3]) : false,
                        complete = itemRow.ItemArray.Length > 4 ? Convert.ToInt16(itemRow.ItemArray[7]) : 0,  
                        closedondate = itemRow.ItemArray.Length > 5 && itemRow.ItemArray[5].ToString().Length > 8 ? Convert.ToDateTime(itemRow.ItemArray[5].ToString()) : minDt,
                        closedattime = itemRow.ItemArray.Length > 6 ? itemRow.ItemArray[6].ToString() : "",
                        StartDate = itemRow.ItemArray.Length > 5 && itemRow.ItemArray[8].ToString().Length > 8 ? Convert.ToDateTime(itemRow.ItemArray[8].ToString()) : minDt,
                        StartTime = itemRow.ItemArray.Length > 1 ? itemRow.ItemArray[9].ToString() : "",
                        isparent = itemRow.ItemArray.Length > 1 ? itemRow.ItemArray[10].ToString() : "",
                        subchildren = FourthCategories
                    }); 
                    
                   
                }
                // The list keeps the order of theSelectedRows, which is the order Select returned
                // from table 1.
                return ThirdCategories;
            }
            catch(Exception)
            {
                // Rethrows unchanged, so a conversion or lookup error surfaces in the calling
                // action.
                throw;

            }
        }

        [HttpGet]
        public ActionResult commonapiworkorder(int coid, int boid, int fyid, int userid)
        {
            var userDetail = new SOPDetail();
            // Forwards to workordercommainapi for the work order screen's shared lookup data.
            DataSet dtSet = userDetail.workordercommainapi(coid, boid, fyid, userid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpGet]
        public ActionResult printsaleworkdata(int coid, int boid, int swoid, int revisedid=0)
        {
            var userDetail = new SOPDetail();
            // revisedid defaults to 0 when omitted and is passed to printsaleworkdata as given.
            DataSet dtSet = userDetail.printsaleworkdata(coid, boid, swoid,revisedid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");

        }

        /// <summary>
        /// orderarray is forwarded as the raw JSON string, while orderRemarksarray is turned into a
        /// DataTable of SOPworkorderheaderRemarksmodel rows first.
        /// </summary>
        public ActionResult approvewoorder(int coid, int boid, int fyid, int userid, string type, string orderarray, string orderRemarksarray="")
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = new DataSet();
            var SOPworkorderheaderRemarksList = JsonConvert.DeserializeObject<List<SOPworkorderheaderRemarksmodel>>(orderRemarksarray);
            CommonFunctions commFun = new CommonFunctions();
            DataTable dtSOPworkorderheaderRemarks = commFun.ToDataTable(SOPworkorderheaderRemarksList);
            dtSet = userDetail.approvewoorder(coid, boid, fyid, userid, type, orderarray, dtSOPworkorderheaderRemarks);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        public ActionResult getsaleworkorderreviseddata(int coid, int boid, int swoid, int revisedid = 0)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = new DataSet();
            // Uses printsaleworkdatarevised, so the revision view draws on the print data source
            // for revisedid.
            dtSet = userDetail.printsaleworkdatarevised(coid, boid, swoid, revisedid);


            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

            #endregion

            [HttpGet]
            public ActionResult getworkorderitems(int coid, int boid, string oaid, int daid = 0)
            {
                var userDetail = new SOPDetail();
                // oaid is a string here and daid defaults to 0. Both go to getworkorderitems.
                DataSet dtSet = userDetail.getworkorderitems(coid, boid, oaid,daid);
    
                string jsonString = string.Empty;
                jsonString = JsonConvert.SerializeObject(dtSet);
                return this.Content(jsonString, "application/json");
            }

            [HttpPost]
            public ActionResult savesalesworkorder(string entrytype, int userid, string headerarray, string detailarray,int coid,int boid,string bsegarray)
            {
                CommonFunctions commFun = new CommonFunctions();
                // Three JSON arrays become header, detail and feed formulation tables. bsegarray
                // carries the feed formulation rows chosen in the segment tree from
                // getbsegmentlist_swo.
                var SOPworkorderheaderList = JsonConvert.DeserializeObject<List<SOPworkorderheadermodel>>(headerarray);
                var SOPworkorderdetailList = JsonConvert.DeserializeObject<List<SOPworkorderdetailmodel>>(detailarray);
                var SOPfeedformulationList = JsonConvert.DeserializeObject<List<feedformulation_wo>>(bsegarray);
                var userDetail = new SOPDetail();

                DataTable dtSOPworkorderheaderModel = commFun.ToDataTable(SOPworkorderheaderList);
                DataTable dtSOPworkorderdetailModel = commFun.ToDataTable(SOPworkorderdetailList);
                DataTable dtSOPfeedformulationModel = commFun.ToDataTable(SOPfeedformulationList);

                // entrytype, userid, coid and boid come before the three tables here, an order
                // that differs from the action's own parameter list.
                DataTable dtSet = userDetail.saveworkorder(entrytype, userid,coid,boid,dtSOPworkorderheaderModel, dtSOPworkorderdetailModel, dtSOPfeedformulationModel);

                string jsonString = string.Empty;
                jsonString = JsonConvert.SerializeObject(dtSet);
                return this.Content(jsonString, "application/json");
            }

        [HttpPost]
        public ActionResult savesalesworkorderdetail(int userid, string detailarray, string paramarray, int coid, int boid)
        {
            CommonFunctions commFun = new CommonFunctions();
            // paramarray holds jcnparameter rows, which are saved alongside the work order detail
            // rows in one call.
            var SOPworkorderdetailList = JsonConvert.DeserializeObject<List<SOPworkorderdetailmodel>>(detailarray);
            var jcnparameterList = JsonConvert.DeserializeObject<List<jcnparameter>>(paramarray);            
            var userDetail = new SOPDetail();
            DataTable dtSOPworkorderdetailModel = commFun.ToDataTable(SOPworkorderdetailList);
            DataTable dtjcnparameter= commFun.ToDataTable(jcnparameterList);
            DataTable dtSet = userDetail.savesalesworkorderdetail(userid, coid, boid, dtSOPworkorderdetailModel,dtjcnparameter);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }
        [HttpGet]
        public ActionResult CheckDuplicateblankExists(string coid, string boid, string userid, string blankno,int woid=0)
        {           
            CommonFunctions commFun = new CommonFunctions();
            var userDetail = new SOPDetail();

            // woid defaults to 0 when omitted. The returned DataSet tells the client whether
            // blankno already exists, as decided by CheckDuplicateblankExists.
            DataSet dtSet = userDetail.CheckDuplicateblankExists(coid,boid,userid,blankno,woid);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");

        }

        #region Customized Work Order
        [HttpGet]
        public ActionResult getcustomizedworkorderlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int fyid, int userid, int menuid, string search = "", string passtype = "", string type = "", string ordertype = "", string filtertype= "")
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = new DataSet();
            // A non-empty passtype gives the confirmation or pending list, which uses userid,
            // menuid and type. Otherwise the plain list uses fyid, ordertype and filtertype.
            if (passtype != "" && passtype != null)
            {
                dtSet = userDetail.getcustomizedworkorderconfirmedpendinglist(PageNumber, PageSize, sort, sortorder, coid, boid, userid, menuid, search, passtype, type);
            }
            else
            {
                dtSet = userDetail.getcustomizedworkorderlist(PageNumber, PageSize, sort, sortorder, coid, boid, search, fyid, ordertype, filtertype);
            }

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpGet]
        public ActionResult getcustomizedworkorderdata(int coid, int boid, int cwoid)
        {
            var userDetail = new SOPDetail();
            // Returns the stored data of customized work order cwoid.
            DataSet dtSet = userDetail.getcustomizedworkorderdata(coid, boid, cwoid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpPost]
        public ActionResult savecustomizedworkorder(string entrytype, int userid, string headerarray, string detailarray, int coid, int boid)
        {
            CommonFunctions commFun = new CommonFunctions();
            // Header and detail arrays become DataTables and go to savecustomizedworkorder after
            // entrytype, userid, coid and boid.
            var SOPworkorderheaderList = JsonConvert.DeserializeObject<List<SOPcustomizedworkorderheadermodel>>(headerarray);
            var SOPworkorderdetailList = JsonConvert.DeserializeObject<List<SOPcustomizedworkorderdetailmodel>>(detailarray);
            var userDetail = new SOPDetail();

            DataTable dtSOPworkorderheaderModel = commFun.ToDataTable(SOPworkorderheaderList);
            DataTable dtSOPworkorderdetailModel = commFun.ToDataTable(SOPworkorderdetailList);
            DataTable dtSet = userDetail.savecustomizedworkorder(entrytype, userid,coid,boid, dtSOPworkorderheaderModel, dtSOPworkorderdetailModel);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpGet]
        public ActionResult printcustomizedworkdata(int coid, int boid, int cwoid, int revisedid = 0)
        {
            var userDetail = new SOPDetail();
            // revisedid defaults to 0 and selects which revision is printed.
            DataSet dtSet = userDetail.printcustomizedworkdata(coid, boid, cwoid, revisedid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");

        }

        public ActionResult getcustomizedorderreviseddata(int coid, int boid, int cwoid, int revisedid = 0)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = new DataSet();
            // No verb attribute. The revision data comes from printcustomizeddatarevised.
            dtSet = userDetail.printcustomizeddatarevised(coid, boid, cwoid, revisedid);


            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpPost]
        public ActionResult confirmcustomizedworkorder(string coid, string boid, string fyid, string userid, string menuid, string passtype, string actiontaken, string orderarray)
        {
            var userDetail = new SOPDetail();
            CommonFunctions commFun = new CommonFunctions();
            // orderarray holds acceptcustomizedprojectmodel rows. They are confirmed together with
            // passtype and actiontaken, and every id travels as a string.
            var confirmworkorderlist = JsonConvert.DeserializeObject<List<acceptcustomizedprojectmodel>>(orderarray);
            DataTable dtsubassmodel = commFun.ToDataTable(confirmworkorderlist);

            DataSet dtSet = userDetail.confirmcustomizedworkorder(coid, boid, fyid, userid, menuid, passtype, actiontaken, dtsubassmodel);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");

        }
        #endregion

        #region Spare Feedback

        [HttpGet]
        public ActionResult getsparefeedbacklist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int userid, string search = "", string type = "", string fromdate = "", string todate = "")
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = new DataSet();
            // A single paged list. The optional search, type and date strings default to "" and
            // are passed through unparsed.
            dtSet = userDetail.getsparefeedbacklist(PageNumber, PageSize, sort, sortorder, coid, boid, userid, search, type, fromdate, todate);
  
           string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpPost]
        public ActionResult savesparefeedbackdata(int userid, string detailarray, int coid, int boid)
        {
            CommonFunctions commFun = new CommonFunctions();
            // detailarray holds sparefeedbackmodel rows, saved in one call for userid, coid and
            // boid.
            var SOPSparefeedbackList = JsonConvert.DeserializeObject<List<sparefeedbackmodel>>(detailarray);            
            var userDetail = new SOPDetail();
            DataTable dtSOPSpareFeedback = commFun.ToDataTable(SOPSparefeedbackList);
            DataTable dtSet = userDetail.savesparefeedbackdata(userid, coid, boid, dtSOPSpareFeedback);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        #endregion


        #region MSSOP
        [HttpGet]
        public ActionResult commonapiirddata(int coid, int boid, int fyid, int userid)
        {
            var userDetail = new SOPDetail();
            // Returns the shared lookup data for the IRD screens for coid, boid, fyid and userid.
            DataSet dtSet = userDetail.commonapiirddata(coid, boid, fyid, userid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpGet]
        public ActionResult getirdlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int fyid, int userid, string search="", string fromdate = "", string todate = "", int deptid = 0, int statusid = 0,string type="",string routetype= "")
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = new DataSet();
            // Unlike the other list actions, the branch key here is routetype. A non-empty value
            // gives the checked or pending list, and null or "" gives the plain IRD list. Both
            // receive the same filters.
            if (routetype != "" && routetype != null)
            {
                dtSet = userDetail.getcheckedpendingirdlist(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, userid, search, fromdate, todate, deptid , statusid, type, routetype);
            }
            else
            {
                dtSet = userDetail.getirdlist(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, userid, search, fromdate, todate, deptid, statusid,type);
            }
            
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpGet]
        public ActionResult getirddata(int coid, int boid, int irdid)
        {
            var userDetail = new SOPDetail();
            // Returns the stored data of IRD record irdid.
            DataSet dtSet = userDetail.getirddata(coid, boid, irdid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpPost]
        public ActionResult saveirddata(string statementtype, int userid, string hdrarray, string detailarray)
        {
            CommonFunctions commFun = new CommonFunctions();
            // Only statementtype, userid and the two tables are forwarded; the action takes no
            // coid or boid parameter.
            var ID_hdrList = JsonConvert.DeserializeObject<List<hdrIRD>>(hdrarray);
            var ID_detailList = JsonConvert.DeserializeObject<List<detailIRD>>(detailarray);          
            var userDetail = new SOPDetail();
            
            DataTable dt_hdrIRD = commFun.ToDataTable(ID_hdrList);
            DataTable dt_detailIRD = commFun.ToDataTable(ID_detailList);
            DataTable dtSet = userDetail.saveirddata(statementtype, userid, dt_hdrIRD, dt_detailIRD);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// No verb attribute. Returns the customers matching search, for the IRD screen.
        /// </summary>
        public ActionResult getcustomerlistforird(int coid, int boid, int fyid, string search)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.getcustomerlistforird(coid, boid, fyid, search);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpGet]
        public ActionResult getcustomerordersforird(int coid, int boid, int customerid, int ordertype)
        {
            var userDetail = new SOPDetail();
            // ordertype is an int here and is passed to getcustomerordersforird along with
            // customerid.
            DataSet dtSet = userDetail.getcustomerordersforird(coid, boid, customerid, ordertype);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        /// <summary>
        /// Reshapes the item rows of an order into PlanDataItemModel objects, each carrying the
        /// item types that share its itemid, and returns them as a JSON array instead of the raw
        /// DataSet. With no rows in table 0 the reply is [].
        /// </summary>
        public ActionResult getcustomerorderitemsforird(int coid, int boid, string oaid = null, long itemid = 0)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = userDetail.getcustomerorderitemsforird(coid, boid, oaid, itemid);

            List<PlanDataItemModel> PlanDataItem = new List<PlanDataItemModel>();
            // Table 0 has one row per order item, with itemid in column 3. Table 1 lists item
            // types with itemid, typeid and typename in columns 0 to 2.
            foreach (DataRow row in dtSet.Tables[0].Rows)
            {
                // For example, item 40 gives "itemid= 40", which collects every type row for that
                // item.
                string condition = "itemid= " + row.ItemArray[3].ToString();
                DataRow[] selectedRows = dtSet.Tables[1].Select(condition);
                List<itemtypemodel> itemtypemodel = new List<itemtypemodel>();
                foreach (DataRow itemRow in selectedRows)
                {                    
                    itemtypemodel.Add(new itemtypemodel()
                    {
                        itemid = itemRow.ItemArray[0].ToString(),
                        typeid = itemRow.ItemArray[1].ToString(),
                        typename = itemRow.ItemArray[2].ToString(),
                    });
                }
                // Columns are read by fixed index with no length checks, so table 0 needs at least
                // 21 columns. pendingqty comes from column 16, onsalewo and pendingforwo from 19
                // and 20, and columns 17 and 18 are not copied.
                PlanDataItem.Add(new PlanDataItemModel()
                {
                    oaid = row.ItemArray[0].ToString(),
                    oano = row.ItemArray[1].ToString(),
                    planid = row.ItemArray[2].ToString(),
                    itemid = row.ItemArray[3].ToString(),
                    itemcode = row.ItemArray[4].ToString(),
                    oldcode = row.ItemArray[5].ToString(),
                    itemname = row.ItemArray[6].ToString(),
                    uom = row.ItemArray[7].ToString(),
                    domqty = row.ItemArray[8].ToString(),
                    expqty = row.ItemArray[9].ToString(),
                    stock = row.ItemArray[10].ToString(),
                    costprice = row.ItemArray[11].ToString(),
                    pendingqty = row.ItemArray[16].ToString(),
                    onwo = row.ItemArray[12].ToString(),
                    wip = row.ItemArray[13].ToString(),
                    finalqty = row.ItemArray[14].ToString(),
                    itemtypeid = row.ItemArray[15].ToString(),
                    onsalewo = row.ItemArray[19].ToString(),
                    pendingforwo = row.ItemArray[20].ToString(),
                    itemtype = itemtypemodel
                }) ;
            }      
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(PlanDataItem);
            return this.Content(jsonString, "application/json");

        }

        [HttpGet]
        public ActionResult printirddata(int coid, int boid, int irdid, int userid)
        {
            var userDetail = new SOPDetail();
            // Returns the print data of IRD record irdid for userid.
            DataSet dtSet = userDetail.printirddata(coid, boid, irdid, userid);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        public ActionResult getprintirdreviseddata(int coid, int boid, int irdid, int revisedid=0)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = new DataSet();
            // revisedid defaults to 0 and picks the revision whose print data is returned.
            dtSet = userDetail.getprintirdreviseddata(coid, boid, irdid,revisedid);


            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        [HttpPost]
        public ActionResult confirmirddata(int coid, int boid, int irdid, string type)
        {
            var userDetail = new SOPDetail();
            // Confirms one IRD record by irdid, with type passed on as given. The DataTable result
            // serializes as an array of row objects.
            DataTable dtSet = userDetail.confirmirddata(coid, boid, irdid,type);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");
        }

        public ActionResult confirmirditems(int coid, int boid, int fyid, int userid, string type, string passtype, string irdarray)
        {
            var userDetail = new SOPDetail();
            DataSet dtSet = new DataSet();

            CommonFunctions commFun = new CommonFunctions();
            // No verb attribute. irdarray holds confirmirdmodel rows, confirmed in one call with
            // type and passtype.
            var confirmirdlist = JsonConvert.DeserializeObject<List<confirmirdmodel>>(irdarray);
            DataTable dtsubassmodel = commFun.ToDataTable(confirmirdlist);
          

            dtSet = userDetail.confirmirditems(coid, boid, fyid, userid, type, passtype, dtsubassmodel);

            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtSet);
            return this.Content(jsonString, "application/json");

        }
        #endregion

        #region Mail review

        [HttpGet]
        public ActionResult getdaywiseactivityregister(int coid, int boid, int fyid, int userid, string fromdate, string todate)
        {
            var userDetail = new SOPDetail();
            // fromdate and todate go to getdaywiseactivityregister as unparsed strings.
            DataSet dtset = userDetail.getdaywiseactivityregister(coid, boid, fyid, userid, fromdate, todate);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(dtset);
            return this.Content(jsonString, "application/json");              
        }
        #endregion

        #region get sale work order based feedformulation grid data
        /// <summary>
        /// Builds the segment hierarchy for a sale work order as nested bsegmentmodel objects. The
        /// roots are the rows at level 1, and everything below is attached through parentid.
        /// </summary>
        [HttpGet]
        public ActionResult getbsegmentlist_swo(string coid, string userid, string segmentid = "", string swoid="", string itemid="")
        {
           
            CommonFunctions commFun = new CommonFunctions();
            var userDetail = new SOPDetail();
            
            // The table must carry level and parentid columns for the filters, with id, name,
            // parentid, value, parentname and selected in columns 0, 1, 2, 4, 5 and 6.
            DataTable dt_BelemdsetList = userDetail.getbsegmentlist_swo(coid, userid, segmentid, swoid, itemid); 
           
            List<bsegmentmodel> bsegmentmodels = new List<bsegmentmodel>();
            // Only level 1 rows start a tree. A row reachable from no level 1 ancestor is left out
            // of the reply.
            string condition = "level = 1";
            DataRow[] bsegmentRow = dt_BelemdsetList.Select(condition);
            foreach (DataRow pbsegmentRow in bsegmentRow)
            {
                // For example, root id 5 gives "parentid= 5", which selects its direct children.
                string children = "parentid= " + pbsegmentRow.ItemArray[0].ToString();
                DataRow[] selectedRows = dt_BelemdsetList.Select(children);
                List<bsegmentmodel> bsegmentmodelsChild = new List<bsegmentmodel>();
                if (selectedRows.Length > 0)
                {
                    // The two-argument overload of AddNodes is chosen here by argument count. It
                    // is separate from the PPC version above.
                    bsegmentmodelsChild = AddNodes(selectedRows, dt_BelemdsetList);

                }
                // int.Parse on columns 0 and 2 and bool.Parse on column 6 throw FormatException
                // for text they cannot read, such as the "" of a NULL cell. bool.Parse accepts
                // "True" and "False" in any case.
                bsegmentmodels.Add(new bsegmentmodel
                {
                    id=int.Parse(pbsegmentRow.ItemArray[0].ToString()),
                    value = pbsegmentRow.ItemArray[4].ToString(),
                    name = pbsegmentRow.ItemArray[1].ToString(),
                    parentid = int.Parse(pbsegmentRow.ItemArray[2].ToString()),
                    parentname = pbsegmentRow.ItemArray[5].ToString(),
                    selected =bool.Parse(pbsegmentRow.ItemArray[6].ToString()),
                    child = bsegmentmodelsChild
                });
            }
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(bsegmentmodels);
            return this.Content(jsonString, "application/json");

           
        }

        /// <summary>
        /// Attaches the given rows and their direct children, then recurses for each grandchild
        /// level. Trace for chain 5→9→12→20: the caller passes [9]; row 9's child 12 is found; 12's
        /// child 20 triggers AddNodes([20]), which returns 20 with no children. The result nests 20
        /// under 12 under 9. The parentid links must not loop, or the recursion never ends.
        /// </summary>
        private List<bsegmentmodel> AddNodes(DataRow[] theSelectedRows, DataTable theDt)
        {
            List<bsegmentmodel> bsegmentmodels = new List<bsegmentmodel>();
            List<bsegmentmodel> bsegmentmodelsChild = new List<bsegmentmodel>();
            List<bsegmentmodel> bsegmentmodelsChild2 = new List<bsegmentmodel>();
            foreach (DataRow item in theSelectedRows)
            {
               
                // For example, item 9 gives "parentid = 9", which finds its direct children in the
                // same table.
                string condition = "parentid = " + item.ItemArray[0]?.ToString();
                DataRow[] selectedRows = theDt.Select(condition);
                // Reset for each item so children of one row are not added to the next.
                bsegmentmodelsChild = new List<bsegmentmodel>();
                if (selectedRows.Length > 0)
                {
                    foreach (DataRow subitem in selectedRows)
                    {
                        string conditionsubitem = "parentid = " + subitem.ItemArray[0]?.ToString();
                        DataRow[] selectedRowssubitem = theDt.Select(conditionsubitem);
                        // Reset for each child row, so grandchildren attach only to their own
                        // parent.
                        bsegmentmodelsChild2 = new List<bsegmentmodel>();
                        if (selectedRowssubitem.Length > 0)
                        {
                            // Recursion handles every level below the grandchild, so the depth is
                            // limited only by the data.
                            bsegmentmodelsChild2 = AddNodes(selectedRowssubitem, theDt);
                        }

                        // Child nodes use the same column layout and parsing rules as the root
                        // nodes.
                        bsegmentmodelsChild.Add(new bsegmentmodel
                        {
                            id = int.Parse(subitem.ItemArray[0].ToString()),
                            value = subitem.ItemArray[4].ToString(),
                            name = subitem.ItemArray[1].ToString(),
                            parentid = int.Parse(subitem.ItemArray[2].ToString()),
                            parentname = subitem.ItemArray[5].ToString(),
                            selected = bool.Parse(subitem.ItemArray[6].ToString()),
                            child = bsegmentmodelsChild2
                        });
                    }

                }
                
                // Each node is added after its children are built, and its child list holds the
                // nodes built above.
                bsegmentmodels.Add(new bsegmentmodel
                {
                    id = int.Parse(item.ItemArray[0].ToString()),
                    value = item.ItemArray[4].ToString(),
                    name = item.ItemArray[1].ToString(),
                    parentid = int.Parse(item.ItemArray[2].ToString()),
                    parentname = item.ItemArray[5].ToString(),
                    selected = bool.Parse(item.ItemArray[6].ToString()),
                    child = bsegmentmodelsChild
                });
            }

            // The nodes keep the order of theSelectedRows, which follows the order of the rows in
            // the table.
            return bsegmentmodels;
        }

        #endregion
    }
}
