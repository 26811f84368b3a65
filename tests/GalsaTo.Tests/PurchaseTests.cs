/*
 * Exercises the purchase endpoints of the materials module through the shared Api fixture, and in
 * the last test the PODetails business class directly. Supplier and SavePo build the form fields
 * that the server reads as JSON arrays. Each test saves its own supplier under an Api.Unique name
 * and then finds its rows by searching for that name. The tests walk a purchase order through
 * save, passing, goods receipt, amendment, follow-up, print, knock-off and reports, and walk an
 * indent through vendor allocation into a generated PO. The only state the class keeps is the
 * cached item that every PO saved through SavePo orders.
 */
using GalsaTo.BusinessLayer.POData;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    /// <summary>
    /// xUnit gives every test of the class the same Api instance through IClassFixture, while it
    /// builds a new PurchaseTests for each test.
    /// </summary>
    public class PurchaseTests : IClassFixture<Api>
    {
        /// <summary>
        /// Route prefix of the purchase controller; each call built from P appends its action name
        /// to it.
        /// </summary>
        private const string P = "/api/MaterialManagement/Purchase";
        private readonly Api api;
        public PurchaseTests(Api api) => this.api = api;

        /// <summary>
        /// Saves a new supplier for company 1, branch 1 and answers the id from the first row of
        /// the save's reply.
        /// </summary>
        private async Task<int> Supplier(string name)
        {
            // The master save reads each section as a JSON array held in a form field; the
            // sections these tests don't fill are sent as empty arrays.
            var form = new Dictionary<string, string>
            {
                ["Entrytype"] = "Insert", ["UserId"] = "1", ["fyid"] = "1", ["ContactDataarray"] = "[]", ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]",
                ["CompanyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + name + "\",\"categoryid\":\"1\",\"gsTin\":\"27ABCDE1234F1Z5\"}]",
            };
            return (int)(await api.Post("/api/Masters/SupplierMaster/SaveSupplier", form))[0]["id"];
        }

        // the PO item is the class's own, so that no stock test running beside it meets its receipts
        private static int item;
        /// <summary>
        /// Answers the cached id once there is one; otherwise it saves the item and stores the id
        /// in the same expression. Because the field is static, it outlives the per-test class
        /// instances, so all tests of the class order the same item.
        /// </summary>
        private async Task<int> Item() => item > 0 ? item : item = (int)(await api.Post("/api/Masters/ItemMAster/Saveitemmaster", new()
        {
            ["Entrytype"] = "Insert", ["UserId"] = "1", ["supplieritemDataarray"] = "[]", ["itembrandDataArray"] = "[]", ["itemtypearray"] = "[]",
            ["itemdimenstionarray"] = "[]", ["itemDataarray"] = "[{\"itemname\":\"" + Api.Unique("Gasket") + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
        }))[0]["id"];

        /// <summary>
        /// Saves a direct PO (directpo Y) with one line of the shared item at rate 100 and answers
        /// the first reply row. That row's id is 0 when the server refuses the save. Insert passes
        /// orderid 0 and Update passes the saved id.
        /// </summary>
        private async Task<JToken> SavePo(string entrytype, int orderid, int suplid, string qty, string term = "")
        {
            // The item is resolved first so that the detail line and the delivery schedule carry
            // the same id.
            int itemid = await Item();
            // The header amount 1180 and the line's IGST 180 are fixed whatever qty is, so they
            // match 10 × 100 + 18% only when qty is 10.
            var form = new Dictionary<string, string>
            {
                ["entrytype"] = entrytype, ["userid"] = "1", ["fyid"] = "1", ["directpo"] = "Y",
                ["poheaderarray"] = $"[{{\"orderid\":\"{orderid}\",\"orderdate\":\"{DateTime.Today:yyyy-MM-dd}\",\"suplid\":\"{suplid}\",\"coid\":\"1\",\"boid\":\"1\",\"poamount\":\"1180\"}}]",
                ["podetailarray"] = $"[{{\"itemid\":\"{itemid}\",\"itemname\":\"Gasket\",\"orderedquantity\":\"{qty}\",\"itemrate\":\"100\",\"igstamount\":\"180\"}}]",
                ["paymenttermarray"] = $"[{{\"paymenttermid\":\"1\",\"paymentterm\":\"{term}\"}}]", ["termsandconditionarray"] = "[]",
                ["deliveryschedulearray"] = $"[{{\"itemid\":\"{itemid}\",\"deliverydate\":\"20/12/2026\",\"requiredqty\":\"10\"}}]",
                ["pofollowuparray"] = "[]", ["poleviesarray"] = "[]", ["indentdetailarray"] = "[]",
            };
            return (await api.Post($"{P}/savepurchaseorder", form))[0];
        }

        [Fact]
        public async Task PoLookupsShowTheSuppliersTermsAndNextNumber()
        {
            string name = Api.Unique("PoSupl");
            int suplid = await Supplier(name);
            // The next PO number for company 1, branch 1, year 1 is read before the insert. The
            // insert's number is only asserted to be at least this value, which still holds if
            // other saves take numbers in between.
            int next = (int)(await api.Get($"{P}/getlastpono?coid=1&boid=1&fyid=1"))[0]["newpono"];
            string term = Api.Unique("Term");
            Assert.True((int)(await SavePo("Insert", 0, suplid, "10", term))["ordernumber"] >= next);
            // fyid 9 is a year in which these tests save no PO, and its next number is expected to
            // start at 1.
            Assert.Equal(1, (int)(await api.Get($"{P}/getlastpono?coid=1&boid=1&fyid=9"))[0]["newpono"]);

            // The payment term text sent with the PO becomes the supplier's only payment term row,
            // so the unique term comes back alone.
            Assert.Equal(term, (string)Assert.Single((await api.Get($"{P}/getpaymentterms?coid=1&boid=1&suplid={suplid}"))["Table"])["paymentterm"]);
            // The PO screen's look-ups must now include the new supplier, found once by name and
            // once by id.
            Assert.Contains((await api.Get($"{P}/commonapipurchaseorder?coid=1&boid=1&fyid=1"))["Table"], s => (string)s["suplname"] == name);
            Assert.Contains((await api.Get($"{P}/getpreaperbyandsupplier?coid=1&boid=1&fyid=1"))["Table"], s => (int)s["suplid"] == suplid);
            // Company 1's first branch is expected to be named Head Office.
            Assert.Equal("Head Office", (string)(await api.Get($"{P}/getcompanybranches?coid=1"))["Table"][0]["branchname"]);
        }

        [Fact]
        public async Task PoIsSavedAmendedListedFollowedUpAndPrinted()
        {
            string name = Api.Unique("PoSupl");
            int suplid = await Supplier(name);
            // A supplier id of 0 is refused, and the reply's id is 0.
            Assert.Equal(0, (int)(await SavePo("Insert", 0, 0, "10"))["id"]);
            int id = (int)(await SavePo("Insert", 0, suplid, "10"))["id"];
            // The PO is passed before any goods arrive; the GRN below then names it by poid and
            // orderid and receives 4 of the 10 ordered.
            await api.Post($"{P}/savepopassing?userid=1&coid=1&boid=1&orderid={id}");
            await api.Post("/api/MaterialManagement/grn/savegrn", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["grnleviesarray"] = "[]", ["blankCatgArray"] = "[]", ["grnbatchwisearray"] = "[]",
                ["grnheaderarray"] = $"[{{\"grndate\":\"{DateTime.Today:yyyy-MM-dd}\",\"storeid\":\"1\",\"suplid\":\"{suplid}\",\"poid\":\"{id}\",\"billno\":\"{name}\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}}]",
                ["grndetailarray"] = $"[{{\"itemid\":\"{await Item()}\",\"quantityreceived\":\"4\",\"itemrate\":\"100\",\"orderid\":\"{id}\"}}]",
            });
            // Updating the PO to 12 after the receipt keeps its id. The GRN's line for the PO then
            // shows 12 ordered, 4 received and 12 − 4 = 8 pending.
            Assert.Equal(id, (int)(await SavePo("Update", id, suplid, "12"))["id"]);
            var line = Assert.Single((await api.Get($"/api/MaterialManagement/grn/getsupplierpoitems?coid=1&boid=1&poid={id}"))["Table"]);
            Assert.Equal((12m, 4m, 8m), ((decimal)line["orderedquantity"], (decimal)line["receivedquantity"], (decimal)line["pendingquantity"]));

            var po = await api.Get($"{P}/getpodata?coid=1&boid=1&orderid={id}");
            // One update makes amendment 1, while revision 0 keeps the line as it was first saved,
            // with 10.
            Assert.Equal(1, (int)po["Table"][0]["amendmentnumber"]);
            Assert.Equal(12m, (decimal)Assert.Single(po["Table1"])["orderedquantity"]);
            var old = await api.Get($"{P}/getporeviseddata?coid=1&boid=1&orderid={id}&revisedno=0");
            Assert.Equal(10m, (decimal)Assert.Single(old["Table1"])["orderedquantity"]);
            // Searching by the unique supplier name narrows the list to this one PO.
            var list = await api.Get($"{P}/getpolist?coid=1&boid=1&fyid=1&PageNumber=1&PageSize=10&search={name}");
            Assert.Equal(id, (int)Assert.Single(list["Table"])["orderid"]);

            // A follow-up row with id 0 is sent with entrytype Update for the PO. The reply
            // answers the PO's id, and the row then appears in Table5 of the PO's data.
            string follow = "[{\"id\":0,\"orderid\":" + id + ",\"date\":\"2026-12-15\",\"contactperson\":\"R. Mehta\",\"remarks\":\"next week\",\"settled\":\"N\"}]";
            Assert.Equal(id, (int)(await api.Post($"{P}/updatepurchasefollowup?entrytype=Update&orderid={id}", new() { ["pofollowuparray"] = follow }))[0]["id"]);
            Assert.Equal("R. Mehta", (string)Assert.Single((await api.Get($"{P}/getpodata?coid=1&boid=1&orderid={id}"))["Table5"])["contactperson"]);
            // The print of amendment 1 values the line at 12 × 100 = 1200, taken from quantity and
            // rate rather than the fixed header amount that was sent.
            var print = await api.Get($"{P}/poprint?coid=1&boid=1&orderid={id}&amendmentno=1");
            Assert.Equal(1200m, (decimal)Assert.Single(print["Table1"])["amount"]);
        }

        [Fact]
        public async Task PassedPoLeavesThePassingListAndKnockedOffPoIsClosed()
        {
            string name = Api.Unique("PoSupl");
            // A PO of 5 under its own supplier; query filters both the passing and knock-off lists
            // to that supplier's name.
            int id = (int)(await SavePo("Insert", 0, await Supplier(name), "5"))["id"];
            string query = $"PageNumber=1&PageSize=10&sort=&sortorder=&coid=1&boid=1&search={name}";
            // A saved PO waits in the passing list until it is passed.
            Assert.Single((await api.Get($"{P}/getpolistforpassing?{query}"))["Table"]);
            Assert.Equal(id, (int)(await api.Post($"{P}/savepopassing?userid=1&coid=1&boid=1&orderid={id}"))[0]["id"]);
            // Passing the PO a second time is refused with id 0, and after passing the PO has left
            // the passing list.
            Assert.Equal(0, (int)(await api.Post($"{P}/savepopassing?userid=1&coid=1&boid=1&orderid={id}"))[0]["id"]);
            Assert.Empty((await api.Get($"{P}/getpolistforpassing?{query}"))["Table"]);

            // Nothing has been received, so the knock-off list shows all 5 pending. Knocking the
            // PO off removes it from that list and sets isclosed on the PO.
            Assert.Equal(5m, (decimal)Assert.Single((await api.Get($"{P}/getpolistforknockoff?{query}&searchtype="))["Table"])["pendingquantity"]);
            Assert.Equal(id, (int)(await api.Post($"{P}/savepoknockoff?userid=1&coid=1&boid=1&orderid={id}"))[0]["id"]);
            Assert.Empty((await api.Get($"{P}/getpolistforknockoff?{query}&searchtype="))["Table"]);
            Assert.True((bool)(await api.Get($"{P}/getpodata?coid=1&boid=1&orderid={id}"))["Table"][0]["isclosed"]);
        }

        [Fact]
        public async Task PassedIndentIsAllocatedApprovedAndTurnedIntoAPo()
        {
            // A random number from 100000 to 999998 serves as the indent's item id without being a
            // saved item; the look-ups filtered by itemid then find only this test's rows.
            int itemid = Random.Shared.Next(100000, 999999);
            string name = Api.Unique("ValSupl");
            int suplid = await Supplier(name);
            const string I = "/api/MaterialManagement/Indents";
            var indent = await api.Post($"{I}/saveindent", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["reqnid"] = "0",
                ["indentheaderarray"] = "[{\"indentdate\":\"" + DateTime.Today.ToString("yyyy-MM-dd") + "\",\"indentorid\":\"1\",\"departmentid\":\"1\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["indentdetailarray"] = "[{\"itemid\":\"" + itemid + "\",\"quantityrequired\":\"20\"}]",
            });
            int indentid = (int)indent[0]["id"];
            // The indent for 20 is submitted, then passed with 18 approved and 2 written off, so
            // the indent register shows 18 pending.
            await api.Post($"{I}/submitindent?indentid={indentid}");
            await api.Post($"{I}/saveindentpassing?userid=1&coid=1&boid=1", new() { ["indentdetail"] = $"[{{\"itemid\":\"{itemid}\",\"indentid\":\"{indentid}\",\"brandid\":\"0\",\"qtyapproved\":\"18\",\"woffqty\":\"2\"}}]" });
            var register = await api.Get($"/api/MaterialManagement/grn/printindentRegister?coid=1&boid=1&fyid=1&fromdate={DateTime.Today:yyyy-MM-dd}&todate={DateTime.Today:yyyy-MM-dd}");
            Assert.Equal(18m, (decimal)register["Table"].Single(r => (int)r["indentid"] == indentid)["pendingquantity"]);

            // Ranks the new supplier first for the item at rate 950; the indent items look-up then
            // offers the 18 approved with that one supplier.
            await api.Post($"{P}/savevendorpriority?userid=1&coid=1&boid=1", new() { ["dtlarray"] = $"[{{\"supplierid\":\"{suplid}\",\"itemid\":\"{itemid}\",\"priority\":\"1\",\"itemrate\":\"950\"}}]" });
            var items = await api.Get($"{P}/getindentitems?coid=1&boid=1&userid=1&fromdate=&todate=&itemid={itemid}");
            var item = Assert.Single(items["headers"]);
            Assert.Equal(18m, (decimal)item["quantityapproved"]);
            Assert.Equal(suplid, (int)Assert.Single(item["suppliers"])["supplierid"]);

            // Allocation detail for all 18 at 950. With suplid 0 the list is refused with id 0.
            string detail = $"[{{\"indentid\":{indentid},\"itemid\":{itemid},\"suplid\":0,\"itemquantity\":18,\"itemrate\":950}}]";
            var form = new Dictionary<string, string> { ["entrytype"] = "Insert", ["userid"] = "1", ["listdetail"] = detail,
                ["listheader"] = "[{\"listid\":0,\"listdate\":\"" + DateTime.Today.ToString("yyyy-MM-dd") + "\",\"remarks\":\"" + name + "\",\"coid\":1,\"boid\":1,\"isactive\":true}]" };
            Assert.Equal(0, (int)(await api.Post($"{P}/saveVendorAllocationList", form))[0]["id"]);
            // Replace works only because detail holds the exact text "suplid":0; the second save,
            // now naming the real supplier, creates the list.
            form["listdetail"] = detail.Replace("\"suplid\":0", $"\"suplid\":{suplid}");
            int listid = (int)(await api.Post($"{P}/saveVendorAllocationList", form))[0]["id"];
            // Once allocated, the indent item drops out of the look-up.
            Assert.Empty((await api.Get($"{P}/getindentitems?coid=1&boid=1&userid=1&fromdate=&todate=&itemid={itemid}"))["headers"]);

            // Before the list is confirmed no PO is generated, as the id 0 row shows. Confirming
            // answers the list id and puts the list on the approval list.
            Assert.Equal(0, (int)(await api.Get($"{P}/generatePOforVAL?coid=1&boid=1&fyid=1&userid=1&listid={listid}"))["Table"][0]["id"]);
            Assert.Equal(listid, (int)(await api.Get($"{P}/confirmVendorAllocationList?userid=1&listid={listid}"))[0]["id"]);
            Assert.Single((await api.Get($"{P}/getvendorallocationappvllist?coid=1&boid=1&search={name}"))["Table"]);
            // Level-1 approval takes 16 at 940 and rejects 2 of the 18, so the generated PO is
            // worth 16 × 940 = 15040.
            string approval = $"[{{\"id\":0,\"listid\":{listid},\"itemid\":{itemid},\"qtyapproved\":16,\"approvedrate\":940,\"qtyrejected\":2}}]";
            await api.Post($"{P}/savevendorAllocationApproval?coid=1&boid=1&userid=1&listid={listid}&level=1", new() { ["itemsarray"] = approval });
            var po = Assert.Single((await api.Get($"{P}/generatePOforVAL?coid=1&boid=1&fyid=1&userid=1&listid={listid}"))["Table"]);
            Assert.Equal(15040m, (decimal)po["poamount"]);
            int orderid = (int)po["orderid"];

            // The list's POs, its items and the PO list all point at the one generated order, and
            // the allocation list counts one PO against the list.
            Assert.Equal(orderid, (int)Assert.Single((await api.Get($"{P}/getvallistPOs?coid=1&boid=1&fyid=1&listid={listid}"))["Table"])["orderid"]);
            Assert.Equal(orderid, (int)Assert.Single((await api.Get($"{P}/getvalistitems?coid=1&boid=1&fyid=1&listid={listid}"))["Table1"])["poid"]);
            Assert.Equal(listid, (int)Assert.Single((await api.Get($"{P}/getpolist?coid=1&boid=1&fyid=1&search={name}"))["Table"])["listid"]);
            Assert.Contains((await api.Get($"{P}/getvendorallocationlist?coid=1&boid=1&listtype=A&search={name}"))["Table"], l => (int)l["pos"] == 1);
            // The generated PO prints at amendment 0 with the approved 16, not the 18 allocated.
            Assert.Equal(16m, (decimal)(await api.Get($"{P}/poprint?coid=1&boid=1&orderid={orderid}&amendmentno=0"))["Table1"][0]["orderedquantity"]);
        }

        [Fact]
        public async Task ReportsShowTheDaysActivityAndThePurchaseRegister()
        {
            string name = Api.Unique("RepSupl");
            // A PO of 3 under a new supplier, which is then passed.
            int id = (int)(await SavePo("Insert", 0, await Supplier(name), "3"))["id"];
            await api.Post($"{P}/savepopassing?userid=1&coid=1&boid=1&orderid={id}");
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            // The day's activity register holds two rows for this PO and supplier, matching the
            // save and the passing.
            var day = await api.Get($"{P}/getdaywiseactivityregister?coid=1&boid=1&fyid=1&userid=1&fromdate={today}&todate={today}");
            Assert.Equal(2, day["Table"].Count(a => (int)a["refid"] == id && (string)a["party"] == name));
            // The purchase register values the PO at 3 × 100 = 300.
            var register = await api.Get("/api/MaterialManagement/Purchasereports/purchaseregister?coid=1&boid=1&fyid=1");
            Assert.Equal(300m, (decimal)Assert.Single(register["Table"], r => (int)r["orderid"] == id)["amount"]);
        }

        [Fact]
        public async Task PoPlanKeepsNotesAndFiltersByState()
        {
            string name = Api.Unique("PlanSupl");
            int id = (int)(await SavePo("Insert", 0, await Supplier(name), "4"))["id"];
            // These checks call the PODetails business class in process instead of going through
            // the HTTP API.
            var plan = new PODetails();
            // A plan entry with an empty status is refused with id 0; with status Pending it is
            // saved with a positive id.
            Assert.Equal(0, Convert.ToInt32(plan.InsertUpdateSavePODetails("1", "1", "1", id.ToString(), "", "no status", "").Rows[0]["id"]));
            Assert.True(Convert.ToInt32(plan.InsertUpdateSavePODetails("1", "1", "1", id.ToString(), "Pending", "asked for dispatch date", "").Rows[0]["id"]) > 0);

            Assert.Contains(plan.getPoStatusList().Tables[0].Rows.Cast<System.Data.DataRow>(), r => (string)r["status"] == "Pending");
            // Filtering the plan by the supplier name and status Pending finds the saved note; the
            // same search with Passed finds nothing.
            var list = plan.getPOPlanDetails(1, 10, "", "", 1, 1, name, "Pending", 1).Tables[0];
            Assert.Equal("asked for dispatch date", (string)list.Rows[0]["description"]);
            Assert.Empty(plan.getPOPlanDetails(1, 10, "", "", 1, 1, name, "Passed", 0).Tables[0].Rows.Cast<object>());
            // Nothing has been received against the PO of 4, so its items show 4 pending and its
            // gross requirement shows 4 ordered.
            var items = plan.getPoItemsDetail(id, 0);
            Assert.Equal(4m, (decimal)items.Tables[0].Rows[0]["pendingquantity"]);
            Assert.Single(items.Tables[1].Rows.Cast<object>());
            Assert.Equal(4m, (decimal)plan.getPOGrossRequirement(1, 1, 1, id, 1).Tables[0].Rows[0]["orderedquantity"]);
            Assert.NotEmpty(plan.getPOPreparedByUsersList().Tables[0].Rows.Cast<object>());
            Assert.NotEmpty(plan.getComapnyBranches("1").Tables[0].Rows.Cast<object>());
        }
    }
}
