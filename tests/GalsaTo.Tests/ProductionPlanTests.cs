/*
 * Runs the production-plan HTTP endpoints end to end against a shared Api fixture. Each test
 * builds its own masters, such as items, suppliers and customers, through the masters endpoints.
 * It then drives a plan or a related document through save, confirm and generate calls, and checks
 * that the list, data and report endpoints return the rows those calls made. The save endpoints
 * answer with rows whose first id is 0 when they refuse the input, so most tests send one bad
 * request, expecting 0, before a good one. Names and search terms come from Api.Unique, and the
 * single-row assertions rely on those values matching only the test's own rows.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    /// <summary>
    /// xUnit creates one Api for the whole class and hands the same instance to every test, so
    /// state the server keeps between calls is shared across tests.
    /// </summary>
    public class ProductionPlanTests : IClassFixture<Api>
    {
        /// <summary>
        /// Route prefix for the production-plan controller. Each endpoint name is appended
        /// directly, so the prefix must keep its trailing slash.
        /// </summary>
        private const string Pp = "/api/Production/ProductionPlan/";
        private readonly Api api;
        public ProductionPlanTests(Api api) => this.api = api;

        /// <summary>
        /// Picks a date from 2030-01-01 plus 0 to 19999 days, formatted year-first. Team progress
        /// allows one entry per team per day, so a random day lowers the chance that an earlier run
        /// already holds the date.
        /// </summary>
        private static string Day() => new DateTime(2030, 1, 1).AddDays(Random.Shared.Next(0, 20000)).ToString("yyyy-MM-dd");

        /// <summary>
        /// Inserts an active item for company 1 and branch 1, with an optional supplier list given
        /// as a JSON array string, and returns the id from the first response row. The other arrays
        /// are sent empty so that only the item row and its suppliers are created.
        /// </summary>
        private async Task<int> Item(string name, string suppliers = "[]") => (int)(await api.Post("/api/Masters/ItemMAster/Saveitemmaster", new()
        {
            ["Entrytype"] = "Insert", ["UserId"] = "1", ["itemDataarray"] = "[{\"itemname\":\"" + name + "\",\"coid\":\"1\",\"boid\":\"1\",\"isactive\":\"1\"}]",
            ["supplieritemDataarray"] = suppliers, ["itembrandDataArray"] = "[]", ["itemtypearray"] = "[]", ["itemdimenstionarray"] = "[]",
        }))[0]["id"];

        /// <summary>
        /// Inserts a plan header with a fixed lot and size and the given detail lines, and returns
        /// the first response row. Callers read its planid, where 0 means the plan was refused.
        /// </summary>
        private async Task<JToken> SavePlan(string lines, string remarks = "") => (await api.Post(Pp + "saveplan", new()
        {
            ["entrytype"] = "Insert", ["userid"] = "1", ["plandetailarray"] = lines,
            ["planheaderarray"] = "[{\"lotno\":\"L1\",\"lotsize\":\"10\",\"remarks\":\"" + remarks + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
        }))[0];

        // A confirmed plan of one new item and its PCN: stage 1 on workstation 1 for team 1, stage 2 on workstation 2 for team 2.
        private async Task<(int plan, int pcn)> NewPcn(string details = null)
        {
            // The plan holds one fresh item at quantity 2. The plan must be confirmed before a PCN
            // can be raised from it, so confirmPlan follows the save.
            int plan = (int)(await SavePlan("[{\"itemid\":\"" + await Item(Api.Unique("Frame")) + "\",\"qty\":\"2\"}]"))["planid"];
            await api.Get($"{Pp}confirmPlan?coid=1&boid=1&planid={plan}&userid=1&statementtype=Confirm");
            // The default detail splits the work 40 plus 60, which is exactly 100. Only stage 1
            // has preferred team 1, and the team-progress test depends on that.
            var pcn = await api.Post(Pp + "saveprodplansummary", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["closedetailarray"] = "[]",
                ["headerarray"] = "[{\"planid\":\"" + plan + "\",\"lotno\":\"" + Api.Unique("L") + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["detailarray"] = details ?? "[{\"stageid\":\"1\",\"workstationid\":\"1\",\"contribution\":\"40\",\"preferedteamid\":\"1\",\"loadhrs\":\"24\"}," +
                                              "{\"stageid\":\"2\",\"workstationid\":\"2\",\"contribution\":\"60\",\"preferedteamid\":\"2\",\"loadhrs\":\"36\"}]",
            });
            // A refused PCN yields id 0 here, which lets callers assert on the pcn field directly.
            return (plan, (int)pcn[0]["id"]);
        }

        [Fact]
        public async Task PlanIsSavedConfirmedOnceAndGivesBatchNetRequirementAndPrint()
        {
            string remarks = Api.Unique("Plan");
            int item = await Item(Api.Unique("Machine"));
            // A line with quantity 0 is expected to be refused, with planid 0.
            Assert.Equal(0, (int)(await SavePlan("[{\"itemid\":\"" + item + "\",\"qty\":\"0\"}]"))["planid"]);
            // The two lines use the same item, so its net requirement later sums to 3 + 2 = 5.
            int plan = (int)(await SavePlan("[{\"itemid\":\"" + item + "\",\"qty\":\"3\"},{\"itemid\":\"" + item + "\",\"qty\":\"2\"}]", remarks))["planid"];

            // The search on the unique remarks must find exactly this plan.
            Assert.Equal(plan, (int)Assert.Single((await api.Get($"{Pp}getplanlist?coid=1&boid=1&search={remarks}"))["Table"])["planid"]);
            // getplandata returns the two detail lines in Table1, and commonApiPlan returns them
            // in Table4.
            Assert.Equal(2, (await api.Get($"{Pp}getplandata?coid=1&boid=1&planid={plan}"))["Table1"].Count());
            Assert.Equal(2, (await api.Get($"{Pp}commonApiPlan?coid=1&boid=1&fyid=1&planid={plan}"))["Table4"].Count());
            Assert.Equal(remarks, (string)(await api.Get($"{Pp}getprouctionplanprintdata?coid=1&boid=1&planid={plan}"))["Table"][0]["remarks"]);
            // The lines for the same item are combined into one net-requirement row, 3 + 2 = 5.
            Assert.Equal(5m, (decimal)Assert.Single((await api.Get($"{Pp}getplanNetRequirement?coid=1&boid=1&fyid=1&planid={plan}"))["Table"])["netReqd"]);

            int line = (int)(await api.Get($"{Pp}getplandata?coid=1&boid=1&planid={plan}"))["Table1"][0]["id"];
            // A batch number is refused, with id 0, while the plan is still unconfirmed. Order
            // matters here: this call must come before confirmPlan.
            Assert.Equal(0, (int)(await api.Get($"{Pp}generateBatchno?coid=1&boid=1&fyid=1&supervisorid=1&userid=1&dtlid={line}"))[0]["id"]);
            // The first confirm returns the plan id. A repeat confirm returns 0, so a plan
            // confirms only once.
            Assert.Equal(plan, (int)(await api.Get($"{Pp}confirmPlan?coid=1&boid=1&planid={plan}&userid=1&statementtype=Confirm"))[0]["planid"]);
            Assert.Equal(0, (int)(await api.Get($"{Pp}confirmPlan?coid=1&boid=1&planid={plan}&userid=1&statementtype=Confirm"))[0]["planid"]);
            // Once the plan is confirmed, the batch number is issued and stored on the first plan
            // line.
            string batch = (string)(await api.Get($"{Pp}generateBatchno?coid=1&boid=1&fyid=1&supervisorid=1&userid=1&dtlid={line}"))[0]["batchno"];
            Assert.Equal(batch, (string)(await api.Get($"{Pp}getplandata?coid=1&boid=1&planid={plan}"))["Table1"][0]["batchno"]);
        }

        [Fact]
        public async Task PlanMakesAnIndentAWorkOrderAndAPoThatTheirModulesList()
        {
            string suplname = Api.Unique("Supl");
            var supplier = new Dictionary<string, string>
            {
                ["Entrytype"] = "Insert", ["UserId"] = "1", ["fyid"] = "1", ["ContactDataarray"] = "[]", ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]",
                ["CompanyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + suplname + "\"}]",
            };
            // Creates a supplier whose unique name later finds the purchase order.
            int supl = (int)(await api.Post("/api/Masters/SupplierMaster/SaveSupplier", supplier))[0]["id"];
            // The bought item lists this supplier at rate 5 with priority 1, so a purchase order
            // can be priced from it.
            int bought = await Item(Api.Unique("Bolt"), "[{\"suplid\":\"" + supl + "\",\"suplitemrate\":\"5\",\"priority\":\"1\"}]");
            // The made item has no supplier, so it is expected to go to a work order instead.
            int made = await Item(Api.Unique("Frame"));
            string remarks = Api.Unique("Plan");
            int plan = (int)(await SavePlan("[{\"itemid\":\"" + made + "\",\"qty\":\"2\"},{\"itemid\":\"" + bought + "\",\"qty\":\"40\"}]", remarks))["planid"];
            // Generating work and purchase orders before confirmation is refused with id 0.
            Assert.Equal(0, (int)(await api.Get($"{Pp}generateWOPO?coid=1&boid=1&planid={plan}&userid=1"))[0]["id"]);
            await api.Get($"{Pp}confirmPlan?coid=1&boid=1&planid={plan}&userid=1&statementtype=Confirm");

            // The indent array goes in the query string. The doubled braces in the interpolated
            // string produce literal JSON braces.
            var indent = await api.Get($"{Pp}generateindent?coid=1&boid=1&fyid=1&userid=1&planid={plan}&indentarray=[{{\"itemid\":\"{bought}\",\"quantity\":\"40\"}}]");
            int indentid = (int)indent[0]["id"];
            // The new indent must show up in the indent module's list filtered by type p.
            Assert.Contains((await api.Get("/api/MaterialManagement/Indents/getindentlist?coid=1&boid=1&userid=1&fyid=1&type=p"))["Table"], t => (int)t["indentid"] == indentid);

            // The first generation after confirmation returns a work order number. Calling again
            // returns 0, so the orders are made only once per plan.
            string wono = (string)(await api.Get($"{Pp}generateWOPO?coid=1&boid=1&planid={plan}&userid=1"))[0]["wono"];
            Assert.Equal(0, (int)(await api.Get($"{Pp}generateWOPO?coid=1&boid=1&planid={plan}&userid=1"))[0]["id"]);
            // Exactly one purchase order is expected for the unique supplier, priced at 40 × 5 =
            // 200.
            var po = Assert.Single((await api.Get("/api/MaterialManagement/Purchase/getpolist?coid=1&boid=1&fyid=1&PageNumber=1&PageSize=10&search=" + suplname))["Table"]);
            Assert.Equal(200m, (decimal)po["poamount"]);
            // The work order appears in the work-order module's list. With PageSize=0 the test
            // expects it to be in the unpaged list.
            Assert.Contains((await api.Get("/api/Production/WorkOrder/getwolist?coid=1&boid=1&PageSize=0"))["Table"], w => (string)w["wono"] == wono);
            // The made item's quantity on work order equals its plan quantity of 2.
            Assert.Equal(2m, (decimal)Assert.Single(await api.Get($"{Pp}getcustomerorderitems?coid=1&boid=1&itemid={made}"))["onwo"]);
        }

        [Fact]
        public async Task MachineLotIsSavedOnceAMachineAndListed()
        {
            string name = Api.Unique("Press");
            int item = await Item(name);
            // Builds a one-row lot definition with standard size 10 and maximum 20, varying only
            // the minimum.
            string Lot(string min) => "[{\"coid\":\"1\",\"boid\":\"1\",\"itemid\":\"" + item + "\",\"lotprefix\":\"PM\",\"stdlotsize\":\"10\",\"minlotsize\":\"" + min + "\",\"maxlotsize\":\"20\"}]";
            // Minimum 12 exceeds the standard size 10, so the lot is refused with 0.
            Assert.Equal(0, (int)(await api.Post(Pp + "InsertUpdatemachinelot", new() { ["entrytype"] = "Insert", ["userid"] = "1", ["machinelotarray"] = Lot("12") }))[0]["id"]);
            // Minimum 5 fits within 5 ≤ 10 ≤ 20 and is saved.
            int id = (int)(await api.Post(Pp + "InsertUpdatemachinelot", new() { ["entrytype"] = "Insert", ["userid"] = "1", ["machinelotarray"] = Lot("5") }))[0]["id"];
            // A second lot for the same item is refused even with valid sizes, so one lot is
            // allowed per machine item.
            Assert.Equal(0, (int)(await api.Post(Pp + "InsertUpdatemachinelot", new() { ["entrytype"] = "Insert", ["userid"] = "1", ["machinelotarray"] = Lot("5") }))[0]["id"]);
            Assert.Equal(id, (int)Assert.Single((await api.Get($"{Pp}getmachinelotlist?coid=1&boid=1&search={name}"))["Table"])["id"]);
            // The item also appears in the machine-model item list searched by its unique name.
            Assert.Equal(item, (int)Assert.Single((await api.Get($"{Pp}getitemlist_machinemodel?coid=1&boid=1&search={name}"))["Table"])["itemid"]);
        }

        [Fact]
        public async Task PcnIsSavedWithStagesAndItsShareMayNotPass100()
        {
            var (plan, pcn) = await NewPcn();
            // Contributions of 70 + 50 = 120 exceed 100, so the PCN is refused. A fresh plan is
            // still created and confirmed for that attempt.
            Assert.Equal(0, (await NewPcn("[{\"stageid\":\"1\",\"contribution\":\"70\"},{\"stageid\":\"2\",\"contribution\":\"50\"}]")).pcn);
            Assert.Equal(plan, (int)Assert.Single((await api.Get($"{Pp}getpcnlist?coid=1&boid=1&id={pcn}"))["Table"])["planid"]);
            var data = await api.Get($"{Pp}getpcndata?coid=1&boid=1&fyid=1&id={pcn}");
            // The stages come back in order 1 then 2 and carry the names the test expects for
            // those stage ids.
            Assert.Equal(new[] { "Cutting", "Welding" }, data["Table1"].Select(s => (string)s["stage"]));
            // The confirmed plan is listed by the common PCN endpoint.
            Assert.Contains((await api.Get($"{Pp}getcommonapiprodpcn?coid=1&boid=1&fyid=1"))["Table"], p => (int)p["planid"] == plan);
        }

        [Fact]
        public async Task TeamProgressIsOneADayAndFeedsThePcnAndMonthlyReports()
        {
            var (plan, pcn) = await NewPcn();
            string day = Day();
            // Header for team 1 on the random day, with 8 hours worked. Only the detail varies
            // between calls.
            Dictionary<string, string> Progress(string detail) => new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["detailarray"] = detail,
                ["headerarray"] = "[{\"teamid\":\"1\",\"workingdate\":\"" + day + "\",\"workinghr\":\"8\",\"workingmint\":\"0\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
            };
            // Team 1 is preferred only on stage 1 of this PCN, so one stage row is expected.
            Assert.Single((await api.Get($"{Pp}getpcnandstagesbyteamid?coid=1&boid=1&pcnid={pcn}&teamid=1&mode="))["Table1"]);
            // 6 hours 30 minutes on stage 1 is the 6.5 hours every report below expects.
            int id = (int)(await api.Post(Pp + "saveteam_progress", Progress("[{\"planid\":\"" + plan + "\",\"pcnid\":\"" + pcn + "\",\"stageid\":\"1\",\"todayworkinghr\":\"6\",\"todayworkingmint\":\"30\"}]")))[0]["id"];
            // A second entry for the same team and day is refused with 0, whatever its detail.
            Assert.Equal(0, (int)(await api.Post(Pp + "saveteam_progress", Progress("[]")))[0]["id"]);
            // With id=0 the check reports the id of the entry already saved for that team and day.
            Assert.Equal(id, (int)(await api.Get($"{Pp}checkteamworkingdate?coid=1&boid=1&teamid=1&workingdate={day}&id=0"))["Table"][0]["existingid"]);
            Assert.Equal(id, (int)Assert.Single((await api.Get($"{Pp}getteamprogresslist?coid=1&boid=1&fromdate={day}&todate={day}&teamid=1"))["Table"])["id"]);
            Assert.Equal(pcn, (int)Assert.Single((await api.Get($"{Pp}getteamprogressdata?coid=1&boid=1&fyid=1&id={id}"))["Table1"])["pcnid"]);

            Assert.Equal(6.5m, (decimal)(await api.Get($"{Pp}getplanwisesatgespcn?planid={plan}"))["Table"][0]["workedhrs"]);
            // The report is keyed by the PCN number, so the number is read from the PCN list
            // first.
            Assert.Equal(6.5m, (decimal)Assert.Single((await api.Get($"{Pp}getpcnreport?coid=1&boid=1&fyid=1&teamid=1&pcnno={(await api.Get($"{Pp}getpcnlist?coid=1&boid=1&id={pcn}"))["Table"][0]["pcno"]}"))["Table"])["workedhrs"]);
            Assert.Single((await api.Get($"{Pp}getpcncommonreportdata?coid=1&boid=1&fyid=1&userid=1&fromdate={day}&todate={day}&reportid=1&pcnid={pcn}"))["Table"]);
            // The monthly reports total the 6.5 hours by team, by workstation 1 (where stage 1
            // runs) and by PCN.
            Assert.Equal(6.5m, (decimal)Assert.Single((await api.Get($"{Pp}getmonthlyproductionreportdata?coid=1&boid=1&fromdate={day}&todate={day}&teamid=1"))["Table"])["pcnhrs"]);
            Assert.Equal(6.5m, (decimal)Assert.Single((await api.Get($"{Pp}getmonthlyproductionreportdatawstsnwise?coid=1&boid=1&wstsnid=1&fromdate={day}&todate={day}"))["Table"])["workedhrs"]);
            Assert.Equal(6.5m, (decimal)(await api.Get($"{Pp}getmonthlyproductionreportdatapcnwise?coid=1&boid=1&pcnid={pcn}"))["Table1"][0]["workedhrs"]);
        }

        [Fact]
        public async Task PcnTemplateNameIsTakenOnce()
        {
            string name = Api.Unique("Tpl");
            // Both saves use the same unique name. The detail lists stages 1 and 3 with serial
            // numbers 1 and 2, contributing 40 + 60 = 100.
            Dictionary<string, string> Template() => new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["hdrarray"] = "[{\"templatename\":\"" + name + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["dtlarray"] = "[{\"stageid\":\"1\",\"srno\":\"1\",\"contribution\":\"40\"},{\"stageid\":\"3\",\"srno\":\"2\",\"contribution\":\"60\"}]",
            };
            int id = (int)(await api.Post(Pp + "savepcntemplate", Template()))[0]["id"];
            // Reusing the template name is refused with 0.
            Assert.Equal(0, (int)(await api.Post(Pp + "savepcntemplate", Template()))[0]["id"]);
            Assert.Equal(id, (int)Assert.Single((await api.Get($"{Pp}getpcntemplatelist?PageNumber=1&PageSize=10&sort=&sortorder=&coid=1&boid=1&search={name}"))["Table"])["id"]);
            // The second detail row is stage 3, at serial 2, whose name the test expects to be
            // Assembly.
            Assert.Equal("Assembly", (string)(await api.Get($"{Pp}getpcntemplatedata?coid=1&boid=1&templateid={id}"))["Table1"][1]["stagename"]);
        }

        [Fact]
        public async Task DispatchBomIsSavedAsOneBomOfParts()
        {
            string part = Api.Unique("Guard");
            // The BOM for machine 1 has the unique part and a fixed Switch part. Only the first
            // part's quantity varies.
            Dictionary<string, string> Bom(string qty) => new()
            {
                ["Entrytype"] = "Insert", ["userid"] = "1",
                ["dispatchteam_bom_array"] = "[{\"machineid\":\"1\",\"partdescription\":\"" + part + "\",\"qty\":\"" + qty + "\",\"coid\":\"1\",\"boid\":\"1\"},{\"machineid\":\"1\",\"partdescription\":\"Switch\",\"qty\":\"1\",\"coid\":\"1\",\"boid\":\"1\"}]",
            };
            // A part quantity of 0 refuses the whole BOM.
            Assert.Equal(0, (int)(await api.Post(Pp + "savedispatchbom", Bom("0")))[0]["id"]);
            int id = (int)(await api.Post(Pp + "savedispatchbom", Bom("2")))[0]["id"];
            // Both parts are saved under one BOM, so its part count is 2.
            Assert.Equal(2, (int)Assert.Single((await api.Get($"{Pp}getdispatchbomdatalist?PageNumber=1&PageSize=10&sort=&sortorder=&coid=1&boid=1&search={part}"))["Table"])["noofparts"]);
            Assert.Equal(part, (string)(await api.Get($"{Pp}getdispatchbomdata?coid=1&boid=1&productionbomid={id}"))["Table"][0]["partdescription"]);
        }

        [Fact]
        public async Task NestingSheetGetsItsEfficiencyAndScrapMayNotPassWeight()
        {
            string lot = Api.Unique("L");
            // Detail weights are 200 total, with the scrap weight varying.
            Dictionary<string, string> Nesting(string scrap) => new()
            {
                ["Entrytype"] = "Insert", ["userid"] = "1", ["nestingheaderarray"] = "[{\"pcnno\":\"1\",\"lotno\":\"" + lot + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["nestingdetailarray"] = "[{\"totalwt\":\"200\",\"scrapwt\":\"" + scrap + "\"}]",
            };
            // Scrap 250 is more than the total weight of 200, so the sheet is refused.
            Assert.Equal(0, (int)(await api.Post(Pp + "savenesting", Nesting("250")))[0]["id"]);
            int id = (int)(await api.Post(Pp + "savenesting", Nesting("30")))[0]["id"];
            Assert.Equal(id, (int)Assert.Single((await api.Get($"{Pp}getnestinglist?PageNumber=1&PageSize=10&sort=&sortorder=&coid=1&boid=1&search={lot}"))["Table"])["nestingid"]);
            // Efficiency is expected to be the usable share of the weight: (200 − 30) / 200 × 100
            // = 85.
            Assert.Equal(85m, (decimal)(await api.Get($"{Pp}getnestingdata?coid=1&boid=1&fyid=1&nestingid={id}"))["Table1"][0]["efficiencey"]);
        }

        [Fact]
        public async Task JonDepartmentsJonAndJobOrderAreSavedAndRead()
        {
            var (_, pcn) = await NewPcn();
            // Marks department 2 as checked for JON type M on the new PCN.
            await api.Post(Pp + "savejondept", new() { ["Entrytype"] = "Insert", ["userid"] = "1", ["pcnjondeptarray"] = "[{\"pcnid\":\"" + pcn + "\",\"jontype\":\"M\",\"deptid\":\"2\",\"ischecked\":\"true\"}]" });
            // The flag sent as the string true reads back as 1 for department 2.
            Assert.Equal(1, (int)(await api.Get($"{Pp}getjondeptdata?pcnid={pcn}&jontype=M"))["Table"].First(d => (int)d["deptid"] == 2)["ischecked"]);

            var jon = new Dictionary<string, string> { ["detailarray"] = "[{\"itemid\":\"1\",\"qty\":\"12\"}]",
                ["headerarray"] = "[{\"pcnid\":\"" + pcn + "\",\"fromdeptid\":\"1\",\"todeptid\":\"2\",\"coid\":\"1\",\"boid\":\"1\"}]" };
            // Entrytype and userid go in the query string for this endpoint, while the arrays go
            // in the body.
            int jonid = (int)(await api.Post(Pp + "savepcnjon?Entrytype=Insert&userid=1", jon))[0]["id"];
            // With jonid=0 every JON of the PCN is listed, and there is exactly one.
            Assert.Equal(jonid, (int)Assert.Single((await api.Get($"{Pp}getjondata?pcnid={pcn}&jonid=0"))["Table"])["jonid"]);

            string refno = Api.Unique("R");
            Dictionary<string, string> Order(string to) => new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["dtlarray"] = "[{\"itemid\":\"1\",\"qty\":\"4\"}]",
                ["hdrarray"] = "[{\"refid\":\"" + pcn + "\",\"refno\":\"" + refno + "\",\"fromdept\":\"1\",\"todept\":\"" + to + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
            };
            // An order whose to-department equals its from-department, 1 to 1, is refused.
            Assert.Equal(0, (int)(await api.Post(Pp + "savepcnjoborder", Order("1")))[0]["id"]);
            int order = (int)(await api.Post(Pp + "savepcnjoborder", Order("2")))[0]["id"];
            // The new order id is passed under the pcnid parameter to read back its single detail
            // line.
            Assert.Single((await api.Get($"{Pp}getprodjoborderdata?coid=1&boid=1&pcnid={order}"))["Table1"]);
            Assert.Equal(order, (int)Assert.Single((await api.Get($"{Pp}getjoborderlist?coid=1&boid=1&status=O&search={refno}"))["Table"])["id"]);
        }

        [Fact]
        public async Task WorkstationPriorityOrdersItsStagesAndAvailability()
        {
            // Each PCN has one stage, stage 3, on workstation 3, taking 100 percent and ending on
            // the given date.
            string On1(string end) => "[{\"stageid\":\"3\",\"workstationid\":\"3\",\"contribution\":\"100\",\"plandt\":\"" + end + "\"}]";
            var (_, first) = await NewPcn(On1("2099-01-10"));
            var (_, second) = await NewPcn(On1("2099-01-20"));
            // Gives the later-ending second PCN priority 1 and the first priority 2, expecting 2
            // back for the two entries.
            var saved = await api.Get($"{Pp}savewrkstnpriority?headerarray=[{{\"pcnid\":\"{second}\",\"stageid\":\"3\",\"workstationpriority\":\"1\"}},{{\"pcnid\":\"{first}\",\"stageid\":\"3\",\"workstationpriority\":\"2\"}}]");
            Assert.Equal(2, (int)saved[0]["id"]);
            // An entry with pcnid 0 and no priority is refused with 0.
            Assert.Equal(0, (int)(await api.Get($"{Pp}savewrkstnpriority?headerarray=[{{\"pcnid\":\"0\",\"stageid\":\"3\"}}]"))[0]["id"]);

            var list = (await api.Get($"{Pp}getworkstationprioritywise?coid=1&boid=1&workstationid=3"))["Table"].Where(s => (int)s["pcnid"] == first || (int)s["pcnid"] == second);
            // Rows come back in priority order, so second comes before first even though first
            // ends earlier.
            Assert.Equal(new[] { second, first }, list.Select(s => (int)s["pcnid"]));
            var rows = (await api.Get($"{Pp}getprioritywiseworkstationnextavailability?coid=1&boid=1&workstationid=3"))["Table"];
            // With first queued after second, which ends 2099-01-20, first is available no earlier
            // than 2099-01-21. The string comparison relies on the dates being year-first text.
            Assert.True(string.Compare((string)rows.First(r => (int)r["pcnid"] == first)["availablefrom"], "2099-01-21") >= 0);
            Assert.True(string.Compare((string)Assert.Single((await api.Get($"{Pp}getworkstationnextavailability?coid=1&boid=1&workstationid=3"))["Table"])["nextavailableon"], "2099-01-21") >= 0);
        }

        [Fact]
        public async Task WorkstationCalendarOverlapNeedsReschedule()
        {
            // A random year in 2200–2899, so calendars from other runs on workstation 2 are
            // unlikely to overlap.
            int year = 2200 + Random.Shared.Next(0, 700);
            Dictionary<string, string> Cal(string from, string re) => new()
            {
                ["UserId"] = "1", ["isreschedule"] = re, ["weekrestarray"] = "[]",
                ["hdrarray"] = "[{\"workstationid\":\"2\",\"calendarfromdate\":\"" + year + "-" + from + "\",\"calendartodate\":\"" + year + "-03-31\",\"shifthrs\":\"8\",\"coid\":\"1\",\"boid\":\"1\"}]",
            };
            // The first calendar runs from January 1 to March 31 and is saved.
            Assert.True((int)(await api.Post(Pp + "saveprodworkstationcalendar", Cal("01-01", "0")))[0]["id"] > 0);
            // A calendar from February 1 overlaps the first and is refused while isreschedule is
            // 0.
            Assert.Equal(0, (int)(await api.Post(Pp + "saveprodworkstationcalendar", Cal("02-01", "0")))[0]["id"]);
            // With isreschedule 1 the overlapping calendar is accepted.
            Assert.True((int)(await api.Post(Pp + "saveprodworkstationcalendar", Cal("02-01", "1")))[0]["id"] > 0);
            var rows = (await api.Get($"{Pp}getcommonapiworkstationcalendarprod?coid=1&boid=1&year={year}&workstnid=2"))["Table2"];
            // Only one calendar row remains for the year, the rescheduled one starting February 1,
            // so the earlier one is replaced.
            Assert.Equal($"{year}-02-01", (string)Assert.Single(rows)["calendarfromdate"]);
        }

        [Fact]
        public async Task PackingListSavesItsLinesForACustomersWorkOrder()
        {
            string name = Api.Unique("Cust");
            var customer = new Dictionary<string, string>
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["ContactDataarray"] = "[]", ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]",
                ["companyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + name + "\"}]",
            };
            // The customer's unique name is later the search term for the packing list.
            int cust = (int)(await api.Post("/api/Masters/customermaster/SaveCustomer", customer))[0]["id"];
            int item = await Item(Api.Unique("Frame"));
            // Tying the plan line to the customer is what lets a customer work order be found
            // after generation.
            int plan = (int)(await SavePlan("[{\"itemid\":\"" + item + "\",\"customerid\":\"" + cust + "\",\"qty\":\"2\"}]"))["planid"];
            await api.Get($"{Pp}confirmPlan?coid=1&boid=1&planid={plan}&userid=1&statementtype=Confirm");
            await api.Get($"{Pp}generateWOPO?coid=1&boid=1&planid={plan}&userid=1");
            // Confirming and generating must come first. The customer then has exactly one work
            // order.
            int wo = (int)Assert.Single((await api.Get($"{Pp}getcustwolist?coid=1&boid=1&fyid=1&customerid={cust}"))["Table"])["woid"];

            // Packs the work-order item into box BOX-1 with a varying quantity.
            Dictionary<string, string> Packing(string qty) => new()
            {
                ["Entrytype"] = "Insert", ["UserId"] = "1", ["dtlarray"] = "[{\"machineid\":\"" + item + "\",\"partdesc\":\"Frame\",\"qty\":\"" + qty + "\",\"packingno\":\"BOX-1\"}]",
                ["hdrarray"] = "[{\"woid\":\"" + wo + "\",\"customerid\":\"" + cust + "\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
            };
            // A packed quantity of 0 is refused.
            Assert.Equal(0, (int)(await api.Post(Pp + "savedispatchpackinglist", Packing("0")))[0]["id"]);
            int id = (int)(await api.Post(Pp + "savedispatchpackinglist", Packing("1")))[0]["id"];
            Assert.Equal(id, (int)Assert.Single((await api.Get($"{Pp}getdispatchpackinglist?PageNumber=1&PageSize=10&sort=&sortorder=&coid=1&boid=1&search={name}"))["Table"])["id"]);
            Assert.Equal("BOX-1", (string)Assert.Single((await api.Get($"{Pp}getdispatchpackinglistdata?coid=1&boid=1&id={id}"))["Table1"])["packingno"]);
            // The work order's item now shows 1 packed, matching the saved line.
            Assert.Equal(1m, (decimal)Assert.Single((await api.Get($"{Pp}getwoitemlist?coid=1&boid=1&woid={wo}"))["Table"])["packedqty"]);
        }
    }
}
