/*
 * A set of string-typed payroll data classes, followed by a training API controller whose actions
 * only pass values through to a Training business object. Read actions take query values, call one
 * Training method, turn the DataSet it returns into JSON with Newtonsoft, and write that text back
 * as the response. Save actions receive client JSON arrays as plain string parameters. They
 * deserialize each array into one of the nested model lists, convert each list to a DataTable
 * through the controller's CommonFunctions helper, and pass the tables to Training. The DataTable
 * that Training returns is then serialized in the same way. No state is kept between actions: each
 * action creates its own Training instance.
 */
using Microsoft.AspNetCore.Mvc;
using System.Data;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer.HR;
using System.Collections.Generic;
namespace GalsaTo.Controllers.HR
{
    /// <summary>
    /// Each salary head is its own string property, not a numeric field, so amounts travel as text
    /// and any parsing or arithmetic is left to whoever reads the object. Adding a head means
    /// adding a property here. The numbered Other_Allowance and Other_Deduction slots each run from
    /// 1 to 15.
    /// </summary>
    public class salhdrdetails
    {
        public string EmpId { get; set; }
        public string EmpNo { get; set; }
        public string workday { get; set; }
        public string monthday { get; set; }
        
        public string Basic	 { get; set; }
public string Books_Periodicals { get; set; }
public string Car_Maintenance { get; set; }
public string Children_Education_Allowance { get; set; }
public string Children_Hostel_Allowance { get; set; }

public string Conveyance { get; set; }
 public string DA { get; set; }
 public string Driver_Salary { get; set; }
public string ESI { get; set; }
public string Food_Allowance { get; set; }
 public string Gratuity { get; set; }
public string HRA { get; set; }
 public string Incentive { get; set; }
 public string leave_Encashment { get; set; }
public string LOAN { get; set; }
public string LTA { get; set; }
 public string LWF { get; set; }
public string Medical { get; set; }
 public string Mobile_Telephone_Reimbursement { get; set; }
 public string Notice_Payble { get; set; }
 public string Notice_Recovery { get; set; }
 public string Other_Allowance_1 { get; set; }
public string Other_Allowance_2 { get; set; }
 public string Other_Allowance_3 { get; set; }
public string Other_Allowance_4 { get; set; }
 public string Other_Allowance_5 { get; set; }
public string Other_Allowance_6 { get; set; }
 public string Other_Allowance_7 { get; set; }
public string Other_Allowance_8 { get; set; }
 public string Other_Allowance_9 { get; set; }
 public string Other_Allowance_10 { get; set; }
public string Other_Allowance_11 { get; set; }
 public string Other_Allowance_12 { get; set; }
public string Other_Allowance_13 { get; set; }
 public string Other_Allowance_14 { get; set; }
 public string Other_Allowance_15 { get; set; }
public string Other_Deduction_1 { get; set; }
public string Other_Deduction_2 {get;set;}
 public string Other_Deduction_3 { get; set; }
public string Other_Deduction_4 { get; set; }
 public string Other_Deduction_5 { get; set; }
public string Other_Deduction_6 { get; set; }
 public string Other_Deduction_7 { get; set; }
public string Other_Deduction_8 { get; set; }
public string Other_Deduction_9 { get; set; }
public string Other_Deduction_10 {get;set;}
public string Other_Deduction_11 {get;set;}
public string Other_Deduction_12 {get;set;}
public string Other_Deduction_13{get;set;}
public string Other_Deduction_14 {get;set;}
public string Other_Deduction_15 {get;set;}
 public string Other_Loan { get; set; }
public string PF {get;set;}
public string PROF_TAX {get;set;}
 public string Salary_Advance { get; set; }
public string Special_Allowance {get;set;}
public string TDS { get; set; }
public string Voluntary_PF {get;set;}

       
	}
    /// <summary>
    /// Every property is a nullable string. When Newtonsoft deserializes a payload that omits a
    /// key, that property stays null rather than becoming empty. Flags such as pf, esi, frozen and
    /// isactive are strings too, so their true/false encoding is whatever the sender chooses.
    /// </summary>
    public class hdrgradepydetails
    {
        public string? id { get; set; }
        public string? gradeid { get; set; }
        public string? catgid { get; set; }
        public string? headid { get; set; }
        public string? grosspercentage { get; set; }
        public string? pf { get; set; }
        public string? esi { get; set; }
        public string? workdays { get; set; }
        public string? itax { get; set; }
        public string? arrear { get; set; }
        public string? gratuity { get; set; }
        public string? bonus { get; set; }
        public string? payreg { get; set; }
        public string? payslip { get; set; }
        public string? frozen { get; set; }
        public string? isactive { get; set; }
        public string? coid { get; set; }
        public string? boid { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
        public string? deactivatedby { get; set; }
        public string? deactivatedon { get; set; }


		
    }
    /// <summary>
    /// Each record carries a minamt/maxamt pair and a taxrate as text. This class does not check
    /// that minamt is at most maxamt, or that records with the same stateid do not overlap.
    /// </summary>
    public class Tax
    {
        public string? id { get; set; }
        public string?	minamt 	 { get; set; }
        public string?	maxamt 	 { get; set; }
        public string?	taxrate 	 { get; set; }
        public string?	lastmonthamt 	 { get; set; }
        public string? isactive { get; set; }
        public string? stateid { get; set; }
        public string? coid { get; set; }
        public string? boid { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
        public string? deactivatedby { get; set; }
        public string? deactivatedon { get; set; }
    }
    /// <summary>
    /// The rates, codes and limits are all held as strings. Nothing here converts them or checks
    /// their ranges, so a value such as pfrate reaches its consumer exactly as it was sent.
    /// </summary>
    public class company
    {
        public string? id { get; set; }
        public string? coid { get; set; }
        public string? boid { get; set; }
        public string? pfcode { get; set; }
        public string? pf_emplyr { get; set; }
        public string? pfrate { get; set; }
        public string? fpfrate { get; set; }
        public string? pflimit { get; set; }
        public string? lwf_employee { get; set; }
        public string? esi_code { get; set; }
        public string? esi_employee { get; set; }
        public string? esi_employer { get; set; }
        public string? esi_limit { get; set; }
        public string? lwf_employer { get; set; }
        public string? isactive { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
        public string? deactivatedby { get; set; }
        public string? deactivatedon { get; set; }

    }
    /// <summary>
    /// The from/to pairs and the effective-from values are plain strings. This class enforces no
    /// format and no ordering between a from value and its to value.
    /// </summary>
    public class Grade
    {
        public string? id { get; set; }
        public string? gradecategory { get; set; }
        public string? gradecode { get; set; }
        public string? gradename { get; set; }
        public string? qualification { get; set; }
        public string? workingexperience { get; set; }
        public string? designationcovered { get; set; }
        public string? minwageact { get; set; }
        public string? minwagefrom { get; set; }
        public string? minwageto { get; set; }
        public string? startfrom { get; set; }
        public string? salaryeffectivefrom { get; set; }
        public string? isactive { get; set; }
        public string? coid { get; set; }
        public string? boid { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
        public string? deactivatedby { get; set; }
        public string? deactivatedon { get; set; }
    }
    /// <summary>
    /// This is the smallest shape in the file: an id, a head and an amount, all as text.
    /// </summary>
    public class AllowanceDeduction
    {
        public string? id { get; set; }
        public string? head { get; set; }
        public string? amount { get; set; }
    }

/// <summary>
/// oldgrosspay sits beside grosspay, so the figure before the change and the figure after it travel
/// in one object. The day counts and amounts are strings and are not checked against
/// fromdate/todate here.
/// </summary>
public class hdrarrear
    {
        public string? id { get; set; }
        public string? empid { get; set; }
        public string? fromdate { get; set; }
        public string? todate { get; set; }
        public string? gradeid { get; set; }
        public string? year { get; set; }
        public string? month { get; set; }
        public string? workday { get; set; }
        public string? arrearday { get; set; }
        public string? basicarrear { get; set; }
        public string? grosspay { get; set; }
        public string? coid { get; set; }
        public string? boid { get; set; }
        public string? fyid { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? oldgrosspay { get; set; }
    }
    /// <summary>
    /// amount and calculatedamt are separate strings, so a supplied figure and a computed one can
    /// differ. Nothing in this class reconciles them.
    /// </summary>
    public class dtlarrear
    {
    public string? id {get;set;}
	public string? pyarrearid {get;set;}
	public string? allowanceid {get;set;}
    public string? amount {get;set;}
    public string? calculatedamt {get;set;}
	
    }
    /// <summary>
    /// Each rate and amount has an edit counterpart (editghrrate, editghramt) stored alongside it.
    /// The class does not decide which of the two applies.
    /// </summary>
    public class ghrpay
    {
        public string? id { get; set; }
        public string? empid { get; set; }
        public string? gradeid { get; set; }
        public string? year { get; set; }
        public string? month { get; set; }
        public string? ghrdays { get; set; }
        public string? ghrhrs { get; set; }
        public string? ghrrate { get; set; }
        public string? ghramt { get; set; }
        public string? ghrongross { get; set; }
        public string? doublerateghr { get; set; }
        public string? editghrrate { get; set; }
        public string? editghramt { get; set; }
        public string? coid { get; set; }
        public string? boid { get; set; }
        public string? fyid { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
    }



    /// <summary>
    /// The route template yields URLs such as api/HR/Training/Gettraininglist. ASP.NET Core takes
    /// [controller] from the class name minus its Controller suffix and [action] from the method
    /// name. Every action returns Content with an explicit application/json type, so the response
    /// header comes from that call and not from a formatter.
    /// </summary>
    [Produces("application/json")]
    [Route("api/HR/[controller]/[action]")]
    public class TrainingController : Controller
    {
        /// <summary>
        /// This helper belongs to the controller instance. ASP.NET Core creates controllers per
        /// request by default, so one helper serves one request. Only the save actions use it, to
        /// turn their deserialized lists into DataTables.
        /// </summary>
        CommonFunctions lsttodt = new CommonFunctions();
        /// <summary>
        /// The four ids are forwarded unchanged. There is no ModelState check, so a missing or
        /// non-numeric query value reaches GetCommonApi as 0. Newtonsoft writes a DataSet as one
        /// JSON object with a property per table name, each holding an array of row objects. The
        /// client therefore reads the results by table name.
        /// </summary>
        [HttpGet]
        public ActionResult getcommonapi(int coid, int boid, int fyid, int userid)
        {
            Training company = new Training();
            DataSet dt = company.GetCommonApi(coid, boid, fyid,userid);
            string row = string.Empty;
            row = JsonConvert.SerializeObject(dt);
            return Content(row, "application/json");
        }
        /// <summary>
        /// Paging and filter values are forwarded exactly as bound; for example, PageNumber 0
        /// reaches Gettraininglist unchanged. Filters that are absent from the query keep their ""
        /// defaults. The call is positional and the filters are all strings, so reordering either
        /// list would still compile but would shift values into the wrong slots.
        /// </summary>
        [HttpGet]
        public ActionResult Gettraininglist(int PageNumber, int PageSize, string? coid, string? boid, string? sort = "", string? sortorder = "", string? search = "", string? fromdate = "", string? todate = "", string? status = "")
        {
            Training company = new Training();
            DataSet dt = company.Gettraininglist(PageNumber, PageSize, coid, boid, sort, sortorder, search,fromdate, todate, status);
            string? row = string.Empty;
            row = JsonConvert.SerializeObject(dt);

            return Content(row, "application/json");
        }
        /// <summary>
        /// id selects a single training inside the given coid and boid. The DataSet returned is
        /// serialized table by table in the same way as for the list action.
        /// </summary>
        [HttpGet]
        public ActionResult GettrainingData(int coid, int boid, int id)
        {
            Training training = new Training();
            DataSet dt = training.GettrainingData(coid, boid, id);
            string? row = string.Empty;
            row = JsonConvert.SerializeObject(dt);
            return Content(row, "application/json");
        }
        /// <summary>
        /// There are no [FromBody] attributes, so these strings bind from form fields or the query.
        /// trainingdataarray becomes trainingmodel rows and allocateemparr becomes
        /// recommendedemployeemodel rows. reqarr is passed on as the raw string, without being
        /// parsed here. Entrytype and UserId are also forwarded unchanged, so InsertUpdatedata
        /// decides what Entrytype selects.
        /// </summary>
        [HttpPost]
        public ActionResult Savetrainingcalender(string? Entrytype, string? UserId, string trainingdataarray, string allocateemparr, string reqarr)
        {
            Training company = new Training();
            // Both arrays are deserialized before any table is built, so malformed JSON in either
            // one throws here and Training is never called. Newtonsoft matches JSON keys to
            // property names case-insensitively.
            List<trainingmodel>? D_data1 = JsonConvert.DeserializeObject<List<trainingmodel>>(trainingdataarray);
            List<recommendedemployeemodel>? D_data2 = JsonConvert.DeserializeObject<List<recommendedemployeemodel>>(allocateemparr);
            DataTable dt1 = lsttodt.ToDataTable(D_data1);
            DataTable dt2 = lsttodt.ToDataTable(D_data2);

            // A serialized DataTable becomes a JSON array with one object per row, using column
            // names as keys. This is the shape every save action returns.
            DataTable exe = company.InsertUpdatedata(Entrytype, UserId, dt1, dt2, reqarr);
            string row = string.Empty;

            row = JsonConvert.SerializeObject(exe);
            return Content(row, "application/json");
        }

        /// <summary>
        /// There is no Entrytype or UserId parameter, so only the allocation rows parsed from
        /// allcempArray are passed to Saveallocatetrgemploye.
        /// </summary>
        [HttpPost]
        public ActionResult Saveallocatetrgemploye(string allcempArray)
        {
            Training company = new Training();
            List<recommendedemployeemodel>? D_data1 = JsonConvert.DeserializeObject<List<recommendedemployeemodel>>(allcempArray);
            DataTable dt1 = lsttodt.ToDataTable(D_data1);
            DataTable exe = company.Saveallocatetrgemploye(dt1);
            string row = string.Empty;
            row = JsonConvert.SerializeObject(exe);
            return Content(row, "application/json");
        }

        /// <summary>
        /// This takes the same four ids as getcommonapi and binds them the same way, but sends them
        /// to the training-request method.
        /// </summary>
        [HttpGet]
        public ActionResult getcommontrainingrequestsapi(int coid, int boid, int fyid, int userid)
        {
            Training company = new Training();
            DataSet dt = company.getcommontrainingrequests(coid, boid, fyid, userid);
            string row = string.Empty;
            row = JsonConvert.SerializeObject(dt);
            return Content(row, "application/json");
        }

        /// <summary>
        /// Unlike Gettraininglist, this adds fyid and has no date or status filters. The remaining
        /// values pass positionally in the same order as the signature.
        /// </summary>
        [HttpGet]
        public ActionResult Gettrainingreqlist(int PageNumber, int PageSize, string? coid, string? boid, string? fyid, string? sort = "", string? sortorder = "", string? search = "")
        {
            Training company = new Training();
            DataSet dt = company.Gettrainingrequestlist(PageNumber, PageSize, coid, boid, fyid, sort, sortorder, search);
            string? row = string.Empty;
            row = JsonConvert.SerializeObject(dt);

            return Content(row, "application/json");
        }
        /// <summary>
        /// UserId is bound as a string here while the other ids are ints. It is passed between fyid
        /// and id, matching the order of GettrainingrequestsData's parameters.
        /// </summary>
        [HttpGet]
        public ActionResult GettrainingreqData(int coid, int boid, int fyid,string UserId, int id)
        {
            Training training = new Training();
            DataSet dt = training.GettrainingrequestsData(coid, boid, fyid,UserId, id);
            string? row = string.Empty;
            row = JsonConvert.SerializeObject(dt);
            return Content(row, "application/json");
        }
        /// <summary>
        /// This follows the same two-array pattern as Savetrainingcalender but has no raw string
        /// payload. recommendedArray uses the recommendedemployeemodel shape, so request
        /// recommendations and calendar allocations reach Training in identically shaped tables.
        /// </summary>
        [HttpPost]
        public ActionResult Savetrainingrequests(string? Entrytype, string? UserId,string trainingreqdataarray, string recommendedArray)
        {
            Training company = new Training();
            List<trainingreqmodel>? D_data1 = JsonConvert.DeserializeObject<List<trainingreqmodel>>(trainingreqdataarray);
            List<recommendedemployeemodel>? D_data2 = JsonConvert.DeserializeObject<List<recommendedemployeemodel>>(recommendedArray);
            DataTable dt1 = lsttodt.ToDataTable(D_data1);
            DataTable dt2 = lsttodt.ToDataTable(D_data2);

            DataTable exe = company.InsertUpdatetraininngreqdata(Entrytype,UserId, dt1, dt2);
            string row = string.Empty;

            row = JsonConvert.SerializeObject(exe);
            return Content(row, "application/json");
        }

        /// <summary>
        /// year is a required int and binds as 0 when absent. The other filters default to "" and
        /// go through as strings, including empid, deptid and statusid.
        /// </summary>
        [HttpGet]
        public ActionResult GettrainingcalenderData(int coid, int boid, int fyid,int year, string fromDate = "", string toDate = "", string empid = "", string deptid = "", string statusid = "", string search = "")
        {
            Training training = new Training();
            DataSet dt = training.GettrainingcalenderData(coid, boid, fyid, year, fromDate, toDate, empid, deptid, statusid, search);
            string? row = string.Empty;
            row = JsonConvert.SerializeObject(dt);
            return Content(row, "application/json");
        }

        /// <summary>
        /// trgtype comes before sort both in the signature and in the positional call. Any change
        /// to Gettrainingfeedbacklist's parameter order has to be mirrored here.
        /// </summary>
        [HttpGet]
        public ActionResult gettrainingfeedbacklist(int PageNumber, int PageSize, string? coid, string? boid, string? fyid, string? trgtype = "", string? sort = "", string? sortorder = "", string? search = "", string? fromdate = "", string? todate = "")
        {
            Training company = new Training();
            DataSet dt = company.Gettrainingfeedbacklist(PageNumber, PageSize, coid, boid, fyid, trgtype, sort, sortorder, search, fromdate, todate);
            string? row = string.Empty;
            row = JsonConvert.SerializeObject(dt);

            return Content(row, "application/json");
        }
        /// <summary>
        /// When trainingtype is omitted it is forwarded as "", together with the record id inside
        /// coid and boid.
        /// </summary>
        [HttpGet]
        public ActionResult gettrainingfeedbackData(int coid, int boid, int id,string? trainingtype="")
        {
            Training training = new Training();
            DataSet dt = training.GettrainingfeedbackData(coid, boid, id, trainingtype);
            string? row = string.Empty;
            row = JsonConvert.SerializeObject(dt);
            return Content(row, "application/json");
        }
        /// <summary>
        /// This class is nested inside the controller, so code elsewhere refers to it as
        /// TrainingController.trainingmodel. Every property is a nullable string, so dates, times,
        /// hours, cost and batch size arrive as text. No check here ties coursedays or coursehours
        /// to the date and time values.
        /// </summary>
        public class trainingmodel
        {
            public string? id { get; set; }
            public string? courserefno { get; set; }
            public string? courseid { get; set; }
            public string? coursedescription { get; set; }
            public string? coursedatefrom { get; set; }
            public string? coursedateto { get; set; }
            public string? coursedays { get; set; }
            public string? coursestarttime { get; set; }
            public string? courseendtime { get; set; }
            public string? coursehours { get; set; }
            public string? venuetype { get; set; }
            public string? venueid { get; set; }
            public string? coursestatusid { get; set; }
            public string? coursefacilities { get; set; }
            public string? facultytype { get; set; }
            public string? facultyid { get; set; }
            public string? coursemajorareaid { get; set; }            
            public string? createdby { get; set; }
            public string? createdon { get; set; }
            public string? modifiedby { get; set; }
            public string? modifiedon { get; set; }
            public string? coid { get; set; }
            public string? boid { get; set; }
            public string? trainingcost { get; set; }
            public string? trainingbtchsize { get; set; }
        }
        /// <summary>
        /// An id and a new name (facultyid with newfacultyname, venueid with newvenuename) can both
        /// be set at once. No rule in this class picks between them.
        /// </summary>
        public class trainingreqmodel
        {
            public string? id { get; set; }
            public string? reqdate { get; set; }
            public string? deptid { get; set; }
            public string? userid { get; set; }
            public string? trainingtype { get; set; }
            public string? courseid { get; set; }
            public string? coursedescription { get; set; }
            public string? coursedays { get; set; }
            public string? coursehours { get; set; }
            public string? coursedatefrom { get; set; }
            public string? coursedateto { get; set; }
            public string? facultytype { get; set; }
            public string? facultyid { get; set; }
            public string? newfacultyname { get; set; }
            public string? venuetype { get; set; }
            public string? venueid { get; set; }
            public string? newvenuename { get; set; }
            public string? remarks { get; set; }
            public string? totalemployees { get; set; }
            public string? createdby { get; set; }
            public string? createdon { get; set; }
            public string? modifiedby { get; set; }
            public string? modifiedon { get; set; }
            public string? coid { get; set; }
            public string? boid { get; set; }
        }
        /// <summary>
        /// This is the shared row shape for three payloads: allocateemparr in Savetrainingcalender,
        /// allcempArray in Saveallocatetrgemploye and recommendedArray in Savetrainingrequests.
        /// Changing it changes the table that all three actions hand to Training.
        /// </summary>
        public class recommendedemployeemodel
        {
            public string? id { get; set; }
            public string? reqid { get; set; }
            public string? deptid { get; set; }
            public string? gradeid { get; set; }
            public string? empid { get; set; }
        }


        /// <summary>
        /// This is the feedback header row. isattendedbefore, isrecommend and overallsatifaction
        /// are strings, so their encoding is whatever the client sends.
        /// </summary>
        public class trainingfeedback
        {
            public string? id { get; set; }
            public string? trgid { get; set; }
            public string? isattendedbefore { get; set; }
            public string? reasons { get; set; }
            public string? isrecommend { get; set; }
            public string? remarks { get; set; }
            public string? overallsatifaction { get; set; }
            public string? trainingtype { get; set; }
            public string? createdby { get; set; }
            public string? createdon { get; set; }
            public string? modifiedby { get; set; }
            public string? modifiedon { get; set; }
            public string? coid { get; set; }
            public string? boid { get; set; }
            public string? fyid { get; set; }
        }
        /// <summary>
        /// Detail rows carry fbid and the two trg_kra values. feedbacktype is text like every other
        /// property.
        /// </summary>
        public class trainingfeedbackdtl
        {
            public string? id { get; set; }
            public string? fbid { get; set; }
            public string? trg_kra_catgid { get; set; }
            public string? trg_kra_id { get; set; }
            public string? feedbacktype { get; set; }
        }
        /// <summary>
        /// Training receives the header and detail tables as two separate arguments. Nothing in
        /// this action links detail rows to header rows, so any fbid relation rests only on the
        /// values the client sends.
        /// </summary>
        [HttpPost]
        public ActionResult savetrainingfeedback(string? Entrytype, string? UserId, string trainingdataarray, string detailarray)
        {
            Training company = new Training();
            List<trainingfeedback>? D_data1 = JsonConvert.DeserializeObject<List<trainingfeedback>>(trainingdataarray);
            List<trainingfeedbackdtl>? D_data2 = JsonConvert.DeserializeObject<List<trainingfeedbackdtl>>(detailarray);
            DataTable dt1 = lsttodt.ToDataTable(D_data1);
            DataTable dt2 = lsttodt.ToDataTable(D_data2);

            DataTable exe = company.savetrainingfeedback(Entrytype, UserId, dt1, dt2);
            string row = string.Empty;

            row = JsonConvert.SerializeObject(exe);
            return Content(row, "application/json");
        }

        /// <summary>
        /// This uses the same paging and filter pattern as the feedback list, without trgtype. The
        /// values are forwarded positionally to Gettrainingattendancelist.
        /// </summary>
        [HttpGet]
        public ActionResult gettrainingattendancelist(int PageNumber, int PageSize, string? coid, string? boid, string? fyid, string? sort = "", string? sortorder = "", string? search = "", string? fromdate = "", string? todate = "")
        {
            Training company = new Training();
            DataSet dt = company.Gettrainingattendancelist(PageNumber, PageSize, coid, boid, fyid, sort, sortorder, search, fromdate, todate);
            string? row = string.Empty;
            row = JsonConvert.SerializeObject(dt);

            return Content(row, "application/json");
        }
        /// <summary>
        /// id and trainingid both default to 0, so a caller can supply either one and both are
        /// forwarded. For example, ?coid=1&amp;boid=2&amp;trainingid=7 reaches
        /// GettrainingattendanceData with id 0 and trainingid 7.
        /// </summary>
        [HttpGet]
        public ActionResult gettrainingattendanceData(int coid, int boid, int id=0,int trainingid=0)
        {
            Training training = new Training();
            DataSet dt = training.GettrainingattendanceData(coid, boid, id, trainingid);
            string? row = string.Empty;
            row = JsonConvert.SerializeObject(dt);
            return Content(row, "application/json");
        }
        /// <summary>
        /// This is one header row per attendance entry, pointing at a training through trgid, with
        /// remarks and audit fields as text.
        /// </summary>
        public class traininghdrattendance
        {
            public string? id { get; set; }
            public string? trgid { get; set; }
            public string? remarks { get; set; }
            public string? createdby { get; set; }
            public string? createdon { get; set; }
            public string? modifiedby { get; set; }
            public string? modifiedon { get; set; }
            public string? coid { get; set; }
            public string? boid { get; set; }
            public string? fyid { get; set; }
        }
        /// <summary>
        /// Each row records one employee's attendance under attid. isattended and attendeddate are
        /// strings and are not parsed here.
        /// </summary>
        public class trainingdtlattendance
        {
            public string? id { get; set; }
            public string? attid { get; set; }
            public string? empid { get; set; }
            public string? isattended { get; set; }
            public string? attendeddate { get; set; }
        }
        /// <summary>
        /// The header array and the detail array become two DataTables, in the same way as the
        /// feedback save. Both are built before savetrainingattendance runs, so a deserialization
        /// failure in either stops the whole save.
        /// </summary>
        [HttpPost]
        public ActionResult savetrainingattendance(string? Entrytype, string? UserId, string traininghdrdataarray, string trainingdtldataarray)
        {
            Training training = new Training();
            List<traininghdrattendance>? D_data1 = JsonConvert.DeserializeObject<List<traininghdrattendance>>(traininghdrdataarray);
            List<trainingdtlattendance>? D_data2 = JsonConvert.DeserializeObject<List<trainingdtlattendance>>(trainingdtldataarray);
            DataTable dt1 = lsttodt.ToDataTable(D_data1);
            DataTable dt2 = lsttodt.ToDataTable(D_data2);

            DataTable exe = training.savetrainingattendance(Entrytype, UserId, dt1, dt2);
            string row = string.Empty;

            row = JsonConvert.SerializeObject(exe);
            return Content(row, "application/json");
        }
        /// <summary>
        /// Unlike the attendance list, this includes trgtype, and it has no date filters. All
        /// values pass positionally to Getattendedandnominatedtraininglist.
        /// </summary>
        [HttpGet]
        public ActionResult getattendedandnominatedtraininglist(int PageNumber, int PageSize, string? coid, string? boid, string? fyid, string? trgtype = "", string? sort = "", string? sortorder = "", string? search = "")
        {
            Training company = new Training();
            DataSet dt = company.Getattendedandnominatedtraininglist(PageNumber, PageSize, coid, boid, fyid, trgtype, sort, sortorder, search);
            string? row = string.Empty;
            row = JsonConvert.SerializeObject(dt);

            return Content(row, "application/json");
        }

        /// <summary>
        /// Only trgid is sent, with no coid or boid. The client reads the answer from the contents
        /// of the serialized DataSet, not from a boolean.
        /// </summary>
        [HttpGet]
        public ActionResult checktrainingrecordexists(int trgid)
        {
            Training company = new Training();
            DataSet dt = company.CheckTrainingrecordexists(trgid);
            string? row = string.Empty;
            row = JsonConvert.SerializeObject(dt);

            return Content(row, "application/json");
        }

        /// <summary>
        /// Here coid, boid and fyid are strings, not the ints used by GettrainingcalenderData.
        /// reportid is forwarded with twelve other arguments in one positional call. The optional
        /// filters that are absent stay "", while year binds as 0 when missing.
        /// </summary>
        [HttpGet]
        public ActionResult gettrainingreportdata(string? coid, string? boid, string? fyid, string? userid, string? reportid, int year, string? fromDate="", string? toDate="", string? empid="", string? deptid="", string? trgid="", string? statusid="", string? trgtype = "")
        {
            Training company = new Training();
            DataSet dt = company.Gettrainingreportdata(coid, boid, fyid,userid, reportid, year, fromDate, toDate, empid, deptid, trgid, statusid, trgtype);
            string? row = string.Empty;
            row = JsonConvert.SerializeObject(dt);

            return Content(row, "application/json");
        }
    }

}
