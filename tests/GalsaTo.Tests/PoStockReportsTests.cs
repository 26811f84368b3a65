/*
 * Integration tests check the purchase and stock report endpoints against data each test builds
 * for itself. Purchased runs a whole purchase chain through the master and material-management
 * endpoints and returns the ids that the reports are then filtered by. Every report query is
 * limited to today's date and to the test's own item, supplier, order or batch number, and the
 * expected figures follow from the quantities the chain posted. The stock test adds store
 * movements on top of that chain, and the export test checks the two workbook downloads.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    public class PoStockReportsTests : IClassFixture<Api>
    {
        /// <summary>
        /// Report routes; MM is the material-management base and Q the company, branch and year
        /// filter that every report query shares.
        /// </summary>
        private const string R = "/api/PO/POReports/";
        private const string MM = "/api/MaterialManagement/";
        private const string Q = "coid=1&boid=1&fyid=1";
        /// <summary>
        /// Formatted once as yyyy-MM-dd and used both as the documents' dates and as report ranges,
        /// so fromdate and todate equal to Today cover every record Purchased creates.
        /// </summary>
        private static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");
        private readonly Api api;
        public PoStockReportsTests(Api api) => this.api = api;

        /// <summary>
        /// Posts to a full route and casts the id of the first returned row.
        /// </summary>
        private async Task<int> Id(string url, Dictionary<string, string> form) => (int)(await api.Post(url, form))[0]["id"];

        // An item with 100 in store 1 and levels, bought through the other jobs: a supplier, an indent of 40 passed at 35, a passed PO of 30
        // from the indent, and a GRN of 20 on it (a batch of a blank category, 2 rejected at incoming QC).
        private async Task<(int item, int supl, int po, string ar)> Purchased()
        {
            // One suffix shared by the supplier, item, bill, reference and AR number names ties
            // them all to this run.
            string u = Api.Unique("R");
            int supl = await Id("/api/Masters/SupplierMaster/SaveSupplier", new()
            {
                ["Entrytype"] = "Insert", ["UserId"] = "1", ["fyid"] = "1", ["ContactDataarray"] = "[]", ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]",
                ["CompanyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"S" + u + "\",\"categoryid\":\"1\"}]",
            });
            // The item starts at 100 with levels min 50, max 200 and reorder 120; its supplier row
            // gives a lead time of 5, read later by the lead-time report.
            int item = await Id("/api/Masters/ItemMaster/Saveitemmaster", new()
            {
                ["Entrytype"] = "Insert", ["UserId"] = "1", ["itembrandDataArray"] = "[]", ["itemtypearray"] = "[]", ["itemdimenstionarray"] = "[]",
                ["supplieritemDataarray"] = "[{\"suplid\":\"" + supl + "\",\"leadtimesurface\":\"5\"}]",
                ["itemDataarray"] = "[{\"itemname\":\"I" + u + "\",\"coid\":\"1\",\"boid\":\"1\",\"openingstock\":\"100\",\"minlevel\":\"50\",\"maxlevel\":\"200\",\"rol\":\"120\"}]",
            });
            // Indent for 40 from indentor 1 in department 4.
            int indent = await Id(MM + "Indents/saveindent", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["reqnid"] = "",
                ["indentheaderarray"] = "[{\"indentdate\":\"" + Today + "\",\"indentorid\":\"1\",\"departmentid\":\"4\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["indentdetailarray"] = "[{\"itemid\":\"" + item + "\",\"quantityrequired\":\"40\"}]",
            });
            // The indent is submitted before it is passed.
            await api.Post($"{MM}Indents/submitindent?indentid={indent}");
            // Passing approves 35 of the 40 and writes off 5.
            await api.Post(MM + "Indents/saveindentpassing", new()
            {
                ["userid"] = "1", ["coid"] = "1", ["boid"] = "1",
                ["indentdetail"] = "[{\"itemid\":\"" + item + "\",\"indentid\":\"" + indent + "\",\"brandid\":\"0\",\"qtyapproved\":\"35\",\"woffqty\":\"5\"}]",
            });
            // An indent-based order for 30 at rate 100, linked back to the indent both in its
            // detail and in the indent detail array.
            int po = await Id(MM + "Purchase/savepurchaseorder", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["directpo"] = "N", ["paymenttermarray"] = "[]", ["termsandconditionarray"] = "[]",
                ["poheaderarray"] = "[{\"orderid\":\"0\",\"orderdate\":\"" + Today + "\",\"suplid\":\"" + supl + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["podetailarray"] = "[{\"itemid\":\"" + item + "\",\"orderedquantity\":\"30\",\"itemrate\":\"100\",\"indentid\":\"" + indent + "\"}]",
                ["deliveryschedulearray"] = "[]", ["pofollowuparray"] = "[]", ["poleviesarray"] = "[]",
                ["indentdetailarray"] = "[{\"indentid\":\"" + indent + "\",\"itemid\":\"" + item + "\"}]",
            });
            // The order is passed before the GRN is made against it.
            await api.Post($"{MM}Purchase/savepopassing?userid=1&coid=1&boid=1&orderid={po}");
            // Receives 20 at 100 into store 1 with a bill of 2000; the batch line carries the AR
            // number and blank category 1 that the blank reports key on.
            int grn = await Id(MM + "grn/savegrn", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["grnleviesarray"] = "[]", ["blankCatgArray"] = "[{\"id\":\"1\",\"refno\":\"REF" + u + "\"}]",
                ["grnheaderarray"] = "[{\"grndate\":\"" + Today + "\",\"storeid\":\"1\",\"suplid\":\"" + supl + "\",\"poid\":\"" + po + "\",\"billno\":\"B" + u + "\",\"billamount\":\"2000\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                ["grndetailarray"] = "[{\"itemid\":\"" + item + "\",\"quantityreceived\":\"20\",\"itemrate\":\"100\",\"orderid\":\"" + po + "\"}]",
                ["grnbatchwisearray"] = "[{\"itemid\":\"" + item + "\",\"quantity\":\"20\",\"arnumber\":\"AR" + u + "\",\"orderid\":\"" + po + "\",\"blankcatgid\":\"1\"}]",
            });
            // The batch row id, from Table2 of the GRN data, is what the incoming QC save
            // addresses.
            var batch = (await api.Get($"{MM}grn/getgrndata?coid=1&boid=1&grnid={grn}"))["Table2"][0];
            // Incoming QC rejects 2 of the 20 in the batch.
            await api.Post(MM + "grn/savegrniqc", new()
            {
                ["userid"] = "1", ["coid"] = "1", ["boid"] = "1", ["grnid"] = grn.ToString(),
                ["grnbatchwisearray"] = "[{\"id\":\"" + batch["id"] + "\",\"quantityrejected\":\"2\",\"releasedate\":\"" + Today + "\"}]",
            });
            return (item, supl, po, "AR" + u);
        }

        [Fact]
        public async Task PendingPoAndIndentAnalysesGroupAndSumTheLines()
        {
            var (item, supl, _, _) = await Purchased();
            string dates = $"fromdate={Today}&todate={Today}";
            // Ordered 30, received 20, pending 10; quantities come back as strings with four
            // decimals.
            var bySupplier = Assert.Single(await api.Get($"{R}getsupplierwisepo?{Q}&accountid={supl}&{dates}&type=P"));
            Assert.Equal(("30.0000", "20.0000", "10.0000"), ((string)bySupplier["sumorderedqty"], (string)bySupplier["sumrecvdqty"], (string)bySupplier["sumpendingqty"]));
            var byItem = Assert.Single(await api.Get($"{R}getitemwisepo?{Q}&itemid={item}&{dates}&type=P"));
            // The item-wise order's single detail line carries the indent's department name.
            Assert.Equal("Production", (string)Assert.Single(byItem["detailaccount"])["department"]);
            // The indentor report can hold other items of indentor 1, so the line is picked by
            // this item's name.
            var indents = Assert.Single(await api.Get($"{R}getindetorwiseindent?{Q}&indentorid=1&{dates}&type=P"))["detailaccount"];
            var line = indents.Single(d => (string)d["itemname"] == (string)byItem["itemname"]);
            // 35 approved, 5 written off and 5 still pending.
            Assert.Equal(("35.0000", "5.0000", "5.0000"), ((string)line["quantityapproved"], (string)line["quantitywoff"], (string)line["quantitypending"]));
            // A past range with no documents returns an empty result.
            Assert.Empty(await api.Get($"{R}getsupplierwisepo?{Q}&accountid={supl}&fromdate=2020-01-01&todate=2020-01-31&type=P"));
        }

        [Fact]
        public async Task PoRegistersAndFollowUpReportsShowThePo()
        {
            var (item, supl, po, _) = await Purchased();
            string dates = $"fromdate={Today}&todate={Today}";
            // Pending 10 is the 30 ordered less the 20 received.
            Assert.Equal(10m, (decimal)Assert.Single((await api.Get($"{R}getporeportdata?{Q}&{dates}&status=P&partyid={supl}"))["Table"])["pendingquantity"]);
            // The register amount 3000 is the 30 ordered times rate 100, not the value received.
            Assert.Equal(3000m, (decimal)Assert.Single((await api.Get($"{R}getporegisterdata?{Q}&status=&{dates}&custid={supl}&itemid={item}"))["Table1"])["amount"]);
            // No follow-ups were saved, so the analysis shows 0 for the order and it also appears
            // among skipped follow-ups.
            Assert.Contains((await api.Get($"{R}getpofollowupAnalysisReport?{Q}&{dates}"))["Table"], r => (int)r["orderid"] == po && (int)r["followups"] == 0);
            Assert.Contains((await api.Get($"{R}getposkipedfollowupReport?{Q}&{dates}"))["Table"], r => (int)r["orderid"] == po);
            var lead = (await api.Get($"{R}getpoleonleadtimeReport?{Q}&{dates}"))["Table"].Single(r => (int)r["orderid"] == po);
            // Lead time 5 comes from the supplier's item row.
            Assert.Equal((5, "In time"), ((int)lead["leadtime"], (string)lead["delivery"]));
            Assert.Contains((await api.Get($"{R}getitemswithvendorname?{Q}"))["Table"], r => (int)r["itemid"] == item && (int)r["suplid"] == supl);
            Assert.Contains((await api.Get($"{R}getitemswithoutpriority?{Q}"))["Table"], r => (int)r["itemid"] == item);
            var monthly = (await api.Get($"{R}getsuppwisemonthlypurchasereport?{Q}"))["Table"].Single(r => (int)r["suplid"] == supl);
            // The monthly total 2000 equals 20 received at 100, which is also the bill amount.
            Assert.Equal(2000m, (decimal)monthly["total"]);
            Assert.Empty((await api.Get($"{R}getporeportdata?{Q}&fromdate=2020-01-01&todate=2020-01-31&status=&partyid={supl}"))["Table"]);
        }

        [Fact]
        public async Task GrnReportsShowTheRejectionAndTheBlank()
        {
            var (item, _, _, ar) = await Purchased();
            string dates = $"fromdate={Today}&todate={Today}";
            // The rejection report shows the 2 rejected at incoming QC.
            Assert.Equal(2m, (decimal)(await api.Get($"{R}getrejectionreport?{Q}&{dates}"))["Table"].Single(r => (int)r["itemid"] == item)["quantityrejected"]);
            Assert.Equal(ar, (string)(await api.Get($"{R}getitemwiseblankrecd?{Q}&{dates}"))["Table"].Single(r => (int)r["itemid"] == item)["arnumber"]);
            // The blank balance is the whole batch of 20, not reduced by the 2 rejected.
            Assert.Equal(20m, (decimal)(await api.Get($"{R}getdiestockstatus?{Q}&statusid=1"))["Table"].Single(r => (string)r["arnumber"] == ar)["balance"]);
            Assert.DoesNotContain((await api.Get($"{R}getdiestockstatus?{Q}&statusid=2"))["Table"], r => (string)r["arnumber"] == ar);
            // The blank's history holds one entry, its GRN.
            Assert.Equal("GRN", (string)Assert.Single((await api.Get($"{R}getdieblankhistory?{Q}&arnumber={ar}"))["Table"])["trantype"]);
        }

        [Fact]
        public async Task StockStoresAndConsumptionReportsFollowTheStoreMovements()
        {
            var (item, _, _, _) = await Purchased();
            // Requisition for 30 from department 4 on store 1.
            int reqn = await Id(MM + "Requisition/saverequisition", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["requisitionarwisearray"] = "[]",
                ["requisitionheaderarray"] = "[{\"deptid\":\"4\",\"storeid\":\"1\",\"reqndate\":\"" + Today + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["requisitiondetailarray"] = "[{\"itemid\":\"" + item + "\",\"requestedquantity\":\"30\"}]",
            });
            // Issues 20 of the 30 requested, leaving 10 pending.
            int issue = await Id(MM + "issuance/saveissuance", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["issuancebatchwisearray"] = "[]",
                ["issuanceheaderarray"] = "[{\"reqnid\":\"" + reqn + "\",\"deptid\":\"4\",\"storeid\":\"1\",\"issuancedate\":\"" + Today + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["issuancedetailarray"] = "[{\"itemid\":\"" + item + "\",\"requestedquantity\":\"30\",\"issuedquantity\":\"20\"}]",
            });
            // 5 of the issued 20 come back.
            await api.Post(MM + "issuereturn/saveissuereturn", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1",
                ["issuereturnheaderarray"] = "[{\"issuanceid\":\"" + issue + "\",\"issuereturndate\":\"" + Today + "\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                ["issuereturndetailarray"] = "[{\"itemid\":\"" + item + "\",\"quantityreturned\":\"5\"}]",
            });
            // Posts a transfer from store 1 to store 2; type R creates a request and type T a
            // transfer against the given request id.
            Task<int> Transfer(string type, int qty, int request) => Id(MM + "stktransfer/savestktransfer", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["tfrtype"] = type, ["irdid"] = "0", ["stkbatchwisearray"] = "[]",
                ["stktransferheaderarray"] = "[{\"issuingstoreid\":\"1\",\"receivingstoreid\":\"2\",\"departmentid\":\"4\",\"stktransferdate\":\"" + Today + "\",\"requestid\":\"" + request + "\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                ["stktransferdetailarray"] = "[{\"itemid\":\"" + item + "\",\"quantity\":\"" + qty + "\"}]",
            });
            int request = await Transfer("R", 10, 0);
            // Moves 6 against the request for 10.
            int transfer = await Transfer("T", 6, request);
            // The transfer is confirmed before any report is read.
            await api.Post(MM + "stktransfer/stockconfirm", new() { ["userid"] = "1", ["coid"] = "1", ["boid"] = "1", ["stktrnsfrid"] = transfer.ToString() });

            // 100 opening + 20 received - 20 issued + 5 returned, of which 6 moved to store 2
            string dates = $"fromdate={Today}&todate={Today}";
            var status = Assert.Single((await api.Get($"{R}getstockstatus?{Q}&{dates}&itemid={item}"))["Table"]);
            // Receipt 31 is 20 received plus 5 returned plus 6 moved in; issue 26 is 20 issued
            // plus 6 moved out; closing 105 is 100 + 31 − 26 over both stores.
            Assert.Equal((100m, 31m, 26m, 105m), ((decimal)status["opening"], (decimal)status["receipt"], (decimal)status["issue"], (decimal)status["closing"]));
            // Picks this item's closing from a report's Table.
            Func<JToken, decimal> Closing = t => (decimal)t["Table"].Single(r => (int)r["itemid"] == item)["closing"];
            // Store 1 closes at 100 + 20 − 20 + 5 − 6 = 99.
            Assert.Equal(99m, Closing(await api.Get($"{R}getstockstatusforstore?{Q}&withstock=1&storeid=1&categoryid=&{dates}")));
            Assert.Equal(6m, Closing(await api.Get($"{R}getstockstatusforstorewithyearopening?{Q}&withstock=1&storeid=2&categoryid=")));
            // Closing across stores stays 105 since the transfer only moves stock.
            Assert.Equal(105m, Closing(await api.Get($"{R}getstockstatusclosingonly?{Q}&withstock=1&categoryid=")));
            var stores = (await api.Get($"{R}getstockstatusforallstore?{Q}&withstock=1&categoryid=&showclosing=1"))["Table"].Where(r => (int)r["itemid"] == item);
            // The all-store report gives store 1 first, then store 2.
            Assert.Equal(new[] { 99m, 6m }, stores.Select(r => (decimal)r["closing"]));
            // The reorder quantity 95 is max level 200 less closing 105; 105 is still above min
            // level 50, so the min report leaves the item out.
            Assert.Equal(95m, (decimal)(await api.Get($"{R}getitemwiseminmaxrolreoport?{Q}&type=rol"))["Table"].Single(r => (int)r["itemid"] == item)["orderquantity"]);
            Assert.DoesNotContain((await api.Get($"{R}getitemwiseminmaxrolreoport?{Q}&type=min"))["Table"], r => (int)r["itemid"] == item);
            // Stock moved today, so the item is not non-moving over 30 days.
            Assert.DoesNotContain((await api.Get($"{R}getnonmovingstock?{Q}&days=30"))["Table"], r => (int)r["itemid"] == item);
            var used = (await api.Get($"{R}getconsumptionreport?{Q}&withstock=0&costcenter=0&storeid=1&categoryid=&{dates}"))["Table"].Single(r => (int)r["itemid"] == item);
            // Store 1 consumption is 20 issued less 5 returned.
            Assert.Equal(15m, (decimal)used["consumption"]);

            var reqnLine = (await api.Get($"{R}getrequisitiondetailreoport?{Q}&issued=N&deptid=4&categoryid=&{dates}"))["Table"].Single(r => (int)r["itemid"] == item);
            // Pending 10 is 30 requested less 20 issued.
            Assert.Equal(10m, (decimal)reqnLine["pendingquantity"]);
            // The partly met issuance is listed with issued N and not with issued Y.
            Assert.Contains((await api.Get($"{R}getissuancedetailreoport?{Q}&issued=N&deptid=4&categoryid="))["Table"], r => (int)r["issuanceid"] == issue);
            Assert.DoesNotContain((await api.Get($"{R}getissuancedetailreoport?{Q}&issued=Y&deptid=4&categoryid="))["Table"], r => (int)r["issuanceid"] == issue);
            var tfr = (await api.Get($"{R}getStockTrfkReqdata?{Q}&{dates}&storeid=2&showblnonly=1"))["Table"].Single(r => (int)r["requestid"] == request);
            // Balance 4 is the 10 requested less the 6 transferred.
            Assert.Equal(4m, (decimal)tfr["balancequantity"]);
            Assert.Contains((await api.Get($"{R}getindentorlist?{Q}&userid=1"))["Table"], r => (string)r["username"] == "admin");
        }

        [Fact]
        public async Task ExportsWriteWorkbooksWithTheirRows()
        {
            // The export returns a link in data; its last path segment is the file name under the
            // web root.
            var url = (string)(await api.Get(R + "Export/export"))["data"];
            var file = new FileInfo(Path.Combine(api.Services.GetRequiredService<IWebHostEnvironment>().WebRootPath, url.Substring(url.LastIndexOf('/') + 1)));
            using (var saved = new OfficeOpenXml.ExcelPackage(file))
                Assert.Equal("demo_user_two", saved.Workbook.Worksheets["Sheet1"].Cells[3, 1].Text);
            // The workbook left on disk is removed once read.
            file.Delete();
            // The second export sends the workbook bytes directly, with UserName as the first
            // header cell.
            var bytes = await api.CreateClient().GetByteArrayAsync(R + "ExportV2/exportv2");
            using var sent = new OfficeOpenXml.ExcelPackage(new MemoryStream(bytes));
            Assert.Equal("UserName", sent.Workbook.Worksheets["Sheet1"].Cells[1, 1].Text);
        }
    }
}
