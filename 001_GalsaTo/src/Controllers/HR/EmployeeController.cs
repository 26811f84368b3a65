/*
 * Serves employee records and their files. List and detail reads pass paging, ids and filters to a
 * new Employee business object and return its DataSet as JSON. SaveEmployee turns eleven
 * JSON-array strings into DataTables and saves them in one InsertUpdateemployee call. The two
 * upload actions write each posted file under a QuamelinImages/module/form/empid folder and record
 * its name and path with InsertUpdateEmployeeinfo, and DownloadFile opens a file from the same
 * folder layout. Each built path goes through EnsureUnderRoot before use, so a path that
 * IsInsideFolder rejects ends the request with an exception instead of being opened.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer;
using System.Data;
using GalsaTo.BusinessLayer.HR;
using System.Net.Http.Headers;
using Microsoft.Extensions.Hosting;

namespace GalsaTo.Controllers.HR
{
    /// <summary>
    /// Derives from Controller, which supplies the Json() helper that the upload actions return.
    /// </summary>
    [Produces("application/json")]
    [Route("api/HR/[controller]/[action]")]
    public class EmployeeController : Controller
    {
      
        /// <summary>
        /// Same pass-through shape as the appraisal common call, backed by Employee.GetCommonApi.
        /// </summary>
        [HttpGet()]
        public ActionResult getcommonapi(int coid, int boid, int fyid, int userid)
        {
            Employee emp = new Employee();
            DataSet ds = emp.GetCommonApi(coid, boid, fyid, userid);
            string resultresp;
            resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(resultresp, "application/json");

        }


        /// <summary>
        /// sort, sortorder and search default to empty strings when they are missing from the
        /// query, and a further empty string is always passed as the last argument of
        /// Getemployeelist.
        /// </summary>
        [HttpGet()]
        public ActionResult Getemployeelist(int PageNumber, int PageSize,
            string coid, string boid, string sort = "", string sortorder = "", string search = "")
        {
            Employee em = new Employee();
            DataSet ds = em.Getemployeelist(PageNumber, PageSize, coid, boid,
                sort, sortorder, search,"");
            
            string resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(resultresp, "application/json");
        }

        /// <summary>
        /// Each of the eleven JSON strings must be array text, because each is read as a List of
        /// its row class. All of them are deserialized before the single InsertUpdateemployee call,
        /// so one malformed array fails the request before the save call runs.
        /// </summary>
        [HttpPost()]
        public ActionResult SaveEmployee(string statementtype, string employee,
            string employeehealth, string divyang, string emp_splstatus, 
            string empeducation, string empexperience, string empdependants, 
            string empreferals, string empassets, string salaryarray, string emptraining,
            string coid, string boid, string fyid, string userid,string flag)
        {
            List<employeedtl> empdtl = JsonConvert.DeserializeObject<List<employeedtl>>(employee);
            List<emphealthcard> hcard = JsonConvert.DeserializeObject<List<emphealthcard>>(employeehealth);
            List<divyang> divyangls = JsonConvert.DeserializeObject<List<divyang>>(divyang);
            List<emp_splstatus> empsplls = JsonConvert.DeserializeObject<List<emp_splstatus>>(emp_splstatus);
            List<empeducation> empedu = JsonConvert.DeserializeObject<List<empeducation>>(empeducation);
            List<empexperience> empexp = JsonConvert.DeserializeObject<List<empexperience>>(empexperience);
            List<empdependant> empdepend = JsonConvert.DeserializeObject<List<empdependant>>(empdependants);
            List<empreferral> empref = JsonConvert.DeserializeObject<List<empreferral>>(empreferals);
            List<empassets> empassetls = JsonConvert.DeserializeObject<List<empassets>>(empassets);
            List<Salarydtl> sals = JsonConvert.DeserializeObject<List<Salarydtl>>(salaryarray);
            List<trainingrecords> emptrainls = JsonConvert.DeserializeObject<List<trainingrecords>>(emptraining);
            
            CommonFunctions commonFunctions = new CommonFunctions();

            Employee application = new Employee();
            DataTable dtemp = commonFunctions.ToDataTable(empdtl);
            DataTable dtehealthcard = commonFunctions.ToDataTable(hcard);
            DataTable dtdivyang = commonFunctions.ToDataTable(divyangls);
            DataTable dtempspl = commonFunctions.ToDataTable(empsplls);
            DataTable dtempedu = commonFunctions.ToDataTable(empedu);
            DataTable dtempexp = commonFunctions.ToDataTable(empexp);
            DataTable dtempdepend = commonFunctions.ToDataTable(empdepend);
            DataTable dtempref = commonFunctions.ToDataTable(empref);
            DataTable dtempass = commonFunctions.ToDataTable(empassetls);
            DataTable dtsal = commonFunctions.ToDataTable(sals);
            DataTable dtemptraining = commonFunctions.ToDataTable(emptrainls);

            // statementtype and flag are forwarded unchanged with the tables and ids, and the
            // returned table is sent back as JSON.
            DataTable DtEmpcode = 
                application.InsertUpdateemployee(statementtype, dtemp,
                dtehealthcard, dtdivyang, dtempspl, dtempedu, dtempexp, dtempdepend, 
                dtempref,dtempass,dtsal,dtemptraining, coid, boid, fyid, userid,flag);

            string resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject(DtEmpcode);
            return Content(resultresp, "application/json");
        }

        /// <summary>
        /// All identifiers arrive as strings and are forwarded as they are to getemployeedata.
        /// </summary>
        [HttpGet()]
        public ActionResult GetEmployeeData(string coid, string boid, string userid, string fyid, string empid)
        {
            Employee emp = new Employee();
            DataSet ds = emp.getemployeedata(coid, boid, userid, fyid, empid);
            string resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(resultresp, "application/json");
        }

        /// <summary>
        /// Has no HTTP verb attribute, so attribute routing matches it for any method. The files
        /// are read from Request.Form.Files, which requires a form content type such as
        /// multipart/form-data.
        /// </summary>
        public ActionResult Uploadempimage(string module, string form, string empid, string coid, string boid, string fyid,
            string userid, string osservertype, string imagesArray, string statementtype)
        {
            Employee emp = new Employee();
            String path = "";
            string currentDirectory = "";
            String serverpath = "";
            
            try
            {
                for (int i = 0; i < Request.Form.Files.Count; i++)
                {
                    IFormFile file = Request.Form.Files[i];

                    string folderName = "QuamelinImages/"+ module +"/"+ form +"/"+ empid + "/";
                    // On Linux the root is the part of BaseDirectory before the first "galsato/".
                    // For example, /srv/galsato/bin/ gives /srv/, which leads to the folder
                    // /srv/QuamelinImages/HR/Employee/42/. If "galsato/" is absent, IndexOf
                    // returns -1 and Substring throws, which the catch turns into an "Upload
                    // Failed" reply. Any other osservertype uses the desktop folder of the account
                    // running the server.
                    if(osservertype == "Linux")
                    {
                        serverpath = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));
                    }
                    else
                    {
                        serverpath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    }

                    // Path.Combine with a single argument returns it unchanged, so the folder path
                    // is plain concatenation. EnsureUnderRoot throws UnauthorizedAccessException
                    // when CommonFunctions.IsInsideFolder does not place the result under the
                    // QuamelinImages root.
                    currentDirectory = EnsureUnderRoot(serverpath + "QuamelinImages/", Path.Combine(serverpath + folderName));

                    if (!System.IO.Directory.Exists(currentDirectory))
                    {
                        Directory.CreateDirectory(currentDirectory);
                    }

                    // Zero-length parts are skipped: the folder has already been created, but no
                    // file or record is written for them.
                    if (file.Length > 0)
                    {
                        // The name comes from the part's Content-Disposition header with
                        // surrounding quotes trimmed, so the client supplies it. It is checked
                        // again after being combined with the folder because Path.Combine returns
                        // the second argument alone when that argument is rooted.
                        string fileName = ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"');

                        path = EnsureUnderRoot(serverpath + "QuamelinImages/", Path.Combine(currentDirectory, fileName));
                        // FileMode.Create overwrites any existing file with the same name in that
                        // folder. The Employee record is written only after CopyTo returns, so a
                        // failed copy leaves no record.
                        using (var fileStream = new FileStream(path, FileMode.Create))
                        {  
                            file.CopyTo(fileStream);

                            emp.InsertUpdateEmployeeinfo(statementtype, "1", fileName, path, empid, coid, boid, fyid);
                        }
                    }
                }
                // The reply is a JSON string, not an object, and names only the last folder used.
                // When no files are posted it is just "Upload Success.".
                return Json("Upload Success." + currentDirectory);
            }
            catch (Exception ex)
            {
                // Every failure, including a rejected path, comes back through Json() with status
                // 200 and the exception message, so clients must read the text to tell success
                // from failure.
                return Json("Upload Failed: " + ex.Message);
            }
        }


        /// <summary>
        /// Runs the same steps as Uploadempimage, with the same QuamelinImages root, the same
        /// InsertUpdateEmployeeinfo call and the same reply texts. A change to the folder layout or
        /// to the checks must be made in both to keep them matching.
        /// </summary>
        public ActionResult Uploadempdocument(string module, string form, string empid, string coid, string boid, string fyid,
            string userid, string osservertype, string imagesArray, string statementtype)
        {
            Employee emp = new Employee();
            String path = "";
            string currentDirectory = "";
            String serverpath = "";

            try
            {
                for (int i = 0; i < Request.Form.Files.Count; i++)
                {
                    IFormFile file = Request.Form.Files[i];

                    string folderName = "QuamelinImages/" + module + "/" + form + "/" + empid + "/";
                    if (osservertype == "Linux")
                    {
                        serverpath = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));
                    }
                    else
                    {
                        serverpath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    }

                    currentDirectory = EnsureUnderRoot(serverpath + "QuamelinImages/", Path.Combine(serverpath + folderName));

                    if (!System.IO.Directory.Exists(currentDirectory))
                    {
                        Directory.CreateDirectory(currentDirectory);
                    }

                    if (file.Length > 0)
                    {
                        string fileName = ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"');

                        path = EnsureUnderRoot(serverpath + "QuamelinImages/", Path.Combine(currentDirectory, fileName));
                        using (var fileStream = new FileStream(path, FileMode.Create))
                        {
                            file.CopyTo(fileStream);

                            emp.InsertUpdateEmployeeinfo(statementtype, "1", fileName, path, empid, coid, boid, fyid);
                        }
                    }
                }
                return Json("Upload Success." + currentDirectory);
            }
            catch (Exception ex)
            {
                return Json("Upload Failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the upload folder layout with RefNo in the empid position and opens fileName
        /// there for reading. ASP.NET Core writes the returned FileStream to the response through
        /// its stream output formatter. Nothing is caught, so a rejected path, a missing file or a
        /// failed Linux root lookup surfaces as an unhandled exception instead of a JSON message.
        /// </summary>
        [HttpGet]
        public async Task<FileStream> DownloadFile(string url, string fileName, string osservertype, string module, string form, string RefNo)
        {

            String path = "";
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
            string newPath  = Path.Combine(currentDirectory);

            // Only the final combined path is checked. That check also covers a rooted fileName,
            // which Path.Combine would return on its own.
            newPath = EnsureUnderRoot(path + "QuamelinImages/", Path.Combine(newPath, fileName));
            return new FileStream(newPath, FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// Takes the same parameters and defaults as Getemployeelist, served by
        /// getemployeelistreports.
        /// </summary>
        [HttpGet()]
        public ActionResult getemployeelistforreports(int PageNumber, int PageSize,
           string coid, string boid, string sort = "", string sortorder = "", string search = "")
        {
            Employee em = new Employee();
            DataSet ds = em.getemployeelistreports(PageNumber, PageSize, coid, boid,
                sort, sortorder, search, "");

            string resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(resultresp, "application/json");
        }

        /// <summary>
        /// Returns candidate unchanged when CommonFunctions.IsInsideFolder places it inside root,
        /// and otherwise throws UnauthorizedAccessException. Callers use the return value, so the
        /// check sits inline where each path is built.
        /// </summary>
        private static string EnsureUnderRoot(string root, string candidate)
        {
            if (!CommonFunctions.IsInsideFolder(root, candidate))
            {
                throw new UnauthorizedAccessException("Path is outside the allowed folder.");
            }
            return candidate;
        }
    }
}
