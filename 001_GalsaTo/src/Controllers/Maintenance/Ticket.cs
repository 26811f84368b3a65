/*
 * Exposes maintenance ticket, order, template and machine-history operations as HTTP endpoints
 * that pass their arguments to a ticket business object and send back what it returns. Read
 * actions bind query values and call the ticket method of the same or a close name. They serialize
 * the returned DataSet with Newtonsoft into a raw JSON content result. Save actions take JSON
 * arrays as strings, deserialize them into the string-only model classes below, turn each list
 * into a DataTable through CommonFunctions.ToDataTable and hand those tables on. UploadFile writes
 * posted files under a folder derived from the application's base directory and records each one
 * through the ticket object.
 */
using Microsoft.AspNetCore.Mvc;
using System.Text.Json.Serialization;
using System.Data;
using System.Text.Json;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer.Maintenance;
using Microsoft.AspNetCore.Cors;

namespace GalsaTo.Controllers.Maintenance
{
    /// <summary>
    /// Every action is reached as api/Maintenance/{controller}/{action}, where the action segment
    /// is the method name, so renaming a method changes its URL. The class has no ApiController
    /// attribute and never reads ModelState, so an absent or unparsable int argument such as coid
    /// reaches the business layer as 0 instead of producing a 400 reply. The CORS attribute applies
    /// the policy registered under that name to every action, UploadFile included.
    /// </summary>
    [Produces("application/json")]
    [Route("api/Maintenance/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class Ticketcontroller : Controller
    {

        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so this converter is not
        /// shared across requests. Its ToDataTable turns each deserialized model list into the
        /// table handed to the ticket save methods.
        /// </summary>
        private CommonFunctions lsttodt = new CommonFunctions();

        public string jsonString { get; private set; }

        #region getticketslist
        /// <summary>
        /// Passes paging, sorting, company and branch values straight to ticket.getticketslist
        /// without checking them, and the optional date, team and list filters become empty strings
        /// when the query omits them. Returning Content with already serialized text bypasses MVC
        /// output formatting, so Produces does not re-encode it. Newtonsoft writes the DataSet as
        /// an object keyed by table name, with each table as an array of row objects.
        /// </summary>
        [HttpGet]
        public ActionResult getticketslist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string type, string searchtype, string fromdate = "", string todate = "", string teamtype = "", string listtype = "")
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.getticketslist(PageNumber, PageSize, sort, sortorder, coid, boid, search, type, searchtype, fromdate, todate, teamtype, listtype);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }
        #endregion getticketslist

        #region getticketdata
        /// <summary>
        /// A single ticket follows the same pattern: coid, boid and id go to ticket.getticketdata
        /// unchanged, and the reply holds one array per table in the returned DataSet.
        /// </summary>
        [HttpGet]
        public ActionResult getticketdata(int coid, int boid, int id)
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.getticketdata(coid, boid, id); 
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }

        #endregion getticketdata

        #region printtemplate
        /// <summary>
        /// Both identifiers arrive as strings, unlike the int ids of the other actions, and are
        /// forwarded to ticket.printtemplate without conversion.
        /// </summary>
        [HttpGet]
        public ActionResult printtemplate(string templateid, string machineid)
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.printtemplate(templateid, machineid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }

        #endregion printtemplate

        #region gettemplatelist
        [HttpGet]
        public ActionResult gettemplatelist(int coid, int boid)
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.gettemplatelist(coid, boid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }
        #endregion gettemplatelist

        #region getmachinehistory
        /// <summary>
        /// Here mttype is a string defaulting to empty, whereas getmachinehistorydetail below takes
        /// mttype as an int defaulting to 0.
        /// </summary>
        [HttpGet]
        public ActionResult getmachinehistory(int coid, int boid, int machineid, string fromdate = "", string todate = "", string mttype = "")
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.getmachinehistory(coid, boid, machineid, fromdate, todate, mttype);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }

        #endregion getmachinehistory

        #region getmachinehistorydetail
        /// <summary>
        /// Every filter except coid and boid has a default, so a request with only those two
        /// reaches ticket.getmachinehistorydetail with machineid, mttype and deptid all 0 and both
        /// dates empty.
        /// </summary>
        [HttpGet]
        public ActionResult getmachinehistorydetail(int coid, int boid, int machineid = 0, int mttype = 0, string fromdate = "", string todate = "", int deptid = 0)
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.getmachinehistorydetail(coid, boid, machineid, mttype, fromdate, todate, deptid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult =  JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }

        #endregion getmachinehistorydetail

        #region getmtregister
        /// <summary>
        /// getmtregister and getmoregister have identical signatures; they differ only in which
        /// ticket method receives the arguments.
        /// </summary>
        [HttpGet]
        public ActionResult getmtregister(int coid, int boid, string type, string mttype, string fromdate = "", string todate = "")
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.getmtregister(coid, boid, type, mttype, fromdate, todate);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }

        #endregion getmtregister

        #region getmoregister
        [HttpGet]
        public ActionResult getmoregister(int coid, int boid, string type, string mttype, string fromdate = "", string todate = "")
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.getmoregister(coid, boid, type, mttype, fromdate, todate);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }

        #endregion getmoregister

        #region getpreventivemaintreport
        /// <summary>
        /// machineid has no default, so omitting it from the query passes 0.
        /// </summary>
        [HttpGet]
        public ActionResult getpreventivemaintreport(int coid, int boid, int machineid, string fromdate = "", string todate = "", string type = "")
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.getpreventivemaintreport(coid, boid, machineid, fromdate, todate, type);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }

        #endregion getpreventivemaintreport


        #region getpreventivemaintlist
        [HttpGet]
        public ActionResult getpreventivemaintlist(int coid, int boid, string fromdate = "", string todate = "")
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.getpreventivemaintlist(coid, boid, fromdate, todate);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }
        #endregion getpreventivemaintlist


        #region getmoprogressdata
        /// <summary>
        /// id defaults to 0 when the query leaves it out.
        /// </summary>
        [HttpGet]
        public ActionResult getmoprogressdata(int coid, int boid, int id = 0)
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.getmoprogressdata(coid, boid, id);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }

        #endregion getmoprogressdata


        #region gettemplatedata
        [HttpGet]
        public ActionResult gettemplatedata(int coid, int boid, int id = 0)
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.gettemplatedata(coid, boid, id);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }

        #endregion gettemplatedata


        #region commonapiticket
        /// <summary>
        /// Forwards fyid along with company and branch; no other read action takes fyid.
        /// </summary>
        [HttpGet]
        public ActionResult commonapiticket(int coid, int boid, int fyid)
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.commonapiticket(coid, boid, fyid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }

        #endregion commonapiticket

        #region getmachinesListbycatgid
        [HttpGet]
        public ActionResult getmachinesListbycatgid(int coid, int boid, int id)
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.getmachinesListbycatgid(coid, boid, id);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }

        #endregion getmachinesListbycatgid

        #region getemployeeListbydeptid
        [HttpGet]
        public ActionResult getemployeeListbydeptid(int coid, int boid, int id)
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.getemployeeListbydeptid(coid, boid, id);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }

        #endregion getemployeeListbydeptid

        #region getcustomermachineListbycustid
        /// <summary>
        /// The action name differs from the business method it calls, getcustomermachinesbycustid,
        /// and the URL follows the action name.
        /// </summary>
        [HttpGet]
        public ActionResult getcustomermachineListbycustid(int coid, int boid, int custid)
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.getcustomermachinesbycustid(coid, boid, custid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }

        #endregion getcustomermachineListbycustid

        #region Savemaintenanceticket

        /// <summary>
        /// headerarray must be a JSON array of ticket header objects. A null or malformed value
        /// makes the deserializer throw, and nothing here catches it. Newtonsoft matches JSON keys
        /// to properties ignoring case and drops keys with no matching property, so a misspelt
        /// field leaves that property null. Unlike the order and template saves, coid and boid
        /// travel as separate arguments beside the table.
        /// </summary>
        [HttpPost]
        public ActionResult Savemaintenanceticket(string Entrytype, string UserId, int coid, int boid, string headerarray)
        {
            ticket _obj = new ticket();
            List<Ticketheadermodel> headerdata = JsonConvert.DeserializeObject<List<Ticketheadermodel>>(headerarray);
            var ORDERHEADER = lsttodt.ToDataTable(headerdata);
            DataTable dt = _obj.InsertUpdatedata(Entrytype, UserId, coid,boid, ORDERHEADER);
            String JSONString;
            JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(dt);
            return Content(JSONString, "application/json");
        }


        #endregion Savemaintenanceticket

        #region Savemaintenanceorder

        /// <summary>
        /// The header list becomes one table passed to InsertUpdateorderdata with only Entrytype
        /// and UserId, with no company or branch arguments.
        /// </summary>
        [HttpPost]
        public ActionResult Savemaintenanceorder(string Entrytype, string UserId, string headerarray, string detailarray)
        {
            ticket _obj = new ticket();
            List<orderheadermodel> headerdata = Newtonsoft.Json.JsonConvert.DeserializeObject<List<orderheadermodel>>(headerarray);
            
            var ORDERHEADER = lsttodt.ToDataTable(headerdata);
            
            DataTable dt = _obj.InsertUpdateorderdata(Entrytype, UserId, ORDERHEADER);
            String JSONString;
            JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(dt);
            return Content(JSONString, "application/json");
        }


        #endregion Savemaintenanceorder 

        #region savemoprogress
        /// <summary>
        /// Three separate arrays become three tables, passed together to ticket.savemoprogress in
        /// header, detail, parts order. Each string must be a JSON array, because deserializing a
        /// single object into a List throws. An empty array "[]" yields an empty list that still
        /// goes through ToDataTable.
        /// </summary>
        [HttpPost]
        public ActionResult savemoprogress(string Entrytype, string UserId, string headerarray, string detailarray, string partsamtcalcarray)
        {
            ticket _obj = new ticket();

            List<orderheadermodel> headerdata = JsonConvert.DeserializeObject<List<orderheadermodel>>(headerarray);
            List<orderdetailmodel> detaildata = JsonConvert.DeserializeObject<List<orderdetailmodel>>(detailarray);
            List<partsamtcalcmodel> partsamtcalcdata = JsonConvert.DeserializeObject<List<partsamtcalcmodel>>(partsamtcalcarray);

            var mofoHeader = lsttodt.ToDataTable(headerdata);
            var mofoDetail = lsttodt.ToDataTable(detaildata);
            var mofoPartsamtcalc = lsttodt.ToDataTable(partsamtcalcdata);

            DataTable dt = _obj.savemoprogress(Entrytype, UserId, mofoHeader, mofoDetail, mofoPartsamtcalc);
            String JSONString;
            JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(dt);
            return Content(JSONString, "application/json");
        }


        #endregion savemoprogress



        #region savetemplate

        /// <summary>
        /// Follows the savemoprogress pattern with template header, activity and machine-template
        /// arrays. All three must deserialize before anything reaches ticket.savetemplate.
        /// </summary>
        [HttpPost]
        public ActionResult savetemplate(string Entrytype, string UserId, string headerarray, string detailarray, string machinetemplatearray)
        {
            ticket _obj = new ticket();

            List<templateheadermodel> headerdata = JsonConvert.DeserializeObject<List<templateheadermodel>>(headerarray);
            List<templatedetailmodel> detaildata = JsonConvert.DeserializeObject<List<templatedetailmodel>>(detailarray);
            List<machinetemplatemodel> machinetemplatedata = JsonConvert.DeserializeObject<List<machinetemplatemodel>>(machinetemplatearray);

            var mofoHeader = lsttodt.ToDataTable(headerdata);
            var mofoDetail = lsttodt.ToDataTable(detaildata);
            var mofoMachinetemplate = lsttodt.ToDataTable(machinetemplatedata);

            DataTable dt = _obj.savetemplate(Entrytype, UserId, mofoHeader, mofoDetail, mofoMachinetemplate);
            String JSONString;
            JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(dt);
            return Content(JSONString, "application/json");
        }


        #endregion savetemplate


        #region Savemoteam

        /// <summary>
        /// Takes no Entrytype, company or branch, so the team list and UserId are all that
        /// ticket.Savemoteam receives.
        /// </summary>
        [HttpPost]
        public ActionResult Savemoteam( string UserId, string teamarray)
        {
            ticket _obj = new ticket();
            List<moteammodel> headerdata = Newtonsoft.Json.JsonConvert.DeserializeObject<List<moteammodel>>(teamarray);

            var ORDERHEADER = lsttodt.ToDataTable(headerdata);

            DataTable dt = _obj.Savemoteam( UserId, ORDERHEADER);
            String JSONString;
            JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(dt);
            return Content(JSONString, "application/json");
        }


        #endregion Savemoteam

        #region getmachinearray
        /// <summary>
        /// Paging, sorting and the optional date range go unchanged to ticket.getmachinearray.
        /// </summary>
        [HttpGet]
        public ActionResult getmachinearray(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string fromdate = "", string todate = "")
        {
            ticket pm = new ticket();
            DataSet ds5 = pm.getmachinearray(PageNumber, PageSize, sort, sortorder, coid, boid, fromdate, todate);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(ds5);
            return Content(JSONresult, "application/json");
        }
        #endregion getmachinearray

        #region uploadfile

        /// <summary>
        /// Has no HTTP verb attribute, so the route answers any method. Reading Request.Form on a
        /// request that is not form content throws, and the catch turns that into an "Upload
        /// Failed" JSON string. Every reply here, success or failure, is a JSON string sent with
        /// status 200.
        /// </summary>
        public ActionResult UploadFile(string module,string form,string mtno,string coid,string boid,string fyid, string userid, string osservertype)
        {
           ticket _obj = new ticket();

             // Stays empty when no files are posted, so the success reply is then just "Upload
             // Success.".
             string MtImagePath = "";          
            try
            {              
                // Files are handled one by one. A failure partway leaves earlier files on disk and
                // their records already inserted, while the reply reports only the failure.
                for (int i = 0; i < Request.Form.Files.Count; i++)
                {
                    var file = Request.Form.Files[i];

                    // Built from raw query values: for example, module "mt", form "ticket" and
                    // mtno "12" give QuamelinImages/mt/ticket/12/.
                    var folderName = "QuamelinImages" + "/" + module + "/" + form + "/" + mtno + "/";

                    // Keeps the base directory up to, but not including, the first "galsato/". The
                    // match is case-sensitive and needs a forward slash, so /srv/app/galsato/bin/
                    // gives /srv/app/. If the segment is absent, IndexOf returns -1, Substring
                    // throws and the catch reports the failure.
                    string MyDocument = System.AppDomain.CurrentDomain.BaseDirectory.Substring(0, System.AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));

                    // Path.Combine with a single argument returns it unchanged, so this is plain
                    // concatenation, giving /srv/app/QuamelinImages/mt/ticket/12/ in the example
                    // above.
                    MtImagePath = System.IO.Path.Combine(MyDocument + folderName);

                    // The path depends only on the query values, so it is the same for every file.
                    // This check either passes for all of them or ends the request on the first,
                    // before any directory is created.
                    if (!CommonFunctions.IsInsideFolder(MyDocument + "QuamelinImages/", MtImagePath))
                    {
                        return Json("Upload Failed: invalid folder.");
                    }

                    // CreateDirectory also creates any missing intermediate folders, such as
                    // QuamelinImages/mt/ on a first upload for that module.
                    if (!System.IO.Directory.Exists(MtImagePath))
                    {
                        System.IO.Directory.CreateDirectory(MtImagePath);
                    }

                    // Zero-length files are skipped with no file written, no record inserted and
                    // no mention in the reply.
                    if (file.Length > 0)
                    {

                        // The name comes from the part's Content-Disposition header with its
                        // surrounding quotes trimmed. GetFileName keeps only the last path
                        // segment, so a sent name like a/photo.jpg is saved as photo.jpg inside
                        // the ticket folder.
                        var Filename = System.IO.Path.GetFileName(System.Net.Http.Headers.ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));

                        var fullPath = System.IO.Path.Combine(MtImagePath, Filename);

                        // FileMode.Create overwrites any file of the same name already in the
                        // folder.
                        using (var stream = new FileStream(fullPath, FileMode.Create))
                        {
                            file.CopyTo(stream);
                            // Runs after the copy while the stream is still open, recording the
                            // file name and full path under mtno, company, branch and fyid, all
                            // passed as strings. If it throws, the written file stays and the
                            // catch reports the error.
                            _obj.InsertUpdateTicketinfo("Insert",userid,Filename,fullPath,mtno,coid,boid,fyid);
                        }
                    }

                }


                // No separator is added, so the reply reads like "Upload
                // Success./srv/app/QuamelinImages/mt/ticket/12/".
                return Json("Upload Success." + MtImagePath);
            }
            catch (System.Exception ex)
            {
                return Json("Upload Failed: " + ex.Message);
            }
        }

        #endregion uploadfile

    }

    #region  MAINTENANCE TICKET
    /* TABLE DECLARATION(MT_HEADER) */
    public class Ticketheadermodel
    {
        /// <summary>
        /// Each property is a nullable string, so the client can send numbers, dates and times, and
        /// the model does no parsing or validation of them.
        /// </summary>
        public String? id { get; set; }
        public String? mtno { get; set; }
        public String? mtdate { get; set; }
        public String? mttime { get; set; }
        public String? mtduedate { get; set; }
        public String? mtduetime { get; set; }
        public String? mtmoid { get; set; }
        public String? mttype { get; set; }
        public String? mtcatg { get; set; }
        public String? mttempid { get; set; }
        public String? mtdeptid { get; set; }
        public String? mtassetid { get; set; }
        public String? mtassetlocation { get; set; }
        public String? mtfreqid { get; set; }
        public String? mtpriorityid { get; set; }
        public String? mtownerid { get; set; }
        public String? mtstatusid { get; set; }
        public String? mtlastmaintdate { get; set; }
        public String? mtproblem { get; set; }
        public String? mtdelaydays { get; set; }
        public String? mtdocuploaded { get; set; }
        public String? coid { get; set; }
        public String? boid { get; set; }
        public String? createdby { get; set; }
        public String? createdon { get; set; }
        public String? modifiedby { get; set; }
        public String? modifiedon { get; set; }        
    }
    #endregion

    #region  MAITENANCE ORDER

    /* TABLE DECLARATION(MO_HEADER) */
    public class orderheadermodel
    {
        /// <summary>
        /// Used by both Savemaintenanceorder and savemoprogress, so changing a property here
        /// changes the header data of both saves.
        /// </summary>
        public String? id { get; set; }
        public String? mono { get; set; }
        public String? modate { get; set; }
        public String? motime { get; set; }
        public String? mtid { get; set; }
        public String? motemplateid { get; set; }
        public String? mopriorityid { get; set; }
        public String? moqueueno { get; set; }
        public String? mostartdate { get; set; }
        public String? moenddate { get; set; }
        public String? mostatusid { get; set; }
        /// <summary>
        /// Downtime and time taken are split across separate hours and minutes fields, with days
        /// fields further down, and nothing in this class combines or normalises them.
        /// </summary>
        public String? machinedowntimehours { get; set; }
        public String? machinedowntimemins { get; set; }
        public String? mototlbr { get; set; }
        public String? mototparts { get; set; }
        public String? mototoutsidelbr { get; set; }
        public String? motottimetakenhours { get; set; }
        public String? motottimetakenmins { get; set; }
        public String? morootcauseid { get; set; }
        public String? moremarks { get; set; }
        public String? createdby { get; set; }
        public String? createdon { get; set; }
        public String? modifiedby { get; set; }
        public String? modifiedon { get; set; }
        public String? moteamtype { get; set; }
        public String? moassignedteamid { get; set; }//this is teamleaderid
        public String? machineupon { get; set; }
        public String? machineupat { get; set; }
        public String? moclosedon { get; set; }
        public String? moclosedat { get; set; }
        public String? moclosedby { get; set; }
        public String? mocompletedon { get; set; }
        public String? mocompletedat { get; set; }
        public String? motottimetakendays { get; set; }
        public String? machinedowntimedays { get; set; }
        public String? hourslost { get; set; }
        public String? nextmaintdate { get; set; }

    }

    /* TABLE DECLARATION(MO_DETAIL) */
    public class orderdetailmodel
    {

        /// <summary>
        /// Each entry describes one team's work on an order through moid, with its own start and
        /// end date and time, and its labour, parts and outside-labour values as text.
        /// </summary>
        public String? id { get; set; }
        public String? moid { get; set; }
        public String? moteamtype { get; set; }
        public String? moassignedteamid { get; set; }
        public String? mostartdate { get; set; }
        public String? mostarttime { get; set; }
        public String? moteamenddate { get; set; }
        public String? moteamendtime { get; set; }
        public String? molbr { get; set; }
        public String? moparts { get; set; }
        public String? mooutsidelbr { get; set; }
        public String? moteamremarks { get; set; }

    }

    /* TABLE DECLARATION(MO_TEAM) */
    public class moteammodel
    {
        /// <summary>
        /// isactive and the deactivation fields are plain strings, so any value the client sends to
        /// Savemoteam passes through this class unchecked.
        /// </summary>
        public String? id { get; set; } // teamid
        public String? teamleaderid { get; set; }
        public String? teamname { get; set; }
        public String? createdby { get; set; }
        public String? createdon { get; set; }
        public String? modifiedby { get; set; }
        public String? modifiedon { get; set; }
        public String? isactive { get; set; }
        public String? deactivatedby { get; set; }
        public String? deactivatedon { get; set; }
       
    }

    /* TABLE DECLARATION(MO_PARTSAMTCALC) */
    public class partsamtcalcmodel
    {
        /// <summary>
        /// One consumed item per row, linked by mtid and teamid. consumedqty and itemrate stay
        /// text, so no amount is computed in this class.
        /// </summary>
        public String? id { get; set; }
        public String? mtid { get; set; }
        public String? teamid { get; set; }
        public String? reqnid { get; set; }
        public String? itemid { get; set; }
        public String? consumedqty { get; set; }
        public String? itemrate { get; set; }
        public String? coid { get; set; }
        public String? boid { get; set; }
        
    }

   #endregion
    
    
    #region MAINTENANCE TEMPLATE
    
    /* TABLE DECLARATION(MT_TEMPLATE) */
    public class templateheadermodel
    {
        /// <summary>
        /// templateid links this header to the activity rows and machine-template rows posted
        /// alongside it.
        /// </summary>
        public String? templateid { get; set; }
        public String? mccatgid { get; set; }
        public String? name { get; set; }
        public String? effectivefrom { get; set; }
       
    }
    
    /* TABLE DECLARATION(MT_TEMPLATE_ACTIVITY) */
    public class templatedetailmodel
    {
        public String? id { get; set; }
        public String? templateid { get; set; }
        /// <summary>
        /// srno comes from the client as text, and nothing here orders or renumbers the activities.
        /// </summary>
        public String? srno { get; set; }
        public String? activity { get; set; }
       
    }
     
   /* TABLE DECLARATION(MT_MACHINE_TEMPLATE) */
    public class machinetemplatemodel
    {
        /// <summary>
        /// savetemplate receives this list as an array separate from the header and activities, and
        /// nothing here checks that their templateid values agree.
        /// </summary>
        public String? templateid { get; set; }
        public String? machineid { get; set; }
        public String? mccatgid { get; set; }
       
    }
    #endregion

}
