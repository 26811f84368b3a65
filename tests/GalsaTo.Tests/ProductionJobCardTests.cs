/*
 * Integration tests drive the production module end to end through the shared Api fixture's Post
 * and Get, which answer parsed JSON tokens. Form fields carry JSON arrays as strings, and a save
 * answers a row whose id is positive when it is stored; these tests read an id of 0 as a refused
 * save (duplicate key, empty key, zero or excess quantity). The helpers build the masters each
 * test needs: an item, a machine, a customer order, a work order with a batch, and a two-level
 * BOM. The tests then check the list, data and net-requirement reads against numbers traced from
 * the quantities posted. Names come from Api.Unique so that searches find only the rows made by
 * the test.
 */
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Xunit;

namespace GalsaTo.Tests
{
    /// <summary>
    /// IClassFixture makes xUnit share one Api instance across every test of the class, so rows
    /// saved by one test stay visible to the others; this is why each test searches by a unique
    /// name.
    /// </summary>
    public class ProductionJobCardTests : IClassFixture<Api>
    {
        /// <summary>
        /// Route prefix of the production controllers, joined to each endpoint below.
        /// </summary>
        private const string P = "/api/Production/";
        private readonly Api api;
        public ProductionJobCardTests(Api api) => this.api = api;

        /// <summary>
        /// Inserts an item of type 3, which reads back as "Finished Good", with the given opening
        /// stock, and answers the id of the first returned row. The name is spliced unescaped into
        /// the JSON string, so it must hold no double quote or backslash.
        /// </summary>
        private async Task<int> Item(string name, string stock = "0") => (int)(await api.Post("/api/Masters/ItemMAster/Saveitemmaster", new()
        {
            ["Entrytype"] = "Insert", ["UserId"] = "1",
            ["itemDataarray"] = "[{\"itemname\":\"" + name + "\",\"issuingunitid\":\"1\",\"openingstock\":\"" + stock + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
            ["supplieritemDataarray"] = "[]", ["itembrandDataArray"] = "[]", ["itemtypearray"] = "[{\"typeid\":\"3\"}]", ["itemdimenstionarray"] = "[]",
        }))[0]["id"];

        /// <summary>
        /// Inserts a machine with an empty fixed-asset array and answers its id, in the same way as
        /// Item.
        /// </summary>
        private async Task<int> Machine(string name) => (int)(await api.Post("/api/Masters/MachineMaster/SaveMachinemaster", new()
        {
            ["Entrytype"] = "Insert", ["UserId"] = "1", ["fixedassetarray"] = "[]",
            ["machinemasterarray"] = "[{\"MachineName\":\"" + name + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
        }))[0]["id"];

        /// <summary>
        /// Saves a one-line work order and answers the whole first row rather than only its id, so
        /// callers can check for an id of 0. An oaid of 0 leaves the line without a customer order,
        /// and the quantity is sent as a string.
        /// </summary>
        private async Task<JToken> SaveWo(int itemid, string qty, int oaid = 0) => (await api.Post(P + "WorkOrder/savewo", new()
        {
            ["entrytype"] = "Insert", ["userid"] = "1",
            ["woheaderarray"] = "[{\"wodate\":\"2026-12-10\",\"wocategoryid\":1,\"coid\":1,\"boid\":1,\"fyid\":1}]",
            ["wodetailarray"] = "[{\"itemid\":" + itemid + ",\"oaid\":" + oaid + ",\"quantity\":\"" + qty + "\",\"deliverypromised\":\"31/12/2026\",\"itemtypeid\":3}]",
        }))[0];

        // a new customer's order of 150 of the item (ordertype 1 domestic, 2 export); answers the save's row (id, oano)
        private async Task<JToken> Order(int item, string type)
        {
            // The customer carries only a company row with a unique name; the other arrays are
            // sent empty.
            var form = new Dictionary<string, string> { ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["ContactDataarray"] = "[]",
                ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]", ["CompanyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + Api.Unique("Cust") + "\"}]" };
            int cust = (int)(await api.Post("/api/Masters/customermaster/SaveCustomer", form))[0]["id"];
            // The form variable is reused for the sale order. The doubled braces in the
            // interpolated strings emit literal JSON braces.
            form = new() { ["entrytype"] = "Insert", ["userid"] = "1", ["sopdetailarray"] = $"[{{\"itemid\":\"{item}\",\"orderedquantity\":\"150\",\"rate\":\"10\"}}]",
                ["SOPheaderArray"] = $"[{{\"oadate\":\"2026-12-01\",\"customerid\":\"{cust}\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\",\"ordertype\":\"{type}\"}}]" };
            // Every remaining sale-order array is sent as an empty JSON array.
            foreach (var a in new[] { "soppaymenttermarray", "soptermsandconditionarray", "sopdeliveryschedulearray", "SOPdocumentsrequiredarray",
                                      "SOPaccessoriesarray", "SOPpackinginstructions", "SOPinstallationinfo", "SopDiscSummary", "leviesarray" }) form[a] = "[]";
            return (await api.Post("/api/SOP/saveSaleOrder", form))[0];
        }

        // a work order of 100 of a new item with a batch of 60; answers the item, its name and the batch
        private async Task<(int item, string name, int wo, int batch)> Batch()
        {
            string name = Api.Unique("Shaft");
            int item = await Item(name);
            int wo = (int)(await SaveWo(item, "100"))["id"];
            // Table1 of the work-order data holds the detail lines; the batch is allocated against
            // the id of the single line.
            int dtl = (int)(await api.Get($"{P}WorkOrder/getwodata?coid=1&boid=1&woid={wo}"))["Table1"][0]["id"];
            // batchid=0 asks for a new batch, here of 60 of the line's 100, and the first row's id
            // is the new batch.
            int batch = (int)(await api.Get($"{P}WorkOrder/allocatebatch?userid=1&wodtlid={dtl}&supervisorid=0&batchid=0&qty=60"))[0]["id"];
            return (item, name, wo, batch);
        }

        // BOMs of two levels: the product takes a hub and 0.5 of bar, a hub 3 of bar (in stock: 10 hubs, no bar); answers (hub, bar)
        private async Task<(int hub, int bar)> TwoLevelBom(int product)
        {
            // The hub has an opening stock of 10 and the bar has none; the net-requirement checks
            // subtract these stocks.
            int hub = await Item(Api.Unique("Hub"), "10"), bar = await Item(Api.Unique("Bar"));
            // Saves a BOM of type S for product p and asserts that the save answered a positive
            // id.
            async Task Bom(int p, string lines) => Assert.True((int)(await api.Post("/api/MaterialManagement/bom/savebom", new() { ["entrytype"] = "Insert",
                ["userid"] = "1", ["type"] = "S", ["bomheaderarray"] = "[{\"productid\":\"" + p + "\",\"coid\":\"1\",\"boid\":\"1\"}]", ["bomdetailarray"] = lines }))[0]["id"] > 0);
            // Each hub takes 3 of bar, which yields the level-2 bar rows.
            await Bom(hub, "[{\"cid\":\"" + bar + "\",\"quantity\":\"3\"}]");
            // Each product takes 1 hub directly and 0.5 of bar directly.
            await Bom(product, "[{\"cid\":\"" + hub + "\",\"quantity\":\"1\"},{\"cid\":\"" + bar + "\",\"quantity\":\"0.5\"}]");
            return (hub, bar);
        }

        [Fact]
        public async Task WorkOrderLineGetsABatchAndMachinesGetTheirStages()
        {
            var (item, _, wo, batch) = await Batch();
            // A work order with quantity "0" is expected to be refused with id 0.
            Assert.Equal(0, (int)(await SaveWo(item, "0"))["id"]);
            var data = await api.Get($"{P}WorkOrder/getwodata?coid=1&boid=1&woid={wo}");
            var line = data["Table1"][0];
            Assert.Equal(batch, (int)line["batchid"]);
            // The line reports the batch's 60, not the work order's 100.
            Assert.Equal(60m, (decimal)line["quantity"]);
            Assert.Equal("Finished Good", (string)line["itemtype"][0]["typename"]);
            // Asking for a batch of 101 on a line of 100 is expected to be refused with id 0.
            Assert.Equal(0, (int)(await api.Get($"{P}WorkOrder/allocatebatch?userid=1&wodtlid={line["id"]}&supervisorid=0&batchid=0&qty=101"))[0]["id"]);
            // The work-order number from Table is used as the search text, and the list must
            // contain this work order.
            Assert.Contains((await api.Get($"{P}WorkOrder/getwolist?coid=1&boid=1&search={data["Table"][0]["wono"]}"))["Table"], w => (int)w["woid"] == wo);
            var (hub, bar) = await TwoLevelBom(item);
            // Reads the batch-wise BOM rows as (itemid, level, quantity), with extra query text q
            // appended to the URL.
            async Task<IEnumerable<(int, int, decimal)>> Bom(string q) => (await api.Get($"{P}WorkOrder/getbatchwiseBOM?coid=1&boid=1&fyid=1&woid={wo}{q}"))["Table"]
                .Select(r => ((int)r["itemid"], (int)r["level"], (decimal)r["quantity"]));
            // With no batch or level given, the work order's 100 yields only level 1: hub 100 × 1
            // = 100 and bar 100 × 0.5 = 50. Hub stock is not subtracted here.
            Assert.Equal(new[] { (hub, 1, 100m), (bar, 1, 50m) }, await Bom(""));
            // For the batch of 60 down to level 2: hub 60, bar 60 × 0.5 = 30, and bar again at
            // level 2 as 60 hubs × 3 = 180.
            Assert.Equal(new[] { (hub, 1, 60m), (bar, 1, 30m), (bar, 2, 180m) }, await Bom($"&level=2&batchid={batch}"));
            // Work in progress for the item equals the batch's 60.
            Assert.Equal(60m, (decimal)(await api.Get($"{P}WorkOrder/getcustomerorderitems?coid=1&boid=1&itemid={item}"))["Table"][0]["wip"]);

            // from customer orders: an export order with a work order of 40 and an SWO of 5 with a formulation row, and a domestic one
            JToken export = await Order(item, "2"), home = await Order(item, "1");
            await SaveWo(item, "40", (int)export["id"]);
            // The sales work order of 5 carries one formulation row, feed type 2 at 40 percent.
            await api.Post("/api/SOP/savesalesworkorder", new() { ["entrytype"] = "Insert", ["userid"] = "1", ["coid"] = "1", ["boid"] = "1",
                ["headerarray"] = $"[{{\"oaid\":\"{export["id"]}\",\"itemid\":\"{item}\",\"fyid\":\"1\"}}]", ["detailarray"] = $"[{{\"itemid\":\"{item}\",\"qty\":\"5\"}}]",
                ["bsegarray"] = "[{\"feedtypeid\":\"2\",\"percentage\":\"40\"}]" });
            var items = await api.Get($"{P}WorkOrder/getcustomerorderitems?coid=1&boid=1&itemid={item}&oaid={export["id"]},{home["id"]}");
            // Columns are oaid, oano, domqty, expqty, pendingqty, onsalewo, pendingforwo and wip,
            // each formatted with no decimals. For the export order, pendingforwo is 150 − 40 (its
            // work order) = 110, and the SWO's 5 is not taken off. The domestic order, with no
            // work order, keeps 150. Both rows show the item's wip of 60.
            Assert.Equal(new[] { $"{export["id"]} {export["oano"]} 0 150 150 5 110 60", $"{home["id"]} {home["oano"]} 150 0 150 0 150 60" },
                items["Table"].Select(r => $"{r["oaid"]} {r["oano"]} {r["domqty"]:0} {r["expqty"]:0} {r["pendingqty"]:0} {r["onsalewo"]:0} {r["pendingforwo"]:0} {r["wip"]:0}"));
            // Table2 holds one row, for the item.
            Assert.Equal(item, (int)Assert.Single(items["Table2"])["itemid"]);
            // This endpoint answers an array of rows directly, not tables; the export order gives
            // one row.
            var plan = Assert.Single(await api.Get($"{P}ProductionPlan/getcustomerorderitems?coid=1&boid=1&oaid={export["id"]}"));
            // Values come back as strings with four decimals; the segment array carries the SWO's
            // 40 percent row.
            Assert.Equal(("110.0000", "40.0000"), ((string)plan["pendingforwo"], (string)Assert.Single(plan["segmentArray"])["percentage"]));

            int mc = await Machine(Api.Unique("Lathe"));
            // Two stages on the machine: stage id 2 at serial 1 and stage id 4 at serial 2.
            var stages = new Dictionary<string, string> { ["entrytype"] = "Insert", ["userid"] = "1",
                ["machineprdnstagesarray"] = $"[{{\"machineid\":{mc},\"srno\":\"1\",\"stageid\":\"2\"}},{{\"machineid\":{mc},\"srno\":\"2\",\"stageid\":\"4\"}}]" };
            // The save answers the machine id rather than a new row id.
            Assert.Equal(mc, (int)(await api.Post(P + "WorkOrder/savemachineprdnstages", stages))[0]["id"]);
            // Stage ids 2 and 4 read back by name, in serial order.
            Assert.Equal(new[] { "Machining", "Grinding" }, (await api.Get($"{P}WorkOrder/getmachineprdnstagesdata?id={mc}"))["Table1"].Select(s => (string)s["stage"]));
            Assert.Contains((await api.Get($"{P}WorkOrder/getmachineprdnstageslist?PageSize=0"))["Table"], m => (int)m["machineid"] == mc);
        }

        [Fact]
        public async Task ReleasedBatchBecomesAJobCardAndItsRequisitionReachesTheStores()
        {
            var (item, name, _, batch) = await Batch();
            // The batch list, searched by the unique item name, must contain the new batch.
            Assert.Contains((await api.Get($"{P}Batch/getbatchlist?coid=1&boid=1&fyid=1&userid=1&search={name}"))["Table"], b => (int)b["batchid"] == batch);
            var need = (await api.Get($"{P}Batch/getBatchNetRequirement?coid=1&boid=1&fyid=1&batchid={batch}"))["Table"][0];
            // With no BOM yet, the batch's net requirement is its own 60 of the item.
            Assert.Equal(60m, (decimal)need["netReqd"]);
            // The item array is JSON, so it is escaped with Uri.EscapeDataString before it goes
            // into the query string.
            string items = $"[{{\"itemid\":{item},\"itemtypeid\":3,\"netReqd\":60,\"quantity\":60,\"level\":1}}]";
            var reqn = await api.Get($"{P}Batch/generateRequisition?coid=1&boid=1&fyid=1&userid=1&calledfrom=batch&refid={batch}&itemarray={Uri.EscapeDataString(items)}");
            var stores = await api.Get($"/api/MaterialManagement/Requisition/getrequisitionlist?PageNumber=1&PageSize=10&coid=1&boid=1&fyid=1&search={name}");
            // The stores' requisition list, searched by item name, holds exactly the requisition
            // just generated from the batch.
            Assert.Equal((int)reqn[0]["id"], (int)Assert.Single(stores["Table"])["reqnid"]);

            // Builds the release array for this batch with the given quantity.
            string Release(string qty) => "[{\"batchid\":" + batch + ",\"qtytobereleased\":\"" + qty + "\",\"releasedate\":\"2026-12-10\"}]";
            var job = (await api.Post(P + "Batch/releaseBatch", new() { ["userid"] = "1", ["releasebatcharray"] = Release("25") }))[0];
            // After 25 of 60 have been released only 35 remain, so releasing 36 is expected to be
            // refused with id 0.
            Assert.Equal(0, (int)(await api.Post(P + "Batch/releaseBatch", new() { ["userid"] = "1", ["releasebatcharray"] = Release("36") }))[0]["id"]);
            Assert.Equal(35m, (decimal)(await api.Get($"{P}Batch/getbatchdata?userid=1&batchid={batch}"))["Table"][0]["pendingqty"]);
            // Releasing the batch made exactly one job card, found by item name, with the job
            // number the release answered.
            var card = Assert.Single((await api.Get($"{P}JobCard/getjobcardlist?coid=1&boid=1&search={name}"))["Table"]);
            Assert.Equal((string)job["jobno"], (string)card["jobno"]);
            Assert.Equal(25m, (decimal)(await api.Get($"{P}JobCard/getjobdata?userid=1&jobid={job["id"]}"))["Table"][0]["quantity"]);
            // Without a BOM, the job needs its own 25.
            Assert.Equal(25m, (decimal)(await api.Get($"{P}JobCard/getJobNetRequirement?coid=1&boid=1&fyid=1&jobid={job["id"]}"))["Table"][0]["netReqd"]);
            // with a BOM, the components for the 35 still to release (batch) or the job's 25, each against its stock
            var (hub, bar) = await TwoLevelBom(item);
            // Reads net-requirement rows as (itemid, quantity, stock, netReqd).
            async Task<IEnumerable<(int, decimal, decimal, decimal)>> Net(string url) => (await api.Get(P + url))["Table"]
                .Select(r => ((int)r["itemid"], (decimal)r["quantity"], (decimal)r["stock"], (decimal)r["netReqd"]));
            // For the batch's 35 still unreleased: hub 35 against stock 10 gives net 25; bar 35 ×
            // 0.5 = 17.5 against no stock gives 17.5. Level-2 bar is not listed.
            Assert.Equal(new[] { (hub, 35m, 10m, 25m), (bar, 17.5m, 0m, 17.5m) }, await Net($"Batch/getBatchNetRequirement?coid=1&boid=1&fyid=1&batchid={batch}"));
            // For the job's 25: hub 25 − 10 = 15, and bar 12.5 with nothing in stock.
            Assert.Equal(new[] { (hub, 25m, 10m, 15m), (bar, 12.5m, 0m, 12.5m) }, await Net($"JobCard/getJobNetRequirement?coid=1&boid=1&fyid=1&jobid={job["id"]}"));
        }

        [Fact]
        public async Task MovementCardMovesAJobAndAFurnaceLotPlansIt()
        {
            var (item, name, _, batch) = await Batch();
            // Releases 20 of the batch's 60 with no release date and keeps the new job card's id.
            int job = (int)(await api.Post(P + "Batch/releaseBatch", new() { ["userid"] = "1",
                ["releasebatcharray"] = "[{\"batchid\":" + batch + ",\"qtytobereleased\":\"20\"}]" }))[0]["id"];
            string tname = Api.Unique("Route");
            // Builds the same template each time, so the second save repeats the name and item.
            Dictionary<string, string> Template() => new() { ["entrytype"] = "Insert", ["userid"] = "1",
                ["templatearray"] = "[{\"Coid\":1,\"Boid\":1,\"Templatename\":\"" + tname + "\",\"Itemid\":" + item + ",\"Isactive\":true}]",
                ["itemsarray"] = "[{\"Itemid\":" + item + "}]", ["activityarray"] = "[{\"Activityid\":1,\"Activity\":\"Cutting\",\"Operationsequence\":1,\"Stdtimemins\":20}]",
                ["machinesarray"] = "[]" };
            int template = (int)(await api.Post(P + "JobCard/savemovementcardtemplate", Template()))[0]["id"];
            // A second template with the same name is expected to be refused with id 0.
            Assert.Equal(0, (int)(await api.Post(P + "JobCard/savemovementcardtemplate", Template()))[0]["id"]);
            Assert.Contains((await api.Get($"{P}JobCard/getmovementcardtemplates?coid=1&boid=1&search={tname}"))["Table"], t => (int)t["id"] == template);
            // Table2 of the template data holds the activities; Cutting carries its standard time
            // of 20 minutes.
            Assert.Equal(20, (int)(await api.Get($"{P}JobCard/getmovementcardtemplatedata?coid=1&boid=1&templateid={template}"))["Table2"][0]["stdtimemins"]);

            // Moves the whole job of 20 from stage 1 to stage 3, with 18 passed and 2 rejected,
            // and marks it as moved to the furnace.
            var saved = (await api.Post(P + "JobCard/savejobmovementcard", new() { ["entrytype"] = "Insert", ["userid"] = "1",
                ["headerarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"jcnid\":\"" + job + "\",\"templateid\":\"" + template + "\",\"fromstageid\":\"1\",\"tostageid\":\"3\",\"ismovedtofurnace\":\"1\"}]",
                ["itemsarray"] = "[{\"itemid\":\"" + item + "\",\"jobqty\":\"20\",\"okqty\":\"18\",\"rejqty\":\"2\"}]", ["machinearray"] = "[]" }))[0];
            Assert.Contains((await api.Get($"{P}JobCard/getjobmovementcardlist?coid=1&boid=1&search={name}"))["Table"], c => (int)c["id"] == (int)saved["id"]);
            Assert.Equal(18m, (decimal)(await api.Get($"{P}JobCard/getjobmovementcarddata?coid=1&boid=1&id={saved["id"]}"))["Table1"][0]["okqty"]);
            // At stage 1 the job still shows 2 pending, that is 20 − 18 passed.
            Assert.Equal(2m, (decimal)(await api.Get($"{P}JobCard/getjcnitemsdata?coid=1&boid=1&fyid=1&deptid=4&jcnid={job}&stageid=1"))["Table"][0]["pendingqty"]);

            // The furnace-moved job now appears among the jobs open for furnace planning.
            Assert.Contains((await api.Get($"{P}JobCard/get_commonapifurnanceplanning?coid=1&boid=1&fyid=1"))["Table"], j => (int)j["jcnid"] == job);
            string lot = Api.Unique("FL");
            Dictionary<string, string> Furnace(string lotno) => new() { ["entrytype"] = "Insert", ["userid"] = "1",
                ["headerarray"] = "[{\"lotno\":\"" + lotno + "\",\"coid\":\"1\",\"boid\":\"1\"}]", ["detailarray"] = "[{\"jcnid\":\"" + job + "\",\"isselected\":\"true\"}]" };
            // A furnace plan with an empty lot number is expected to be refused with id 0.
            Assert.Equal(0, (int)(await api.Post(P + "JobCard/savefurnanceplanning", Furnace("")))[0]["id"]);
            int plan = (int)(await api.Post(P + "JobCard/savefurnanceplanning", Furnace(lot)))[0]["id"];
            Assert.Equal(1, (int)Assert.Single((await api.Get($"{P}JobCard/get_furnanceplanninglist?coid=1&boid=1&search={lot}"))["Table"])["noofjobs"]);
            // Once planned, the job leaves the open pool, while Table2 of the plan's own data
            // still lists it.
            Assert.DoesNotContain((await api.Get($"{P}JobCard/get_commonapifurnanceplanning?coid=1&boid=1&fyid=1"))["Table"], j => (int)j["jcnid"] == job);
            Assert.Equal(job, (int)(await api.Get($"{P}JobCard/get_commonapifurnanceplanning?coid=1&boid=1&fyid=1&id={plan}"))["Table2"][0]["jcnid"]);
        }

        [Fact]
        public async Task CncProgramsDrawingsAndSamplesAreTakenOnce()
        {
            // Route prefix of the CNC program master controller.
            const string C = P + "CncProgramMaster/";
            string no = Api.Unique("P");
            Dictionary<string, string> Cnc() => new() { ["Entrytype"] = "Insert", ["UserId"] = "1",
                ["cncprogramarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"programno\":\"" + no + "\",\"drawingno\":\"D-1\",\"noofholes\":\"24\"}]" };
            int cnc = (int)(await api.Post(C + "saveCncProgramMaster", Cnc()))[0]["id"];
            // Saving the same program number again is expected to be refused with id 0.
            Assert.Equal(0, (int)(await api.Post(C + "saveCncProgramMaster", Cnc()))[0]["id"]);
            Assert.Equal(cnc, (int)Assert.Single((await api.Get($"{C}getcncprogramlist?coid=1&boid=1&fyid=1&userid=1&search={no}"))["Table"])["id"]);
            Assert.Equal(24, (int)(await api.Get($"{C}getcncprogramdata?coid=1&boid=1&fyid=1&id={cnc}"))["Table"][0]["noofholes"]);

            // The sample save sends no user id; the creator travels in the row as createdby 2 and
            // is checked on read.
            Dictionary<string, string> Sample(string s) => new() { ["Entrytype"] = "Insert",
                ["materialcompositionarray"] = "[{\"sampleno\":\"" + s + "\",\"carbon\":\"0.42\",\"coid\":\"1\",\"boid\":\"1\",\"createdby\":\"2\"}]" };
            // The unique program number doubles as the sample number; an empty sample number is
            // expected to be refused with id 0.
            int sample = (int)(await api.Post(C + "savematerialcomposition", Sample(no)))[0]["id"];
            Assert.Equal(0, (int)(await api.Post(C + "savematerialcomposition", Sample("")))[0]["id"]);
            Assert.Contains((await api.Get($"{C}getmaterialcompositionlist?coid=1&boid=1&id=0&PageSize=0"))["Table"], m => (int)m["id"] == sample);
            var composition = (await api.Get($"{C}getmaterialcompositiondata?coid=1&boid=1&id={sample}"))["Table"][0];
            Assert.Equal(0.42m, (decimal)composition["carbon"]);
            Assert.Equal(2, (int)composition["createdby"]);

            string name = Api.Unique("Plate");
            int item = await Item(name);
            // The drawing uses the program number as its drawing number, under the array key
            // machinemasterarray, and is tied to a new item.
            Dictionary<string, string> Drawing() => new() { ["Entrytype"] = "Insert", ["UserId"] = "1",
                ["machinemasterarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"drawingno\":\"" + no + "\",\"revno\":\"A\",\"deptid\":\"4\",\"itemid\":\"" + item + "\"}]" };
            int drawing = (int)(await api.Post(C + "saveDrawingMaster", Drawing()))[0]["id"];
            // The same drawing saved again is expected to be refused with id 0.
            Assert.Equal(0, (int)(await api.Post(C + "saveDrawingMaster", Drawing()))[0]["id"]);
            Assert.Equal(drawing, (int)Assert.Single((await api.Get($"{C}getdrawingmasterlist?coid=1&boid=1&fyid=1&userid=1&search={name}"))["Table"])["id"]);
            // The drawing id is passed in the parameter named batchid, and the data joins in the
            // item's name.
            Assert.Equal(name, (string)(await api.Get($"{C}getdrawingmasterdata?coid=1&boid=1&userid=1&batchid={drawing}"))["Table"][0]["itemname"]);
            // Filtering by the unique name and type 3 must leave exactly the new item.
            var items = await api.Get($"{C}Getitemlistcategorywise?PageNumber=1&PageSize=10&sort=itemname&sortorder=asc&coid=1&boid=1&fyid=1&userid=1&search={name}&typeids=3");
            Assert.Equal(item, (int)Assert.Single(items["Table"])["itemid"]);
        }

        [Fact]
        public async Task SupplierWisePendingOrdersListTheOpenPoLines()
        {
            string supplier = Api.Unique("Supl");
            int suplid = (int)(await api.Post("/api/Masters/SupplierMaster/SaveSupplier", new() { ["Entrytype"] = "Insert", ["UserId"] = "1", ["fyid"] = "1",
                ["ContactDataarray"] = "[]", ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]",
                ["CompanyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + supplier + "\",\"categoryid\":\"1\"}]" }))[0]["id"];
            int item = await Item(Api.Unique("Bar"));
            // A direct purchase order of 50 of the bar at a rate of 100, with all other arrays
            // empty.
            await api.Post("/api/MaterialManagement/Purchase/savepurchaseorder", new() { ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["directpo"] = "Y",
                ["poheaderarray"] = "[{\"orderid\":\"0\",\"orderdate\":\"2026-12-10\",\"suplid\":\"" + suplid + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["podetailarray"] = "[{\"itemid\":\"" + item + "\",\"orderedquantity\":\"50\",\"itemrate\":\"100\"}]", ["paymenttermarray"] = "[]",
                ["termsandconditionarray"] = "[]", ["deliveryschedulearray"] = "[]", ["pofollowuparray"] = "[]", ["poleviesarray"] = "[]", ["indentdetailarray"] = "[]" });
            var line = Assert.Single((await api.Get($"{P}purchasereports/supplierwisependingdorders?coid=1&boid=1&suplid={suplid}"))["Table"]);
            Assert.Equal(supplier, (string)line["suplname"]);
            // Nothing has been received, so the whole line is open: 50 × 100 = 5000.
            Assert.Equal(5000m, (decimal)line["pendingvalue"]);
        }

        [Fact]
        public async Task EnquiryExportWritesEveryEnquiryIntoTheWorkbook()
        {
            // three enquiries taken through the marketing enquiry save
            string who = Api.Unique("Cust");
            // The letters A, B and C give three customer names that share the unique prefix.
            foreach (var c in "ABC")
                Assert.True((int)(await api.Post("/api/Quote/Marketing/Saveenquiry", new() { ["entrytype"] = "Insert", ["bseg"] = "[]", ["enqdetail"] = "[]",
                    ["enqheader"] = $"[{{\"enqdate\":\"2026-12-10\",\"customername\":\"{who} {c}\",\"marketexecutive\":\"1\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}}]" }))[0]["id"] > 0);
            // The response is a workbook, not JSON, so it is read through a plain client instead
            // of api.Get.
            var response = await api.CreateClient().GetAsync($"{P}JobCard/getenquirylist?PageNumber=1&PageSize=10&coid=1&boid=1&sort=id&sortorder=asc&search={who}");
            using var book = new ExcelPackage(await response.Content.ReadAsStreamAsync());
            var sheet = book.Workbook.Worksheets["Sheet1"];
            // Rows 1 to 3 of column 3 must hold the names in the order they were saved, following
            // sort=id asc, so the data is expected to start in the first row.
            Assert.Equal(new[] { who + " A", who + " B", who + " C" }, Enumerable.Range(1, 3).Select(r => sheet.Cells[r, 3].Text));
        }
    }
}
