/*
 * Serves the production planning screens as JSON over HTTP. Each action creates a ppc business
 * object, passes its query or form values through, and writes back the DataSet or DataTable that
 * comes back, serialized with Newtonsoft. Save actions receive JSON arrays as string parameters.
 * They deserialize each array into a typed list and turn each list into a DataTable through the
 * shared CommonFunctions helper before calling the business layer. Read actions that feed
 * stage-based forms turn flat result tables into a three-level tree of tabs, their stages and each
 * stage's parameters, using AddNodes or AddjcnNodes. One action also writes uploaded files to disk
 * and records each file through the business layer.
 */
using Microsoft.AspNetCore.Mvc;
using System.Data;
using GalsaTo.BusinessLayer.Masters;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Cors;
using GalsaTo.BusinessLayer.Production;
using ppc = GalsaTo.BusinessLayer.Production.ProductionPlanningControl;
using System.Net.Http.Headers;

namespace GalsaTo.Controllers.Production
{
    /// <summary>
    /// The route includes the action name, so each public method is reached at
    /// api/production/ppc/PPC/ followed by its own name. Actions without an HTTP verb attribute
    /// answer on any verb.
    /// </summary>
    [Route("api/production/ppc/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    [Produces("application/json")]
    public class PPCController : Controller
    {
        /// <summary>
        /// A single converter lives as long as this controller instance. Every save action uses its
        /// ToDataTable to turn deserialized lists into the tables the business layer receives.
        /// </summary>
        CommonFunctions lsttodt = new CommonFunctions();


        #region PPCModelMaster
        /// <summary>
        /// Builds the parameter-form tree for the model master from the common lookup call. Table 0
        /// holds the tabs and table 1 the stages, keyed by ppc_stages_statusid. Tables 2 and 3 hold
        /// the stage parameters and radio options, which AddNodes resolves. The tab columns 0 to 3
        /// are read here without length guards, so table 0 needs at least four columns. Only the
        /// tree is returned, not the DataSet.
        /// </summary>
        public ActionResult getcommonapitempparmppc(int coid, int boid)
        {
            ppc pm = new ppc();
            try
            {
                DataSet ds = pm.getcommonapippc(coid, boid);
                var result = "";

                List<ParentCategory> List = new List<ParentCategory>();
                // Select with no filter returns every row of table 0 in table order, so the tabs
                // keep the order the query produced.
                DataRow[] theDrs = ds.Tables[0].Select();


                foreach (DataRow theDr in theDrs)
                {

                    // This is the filter expression for DataTable.Select. For a tab whose id is 3
                    // it becomes "ppc_stages_statusid= 3", which picks the stages under that tab.
                    string sqls = "ppc_stages_statusid= " + theDr.ItemArray[0];

                    DataRow[] theSelectedRows = ds.Tables[1].Select(sqls);

                    List<ChildCategory> theChildList = new List<ChildCategory>();

                    // Tabs with no matching stages are still added, with an empty children list.
                    if (theSelectedRows.Length > 0)
                    {
                        theChildList = AddNodes(theSelectedRows, ds.Tables[2], ds.Tables[3]);
                    }


                    List.Add(new ParentCategory
                    {
                        tabid = theDr.ItemArray[0].ToString(),
                        tabname = theDr.ItemArray[1].ToString(),
                        tabclass = theDr.ItemArray[2].ToString(),
                        iscalendarreqd = theDr.ItemArray[3].ToString(),
                        children = theChildList

                    });

                }



                // Newtonsoft writes the list of ParentCategory objects as a JSON array, with each
                // tab's children and their subchildren nested inside it.
                result = JsonConvert.SerializeObject(List);

                return Content(result, "application/json");


            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace, so the exception reaches the
                // framework's error handling unchanged.
                throw;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Returns the DataSet that the tree action starts from, serialized whole. Newtonsoft
        /// writes a DataSet as an object with one array of row objects per table name.
        /// </summary>
        public ActionResult getcommonapippc(int coid, int boid)
        {
            ppc pm = new ppc();

            DataSet res = new DataSet();

            res = pm.getcommonapippc(coid, boid);
            string result = string.Empty;

            result = JsonConvert.SerializeObject(res);
            return Content(result, "application/json");
        }
        /// <summary>
        /// Paging, sort column, sort order and search text go straight to the business layer.
        /// Search defaults to an empty string when the query omits it.
        /// </summary>
        [HttpGet]
        public ActionResult getppcmodelmasterlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "")
        {
            ppc pm = new ppc();

            DataSet res = new DataSet();


            res = pm.getppcmodelmasterlist(PageNumber, PageSize, sort, sortorder, coid, boid, search);
            string result = string.Empty;

            result = JsonConvert.SerializeObject(res);
            return Content(result, "application/json");
        }
        /// <summary>
        /// hdrarray must be a JSON array of ppcmodelmaster objects. A null or missing value makes
        /// DeserializeObject throw, and nothing here catches it. Entrytype and UserId are forwarded
        /// unchanged.
        /// </summary>
        [HttpPost]
        public ActionResult saveppcmodelmaster(string Entrytype, string UserId, string hdrarray)
        {

            ppc pm = new ppc();

            List<ppcmodelmaster> hdrdetail = JsonConvert.DeserializeObject<List<ppcmodelmaster>>(hdrarray);
            // The business layer receives the converted table, not the list itself.
            DataTable hdrdtlarray = lsttodt.ToDataTable(hdrdetail);


            DataTable dt = pm.saveppcmodelmaster(Entrytype, UserId, hdrdtlarray);
            string rvalue = string.Empty;


            // The DataTable returned by the save is serialized as a JSON array of row objects.
            rvalue = JsonConvert.SerializeObject(dt);
            return Content(rvalue, "application/json");

        }
        #endregion

        #region PPCWorkstationCalendar
        /// <summary>
        /// workstnid defaults to 0 when the query omits it. It is forwarded with year as given, and
        /// the business layer interprets the 0.
        /// </summary>
        public ActionResult getcommonapiworkstationcalendar(int coid, int boid, int year, int workstnid = 0)
        {
            ppc pm = new ppc();

            DataSet res = new DataSet();

            res = pm.getcommonapiworkstationcalendar(coid, boid, year, workstnid);
            string result = string.Empty;

            result = JsonConvert.SerializeObject(res);
            return Content(result, "application/json");
        }

        /// <summary>
        /// Takes two JSON arrays, the calendar rows and the weekly rest rows, plus a reschedule
        /// flag kept as a string and forwarded as is. Both arrays must deserialize and convert
        /// before anything reaches the business layer, so a malformed second array stops the whole
        /// save.
        /// </summary>
        [HttpPost]
        public ActionResult saveppcworkstationcalendar(string UserId, string hdrarray, string weekrestarray, string isreschedule)
        {
            try
            {
                ppc pm = new ppc();

                List<workstationcalendar> hdrdetail = JsonConvert.DeserializeObject<List<workstationcalendar>>(hdrarray);
                List<weekrestcalendar> weekrestdetail = JsonConvert.DeserializeObject<List<weekrestcalendar>>(weekrestarray);
                DataTable hdrdtlarray = lsttodt.ToDataTable(hdrdetail);
                DataTable weekrestdtlarray = lsttodt.ToDataTable(weekrestdetail);



                DataTable dt = pm.saveppcworkstationcalendar(UserId, hdrdtlarray, weekrestdtlarray, isreschedule);

                string rvalue = string.Empty;


                rvalue = JsonConvert.SerializeObject(dt);
                return Content(rvalue, "application/json");
            }
            catch (Exception)
            {

                // A bare throw rethrows with the original stack trace intact.
                throw;
            }

        }
        #endregion

        #region Jobcardtemplate

        /// <summary>
        /// Returns the lookups for the job card screen, serialized whole as one DataSet.
        /// </summary>
        public ActionResult getcommonapijcnppc(int coid, int boid)
        {
            ppc pm = new ppc();

            DataSet res = new DataSet();

            res = pm.getcommonapijcnppc(coid, boid);
            string result = string.Empty;

            result = JsonConvert.SerializeObject(res);
            return Content(result, "application/json");
        }
        /// <summary>
        /// deptid goes after search in the business call, because that method's parameter order
        /// differs from this action's.
        /// </summary>
        [HttpGet]
        public ActionResult getppcjobcardlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid,int deptid, string search = "")
        {
            ppc pm = new ppc();

            DataSet res = new DataSet();


            res = pm.getppcjobcardlist(PageNumber, PageSize, sort, sortorder, coid, boid, search, deptid);
            string result = string.Empty;

            result = JsonConvert.SerializeObject(res);
            return Content(result, "application/json");
        }
        /// <summary>
        /// Loads one job card and builds its stage tree from the later tables of the result. Table
        /// 15 holds tabs, 16 stages, 17 parameters and 18 radio options. The response is a one-item
        /// list of MainList carrying both the full DataSet and the tree, so the client reads both
        /// from the first element. The DataSet must have at least 19 tables or the indexing throws.
        /// </summary>
        [HttpGet]
        public ActionResult getppcjobcarddata(int coid, int boid, int jcnid)
        {
            ppc pm = new ppc();

            DataSet ds = new DataSet();

            ds = pm.getppcjobcarddata(coid, boid, jcnid);

            string rvalue = string.Empty;
            List<MainList> list = new List<MainList>();

            List<ParentCategory> List = new List<ParentCategory>();
            // Tabs come from table 15 in table order; earlier tables travel to the client only
            // through TableData.
            DataRow[] theDrs = ds.Tables[15].Select();


            foreach (DataRow theDr in theDrs)
            {

                string sqls = "ppc_stages_statusid= " + theDr.ItemArray[0];

                // Same filter shape as the model master tree; a tab id of 5 selects stages with
                // "ppc_stages_statusid= 5".
                DataRow[] theSelectedRows = ds.Tables[16].Select(sqls);

                List<ChildCategory> theChildList = new List<ChildCategory>();

                if (theSelectedRows.Length > 0)
                {
                    theChildList = AddNodes(theSelectedRows, ds.Tables[17], ds.Tables[18]);
                }


                // Tab fields beyond the row's column count fall back to empty strings instead of
                // throwing, so a shorter tab table still yields nodes.
                List.Add(new ParentCategory
                {
                    tabid = theDr.ItemArray != null ? theDr.ItemArray[0].ToString() : "",
                    tabname = theDr.ItemArray.Length > 1 ? theDr.ItemArray[1].ToString() : "",
                    tabclass = theDr.ItemArray.Length > 2 ? theDr.ItemArray[2].ToString(): "",
                    iscalendarreqd = theDr.ItemArray.Length > 3 ? theDr.ItemArray[3].ToString() : "",
                    children = theChildList

                });

            }

            // The whole DataSet is wrapped unchanged beside the tree, so every table is serialized
            // again inside this response.
            list.Add(new MainList
            {
                TableData = ds,
                Paramarray = List,
            }) ;
            rvalue = JsonConvert.SerializeObject(list);
            return Content(rvalue, "application/json");

        }
        /// <summary>
        /// DisableRequestSizeLimit lifts the server's body size cap for this action only, so the
        /// five JSON arrays of a large job card can exceed the default limit.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saveppcjobcard(string Entrytype, string UserId, string hdrarray, string dtlarray, string stagearray, string paramarray, string additonalparam)
        {
            try
            {
                ppc pm = new ppc();

                // All five arrays are deserialized and converted in order before the save. A
                // failure in any of them stops the request before the business layer is called.
                List<hdrjobcardppc> hdrdetail = JsonConvert.DeserializeObject<List<hdrjobcardppc>>(hdrarray);
                List<dtljobcardppc> dtldetail = JsonConvert.DeserializeObject<List<dtljobcardppc>>(dtlarray);
                List<dtljobcardstageppc> stagedetail = JsonConvert.DeserializeObject<List<dtljobcardstageppc>>(stagearray);
                List<jcnparameter> paramdetail = JsonConvert.DeserializeObject<List<jcnparameter>>(paramarray);
                List<AdditionalParameters> additionalparamdetail = JsonConvert.DeserializeObject<List<AdditionalParameters>>(additonalparam);

                DataTable hdrdtlarray = lsttodt.ToDataTable(hdrdetail);
                DataTable dtldtlarray = lsttodt.ToDataTable(dtldetail);
                DataTable stagedtlarray = lsttodt.ToDataTable(stagedetail);
                DataTable paramdtlarray = lsttodt.ToDataTable(paramdetail);
                DataTable additionalparamdtlarray = lsttodt.ToDataTable(additionalparamdetail);



                // Entrytype, UserId and the five tables are passed in the fixed order the business
                // method takes: header, detail, stage, parameter, additional parameter.
                DataTable dt = pm.saveppcjobcard(Entrytype, UserId, hdrdtlarray, dtldtlarray, stagedtlarray, paramdtlarray, additionalparamdtlarray);

                string rvalue = string.Empty;


                rvalue = JsonConvert.SerializeObject(dt);
                return Content(rvalue, "application/json");
            }
            catch(Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Saves uploaded files for a record under QuamelinImages/module/form/refid/ and inserts a
        /// file record for each one. imageArray lists documentjobcardppc entries matched to files
        /// by position, so file i uses list[i].documenttypeid. The list therefore needs at least as
        /// many entries as there are files. Any exception, including a short list, is caught and
        /// returned as a JSON string starting "Upload Failed:".
        /// </summary>
        [HttpPost]
        public ActionResult UploadjcnFile(string module, string form, string refid, string osservertype, string remarks, string tablename, string imageArray)
        {

            ppc pm = new ppc();

            var filePath = "";
            var documenttypeid = "";



            try
            {
                List<documentjobcardppc> list = JsonConvert.DeserializeObject<List<documentjobcardppc>>(imageArray);
                DataTable hdrdtlarray = lsttodt.ToDataTable(list);

                // Files are handled in form order. A file already written and recorded stays in
                // place even if a later file fails.
                for (int i = 0; i < Request.Form.Files.Count; i++)
                {
                    documenttypeid = list[i].documenttypeid;
                    var file = Request.Form.Files[i];
                    // module, form and refid come from the request and make up the relative
                    // folder. For example, module "ppc", form "jcn" and refid "12" give
                    // "QuamelinImages/ppc/jcn/12/".
                    string folderName = "QuamelinImages/" + module + "/" + form + "/" + refid + "/";
                    if (osservertype == "Linux")
                    {
                        // The base directory is cut just before "galsato/", so files land beside
                        // the application folder. If the base directory lacks that text, IndexOf
                        // gives -1 and Substring throws. The catch then reports the failure.
                        string TruncatePath = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));
                        filePath = TruncatePath + folderName;
                    }
                    else
                    {
                        // Other server types store files under the current user's desktop folder.
                        var pathToSave = Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
                        filePath = Path.Combine(pathToSave + folderName);
                    }

                    // The root passed in is filePath with the folder part removed, plus
                    // "QuamelinImages/". The check runs against the full target folder. When
                    // IsInsideFolder returns false, the upload stops and the reply carries
                    // "Invalid upload path." in the failure message.
                    if (!CommonFunctions.IsInsideFolder(filePath.Substring(0, filePath.Length - folderName.Length) + "QuamelinImages/", filePath))
                    {
                        throw new InvalidOperationException("Invalid upload path.");
                    }


                    // The folder is created before the length check, so it exists even when the
                    // file turns out to be empty.
                    if (!Directory.Exists(filePath))
                    {
                        Directory.CreateDirectory(filePath);
                    }

                    // Empty files are skipped, and no record is inserted for them.
                    if (file.Length > 0)
                    {
                        // The name comes from the part's Content-Disposition header with
                        // surrounding quotes trimmed. Path.GetFileName then drops any directory
                        // part, so "a/b/photo.jpg" is saved as "photo.jpg".
                        var fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"').ToString());
                        var fullPath = Path.Combine(filePath, fileName);

                        // FileMode.Create overwrites any existing file with the same name in that
                        // folder.
                        using (var stream = new FileStream(fullPath, FileMode.Create))
                        {
                            file.CopyTo(stream);


                            // The record is written after the copy, while the stream is still
                            // open. Each call passes "Insert" and "1" plus the whole converted
                            // imageArray table, not only this file's row.
                            DataTable imgdt = pm.InsertUpdatejcnfileinfo("Insert", "1", fileName, fullPath, refid,remarks, tablename,documenttypeid,hdrdtlarray);
                        }

                    }

                }
                // The success message ends with the folder of the last file handled. With no
                // files, filePath is still empty and the message is just "Upload Success.".
                return Json("Upload Success." + filePath);

            }
            catch (Exception ex)
            {
                // Failures come back as an ordinary JSON string rather than an error status, so
                // clients tell success from failure by the message text.
                return Json("Upload Failed: " + ex.Message);
            }

        }

        /// <summary>
        /// Returns the start and end dates for one job card, serialized whole.
        /// </summary>
        [HttpGet]    
        public ActionResult getjcnstartenddate(int coid, int boid, int jcnid)
        {
            ppc pm = new ppc();

            DataSet res = new DataSet();

            res = pm.getjcnstartenddate(coid, boid, jcnid);
            string result = string.Empty;

            result = JsonConvert.SerializeObject(res);
            return Content(result, "application/json");
        }

        /// <summary>
        /// Returns customers and work orders for the given department, serialized whole.
        /// </summary>
        [HttpGet]
        public ActionResult getcustomerandwo(int coid, int boid,int deptid)
        {
            ppc pm = new ppc();

            DataSet res = new DataSet();

            res = pm.getcustomerandwo(coid, boid,deptid);
            string result = string.Empty;

            result = JsonConvert.SerializeObject(res);
            return Content(result, "application/json");
        }

        /// <summary>
        /// Returns the items of one work order within the department, serialized whole.
        /// </summary>
        [HttpGet]
        public ActionResult getwoitems(int coid, int boid,int deptid, int woid)
        {
            ppc pm = new ppc();

            DataSet res = new DataSet();

            res = pm.getwoitems(coid, boid,deptid, woid);
            string result = string.Empty;

            result = JsonConvert.SerializeObject(res);
            return Content(result, "application/json");
        }

        /// <summary>
        /// All ids arrive as strings and are passed on without conversion, so no numeric check
        /// happens here.
        /// </summary>
        [HttpGet]
        public ActionResult getworkstationitems(string coid, string boid, string userid,string wkstnid,string jcnid)
        {
            ppc pm = new ppc();

            DataSet res = new DataSet();

            res = pm.getworkstationitems(coid, boid,userid,wkstnid,jcnid);
            string result = string.Empty;

            result = JsonConvert.SerializeObject(res);
            return Content(result, "application/json");
        }

        /// <summary>
        /// Takes header and detail priority arrays. Both must deserialize and convert before the
        /// business update runs.
        /// </summary>
        [HttpPost]
        public ActionResult insertupdatepriority(string coid, string boid, string userid, string hdrarray, string dtlarray)
        {

            ppc pm = new ppc();

            List<hdrpriority> hdrdetail = JsonConvert.DeserializeObject<List<hdrpriority>>(hdrarray);
            List<priority> dtldetail = JsonConvert.DeserializeObject<List<priority>>(dtlarray);

            DataTable hdrdtlarray = lsttodt.ToDataTable(hdrdetail);
            DataTable dtldtlarray = lsttodt.ToDataTable(dtldetail);

            DataTable dt = pm.insertupdatepriority(coid,boid,userid,hdrdtlarray, dtldtlarray);
            string rvalue = string.Empty;


            rvalue = JsonConvert.SerializeObject(dt);
            return Content(rvalue, "application/json");

        }

        /// <summary>
        /// Calls Updatetransferitem with the ids as received and serializes the table it returns as
        /// is.
        /// </summary>
        [HttpPost]
        public ActionResult transferitemtostore(int coid, int boid,int userid, int wostatusid, int jcnid)
        {
            ppc pm = new ppc();


            DataTable dt = pm.Updatetransferitem(coid,boid,userid, wostatusid, jcnid);
            string rvalue = string.Empty;


            rvalue = JsonConvert.SerializeObject(dt);
            return Content(rvalue, "application/json");

        }
        #endregion

        #region Jobprogress
        /// <summary>
        /// statusid, prdntypeid and engineerid default to 0, and the dates to empty strings, when
        /// omitted. All filters are forwarded in the business method's order.
        /// </summary>
        [HttpGet]
        public ActionResult getjobsummarylistforjcn(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int deptid, string search = "", int statusid = 0, int prdntypeid = 0, int engineerid = 0, string fromdate = "", string todate = "")
        {
            ppc pm = new ppc();

            DataSet res = new DataSet();

            res = pm.getjobsummarylistforjcn(PageNumber, PageSize, sort, sortorder, coid, boid, deptid, search, statusid, prdntypeid, engineerid, fromdate, todate);
            string result = string.Empty;

            result = JsonConvert.SerializeObject(res);
            return Content(result, "application/json");
        }
        /// <summary>
        /// Builds the job progress tree from table 1 (tabs), table 2 (stages) and table 3
        /// (parameters) through AddjcnNodes, which resolves no radio options or dropdowns. Tabs
        /// here carry no iscalendarreqd, and jcnid stays a string. The response has the same
        /// one-item MainList shape as the job card data.
        /// </summary>
        [HttpGet]
        public ActionResult Getjobstatusdataforjcn(int coid, int boid, string jcnid)
        {
            ppc pm = new ppc();

            DataSet ds = new DataSet();

            ds = pm.Getjobstatusdataforjcn(coid, boid, jcnid);

            string rvalue = string.Empty;
            List<MainList> list = new List<MainList>();
            List<ParentCategory> List = new List<ParentCategory>();
            DataRow[] theDrs = ds.Tables[1].Select();


            foreach (DataRow theDr in theDrs)
            {

                string sqls = "ppc_stages_statusid= " + theDr.ItemArray[0];

                DataRow[] theSelectedRows = ds.Tables[2].Select(sqls);

                List<ChildCategory> theChildList = new List<ChildCategory>();

                if (theSelectedRows.Length > 0)
                {
                    // Only the parameter table is passed, since the job progress tree has no radio
                    // or dropdown lookups.
                    theChildList = AddjcnNodes(theSelectedRows, ds.Tables[3]);
                }


                List.Add(new ParentCategory
                {
                    tabid = theDr.ItemArray != null ? theDr.ItemArray[0].ToString() : "",
                    tabname = theDr.ItemArray.Length > 1 ? theDr.ItemArray[1].ToString() : "",
                    tabclass = theDr.ItemArray.Length > 2 ? theDr.ItemArray[2].ToString() : "",
                    children = theChildList

                });

            }

            list.Add(new MainList
            {
                TableData = ds,
                Paramarray = List,
            });
            rvalue = JsonConvert.SerializeObject(list);
            return Content(rvalue, "application/json");

        }

        /// <summary>
        /// Job progress variant of AddNodes. For each stage row it selects parameter rows by
        /// stages_id and builds flat SubChildCategory entries with no dropdown or radio lists. A
        /// stage is marked checked when it has at least one parameter, not from a stage column.
        /// Stage columns read are 0 id, 1 name, 2 tab, 3 activity flag, 5 close date, 6 close time
        /// and 7 completion.
        /// </summary>
        private List<ChildCategory> AddjcnNodes(DataRow[] theSelectedRows, DataTable theDt)
        {
            ppc pm = new ppc();

            List<ChildCategory> theChildList = new List<ChildCategory>();
            List<SubChildCategory> thesubChildList = new List<SubChildCategory>();
            List<dropdownmstmodel> thedropdownList = new List<dropdownmstmodel>();
            List<radiobuttonamesmodel> theradiobutnList = new List<radiobuttonamesmodel>();
            // This sentinel of 1 January 1900 stands in for close dates that are missing or too
            // short to be a date.
            DateTime convertcomplet = Convert.ToDateTime("01/01/1900");

            foreach (DataRow theDr in theSelectedRows)
            {

                // The stage id from column 0 builds the filter, so stage 8 gives "stages_id = 8".
                string sqls = "stages_id = " + theDr.ItemArray[0];

                DataRow[] theSelectedRows1 = theDt.Select(sqls);

                // A fresh list per stage keeps stages from sharing parameter lists.
                thesubChildList = new List<SubChildCategory>();
                if (theSelectedRows1.Length > 0)
                {

                    foreach (DataRow theDr1 in theSelectedRows1)
                    {
                        // Parameter columns map 0 id, 1 name, 2 stage, 3 tab, 4 type id and 5 type
                        // name. Columns 7 and 8 are the two values and 9 and 10 are length and
                        // width. Column 6 is not read here. Length and width default to "0" when
                        // their columns are absent.
                        thesubChildList.Add(new SubChildCategory
                        {
                            paramid = theDr1.ItemArray[0] != null ? theDr1.ItemArray[0].ToString() : "",
                            paramname = theDr1.ItemArray.Length > 1 ? theDr1.ItemArray[1].ToString() : "",
                            stageid = theDr1.ItemArray.Length > 2 ? theDr1.ItemArray[2].ToString() : "",
                            tabid = theDr1.ItemArray.Length > 3 ? theDr1.ItemArray[3].ToString() : "",
                            typeid = theDr1.ItemArray.Length > 4 ? theDr1.ItemArray[4].ToString() : "",
                            typename = theDr1.ItemArray.Length > 5 ? theDr1.ItemArray[5].ToString() : "",
                            value1 = theDr1.ItemArray.Length > 7 ? theDr1.ItemArray[7].ToString() : "",
                            value2 = theDr1.ItemArray.Length > 8 ? theDr1.ItemArray[8].ToString() : "",
                            columnlength = theDr1.ItemArray.Length > 9 ? theDr1.ItemArray[9].ToString() : "0",
                            columnwidth = theDr1.ItemArray.Length > 10 ? theDr1.ItemArray[10].ToString() : "0"

                        });

                    }
                }



                // The close date is parsed only when its text is longer than 8 characters;
                // otherwise an empty value gives 1900-01-01. Completion goes through
                // Convert.ToInt16, so a value outside the short range throws OverflowException.
                theChildList.Add(new ChildCategory
                {
                    stageid = theDr.ItemArray.Length != 0 ? theDr.ItemArray[0].ToString() : "",
                    stagename = theDr.ItemArray.Length > 1 ? theDr.ItemArray[1].ToString() : "",
                    tabid = theDr.ItemArray.Length > 2 ? theDr.ItemArray[2].ToString() : "",
                    isstagechecked = thesubChildList.Count > 0 ? true : false,
                    isactivity = theDr.ItemArray.Length > 3 ? Convert.ToBoolean(theDr.ItemArray[3]) : false,

                    closedondate = theDr.ItemArray.Length > 4 && theDr.ItemArray[5].ToString().Length > 8 ? Convert.ToDateTime(theDr.ItemArray[5].ToString()) : convertcomplet,
                    closedattime = theDr.ItemArray.Length > 5 ? theDr.ItemArray[6].ToString() : "",
                    complete = theDr.ItemArray.Length > 6 ? Convert.ToInt16(theDr.ItemArray[7]) : 0,

                    subchildren = thesubChildList

                });

            }

            return theChildList;
        }

        /// <summary>
        /// stagearray is deserialized into dtljobprogressstageppc rows. statusid, wostatusid and
        /// reason are forwarded as received strings with the converted stage table.
        /// </summary>
        [HttpPost]
        public ActionResult updatejobprogressstatus(string UserId, string statusid, string wostatusid, string reason, string stagearray)
        {
            ppc pm = new ppc();


            List<dtljobprogressstageppc> stagedetail = JsonConvert.DeserializeObject<List<dtljobprogressstageppc>>(stagearray);

            DataTable stagedtlarray = lsttodt.ToDataTable(stagedetail);



            DataTable dt = pm.updatejobprogressstatus(UserId, statusid,wostatusid,reason, stagedtlarray);

            string rvalue = string.Empty;


            rvalue = JsonConvert.SerializeObject(dt);
            return Content(rvalue, "application/json");

        }

        #endregion


        #region Jobprocesstemplate

        /// <summary>
        /// Paged list of job process templates; search defaults to empty and everything is
        /// forwarded unchanged.
        /// </summary>
        [HttpGet]
        public ActionResult getjobprocesstemplatelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "")
        {
            ppc pm = new ppc();

            DataSet res = new DataSet();


            res = pm.getjobprocesstemplatelist(PageNumber, PageSize, sort, sortorder, coid, boid, search);
            string result = string.Empty;

            result = JsonConvert.SerializeObject(res);
            return Content(result, "application/json");
        }
        /// <summary>
        /// Builds a template's tree from table 3 (tabs), 4 (stages), 5 (parameters) and 6 (radio
        /// options) through AddNodes. type, woid and itemid are forwarded to the business call as
        /// given. The response has the same MainList shape as the job card data, so the DataSet
        /// needs at least seven tables.
        /// </summary>
        [HttpGet]
        public ActionResult Getjobprocesstemplatedata(int coid, int boid, int templateid,string type,int woid,int itemid)
        {
            ppc pm = new ppc();

            DataSet ds = new DataSet();

            ds = pm.Getjobprocesstemplatedata(coid, boid, templateid,type,woid,itemid);

            string rvalue = string.Empty;
            List<MainList> list = new List<MainList>();

            List<ParentCategory> List = new List<ParentCategory>();
            DataRow[] theDrs = ds.Tables[3].Select();


            foreach (DataRow theDr in theDrs)
            {

                string sqls = "ppc_stages_statusid= " + theDr.ItemArray[0];

                DataRow[] theSelectedRows = ds.Tables[4].Select(sqls);

                List<ChildCategory> theChildList = new List<ChildCategory>();

                if (theSelectedRows.Length > 0)
                {
                    theChildList = AddNodes(theSelectedRows, ds.Tables[5], ds.Tables[6]);
                }


                List.Add(new ParentCategory
                {
                    tabid = theDr.ItemArray != null ? theDr.ItemArray[0].ToString() : "",
                    tabname = theDr.ItemArray.Length > 1 ? theDr.ItemArray[1].ToString() : "",
                    tabclass = theDr.ItemArray.Length > 2 ? theDr.ItemArray[2].ToString() : "",
                    iscalendarreqd = theDr.ItemArray.Length > 3 ? theDr.ItemArray[3].ToString() : "",
                    children = theChildList

                });

            }

            list.Add(new MainList
            {
                TableData = ds,
                Paramarray = List,
            });
            rvalue = JsonConvert.SerializeObject(list);
            return Content(rvalue, "application/json");

        }

        /// <summary>
        /// Takes four JSON arrays: header, detail, stage parameters as stageparameter and template
        /// parameters as templateparameter. All four convert before the save runs.
        /// </summary>
        [HttpPost]
        public ActionResult Savejobprocesstemplate(string Entrytype, string UserId, string hdrarray, string dtlarray, string stagearray, string paramarray)
        {
            ppc pm = new ppc();


            List<hdrjobprocess> hdrdetail = JsonConvert.DeserializeObject<List<hdrjobprocess>>(hdrarray);
            List<dtljobprocess> dtldetail = JsonConvert.DeserializeObject<List<dtljobprocess>>(dtlarray);
            List<stageparameter> stagedetail = JsonConvert.DeserializeObject<List<stageparameter>>(stagearray);
            List<templateparameter> paramdetail = JsonConvert.DeserializeObject<List<templateparameter>>(paramarray);

            DataTable hdrdtlarray = lsttodt.ToDataTable(hdrdetail);
            DataTable dtldtlarray = lsttodt.ToDataTable(dtldetail);
            DataTable stagedtlarray = lsttodt.ToDataTable(stagedetail);
            DataTable paramdtlarray = lsttodt.ToDataTable(paramdetail);



            DataTable dt = pm.Savejobprocesstemplate(Entrytype, UserId, hdrdtlarray, dtldtlarray, stagedtlarray, paramdtlarray);

            string rvalue = string.Empty;


            rvalue = JsonConvert.SerializeObject(dt);
            return Content(rvalue, "application/json");


        }

        /// <summary>
        /// Turns matched stage rows into ChildCategory nodes for three tree actions. For each stage
        /// it selects parameters from theDt by stages_id. For each parameter of type "4" it
        /// collects radio options from theradiobtnDt by stageparamid. For each parameter that names
        /// a source in column 6 it fetches dropdown entries through getdropdownlistdata, which
        /// costs one business call per such parameter.
        /// </summary>
        private List<ChildCategory> AddNodes(DataRow[] theSelectedRows, DataTable theDt, DataTable theradiobtnDt)
        {
            try
            {
                ppc pm = new ppc();

                List<ChildCategory> theChildList = new List<ChildCategory>();
                List<SubChildCategory> thesubChildList = new List<SubChildCategory>();
                List<dropdownmstmodel> thedropdownList = new List<dropdownmstmodel>();
                List<radiobuttonamesmodel> theradiobutnList = new List<radiobuttonamesmodel>();
                DateTime convertcomplet = Convert.ToDateTime("01/01/1900");

                foreach (DataRow theDr in theSelectedRows)
                {

                    string sqls = "stages_id = " + theDr.ItemArray[0];

                    DataRow[] theSelectedRows1 = theDt.Select(sqls);

                    thesubChildList = new List<SubChildCategory>();
                    if (theSelectedRows1.Length > 0)
                    {

                        foreach (DataRow theDr1 in theSelectedRows1)
                        {

                            // The radio list is reset for each parameter that has a type column.
                            // Only type "4" fills it; other types get an empty list.
                            if (theDr1.ItemArray.Length > 4)
                            {
                                if (theDr1.ItemArray[4] != null)
                                {
                                    string TypeID = theDr1.ItemArray[4].ToString();
                                    theradiobutnList = new List<radiobuttonamesmodel>();

                                    if (TypeID != "" && TypeID == "4")
                                    {
                                        // For parameter id 27 the filter is "stageparamid = 27".
                                        // Radio columns are 0 id, 1 name and 2 value.
                                        string sqls1 = "stageparamid = " + theDr1.ItemArray[0];

                                        DataRow[] theradioSelectedRows = theradiobtnDt.Select(sqls1);


                                        foreach (DataRow theradioDr in theradioSelectedRows)
                                        {
                                            theradiobutnList.Add(new radiobuttonamesmodel
                                            {
                                                radioid = theradioDr.ItemArray.Length != 0 ? theradioDr.ItemArray[0].ToString() : "",
                                                radioname = theradioDr.ItemArray.Length > 1 ? theradioDr.ItemArray[1].ToString() : "",
                                                radiovalue = theradioDr.ItemArray.Length > 2 ? theradioDr.ItemArray[2].ToString() : ""

                                            });

                                        }
                                    }

                                }
                            }

                            if (theDr1.ItemArray.Length > 6)
                            {
                                if (theDr1.ItemArray[6] != null)
                                {
                                    // Column 6 is passed unchanged to getdropdownlistdata. Each
                                    // entry takes its id from column 0 and its name from column 1
                                    // of the first returned table.
                                    string tabName = theDr1.ItemArray[6].ToString();

                                    if (tabName != "")
                                    {
                                        thedropdownList = new List<dropdownmstmodel>();

                                        DataSet tabres = pm.getdropdownlistdata(theDr1.ItemArray[6].ToString());

                                        DataRow[] theSelectedRowstab = tabres.Tables[0].Select();


                                        foreach (DataRow theDrtab in theSelectedRowstab)
                                        {
                                            thedropdownList.Add(new dropdownmstmodel
                                            {
                                                id = theDrtab.ItemArray.Length != 0 ? theDrtab.ItemArray[0].ToString() : "",
                                                name = theDrtab.ItemArray.Length > 1 ? theDrtab.ItemArray[1].ToString() : ""

                                            });

                                        }
                                    }
                                    else
                                    {
                                        // A blank source gives the parameter an empty dropdown
                                        // list.
                                        thedropdownList = new List<dropdownmstmodel>();
                                    }
                                }
                            }


                            // isreadonly comes from column 11 and paramuniqid from column 12,
                            // which defaults to "0". The dropdown and radio lists built above are
                            // attached to this parameter.
                            thesubChildList.Add(new SubChildCategory
                            {
                                paramid = theDr1.ItemArray[0] != null ? theDr1.ItemArray[0].ToString() : "",
                                paramname = theDr1.ItemArray.Length > 1 ? theDr1.ItemArray[1].ToString() : "",
                                stageid = theDr1.ItemArray.Length > 2 ? theDr1.ItemArray[2].ToString() : "",
                                tabid = theDr1.ItemArray.Length > 3 ? theDr1.ItemArray[3].ToString() : "",
                                typeid = theDr1.ItemArray.Length > 4 ? theDr1.ItemArray[4].ToString() : "",
                                typename = theDr1.ItemArray.Length > 5 ? theDr1.ItemArray[5].ToString() : "",
                                value1 = theDr1.ItemArray.Length > 7 ? theDr1.ItemArray[7].ToString() : "",
                                value2 = theDr1.ItemArray.Length > 8 ? theDr1.ItemArray[8].ToString() : "",
                                columnlength = theDr1.ItemArray.Length > 9 ? theDr1.ItemArray[9].ToString() : "0",
                                columnwidth = theDr1.ItemArray.Length > 10 ? theDr1.ItemArray[10].ToString() : "0",
                                isreadonly = theDr1.ItemArray.Length > 11 ? Convert.ToBoolean(theDr1.ItemArray[11]) : false,
                                paramuniqid = theDr1.ItemArray.Length > 12 ? theDr1.ItemArray[12].ToString() : "0",
                                dropdownmst = thedropdownList,
                                radiobtnnames = theradiobutnList

                            });

                        }
                    }



                    // Stage fields come from fixed columns. The checked flag is column 3 and
                    // completion is column 7. Close date and time are columns 5 and 6, start date
                    // and time are 8 and 9, and the parent marker is 10. Date text of 8 characters
                    // or fewer falls back to 1 January 1900.
                    theChildList.Add(new ChildCategory
                    {
                        stageid = theDr.ItemArray.Length != 0 ? theDr.ItemArray[0].ToString() : "",
                        stagename = theDr.ItemArray.Length > 1 ? theDr.ItemArray[1].ToString() : "",
                        tabid = theDr.ItemArray.Length > 2 ? theDr.ItemArray[2].ToString() : "",

                        isstagechecked = theDr.ItemArray.Length > 3 ? Convert.ToBoolean(theDr.ItemArray[3]) : false,
                        complete = theDr.ItemArray.Length > 4 ? Convert.ToInt16(theDr.ItemArray[7]) : 0,

                        closedondate = theDr.ItemArray.Length > 5 && theDr.ItemArray[5].ToString().Length > 8 ? Convert.ToDateTime(theDr.ItemArray[5].ToString()) : convertcomplet,
                        closedattime = theDr.ItemArray.Length > 6 ? theDr.ItemArray[6].ToString() : "",

                        StartDate = theDr.ItemArray.Length > 5 && theDr.ItemArray[8].ToString().Length > 8 ? Convert.ToDateTime(theDr.ItemArray[8].ToString()) : convertcomplet,
                        StartTime = theDr.ItemArray.Length > 1 ? theDr.ItemArray[9].ToString() : "",
                        isparent = theDr.ItemArray.Length > 1 ? theDr.ItemArray[10].ToString() : "",

                        subchildren = thesubChildList

                    });

                }

                return theChildList;
            }
            catch(Exception)
            {
                // A bare throw passes any conversion or lookup failure up to the calling action
                // with its stack trace.
                throw;
            }
        }

        #endregion

        #region "PPC Reports"

        /// <summary>
        /// Report list filters: statusid and stageid default to 0 and the dates to empty strings.
        /// All are forwarded in order with paging and sort.
        /// </summary>
        [HttpGet]
        public ActionResult getppcreportsforjcn(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "", int statusid = 0, int stageid = 0, string fromdate = "", string todate = "")
        {
            ppc pm = new ppc();

            DataSet res = new DataSet();

            res = pm.getppcreportsforjcn(PageNumber, PageSize, sort, sortorder, coid, boid, search, statusid, stageid, fromdate, todate);
            string result = string.Empty;

            result = JsonConvert.SerializeObject(res);
            return Content(result, "application/json");
        }

        /// <summary>
        /// Optional filters default to the string "0", and itemid and woid default to null. All are
        /// forwarded in order with the financial year and user.
        /// </summary>
        [HttpGet]
        public ActionResult getppcregisterdata(int coid, int boid, int fyid, int userid, string fromdate, string todate, string reportid = "0", string workstnid = "0",string engrid="0",string deptid = "0",string itemid=null,string woid=null)
        {
            ppc pm = new ppc();

            DataSet res = new DataSet();

            res = pm.getppcregisterdata(coid, boid, fyid, userid, fromdate, todate, reportid, workstnid,engrid,deptid,itemid,woid);
            string result = string.Empty;

            result = JsonConvert.SerializeObject(res);
            return Content(result, "application/json");
        }
        /// <summary>
        /// Returns open slots for one workstation between the two date strings, serialized whole.
        /// </summary>
        [HttpGet]
        public ActionResult getavailableslots( int coid, int boid,int workstnid,string fromdate,string todate)
        {
            ppc pm = new ppc();

            DataSet res = new DataSet();

            res = pm.getavailableslots(coid,boid,workstnid,fromdate,todate);
            string result = string.Empty;

            result = JsonConvert.SerializeObject(res);
            return Content(result, "application/json");
        }

        /// <summary>
        /// accesstoken defaults to empty and is forwarded with the other values to
        /// getwrkstnavailabledata, whose name differs from this action's.
        /// </summary>
        [HttpGet]
        public ActionResult getworkstationavailabledate(int workstnid, string startdate, int coid, int boid,string accesstoken="")
        {
            ppc pm = new ppc();

            DataSet res = new DataSet();

            res = pm.getwrkstnavailabledata(workstnid,startdate,coid, boid,accesstoken);
            string result = string.Empty;

            result = JsonConvert.SerializeObject(res);
            return Content(result, "application/json");
        }
        #endregion
    }
}
