/*
 * Drives the PMS endpoints for projects, masters, rosters, packing lists, tours, customer mail and
 * outgoing mail through the shared Api fixture. Save builds the common Insert form around one JSON
 * array. Id posts that form and reads back the new id, which is 0 when the service refuses the
 * save. Customer and Project create the parent records that the other tests hang data on. Upload
 * posts multipart files and returns the raw response text. The mail test starts a local SMTP
 * server from the solution tree, then reads the messages it stored on disk.
 */
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    public class PmsTests : IClassFixture<Api>
    {
        /// <summary>
        /// Prefix for every PMS action. Id and the query URLs append the action name directly.
        /// </summary>
        private const string Pms = "/api/pms/PMS/";
        private readonly Api api;
        public PmsTests(Api api) => this.api = api;

        /// <summary>
        /// Starts from Insert by user 1 with the one JSON field given. Entries in more are added
        /// afterwards and replace any key with the same name. A null more adds nothing.
        /// </summary>
        private static Dictionary<string, string> Save(string field, string json, Dictionary<string, string> more = null)
        {
            var form = new Dictionary<string, string> { ["Entrytype"] = "Insert", ["UserId"] = "1", [field] = json };
            foreach (var f in more ?? new()) form[f.Key] = f.Value;
            return form;
        }

        /// <summary>
        /// Returns the id in the first row of the result array, so the duplicate checks compare it
        /// with 0.
        /// </summary>
        private async Task<int> Id(string action, Dictionary<string, string> form) => (int)(await api.Post(Pms + action, form))[0]["id"];

        /// <summary>
        /// Saves a customer in company 1, branch 1 with only a name and empty contact, bank and
        /// license arrays.
        /// </summary>
        private async Task<int> Customer(string name)
        {
            var form = new Dictionary<string, string> { ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["ContactDataarray"] = "[]",
                ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]", ["companyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + name + "\"}]" };
            return (int)(await api.Post("/api/Masters/customermaster/SaveCustomer", form))[0]["id"];
        }

        /// <summary>
        /// Builds a full project form with the header, one milestone remark, one activity, one
        /// follow-up and one reschedule. Task and task-detail arrays default to empty. Callers can
        /// change Entrytype and hdrarray afterwards, because the result is an ordinary dictionary.
        /// </summary>
        private Dictionary<string, string> Project(int party, string name, string tasks = "[]", string taskdtl = "[]") =>
            Save("hdrarray", "[{\"projectname\":\"" + name + "\",\"partyid\":\"" + party + "\",\"statusid\":\"1\",\"projtype\":\"I\",\"msid\":\"4\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                new() { ["msremarksarray"] = "[{\"msid\":\"4\",\"remarks\":\"Site ready\"}]", ["taskarray"] = tasks, ["taskdtlarray"] = taskdtl,
                    ["dtlarray"] = "[{\"msid\":\"4\",\"actname\":\"Foundation\",\"origactid\":\"7\",\"planstartdate\":\"2026-01-05\"}]",
                    ["followuparray"] = "[{\"msid\":\"4\",\"actid\":\"7\",\"followupdate\":\"2026-01-06\",\"actionreq\":\"Cement\"}]",
                    ["reschedulearray"] = "[{\"msid\":\"4\",\"actid\":\"7\",\"rescheduledate\":\"2026-04-15\",\"remarks\":\"Crane late\"}]" });

        /// <summary>
        /// Text fields are added before the file part. The file goes under the given form field
        /// name with the given file name, and the response body is returned as text without being
        /// parsed.
        /// </summary>
        private async Task<string> Upload(string url, string field, string file, byte[] bytes, Dictionary<string, string> fields = null)
        {
            var form = new MultipartFormDataContent();
            foreach (var f in fields ?? new()) form.Add(new StringContent(f.Value), f.Key);
            form.Add(new ByteArrayContent(bytes), field, file);
            return await (await api.CreateClient().PostAsync(url, form)).Content.ReadAsStringAsync();
        }

        [Fact]
        public async Task AttachmentIsRecordedOnTheProjectAndDownloadsByteForByte()
        {
            int project = await Id("savepmsprojectdata", Project(await Customer(Api.Unique("Cust")), Api.Unique("Proj")));
            // The Guid bytes are followed by a zero, a 255 and a CR LF pair, so the round trip
            // also shows that binary and line-ending bytes come back unchanged.
            var bytes = Guid.NewGuid().ToByteArray().Concat(new byte[] { 0, 255, 13, 10 }).ToArray();
            Assert.StartsWith("\"Upload Success.", await Upload($"{Pms}savepmsattachmentFile?module=PMS&form=Project&projid={project}&osservertype=Linux&remarks=GA&tablename=pmsproject",
                "drawing", "ga.bin", bytes, new() { ["imagesArray"] = "[{\"msid\":\"4\"}]" }));
            // The same bytes are also uploaded as a task attachment, which carries an activity id
            // in its images array.
            Assert.StartsWith("\"Upload Success.", await Upload($"{Pms}savepmstaskattachmentFile?module=PMS&form=Task&projid={project}&osservertype=Linux&remarks=Site&tablename=pmsprojecttask",
                "photo", "site.bin", bytes, new() { ["imagesArray"] = "[{\"msid\":\"4\",\"actid\":\"7\"}]" }));
            var files = (await api.Get($"{Pms}getpmsprojectdata?coid=1&boid=1&projid={project}"))["Table7"];
            // The project attachment is recorded under the form field name drawing, not under the
            // uploaded file name.
            Assert.Equal("drawing", (string)files[0]["filename"]);
            // The second row is the task attachment, and it carries the activity id 7 as its
            // taskid.
            Assert.Equal("7", (string)files[1]["taskid"]);
            // The download uses the same module, form, project and msid values as the project
            // upload, and the result must equal the uploaded array exactly.
            Assert.Equal(bytes, await api.CreateClient().GetByteArrayAsync(
                $"{Pms}DownloadFile?fileName=drawing&osservertype=Linux&module=PMS&form=Project&projid={project}&msid=4&actid=ga.bin"));
        }

        [Fact]
        public async Task LookupsListTheCustomersAndProjects()
        {
            string name = Api.Unique("Cust");
            int party = await Customer(name);
            // The PMS customer lookup searched by the unique name returns exactly the customer
            // just created.
            Assert.Equal(party, (int)Assert.Single((await api.Get($"{Pms}CustomerListforpms?PageNumber=1&PageSize=10&coid=1&boid=1&search={name}"))["Table"])["id"]);
            int project = await Id("savepmsprojectdata", Project(party, Api.Unique("Proj")));
            // The common project lookup is not filtered by search, so the test only checks that
            // the new project is among its rows.
            Assert.Contains((await api.Get($"{Pms}getcommonapiprojects?coid=1&boid=1&fyid=1&userid=1"))["Table"], p => (int)p["id"] == project);
            // The fourth row of the common PMS lookup is expected to be named Installation.
            Assert.Equal("Installation", (string)(await api.Get($"{Pms}getcommonapipms?coid=1&boid=1&fyid=1&userid=1"))["Table"][3]["name"]);
        }

        [Fact]
        public async Task AllocationOncePerCustomerAndTemplateWithItsLines()
        {
            int party = await Customer(Api.Unique("Cust"));
            string name = Api.Unique("Alloc");
            // The allocation header holds the customer, project name, planned start and allocated
            // user.
            var alloc = Save("hdrarray", "[{\"partyid\":\"" + party + "\",\"projectname\":\"" + name + "\",\"planstartdate\":\"2026-02-03\",\"projectallocationuserid\":\"1\",\"coid\":\"1\"}]");
            int id = await Id("SaveProjectAllocation", alloc);
            // A second allocation with the same form is refused with id 0. The test name ties this
            // to the customer.
            Assert.Equal(0, await Id("SaveProjectAllocation", alloc));
            // The list is filtered by allocation id and a date window that contains the planned
            // start.
            var list = await api.Get($"{Pms}getprojectallocationList?coid=1&boid=1&fyid=1&userid=1&projid={id}&fromdate=2026-02-01&todate=2026-02-28");
            Assert.Equal(name, (string)Assert.Single(list["Table"])["projectname"]);

            string template = Api.Unique("Tpl");
            // Two header rows with the same template name are saved as one template with two
            // lines, so one id comes back.
            int tpl = await Id("savepmsprojecttemplate", Save("hdrarray", "[{\"templatename\":\"" + template + "\",\"msid\":\"4\",\"actid\":\"1\",\"coid\":\"1\"},{\"templatename\":\"" + template + "\",\"msid\":\"5\"}]"));
            Assert.Equal(tpl, (int)Assert.Single((await api.Get($"{Pms}getpmsprojecttemplatelist?PageNumber=1&PageSize=10&sort=templatename&sortorder=asc&coid=1&boid=1&search={template}"))["Table"])["id"]);
            // Table1 of the template data holds both lines.
            Assert.Equal(2, (await api.Get($"{Pms}getpmsprojecttemplatedata?coid=1&boid=1&projtempid={tpl}"))["Table1"].Count());
        }

        [Fact]
        public async Task ProjectPlanIsReadBackAsDataTreeAndGridOnceACustomerHasIt()
        {
            int party = await Customer(Api.Unique("Cust"));
            string name = Api.Unique("Proj");
            // One task under milestone 4, activity 7, with a detail row recording 40 percent done.
            var form = Project(party, name, "[{\"msid\":\"4\",\"actid\":\"7\",\"taskname\":\"Grouting\",\"taskdays\":\"2\"}]",
                "[{\"msid\":\"4\",\"actid\":\"7\",\"taskid\":\"1\",\"donepercent\":\"40\"}]");
            int id = await Id("savepmsprojectdata", form);
            // Posting the identical project again is refused with id 0.
            Assert.Equal(0, await Id("savepmsprojectdata", form));
            // The duplicate check by customer and project name reports that the project already
            // exists.
            Assert.Equal(1, (int)(await api.Get($"{Pms}checkduplicateproject?partyid={party}&oaid=0&projectname={name}"))["Table"][0]["isexists"]);

            var data = await api.Get($"{Pms}getpmsprojectdata?coid=1&boid=1&projid={id}");
            // Table holds the reschedule date from the reschedule array, and Table5 the
            // follow-up's action text.
            Assert.Equal(new DateTime(2026, 4, 15), (DateTime)data["Table"][0]["rescheduledate"]);
            Assert.Equal("Cement", (string)data["Table5"][0]["actionreq"]);
            var tree = await api.Get($"{Pms}getactivitytreelist?coid=1&boid=1&fyid=1&projid={id}");
            // The tree nests three levels deep, and the task name is the value of the first leaf.
            Assert.Equal("Grouting", (string)tree[0]["children"][0]["children"][0]["value"]);
            Assert.Equal(name, (string)Assert.Single((await api.Get($"{Pms}getpmsprojectlist?PageNumber=1&PageSize=10&sort=id&sortorder=asc&coid=1&boid=1&search={name}"))["Table"])["projectname"]);
            var grid = await api.Get($"{Pms}getpmsgridviewlist?PageNumber=1&PageSize=10&sort=id&sortorder=asc&coid=1&boid=1&projid={id}&msid=4&actid=7");
            // The grid for this milestone and activity counts the single task.
            Assert.Equal(1, (int)grid["Table1"][0]["totalcount"]);

            // saved again (twice) with progress for the task it read back: the task keeps its id and the grid shows the progress
            int task = (int)Assert.Single(data["Table3"])["id"];
            var update = Project(party, name, "[{\"id\":\"" + task + "\",\"msid\":\"4\",\"actid\":\"7\",\"taskname\":\"Grouting\",\"taskdays\":\"2\"}]",
                "[{\"msid\":\"4\",\"actid\":\"7\",\"taskid\":\"" + task + "\",\"donepercent\":\"60\"}]");
            update["Entrytype"] = "Update";
            // string.Replace changes every occurrence of the opening bracket. hdrarray holds one
            // object, so only that object gains the project id.
            update["hdrarray"] = update["hdrarray"].Replace("[{", "[{\"id\":\"" + id + "\",");
            // An Update returns the project id and is not refused as a duplicate, even when it is
            // repeated.
            Assert.Equal(id, await Id("savepmsprojectdata", update));
            Assert.Equal(id, await Id("savepmsprojectdata", update));
            var row = Assert.Single((await api.Get($"{Pms}getpmsgridviewlist?PageNumber=1&PageSize=10&sort=id&sortorder=asc&coid=1&boid=1&projid={id}&msid=4&actid=7"))["Table"]);
            // The grid row keeps the task's id and shows the new 60 percent.
            Assert.Equal((task, 60m), ((int)row["id"], (decimal)row["donepercent"]));
            // verifyeditproject returns isvalid 1 for the matching password and 0 for any other,
            // as the next line checks.
            Assert.Equal(1, (int)(await api.Get($"{Pms}verifyeditproject?coid=1&boid=1&pswd=pmsedit"))["Table"][0]["isvalid"]);
            Assert.Equal(0, (int)(await api.Get($"{Pms}verifyeditproject?coid=1&boid=1&pswd=wrong"))["Table"][0]["isvalid"]);
        }

        [Fact]
        public async Task MastersNameOnceAndProjectExpensesReplaceTheProjects()
        {
            string act = Api.Unique("Act");
            var activity = Save("hdrarray", "[{\"msid\":\"2\",\"name\":\"" + act + "\",\"days\":\"3\",\"coid\":\"1\",\"boid\":\"1\"}]");
            // An activity under milestone 2 with a unique name. Saving it again is refused with id
            // 0.
            int actid = await Id("savepmsactivitymasterdata", activity);
            Assert.Equal(0, await Id("savepmsactivitymasterdata", activity));
            Assert.Single((await api.Get($"{Pms}getpmsactivitymasterlist?PageNumber=1&PageSize=10&sort=name&sortorder=asc&coid=1&boid=1&milestoneid=2&search={act}"))["Table"]);
            // A task master row is saved under the new activity. Listing by that activity then
            // returns only this task.
            await Id("savepmstaskmasterdata", Save("hdrarray", "[{\"msid\":\"2\",\"actid\":\"" + actid + "\",\"name\":\"Weld\",\"coid\":\"1\"}]"));
            Assert.Equal("Weld", (string)Assert.Single((await api.Get($"{Pms}getpmstaskmasterlist?PageNumber=1&PageSize=10&sort=name&sortorder=asc&coid=1&boid=1&activityid={actid}"))["Table"])["name"]);
            string member = Api.Unique("Mem");
            await Id("savepmsteamdetailmasterdata", Save("hdrarray", "[{\"name\":\"" + member + "\",\"teamid\":\"2\",\"isteamlead\":\"1\",\"coid\":\"1\"}]"));
            // A member saved with team 2 is listed with the team's name, Installation team B.
            Assert.Equal("Installation team B", (string)Assert.Single((await api.Get($"{Pms}getpmsteamdetailmasterlist?PageNumber=1&PageSize=10&sort=name&sortorder=asc&coid=1&boid=1&teamid=2&search={member}"))["Table"])["teamname"]);

            int project = await Id("savepmsprojectdata", Project(await Customer(Api.Unique("Cust")), Api.Unique("Proj")));
            // The first expense save has two lines for the project, totalling 300.50.
            await Id("savepmsprojectexpenses", Save("dtlarray", "[{\"projid\":\"" + project + "\",\"expid\":\"1\",\"expamt\":\"100.50\"},{\"projid\":\"" + project + "\",\"expid\":\"2\",\"expamt\":\"200\"}]"));
            // The second save's single line replaces both earlier lines.
            await Id("savepmsprojectexpenses", Save("dtlarray", "[{\"projid\":\"" + project + "\",\"expid\":\"3\",\"expamt\":\"50\"}]"));
            // A line with an empty amount is refused with id 0 and leaves the stored line alone.
            Assert.Equal(0, await Id("savepmsprojectexpenses", Save("dtlarray", "[{\"projid\":\"" + project + "\",\"expid\":\"3\",\"expamt\":\"\"}]")));
            var exp = await api.Get($"{Pms}getpmsprojectexpensedata?coid=1&boid=1&projid={project}");
            Assert.Equal("Food", (string)Assert.Single(exp["Table"])["expense"]);
            // A total of 50 shows that only the replacing line remains, not 100.50 plus 200 plus
            // 50.
            Assert.Equal(50m, (decimal)exp["Table1"][0]["totalamt"]);
        }

        [Fact]
        public async Task InstallationTeamRosterIsSeenOnSiteAndChangedByTheRosterSave()
        {
            int project = await Id("savepmsprojectdata", Project(await Customer(Api.Unique("Cust")), Api.Unique("Proj")));
            int member = await Id("savepmsteamdetailmasterdata", Save("hdrarray", "[{\"name\":\"" + Api.Unique("Mem") + "\",\"teamid\":\"1\",\"coid\":\"1\"}]"));
            // Assigns team 1 to the project with the member selected, an advance requirement, and
            // a roster covering the same dates as the assignment.
            await Id("savepmsprojectinstallationteam", Save("hdrarray", "[{\"projid\":\"" + project + "\",\"teamid\":\"1\",\"fromdate\":\"2026-05-04\",\"todate\":\"2026-05-20\",\"coid\":\"1\",\"boid\":\"1\"}]",
                new() { ["dtlarray"] = "[{\"memberid\":\"" + member + "\",\"ismemberselected\":\"true\",\"advreqd\":\"5000\"}]",
                    ["rosterarray"] = "[{\"memberid\":\"" + member + "\",\"fromdate\":\"2026-05-04\",\"todate\":\"2026-05-20\"}]" }));
            // The site-wise view for the month containing the roster returns the one roster row.
            // Its id is used below to change that roster.
            var site = await api.Get($"{Pms}getpmsprojectsitewiseteamallocationdata?coid=1&boid=1&projtype=I&projid={project}&fromDate=2026-05-01&toDate=2026-05-31");
            var roster = Assert.Single(site["Table"]);
            // A window that overlaps the end of the roster finds the member already booked.
            Assert.Single((await api.Get($"{Pms}checkpmsteammemberexists?memberid={member}&fromDate=2026-05-15&toDate=2026-05-25"))["Table"]);
            // A window in the following month finds no roster for the member.
            Assert.Empty((await api.Get($"{Pms}getpmscheckmemberroster?memberid={member}&fromdate=2026-06-01&todate=2026-06-10"))["Table"]);

            // The roster save updates the row by its id, ends it earlier and sets status 2. Its
            // result is not read.
            await api.Post(Pms + "savepmsteamrosterdata", new() { ["coid"] = "1", ["boid"] = "1", ["UserId"] = "1", ["hdrarray"] = "[{\"id\":\"" + roster["id"] + "\",\"memberid\":\"" + member
                + "\",\"teamid\":\"1\",\"projid\":\"" + project + "\",\"fromdate\":\"2026-05-04\",\"todate\":\"2026-05-18\",\"statusid\":\"2\"}]" });
            var after = Assert.Single((await api.Get($"{Pms}getpmsteammemberrosterdata?coid=1&boid=1&memberid={member}&monthid=5&year=2026"))["Table"]);
            Assert.Equal(2, (int)after["statusid"]);
            // The roster list filtered by status 2 and by the member name read back shows the
            // updated row once.
            Assert.Single((await api.Get($"{Pms}getpmsteamrosterlist?coid=1&boid=1&userid=1&statusid=2&search={(string)after["membername"]}"))["Table"]);
        }

        [Fact]
        public async Task PackingListsSaveTheirPartsAndRefuseATakenNameOrNumber()
        {
            string name = Api.Unique("Kit");
            // A master list has a fixed list number and a unique name, plus one part line with
            // quantity 16.
            var master = Save("hdrarray", "[{\"listno\":\"PL\",\"name\":\"" + name + "\",\"coid\":\"1\"}]", new() { ["dtlarray"] = "[{\"partdesc\":\"Bolt M24\",\"qty\":\"16\"}]" });
            int id = await Id("savepmsmasterpackinglist", master);
            // Re-saving the same master, with the name already taken, is refused with id 0.
            Assert.Equal(0, await Id("savepmsmasterpackinglist", master));
            Assert.Single((await api.Get($"{Pms}getpmspackinglist?PageNumber=1&PageSize=10&sort=name&sortorder=asc&coid=1&boid=1&search={name}"))["Table"]);
            Assert.Equal(16m, (decimal)(await api.Get($"{Pms}getpmspackinglistdata?coid=1&boid=1&id={id}"))["Table1"][0]["qty"]);

            string no = Api.Unique("DPL");
            // A dispatch list takes a unique list number, a fresh customer and a part line
            // carrying a vehicle number.
            var dispatch = Save("hdrarray", "[{\"listno\":\"" + no + "\",\"customerid\":\"" + await Customer(Api.Unique("Cust")) + "\",\"coid\":\"1\"}]",
                new() { ["dtlarray"] = "[{\"partdesc\":\"Bolt M24\",\"qty\":\"16\",\"vehicleno\":\"MH12AB1234\"}]" });
            int did = await Id("savepmsdispatchpackinglist", dispatch);
            // Re-saving the dispatch with the same list number is refused with id 0.
            Assert.Equal(0, await Id("savepmsdispatchpackinglist", dispatch));
            Assert.Single((await api.Get($"{Pms}getpmsdispatchpackinglist?PageNumber=1&PageSize=10&sort=listno&sortorder=asc&coid=1&boid=1&search={no}"))["Table"]);
            Assert.Equal("MH12AB1234", (string)(await api.Get($"{Pms}getpmsdispatchpackinglistdata?coid=1&boid=1&id={did}"))["Table1"][0]["vehicleno"]);
        }

        [Fact]
        public async Task TourProgrammeCountsItsDaysAndRefusesBackwardDates()
        {
            string slip = Api.Unique("TP");
            int id = await Id("savepmstourprogramme", Save("hdrarray", "[{\"slipno\":\"" + slip + "\",\"placetovisit\":\"Pune\",\"tourfromdate\":\"2026-01-05\",\"tourtodate\":\"2026-01-09\",\"coid\":\"1\"}]",
                new() { ["dtlarray"] = "[{\"place\":\"Chakan\",\"date\":\"2026-01-05\",\"time\":\"10:00\"}]" }));
            // The tour days count both the first and the last day, so a five-day span gives 5.
            Assert.Equal(5, (int)Assert.Single((await api.Get($"{Pms}getpmstourprogrammelist?PageNumber=1&PageSize=10&sort=slipno&sortorder=asc&coid=1&boid=1&search={slip}"))["Table"])["tourdays"]);
            Assert.Equal("Chakan", (string)(await api.Get($"{Pms}getpmstourprogrammedata?coid=1&boid=1&id={id}"))["Table1"][0]["place"]);
            // A tour whose start date falls after its end date is refused with id 0.
            Assert.Equal(0, await Id("savepmstourprogramme", Save("hdrarray", "[{\"slipno\":\"" + Api.Unique("TP") + "\",\"tourfromdate\":\"2026-01-09\",\"tourtodate\":\"2026-01-05\"}]",
                new() { ["dtlarray"] = "[]" })));
        }

        [Fact]
        public async Task CustomerMailTakesARepliesFileAndItsDate()
        {
            string cust = Api.Unique("Cust");
            int party = await Customer(cust);
            int project = await Id("savepmsprojectdata", Project(party, Api.Unique("Proj")));
            // The mail row links the project and the customer, so the customer's project lookup
            // and the mail list can find it.
            int mail = await Id("savepmscustmail", Save("hdrarray", "[{\"projid\":\"" + project + "\",\"custid\":\"" + party + "\",\"mailto\":\"a@c.test\",\"remarks\":\"Handover\",\"coid\":\"1\"}]"));
            // A mail with an empty recipient and no project is refused with id 0.
            Assert.Equal(0, await Id("savepmscustmail", Save("hdrarray", "[{\"custid\":\"" + party + "\",\"mailto\":\"\"}]")));
            Assert.Equal(project, (int)Assert.Single((await api.Get($"{Pms}getcustomerwiseproject?coid=1&boid=1&customerid={party}"))["Table"])["id"]);
            Assert.Single((await api.Get($"{Pms}getcustomersforcustmail?coid=1&boid=1&search={cust}"))["Table"]);
            // The reply file is two bytes and carries its received date and remarks as query
            // values. The reply is tied to the mail through refid.
            Assert.StartsWith("\"Upload Success.", await Upload($"{Pms}savereplyhistoryFile?module=PMS&form=CustMail&refid={mail}&osservertype=Linux&replyrecdon=2026-01-12&remarks=Ack&tablename=pmscustmail",
                "reply", "reply.txt", new byte[] { 65, 66 }));
            Assert.Equal("Ack", (string)Assert.Single((await api.Get($"{Pms}getreplyhistory?coid=1&boid=1&id={mail}"))["Table"])["remarks"]);
            var row = Assert.Single((await api.Get($"{Pms}getpmscustmaillist?PageNumber=1&PageSize=10&sort=id&sortorder=asc&coid=1&boid=1&search={cust}"))["Table"]);
            // The mail list shows the received date that was passed with the reply upload.
            Assert.Equal(new DateTime(2026, 1, 12), (DateTime)row["replyrecdon"]);
        }

        [Fact]
        public async Task TheThreeMailsReachTheSmtpStandIn()
        {
            // The SMTP server lives under stubs/smtp in the solution tree. Its start script is run
            // to completion before any mail is sent.
            string smtp = Path.Combine(Root(), "stubs", "smtp");
            Process.Start(Path.Combine(smtp, "start.sh")).WaitForExit();
            // Each of the three mails gets a unique subject, so each can be picked out of the
            // stored messages.
            string s1 = Api.Unique("PMS "), s2 = Api.Unique("Outbox "), s3 = Api.Unique("Gmail ");
            // The attachment file is written under UploadedFiles/Attachments in the test's current
            // directory, and the first two sends refer to it by name.
            string dir = Path.Combine(Directory.GetCurrentDirectory(), "UploadedFiles", "Attachments");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, s2 + ".txt"), "minutes");
            // SendPMSEmail answers with plain text and attaches the file named in the form.
            Assert.Equal("Email Sent Successfully", await (await api.CreateClient().PostAsync(Pms + "SendPMSEmail", new FormUrlEncodedContent(new Dictionary<string, string> {
                ["mailto"] = "a@c.test", ["subject"] = s1, ["Message"] = "<p>Ready</p>", ["Attachment"] = s2 + ".txt" }))).Content.ReadAsStringAsync());
            // SendOutBoxEmail is given the host and port of the local server and the attachment
            // file name, and it answers Done.
            Assert.Equal("Done", (string)await api.Post(Pms + "SendOutBoxEmail", new() { ["SmtpHost"] = "127.0.0.1", ["SmtpPort"] = "2525", ["From"] = "pm@g.test",
                ["Password"] = "x", ["Email"] = "b@c.test", ["cc"] = "d@c.test", ["replyto"] = "pm@g.test", ["replytoname"] = "PM", ["subject"] = s2, ["filename"] = s2 + ".txt" }));
            // The third endpoint takes its values from the query string and is expected to answer
            // with the name Sample User.
            Assert.Equal("Sample User", (string)await api.Get($"{Pms}SendGmail?toEmail=c@c.test&subject={s3}&body=Hi"));

            // Every file in the server's mail directory is parsed as a MIME message. The test
            // relies on the unique subjects, not on the file count.
            var mails = Directory.GetFiles(Path.Combine(smtp, "mail")).Select(f => MimeKit.MimeMessage.Load(f)).ToList();
            Assert.Equal("<p>Ready</p>", mails.Single(m => m.Subject == s1).HtmlBody.Trim());
            // The first message's only attachment holds the text written to the attachment file.
            Assert.Equal("minutes", new StreamReader(((MimeKit.MimePart)mails.Single(m => m.Subject == s1).Attachments.Single()).Content.Open()).ReadToEnd());
            Assert.Equal("minutes", new StreamReader(((MimeKit.MimePart)mails.Single(m => m.Subject == s2).Attachments.Single()).Content.Open()).ReadToEnd());
            // The third message's single recipient is the address given in the query.
            Assert.Equal("c@c.test", mails.Single(m => m.Subject == s3).To.Mailboxes.Single().Address);
        }

        /// <summary>
        /// Walks up from the test binaries' directory until it finds the directory holding
        /// GalsaTo.sln, and returns that directory.
        /// </summary>
        private static string Root()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "GalsaTo.sln"))) dir = dir.Parent;
            return dir.FullName;
        }
    }
}
