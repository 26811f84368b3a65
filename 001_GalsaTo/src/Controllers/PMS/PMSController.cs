/*
 * Exposes the project-management HTTP endpoints and forwards each call to a new pms business
 * object. Read endpoints pass ids, paging and filter values straight through and return pms's
 * DataSet serialized as JSON. Save endpoints receive one or more JSON arrays as strings,
 * deserialize each into a typed list, turn each list into a DataTable through the shared
 * CommonFunctions instance, and return the DataTable pms sends back. Upload endpoints write each
 * posted file under a QuamelinImages folder tree, with a root chosen by osservertype, and record
 * every written file through pms. The remaining methods reshape three result tables into a nested
 * tree, open stored files for download, or send mail over SMTP.
 */
using GalsaTo.BusinessLayer;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Session;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Net.Mime;
using System.Threading.Tasks;
using GalsaTo.BusinessLayer.PMS;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using static System.Net.WebRequestMethods;
using Microsoft.AspNetCore.Cors;


namespace GalsaTo.Controllers.PMS
{
    /// <summary>
    /// Routes take the form api/pms/PMS/&lt;action name&gt;, for example
    /// api/pms/PMS/getpmsprojectlist. Actions without a verb attribute answer any HTTP method on
    /// that route, and the named CORS policy applies to every action.
    /// </summary>
    [Produces("application/json")]

    [Route("api/pms/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class PMSController : Controller
    {

        /// <summary>
        /// Every save action uses this converter to turn its deserialized lists into the DataTables
        /// that pms expects, and it is created along with each controller instance.
        /// </summary>
        CommonFunctions lsttodt = new CommonFunctions();

        /// <summary>
        /// Reads the files from the multipart form and pairs file i with entry i of the imagesArray
        /// JSON, which supplies its msid. Each file is stored in its own folder, is named after its
        /// form field, and gets one pms record.
        /// </summary>
        [HttpPost]
        public ActionResult savepmsattachmentFile(string module, string form, string projid, string osservertype, string remarks, string tablename, string imagesArray)
        {
            pms m = new pms();
            string uploadpath = "";
            var path = "";
            string msid = "", filename = "", filepath = "";
            
            
            try
            {
                // imagesArray needs at least as many entries as there are uploaded files. With
                // fewer, imagesPath[i] throws and the catch returns "Upload Failed: ...", but the
                // files already handled in this request stay on disk and stay recorded.
                var imagesPath = JsonConvert.DeserializeObject<List<imghdr>>(imagesArray);
                //Get files from collection
                for (int i = 0; i < Request.Form.Files.Count; i++)
                {
                    var file = Request.Form.Files[i];
                    msid = imagesPath[i].msid;
                    // The client's file name becomes a folder segment, not the name of the stored
                    // file. The stored name comes from the form field name further down.
                    filename = ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"');
                    // Example: module "pms", form "project", projid "12", msid "3" and a file
                    // named "report.pdf" posted in field "att1" give
                    // "QuamelinImages/pms/project/12/3/report.pdf/", and the file is later written
                    // there as "att1".
                    string dirFile = "QuamelinImages/" + module + "/" + form + "/" + projid + "/" + msid + "/" + filename + "/";
                    // Two checks run: one on the folder and one on the folder joined with the
                    // field name. If either fails, the method returns at once, and files earlier
                    // in the loop have already been written and recorded.
                    if (!CommonFunctions.IsInsideFolder("QuamelinImages/", dirFile) || !CommonFunctions.IsInsideFolder("QuamelinImages/", Path.Combine(dirFile, ContentDispositionHeaderValue.Parse(file.ContentDisposition).Name.Trim('"'))))
                    {
                        return Json("Upload Failed: invalid path");
                    }
                   
                    // Any value other than exactly "Linux", null included, selects the desktop
                    // folder of the account running the process.
                    if (osservertype == "Linux")
                    {

                        // The root is the base directory cut just before "galsato/", so
                        // "/srv/apps/galsato/bin/" becomes "/srv/apps/" with its trailing slash
                        // kept. If "galsato/" does not occur, IndexOf returns -1, Substring
                        // throws, and the catch reports the failure.
                        path = System.AppDomain.CurrentDomain.BaseDirectory.Substring(0, System.AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));
                    }
                    else
                    {
                        path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    }

                    // Path.Combine is called with one argument, so it returns the string
                    // unchanged. The root and relative folder are joined only by the string
                    // concatenation inside it.
                    uploadpath = Path.Combine(path + dirFile);
                    // CreateDirectory builds every missing level. This runs before the length
                    // check, so a zero-length file still leaves its folder behind.
                    if (!Directory.Exists(uploadpath))
                    {
                        Directory.CreateDirectory(uploadpath);
                    }
                    // Zero-length files are neither written nor recorded, yet they still move the
                    // loop index and consume their imagesArray entry.
                    if (file.Length > 0)
                    {

                        string filename1 = ContentDispositionHeaderValue.Parse(file.ContentDisposition).Name.Trim('"');
                        filepath = Path.Combine(uploadpath, filename1);
                        // FileMode.Create replaces an existing file with the same field name in
                        // the same folder, and the pms call below still receives "Insert".
                        using (FileStream fs = new FileStream(filepath, FileMode.Create))
                        {
                            file.CopyTo(fs);
                            // The record is written after the copy but inside the using block. If
                            // the pms call throws, the file remains on disk and the catch returns
                            // the failure text.
                            m.savepmsattachmentFile("Insert", "1", filename1, filepath, projid, msid, filename,remarks, tablename);
                        }
                    }

                }
                // The message ends with the folder of the last file processed. When no files were
                // posted, uploadpath is still empty and the reply is just "Upload Success.".
                return Json("Upload Success." + uploadpath);

            }
            catch (System.Exception ex)
            {
                // Both success and failure come back as a JSON string with the default 200 status,
                // so clients tell them apart by the text prefix.
                return Json("Upload Failed: " + ex.Message);
            }
        }


        /// <summary>
        /// Works like savepmsattachmentFile, but takes actid from the same imagesArray entry and
        /// adds a further folder level. It then calls the pms overload that also receives actid and
        /// taskstatus.
        /// </summary>
        public ActionResult savepmstaskattachmentFile(string module, string form, string projid, string osservertype, string remarks, string tablename, string imagesArray)
        {
            pms m = new pms();
            string uploadpath = "";
            var path = "";
            // taskstatus is only assigned here, so both the folder path and the pms record always
            // receive an empty string for it.
            string msid = "", actid = "", taskstatus = "", filename = "", filepath = "";


            try
            {
                var imagesPath = JsonConvert.DeserializeObject<List<imghdr>>(imagesArray);
                //Get files from collection
                for (int i = 0; i < Request.Form.Files.Count; i++)
                {
                    var file = Request.Form.Files[i];
                    msid = imagesPath[i].msid;
                    actid = imagesPath[i].actid;
                    filename = ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"');
                    // Example: module "pms", form "task", projid "12", msid "3", file "a.pdf" and
                    // actid "7" build "QuamelinImages/pms/task/12/3/a.pdf//7///". The empty
                    // taskstatus leaves the segment after "7//" blank.
                    string dirFile = "QuamelinImages/" + module + "/" + form + "/" + projid + "/" + msid + "/" + filename + "//" + actid + "//" + taskstatus + "/";
                    if (!CommonFunctions.IsInsideFolder("QuamelinImages/", dirFile) || !CommonFunctions.IsInsideFolder("QuamelinImages/", Path.Combine(dirFile, ContentDispositionHeaderValue.Parse(file.ContentDisposition).Name.Trim('"'))))
                    {
                        return Json("Upload Failed: invalid path");
                    }

                    if (osservertype == "Linux")
                    {

                        path = System.AppDomain.CurrentDomain.BaseDirectory.Substring(0, System.AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));
                    }
                    else
                    {
                        path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    }

                    uploadpath = Path.Combine(path + dirFile);
                    if (!Directory.Exists(uploadpath))
                    {
                        Directory.CreateDirectory(uploadpath);
                    }
                    if (file.Length > 0)
                    {

                        string filename1 = ContentDispositionHeaderValue.Parse(file.ContentDisposition).Name.Trim('"');
                        filepath = Path.Combine(uploadpath, filename1);
                        using (FileStream fs = new FileStream(filepath, FileMode.Create))
                        {
                            file.CopyTo(fs);
                            // This call uses the longer overload, where actid and taskstatus sit
                            // between the client file name and remarks.
                            m.savepmsattachmentFile("Insert", "1", filename1, filepath, projid, msid, filename, actid, taskstatus, remarks, tablename);
                        }
                    }

                }
                return Json("Upload Success." + uploadpath);

            }
            catch (System.Exception ex)
            {
                return Json("Upload Failed: " + ex.Message);
            }
        }


        /// <summary>
        /// Accepts GET and POST. It looks up fileName in module/form/projid/msid/actid under the
        /// same root as the uploads and returns an open read-only stream.
        /// </summary>
        [HttpGet]
        [HttpPost]
        public async Task<FileStream> DownloadFile(string url, string fileName, string osservertype ,string module, string form, string projid, string msid, string actid)
        {
            var path = "";
            string downloadFilePath = "QuamelinImages/" + module + "/" + form + "/" + projid + "/" + msid + "/" + actid + "/";

            if (osservertype == "Linux")
            {

                // Unlike in the upload methods, there is no catch here. A base directory without
                // "galsato/" makes Substring throw straight out of the action.
                path = System.AppDomain.CurrentDomain.BaseDirectory.Substring(0, System.AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));
            }
            else
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            }
            string currentDirectory = Path.Combine(path + downloadFilePath);
            string newPath = Path.Combine(currentDirectory);
            newPath = Path.Combine(newPath, fileName);
            // The check covers the final path, fileName included, against the absolute root plus
            // "QuamelinImages/". Path.Combine returns fileName by itself when it is rooted, so a
            // rooted name is checked as given. A failed check throws UnauthorizedAccessException.
            if (!CommonFunctions.IsInsideFolder(path + "QuamelinImages/", newPath))
            {
                throw new UnauthorizedAccessException();
            }
            // FileMode.Open throws FileNotFoundException when the file is absent, and nothing in
            // this method catches it.
            return new FileStream(newPath, FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// Newtonsoft writes a DataSet as one JSON object with a property per table name, and each
        /// property holds an array of row objects keyed by column name. The bare throw in the catch
        /// rethrows with the original stack trace.
        /// </summary>
        public ActionResult getcommonapipms(int coid, int boid, int fyid, int userid)
        {
            pms m = new pms();
            try
            {

                DataSet ds = new DataSet();
                ds = m.getcommonapipms(coid, boid, fyid, userid);
                string JSONresult = string.Empty;
                JSONresult = JsonConvert.SerializeObject(ds);
                return Content(JSONresult, "application/json");
            }
            catch (Exception Ex)
            {
                throw;
            }
            finally
            {

            }


        }

        /// <summary>
        /// Same shape as getcommonapipms, but pms receives no user id here.
        /// </summary>
        public ActionResult getcommonapiinstallationteamroster(int coid, int boid, int fyid)
        {
            pms m = new pms();
            try
            {

                DataSet ds = new DataSet();
                ds = m.getcommonapiinstallationteamroster(coid, boid, fyid);
                string JSONresult = string.Empty;
                JSONresult = JsonConvert.SerializeObject(ds);
                return Content(JSONresult, "application/json");
            }
            catch (Exception Ex)
            {
                throw;
            }
            finally
            {

            }


        }

        /// <summary>
        /// The project lookup follows the same pass-through and serialization path as the other
        /// common API actions.
        /// </summary>
        public ActionResult getcommonapiprojects(int coid, int boid, int fyid, int userid)
        {
            pms m = new pms();
            try
            {

                DataSet ds = new DataSet();
                ds = m.getcommonapiprojects(coid, boid, fyid, userid);
                string JSONresult = string.Empty;
                JSONresult = JsonConvert.SerializeObject(ds);
                return Content(JSONresult, "application/json");
            }
            catch (Exception Ex)
            {
                throw;
            }
            finally
            {

            }
            

        }

        /// <summary>
        /// The allocation lookup is filtered by the same four ids and returned as the full
        /// serialized DataSet.
        /// </summary>
        public ActionResult getcommonapiprojectallocation(int coid, int boid, int fyid, int userid)
        {
            pms m = new pms();
            try
            {

                DataSet ds = new DataSet();
                ds = m.getcommonapiprojectallocation(coid, boid, fyid, userid);
                string JSONresult = string.Empty;
                JSONresult = JsonConvert.SerializeObject(ds);
                return Content(JSONresult, "application/json");
            }
            catch (Exception Ex)
            {
                throw;
            }
            finally
            {

            }


        }
        /// <summary>
        /// Omitted filters arrive as projid 0 and empty date strings and go to pms unchanged. The
        /// dates stay strings, so their format is whatever the client sends.
        /// </summary>
        public ActionResult getprojectallocationList(int coid, int boid, int fyid, int userid, int projid = 0, string fromdate = "", string todate = "")
        {
            pms m = new pms();
            try
            {

                DataSet ds = new DataSet();
                ds = m.getprojectallocationList(coid, boid, fyid, userid, projid, fromdate, todate);
                string JSONresult = string.Empty;
                JSONresult = JsonConvert.SerializeObject(ds);
                return Content(JSONresult, "application/json");
            }
            catch (Exception Ex)
            {
                throw;
            }
            finally
            {

            }


        }
        /// <summary>
        /// sort, sortorder and search default to null here rather than to an empty string, and pms
        /// receives them as null when the client leaves them out.
        /// </summary>
        [HttpGet]
        public ActionResult CustomerListforpms(int PageNumber, int PageSize, int coid, int boid, string sort = null, string sortorder = null, string search = null)
        {
           pms m = new pms();
            
            DataSet ds = new DataSet();


            ds = m.CustomerListforpms(PageNumber, PageSize, coid, boid, sort, sortorder, search);

            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }


        /// <summary>
        /// Paging values, sort settings and search text go to pms unchanged, and an omitted search
        /// arrives as "".
        /// </summary>
        [HttpGet]
        public ActionResult getpmsprojecttemplatelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "")
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmsprojecttemplatelist(PageNumber, PageSize, sort, sortorder, coid, boid, search);
            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }



        /// <summary>
        /// The template id is taken as a string and passed through unconverted.
        /// </summary>
        [HttpGet]
        public ActionResult getpmsprojecttemplatedata(int coid, int boid, string projtempid)
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmsprojecttemplatedata(coid, boid, projtempid);

            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// hdrarray must be a JSON array of projecttemplate objects. Malformed JSON throws from
        /// DeserializeObject before pms is called, and this method does not catch it.
        /// </summary>
        [HttpPost]
        public ActionResult savepmsprojecttemplate(string Entrytype, string UserId, string hdrarray)
        {

            string JSONresult;

            pms m = new pms();
         
            var a = JsonConvert.DeserializeObject<List<projecttemplate>>(hdrarray);
            DataTable dt;
            // The DataTable built from the list, together with Entrytype and UserId, is the whole
            // input pms gets for the save.
            dt = lsttodt.ToDataTable(a);

            DataTable results = m.savepmsprojecttemplate(Entrytype, UserId, dt);
            // A DataTable serializes as a JSON array with one object per row.
            JSONresult = JsonConvert.SerializeObject(results);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// When left out, statusid and search arrive as "" and userid as 0.
        /// </summary>
        [HttpGet]
        public ActionResult getpmsprojectlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string statusid="", string search = "",int userid=0)
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmsprojectlist(PageNumber, PageSize, sort, sortorder, coid, boid,  statusid, search, userid);
            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }



        /// <summary>
        /// Returns every table pms supplies for one project id in a single DataSet response.
        /// </summary>
        [HttpGet]
        public ActionResult getpmsprojectdata(int coid, int boid, string projid)
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmsprojectdata(coid, boid, projid);

            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Takes seven JSON arrays, one per part of a project: header, milestone remarks, detail,
        /// tasks, task details, follow-ups and reschedules. All seven are deserialized and
        /// converted before pms is called, so one malformed array stops the whole save before
        /// anything is written.
        /// </summary>
        [HttpPost]
        public ActionResult savepmsprojectdata(string Entrytype, string UserId, string hdrarray,string msremarksarray,string dtlarray, string taskarray, string taskdtlarray, string followuparray,string reschedulearray)
        {

            string JSONresult;

            pms m = new pms();

            var a = JsonConvert.DeserializeObject<List<hdrproject>>(hdrarray);
            var b = JsonConvert.DeserializeObject<List<msremarksproject>>(msremarksarray);
            var c = JsonConvert.DeserializeObject<List<dtlproject>>(dtlarray);
            var d = JsonConvert.DeserializeObject<List<taskproject>>(taskarray);
            var e = JsonConvert.DeserializeObject<List<taskdtlproject>>(taskdtlarray);
            var f = JsonConvert.DeserializeObject<List<followupproject>>(followuparray);
            var g = JsonConvert.DeserializeObject<List<rescheduleproject>>(reschedulearray);
            DataTable dt;
            dt = lsttodt.ToDataTable(a);
            DataTable dt1;
            dt1 = lsttodt.ToDataTable(b);
            DataTable dt2;
            dt2 = lsttodt.ToDataTable(c);
            DataTable dt3;
            dt3 = lsttodt.ToDataTable(d);
            DataTable dt4;
            dt4 = lsttodt.ToDataTable(e);
            DataTable dt5;
            dt5 = lsttodt.ToDataTable(f);
            DataTable dt6;
            dt6 = lsttodt.ToDataTable(g);
            // The tables are passed by position in the order dt to dt6. Reordering the arguments
            // would hand pms the wrong table for each slot.
            DataTable results = m.savepmsprojectdata(Entrytype, UserId, dt, dt1, dt2, dt3, dt4, dt5, dt6);
           
            JSONresult = JsonConvert.SerializeObject(results);

            return Content(JSONresult, "application/json");
        }


        /// <summary>
        /// Converts the allocation rows the same way as the other single-array saves and returns
        /// the DataTable produced by pms.
        /// </summary>
        [HttpPost]
        public ActionResult SaveProjectAllocation(string Entrytype, string UserId, string hdrarray)
        {

            string JSONresult;

           pms m = new pms();
            
            var a = JsonConvert.DeserializeObject<List<hdrprojectAllocation>>(hdrarray);
            DataTable dt;
            dt = lsttodt.ToDataTable(a);

            DataTable results = m.SaveProjectAllocation(Entrytype, UserId, dt);
            JSONresult = JsonConvert.SerializeObject(results);
            return Content(JSONresult, "application/json");

            

        }

        /// <summary>
        /// milestoneid defaults to 0 when the client does not narrow the activity list.
        /// </summary>
        [HttpGet]
        public ActionResult getpmsactivitymasterlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid,int milestoneid=0, string search = "")
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmsactivitymasterlist(PageNumber, PageSize, sort, sortorder, coid, boid, milestoneid, search);
            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// hdrarray holds hdractivity objects, which become one DataTable for pms.
        /// </summary>
        [HttpPost]
        public ActionResult savepmsactivitymasterdata(string Entrytype, string UserId, string hdrarray)
        {

            string JSONresult;

            pms m = new pms();
         
            var a = JsonConvert.DeserializeObject<List<hdractivity>>(hdrarray);
            DataTable dt;
            dt = lsttodt.ToDataTable(a);

            DataTable results = m.savepmsactivitymasterdata(Entrytype, UserId, dt);
            JSONresult = JsonConvert.SerializeObject(results);
            return Content(JSONresult, "application/json");
        }


        /// <summary>
        /// milestoneid and activityid both default to 0, so each filter can be left out on its own.
        /// </summary>
        [HttpGet]
        public ActionResult getpmstaskmasterlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int milestoneid = 0, int activityid = 0, string search = "")
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmstaskmasterlist(PageNumber, PageSize, sort, sortorder, coid, boid, milestoneid, activityid, search);
            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// The task master rows are deserialized as taskmodel before conversion.
        /// </summary>
        [HttpPost]
        public ActionResult savepmstaskmasterdata(string Entrytype, string UserId, string hdrarray)
        {

            string JSONresult;

            pms m = new pms();
            
            var a = JsonConvert.DeserializeObject<List<taskmodel>>(hdrarray);
            DataTable dt;
            dt = lsttodt.ToDataTable(a);

            DataTable results = m.savepmstaskmasterdata(Entrytype, UserId, dt);
            JSONresult = JsonConvert.SerializeObject(results);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// teamid defaults to 0 when no team filter is given.
        /// </summary>
        [HttpGet]
        public ActionResult getpmsteamdetailmasterlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int teamid = 0, string search = "")
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmsteamdetailmasterlist(PageNumber, PageSize, sort, sortorder, coid, boid, teamid, search);
            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// The team detail rows are deserialized as teammodel and saved through pms in one call.
        /// </summary>
        [HttpPost]
        public ActionResult savepmsteamdetailmasterdata(string Entrytype, string UserId, string hdrarray)
        {

            string JSONresult;

            pms m = new pms();
           
            var a = JsonConvert.DeserializeObject<List<teammodel>>(hdrarray);
            DataTable dt;
            dt = lsttodt.ToDataTable(a);

            DataTable results = m.savepmsteamdetailmasterdata(Entrytype, UserId, dt);
            JSONresult = JsonConvert.SerializeObject(results);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Builds a three-level tree from the tables pms returns. Rows of table 0 become top nodes,
        /// rows of table 1 attach to them by msid, and rows of table 2 attach to those by actid.
        /// </summary>
        public ActionResult getactivitytreelist(string coid, string boid, string fyid, string projid)
        {
            pms m = new pms();

            DataSet ds = new DataSet();

            ds = m.getactivitytreelist(coid, boid, fyid, projid);
            List<actMainCategory> lst = new List<actMainCategory>();

            string JSONresult = string.Empty;
            // Each row of the first table gives a top node, with column 0 as its id and column 1
            // as its label.
            DataRow[] ParentRow = ds.Tables[0].Select();
            foreach (DataRow row in ParentRow)
            {
               
                // For a parent row whose first column is 5, the filter is "msid= 5". The value
                // goes in without quotes, so the DataTable expression compares it as a number.
                var filter = "msid= " + row.ItemArray[0];
                DataRow[] objChildDataRow = ds.Tables[1].Select(filter);
                List<actSubCategory> subcat = new List<actSubCategory>();


                // Table 2 is only read when a milestone has activities, and a milestone without
                // any keeps an empty children list.
                if (objChildDataRow.Length > 0)
                {
                    subcat = AddNodes(objChildDataRow, ds.Tables[2]);
                }
                // parentGroupId "0" marks the top level, where the lower levels take theirs from
                // column 2 of their own row.
                lst.Add(new actMainCategory { id = row.ItemArray[0].ToString(), value= row.ItemArray[1].ToString(), parentGroupId="0",children=subcat });
            }

            // The response is a JSON array of nested objects with id, value, parentGroupId and
            // children, not a DataSet.
            JSONresult = JsonConvert.SerializeObject(lst);

            return Content(JSONresult, "application/json");
        }


        /// <summary>
        /// Turns each activity row into a node and fills its children with the task rows from theDt
        /// whose actid equals the activity's first column.
        /// </summary>
        private List<actSubCategory> AddNodes(DataRow[] theSelectedRows, DataTable theDt)
        {
            List<actSubCategory> nodes = new List<actSubCategory>();
            List<actSubChildCategory> nodeschild = new List<actSubChildCategory>();
            foreach (DataRow row in theSelectedRows)
            {
                // An activity row whose first column is 17 gives the filter "actid = 17", which
                // DataTable.Select evaluates against theDt.
                var filter = "actid = " + row.ItemArray[0] ;
                DataRow[] objChildDataRow = theDt.Select(filter);
                // A new list for each activity keeps sibling nodes from sharing one children
                // collection, which makes the list created before the loop redundant.
                nodeschild = new List<actSubChildCategory>();

                if (objChildDataRow.Length > 0)
                {
                    
                    foreach (DataRow rowchild in objChildDataRow)
                    {
                        // Each task node takes its id, label and parent id from columns 0, 1 and 2
                        // of its row.
                        nodeschild.Add(new actSubChildCategory { id = rowchild.ItemArray[0].ToString(), value = rowchild.ItemArray[1].ToString(), parentGroupId = rowchild.ItemArray[2].ToString() });
                    }
                }
                nodes.Add(new actSubCategory { id = row.ItemArray[0].ToString(), value = row.ItemArray[1].ToString(), parentGroupId = row.ItemArray[2].ToString(), children = nodeschild});
            }
            return nodes;
        }



        /// <summary>
        /// projid, msid and actid default to 0, so the grid can be narrowed to a project, milestone
        /// or activity one level at a time.
        /// </summary>
        public ActionResult getpmsgridviewlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid,int projid = 0,int msid=0, int actid = 0, string search = "")
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmsgridviewlist(PageNumber, PageSize, sort, sortorder, coid, boid,projid, msid, actid, search);
            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }


        /// <summary>
        /// Returns the expense tables for a single project id.
        /// </summary>
        [HttpGet]
        public ActionResult getpmsprojectexpensedata(int coid, int boid, string projid)
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmsprojectexpensedata(coid, boid, projid);

            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// dtlarray holds dtlprojectexpenses objects, and there is no header array for this save.
        /// </summary>
        [HttpPost]
        public ActionResult savepmsprojectexpenses(string Entrytype, string UserId, string dtlarray)
        {

            string JSONresult;

            pms m = new pms();
           
            var a = JsonConvert.DeserializeObject<List<dtlprojectexpenses>>(dtlarray);
            DataTable dt;
            dt = lsttodt.ToDataTable(a);

            DataTable results = m.savepmsprojectexpenses(Entrytype, UserId, dt);
            JSONresult = JsonConvert.SerializeObject(results);
            return Content(JSONresult, "application/json");
        }



        /// <summary>
        /// Returns the installation team tables pms holds for a single project id.
        /// </summary>
        [HttpGet]
        public ActionResult getpmsprojectinstallationteamdata(int coid, int boid, string projid)
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmsprojectinstallationteamdata(coid, boid, projid);

            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Takes three arrays, header, member detail and roster, and passes them to pms in that
        /// fixed order.
        /// </summary>
        [HttpPost]
        public ActionResult savepmsprojectinstallationteam(string Entrytype, string UserId, string hdrarray, string dtlarray, string rosterarray)
        {

            string JSONresult;

           pms m = new pms();
            
            var a = JsonConvert.DeserializeObject<List<hdrinstallationteamproject>>(hdrarray);
            var b = JsonConvert.DeserializeObject<List<dtlinstallationteamproject>>(dtlarray);
            var c = JsonConvert.DeserializeObject<List<rosterinstallationteamproject>>(rosterarray);
            DataTable dt;
            dt = lsttodt.ToDataTable(a);
            DataTable dt1;
            dt1 = lsttodt.ToDataTable(b);
            DataTable dt2;
            dt2 = lsttodt.ToDataTable(c);
            DataTable results = m.savepmsprojectinstallationteam(Entrytype, UserId, dt, dt1, dt2);
            JSONresult = JsonConvert.SerializeObject(results);
            return Content(JSONresult, "application/json");



        }

        /// <summary>
        /// projtype is required, while the team, project, date-range and search filters default to
        /// "" and are forwarded as strings.
        /// </summary>
        [HttpGet]
        public ActionResult getpmsprojectsitewiseteamallocationdata(int coid, int boid, string projtype,string teamid="",string projid = "", string fromDate = "", string toDate = "", string search = "")
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmsprojectsitewiseteamallocationdata(coid, boid, projtype, teamid, projid, fromDate, toDate, search);

            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }



        /// <summary>
        /// Looks up one member over an optional date range, with both dates defaulting to "".
        /// </summary>
        [HttpGet]
        public ActionResult checkpmsteammemberexists(int memberid, string fromDate = "", string toDate = "")
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.checkpmsteammemberexists(memberid, fromDate, toDate);

            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }


        /// <summary>
        /// Every filter after userid is optional and reaches pms as a string, "" when left out.
        /// </summary>
        [HttpGet]
        public ActionResult getpmsteamrosterlist(int coid, int boid, int userid, string teamid = "", string monthid = "", string year = "", string statusid = "", string fromDate = "", string toDate = "", string search = "")
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmsteamrosterlist(coid, boid, userid, teamid, monthid, year, statusid, fromDate, toDate, search);

            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }



        /// <summary>
        /// Every id defaults to 0, so a client can leave out member, month, year or project.
        /// </summary>
        [HttpGet]
        public ActionResult getpmsteammemberrosterdata(int coid, int boid,int memberid = 0, int monthid = 0, int year = 0, int projid = 0)
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmsteammemberrosterdata(coid, boid, memberid, monthid, year,projid);

            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// This save receives coid and boid from the client instead of an Entrytype, and pms gets
        /// them along with the roster table.
        /// </summary>
        [HttpPost]
        public ActionResult savepmsteamrosterdata(string coid, string boid, string UserId, string hdrarray)
        {

            string JSONresult;

            pms m = new pms();
           
            var a = JsonConvert.DeserializeObject<List<hdrteamroster>>(hdrarray);
            DataTable dt;
            dt = lsttodt.ToDataTable(a);

            DataTable results = m.savepmsteamrosterdata(coid, boid, UserId, dt);
            JSONresult = JsonConvert.SerializeObject(results);
            return Content(JSONresult, "application/json");
        }



        /// <summary>
        /// The packing-list lookup uses the same pass-through pattern as the other common API
        /// actions, with the original exception rethrown.
        /// </summary>
        public ActionResult getcommonapipackinglist(int coid, int boid, int fyid, int userid)
        {
            pms m = new pms();
            try
            {

                DataSet ds = new DataSet();
                ds = m.getcommonapipackinglist(coid, boid, fyid, userid);
                string JSONresult = string.Empty;
                JSONresult = JsonConvert.SerializeObject(ds);
                return Content(JSONresult, "application/json");
            }
            catch (Exception Ex)
            {
                throw;
            }
            finally
            {

            }


        }




        /// <summary>
        /// Paged packing list with optional search text, which defaults to "".
        /// </summary>
        [HttpGet]
        public ActionResult getpmspackinglist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "")
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmspackinglist(PageNumber, PageSize, sort, sortorder, coid, boid,  search);
            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }



        /// <summary>
        /// The packing-list id is taken as a string.
        /// </summary>
        [HttpGet]
        public ActionResult getpmspackinglistdata(int coid, int boid, string id)
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmspackinglistdata(coid, boid, id);

            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Header and detail arrays become two tables, passed to pms with the header first.
        /// </summary>
        [HttpPost]
        public ActionResult savepmsmasterpackinglist(string Entrytype, string UserId, string hdrarray, string dtlarray)
        {

            string JSONresult;

            pms m = new pms();
            
            var a = JsonConvert.DeserializeObject<List<hdrpackinglistmodel>>(hdrarray);
            var b = JsonConvert.DeserializeObject<List<dtlpackinglistmodel>>(dtlarray);
            DataTable dt;
            dt = lsttodt.ToDataTable(a);
            DataTable dt1;
            dt1 = lsttodt.ToDataTable(b);
            DataTable results = m.savepmsmasterpackinglist(Entrytype, UserId, dt, dt1);
            JSONresult = JsonConvert.SerializeObject(results);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// customerid stays a string and selects that customer's order list.
        /// </summary>
        [HttpGet]
        public ActionResult getcustOAlistforpms(int coid, int boid, int fyid, string customerid)
        {
            pms m = new pms();
            try
            {

                DataSet ds = new DataSet();
                ds = m.getcustOAlistforpms(coid, boid, fyid, customerid);
                string JSONresult = string.Empty;
                JSONresult = JsonConvert.SerializeObject(ds);
                return Content(JSONresult, "application/json");
            }
            catch (Exception Ex)
            {
                throw;
            }
            finally
            {

            }


        }

        /// <summary>
        /// oaid stays a string and selects the work orders under it.
        /// </summary>
        [HttpGet]
        public ActionResult getcustwolistforpms(int coid, int boid, int fyid, string oaid)
        {
            pms m = new pms();
            try
            {

                DataSet ds = new DataSet();
                ds = m.getcustwolistforpms(coid, boid, fyid, oaid);
                string JSONresult = string.Empty;
                JSONresult = JsonConvert.SerializeObject(ds);
                return Content(JSONresult, "application/json");
            }
            catch (Exception Ex)
            {
                throw;
            }
            finally
            {

            }


        }



        /// <summary>
        /// Paged dispatch list, using the same paging arguments as the packing list.
        /// </summary>
        [HttpGet]
        public ActionResult getpmsdispatchpackinglist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "")
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmsdispatchpackinglist(PageNumber, PageSize, sort, sortorder, coid, boid, search);
            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }



        /// <summary>
        /// Returns the tables for one dispatch entry by string id.
        /// </summary>
        [HttpGet]
        public ActionResult getpmsdispatchpackinglistdata(int coid, int boid, string id)
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmsdispatchpackinglistdata(coid, boid, id);

            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// The dispatch header and detail tables are passed to pms in that order.
        /// </summary>
        [HttpPost]
        public ActionResult savepmsdispatchpackinglist(string Entrytype, string UserId, string hdrarray, string dtlarray)
        {

            string JSONresult;

            pms m = new pms();
            
            var a = JsonConvert.DeserializeObject<List<hdrdispatchpackinglistmodel>>(hdrarray);
            var b = JsonConvert.DeserializeObject<List<dtldispatchpackinglistmodel>>(dtlarray);
            DataTable dt;
            dt = lsttodt.ToDataTable(a);
            DataTable dt1;
            dt1 = lsttodt.ToDataTable(b);
            DataTable results = m.savepmsdispatchpackinglist(Entrytype, UserId, dt, dt1);
            JSONresult = JsonConvert.SerializeObject(results);
            return Content(JSONresult, "application/json");
        }


        /// <summary>
        /// The tour lookup is fetched by company, branch, year and user ids and returned as the
        /// serialized DataSet.
        /// </summary>
        public ActionResult getcommonapitour(int coid, int boid, int fyid, int userid)
        {
            pms m = new pms();
            try
            {

                DataSet ds = new DataSet();
                ds = m.getcommonapitour(coid, boid, fyid, userid);
                string JSONresult = string.Empty;
                JSONresult = JsonConvert.SerializeObject(ds);
                return Content(JSONresult, "application/json");
            }
            catch (Exception Ex)
            {
                throw;
            }
            finally
            {

            }


        }




        /// <summary>
        /// Paged tour programme list with an optional search string.
        /// </summary>
        [HttpGet]
        public ActionResult getpmstourprogrammelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "")
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmstourprogrammelist(PageNumber, PageSize, sort, sortorder, coid, boid, search);
            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }



        /// <summary>
        /// Returns the tables for one tour programme by string id.
        /// </summary>
        [HttpGet]
        public ActionResult getpmstourprogrammedata(int coid, int boid, string id)
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmstourprogrammedata(coid, boid, id);

            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// The tour header and detail arrays are saved together in one pms call.
        /// </summary>
        [HttpPost]
        public ActionResult savepmstourprogramme(string Entrytype, string UserId, string hdrarray, string dtlarray)
        {

            string JSONresult;

            pms m = new pms();
           
            var a = JsonConvert.DeserializeObject<List<hdrtourprogrammemodel>>(hdrarray);
            var b = JsonConvert.DeserializeObject<List<dtltourprogrammemodel>>(dtlarray);
            DataTable dt;
            dt = lsttodt.ToDataTable(a);
            DataTable dt1;
            dt1 = lsttodt.ToDataTable(b);
            DataTable results = m.savepmstourprogramme(Entrytype, UserId, dt, dt1);
            JSONresult = JsonConvert.SerializeObject(results);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// The customer-mail lookup follows the same rethrowing pattern as the other common API
        /// actions.
        /// </summary>
        public ActionResult getcommonapicustmail(int coid, int boid, int fyid, int userid)
        {
            pms m = new pms();
            try
            {

                DataSet ds = new DataSet();
                ds = m.getcommonapicustmail(coid, boid, fyid, userid);
                string JSONresult = string.Empty;
                JSONresult = JsonConvert.SerializeObject(ds);
                return Content(JSONresult, "application/json");
            }
            catch (Exception Ex)
            {
                throw;
            }
            finally
            {

            }


        }
        /// <summary>
        /// Paged customer-mail list with an optional search string.
        /// </summary>
        [HttpGet]
        public ActionResult getpmscustmaillist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "")
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmscustmaillist(PageNumber, PageSize, sort, sortorder, coid, boid, search);
            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }



        /// <summary>
        /// Returns the tables for one customer-mail entry by string id.
        /// </summary>
        [HttpGet]
        public ActionResult getpmscustmaildata(int coid, int boid, string id)
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmscustmaildata( coid, boid, id);

            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// A single array of hdrcustmailmodel objects is converted and saved.
        /// </summary>
        [HttpPost]
        public ActionResult savepmscustmail(string Entrytype, string UserId, string hdrarray)
        {

            string JSONresult;

            pms m = new pms();
            
            var a = JsonConvert.DeserializeObject<List<hdrcustmailmodel>>(hdrarray);
            DataTable dt;
            dt = lsttodt.ToDataTable(a);

            DataTable results = m.savepmscustmail(Entrytype, UserId, dt);
            JSONresult = JsonConvert.SerializeObject(results);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Search defaults to "" and narrows the customer list that pms returns.
        /// </summary>
        [HttpGet]
        public ActionResult getcustomersforcustmail(int coid, int boid, string search = "")
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getcustomersforcustmail(coid, boid, search);
            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// customerid is passed as a string to fetch that customer's projects.
        /// </summary>
        [HttpGet]
        public ActionResult getcustomerwiseproject(int coid, int boid, string customerid)
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getcustomerwiseproject(coid, boid, customerid);

            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }




        /// <summary>
        /// Returns the reply history stored for one id.
        /// </summary>
        [HttpGet]
        public ActionResult getreplyhistory(int coid, int boid, string id)
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getreplyhistory(coid, boid, id);

            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Stores each posted file in a folder keyed by refid, named after its form field, and
        /// records it through pms together with replyrecdon and remarks.
        /// </summary>
        [HttpPost]
        public ActionResult savereplyhistoryFile(string module, string form, string refid, string osservertype, string replyrecdon, string remarks, string tablename, string imagesArray, string refparentid=null)
        {
            pms m = new pms();
            string uploadpath = "";
            
            var path = "";
            try
            {
                //Get files from collection
                for (int i = 0; i < Request.Form.Files.Count; i++)
                {
                    var file = Request.Form.Files[i];
                    // Example: module "pms", form "mail" and refid "40" give
                    // "QuamelinImages/pms/mail/40/". Unlike the other uploads, there is no
                    // per-file folder level here.
                    string dirFile = "QuamelinImages/" + module + "/" + form + "/" + refid + "/";
                    if (!CommonFunctions.IsInsideFolder("QuamelinImages/", dirFile) || !CommonFunctions.IsInsideFolder("QuamelinImages/", Path.Combine(dirFile, ContentDispositionHeaderValue.Parse(file.ContentDisposition).Name.Trim('"'))))
                    {
                        return Json("Upload Failed: invalid path");
                    }

                    if (osservertype == "Linux")
                    {

                        path = System.AppDomain.CurrentDomain.BaseDirectory.Substring(0, System.AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));
                    }
                    else
                    {
                        path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    }

                    uploadpath = Path.Combine(path + dirFile);

                    if (!Directory.Exists(uploadpath))
                    {
                        Directory.CreateDirectory(uploadpath);
                    }
                    if (file.Length > 0)
                    {

                        // As in the other uploads, the stored name is the form field name, so two
                        // files posted under the same field name write over each other.
                        string filename = ContentDispositionHeaderValue.Parse(file.ContentDisposition).Name.Trim('"');
                        var filepath = Path.Combine(uploadpath, filename);
                        using (FileStream fs = new FileStream(filepath, FileMode.Create))
                        {
                            file.CopyTo(fs);
                            // The pms record is written right after the copy, inside the using
                            // block, so a failure here leaves the file on disk.
                            m.savereplyhistoryFile("Insert", "1", filename, filepath, refid, replyrecdon, remarks, tablename);
                        }
                    }

                }
                return Json("Upload Success." + uploadpath);

            }
            catch (System.Exception ex)
            {
                return Json("Upload Failed: " + ex.Message);
            }
        }



        /// <summary>
        /// projid defaults to null, so the duplicate check can run both for a new project and for
        /// an existing one.
        /// </summary>
        [HttpGet]
        public ActionResult checkduplicateproject(string partyid, string oaid, string projectname, string projid = null)
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.checkduplicateproject(partyid, oaid, projectname, projid);
            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }


        /// <summary>
        /// Both dates are required strings and are forwarded as the client sends them.
        /// </summary>
        [HttpGet]
        public ActionResult getpmscheckmemberroster(int memberid, string fromdate, string todate)
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.getpmscheckmemberroster(memberid, fromdate, todate);
            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }




        /// <summary>
        /// The three values go to pms unchanged, and the response is whatever DataSet pms returns.
        /// </summary>
        [HttpGet]
        public ActionResult verifyeditproject(string coid,  string boid,string pswd)
        {
            pms m = new pms();
            DataSet ds = new DataSet();
            ds = m.verifyeditproject( coid, boid,pswd);
            string JSONresult;
            JSONresult = JsonConvert.SerializeObject(ds);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Loads SMTP settings through pms, builds an HTML message with an optional CC and one
        /// optional attachment, and sends it with SSL.
        /// </summary>
        [HttpPost]
        public ActionResult SendPMSEmail(string mailto = "", string CC = "", string subject = "", string Message = "",string Attachment = "", string userid = "")
        {
            string SmtpHost = "";
            int SmtpPort = 0;
            string From = "";
            string Password = "";
            pms m1 = new pms();
            // Settings are fetched by a fixed key, and the first row supplies host, port, sender
            // and password in columns 2 to 5. With no rows, dr1[0] throws
            // IndexOutOfRangeException.
            DataSet ds1 = m1.getemaildetail("1054");
            DataRow[] dr1 = ds1.Tables[0].Select();

            SmtpHost = dr1[0].ItemArray[2].ToString();
            // A DBNull port makes Convert.ToInt32 throw InvalidCastException before any message is
            // built.
            SmtpPort = Convert.ToInt32(dr1[0].ItemArray[3]);
            From = dr1[0].ItemArray[4].ToString();
            Password = dr1[0].ItemArray[5].ToString();

            string uploadedFiles1 = "";
            string uploadedFiles2 = "";
            using (MailMessage mm = new MailMessage())
            {

                mm.From = new MailAddress(From);
                // MailAddressCollection.Add accepts a comma-separated list, so several recipients
                // fit in mailto. An empty mailto throws ArgumentException.
                mm.To.Add(mailto);
                if (!string.IsNullOrEmpty(CC))
                {
                    mm.CC.Add(CC);
                }
                mm.Subject = subject;

                mm.IsBodyHtml = true;
                mm.Body = Message;
                if (!string.IsNullOrEmpty(Attachment))
                {
                    // Only the file name part of Attachment is kept. "x/y/quote.pdf" becomes
                    // "UploadedFiles/Attachments/quote.pdf", resolved against the process working
                    // directory.
                    mm.Attachments.Add(new Attachment(Path.Combine("UploadedFiles/Attachments", Path.GetFileName(Attachment))));
                }

                using (SmtpClient smtp = new SmtpClient(SmtpHost))
                {
                    smtp.Host = SmtpHost;
                    smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                    smtp.Port = SmtpPort;
                    var cred = new NetworkCredential();
                    cred.UserName = From;
                    cred.Password = Password;
                    smtp.UseDefaultCredentials = false;
                    // Credentials come from the settings row, and the sender address doubles as
                    // the login name.
                    smtp.Credentials = new NetworkCredential(From, Password);
                    smtp.EnableSsl = true;
                    // This sets a process-wide static that affects every later request made
                    // through ServicePointManager, not just this send.
                    ServicePointManager.Expect100Continue = false;
                    try
                    {
                        // A send failure is thrown back to the caller, so the success reply below
                        // is only reached after Send returns.
                        smtp.Send(mm);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }

                }
            }
            // The body is the plain text as written, not a JSON-encoded string, even though the
            // content type says application/json.
            return Content("Email Sent Successfully", "application/json");
        }

        /// <summary>
        /// Sends one message with the given SMTP settings and returns "Done" or "Error" instead of
        /// throwing. It supports several CCs, a reply-to address and an optional file from the
        /// attachments folder.
        /// </summary>
        public string SendOutBoxEmail(
            string SmtpHost,
            int SmtpPort,
            string From,
            string Password,
            string Email,
            string cc, //CC just Concatenate for multiple CC address
            string replyto,
            string replytoname,
            string subject,
            string msgbody = "",
            string filename = ""
            )
        {
                string path = "UploadedFiles/Attachments";
                string result = "";
            string uploadpath = "";
                // Path.Combine with an empty first part returns the second, so filepath becomes
                // "UploadedFiles/Attachments/<filename>" relative to the working directory.
                string uploadpath2 = Path.Combine(uploadpath, path);
                string filename1 = filename;
                string filepath = Path.Combine(uploadpath2, filename1);
            try
            {

                using (MailMessage mm = new MailMessage())
                {


                    // replytoname serves as the sender's display name as well as the reply-to
                    // name.
                    mm.From = new MailAddress(From, replytoname);
                    mm.To.Add(Email);


                    mm.Subject = subject;


                    // The HTML goes in both as an alternate view and as Body, so clients that
                    // choose between views still get the HTML version.
                    AlternateView htmlView = AlternateView.CreateAlternateViewFromString(msgbody, null, MediaTypeNames.Text.Html);
                    mm.AlternateViews.Add(htmlView);
                    mm.IsBodyHtml = true;
                    mm.Body = msgbody;

                    // If any pdf attachment is added then attach with email
                    if (filename != "" && replyto != null)
                    {
                        // The file is attached only when filename is non-empty and replyto is not
                        // null. With a filename but a null replyto, the message goes out with no
                        // attachment.
                        Attachment attachment = new Attachment(filepath, MediaTypeNames.Application.Octet);
                        ContentDisposition disposition = attachment.ContentDisposition;
                        // The disposition dates are copied from the file system, so the recipient
                        // sees the stored file's own timestamps.
                        disposition.CreationDate = System.IO.File.GetCreationTime(filepath);
                        disposition.ModificationDate = System.IO.File.GetLastWriteTime(filepath);
                        disposition.ReadDate = System.IO.File.GetLastAccessTime(filepath);

                        mm.Attachments.Add(attachment);

                    }

                    string[] ccemail = cc.Split(';');

                    foreach (string ccEmail in ccemail)
                    {
                        if (ccEmail.Length > 0)
                        {
                            mm.CC.Add(new MailAddress(ccEmail));
                        }

                    }


                    // A reply-to header is added only when replyto has a value, and it reuses
                    // replytoname as its display name.
                    if (replyto != "" && replyto != null)
                    {
                        mm.ReplyToList.Add(new MailAddress(replyto, replytoname));
                    }



                    //Sending SMTP Mail
                    using (SmtpClient smtp = new SmtpClient())
                    {
                        smtp.Host = SmtpHost;
                        smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                        smtp.Port = SmtpPort;
                        var cred = new NetworkCredential();
                        cred.UserName = From;
                        cred.Password = Password;
                        smtp.UseDefaultCredentials = false;
                        smtp.Credentials = cred;
                        smtp.EnableSsl = true;
                        smtp.Send(mm);
                        // "Done" is set only once Send has returned without an exception.
                        result = "Done";
                    }
                }


            }
            catch (Exception err)
            {
                // Every failure, from a bad address and a missing attachment to a refused
                // connection, becomes the same "Error" string with no detail.
                result = "Error";
            }

            return result;
        }

        /// <summary>
        /// Sends a plain-text message from a fixed sender, using host and port from the "SendGmail"
        /// configuration section and a 20000 ms (20 s) timeout. It then returns a constant JSON
        /// string.
        /// </summary>
        public ActionResult SendGmail(string token, string toEmail, string body, string subject)
        {
            MailAddress fromAddress = new MailAddress("pms.mailer@mail.example", "PMS Mailer");
            // The recipient's display name is the address itself. An invalid toEmail throws
            // FormatException here, before the try block starts.
            MailAddress toAddress = new MailAddress(toEmail, toEmail);


            try
            {
                // A missing or non-numeric Port value makes int.Parse throw, and the catch below
                // rethrows it.
                var settings = ((IConfiguration)HttpContext.RequestServices.GetService(typeof(IConfiguration))).GetSection("SendGmail");
                var smtpClient = new SmtpClient
                {
                    Host = settings["Host"],
                    Port = int.Parse(settings["Port"]),
                    EnableSsl = true,
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    Credentials = new NetworkCredential(fromAddress.Address, "<SMTP_PASSWORD>"),
                    Timeout = 20000
                };
                using (var message = new MailMessage(fromAddress, toAddress)
                {
                    Subject = subject,
                    Body = body
                })
                {
                    // The body is sent as plain text because IsBodyHtml keeps its default of
                    // false.
                    smtpClient.Send(message);
                }
                string JSONresult = string.Empty;
                JSONresult = "Sample User";
                // Serializing the string wraps it in quotes, so the client receives "Sample User"
                // as a JSON string literal.
                JSONresult = JsonConvert.SerializeObject(JSONresult);
                return Content(JSONresult, "application/json");
            }
            catch (Exception ex)
            {
                throw;
            }

        }




    }
}
