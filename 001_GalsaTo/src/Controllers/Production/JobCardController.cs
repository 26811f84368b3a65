/*
 * Exposes HTTP endpoints for job cards, movement card templates, job movement cards and furnace
 * planning. Most GET actions create a fresh jobcard business object, pass their query values
 * through unchanged, and return the resulting DataSet serialized by Json.NET. Each save action
 * receives JSON arrays as string parameters and deserializes them into the DTO classes declared at
 * the end of the file. CommonFunctions.ToDataTable then turns each list into a DataTable, and the
 * business save method's returned DataTable is sent back as JSON. The getenquirylist action
 * instead reads marketing enquiries, writes them into an Excel workbook through Office interop,
 * saves a copy and streams that copy back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.IO;
using GalsaTo.BusinessLayer.Production;
using GalsaTo.BusinessLayer;
using Microsoft.AspNetCore.Cors;
using Microsoft.Office.Interop.Excel;
using System.Reflection;
using Excel = Microsoft.Office.Interop.Excel;
using DataTable = System.Data.DataTable;
using Range = Microsoft.Office.Interop.Excel.Range;

namespace GalsaTo.Controllers.Production
{
    /// <summary>
    /// The action name becomes the last route segment, so a call looks like GET
    /// api/Production/JobCard/getjobdata?userid=5&amp;jobid=12; EnableCors applies the policy named
    /// AllowAnyOrigin to every action here.
    /// </summary>
    [Route("api/Production/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    [Produces("application/json")]
    public class JobCardController : ControllerBase
    {
        /// <summary>
        /// These interop handles are used only by getenquirylist, which sets them while it runs and
        /// nulls the workbook and sheet once they are closed.
        /// </summary>
        private Workbook mWorkBook;
        private Sheets mWorkSheets;
        private Worksheet mWSheet1;
        /// <summary>
        /// Excel application instance created in getenquirylist and told to quit in its finally
        /// block.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application oXL;

        
        /// <summary>
        /// Omitted paging arguments give page 1 of 20 rows, sorted by jobid descending; search and
        /// searchtype stay null unless supplied.
        /// </summary>
        [HttpGet]
        public ActionResult getjobcardlist(int coid, int boid, int PageNumber = 1, int PageSize = 20, string sort = "jobid", string sortorder = "desc", string search = null, string searchtype = null)
        {
            BusinessLayer.Production.jobcard cd = new BusinessLayer.Production.jobcard();
            DataSet ds;
            ds = cd.getjobcardlist(coid, boid, PageNumber, PageSize, sort, sortorder, search, searchtype);
            string JSONString = string.Empty;
            // Json.NET writes a DataSet as one object keyed by table name, each table an array of
            // row objects, so callers read results by table name.
            JSONString = JsonConvert.SerializeObject(ds);
            // Content with an explicit media type sends the already serialized text as is; passing
            // the string through an object result would encode it a second time as a JSON string
            // literal.
            return Content(JSONString, "application/json");
        }

        [HttpGet]
        public ActionResult getjobdata(int userid, int jobid)
        {
            BusinessLayer.Production.jobcard cd = new BusinessLayer.Production.jobcard();
            DataSet ds;
            ds = cd.getjobdata(userid, jobid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        [HttpGet]
        public ActionResult getJobNetRequirement(int coid, int boid, int fyid, long jobid)
        {
            BusinessLayer.Production.jobcard cd = new BusinessLayer.Production.jobcard();
            DataSet ds;
            ds = cd.getJobNetRequirement(coid, boid, fyid, jobid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        [HttpGet]
        public ActionResult getmovementcardtemplates(int coid, int boid, int PageNumber = 1, int PageSize = 20, string sort = "id", string sortorder = "desc", string search = null)
        {
            BusinessLayer.Production.jobcard cd = new BusinessLayer.Production.jobcard();
            DataSet ds;
            ds = cd.getmovementcardtemplates(coid, boid, PageNumber, PageSize, sort, sortorder, search);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        [HttpGet]
        public ActionResult getmovementcardtemplatedata(int coid, int boid, int templateid)
        {
            BusinessLayer.Production.jobcard cd = new BusinessLayer.Production.jobcard();
            DataSet ds;
            ds = cd.getmovementcardtemplatedata(coid, boid, templateid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        [HttpGet]
        public ActionResult commanapiformovementcardtemplate(int coid, int boid, int fyid, int userid, string accesstoken)
        {
            BusinessLayer.Production.jobcard cd = new BusinessLayer.Production.jobcard();
            DataSet ds;
            ds = cd.GetmovementcardcommanapiList(coid, boid, fyid, userid, accesstoken);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// No binding attribute is set, so the four arrays bind from the query string or form
        /// fields. DisableRequestSizeLimit lifts the request body cap so large forms are accepted.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savemovementcardtemplate(string entrytype, int userid, string templatearray, string itemsarray, string activityarray, string machinesarray)
        {
            // Each parameter must hold a JSON array of objects matching its DTO. A parameter that
            // is absent arrives as null, and Json.NET throws on null input before anything is
            // saved.
            List<movementcardtemplate> lstheader = JsonConvert.DeserializeObject<List<movementcardtemplate>>(templatearray);
            List<movementcarditems> lstitems = JsonConvert.DeserializeObject<List<movementcarditems>>(itemsarray);
            List<movementcardactivity> lstact = JsonConvert.DeserializeObject<List<movementcardactivity>>(activityarray);
            List<movementcardmachines> lstmachines = JsonConvert.DeserializeObject<List<movementcardmachines>>(machinesarray);

            CommonFunctions cc = new CommonFunctions();
            BusinessLayer.Production.jobcard cd = new BusinessLayer.Production.jobcard();
            // ToDataTable builds each table from the DTO lists, so the classes below determine
            // what the save call receives.
            DataTable dtHeader = cc.ToDataTable(lstheader);
            DataTable dtitems = cc.ToDataTable(lstitems);
            DataTable dtact = cc.ToDataTable(lstact);
            DataTable dtmachines = cc.ToDataTable(lstmachines);
            DataTable reval = new DataTable();
            // The result of the save replaces the empty table created above. The header, items,
            // activities and machines tables are passed in that order, with entrytype and userid
            // unchanged.
            reval = cd.savemovementcardtemplate(entrytype, userid, dtHeader, dtitems, dtact, dtmachines);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(reval);
            return Content(JSONString, "application/json");
        }

        [HttpGet]
        public ActionResult getjobmovementcardlist(int coid, int boid, int PageNumber = 1, int PageSize = 20, string sort = "jobid", string sortorder = "desc", string search = null)
        {
            BusinessLayer.Production.jobcard cd = new BusinessLayer.Production.jobcard();
            DataSet ds;
            ds = cd.getjobmovementcardlist(coid, boid, PageNumber, PageSize, sort, sortorder, search);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        [HttpGet]
        public ActionResult getjobmovementcarddata(int coid, int boid, int id)
        {
            BusinessLayer.Production.jobcard cd = new BusinessLayer.Production.jobcard();
            DataSet ds;
            // The business method called here is getjobmovementdata; id selects the movement card
            // within the company and branch.
            ds = cd.getjobmovementdata(coid, boid, id);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        [HttpGet]
        public ActionResult getjobmovementcardcommanapi(int coid, int boid, int fyid, int userid, string accesstoken)
        {
            BusinessLayer.Production.jobcard cd = new BusinessLayer.Production.jobcard();
            DataSet ds;
            ds = cd.getjobmovementcardcommanapi(coid, boid, fyid, userid, accesstoken);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savejobmovementcard(string entrytype, int userid, string headerarray, string itemsarray, string machinearray)
        {
            // Header, item and machine rows use the string-only DTOs jobheader, itemheader and
            // machinesheader, so numeric JSON values bind as text.
            List<jobheader> lstheader = JsonConvert.DeserializeObject<List<jobheader>>(headerarray);
            List<itemheader> lstitems = JsonConvert.DeserializeObject<List<itemheader>>(itemsarray);
            List<machinesheader> lstmachines = JsonConvert.DeserializeObject<List<machinesheader>>(machinearray);

            CommonFunctions cc = new CommonFunctions();
            BusinessLayer.Production.jobcard cd = new BusinessLayer.Production.jobcard();
            DataTable dtHeader = cc.ToDataTable(lstheader);
            DataTable dtitems = cc.ToDataTable(lstitems);
            DataTable dtmachines = cc.ToDataTable(lstmachines);
            DataTable reval = new DataTable();
            // The three tables go to savejobmovementcard in header, items, machines order,
            // followed by the returned table being serialized.
            reval = cd.savejobmovementcard(entrytype, userid, dtHeader, dtitems, dtmachines);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(reval);
            return Content(JSONString, "application/json");
        }

        [HttpGet]
        public ActionResult getjcnitemsdata(string coid, string boid, string fyid, string deptid, string jcnid, string stageid)
        {
            BusinessLayer.Production.jobcard cd = new BusinessLayer.Production.jobcard();
            DataSet ds;
            ds = cd.getjcnitemsdata(coid, boid, fyid, deptid, jcnid, stageid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// Answers both GET and POST. The returned FileStream becomes the response body, holding
        /// the spreadsheet written below.
        /// </summary>
        [HttpGet]
        [HttpPost]
        public async Task<FileStream> getenquirylist(int PageNumber, int PageSize, string coid, string boid, string sort = "", string sortorder = "", string search = "", string searcheqno = "", string enqtype = "", string enqstatus = "", string userid = "", string regionid = "", string zoneid = "", string mktguserid = "")
        {
            // Enquiries come from the marketing business object with the same paging, sorting and
            // filter values the caller supplied; only the first table of the result is used.
            BusinessLayer.Marketing.Marketing theRulemanager = new BusinessLayer.Marketing.Marketing();
            DataSet ds = theRulemanager.GetEnquirylist(PageNumber, PageSize, coid, boid, sort, sortorder
                                                         , search, searcheqno, enqtype, enqstatus, userid, regionid, zoneid, mktguserid);

            // Template workbook on the server disk; it must exist and contain a sheet named
            // Sheet1, or the steps below throw and the finally block runs.
            string path = @"D:\CNCtesting.xlsx";

            // Starting Excel through interop needs Excel installed on the server. The finally
            // block below asks it to quit whether or not the export succeeds.
            oXL = new Microsoft.Office.Interop.Excel.ApplicationClass();
            string new_path;
            try
            {
            // Opens the template for editing, with the remaining optional arguments left at their
            // missing defaults.
            mWorkBook = oXL.Workbooks.Open(path, 0, false, 5, System.Reflection.Missing.Value, System.Reflection.Missing.Value, false, System.Reflection.Missing.Value, System.Reflection.Missing.Value, true, false, System.Reflection.Missing.Value, false, System.Type.Missing, System.Type.Missing);
            mWorkSheets = mWorkBook.Worksheets;

            // The sheet is looked up by name, so renaming it in the template breaks the export.
            mWSheet1 = (Worksheet)mWorkSheets.get_Item("Sheet1");

            Range range = mWSheet1.UsedRange;
            int colCount = 10;
            // One worksheet row is written per data row. An empty result writes nothing and saves
            // the template contents unchanged.
            int rowCount = ds.Tables[0].Rows.Count;
            // r trails i by one because worksheet rows start at 1 and DataRow indexes at 0. With
            // three rows, sheet rows 1, 2 and 3 receive data rows 0, 1 and 2, overwriting anything
            // already in those template rows.
            int r = -1, i;
            for (i = 1; i <= rowCount; i++)
            {
                r = r + 1;
                // Columns A to E take enqno, enqdate, Custname, firstproduct and enqstatus. A
                // missing column name throws, and DBNull values become empty text through
                // ToString.
                mWSheet1.Cells[i, 1] = ds.Tables[0].Rows[r]["enqno"].ToString();
                mWSheet1.Cells[i, 2] = ds.Tables[0].Rows[r]["enqdate"].ToString();
                mWSheet1.Cells[i, 3] = ds.Tables[0].Rows[r]["Custname"].ToString();
                mWSheet1.Cells[i, 4] = ds.Tables[0].Rows[r]["firstproduct"].ToString();
                mWSheet1.Cells[i, 5] = ds.Tables[0].Rows[r]["enqstatus"].ToString();
            }

            // The filled workbook is saved under a separate folder, so the template itself is not
            // modified; that folder must already exist.
            new_path = @"D:\New\CNCtesting.xls";

            // xlExcel8 is the Excel 97-2003 binary format, which matches the .xls extension of the
            // target file.
            mWorkBook.SaveAs(new_path, Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel8, Type.Missing,
               Type.Missing, Type.Missing, Type.Missing,
               Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
               Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            // After a successful close the workbook field is nulled so the finally block does not
            // close it a second time.
            mWorkBook.Close(Missing.Value, Missing.Value, Missing.Value);

            mWSheet1 = null;
            mWorkBook = null;
            }
            finally
            {
                // The workbook is still set here only if an exception occurred after Open; it is
                // then closed without saving.
                if (mWorkBook != null)
                {
                    mWorkBook.Close(false, Missing.Value, Missing.Value);
                    mWorkBook = null;
                }

            // Quit runs on both paths. On failure the exception still propagates after this, and
            // no file is returned.
            oXL.Quit();
            }

            // Rebuilding the path from its directory and the fixed file name gives the same
            // location as new_path; Combine with one argument returns that argument unchanged.
            var currentDirectory = System.IO.Path.GetDirectoryName(new_path);
            var newPath = System.IO.Path.Combine(currentDirectory);
            newPath = Path.Combine(newPath, @"CNCtesting.xls");

            // The file is opened read-only for streaming back to the caller.
            return new FileStream(newPath, FileMode.Open, FileAccess.Read);
        }


        [HttpGet]
        public ActionResult get_commonapifurnanceplanning(int coid, int boid, int fyid, int id = 0)
        {
            BusinessLayer.Production.jobcard cd = new BusinessLayer.Production.jobcard();
            DataSet ds;
            ds = cd.get_commonapifurnanceplanning(coid, boid, fyid, id);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }
        [HttpGet]
        public ActionResult get_furnanceplanninglist(int coid, int boid, int PageNumber = 0, int PageSize = 20, string sort = "id", string sortorder = "desc", string search = "")
        {
            BusinessLayer.Production.jobcard cd = new BusinessLayer.Production.jobcard();
            DataSet ds;
            ds = cd.get_furnanceplanninglist(coid, boid, PageNumber, PageSize, sort, sortorder, search);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savefurnanceplanning(string entrytype, int userid, string headerarray, string detailarray)
        {
            // Header rows bind to funhedaer and detail rows to fundetail; both classes use only
            // string properties.
            List<funhedaer> lstheader = JsonConvert.DeserializeObject<List<funhedaer>>(headerarray);
            List<fundetail> lstdetail = JsonConvert.DeserializeObject<List<fundetail>>(detailarray);

            CommonFunctions cc = new CommonFunctions();
            BusinessLayer.Production.jobcard cd = new BusinessLayer.Production.jobcard();
            DataTable dtHeader = cc.ToDataTable(lstheader);
            DataTable dtdetail = cc.ToDataTable(lstdetail);
            DataTable reval = new DataTable();
            // The header table is passed before the detail table, with entrytype and userid
            // unchanged.
            reval = cd.savefurnanceplanning(entrytype, userid, dtHeader, dtdetail);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(reval);
            return Content(JSONString, "application/json");
        }
    }

    /// <summary>
    /// Shape of each element of templatearray. Json.NET matches property names without regard to
    /// case, so a key such as templatename binds to Templatename, and omitted keys leave 0, false
    /// or null.
    /// </summary>
    public class movementcardtemplate
    {
        public int Id { get; set; }
        public int Coid { get; set; }
        public int Boid { get; set; }
        public string Templatename { get; set; }
        public int Itemid { get; set; }
        public string Effectivefromdate { get; set; }
        public Boolean Isactive { get; set; }
        public int Createdby { get; set; }
        public string Createdon { get; set; }
        public int Modifiedby { get; set; }
        public string Modifiedon { get; set; }
        public int Deactivatedby { get; set; }
        public string Deactivatedon { get; set; }
    }

    /// <summary>
    /// Shape of each element of itemsarray for a template, linking an item and its effective date
    /// to a template id.
    /// </summary>
    public class movementcarditems
    {
        public int templateid { get; set; }
        public int Itemid { get; set; }
        public string Effectivefromdate { get; set; }
    }

    /// <summary>
    /// Shape of each activity row. Standard time is split into whole hours, minutes and seconds,
    /// and cost per hour is a decimal, so fractional JSON values for the time fields do not bind as
    /// integers.
    /// </summary>
    public class movementcardactivity
    {
        public int Id { get; set; }
        public int Templateid { get; set; }
        public int Activityid { get; set; }
        public string Activity { get; set; }
        public int Operationsequence { get; set; }
        public int Stdtimehrs { get; set; }
        public int Stdtimemins { get; set; }
        public int Stdtimesecs { get; set; }
        public decimal Costperhour { get; set; }
        public string Remarks { get; set; }
    }

    /// <summary>
    /// Shape of each machine row for a template. Here stdtimehrs is a string while minutes and
    /// seconds are integers; alternateofmachineid refers to another machine id.
    /// </summary>
    public class movementcardmachines
    {
        public int id { get; set; }
        public int templateid { get; set; }
        public int machineid { get; set; }
        public int activityid { get; set; }
        public int sequenceorder { get; set; }
        public string machine { get; set; }
        public string toolsconsumable { get; set; }
        public string stdtimehrs { get; set; }
        public int stdtimemins { get; set; }
        public int stdtimesecs { get; set; }
        public decimal costperhour { get; set; }
        public string remarks { get; set; }

        public int alternateofmachineid { get; set; }
    }

    /// <summary>
    /// Job movement card header. Every property is a string, so numbers, dates or flags sent as
    /// JSON numbers or text all bind as text, and any parsing happens downstream.
    /// </summary>
    public class jobheader
    {
        public string id { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string fyid { get; set; }
        public string cardno { get; set; }
        public string jcnid { get; set; }
        public string woid { get; set; }
        public string batchsize { get; set; }
        public string batchref { get; set; }
        public string supervisorid { get; set; }
        public string templateid { get; set; }
        public string fromstageid { get; set; }
        public string tostageid { get; set; }
        public string dateofrelease { get; set; }
        public string timeofrelease { get; set; }
        public string ttldowntimehh { get; set; }
        public string ttldowntime { get; set; }
        public string remarks { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }

        public string downtimereasonid { get; set; }

        public string ismovedtofurnace { get; set; }
    }

    /// <summary>
    /// Per-item row of a job movement card, carrying quantities and their reason ids as strings,
    /// together with the from and to stage ids.
    /// </summary>
    public class itemheader
    {
        public string id { get; set; }
        public string jobmovementid { get; set; }
        public string itemid { get; set; }
        public string jobqty { get; set; }

        public string qtyofferedtoqc { get; set; }
        public string isrework { get; set; }
        public string okqty { get; set; }
        public string toreworkqty { get; set; }
        public string reworkreasonid { get; set; }
        public string rejqty { get; set; }
        public string rejreasonid { get; set; }
        public string qcid { get; set; }
        public string qcdoneon { get; set; }
        public string qcdoneat { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }

        public string fromstageid { get; set; }
        public string tostageid { get; set; }
        public string rectqty {get; set;}
    }

    /// <summary>
    /// Machine usage row of a job movement card; actual time taken is split into hours and minutes
    /// fields.
    /// </summary>
    public class machinesheader
    {
        public string id { get; set; }
        public string jobmovementid { get; set; }
        public string itemid { get; set; }
        public string machineid { get; set; }
        public string operatorid { get; set; }
        public string actualtimetakenhh { get; set; }
        public string actualtimetakenmm { get; set; }
        public string inspectorid { get; set; }
    }

    /// <summary>
    /// Furnace planning header row with a lot number, start and end dates, and status, all held as
    /// strings.
    /// </summary>
    public class funhedaer
    {
        public string id { get; set; }
        public string lotno { get; set; }
        public string dated { get; set; }
        public string startdate { get; set; }
        public string enddate { get; set; }
        public string status { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string remarks { get; set; }
    }

    /// <summary>
    /// Furnace planning detail row linking a job card id to its cycle times, planned and actual
    /// timings, and measurements. isselected is a string rather than a boolean.
    /// </summary>
    public class fundetail
    {
        public string id { get; set; }
        public string furnplanningid { get; set; }
        public string jcnid { get; set; }
        public string cycletime { get; set; }
        public string startdate { get; set; }
        public string enddate { get; set; }
        public string starttime { get; set; }
        public string endtime { get; set; }
        public string actcompdate { get; set; }
        public string actualtimetkn { get; set; }
        public string ovlattop { get; set; }
        public string ovlatbotm { get; set; }
        public string hrdnsattop { get; set; }
        public string hrdnsatbotm { get; set; }
        public string remarks { get; set; }
        public string isselected { get; set; }
    }
}
