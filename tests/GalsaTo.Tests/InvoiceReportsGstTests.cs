using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    public class InvoiceReportsGstTests : IClassFixture<Api>
    {
        private readonly Api api;
        public InvoiceReportsGstTests(Api api) => this.api = api;
        private const string Reports = "/api/SOP/SOPReports";

        private static string Root()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "GalsaTo.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        [Fact]
        public async Task GstPortalIssuesAnOtpAndTradesOnlyThatOtpForAToken()
        {
            string portal = Path.Combine(Root(), "stubs", "gst-portal");
            Process.Start(Path.Combine(portal, "start.sh")).WaitForExit();
            string gstin = Api.Unique("27AAACG"), user = Api.Unique("u");
            Assert.Equal("1", (string)await api.Get($"/api/SOP/GST/sendOTPtoUser?gstin={gstin}&GSTLogin={user}"));
            string otp = File.ReadAllText(Path.Combine(portal, "otp", $"{gstin}_{user}.txt"));

            var wrong = await api.Get($"/api/SOP/GST/GetGSTToken?otp=x{otp}&lGSTIn={gstin}&gstUser={user}");
            Assert.Equal("0", (string)wrong["status_cd"]);
            Assert.Equal("Invalid OTP", (string)wrong["error"]["message"]);
            var token = await api.Get($"/api/SOP/GST/GetGSTToken?otp={otp}&lGSTIn={gstin}&gstUser={user}");
            Assert.Equal("1", (string)token["status_cd"]);
            Assert.NotEmpty((string)token["auth_token"]);
        }

        [Fact]
        public void GstControlValuesKeepTheCredentialsWhenTheTokenIsStored()
        {
            api.CreateClient();
            var gst = new GalsaTo.BusinessLayer.SOP.GSTReturn();
            string boid = new Random().Next(1000, 1000000).ToString(), login = Api.Unique("login");
            int id = Convert.ToInt32(gst.UpdateGSTControlValue("ASP1", "secret", login, "gstpw", "1", boid).Rows[0]["id"]);
            Assert.Equal(id, Convert.ToInt32(gst.UpdateGSTToken("tok", "sek", "2026-12-31 10:00", "1", boid).Rows[0]["id"]));
            var row = gst.getGSTControlValue(1, int.Parse(boid)).Tables[0].Rows[0];
            Assert.Equal((login, "secret", "tok"), (row["gstusername"], row["asppassword"], row["authtoken"]));
        }

        [Fact]
        public async Task StockLedgerRunsTheBalanceOverTheItemsMovements()
        {
            var item = await api.Post("/api/Masters/ItemMaster/Saveitemmaster", new()
            {
                ["Entrytype"] = "Insert", ["UserId"] = "1", ["supplieritemDataarray"] = "[]", ["itembrandDataArray"] = "[]", ["itemtypearray"] = "[]",
                ["itemdimenstionarray"] = "[]",
                ["itemDataarray"] = "[{\"itemname\":\"" + Api.Unique("Item") + "\",\"coid\":\"1\",\"boid\":\"1\",\"openingstock\":\"10\"}]",
            });
            int itemid = (int)item[0]["id"];
            await api.Post("/api/MaterialManagement/destruction/savedestruction", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["destructionheaderarray"] = "[{\"olnrno\":\"OL\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                ["destructiondetailarray"] = "[{\"itemid\":\"" + itemid + "\",\"quantity\":\"4\",\"itemrate\":\"12\"}]",
            });
            foreach (string action in new[] { "stockledger", "stockledger2" })
            {
                var ledger = Assert.Single(await api.Get($"{Reports}/{action}?coid=1&boid=1&fyid=1&itemid={itemid}&userid=1&storeid=1"));
                Assert.Equal(new[] { "10.0000", "6.0000" }, ledger["detailaccount"].Select(d => (string)d["balanceqty"]));
            }
        }
    
        [Fact]
        public async Task CreditNoteIsNumberedListedAndReadBackAndANoteWithoutPartyIsRefused()
        {
            string name = Api.Unique("Cust");
            Task<JToken> Save(string party) => api.Post("/api/SOP/SOPINVOICE/savedrcrnote", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["coid"] = "1", ["boid"] = "1", ["fyid"] = "1",
                ["headerarray"] = "[{\"partyid\":\"" + party + "\",\"name\":\"" + name + "\",\"drcr\":\"C\",\"taxableamt\":\"100\",\"igstamt\":\"18\",\"totalamt\":\"118\"}]",
                ["detailarray"] = "[{\"itemid\":\"1\",\"billedqty\":\"5\",\"noteqty\":\"1\",\"rate\":\"100\",\"taxableamt\":\"100\",\"igst\":\"18\",\"igstamt\":\"18\",\"totalamt\":\"118\"}]",
            });
            Assert.Equal(0, (int)(await Save("0"))[0]["id"]);
            var saved = (await Save("1"))[0];
            var list = await api.Get($"/api/SOP/SOPINVOICE/getDrCrNotelist?PageNumber=1&PageSize=10&coid=1&boid=1&search={name}&type=C");
            Assert.Equal((int)saved["id"], (int)Assert.Single(list["Table"])["id"]);
            var note = await api.Get($"/api/SOP/SOPINVOICE/getdrcrnotedata?coid=1&boid=1&noteid={saved["id"]}");
            Assert.Equal(118m, (decimal)note["Table1"][0]["totalamt"]);
        }
    }
}
