/*
 * Exercises the HR, training, appraisal, notification and purchase-service endpoints end to end
 * through the shared Api fixture. Each test saves records by posting JSON arrays inside form
 * fields, then reads them back from list and data endpoints. Most tests also repeat a save and
 * expect id 0, which is how the service reports a refused duplicate. SaveEmployee builds the
 * employee used by most tests. TrainingOfARequest sets up a training that two tests share. The PF
 * ECR test uses PayrollTests to create a separate company with a worked payroll.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    /// <summary>
    /// IClassFixture gives every test in this class the same Api instance, so all tests reach the
    /// same host and data store. Tests keep their rows apart with values from Api.Unique, so
    /// searches by those values can expect a single row.
    /// </summary>
    public class HrTests : IClassFixture<Api>
    {
        private readonly Api api;
        public HrTests(Api api) => this.api = api;

        /// <summary>
        /// Posts an Insert for company 1, branch 1. The employee number goes into the number, name,
        /// PF number and UAN fields. Health, disability and education each get one row, and the
        /// other child arrays are empty. Salary heads default to an empty array. The method returns
        /// the id from the first result row, so a refused duplicate comes back as 0 and does not
        /// throw, which the duplicate check below depends on.
        /// </summary>
        private async Task<int> SaveEmployee(string empno, string salary = "[]")
        {
            var saved = await api.Post("/api/HR/Employee/SaveEmployee", new()
            {
                ["statementtype"] = "Insert", ["coid"] = "1", ["boid"] = "1", ["fyid"] = "1", ["userid"] = "1", ["flag"] = "0",
                ["employee"] = "[{\"empno\":\"" + empno + "\",\"empname\":\"Emp " + empno + "\",\"coid\":\"1\",\"boid\":\"1\",\"doj\":\"01/04/2026\",\"pfflag\":\"true\",\"pfno\":\"PF" + empno + "\",\"uan\":\"U" + empno + "\"}]",
                ["employeehealth"] = "[{\"bloodgroup\":\"O+\"}]", ["divyang"] = "[{\"name\":\"Low vision\"}]", ["emp_splstatus"] = "[]",
                ["empeducation"] = "[{\"qualificationid\":\"2\",\"institute\":\"PU\",\"passingyear\":\"2011\"}]", ["empexperience"] = "[]",
                ["empdependants"] = "[]", ["empreferals"] = "[]", ["empassets"] = "[]", ["salaryarray"] = salary, ["emptraining"] = "[]",
            });
            return (int)saved[0]["id"];
        }

        [Fact]
        public async Task SavedEmployeeComesBackWithDetailsInTheListsAndADuplicateNumberIsRefused()
        {
            string empno = Api.Unique("E");
            // Two salary heads of 18000 and 12000 sum to the 30000 gross that each row carries.
            // The later checks expect two salary rows and a report gross of 30000.
            int id = await SaveEmployee(empno, "[{\"headid\":\"1\",\"gradeid\":\"1\",\"grosspay\":\"30000\",\"amount\":\"18000\"},{\"headid\":\"2\",\"gradeid\":\"1\",\"grosspay\":\"30000\",\"amount\":\"12000\"}]");
            Assert.True(id > 0);
            // Saving again with the same employee number and no salary is expected to be refused
            // with id 0. The first record is left as it was.
            Assert.Equal(0, await SaveEmployee(empno));

            // The employee data result holds one table per child array. The assertions tie the
            // header to Table, health to Table1, education to Table3, salary heads to Table8 and
            // disability to Table11.
            var data = await api.Get($"/api/HR/Employee/GetEmployeeData?coid=1&boid=1&userid=1&fyid=1&empid={id}");
            Assert.Equal(empno, (string)data["Table"][0]["empno"]);
            Assert.Equal("O+", (string)data["Table1"][0]["bloodgroup"]);
            Assert.Equal("PU", (string)data["Table3"][0]["institute"]);
            Assert.Equal("Low vision", (string)data["Table11"][0]["name"]);
            Assert.Equal(2, data["Table8"].Count());
            var list = await api.Get($"/api/HR/Employee/Getemployeelist?PageNumber=1&PageSize=10&coid=1&boid=1&search={empno}");
            // The list is searched by the unique employee number, so Assert.Single also checks
            // that the first save did not create two rows.
            Assert.Equal(id, (int)Assert.Single(list["Table"])["id"]);
            var report = await api.Get($"/api/HR/Employee/getemployeelistforreports?PageNumber=1&PageSize=10&coid=1&boid=1&search={empno}");
            // The report carries grosspay as saved (30000), not the sum of the two head amounts.
            Assert.Equal(30000m, (decimal)Assert.Single(report["Table"])["grosspay"]);
        }
    
        [Fact]
        public async Task UploadedEmployeeDocumentIsRecordedAndComesBackByteForByte()
        {
            int id = await SaveEmployee(Api.Unique("E"));
            // A Guid supplies 16 bytes of content. The .pdf name is only a label, and the
            // exact-bytes comparison checks that nothing is altered on the way in or out.
            byte[] bytes = Guid.NewGuid().ToByteArray();
            var form = new MultipartFormDataContent { { new ByteArrayContent(bytes), "file", "pan.pdf" } };
            // A raw client is used because the upload answers with a plain JSON string rather than
            // the result array that api.Post reads.
            var up = await api.CreateClient().PostAsync($"/api/HR/Employee/Uploadempdocument?module=HR&form=Employee&empid={id}&coid=1&boid=1&fyid=1&userid=1&osservertype=Linux&statementtype=Insert", form);
            // The body is a JSON-encoded string, so the expected prefix starts with a quote
            // character.
            Assert.StartsWith("\"Upload Success.", await up.Content.ReadAsStringAsync());
            // The file is located again by its name plus the employee id passed as RefNo, using
            // the same module and form values as the upload.
            var back = await api.CreateClient().GetByteArrayAsync($"/api/HR/Employee/DownloadFile?fileName=pan.pdf&osservertype=Linux&module=HR&form=Employee&RefNo={id}");
            Assert.Equal(bytes, back);
            var data = await api.Get($"/api/HR/Employee/GetEmployeeData?coid=1&boid=1&userid=1&fyid=1&empid={id}");
            // The upload also records the file name against the employee, and it appears in
            // Table10 of the employee data.
            Assert.Equal("pan.pdf", (string)data["Table10"][0]["filename"]);
        }

        [Fact]
        public async Task ResumeIsSavedWithItsExperienceAndStatusAndADuplicateMobileIsRefused()
        {
            // Both resumes below share this phone number, so the second one differs only in name
            // and email.
            string phone = Api.Unique("9");
            // A local function builds a fresh form for each call and closes over phone. It sends
            // one skill row and no categories.
            Dictionary<string, string> Resume(string name) => new()
            {
                ["statementtype"] = "Insert", ["coid"] = "1", ["boid"] = "1", ["fyid"] = "1", ["userid"] = "1",
                ["hdrresume"] = "[{\"name\":\"" + name + "\",\"phone\":\"" + phone + "\",\"email\":\"" + name + "@example.com\",\"coid\":\"1\"}]",
                ["resumeskills"] = "[{\"id\":0,\"resumeid\":0,\"skillid\":3}]", ["resumecategory"] = "[]",
            };
            string name = Api.Unique("Cand");
            int id = (int)(await api.Post("/api/HR/HR/Savehdrresume", Resume(name)))[0]["id"];
            // A second candidate with the same mobile number is refused and returns id 0.
            Assert.Equal(0, (int)(await api.Post("/api/HR/HR/Savehdrresume", Resume(Api.Unique("Cand"))))[0]["id"]);
            // With resumeid=0 the duplicate lookup compares against every resume and finds only
            // the first one.
            var dup = await api.Get($"/api/HR/HR/GetDuplicateEMorMNO?coid=1&boid=1&fyid=1&mobileno={phone}&resumeid=0");
            Assert.Equal(id, (int)Assert.Single(dup["Table"])["id"]);

            await api.Post("/api/HR/HR/SaveResumeExperience", new() { ["userid"] = "1", ["resumeexp"] = "[{\"resumeid\":\"" + id + "\",\"organization\":\"Acme\",\"totexpyy\":\"4\"}]" });
            // The status update returns the resume id. Status 4 is expected to read back as
            // Selected in the details below.
            Assert.Equal(id, (int)(await api.Post($"/api/HR/HR/UpdateResumeStatus?statementtype=Update&coid=1&boid=1&userid=1&resumeid={id}&statusId=4&remarks=ok&dueon=2026-12-20"))[0]["id"]);
            var details = await api.Get($"/api/HR/HR/GetResumedetails?coid=1&boid=1&fyid=1&resumeid={id}");
            Assert.Equal("Acme", (string)details["Table3"][0]["organization"]);
            Assert.Equal("Selected", (string)details["Table"][0]["status"]);
            // The list is filtered by both the unique name and status 4, so it only finds the row
            // once the status update has been applied.
            var list = await api.Get($"/api/HR/HR/Getresumelist?PageNumber=1&PageSize=10&coid=1&boid=1&search={name}&resumestatus=4");
            Assert.Equal(id, (int)Assert.Single(list["Table"])["id"]);
        }

        [Fact]
        public async Task ApprovedAdvanceLeavesTheApprovalList()
        {
            string empno = Api.Unique("E");
            await SaveEmployee(empno);
            // A request of 20000 with installments of 2000 is raised against the employee number,
            // not the employee id.
            var saved = await api.Post("/api/HR/HR/saveadvanceRequirement", new() { ["EntryType"] = "Insert", ["coid"] = "1", ["boid"] = "1", ["userid"] = "1", ["empno"] = empno,
                ["data"] = "[{\"ADVANCEAMT\":20000,\"ADVANCETYPEID\":1,\"REASON\":\"Medical\",\"INSTALLMENTAMT\":2000}]" });
            int id = (int)saved[0]["id"];
            // Reloads the approval list on each call and reports whether this request is still in
            // it, so the same check can run before and after approval.
            async Task<bool> Pending() => (await api.Get("/api/HR/HR/getAdvancePaymentReqForAprovalList?coid=1&boid=1&accesstoken=x&type=A&advtype=1"))["Table"].Any(r => (int)r["id"] == id);
            Assert.True(await Pending());
            // The approval passes 18000 at 1800 per installment, which is less than the 20000
            // requested.
            await api.Post("/api/HR/HR/approveAdvanceRequirement", new() { ["coid"] = "1", ["boid"] = "1", ["userid"] = "1",
                ["data"] = "[{\"ID\":" + id + ",\"PASSEDAMT\":18000,\"INSTALLMENTAMT\":1800,\"APPROVEDBYAUTHORITY\":\"GM\",\"APPROVEDBYHR\":\"HR\"}]" });
            Assert.False(await Pending());
            var mine = await api.Get($"/api/HR/HR/getAdvancePaymentReqList?coid=1&boid=1&empno={empno}&accesstoken=x");
            // The employee's own list shows the passed amount of 18000, not the requested 20000.
            Assert.Equal(18000m, (decimal)mine["Table"][0]["passedamt"]);

            var told = await api.Get($"/api/Notification/UserNotification/GetNotificationlist?coid=1&boid=1&userid=1&search={empno}");
            // Approval is expected to raise exactly one notification for user 1 that mentions the
            // employee number, and its id is read as a long.
            long nid = (long)Assert.Single(told["Table"])["id"];
            var read = await api.Get($"/api/Notification/UserNotification/GetNotification?coid=1&boid=1&userid=1&notificationid={nid}");
            // Opening the notification through GetNotification marks it read.
            Assert.True((bool)read["Table"][0]["isread"]);
            // User 2 gets no notification for this employee, so notifications are scoped to their
            // user.
            Assert.Empty((await api.Get($"/api/Notification/UserNotification/GetNotificationlist?coid=1&boid=1&userid=2&search={empno}"))["Table"]);
        }

        [Fact]
        public async Task NotificationTemplateIsSavedListedAndASecondActiveOneForTheDocumentIsRefused()
        {
            string subject = Api.Unique("Tpl");
            // A random document id between 1000 and 999999 keeps the
            // one-active-template-per-document rule from colliding with earlier runs.
            string doc = new Random().Next(1000, 1000000).ToString();
            Dictionary<string, string> Template(string s) => new() { ["entrytype"] = "Insert", ["userid"] = "1",
                ["hdrarray"] = "[{\"documentid\":\"" + doc + "\",\"subject\":\"" + s + "\",\"message\":\"m\",\"isactive\":\"1\",\"coid\":\"1\",\"boid\":\"1\"}]" };
            int id = (int)(await api.Post("/api/Notification/UserNotification/SavenotificationTemplate", Template(subject)))[0]["id"];
            // A second active template for the same document is refused with id 0, even though its
            // subject differs.
            Assert.Equal(0, (int)(await api.Post("/api/Notification/UserNotification/SavenotificationTemplate", Template(subject + "b")))[0]["id"]);
            var list = await api.Get($"/api/Notification/UserNotification/getnotificationtemplatelist?coid=1&boid=1&userid=1&search={subject}");
            Assert.Equal(id, (int)Assert.Single(list["Table"])["id"]);
            var data = await api.Get($"/api/Notification/UserNotification/getnotificationtemplatedata?coid=1&boid=1&id={id}");
            Assert.Equal(subject, (string)data["Table"][0]["subject"]);
        }
    
        /// <summary>
        /// Posts a URL-encoded form and returns the raw response without reading an id, for saves
        /// whose result the test does not inspect.
        /// </summary>
        private Task<HttpResponseMessage> PostForm(string url, Dictionary<string, string> form) => api.CreateClient().PostAsync(url, new FormUrlEncodedContent(form));

        [Fact]
        public async Task AppraisalDueIsAssignedThenTheSavedAppraisalCompletesIt()
        {
            string empno = Api.Unique("E");
            int emp = await SaveEmployee(empno);
            // Shared company, branch, year and user fields. Each post below copies them with
            // new(b) and adds its own array, so b itself stays unchanged.
            var b = new Dictionary<string, string> { ["coid"] = "1", ["boid"] = "1", ["fyid"] = "1", ["userid"] = "1" };
            await PostForm("/api/HR/Appraisal/Saveappraisaldate", new(b) { ["nextapraisaldata"] = "[{\"empid\":\"" + emp + "\",\"nextaprdue\":\"2027-03-31\"}]" });
            // The status letter is appended per query. The record is expected under U after the
            // due date is set, under A after assignment, and under C after the appraisal is saved.
            string due = $"/api/HR/Appraisal/getappraisalduelist?PageNumber=1&PageSize=10&coid=1&boid=1&search={empno}&statustype=";
            Assert.Equal(new DateTime(2027, 3, 31), (DateTime)Assert.Single((await api.Get(due + "U"))["Table"])["appraisalduedate"]);
            // An assignment with an appraiser but no reviewer is refused with id 0, and no
            // assignment is recorded.
            var noReviewer = await api.Post("/api/HR/Appraisal/SaveAssignappraiserandreviewer", new(b) { ["apraisaldata"] = "[{\"empid\":\"" + emp + "\",\"appraiserid\":\"1\"}]" });
            Assert.Equal(0, (int)noReviewer[0]["id"]);
            await PostForm("/api/HR/Appraisal/SaveAssignappraiserandreviewer", new(b) { ["apraisaldata"] = "[{\"empid\":\"" + emp + "\",\"appraiserid\":\"1\",\"reviewerid\":\"1\"}]" });
            // The due row's id is read here because the appraisal save must refer back to it.
            int dueid = (int)Assert.Single((await api.Get(due + "A"))["Table"])["id"];

            // One save carries the header, one KRA detail line, and an update of the due row to
            // Completed, confirmed by the appraiser. This is why the due row moves to the C list.
            await PostForm("/api/HR/Appraisal/SaveAppraisal", new(b) { ["statementtype"] = "Insert",
                ["hdr_Appr"] = "[{\"empid\":\"" + emp + "\",\"apr_stage\":\"Reviewer\",\"apr_byid\":\"1\",\"apr_total_marks\":\"42\"}]",
                ["dtl_Appr"] = "[{\"apr_kra_srno\":\"1\",\"apr_kraname\":\"Quality\",\"apr_marksawarded\":\"42\"}]",
                ["apraisaldata"] = "[{\"id\":\"" + dueid + "\",\"empid\":\"" + emp + "\",\"confirmedbyappraiser\":\"true\",\"status\":\"Completed\"}]" });
            Assert.Single((await api.Get(due + "C"))["Table"]);
            var list = await api.Get($"/api/HR/Appraisal/getAppraisaldetails?PageNumber=1&PageSize=10&coid=1&boid=1&userid=1&type=A&search={empno}");
            // The appraisal list returns its id as a string, and it is passed on unchanged as
            // aprid.
            string aprid = (string)Assert.Single(list["Table"])["id"];
            var data = await api.Get($"/api/HR/Appraisal/getallAppraisaldata?coid=1&boid=1&fyid=1&userid=1&aprid={aprid}&type=A");
            Assert.Equal("Quality", (string)data["Table1"][0]["apr_kraname"]);
            Assert.True((bool)data["Table2"][0]["confirmedbyappraiser"]);
        }
    
        [Fact]
        public async Task PurchaseServiceVoucherSavedFromHrIsListedByFaAndASecondEntryOfTheBillIsRefused()
        {
            string name = Api.Unique("Svc");
            // A supplier with a unique name is created through the masters endpoint so that the FA
            // list can be searched by that name.
            var supplier = await api.Post("/api/Masters/SupplierMaster/SaveSupplier", new() { ["Entrytype"] = "Insert", ["UserId"] = "1", ["fyid"] = "1",
                ["CompanyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + name + "\",\"categoryid\":\"2\"}]",
                ["ContactDataarray"] = "[]", ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]" });
            // The header total of 11800 matches the detail line: 10000 basic plus 900 CGST plus
            // 900 SGST.
            var voucher = new Dictionary<string, string> { ["EntryType"] = "Insert", ["userid"] = "1",
                ["headerarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\",\"spvdate\":\"2026-12-10\",\"partyid\":\"" + supplier[0]["id"] + "\",\"partybillno\":\"B1\",\"totalamount\":\"11800\"}]",
                ["detailarray"] = "[{\"accountheadid\":\"5\",\"basicamt\":\"10000\",\"cgstamt\":\"900\",\"sgstamt\":\"900\",\"totalamt\":\"11800\"}]" };
            int id = (int)(await api.Post("/api/HR/HR/savepurchaseservice", voucher))[0]["id"];
            // Posting the identical voucher, with the same party and bill number, is refused with
            // id 0.
            Assert.Equal(0, (int)(await api.Post("/api/HR/HR/savepurchaseservice", voucher))[0]["id"]);
            // Although the voucher was saved through an HR endpoint, it is read back through the
            // FA list and data endpoints.
            var list = await api.Get($"/api/FA/FA/getpurchaseservicelist?PageNumber=1&PageSize=10&coid=1&boid=1&fyid=1&search={name}");
            Assert.Equal(id, (int)Assert.Single(list["Table"])["id"]);
            var data = await api.Get($"/api/FA/FA/getpurchaseservicedata?coid=1&boid=1&id={id}");
            Assert.Equal(900m, (decimal)data["Table1"][0]["cgstamt"]);
        }
    
        [Fact]
        public async Task PfEcrIsThePayrollOfTheMonthAndHrReportsComputeFromTheEmployeesSalaryHeads()
        {
            string empno = Api.Unique("E");
            int id = await SaveEmployee(empno, "[{\"headid\":\"1\",\"gradeid\":\"1\",\"amount\":\"18000\"},{\"headid\":\"2\",\"gradeid\":\"1\",\"amount\":\"6000\"}]");
            // Company 1 has no payroll worked out for this employee, so April's ECR is empty even
            // though salary heads exist.
            Assert.Empty((await api.Get($"/api/HR/HR/getpfecr?coid=1&boid=1&userid=1&month=4&year=2026&gradeid=0&search={empno}"))["Table"]);
            var joined = await api.Get($"/api/HR/HR/Getallreportdata?coid=1&boid=1&fyid=1&userid=1&month=4&year=2026&gradeid=0&reportid=3&empid={id}");
            // Report 3 derives gross pay from the saved heads: 18000 plus 6000 gives 24000.
            Assert.Equal(24000m, (decimal)Assert.Single(joined["Table"])["grosspay"]);

            // April worked out for 27 of 30 days (PF head Basic 9000, HRA 5400, PF 1080); May imported with Basic 20000 and PF 1800; June not processed
            var payroll = new PayrollTests(api);
            // A new company keeps this ECR free of employees from other tests, so each month holds
            // at most this one row.
            int co = PayrollTests.NewCompany(), emp = await payroll.SaveEmployee(co, await payroll.SetUp(co));
            await payroll.Calculate(co, emp, 4, 27, 30);
            // May salary is imported directly for 31 of 31 days instead of being calculated.
            await api.Post("/api/HR/Payroll/Saveimportsalarydata", new() { ["Entrytype"] = "Insert", ["userid"] = "1", ["month"] = "5", ["year"] = "2026", ["coid"] = $"{co}",
                ["boid"] = "1", ["gradeid"] = "0", ["hdrDataarray"] = $"[{{\"EmpId\":\"{emp}\",\"workday\":\"31\",\"monthday\":\"31\",\"Basic\":\"20000\",\"HRA\":\"6000\",\"PF\":\"1800\"}}]" });
            // The column order fixes the order of the expected values in the two assertions below.
            var cols = new[] { "gross_wages", "epf_wages", "eps_wages", "edli_wages", "epf_contri_remitted", "eps_contri_remitted", "epf_eps_diff_remitted", "ncp_days" };
            Task<JToken> Ecr(int month) => api.Get($"/api/HR/HR/getpfecr?coid={co}&boid=1&userid=1&month={month}&year=2026&gradeid=0");
            var april = Assert.Single((await Ecr(4))["Table"]);
            // Gross 14400 is 9000 Basic plus 5400 HRA. The PF wages are the 9000 Basic, and 1080
            // is 12 percent of it. The EPS share of 750 is 8.33 percent of 9000, rounded. The
            // difference of 330 is 1080 minus 750. NCP days of 3 is 30 minus 27.
            Assert.Equal(new[] { 14400m, 9000m, 9000m, 9000m, 1080m, 750m, 330m, 3m }, cols.Select(c => (decimal)april[c]));
            var may = Assert.Single((await Ecr(5))["Table"]);
            // Gross 26000 is 20000 plus 6000. EPF wages keep the full 20000 while EPS and EDLI
            // wages stop at 15000. 1250 is 8.33 percent of 15000, rounded, and 550 is 1800 minus
            // 1250. No days are lost, so NCP days is 0.
            Assert.Equal(new[] { 26000m, 20000m, 15000m, 15000m, 1800m, 1250m, 550m, 0m }, cols.Select(c => (decimal)may[c]));
            // With no payroll for June, the ECR has no rows.
            Assert.Empty((await Ecr(6))["Table"]);
        }
    
        /// <summary>
        /// Builds one training shared by two tests. Both employees are recommended in a request.
        /// The calendar entry allocates the first employee, and a separate call allocates the
        /// second. Along the way it checks that an identical calendar entry is refused.
        /// </summary>
        private async Task<(int trg, int emp1, int emp2, string refno)> TrainingOfARequest()
        {
            int emp1 = await SaveEmployee(Api.Unique("E")), emp2 = await SaveEmployee(Api.Unique("E"));
            string refno = Api.Unique("TR");
            var req = await api.Post("/api/HR/Training/Savetrainingrequests", new() { ["Entrytype"] = "Insert", ["UserId"] = "1",
                ["trainingreqdataarray"] = "[{\"coursedescription\":\"Fire safety " + refno + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["recommendedArray"] = "[{\"empid\":\"" + emp1 + "\"},{\"empid\":\"" + emp2 + "\"}]" });
            int reqid = (int)req[0]["id"];
            // A local function gives each post its own dictionary. The calendar is linked to the
            // request through reqarr.
            Dictionary<string, string> Calendar() => new() { ["Entrytype"] = "Insert", ["UserId"] = "1", ["reqarr"] = reqid.ToString(),
                ["trainingdataarray"] = "[{\"courserefno\":\"" + refno + "\",\"coursedescription\":\"Fire safety\",\"coursedatefrom\":\"2026-12-15\",\"coursedateto\":\"2026-12-15\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["allocateemparr"] = "[{\"reqid\":\"" + reqid + "\",\"empid\":\"" + emp1 + "\"}]" };
            int trg = (int)(await api.Post("/api/HR/Training/Savetrainingcalender", Calendar()))[0]["id"];
            Assert.Equal(0, (int)(await api.Post("/api/HR/Training/Savetrainingcalender", Calendar()))[0]["id"]);
            // Allocating the second employee after the calendar exists brings the training to two
            // allocated employees.
            await api.Post("/api/HR/Training/Saveallocatetrgemploye", new() { ["allcempArray"] = "[{\"id\":\"" + trg + "\",\"empid\":\"" + emp2 + "\"}]" });
            return (trg, emp1, emp2, refno);
        }

        [Fact]
        public async Task TrainingRequestIsScheduledInTheCalendarWithItsEmployees()
        {
            var (trg, _, emp2, refno) = await TrainingOfARequest();
            var data = await api.Get($"/api/HR/Training/GettrainingData?coid=1&boid=1&id={trg}");
            // Table1 has a row for each of the two employees.
            Assert.Equal(2, data["Table1"].Count());
            Assert.Single(data["Table2"]);
            var list = await api.Get($"/api/HR/Training/Gettraininglist?PageNumber=1&PageSize=10&coid=1&boid=1&search={refno}");
            // The allocated count of 2 covers both the employee allocated with the calendar and
            // the one added afterwards.
            Assert.Equal(2, (int)Assert.Single(list["Table"])["allocated"]);
            var calendar = await api.Get($"/api/HR/Training/GettrainingcalenderData?coid=1&boid=1&fyid=1&year=2026&empid={emp2}");
            // The employee calendar for the year includes the training for the employee who was
            // allocated later.
            Assert.Contains(calendar["Table"], t => (int)t["id"] == trg);
        }

        [Fact]
        public async Task TrainingAttendanceAndFeedbackShowInTheListsAndTheReport()
        {
            var (trg, emp1, emp2, refno) = await TrainingOfARequest();
            // Builds the attendance header for a training id in company 1, branch 1, year 1.
            string Sheet(int t) => "[{\"trgid\":\"" + t + "\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]";
            var att = new Dictionary<string, string> { ["Entrytype"] = "Insert", ["UserId"] = "1", ["traininghdrdataarray"] = Sheet(trg),
                ["trainingdtldataarray"] = "[{\"empid\":\"" + emp1 + "\",\"isattended\":\"true\"},{\"empid\":\"" + emp2 + "\",\"isattended\":\"false\"}]" };
            Assert.True((int)(await api.Post("/api/HR/Training/savetrainingattendance", att))[0]["id"] > 0);
            // Saving attendance again for the same training is refused with id 0.
            Assert.Equal(0, (int)(await api.Post("/api/HR/Training/savetrainingattendance", att))[0]["id"]);
            var sheet = await api.Get($"/api/HR/Training/gettrainingattendanceData?coid=1&boid=1&trainingid={trg}");
            Assert.Equal(2, sheet["Table1"].Count());
            var attended = await api.Get($"/api/HR/Training/getattendedandnominatedtraininglist?PageNumber=1&PageSize=10&coid=1&boid=1&fyid=1&trgtype=A&search={refno}");
            // Only attended trainings are listed under type A, so the row belongs to the first
            // employee.
            Assert.Equal(emp1, (int)Assert.Single(attended["Table"])["empid"]);
            await api.Post("/api/HR/Training/savetrainingfeedback", new() { ["Entrytype"] = "Insert", ["UserId"] = "1", ["trainingdataarray"] = "[{\"trgid\":\"" + trg + "\",\"isrecommend\":\"true\",\"overallsatifaction\":\"4\",\"coid\":\"1\"}]", ["detailarray"] = "[]" });
            // After the feedback is saved, the existence check reports feedback as 1 for this
            // training.
            Assert.Equal(1, (int)(await api.Get($"/api/HR/Training/checktrainingrecordexists?trgid={trg}"))["Table"][0]["feedback"]);
            var report = await api.Get($"/api/HR/Training/gettrainingreportdata?coid=1&boid=1&fyid=1&userid=1&reportid=1&year=2026&trgid={trg}");
            // The report counts both recommended employees as nominated but only one as attended.
            Assert.Equal(2, (int)report["Table"][0]["nominated"]);
            Assert.Equal(1, (int)report["Table"][0]["attended"]);
        }
    }
}
