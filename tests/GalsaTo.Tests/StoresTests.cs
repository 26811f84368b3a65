/*
 * Drives the material-management API end to end through the shared Api fixture: each test makes a
 * fresh item with a known opening stock, posts forms whose array fields are JSON strings, and
 * reads the results back. The tests cover indents, requisitions with issue and return, transfers
 * between stores, and destruction. Stock is checked after each movement, and insert calls that
 * break a rule are expected to come back with id 0 or a message rather than a failed request.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    public class StoresTests : IClassFixture<Api>
    {
        /// <summary>
        /// Supplied by xUnit through IClassFixture, so every test in this class shares one fixture
        /// instance.
        /// </summary>
        private readonly Api api;
        public StoresTests(Api api) => this.api = api;
        private const string MM = "/api/MaterialManagement";

        // An item of the item master with its opening stock in store 1.
        private async Task<int> NewItem(int openingstock)
        {
            // The four extra arrays are sent empty, so the item has only its header row, and the
            // id is taken from the first row of the response.
            var item = await api.Post("/api/Masters/ItemMaster/Saveitemmaster", new()
            {
                ["Entrytype"] = "Insert", ["UserId"] = "1", ["supplieritemDataarray"] = "[]", ["itembrandDataArray"] = "[]", ["itemtypearray"] = "[]",
                ["itemdimenstionarray"] = "[]",
                ["itemDataarray"] = "[{\"itemname\":\"" + Api.Unique("Item") + "\",\"coid\":\"1\",\"boid\":\"1\",\"openingstock\":\"" + openingstock + "\"}]",
            });
            return (int)item[0]["id"];
        }

        /// <summary>
        /// Sums stock over every row for the given store, so several batches or rows add up, and a
        /// store with no rows gives 0.
        /// </summary>
        private async Task<decimal> Stock(int itemid, int storeid)
        {
            var stores = await api.Get($"/api/Masters/ItemMaster/GetitemStockStorewise?coid=1&boid=1&fyid=1&itemid={itemid}");
            // The JSONPath filter matches objects at any depth whose storeid equals the argument;
            // Sum of an empty selection is 0, not an error.
            return stores.SelectTokens("$..[?(@.storeid == " + storeid + ")].stock").Select(s => (decimal)s).Sum();
        }

        [Fact]
        public async Task IndentIsSavedSubmittedAndPassedWithTheApprovedQuantity()
        {
            int itemid = await NewItem(0);
            // Read before saving so the assigned number can be checked against it afterwards.
            int next = (int)(await api.Get($"{MM}/Indents/getmaxindentno?coid=1&boid=1&fyid=1"))[0]["indentnumber"];
            // The common lookup call must return at least one row in its Table before an indent is
            // built.
            Assert.NotEmpty((await api.Get($"{MM}/Indents/commonapiindent?coid=1&boid=1&fyid=1"))["Table"]);
            var form = new Dictionary<string, string>
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["reqnid"] = "",
                ["indentheaderarray"] = "[{\"indentdate\":\"10/12/2026\",\"indentorid\":\"1\",\"departmentid\":\"4\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["indentdetailarray"] = "[{\"itemid\":\"" + itemid + "\",\"quantityrequired\":\"0\"}]",
            };
            // An indent line with a required quantity of 0 is refused, and the response reports id
            // 0 instead of a new indent.
            Assert.Equal(0, (int)(await api.Post($"{MM}/Indents/saveindent", form))[0]["id"]);
            form["indentdetailarray"] = "[{\"itemid\":\"" + itemid + "\",\"quantityrequired\":\"40\"}]";
            var saved = await api.Post($"{MM}/Indents/saveindent", form);
            int id = (int)saved[0]["id"];
            int number = (int)saved[0]["indentnumber"];
            Assert.True(number >= next); // other tests' indents may come between
            var list = await api.Get($"{MM}/Indents/getindentlist?coid=1&boid=1&userid=1&fyid=1&type=p&search={number}");
            Assert.Contains(list["Table"], r => (int)r["indentid"] == id);

            await api.Post($"{MM}/Indents/submitindent?indentid={id}");
            var passing = await api.Get($"{MM}/Indents/getindentlistforpassing?coid=1&boid=1&fyid=1&itemid={itemid}");
            // Exactly one indent awaits passing for this item, which holds because the item was
            // created by this test.
            Assert.Equal(id, (int)Assert.Single(passing["Table"])["indentid"]);
            var passed = await api.Post($"{MM}/Indents/saveindentpassing", new()
            {
                ["userid"] = "1", ["coid"] = "1", ["boid"] = "1",
                ["indentdetail"] = "[{\"itemid\":\"" + itemid + "\",\"indentid\":\"" + id + "\",\"brandid\":\"2\",\"qtyapproved\":\"35\",\"woffqty\":\"5\"}]",
            });
            // The passing call answers with the bare JSON value true rather than a row set.
            Assert.Equal("true", (string)passed);
            // Once passed, the indent drops out of the passing list for the item.
            Assert.Empty((await api.Get($"{MM}/Indents/getindentlistforpassing?coid=1&boid=1&fyid=1&itemid={itemid}"))["Table"]);
            var data = await api.Get($"{MM}/Indents/getindentdata?coid=1&boid=1&indentid={id}");
            // The approved 35 is stored, not the 40 required; woffqty 5 is sent alongside it.
            Assert.Equal(35m, (decimal)data["Table1"][0]["quantityapproved"]);
            Assert.Equal(2, (int)data["Table1"][0]["brandid"]);
        }

        [Fact]
        public async Task RequisitionIsIssuedOutOfTheStoreAndReturnedIntoIt()
        {
            // Opening stock of 100 in store 1 is the base for the stock arithmetic below.
            int itemid = await NewItem(100);
            var reqn = await api.Post($"{MM}/Requisition/saverequisition", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["requisitionarwisearray"] = "[]",
                ["requisitionheaderarray"] = "[{\"deptid\":\"4\",\"storeid\":\"1\",\"reqndate\":\"2026-12-10\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["requisitiondetailarray"] = "[{\"itemid\":\"" + itemid + "\",\"requestedquantity\":\"30\"}]",
            });
            int reqnid = (int)reqn[0]["id"];
            var read = await api.Get($"{MM}/Requisition/getrequisitiondata?coid=1&boid=1&fyid=1&reqnid={reqnid}&forreqn=Y");
            // A new requisition is fully pending: all 30 requested.
            Assert.Equal(30m, (decimal)read["Table1"][0]["pendingquantity"]);

            // Local function that captures reqnid and itemid; each call inserts a separate
            // issuance against the same requisition.
            Task<JToken> Issue(int qty) => api.Post($"{MM}/issuance/saveissuance", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["issuancebatchwisearray"] = "[]",
                ["issuanceheaderarray"] = "[{\"reqnid\":\"" + reqnid + "\",\"deptid\":\"4\",\"storeid\":\"1\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["issuancedetailarray"] = "[{\"itemid\":\"" + itemid + "\",\"issuedquantity\":\"" + qty + "\"}]",
            });
            // 35 exceeds the 30 requested, so the save is refused with a message and nothing is
            // issued.
            Assert.Contains("more than the requisition", (string)(await Issue(35))[0]["message"]);
            int issuanceid = (int)(await Issue(20))[0]["id"];
            Assert.Equal(20m, (decimal)(await api.Get($"{MM}/issuance/getissuancedata?coid=1&boid=1&issuanceid={issuanceid}"))["Table1"][0]["issuedquantity"]);
            var pending = await api.Get($"{MM}/issuance/getpendingreqn?coid=1&boid=1");
            // 30 requested minus 20 issued leaves 10 pending for this requisition.
            Assert.Equal(10m, (decimal)pending["Table1"].Single(r => (int)r["reqnid"] == reqnid)["pendingquantity"]);
            // 100 opening minus 20 issued gives 80 in store 1.
            Assert.Equal(80m, await Stock(itemid, 1));

            var ret = await api.Post($"{MM}/issuereturn/saveissuereturn", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1",
                ["issuereturnheaderarray"] = "[{\"issuanceid\":\"" + issuanceid + "\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                ["issuereturndetailarray"] = "[{\"itemid\":\"" + itemid + "\",\"quantityreturned\":\"5\"}]",
            });
            var back = await api.Get($"{MM}/issuereturn/getissuereturndata?coid=1&boid=1&issuereturnid={(int)ret[0]["id"]}");
            // Returning 5 of the issued 20 raises store 1 from 80 to 85.
            Assert.Equal(85m, (decimal)back["Table1"][0]["stockinstore"]);

            // Cancelling is a GET; the list filtered by status C and searched by the number
            // returned on save must then hold the requisition.
            await api.Get($"{MM}/Requisition/cancelreqn?coid=1&boid=1&reqnid={reqnid}");
            var cancelled = await api.Get($"{MM}/Requisition/getrequisitionlist?PageNumber=1&PageSize=50&coid=1&boid=1&fyid=1&status=C&search={reqn[0]["reqnno"]}");
            Assert.Contains(cancelled["Table"], r => (int)r["reqnid"] == reqnid);
        }

        [Fact]
        public async Task StockTransferMovesStockBetweenStoresWhenConfirmed()
        {
            int itemid = await NewItem(100);
            // Local function that always transfers from store 1 to store 2 for this item; only the
            // quantity varies.
            Task<JToken> Transfer(int qty) => api.Post($"{MM}/stktransfer/savestktransfer", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["tfrtype"] = "T", ["irdid"] = "0", ["stkbatchwisearray"] = "[]",
                ["stktransferheaderarray"] = "[{\"issuingstoreid\":\"1\",\"receivingstoreid\":\"2\",\"departmentid\":\"4\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                ["stktransferdetailarray"] = "[{\"itemid\":\"" + itemid + "\",\"quantity\":\"" + qty + "\"}]",
            });
            // 101 exceeds the 100 opening stock, so the transfer is refused with id 0.
            Assert.Equal(0, (int)(await Transfer(101))[0]["id"]);
            int id = (int)(await Transfer(30))[0]["id"];
            // A saved transfer does not move stock yet; store 2 stays at 0 until the transfer is
            // confirmed.
            Assert.Equal(0m, await Stock(itemid, 2));
            var confirm = new Dictionary<string, string> { ["userid"] = "1", ["coid"] = "1", ["boid"] = "1", ["stktrnsfrid"] = id.ToString() };
            Assert.Equal(id, (int)(await api.Post($"{MM}/stktransfer/stockconfirm", confirm))[0]["id"]);
            // A second confirmation of the same transfer is refused with id 0, so stock is not
            // moved twice.
            Assert.Equal(0, (int)(await api.Post($"{MM}/stktransfer/stockconfirm", confirm))[0]["id"]);
            var data = await api.Get($"{MM}/stktransfer/getstktransferdata?coid=1&boid=1&stktransferid={id}");
            // Store 1 keeps 100 minus 30, which is 70, and store 2 receives the 30.
            Assert.Equal(70m, (decimal)data["Table1"][0]["issuingstorestock"]);
            Assert.Equal(30m, await Stock(itemid, 2));
        }

        [Fact]
        public async Task DestructionWritesTheStockOff()
        {
            int itemid = await NewItem(10);
            Task<JToken> Destroy(int qty) => api.Post($"{MM}/destruction/savedestruction", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1",
                ["destructionheaderarray"] = "[{\"olnrno\":\"OL\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                ["destructiondetailarray"] = "[{\"itemid\":\"" + itemid + "\",\"quantity\":\"" + qty + "\",\"itemrate\":\"12\"}]",
            });
            // 11 is more than the 10 in stock, so the destruction is refused with id 0.
            Assert.Equal(0, (int)(await Destroy(11))[0]["id"]);
            int id = (int)(await Destroy(4))[0]["id"];
            var data = await api.Get($"{MM}/destruction/getdestructiondata?coid=1&boid=1&destructionid={id}");
            // Amount is quantity times rate: 4 × 12 = 48.
            Assert.Equal(48m, (decimal)data["Table1"][0]["amount"]);
            // One row sorted by destructionno descending, which is expected to be the destruction
            // just saved.
            var list = await api.Get($"{MM}/destruction/getdestructionlist?PageNumber=1&PageSize=1&sort=destructionno&sortorder=desc&coid=1&boid=1");
            Assert.Equal(id, (int)list["Table"][0]["destructionid"]);
            // 10 opening minus 4 destroyed leaves 6 in store 1.
            Assert.Equal(6m, await Stock(itemid, 1));
        }
    }
}
