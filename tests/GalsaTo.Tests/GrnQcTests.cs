using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    public class GrnQcTests : IClassFixture<Api>
    {
        private readonly Api api;
        public GrnQcTests(Api api) => this.api = api;
        private const string Grn = "/api/MaterialManagement/grn/";

        private async Task<int> Supplier()
        {
            var form = new Dictionary<string, string>
            {
                ["Entrytype"] = "Insert", ["UserId"] = "1", ["fyid"] = "1", ["ContactDataarray"] = "[]", ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]",
                ["CompanyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + Api.Unique("Supplier") + "\",\"categoryid\":\"1\"}]",
            };
            return (int)(await api.Post("/api/Masters/SupplierMaster/SaveSupplier", form))[0]["id"];
        }

        // A GRN of 10 of a new item at 100 + 18 CGST/SGST each, in one batch; answers the save's row.
        private async Task<JToken> SaveGrn(int suplid, int itemid, string billno, string entrytype = "Insert", int grnid = 0)
        {
            var form = new Dictionary<string, string>
            {
                ["entrytype"] = entrytype, ["userid"] = "1", ["fyid"] = "1", ["grnleviesarray"] = "[]", ["blankCatgArray"] = "[]",
                ["grnheaderarray"] = $"[{{\"grnid\":\"{grnid}\",\"grndate\":\"2026-12-10\",\"storeid\":\"1\",\"suplid\":\"{suplid}\",\"billno\":\"{billno}\",\"billamount\":\"1036\",\"billpassamount\":\"1036\",\"cgstamount\":\"18\",\"sgstamount\":\"18\",\"gateentryno\":\"G{billno}\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}}]",
                ["grndetailarray"] = $"[{{\"itemid\":\"{itemid}\",\"quantitybilled\":\"10\",\"quantityreceived\":\"10\",\"itemrate\":\"100\",\"cgstamount\":\"18\",\"sgstamount\":\"18\"}}]",
                ["grnbatchwisearray"] = $"[{{\"itemid\":\"{itemid}\",\"quantity\":\"10\",\"batchno\":\"B{billno}\",\"arnumber\":\"AR{billno}\"}}]",
            };
            return (await api.Post(Grn + "savegrn", form))[0];
        }

        private async Task<JToken> Batch(string action, int grnid, string batches) => (await api.Post(Grn + action, new()
        { ["userid"] = "1", ["coid"] = "1", ["boid"] = "1", ["grnid"] = grnid.ToString(), ["grnbatchwisearray"] = batches }))[0];

        // what the GRN register shows as accepted (received less rejected) of the item on the GRN
        private async Task<decimal> Accepted(int itemid, int grnid) =>
            (decimal)(await api.Get($"{Grn}getgrnreportdata?coid=1&boid=1&fyid=1&fromdate=2026-04-01&todate=2027-03-31&itemid={itemid}"))["Table"]
                .Where(r => (int)r["grnid"] == grnid).Sum(r => (decimal)r["quantityreceived"] - (decimal)(r["quantityrejected"].Type == JTokenType.Null ? 0 : r["quantityrejected"]));

        [Fact]
        public async Task GrnIsSavedListedPrintedAndRolledBackAndABillNumberTwiceIsRefused()
        {
            // The item id is random and not created as an item, so the item-filtered register sees
            // only this GRN's rows.
            int suplid = await Supplier(), itemid = Random.Shared.Next(100000, 999999);
            string billno = Api.Unique("INV");
            Assert.Equal("Against PO", (string)(await api.Get(Grn + "getgrncategory?coid=1&boid=1"))["Table"][0]["name"]);
            Assert.Contains((await api.Get(Grn + "getSupplierList?coid=1&boid=1&fyid=1"))["Table"], s => (int)s["id"] == suplid);
            // Before the save the bill number is free; after it, the same bill and supplier are
            // found once and a second save answers id 0.
            Assert.Empty((await api.Get($"{Grn}checkforduplicatebillno?billno={billno}&suplid={suplid}&fyid=1"))["Table"]);

            var saved = await SaveGrn(suplid, itemid, billno);
            int grnid = (int)saved["id"];
            Assert.True(grnid > 0);
            // Compared with >=, since GRNs saved after this one also raise the last number.
            Assert.True((int)(await api.Get(Grn + "getlastgrnno?coid=1&boid=1&fyid=1"))[0]["lastgrnno"] >= (int)saved["grnnumber"]);
            Assert.Equal(0, (int)(await SaveGrn(suplid, itemid, billno))["id"]);
            Assert.Single((await api.Get($"{Grn}checkforduplicatebillno?billno={billno}&suplid={suplid}&fyid=1"))["Table"]);
            Assert.Single((await api.Get($"{Grn}checkforduplicatearno?arno=AR{billno}"))["Table"]);

            var data = await api.Get($"{Grn}getgrndata?coid=1&boid=1&grnid={grnid}");
            Assert.Equal(billno, (string)data["Table"][0]["billno"]);
            Assert.Equal(10m, (decimal)Assert.Single(data["Table2"])["quantity"]);
            var list = await api.Get($"{Grn}getgrnlist?PageNumber=1&PageSize=10&coid=1&boid=1&fyid=1&search={billno}&status=pending");
            Assert.Equal(grnid, (int)Assert.Single(list["Table"])["grnid"]);
            var print = await api.Get($"{Grn}printgrndata1?coid=1&boid=1&grnid={grnid}");
            Assert.Equal(1036m, (decimal)print["table1"][0]["totalamt"]);
            Assert.Equal(10m, await Accepted(itemid, grnid));

            Assert.Equal(grnid, (int)(await api.Get($"{Grn}rollbackgrn?userid=1&grnid={grnid}"))[0]["id"]);
            list = await api.Get($"{Grn}getgrnlist?PageNumber=1&PageSize=10&coid=1&boid=1&fyid=1&search={billno}&status=cancelled");
            Assert.Single(list["Table"]);
            // After rollback the GRN is listed as cancelled and nothing of it counts as accepted.
            Assert.Equal(0m, await Accepted(itemid, grnid));
        }

        [Fact]
        public async Task GrnIsInspectedConfirmedBillPassedAndItsVoucherConfirmed()
        {
            int suplid = await Supplier(), itemid = Random.Shared.Next(100000, 999999);
            int grnid = (int)(await SaveGrn(suplid, itemid, Api.Unique("INV")))["id"];
            int batch = (int)(await api.Get($"{Grn}getitemlistforiqc?coid=1&boid=1&grnid={grnid}&forqcreleased=N"))["Table"][0]["id"];
            // Rejecting 11 of the 10 received is refused.
            Assert.Equal(0, (int)(await Batch("savegrniqc", grnid, $"[{{\"id\":\"{batch}\",\"quantityrejected\":\"11\"}}]"))["id"]);
            // Confirming with no batches is refused.
            Assert.Equal(0, (int)(await Batch("savegrnconfirmation", grnid, "[]"))["id"]);
            await Batch("savegrniqc", grnid, $"[{{\"id\":\"{batch}\",\"qcdate\":\"2026-12-11\",\"releasedate\":\"2026-12-11\",\"nextqcdate\":\"2027-06-11\",\"quantityrejected\":\"2\"}}]");
            var pending = await api.Get("/api/MaterialManagement/grn/getgrnlistforconfirmation?PageNumber=1&PageSize=1000&coid=1&boid=1");
            Assert.Contains(pending["Table"], g => (int)g["grnid"] == grnid);

            var confirmed = await Batch("savegrnconfirmation", grnid, $"[{{\"id\":\"{batch}\",\"quantityrejected\":\"2\"}}]");
            Assert.Equal(grnid, (int)confirmed["id"]);
            // Worked: 10 received − 2 rejected = 8 accepted.
            Assert.Equal(8m, await Accepted(itemid, grnid));
            var advice = await api.Get($"{Grn}getdrcrnoteforbillpassing?coid=1&boid=1&grnid={grnid}");
            // The debit advice is 2 × 100 = 200, at the item rate without the GST.
            Assert.Equal(200m, (decimal)Assert.Single(advice["Table"])["amount"]);

            var ipqc = await api.Post(Grn + "saveinprocessqc", new() { ["userid"] = "1", ["coid"] = "1", ["boid"] = "1",
                ["inprocessqcarray"] = $"[{{\"qcid\":\"{batch}\",\"qcdate\":\"2027-06-11\",\"nextqcdate\":\"2027-12-11\",\"assay\":\"99.1\",\"quantityapproved\":\"8\"}}]" });
            Assert.True((int)ipqc[0]["id"] > 0);
            var retests = await api.Get(Grn + "getinprocessqclist?PageNumber=1&PageSize=1000&coid=1&boid=1&fyid=1&qcdone=Y");
            Assert.Equal("99.1", (string)retests["Table"].Single(r => (int)r["qcid"] == batch)["assay"]);

            var forBill = await api.Get($"{Grn}getgrnlistforbillpassing?coid=1&boid=1&partyid={suplid}");
            Assert.Equal(200m, (decimal)Assert.Single(forBill["Table"])["debitamount"]);
            // Bill passing reuses the GRN save with entrytype "BillPassing" and an empty bill
            // number. After it the GRN leaves the bill-passing list.
            Assert.Equal(grnid, (int)(await SaveGrn(suplid, itemid, "", "BillPassing", grnid))["id"]);
            Assert.Empty((await api.Get($"{Grn}getgrnlistforbillpassing?coid=1&boid=1&partyid={suplid}"))["Table"]);

            const string Purchase = "/api/MaterialManagement/Purchase/";
            Assert.Contains((await api.Get(Purchase + "getGRNforVoucherConfirmation?coid=1&boid=1&fyid=1"))["Table"], g => (int)g["grnid"] == grnid);
            var lines = (await api.Get($"{Purchase}getPuchaseVoucherDetail?coid=1&boid=1&fyid=1&grnid={grnid}"))["Table1"];
            Assert.Equal(4, lines.Count());
            int first = (int)lines[0]["id"];
            await api.Post($"{Purchase}updatePurchaseVoucher?coid=1&boid=1&fyid=1&userid=1", new() { ["data"] = $"[{{\"id\":{first},\"accountid\":0,\"amount\":\"999\",\"narration\":\"x\"}}]" });
            // With the first line at 999 the confirmation is refused. At 1000, matching 10 × 100,
            // it goes through and the GRN leaves the list.
            Assert.Equal(0, (int)(await api.Post($"{Purchase}ConfirmPurchaseVoucherByAccount?coid=1&boid=1&fyid=1&grnid={grnid}&subtrantype=1"))[0]["id"]);
            await api.Post($"{Purchase}updatePurchaseVoucher?coid=1&boid=1&fyid=1&userid=1", new() { ["data"] = $"[{{\"id\":{first},\"accountid\":0,\"amount\":\"1000\",\"narration\":\"Steel\"}}]" });
            Assert.Equal(grnid, (int)(await api.Post($"{Purchase}ConfirmPurchaseVoucherByAccount?coid=1&boid=1&fyid=1&grnid={grnid}&subtrantype=1"))[0]["id"]);
            Assert.DoesNotContain((await api.Get(Purchase + "getGRNforVoucherConfirmation?coid=1&boid=1&fyid=1"))["Table"], g => (int)g["grnid"] == grnid);
        }

        [Fact]
        public async Task InwardNoteAnswersTheDebitAdviceOfARejectionOnlyOnce()
        {
            int suplid = await Supplier(), itemid = Random.Shared.Next(100000, 999999);
            int grnid = (int)(await SaveGrn(suplid, itemid, Api.Unique("INV")))["id"];
            int batch = (int)(await api.Get($"{Grn}getitemlistforconfirmation?coid=1&boid=1&grnid={grnid}"))["Table"][0]["id"];
            await Batch("savegrniqc", grnid, $"[{{\"id\":\"{batch}\",\"releasedate\":\"2026-12-11\"}}]");
            // Rejecting 1 at confirmation raises a debit advice of 1 × 100 = 100.
            int adviceid = (int)(await Batch("savegrnconfirmation", grnid, $"[{{\"id\":\"{batch}\",\"quantityrejected\":\"1\"}}]"))["adviceid"];
            var advice = await api.Get($"/api/MaterialManagement/inwardnote/getdrcradvicedata?coid=1&boid=1&adviceid={adviceid}");
            Assert.Equal(100m, (decimal)advice["Table"][0]["amount"]);

            string billno = Api.Unique("CN");
            var form = new Dictionary<string, string>
            {
                ["entrytype"] = "Insert", ["userid"] = "1",
                ["inwardnoteheaderarray"] = $"[{{\"notetype\":\"C\",\"billno\":\"{billno}\",\"billdate\":\"2026-12-12\",\"inwardid\":\"{grnid}\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}}]",
                ["inwardnotedetailarray"] = $"[{{\"itemid\":\"{itemid}\",\"adviceid\":\"{adviceid}\",\"rate\":\"100\",\"quantity\":\"1\",\"amount\":\"100\"}}]",
            };
            int noteid = (int)(await api.Post("/api/MaterialManagement/inwardnote/saveinwardnote", form))[0]["id"];
            Assert.True(noteid > 0);
            // The same note again is refused, so an advice is answered by only one note.
            Assert.Equal(0, (int)(await api.Post("/api/MaterialManagement/inwardnote/saveinwardnote", form))[0]["id"]);
            var list = await api.Get($"/api/MaterialManagement/inwardnote/getinwardnotelist?PageNumber=1&PageSize=10&coid=1&boid=1&search={billno}");
            Assert.Equal(noteid, (int)Assert.Single(list["Table"])["noteid"]);
            var note = await api.Get($"/api/MaterialManagement/inwardnote/getinwardnotedata?coid=1&boid=1&noteid={noteid}");
            Assert.Equal(adviceid, (int)Assert.Single(note["Table1"])["adviceid"]);

            var adviceno = (string)advice["Table"][0]["adviceno"];
            // This records the note's bill number as the drcrno of the advice, which the advice
            // list then shows.
            await api.Post($"/api/MaterialManagement/inwardnote/insertrejectdrcrno?userid=1&type=D&adviceno={adviceno}&drcrno={billno}&isrejected=0");
            var advices = await api.Get($"/api/MaterialManagement/inwardnote/getdrcradvicelist?PageNumber=1&PageSize=10&coid=1&boid=1&suplid={suplid}&type=D");
            Assert.Equal(billno, (string)Assert.Single(advices["Table"])["drcrno"]);
        }

        [Fact]
        public async Task QcTestIsSetUpAndItsInspectionReportReleasesTheGrnBatch()
        {
            int suplid = await Supplier(), itemid = Random.Shared.Next(100000, 999999);
            string name = Api.Unique("Test");
            var form = new Dictionary<string, string>
            {
                ["statementtype"] = "Insert",
                ["hdrdetails"] = $"[{{\"coid\":\"1\",\"boid\":\"1\",\"userid\":\"1\",\"fyid\":\"1\",\"qctypeid\":\"1\",\"testdate\":\"2026-12-10\",\"qctestname\":\"{name}\"}}]",
                ["testdetails"] = "[{\"qctestid\":\"2\",\"qcvaluetypeid\":\"1\",\"qcstdvalue1\":\"98\",\"qcstdvalue2\":\"102\"}]",
                ["qcitmdetails"] = $"[{{\"itemid\":\"{itemid}\",\"coid\":\"1\",\"boid\":\"1\"}}]",
            };
            int testid = (int)(await api.Post("/api/QC/QC/SaveSetupQc", form))[0]["id"];
            // The same test setup twice is refused with id 0.
            Assert.Equal(0, (int)(await api.Post("/api/QC/QC/SaveSetupQc", form))[0]["id"]);
            Assert.Equal(testid, (int)Assert.Single((await api.Get($"/api/QC/QC/GetqcItems?PageNumber=1&PageSize=10&coid=1&boid=1&search={name}"))["Table"])["testid"]);
            // testid=0 reads every test set up for the item, and only the one parameter is
            // expected, named "Assay".
            var setup = await api.Get($"/api/QC/QC/GetQCdetails?coid=1&boid=1&fyid=1&itemid={itemid}&testid=0");
            Assert.Equal("Assay", (string)Assert.Single(setup["Table1"])["qctestname"]);

            string billno = Api.Unique("INV");
            int grnid = (int)(await SaveGrn(suplid, itemid, billno))["id"];
            // The intimation is found by the GRN's batch number, B followed by billno.
            var intimations = await api.Get($"/api/QC/QC/getQcintimationList?PageNumber=1&PageSize=10&coid=1&boid=1&search=B{billno}");
            int intimation = (int)intimations["Table"].Single(r => (int)r["grnid"] == grnid)["intimationno"];
            string report(int ok) => $"[{{\"coid\":\"1\",\"boid\":\"1\",\"testid\":\"{testid}\",\"qcintimationno\":\"{intimation}\",\"okqty\":\"{ok}\",\"quantityrejected\":\"1\",\"releasedate\":\"2026-12-11\"}}]";
            const string observed = "[{\"qcparameterid\":\"2\",\"qcparametername\":\"Assay\",\"qcobservedvalue1\":\"99.5\"}]";
            // An okqty of 10 plus 1 rejected is 11 of the 10 received, which is refused. 9 + 1 =
            // 10 is accepted.
            Assert.Equal(0, (int)(await api.Post("/api/QC/QC/SaveQcInsrpt", new() { ["statementtype"] = "Insert", ["hdrqcdetails"] = report(10), ["itmprmdetails"] = observed }))[0]["id"]);
            int id = (int)(await api.Post("/api/QC/QC/SaveQcInsrpt", new() { ["statementtype"] = "Insert", ["hdrqcdetails"] = report(9), ["itmprmdetails"] = observed }))[0]["id"];

            var detail = await api.Get($"/api/QC/QC/Getintimationdetail?coid=1&boid=1&fyid=1&id={id}&intimationno=0");
            Assert.Equal("99.5", (string)Assert.Single(detail["Table3"])["qcobservedvalue1"]);
            // After the inspection report the GRN waits for confirmation.
            var pending = await api.Get("/api/MaterialManagement/grn/getgrnlistforconfirmation?PageNumber=1&PageSize=1000&coid=1&boid=1");
            Assert.Contains(pending["Table"], g => (int)g["grnid"] == grnid);
        }
    }
}
