/*
 * Exposes HR operations as HTTP endpoints. Each action binds its inputs by name from the request
 * and creates a new HRmodule, or a voucher for the purchase-service save, then makes one
 * business-layer call. Read actions serialize the returned DataSet with Newtonsoft.Json and send
 * the text as application/json. Save actions first deserialize JSON strings into lists of row
 * types, turn each list into a DataTable with CommonFunctions.ToDataTable, and pass the tables on.
 * No state is shared between actions, so they can be called in any order; only UploadFile writes
 * to disk.
 */
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using GalsaTo.BusinessLayer.HR;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Http.Headers;
using iTextSharp.text;
using Newtonsoft.Json;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using GalsaTo.BusinessLayer.FA;

namespace GalsaTo.Controllers.HR
{
    /// <summary>
    /// The [controller] token becomes the class name without its Controller suffix, so routes take
    /// the form api/HR/HR/{action}; for example getcommonapi is reached at api/HR/HR/getcommonapi.
    /// </summary>
    [Produces("application/json")]
    [Route("api/HR/[controller]/[action]")]

    public class HRController : Controller
    {

        /// <summary>
        /// Returns whatever tables HRmodule.GetCommonApi produces for the given coid, boid, fyid
        /// and userid.
        /// </summary>
        [HttpGet]
        public ActionResult getcommonapi(int coid, int boid, int fyid, int userid)
        {
            HRmodule objhr = new HRmodule();
            DataSet dsResult = objhr.GetCommonApi(coid, boid, fyid, userid);
            string gstrdata = string.Empty;
            // Newtonsoft writes a DataSet as one JSON object with a property per table name, each
            // holding an array of row objects, so callers read the tables by name.
            gstrdata = JsonConvert.SerializeObject(dsResult);
            // Content sends the already serialized string unchanged, labelled with the
            // application/json media type.
            return Content(gstrdata, "application/json");
        }
        /// <summary>
        /// Every filter after boid defaults to an empty string when absent. All filters go to
        /// HRmodule.Getresumelist unchanged, so an empty filter is not stripped or replaced in this
        /// action.
        /// </summary>
        [HttpGet]
        public ActionResult Getresumelist(int PageNumber, int PageSize,string coid,string boid, string sort = "", string sortorder = "", string search = "", string resumestatus = "", string deptid = "", string fromdate = "", string todate = "")
        {
            HRmodule objhr = new HRmodule();
            DataSet dsResult = objhr.Getresumelist(PageNumber, PageSize, coid, boid, sort, sortorder, search, resumestatus, deptid, fromdate, todate);
            string gstrdata = string.Empty;
            gstrdata = JsonConvert.SerializeObject(dsResult);
            return Content(gstrdata, "application/json");
        }
        /// <summary>
        /// Saves a resume header with its skills and categories in one business-layer call.
        /// statementtype is passed through unchanged with the three tables.
        /// </summary>
        [HttpPost]
        public ActionResult Savehdrresume(string statementtype, string hdrresume, string resumeskills, string resumecategory, string coid, string boid, string fyid, string userid)
        {
            // Malformed JSON makes DeserializeObject throw. There is no try/catch in this action,
            // so the exception leaves the controller before InsertUpdateresume runs.
            List<resumemodel> objresumemodel = JsonConvert.DeserializeObject<List<resumemodel>>(hdrresume);
            List<resumeskills> objresumeskills = JsonConvert.DeserializeObject<List<resumeskills>>(resumeskills);
            List<resumecategory> objresumecategory = JsonConvert.DeserializeObject<List<resumecategory>>(resumecategory);
            CommonFunctions objcommon = new CommonFunctions();
            HRmodule objresume = new HRmodule();
            // One table is built per list, and all three reach InsertUpdateresume together in the
            // same call.
            DataTable dtresume = objcommon.ToDataTable(objresumemodel);
            DataTable dtresumeskills = objcommon.ToDataTable(objresumeskills);
            DataTable dtresumecategory = objcommon.ToDataTable(objresumecategory);
            DataTable dtResult = objresume.InsertUpdateresume(statementtype, userid, dtresume, dtresumeskills, dtresumecategory, coid, boid, fyid);
            string gstrdata = string.Empty;
            gstrdata = JsonConvert.SerializeObject(dtResult);
            return Content(gstrdata, "application/json");
        }
        /// <summary>
        /// Converts a JSON array of experience rows to a DataTable and saves it with userid. The
        /// resulting DataTable is returned as a JSON array of row objects.
        /// </summary>
        [HttpPost]
        public ActionResult SaveResumeExperience(string resumeexp, int userid)
        {
            List<resumeexperience> objresumeexp = JsonConvert.DeserializeObject<List<resumeexperience>>(resumeexp);
            CommonFunctions objcommon = new CommonFunctions();
            HRmodule objHR = new HRmodule();
            DataTable dtExp = objcommon.ToDataTable(objresumeexp);
            DataTable dtach = objHR.SaveResumeExperience(dtExp, userid);
            string gstrdata = JsonConvert.SerializeObject(dtach);
            return Content(gstrdata, "application/json");
        }
        /// <summary>
        /// Follows the same flow as SaveResumeExperience, for rows deserialized as
        /// resumequalificaiton.
        /// </summary>
        [HttpPost]
        public ActionResult SaveResumeQualification(string resumequal, int userid)
        {
            List<resumequalificaiton> objresumeQual = JsonConvert.DeserializeObject<List<resumequalificaiton>>(resumequal);
            CommonFunctions objcommon = new CommonFunctions();
            HRmodule objHR = new HRmodule();
            DataTable dtQuali = objcommon.ToDataTable(objresumeQual);
            DataTable dtach = objHR.SaveResumeQualification(dtQuali, userid);
            string gstrdata = JsonConvert.SerializeObject(dtach);
            return Content(gstrdata, "application/json");
        }
        /// <summary>
        /// Loads the details for one resumeid within the given coid, boid and fyid, and serializes
        /// all returned tables together.
        /// </summary>
        [HttpGet]
        public ActionResult GetResumedetails(int coid, int boid, int fyid,int resumeid)
        {
            HRmodule objhr = new HRmodule();
            DataSet dsResult = objhr.Getresumedetail(coid, boid, fyid, resumeid);
            string gstrdata = string.Empty;
            gstrdata = JsonConvert.SerializeObject(dsResult);
            return Content(gstrdata, "application/json");
        }
        /// <summary>
        /// Passes mobileno, email and resumeid to HRmodule.GetDuplicateEMorMNO and returns its
        /// tables. When omitted, mobileno and email arrive as empty strings and resumeid as 0.
        /// </summary>
        [HttpGet]
        public ActionResult GetDuplicateEMorMNO(int coid, int boid, int fyid, string mobileno="", string email = "", int resumeid=0)
        {
            HRmodule objhr = new HRmodule();
            DataSet dsResult = objhr.GetDuplicateEMorMNO(coid, boid, fyid, mobileno, email, resumeid);
            string gstrdata = string.Empty;
            gstrdata = JsonConvert.SerializeObject(dsResult);
            return Content(gstrdata, "application/json");
        }
        [HttpGet]
        public ActionResult GetResumeStatus(int coid, int boid, int fyid)
        {
            HRmodule objhr = new HRmodule();
            DataSet dsResult = objhr.Getresumestatus(coid, boid, fyid);
            string gstrdata = string.Empty;
            gstrdata = JsonConvert.SerializeObject(dsResult);
            return Content(gstrdata, "application/json");
        }
        /// <summary>
        /// resumeid, statusId and dueon stay strings and are not parsed in this action; they go to
        /// UpdateResumeStatus with remarks exactly as received.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateResumeStatus(string statementtype, int coid, int boid, int userid, string resumeid, string statusId, string remarks, string dueon)
        {
            CommonFunctions objcommon = new CommonFunctions();
            HRmodule objresume = new HRmodule();
            DataTable dtResult = objresume.UpdateResumeStatus(statementtype, coid, boid, userid, resumeid, statusId, remarks, dueon);
            string gstrdata = JsonConvert.SerializeObject(dtResult);
            return Content(gstrdata, "application/json");
        }
        /// <summary>
        /// Saves every uploaded form file under QuamelinImages/{module}/{form}/{resumeid}/ below a
        /// base folder chosen by osservertype, and records each saved file through
        /// InsertUpdateQuoteinfo. The reply is a JSON string: either "Upload Success." followed by
        /// the folder, or "Upload Failed: " with a reason.
        /// </summary>
        [HttpPost]
        public ActionResult UploadFile(string module, string form, string resumeid, string coid, string boid, string fyid, string userid, string osservertype, string imagesArray)
        {
            HRmodule objCommon = new HRmodule();
            // pathToSave is declared outside the loop because the success message is built after
            // it. With no files it stays empty, and the reply is just "Upload Success.".
            string pathToSave = "";
            string targetURL = "";
            try
            {

                // The folder is recomputed for each file from the same inputs, so every file in
                // one request lands in the same folder.
                for (int i = 0; i < Request.Form.Files.Count; i++)
                {

                    var file = Request.Form.Files[i];


                    // For example, module "HR", form "Resume" and resumeid "42" give
                    // QuamelinImages/HR/Resume/42/.
                    string strFold = "QuamelinImages/" + module + "/" + form + "/" + resumeid + "/";



                    // Only the exact string "Linux" selects this branch. Any other value,
                    // including null, uses the desktop folder of the current user.
                    if (osservertype == "Linux")
                    {

                        // Keeps the base directory up to, but not including, the first "galsato/".
                        // If that text is absent, IndexOf returns -1, Substring throws, and the
                        // catch below replies "Upload Failed".
                        targetURL = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));

                    }
                    else
                    {
                        targetURL = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

                    }


                    // Path.Combine with a single argument returns it unchanged, so the folder is
                    // just targetURL followed by strFold.
                    pathToSave = Path.Combine(targetURL + strFold);
                    // When IsInsideFolder returns false, the request ends here, before any
                    // directory or file is created.
                    if (!CommonFunctions.IsInsideFolder(targetURL + "QuamelinImages/", pathToSave))
                        return Json("Upload Failed: invalid path");


                    // CreateDirectory builds every missing level of the path, so the first upload
                    // for a new resumeid needs no setup.
                    if (!Directory.Exists(pathToSave))
                        Directory.CreateDirectory(pathToSave);

                    // Empty files are skipped, although their folder has already been created
                    // above.
                    if (file.Length > 0)
                    {
                        // The file name is read from the Content-Disposition header, with its
                        // surrounding quotes removed.
                        var filename = ContentDispositionHeaderValue
                                        .Parse(file.ContentDisposition)
                                        .FileName
                                        .Trim('"');
                        // Path.GetFileName drops any directory part sent with the name, so only
                        // the bare name is joined to pathToSave.
                        filename = Path.GetFileName(filename);
                        var fullPath = Path.Combine(pathToSave, filename);

                        // FileMode.Create overwrites an existing file of the same name, so
                        // uploading the same name again replaces its content.
                        using (var stream = new FileStream(fullPath, FileMode.Create))
                        {
                            file.CopyTo(stream);
                            // The record is written after CopyTo finishes, while the stream is
                            // still open. If CopyTo throws, no record is written for that file.
                            objCommon.InsertUpdateQuoteinfo("Insert", "1", filename, fullPath, resumeid, coid, boid, fyid);
                        }
                    }
                }
                return Json("Upload Success." + pathToSave);
            }
            catch (System.Exception ex)
            {

                // Any exception from building the path, creating the directory, copying or
                // inserting the record ends the loop. It is reported as text in a JsonResult,
                // which carries status 200 rather than an HTTP error.
                return Json("Upload Failed: " + ex.Message);
            }

        }
        /// <summary>
        /// search has no default, unlike in Getresumelist, so a missing value binds as null before
        /// it reaches Getresumedata.
        /// </summary>
        [HttpGet]
        public ActionResult checkresumedata( string coid, string boid,  string userid, string search)
        {
            HRmodule objclass = new HRmodule();
            DataSet dsResult = objclass.Getresumedata(coid, boid, userid, search );
            string gstrdata = string.Empty;
            gstrdata = JsonConvert.SerializeObject(dsResult);

            return Content(gstrdata, "application/json");
        }
        [HttpGet]
        public ActionResult getresumeno(string coid, string boid, string userid,string deptid)
        {
            HRmodule objclass = new HRmodule();
            DataSet dsResult = objclass.getresumeno(coid, boid, userid, deptid);
            string gstrdata = string.Empty;
            gstrdata = JsonConvert.SerializeObject(dsResult);

            return Content(gstrdata, "application/json");
        }
        /// <summary>
        /// Unlike the other saves, this one goes to voucher.Savepurchaseservicedata from the FA
        /// business layer. The header and detail JSON arrays become two DataTables, passed with
        /// EntryType and userid.
        /// </summary>
        [HttpPost]
        public ActionResult savepurchaseservice(string EntryType,string headerarray, string detailarray,string userid)
        {

            List<purchaseserviceheader> arrObj = JsonConvert.DeserializeObject<List<purchaseserviceheader>>(headerarray);

            List<purchaseservicedetail> detailObj = JsonConvert.DeserializeObject<List<purchaseservicedetail>>(detailarray);
            CommonFunctions objCommon = new CommonFunctions();
            voucher objSal = new voucher();
            DataTable dt = objCommon.ToDataTable(arrObj);
            DataTable dtdetail = objCommon.ToDataTable(detailObj);
            DataTable dtResult = objSal.Savepurchaseservicedata( EntryType,dt, dtdetail, userid);

            string gstrdata = string.Empty;
            gstrdata = JsonConvert.SerializeObject(dtResult);
            return Content(gstrdata, "application/json");
        }
        /// <summary>
        /// month, year and gradeid have no defaults in the signature, but a missing value still
        /// binds as 0, the same as PageNumber and PageSize.
        /// </summary>
        [HttpGet]
        public ActionResult getpfecr(int coid, int boid, int userid, int month, int year, int gradeid, int PageNumber = 0, int PageSize = 0, string sort = "", string sortorder = "", string search = "")
        {
            HRmodule objSalary = new HRmodule();
            DataSet dsResult = objSalary.pfecrreport(coid, boid, userid, month, year, gradeid, PageNumber, PageSize, sort, sortorder, search);
            string gstrdata = string.Empty;
            gstrdata = JsonConvert.SerializeObject(dsResult);
            return Content(gstrdata, "application/json");
        }
        /// <summary>
        /// accesstoken arrives as an ordinary query value alongside empno and is handed to HRmodule
        /// unchanged.
        /// </summary>
        [HttpGet]
        public ActionResult getAdvancePaymentReqList(string coid, string boid, string empno, string accesstoken)
        {
            HRmodule objadvance = new HRmodule();
            DataSet dsResult = objadvance.getAdvancePaymentReqList(coid, boid, empno, accesstoken);
            string gstrdata = string.Empty;
            gstrdata = JsonConvert.SerializeObject(dsResult);
            return Content(gstrdata, "application/json");
        }
        [HttpGet]
        public ActionResult getAdvancePaymentReqForAprovalList(string coid, string boid, string accesstoken, string type, string advtype)
        {
            HRmodule objadvance = new HRmodule();
            DataSet dsResult = objadvance.getAdvancePaymentReqForAprovalList(coid, boid, accesstoken, type, advtype);
            string gstrdata = string.Empty;
            gstrdata = JsonConvert.SerializeObject(dsResult);
            return Content(gstrdata, "application/json");
        }
        /// <summary>
        /// fyid becomes "1" when the request omits it. The business call takes empno before userid,
        /// the reverse of this signature's order, so keep the two in step when editing either.
        /// </summary>
        [HttpPost]
        public ActionResult saveadvanceRequirement(string EntryType, string data,string coid, string boid, string userid, string empno,string fyid = "1")
        {

            List<advacerequirement> arrObj = JsonConvert.DeserializeObject<List<advacerequirement>>(data);

            CommonFunctions objCommon = new CommonFunctions();
            HRmodule objadvance = new HRmodule();
            DataTable dt = objCommon.ToDataTable(arrObj);
            DataTable dtResult = objadvance.saveadvanceRequirement(EntryType,dt, coid, boid, empno,  userid, fyid);

            string gstrdata = string.Empty;
            gstrdata = JsonConvert.SerializeObject(dtResult);
            return Content(gstrdata, "application/json");
        }
        /// <summary>
        /// Approval rows arrive as one JSON array, become one DataTable, and go to
        /// approveAdvanceRequirement with userid.
        /// </summary>
        [HttpPost]
        public ActionResult approveAdvanceRequirement(string data, string coid, string boid, string userid)
        {

            List<aproveadvacerequirement> arrObj = JsonConvert.DeserializeObject<List<aproveadvacerequirement>>(data);

            CommonFunctions objCommon = new CommonFunctions();
            HRmodule objadvance = new HRmodule();
            DataTable dt = objCommon.ToDataTable(arrObj);
            DataTable dtResult = objadvance.approveAdvanceRequirement(dt, coid, boid, userid);

            string gstrdata = string.Empty;
            gstrdata = JsonConvert.SerializeObject(dtResult);
            return Content(gstrdata, "application/json");
        }
        /// <summary>
        /// reportid and all filters are passed to Getallreportdata as strings. Omitted filters
        /// arrive as empty strings, except bankid, which arrives as null.
        /// </summary>
        [HttpGet]
        public ActionResult Getallreportdata(string coid, string boid, string fyid, string userid, string month, string year, string gradeid, string reportid, string emptype = "", string empid = "", string bankid = null, string search = "", string deptid = "")
        {
            HRmodule objclass = new HRmodule();
            DataSet dsResult = objclass.Getallreportdata(coid, boid, fyid, userid, month, year, gradeid, reportid, emptype, empid, bankid, search, deptid);
            string gstrdata = string.Empty;
            gstrdata = JsonConvert.SerializeObject(dsResult);
            return Content(gstrdata, "application/json");
        }
    }
}
