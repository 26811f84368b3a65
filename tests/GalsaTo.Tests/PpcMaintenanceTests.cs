/*
 * Exercises the production-planning (PPC) and maintenance HTTP endpoints through the shared Api
 * fixture, and in one place the maintenanceorder business class directly. Each request is a form
 * dictionary whose values are JSON array strings, and each reply is read as JSON tokens. The
 * private helpers create a model, calendar, item, job card, machine, ticket or template and return
 * the id from the first row of the save's reply. Each test chains them: it creates the masters,
 * saves a document, then reads it back through list, data, tree and report endpoints. Many tests
 * repeat a save or send an incomplete one and expect id 0, the shape a refused save takes here.
 */
using System.Data;
using GalsaTo.BusinessLayer.Maintenance;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    /// <summary>
    /// One Api instance is shared by every test in this class through xUnit's class fixture, so
    /// rows saved by one test stay visible to the others.
    /// </summary>
    public class PpcMaintenanceTests : IClassFixture<Api>
    {
        /// <summary>
        /// Route prefixes that the helpers and tests append action names and query strings to.
        /// </summary>
        private const string Ppc = "/api/production/ppc/PPC/";
        private const string Mt = "/api/Maintenance/Ticket/";
        private readonly Api api;
        public PpcMaintenanceTests(Api api) => this.api = api;

        /// <summary>
        /// Posts the form and casts the "id" of the reply's first element. The Assert.Equal(0, ...)
        /// checks rely on a refused save still answering a row whose id is 0, not an empty reply.
        /// </summary>
        private async Task<int> Id(string url, Dictionary<string, string> form) => (int)(await api.Post(url, form))[0]["id"];

        /// <summary>
        /// Saves a model for company 1 and branch 1 under the given name. Tests call it a second
        /// time with the same name to check that the duplicate is refused.
        /// </summary>
        private Task<int> Model(string name) => Id(Ppc + "saveppcmodelmaster", new() { ["Entrytype"] = "Insert", ["UserId"] = "1",
            ["hdrarray"] = "[{\"modelname\":\"" + name + "\",\"shortname\":\"S\",\"coid\":\"1\",\"boid\":\"1\"}]" });

        /// <summary>
        /// Builds one workstation's calendar from `from` to `to`: shifts start at 08:00 with 8
        /// shift hours, 1 off hour and 1 extended hour, and Sunday is the weekly rest day. The save
        /// answers the workstation id, not a new row id.
        /// </summary>
        private Task<int> Calendar(int wkstn, string from, string to) => Id(Ppc + "saveppcworkstationcalendar", new() { ["UserId"] = "1", ["isreschedule"] = "0",
            ["hdrarray"] = $"[{{\"workstationid\":\"{wkstn}\",\"calendarfromdate\":\"{from}\",\"calendartodate\":\"{to}\",\"shifstartsat\":\"08:00\",\"shifthrs\":\"8\",\"offhrs\":\"1\",\"extendedhrs\":\"1\",\"coid\":\"1\",\"boid\":\"1\"}}]",
            ["weekrestarray"] = "[{\"dayname\":\"Sunday\"}]" });

        /// <summary>
        /// Saves a bare item with empty supplier, brand, type and dimension arrays, so only its
        /// name and company are set.
        /// </summary>
        private Task<int> Item(string name) => Id("/api/Masters/ItemMAster/Saveitemmaster", new() { ["Entrytype"] = "Insert", ["UserId"] = "1",
            ["itemDataarray"] = "[{\"itemname\":\"" + name + "\",\"coid\":\"1\",\"boid\":\"1\"}]", ["supplieritemDataarray"] = "[]", ["itembrandDataArray"] = "[]",
            ["itemtypearray"] = "[]", ["itemdimenstionarray"] = "[]" });

        // a job card of the model and item on date, department 1, work order woid, stages 1 (started on date) and 3, a value of parameter 1
        private async Task<int> JobCard(int model, int item, string date, int woid, string hdr = "") => await Id(Ppc + "saveppcjobcard", new()
        {
            ["Entrytype"] = "Insert", ["UserId"] = "1",
            ["hdrarray"] = $"[{{\"jcndate\":\"{date}\",\"modelid\":\"{model}\",\"itemid\":\"{item}\",\"batchsize\":\"5\",\"woid\":\"{woid}\",\"wono\":\"WO/{woid}\",\"plannedstartdate\":\"{date}\",\"plannedhrs\":\"6\",\"storeid\":\"1\",\"deptid\":\"1\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"{hdr}}}]",
            ["dtlarray"] = "[{\"sectionid\":\"1\",\"isactivity\":\"1\"}]",
            ["stagearray"] = $"[{{\"stageid\":\"1\",\"isstagechecked\":\"1\",\"startdate\":\"{date}\",\"loadhrs\":\"3\"}},{{\"stageid\":\"3\",\"isstagechecked\":\"1\"}}]",
            ["paramarray"] = "[{\"paramid\":\"1\",\"value1\":\"12\",\"stageid\":\"1\",\"paramuniqid\":\"1\"}]", ["additonalparam"] = "[]",
        });

        /// <summary>
        /// The machine goes into category 1 and department 1. The category matters because later
        /// tests look it up with getmachinesListbycatgid and id=1.
        /// </summary>
        private async Task<int> Machine(string name, string nextmaint) => await Id("/api/Masters/MachineMaster/SaveMachinemaster", new()
        {
            ["Entrytype"] = "Insert", ["UserId"] = "1", ["fixedassetarray"] = "[]",
            ["machinemasterarray"] = $"[{{\"MachineName\":\"{name}\",\"MCCatgId\":\"1\",\"deptid\":\"1\",\"NextMaint\":\"{nextmaint}\",\"coid\":\"1\",\"boid\":\"1\"}}]",
        });

        /// <summary>
        /// `fields` is the inside of one JSON object, without its braces. Entry type, user and
        /// company go in the query string here, not in the form.
        /// </summary>
        private Task<int> Ticket(string fields) => Id(Mt + "Savemaintenanceticket?Entrytype=Insert&UserId=1&coid=1&boid=1", new() { ["headerarray"] = "[{" + fields + "}]" });

        /// <summary>
        /// A template for machine category 1 with two activities, "Check oil" and "Clean tank",
        /// linked to the one machine passed in.
        /// </summary>
        private Task<int> MtTemplate(string name, int machine) => Id(Mt + "savetemplate", new()
        {
            ["Entrytype"] = "Insert", ["UserId"] = "1", ["headerarray"] = "[{\"mccatgid\":\"1\",\"name\":\"" + name + "\",\"effectivefrom\":\"2026-12-01\"}]",
            ["detailarray"] = "[{\"srno\":\"1\",\"activity\":\"Check oil\"},{\"srno\":\"2\",\"activity\":\"Clean tank\"}]",
            ["machinetemplatearray"] = $"[{{\"machineid\":\"{machine}\"}}]",
        });

        [Fact]
        public async Task ModelIsSavedOnceAndTheTreeCarriesDropDownAndRadioRows()
        {
            string name = Api.Unique("Model");
            int id = await Model(name);
            Assert.True(id > 0);
            Assert.Equal(0, await Model(name));
            var list = await api.Get($"{Ppc}getppcmodelmasterlist?PageNumber=1&PageSize=10&coid=1&boid=1&search={name}");
            Assert.Equal(id, (int)Assert.Single(list["Table"])["id"]);
            var tree = await api.Get(Ppc + "getcommonapitempparmppc?coid=1&boid=1");
            // The JSONPath flattens every subchild of every child of every top-level node, so the
            // two checks below only need some subchild anywhere in the tree to carry the expected
            // dropdown or radio entry.
            var subs = tree.SelectTokens("$[*].children[*].subchildren[*]").ToList();
            Assert.Contains(subs, s => s["dropdownmst"].Any(d => (string)d["name"] == "Administration"));
            Assert.Contains(subs, s => s["radiobtnnames"].Any(r => (string)r["radioname"] == "Pass"));
        }

        [Fact]
        public async Task CalendarMakesADayAWorkstationDayWithWeekRestAndRefusesAnInvertedRange()
        {
            // 2030-03-04 is a Monday and 2030-03-10 a Sunday, so this range covers exactly one
            // week. The answer is the workstation id, 2.
            Assert.Equal(2, await Calendar(2, "2030-03-04", "2030-03-10"));
            // A from date later than the to date is refused with 0.
            Assert.Equal(0, await Calendar(2, "2030-03-10", "2030-03-04"));
            var cal = await api.Get(Ppc + "getcommonapiworkstationcalendar?coid=1&boid=1&year=2030&workstnid=2");
            // The calendar endpoint answers the whole year, so only the March days are kept. The
            // count of 7 shows that the inverted range added no days.
            var days = cal["Table1"].Where(d => ((DateTime)d["calendardate"]).Month == 3).ToList();
            Assert.Equal(7, days.Count);
            // Of the seven days, only Sunday the 10th is flagged as a holiday, which follows from
            // the "Sunday" week-rest row in Calendar.
            Assert.Equal(new[] { "2030-03-10" }, days.Where(d => (bool)d["isholiday"]).Select(d => ((DateTime)d["calendardate"]).ToString("yyyy-MM-dd")));
        }

        [Fact]
        public async Task JobCardIsSavedListedReadWithItsDocumentQueuedAndTransferredToStore()
        {
            int model = await Model(Api.Unique("M")), item = await Item(Api.Unique("Frame")), woid = new Random().Next(100000, 999999);
            // A job card header that carries only a batch size is refused with id 0.
            Assert.Equal(0, await Id(Ppc + "saveppcjobcard", new() { ["Entrytype"] = "Insert", ["UserId"] = "1", ["hdrarray"] = "[{\"batchsize\":\"5\"}]",
                ["dtlarray"] = "[]", ["stagearray"] = "[]", ["paramarray"] = "[]", ["additonalparam"] = "[]" }));
            int jcn = await JobCard(model, item, "2026-12-14", woid);
            // The list is searched by the job card number "JCN/{id}". JobCard puts the card in
            // department 1, so the department-2 query below must come back empty.
            var list = await api.Get($"{Ppc}getppcjobcardlist?PageNumber=1&PageSize=10&coid=1&boid=1&deptid=1&search=JCN/{jcn}");
            Assert.Contains(list["Table"], r => (int)r["id"] == jcn);
            Assert.Empty((await api.Get($"{Ppc}getppcjobcardlist?PageNumber=1&PageSize=10&coid=1&boid=1&deptid=2&search=JCN/{jcn}"))["Table"]);

            // The multipart body carries an imageArray describing one document of type 2, plus a
            // two-byte file named ga.pdf.
            var form = new MultipartFormDataContent { { new StringContent("[{\"documenttypeid\":\"2\",\"documentinfo\":\"GA\"}]"), "imageArray" },
                { new ByteArrayContent(new byte[] { 1, 2 }), "file", "ga.pdf" } };
            // The upload is multipart, so it goes through a raw HttpClient from the fixture and
            // its reply is read as text.
            var up = await (await api.CreateClient().PostAsync($"{Ppc}UploadjcnFile?module=PPC&form=JobCard&refid={jcn}&osservertype=Linux&remarks=r&tablename=t", form)).Content.ReadAsStringAsync();
            // The reply is a JSON string, so the success text begins after a double quote.
            Assert.StartsWith("\"Upload Success.", up);
            var data = (await api.Get($"{Ppc}getppcjobcarddata?coid=1&boid=1&jcnid={jcn}"))[0];
            // Table5 of the card's data has one document row, and its filepath must point to a
            // file that now exists on the test host.
            Assert.True(File.Exists((string)Assert.Single(data["TableData"]["Table5"])["filepath"]));
            // The value 12 given to parameter 1 in JobCard comes back in the first subchild of the
            // first child of the parameter tree.
            Assert.Equal("12", (string)data.SelectToken("Paramarray[0].children[0].subchildren[0].value1"));
            // The 3 total hours equal stage 1's loadhrs of 3. Stage 3 is saved without load hours.
            Assert.Equal(3m, (decimal)(await api.Get($"{Ppc}getjcnstartenddate?coid=1&boid=1&jcnid={jcn}"))["Table"][0]["totalhrs"]);

            // Queues the card as row 1 on workstation 2 from 2026-12-15, with one detail line
            // whose sr is 1.
            var q = await api.Post(Ppc + "insertupdatepriority", new() { ["coid"] = "1", ["boid"] = "1", ["userid"] = "1",
                ["hdrarray"] = $"[{{\"row\":\"1\",\"workstationid\":\"2\",\"jcnid\":\"{jcn}\",\"startdate\":\"2026-12-15\"}}]",
                ["dtlarray"] = $"[{{\"row\":\"1\",\"sr\":\"1\",\"jcnid\":\"{jcn}\",\"workstationid\":\"2\"}}]" });
            Assert.Equal(1, (int)q[0]["id"]);
            Assert.Equal(1, (int)Assert.Single((await api.Get($"{Ppc}getworkstationitems?coid=1&boid=1&userid=1&wkstnid=2&jcnid={jcn}"))["Table"])["sr"]);

            // The first transfer to store with wostatusid 5 answers the card's id. Repeating it
            // answers 0, so a card is transferred only once.
            Assert.Equal(jcn, (int)(await api.Post($"{Ppc}transferitemtostore?coid=1&boid=1&userid=1&wostatusid=5&jcnid={jcn}"))[0]["id"]);
            Assert.Equal(0, (int)(await api.Post($"{Ppc}transferitemtostore?coid=1&boid=1&userid=1&wostatusid=5&jcnid={jcn}"))[0]["id"]);
            // The item's history holds exactly one JCN transaction, which also shows that the
            // refused second transfer wrote nothing.
            var history = await api.Get($"/api/Masters/ItemMAster/GetitemHistory?coid=1&boid=1&fyid=1&itemid={item}");
            Assert.Equal("JCN", (string)Assert.Single(history["Table"])["trantype"]);
        }

        [Fact]
        public async Task ClosingAStageShowsInTheSummaryAndTheStatusTree()
        {
            int jcn = await JobCard(await Model(Api.Unique("M")), await Item(Api.Unique("I")), "2026-12-14", 1);
            // A stage row whose jcnid is 0 is refused with id 0.
            var none = await api.Post(Ppc + "updatejobprogressstatus", new() { ["UserId"] = "1", ["statusid"] = "2", ["wostatusid"] = "2", ["stagearray"] = "[{\"jcnid\":\"0\",\"stageid\":\"1\"}]" });
            Assert.Equal(0, (int)none[0]["id"]);
            // Closes stage 1 of the card on 2026-12-15 at 17:00 with status 2.
            var ok = await api.Post(Ppc + "updatejobprogressstatus", new() { ["UserId"] = "1", ["statusid"] = "2", ["wostatusid"] = "2", ["reason"] = "cut",
                ["stagearray"] = $"[{{\"jcnid\":\"{jcn}\",\"stageid\":\"1\",\"closedondate\":\"2026-12-15\",\"closedattime\":\"17:00\"}}]" });
            Assert.Equal(jcn, (int)ok[0]["id"]);
            var sum = await api.Get($"{Ppc}getjobsummarylistforjcn?PageNumber=1&PageSize=10&coid=1&boid=1&deptid=1&statusid=2&search=JCN/{jcn}");
            var row = sum["Table"].Single(r => (int)r["id"] == jcn);
            // JobCard checks stages 1 and 3, so closing stage 1 gives 1 closed stage out of 2.
            Assert.Equal(1, (int)row["closedstages"]);
            Assert.Equal(2, (int)row["totalstages"]);
            var tree = (await api.Get($"{Ppc}Getjobstatusdataforjcn?coid=1&boid=1&jcnid={jcn}"))[0];
            Assert.Equal("17:00", (string)tree.SelectToken("Paramarray[0].children[0].closedattime"));
        }

        [Fact]
        public async Task ProcessTemplateIsSavedOnceListedAndItsValuesFillTheTree()
        {
            string name = Api.Unique("Tpl");
            // The same dictionary is posted twice, so the second save carries the identical
            // template name and is refused.
            var form = new Dictionary<string, string> { ["Entrytype"] = "Insert", ["UserId"] = "1", ["hdrarray"] = "[{\"templatename\":\"" + name + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["dtlarray"] = "[]", ["stagearray"] = "[{\"stageid\":\"2\",\"isstagechecked\":\"1\",\"completepercent\":\"40\"}]", ["paramarray"] = "[{\"paramid\":\"2\",\"value1\":\"1\"}]" };
            int id = await Id(Ppc + "Savejobprocesstemplate", form);
            Assert.Equal(0, await Id(Ppc + "Savejobprocesstemplate", form));
            Assert.Equal(id, (int)Assert.Single((await api.Get($"{Ppc}getjobprocesstemplatelist?PageNumber=1&PageSize=10&coid=1&boid=1&search={name}"))["Table"])["id"]);
            // type=T with woid and itemid set to 0 reads the saved template itself.
            var data = (await api.Get($"{Ppc}Getjobprocesstemplatedata?coid=1&boid=1&templateid={id}&type=T&woid=0&itemid=0"))[0];
            var welding = data.SelectToken("Paramarray[0].children[1]");
            // The node read here reports complete 40, from stage 2's completepercent, and its
            // first subchild holds parameter 2's value "1".
            Assert.Equal(40, (int)welding["complete"]);
            Assert.Equal("1", (string)welding["subchildren"][0]["value1"]);
        }

        [Fact]
        public async Task QueuedJobCardBooksWorkstationHoursInSlotsAndReports()
        {
            // 2031-06-02 is a Monday and 2031-06-08 a Sunday, giving workstation 1 one week with
            // Sunday as its rest day.
            await Calendar(1, "2031-06-02", "2031-06-08");
            int jcn = await JobCard(await Model(Api.Unique("M")), await Item(Api.Unique("I")), "2031-06-03", 2);
            // Queues the job card on workstation 1 from 2031-06-03, the card's own date.
            await api.Post(Ppc + "insertupdatepriority", new() { ["coid"] = "1", ["boid"] = "1", ["userid"] = "1",
                ["hdrarray"] = $"[{{\"row\":\"1\",\"workstationid\":\"1\",\"jcnid\":\"{jcn}\",\"startdate\":\"2031-06-03\"}}]",
                ["dtlarray"] = $"[{{\"row\":\"1\",\"sr\":\"1\",\"jcnid\":\"{jcn}\",\"workstationid\":\"1\"}}]" });
            var slots = (await api.Get(Ppc + "getavailableslots?coid=1&boid=1&workstnid=1&fromdate=2031-06-02&todate=2031-06-08"))["Table"];
            // Seven calendar days minus the Sunday rest day leave 6 slots.
            Assert.Equal(6, slots.Count());
            // The expected 2 free hours on the 3rd are what the test expects to remain on that day
            // once the card is queued from the 3rd.
            Assert.Equal(2m, (decimal)slots.Single(s => ((DateTime)s["calendardate"]).Day == 3)["freehrs"]);
            var next = await api.Get(Ppc + "getworkstationavailabledate?workstnid=1&startdate=2031-06-07&coid=1&boid=1");
            // Saturday 2031-06-07 is a working day in this calendar, so the query answers the
            // start date itself.
            Assert.Equal(new DateTime(2031, 6, 7), (DateTime)next["Table"][0]["availabledate"]);
            var reg = await api.Get(Ppc + "getppcregisterdata?coid=1&boid=1&fyid=1&userid=1&fromdate=2031-06-01&todate=2031-06-30&workstnid=1");
            Assert.Equal(jcn, (int)Assert.Single(reg["Table"])["id"]);
            var rep = await api.Get(Ppc + "getppcreportsforjcn?PageNumber=1&PageSize=10&coid=1&boid=1&stageid=1&fromdate=2031-06-01&todate=2031-06-30");
            // Stage 1 was given a start date in JobCard, so the report for stage 1 shows the card
            // as Started.
            Assert.Equal("Started", (string)Assert.Single(rep["Table"])["stagestatus"]);
        }

        [Fact]
        public async Task TicketIsSavedListedWithItsPhotoAndTheCustomersMachine()
        {
            string name = Api.Unique("Lathe");
            int machine = await Machine(name, "2026-12-20");
            // A ticket carrying only a date is refused with id 0.
            Assert.Equal(0, await Ticket("\"mtdate\":\"2026-12-14\""));
            // Ticket of type B, owned by customer 777, for the new machine as its asset, with the
            // problem "Noise".
            int id = await Ticket($"\"mtdate\":\"2026-12-14\",\"mttype\":\"B\",\"mtcatg\":\"C\",\"mtownerid\":\"777\",\"mtdeptid\":\"1\",\"mtassetid\":\"{machine}\",\"mtproblem\":\"Noise\"");
            // The search term is the machine's name, so the list finds the ticket through its
            // asset.
            var list = await api.Get($"{Mt}getticketslist?PageNumber=1&PageSize=10&coid=1&boid=1&search={name}&type=B&searchtype=");
            Assert.Equal(id, (int)Assert.Single(list["Table"])["id"]);
            var form = new MultipartFormDataContent { { new ByteArrayContent(new byte[] { 7 }), "file", "noise.jpg" } };
            // The ticket id is passed as mtno, which ties the uploaded one-byte jpg to the ticket.
            var up = await (await api.CreateClient().PostAsync($"{Mt}UploadFile?module=Maintenance&form=Ticket&mtno={id}&coid=1&boid=1&fyid=1&userid=3&osservertype=Linux", form)).Content.ReadAsStringAsync();
            Assert.StartsWith("\"Upload Success.", up);
            var data = await api.Get($"{Mt}getticketdata?coid=1&boid=1&id={id}");
            // After the upload the ticket is flagged mtdocuploaded, and Table1's imageinfo holds a
            // path to a file that exists.
            Assert.True((bool)data["Table"][0]["mtdocuploaded"]);
            Assert.True(File.Exists((string)Assert.Single(data["Table1"])["imageinfo"]));
            // The machine is listed for customer 777 because the ticket's mtownerid is 777.
            Assert.Contains((await api.Get($"{Mt}getcustomermachineListbycustid?coid=1&boid=1&custid=777"))["Table"], m => (int)m["id"] == machine);
            Assert.Contains((await api.Get($"{Mt}getmachinesListbycatgid?coid=1&boid=1&id=1"))["Table"], m => (int)m["id"] == machine);
            Assert.Contains((await api.Get($"{Mt}commonapiticket?coid=1&boid=1&fyid=1"))["Table2"], m => (int)m["id"] == machine);
        }

        [Fact]
        public async Task OrderProgressClosesTheTicketAndMovesTheMachinesNextMaintenance()
        {
            int machine = await Machine(Api.Unique("Press"), "2026-12-20");
            int ticket = await Ticket($"\"mtdate\":\"2026-12-14\",\"mttype\":\"B\",\"mtassetid\":\"{machine}\"");
            // Saves a maintenance team under a unique name. Its id is used both as the order's
            // assigned team and in the progress detail.
            int team = await Id(Mt + "Savemoteam", new() { ["UserId"] = "1", ["teamarray"] = "[{\"teamname\":\"" + Api.Unique("Team") + "\"}]" });
            var order = new Dictionary<string, string> { ["Entrytype"] = "Insert", ["UserId"] = "1", ["detailarray"] = "[]",
                ["headerarray"] = $"[{{\"mtid\":\"{ticket}\",\"modate\":\"2026-12-15\",\"moteamtype\":\"I\",\"moassignedteamid\":\"{team}\"}}]" };
            int mo = await Id(Mt + "Savemaintenanceorder", order);
            // Posting the same order header for the same ticket again is refused with 0.
            Assert.Equal(0, await Id(Mt + "Savemaintenanceorder", order));
            // The update closes the order on 2026-12-16 with status 4, 6 hours lost and a
            // next-maintenance date of 2027-01-16. Its cost lines are 1200 own labour, 300 outside
            // labour and 2 parts at 150.
            var progress = new Dictionary<string, string> { ["Entrytype"] = "Update", ["UserId"] = "1",
                ["headerarray"] = $"[{{\"id\":\"{mo}\",\"mostatusid\":\"4\",\"moclosedon\":\"2026-12-16\",\"hourslost\":\"6\",\"nextmaintdate\":\"2027-01-16\"}}]",
                ["detailarray"] = $"[{{\"moassignedteamid\":\"{team}\",\"molbr\":\"1200\",\"mooutsidelbr\":\"300\"}}]",
                ["partsamtcalcarray"] = "[{\"itemid\":\"1\",\"consumedqty\":\"2\",\"itemrate\":\"150\"}]" };
            Assert.Equal(mo, await Id(Mt + "savemoprogress", progress));
            var read = await api.Get($"{Mt}getmoprogressdata?coid=1&boid=1&id={mo}");
            // Parts total 2 × 150 = 300. The expected labour total of 1200 equals molbr alone, so
            // the 300 of outside labour is not part of mototlbr.
            Assert.Equal(300m, (decimal)read["Table"][0]["mototparts"]);
            Assert.Equal(1200m, (decimal)read["Table"][0]["mototlbr"]);
            // Once the order's progress is saved, the ticket reads back with status 3.
            Assert.Equal(3, (int)(await api.Get($"{Mt}getticketdata?coid=1&boid=1&id={ticket}"))["Table"][0]["mtstatusid"]);
            var m = Assert.Single((await api.Get($"{Mt}getmachinesListbycatgid?coid=1&boid=1&id=1"))["Table"], r => (int)r["id"] == machine);
            // The machine's NextMaint moves from the 2026-12-20 it was created with to the
            // 2027-01-16 given in the progress.
            Assert.Equal(new DateTime(2027, 1, 16), (DateTime)m["NextMaint"]);

            // The business-layer class is called directly, without HTTP. The first row of its
            // first table carries the ticket as mtid.
            var mos = new maintenanceorder();
            Assert.Equal(ticket, (int)mos.getmodata(1, 1, mo).Tables[0].Rows[0]["mtid"]);
            // The ticket, which now has an order, is no longer listed in the first table of
            // commonapimo.
            Assert.DoesNotContain(mos.commonapimo(1, 1, 1).Tables[0].AsEnumerable(), r => (int)r["id"] == ticket);
        }

        [Fact]
        public async Task MaintenanceTemplateIsSavedOnceReadAndPrintedForItsMachine()
        {
            string name = Api.Unique("Monthly");
            int machine = await Machine(Api.Unique("Mill"), "2026-12-20");
            int id = await MtTemplate(name, machine);
            // The same name for the same machine is refused with 0.
            Assert.Equal(0, await MtTemplate(name, machine));
            // The count of 2 activities comes from the two detail rows saved in MtTemplate.
            Assert.Equal(2, (int)(await api.Get($"{Mt}gettemplatelist?coid=1&boid=1"))["Table"].Single(t => (int)t["templateid"] == id)["activities"]);
            var data = await api.Get($"{Mt}gettemplatedata?coid=1&boid=1&id={id}");
            Assert.Equal(machine, (int)Assert.Single(data["Table2"])["machineid"]);
            var print = await api.Get($"{Mt}printtemplate?templateid={id}&machineid={machine}");
            Assert.Equal(name, (string)print["Table"][0]["name"]);
            Assert.Equal("Check oil", (string)print["Table1"][0]["activity"]);
        }

        [Fact]
        public async Task ReportsCountTheTicketsAndOrdersOfAMachine()
        {
            // NextMaint 2032-05-10 puts the machine in the due list for May 2032.
            int machine = await Machine(Api.Unique("Drill"), "2032-05-10");
            int tpl = await MtTemplate(Api.Unique("Tpl"), machine);
            var due = await api.Get(Mt + "getmachinearray?PageNumber=1&PageSize=100&coid=1&boid=1&fromdate=2032-05-01&todate=2032-05-31");
            Assert.Contains(due["Table"], r => (int)r["machineid"] == machine);
            // Preventive ticket of type P, dated the 9th and due on the 10th, for the machine and
            // the template.
            int ticket = await Ticket($"\"mtdate\":\"2032-05-09\",\"mtduedate\":\"2032-05-10\",\"mttype\":\"P\",\"mttempid\":\"{tpl}\",\"mtassetid\":\"{machine}\"");
            Assert.Contains((await api.Get(Mt + "getpreventivemaintlist?coid=1&boid=1&fromdate=2032-05-01&todate=2032-05-31"))["Table"], r => (int)r["id"] == ticket);
            int mo = await Id(Mt + "Savemaintenanceorder", new() { ["Entrytype"] = "Insert", ["UserId"] = "1", ["detailarray"] = "[]",
                ["headerarray"] = $"[{{\"mtid\":\"{ticket}\",\"modate\":\"2032-05-10\"}}]" });
            // The progress closes the order on the 12th with one labour line of 500 and no parts,
            // so the machine's total cost is 500.
            await api.Post(Mt + "savemoprogress", new() { ["Entrytype"] = "Update", ["UserId"] = "1", ["partsamtcalcarray"] = "[]",
                ["headerarray"] = $"[{{\"id\":\"{mo}\",\"moclosedon\":\"2032-05-12\",\"hourslost\":\"4\"}}]", ["detailarray"] = "[{\"molbr\":\"500\"}]" });
            var history = await api.Get($"{Mt}getmachinehistory?coid=1&boid=1&machineid={machine}");
            Assert.Equal(500m, (decimal)history["Table1"][0]["totalcost"]);
            Assert.Equal(500m, (decimal)Assert.Single((await api.Get($"{Mt}getmachinehistorydetail?coid=1&boid=1&machineid={machine}"))["Table"])["molbr"]);
            // The 2 delay days run from the 10th, which is both the due date and the order date,
            // to the closing on the 12th.
            Assert.Equal(2, (int)Assert.Single((await api.Get($"{Mt}getpreventivemaintreport?coid=1&boid=1&machineid={machine}"))["Table"])["delaydays"]);
            var mt = await api.Get(Mt + "getmtregister?coid=1&boid=1&type=C&mttype=P&fromdate=2032-05-01&todate=2032-05-31");
            Assert.Contains(mt["Table"], r => (int)r["id"] == ticket);
            // The order register with type P does not list the order whose progress just closed
            // it.
            var moreg = await api.Get(Mt + "getmoregister?coid=1&boid=1&type=P&mttype=P&fromdate=2032-05-01&todate=2032-05-31");
            Assert.DoesNotContain(moreg["Table"], r => (int)r["id"] == mo);
        }
    }
}
