/*
 * Stores and serves files on the server's disk under a QuamelinImages/{module}/{form}/{ref}/
 * folder tree, and records uploaded file details through BusinessLayer.Masters.CommonMasters. Each
 * action picks its base folder from osservertype: on "Linux" it is the part of the app's base
 * directory before "galsato/", and otherwise it is the user's desktop folder. Each path used to
 * open, read or create a file or folder first goes through EnsureUnderRoot, so a path that
 * CommonFunctions.IsInsideFolder rejects ends the action with UnauthorizedAccessException.
 * Download actions let exceptions escape, while upload actions catch them and answer with an
 * "Upload Failed" JSON string. ListtoDataTable separately turns a list of objects into a
 * DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Session;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;

namespace GalsaTo.Controllers
{
    /// <summary>
    /// Actions are reached as api/Common/{ActionName}, and the CORS policy registered as
    /// AllowAnyOrigin applies to the whole controller.
    /// </summary>
    [Produces("application/json")]
    [Route("api/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class CommonController : Controller
    {
        /// <summary>
        /// Opens the stored file read-only and hands the open FileStream back for the framework to
        /// send. The method is marked async but awaits nothing, so it completes synchronously.
        /// </summary>
        [HttpGet, HttpPost]
        public async Task<FileStream> DownloadFile(string url, string fileName, string osservertype,string module,string form ,string RefNo)
        {
			try
			{
                string path = "";
                // module, form and RefNo are inserted as given, e.g. module "hr", form "leave",
                // RefNo "42" gives "QuamelinImages/hr/leave/42/".
                string filepath = "QuamelinImages/" + module + "/" + form + "/" + RefNo + "/";
                if (osservertype=="Linux")
                {
                    // IndexOf is case-sensitive and returns -1 when "galsato/" is absent, and
                    // Substring then throws ArgumentOutOfRangeException. With base
                    // "/srv/apps/galsato/bin/" the result is "/srv/apps/".
                    path = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));
                }
				else
				{
                    // Any value other than exactly "Linux", including null, takes this branch.
                    path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                }                

                string currentDirectory = Path.Combine(path+ filepath);
                string newPath = Path.Combine(currentDirectory);
                // Path.Combine returns fileName alone when fileName is rooted, so the check is
                // made on the combined result rather than on the folder.
                newPath = EnsureUnderRoot(path + "QuamelinImages/", Path.Combine(newPath, fileName));
                // FileMode.Open throws when the file or folder does not exist. The stream stays
                // open because it is the return value.
                var result = new FileStream(newPath, FileMode.Open, FileAccess.Read);

                return result;
            }
			catch (Exception)
			{

				// Rethrows without wrapping, keeping the original stack trace, so the exception
				// leaves the action as thrown.
				throw;
			}
           
        }
        /// <summary>
        /// Uses the same path rules as DownloadFile, but reads the whole file into memory and
        /// returns it as a file download.
        /// </summary>
        [HttpGet]
        public IActionResult Getfiles(string url, string fileName, string osservertype, string module, string form, string RefNo)
        {
            try
            {
                string path = "";
                string filepath = "QuamelinImages/" + module + "/" + form + "/" + RefNo + "/";
                if (osservertype == "Linux")
                {
                    path = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));
                }
                else
                {
                    path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                }

                string currentDirectory = Path.Combine(path + filepath);
                string newPath = Path.Combine(currentDirectory);
                // A null fileName is replaced with "", which makes the combined path name the
                // RefNo folder itself.
                newPath = EnsureUnderRoot(path + "QuamelinImages/", Path.Combine(newPath, fileName ?? ""));
                byte[] fileBytes = System.IO.File.ReadAllBytes(newPath);
               
                // The content type is always application/pdf, whatever the file's extension, and
                // fileName becomes the download name.
                return File( fileBytes, "application/pdf",fileName);
            }
            catch (Exception)
            {

                throw;
            }

        }
        /// <summary>
        /// Saves every non-empty file in the multipart form under
        /// QuamelinImages/{module}/{form}/{refid}/, then writes one record per entry of the
        /// imagesArray JSON through CommonMasters.InsertUpdatefileinfo. The records come from
        /// imagesArray, not from the files actually saved.
        /// </summary>
        [HttpPost]
        public ActionResult UploadFile(string statementtype, string module, string form, string refid, string osservertype, string remarks, string tablename,string imagesArray,string refparentid=null)
        {
            BusinessLayer.Masters.CommonMasters Common = new BusinessLayer.Masters.CommonMasters();
            string filepath = "";
            string fullPath = "";
            string fileName1 = "";
            string row_noId = "";
            List<imagesArraymodel> imagesarr = new List<imagesArraymodel>();
            // Deserialization sits outside the try, so malformed JSON throws out of the action
            // instead of producing an "Upload Failed" reply. A null or empty imagesArray leaves
            // the list empty, and then no records are written.
            if (imagesArray != "" && imagesArray!=null)
			{
                imagesarr=JsonConvert.DeserializeObject<List<imagesArraymodel>>(imagesArray);
            }
            try
            {
                string filepath1 = "QuamelinImages/" + module + "/" + form + "/" + refid + "/";

                for (int i = 0; i < Request.Form.Files.Count; i++)
                {
                    var file = Request.Form.Files[i];
                    if (osservertype == "Linux")
                    {
                        fullPath = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));
                    }
                    else
                    {
                        fullPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    }                   
                        // filepath1 is joined by plain concatenation, e.g. "/srv/apps/" +
                        // "QuamelinImages/hr/leave/42/". The folder is checked and created before
                        // the length test, so even a zero-length file leaves the folder behind.
                        filepath = EnsureUnderRoot(fullPath + "QuamelinImages/", Path.Combine(fullPath + filepath1));
                        if (!System.IO.Directory.Exists(filepath))
                        {
                            System.IO.Directory.CreateDirectory(filepath);
                        }
                        // Empty parts are skipped without error.
                        if (file.Length > 0)
                        {
                        fileName1 = ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName;
                        if (refparentid!=null &&  fileName1 != null)
                        {
                            fileName1 = fileName1.Trim('"');
                        }
                            else
                        {
                            fileName1 = null;
                        }
                            // The stored name comes from the part's form field Name, not its
                            // FileName, with surrounding quotes removed. The client therefore has
                            // to send the intended file name as the field name.
                            var fileName = ContentDispositionHeaderValue.Parse(file.ContentDisposition).Name.Trim('"');
                            var fullFilePath = EnsureUnderRoot(filepath, Path.Combine(filepath, fileName));
                            // FileMode.Create overwrites an existing file of the same name.
                            using (var stream = new FileStream(fullFilePath, FileMode.Create))
                            {
                                file.CopyTo(stream);
                        }
                        
                        }
                   
                   
                }
                // filepath holds the folder from the last loop pass. When the request has no files
                // it stays "", and the stored path is then just item.imageinfo.
                foreach (var item in imagesarr)
                {
                    var fileName = Path.Combine(filepath, item.imageinfo);
                    row_noId = item.srno;
                    // statementtype, tablename and refparentid pass straight through, and each
                    // item's srno supplies the row number.
                    Common.InsertUpdatefileinfo(statementtype, "1", item.imageinfo, fileName, refid, item.remarks, tablename, refparentid, row_noId);            
                }

                // Success and failure both return HTTP 200 with a JSON string, so callers tell
                // them apart by the "Upload Success." or "Upload Failed: " prefix.
                return Json("Upload Success."+filepath);
            }
            catch (Exception ex)
            {
                return Json("Upload Failed: " + ex.Message);
            }
        }
        /// <summary>
        /// Works like UploadFile, but records each file right after saving it, using "Insert" and
        /// the file's own saved path instead of a separate image list.
        /// </summary>
        [HttpPost]
        public ActionResult UploadAppraisalFile(string module, string form, string refid, string userid,  string osservertype, string tablename, string remarks, string type=null)
        {
            BusinessLayer.Masters.CommonMasters Common = new BusinessLayer.Masters.CommonMasters();
            string filepath = "";
            string fullPath="";
            try
            {
                for (int i = 0; i < Request.Form.Files.Count; i++)
                {
                    var file = Request.Form.Files[i];
                    string filepath1 = "QuamelinImages/" + module + "/" + form + "/" + refid + "/";
                    if (osservertype == "Linux")
                    {
                        fullPath = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));
                    }
                    else
                    {
                        fullPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    }
                    filepath = EnsureUnderRoot(fullPath + "QuamelinImages/", Path.Combine(fullPath + filepath1));
                    if (!System.IO.Directory.Exists(filepath))
                    {
                        System.IO.Directory.CreateDirectory(filepath);
                    }
                    if (file.Length > 0)
                    {
                        var fileName = ContentDispositionHeaderValue.Parse(file.ContentDisposition).Name.Trim('"');
                        var fullFilePath = EnsureUnderRoot(filepath, Path.Combine(filepath, fileName));
                        using (var stream = new FileStream(fullFilePath, FileMode.Create))
                        {
                            file.CopyTo(stream);
                            // The record is written inside the using block after CopyTo finishes.
                            // If the insert throws, the file stays on disk and the reply is
                            // "Upload Failed".
                            Common.InsertUpdateappriasalfileinfo("Insert", "1", fileName, fullFilePath, tablename,remarks,type);
                        }
                    }
                }
                return Json("Upload Success." + filepath);
            }
            catch (Exception ex)
            {
                return Json("Upload Failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns target unchanged when CommonFunctions.IsInsideFolder(root, target) is true, and
        /// otherwise throws UnauthorizedAccessException("Invalid file path."). The upload actions
        /// turn this into an "Upload Failed: Invalid file path." reply, while the download actions
        /// let it propagate.
        /// </summary>
        private static string EnsureUnderRoot(string root, string target)
        {
            if (!CommonFunctions.IsInsideFolder(root, target))
            {
                throw new UnauthorizedAccessException("Invalid file path.");
            }
            return target;
        }

       

    }
    public class ListtoDataTable
    {
        [EnableCors("AllowAnyOrigin")]
       
        public DataTable ToDataTable<T>(List<T> items)
        {
            // The table is named after T, e.g. a List<Employee> gives a table called "Employee".
            DataTable dataTable = new DataTable(typeof(T).Name);

            //Get all the properties  
            PropertyInfo[] Props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // Columns are added by name only, so each one takes DataColumn's default type, string.
            foreach (PropertyInfo prop in Props)
            {
                //Setting column names as Property names
                dataTable.Columns.Add(prop.Name);
            }
            // An empty list yields a table that has the columns and no rows.
            foreach (T item in items)
            {
                // Values are filled in the same Props order used for the columns. Reusing that one
                // array keeps each value under its own column, even though GetProperties does not
                // promise a fixed order.
                var values = new object[Props.Length];
                for (int i = 0; i < Props.Length; i++)
                {
                    //inserting property values to datatable rows
                    values[i] = Props[i].GetValue(item, null);
                }
                dataTable.Rows.Add(values);
            }
            return dataTable;
        }
    }
}
