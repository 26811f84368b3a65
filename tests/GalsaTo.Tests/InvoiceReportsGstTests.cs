/*
 * Integration tests for GST portal login, GST control values, the stock ledger, credit notes and
 * the sales invoice cycle, checking each step through the SOP, invoice and report endpoints. The
 * GST token test starts a local portal stub from the solution folder and reads the OTP the stub
 * writes to a file. The control-value test calls the business layer object directly instead of
 * going over HTTP. The invoice tests share SaveInvoice, which posts one fixed invoice line with
 * optional extra header and line fields, and the Customer id, so a proforma, an export invoice, or
 * an invoice tied to a sale order all reuse one form.
 */
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    public class InvoiceReportsGstTests : IClassFixture<Api>
    {
        private readonly Api api;
        public InvoiceReportsGstTests(Api api) => this.api = api;
        /// <summary>
        /// Base path of the SOP report endpoints used by several tests.
        /// </summary>
        private const string Reports = "/api/SOP/SOPReports";

        /// <summary>
        /// Walks up parent directories from the test output folder until it finds the one holding
        /// GalsaTo.sln, so stub paths resolve from any build output location.
        /// </summary>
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
            // Runs the stub's start script and waits for the script itself to exit before any OTP
            // is requested.
            Process.Start(Path.Combine(portal, "start.sh")).WaitForExit();
            string gstin = Api.Unique("27AAACG"), user = Api.Unique("u");
            Assert.Equal("1", (string)await api.Get($"/api/SOP/GST/sendOTPtoUser?gstin={gstin}&GSTLogin={user}"));
            // The stub writes each issued OTP to a file named from the GSTIN and user, which is
            // how the test learns the code.
            string otp = File.ReadAllText(Path.Combine(portal, "otp", $"{gstin}_{user}.txt"));
            // The request with an empty login is started without awaiting so it can be raced
            // against a 30-second delay.
            var refused = api.Get($"/api/SOP/GST/sendOTPtoUser?gstin={gstin}&GSTLogin=");
            // WhenAny returns whichever task finishes first; Assert.Same fails the test if the
            // refusal hangs instead of answering.
            Assert.Same(refused, await Task.WhenAny(refused, Task.Delay(30000)));
            Assert.Equal("0", (string)await refused);

            // Prefixing x makes an OTP that cannot equal the issued one, so the portal must report
            // it invalid.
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
            // Only the side effect of creating the client matters; the returned client is
            // discarded before the business layer object is used.
            api.CreateClient();
            var gst = new GalsaTo.BusinessLayer.SOP.GSTReturn();
            // A random branch id gives this test its own control row, so the row read back below
            // is the one written here.
            string boid = new Random().Next(1000, 1000000).ToString(), login = Api.Unique("login");
            int id = Convert.ToInt32(gst.UpdateGSTControlValue("ASP1", "secret", login, "gstpw", "1", boid).Rows[0]["id"]);
            // Storing the token is expected to update the same row the control values created, so
            // both calls return one id.
            Assert.Equal(id, Convert.ToInt32(gst.UpdateGSTToken("tok", "sek", "2026-12-31 10:00", "1", boid).Rows[0]["id"]));
            var row = gst.getGSTControlValue(1, int.Parse(boid)).Tables[0].Rows[0];
            // Compares a tuple of three row values, checking that storing the token left the login
            // and password fields as they were and added the token.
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
            // A destruction of 4 units is the only movement on the new item after its opening
            // stock of 10.
            await api.Post("/api/MaterialManagement/destruction/savedestruction", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["destructionheaderarray"] = "[{\"olnrno\":\"OL\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                ["destructiondetailarray"] = "[{\"itemid\":\"" + itemid + "\",\"quantity\":\"4\",\"itemrate\":\"12\"}]",
            });
            foreach (string action in new[] { "stockledger", "stockledger2" })
            {
                // Each ledger action is expected to return one item entry for the new item.
                var ledger = Assert.Single(await api.Get($"{Reports}/{action}?coid=1&boid=1&fyid=1&itemid={itemid}&userid=1&storeid=1"));
                // Both actions must show the running balance as 10 from the opening stock and then
                // 6 after the 4 destroyed, formatted with four decimals.
                Assert.Equal(new[] { "10.0000", "6.0000" }, ledger["detailaccount"].Select(d => (string)d["balanceqty"]));
            }
        }
    
        [Fact]
        public async Task CreditNoteIsNumberedListedAndReadBackAndANoteWithoutPartyIsRefused()
        {
            string name = Api.Unique("Cust");
            // The customer name is fixed by the enclosing test, so only the party id varies
            // between saves.
            Task<JToken> Save(string party) => api.Post("/api/SOP/SOPINVOICE/savedrcrnote", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["coid"] = "1", ["boid"] = "1", ["fyid"] = "1",
                ["headerarray"] = "[{\"partyid\":\"" + party + "\",\"name\":\"" + name + "\",\"drcr\":\"C\",\"taxableamt\":\"100\",\"igstamt\":\"18\",\"totalamt\":\"118\"}]",
                ["detailarray"] = "[{\"itemid\":\"1\",\"billedqty\":\"5\",\"noteqty\":\"1\",\"rate\":\"100\",\"taxableamt\":\"100\",\"igst\":\"18\",\"igstamt\":\"18\",\"totalamt\":\"118\"}]",
            });
            // A note with party 0 is expected to be refused with id 0 before the valid note is
            // saved.
            Assert.Equal(0, (int)(await Save("0"))[0]["id"]);
            var saved = (await Save("1"))[0];
            var list = await api.Get($"/api/SOP/SOPINVOICE/getDrCrNotelist?PageNumber=1&PageSize=10&coid=1&boid=1&search={name}&type=C");
            Assert.Equal((int)saved["id"], (int)Assert.Single(list["Table"])["id"]);
            var note = await api.Get($"/api/SOP/SOPINVOICE/getdrcrnotedata?coid=1&boid=1&noteid={saved["id"]}");
            // Table1 holds the note's lines; 118 is the taxable 100 plus IGST 18.
            Assert.Equal(118m, (decimal)note["Table1"][0]["totalamt"]);
        }
    
        private const string Inv = "/api/SOP/SOPINVOICE";
        /// <summary>
        /// Random customer id shared by the invoice tests in this class; the proforma test's
        /// emptiness checks rely on no other record using it.
        /// </summary>
        private static readonly string Customer = new Random().Next(100000, 1000000).ToString();

        // Saves an invoice of one line (10 x 100 + 18% IGST) for the customer; header and line take extra JSON properties.
        private Task<JToken> SaveInvoice(string customerid, string name, string header = "", string line = "")
        {
            // Header and line strings end in the optional extras just before the closing brace, so
            // extras must begin with a comma.
            var form = new Dictionary<string, string>
            {
                ["entrytype"] = "Insert", ["userid"] = "1",
                ["invoiceheaderArray"] = "[{\"customerid\":\"" + customerid + "\",\"customername\":\"" + name + "\",\"netamt\":\"1000\",\"igstamt\":\"180\",\"invamt\":\"1180\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"" + header + "}]",
                ["invoicedetailArray"] = "[{\"itemid\":\"1\",\"rate\":\"100\",\"qtytodispatch\":\"10\",\"igstrate\":\"18\",\"netamt\":\"1000\",\"igstamt\":\"180\",\"totalamt\":\"1180\"" + line + "}]",
            };
            // Every optional array is first set to empty, so the endpoint always receives each
            // key.
            foreach (var a in new[] { "itembatcharray", "leviesarray", "lcarray", "expcarriagearray", "paymentterms", "transportarray", "packinglistarray" }) form[a] = "[]";
            // Payment terms are assigned after the loop, which also blanked them, so this single
            // 30-day term replaces the empty array.
            form["paymentterms"] = "[{\"srno\":\"1\",\"paymentterm\":\"30 days\",\"percent\":\"100\",\"amount\":\"1180\"}]";
            return api.Post(Inv + "/saveinvoice", form);
        }

        [Fact]
        public async Task InvoiceIsSavedSubmittedPassedAndCancelledOnceAndAnInvoiceWithoutCustomerIsRefused()
        {
            string name = Api.Unique("Cust");
            // An invoice with customer 0 is expected to be refused with id 0.
            Assert.Equal(0, (int)(await SaveInvoice("0", name))[0]["id"]);
            int id = (int)(await SaveInvoice(Customer, name))[0]["id"];
            var data = await api.Get($"{Inv}/getinvoicedata?coid=1&boid=1&invid={id}");
            Assert.Equal(1180m, (decimal)data["Table1"][0]["totalamt"]);
            Assert.Equal("30 days", (string)data["Table6"][0]["paymentterm"]);

            await api.Get($"{Inv}/submitinvoice?coid=1&boid=1&fyid=1&userid=1&id={id}&issubmit=true");
            // Once submitted, the invoice is expected in the pending list.
            Assert.Equal(id, (int)Assert.Single((await api.Get($"{Inv}/getinvoicelist?PageNumber=1&PageSize=10&coid=1&boid=1&fyid=1&search={name}&searchtype=pending"))["Table"])["id"]);
            // Passing replies with the string true, after which the list shows the invoice as
            // Confirmed.
            Assert.Equal("true", (string)await api.Post($"{Inv}/saveinvoicepassing?userid=1&coid=1&boid=1&fyid=1", new() { ["invoicepassingdetail"] = "[{\"invid\":\"" + id + "\"}]" }));
            Assert.Equal("Confirmed", (string)(await api.Get($"{Inv}/getinvoicelist?PageNumber=1&PageSize=10&coid=1&boid=1&fyid=1&search={name}"))["Table"][0]["status"]);
            Assert.Equal(id, (int)(await api.Get($"{Inv}/cancelinvoice?coid=1&boid=1&invid={id}"))["Table"][0]["id"]);
            // A second cancel of the same invoice is expected to return id 0.
            Assert.Equal(0, (int)(await api.Get($"{Inv}/cancelinvoice?coid=1&boid=1&invid={id}"))["Table"][0]["id"]);
        }

        [Fact]
        public async Task ConfirmedProformaWaitsForItsInvoiceAndLeavesTheListOnceInvoiced()
        {
            string name = Api.Unique("Cust");
            // Saved as a proforma through the invoicetype field; its pino is kept to check the
            // pending list and to link the real invoice.
            var pi = (await SaveInvoice(Customer, name, ",\"invoicetype\":\"PI\""))[0];
            string pending = $"{Inv}/getcustomerordersPI?coid=1&boid=1&customerid={Customer}&ordertype=0";
            Assert.Empty((await api.Get(pending))["Table"]);
            // Until confirmed, the proforma does not appear among the customer's pending proforma
            // orders; confirmation replies with 1.
            Assert.Equal(1, (int)(await api.Get($"{Inv}/confirmProformaInvoice?coid=1&boid=1&userid=1&ids={pi["id"]}"))[0]["id"]);
            Assert.Equal((string)pi["pino"], (string)Assert.Single((await api.Get(pending))["Table"])["pino"]);
            // The plain customer order list is expected to stay empty, since only the proforma
            // exists for this customer.
            Assert.Empty((await api.Get(pending.Replace("getcustomerordersPI", "getcustomerorders")))["Table"]);
            // Saving an invoice that carries the proforma's pino is expected to remove the
            // proforma from the pending list.
            await SaveInvoice(Customer, name, ",\"pino\":\"" + pi["pino"] + "\"");
            Assert.Empty((await api.Get(pending))["Table"]);
        }

        [Fact]
        public async Task ExportInvoiceWaitsForItsProofUntilAProofNumberIsGiven()
        {
            string name = Api.Unique("Cust");
            int id = (int)(await SaveInvoice(Customer, name, ",\"invoicetype\":\"Export\",\"currency\":\"USD\""))[0]["id"];
            string list = $"{Reports}/getexportinvoicelist?PageNumber=1&PageSize=10&coid=1&boid=1&fyid=1&userid=1&search={name}&type=";
            // A new export invoice is expected in the list filtered P.
            Assert.Single((await api.Get(list + "P"))["Table"]);
            Task<JToken> Confirm(string proof) => api.Post($"{Reports}/ConfirmExportBill?coid=1&boid=1&fyid=1&userid=1", new()
                { ["data"] = "[{\"id\":\"" + id + "\",\"exportproofno\":\"" + proof + "\",\"ishardcopyrecived\":\"1\"}]" });
            // Confirming without a proof number is expected to be refused with id 0.
            Assert.Equal(0, (int)(await Confirm(""))[0]["id"]);
            Assert.Equal(1, (int)(await Confirm("SB-" + name))[0]["id"]);
            // After confirmation with a proof number, the invoice moves to the list filtered C
            // carrying that number.
            Assert.Equal("SB-" + name, (string)Assert.Single((await api.Get(list + "C"))["Table"])["exportproofno"]);
        }

        [Fact]
        public async Task InvoiceAndWorkOrderOfAnOrderShowInTheRegistersGstr1PrintAndForecast()
        {
            string name = Api.Unique("Cust");
            var party = await api.Post("/api/Masters/customermaster/SaveCustomer", new()
            {
                ["Entrytype"] = "Insert", ["Userid"] = "1", ["fyid"] = "1", ["CompanyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + name + "\"}]",
                ["ContactDataarray"] = "[]", ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]",
            });
            string custid = (string)party[0]["id"];
            var order = new Dictionary<string, string>
            {
                ["entrytype"] = "Insert", ["userid"] = "1",
                ["SOPheaderArray"] = "[{\"customerid\":\"" + custid + "\",\"customername\":\"" + name + "\",\"oadate\":\"2026-04-02\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\",\"orderamt\":\"2360\"}]",
                ["sopdetailarray"] = "[{\"itemid\":\"1\",\"orderedquantity\":\"20\",\"rate\":\"100\",\"totalamt\":\"2360\"}]",
            };
            foreach (var a in new[] { "soppaymenttermarray", "soptermsandconditionarray", "sopdeliveryschedulearray", "SOPdocumentsrequiredarray", "SOPaccessoriesarray",
                "SOPpackinginstructions", "SOPinstallationinfo", "SopDiscSummary", "leviesarray" }) order[a] = "[]";
            // The sale order orders 20 units; the invoice below ties its header and line to this
            // order through oaids and oaid.
            string oaid = (string)(await api.Post("/api/SOP/saveSaleOrder", order))[0]["id"];
            int invid = (int)(await SaveInvoice(custid, name, ",\"oaids\":\"" + oaid + "\"", ",\"oaid\":\"" + oaid + "\""))[0]["id"];

            Assert.Equal(10m, (decimal)Assert.Single((await api.Get($"{Inv}/getcustomerorderitems?coid=1&boid=1&oaid={oaid}"))["Table"])["qtytodispatch"]);
            var orders = await api.Get($"{Reports}/getcustorderregister?coid=1&boid=1&fyid=1&userid=1&custid={custid}");
            // The order register is expected to show the invoiced 1180 against the order.
            Assert.Equal(1180m, (decimal)Assert.Single(orders["Table"])["invoicedamt"]);
            var sales = await api.Get($"{Reports}/getcustsaleregister?coid=1&boid=1&fyid=1&userid=1&custid={custid}");
            Assert.Equal(1180m, (decimal)Assert.Single(sales["Table"])["invamt"]);
            var days = await api.Get($"{Reports}/getdaywisesalereport?coid=1&boid=1&fyid=1&custid={custid}");
            Assert.Equal(invid, (int)Assert.Single(days["Table"])["invid"]);
            // Table1 is expected to carry the invoice's net of 1000 before the 180 IGST.
            Assert.Equal(1000m, (decimal)Assert.Single(days["Table1"])["netamt"]);
            // The GSTR-1 range is today only and is not filtered by customer, so Contains is used
            // because other invoices may fall in it.
            var gstr1 = await api.Get($"/api/SOP/getgstr1data?coid=1&boid=1&fromdate={DateTime.Today:yyyy-MM-dd}&todate={DateTime.Today:yyyy-MM-dd}");
            Assert.Contains(gstr1["Table"], r => (int)r["invid"] == invid);
            var print = await api.Get($"{Reports}/printcustinvorprepare?coid=1&boid=1&id={invid}&userid=1");
            Assert.Equal(name, (string)print["Table1"][0]["customername"]);
            Assert.Equal("30 days", (string)print["Table4"][0]["paymentterm"]);

            string blank = Api.Unique("B");
            // A sales work order for 5 units on the same order, with a target date, gives the
            // forecast rows checked below.
            await api.Post("/api/SOP/savesalesworkorder?entrytype=Insert&userid=1&coid=1&boid=1", new()
            {
                ["headerarray"] = "[{\"swodate\":\"2026-04-03\",\"oaid\":\"" + oaid + "\",\"itemid\":\"1\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                ["detailarray"] = "[{\"itemid\":\"1\",\"qty\":\"5\",\"blankno\":\"" + blank + "\",\"prdntargetitemdate\":\"2027-01-15\"}]", ["bsegarray"] = "[]",
            });
            var wo = Assert.Single((await api.Get($"{Reports}/getsaleworkorderreport?PageNumber=1&PageSize=10&coid=1&boid=1&fyid=1&userid=1&search={blank}"))["Table"]);
            Assert.Equal(5m, (decimal)Assert.Single((await api.Get($"{Reports}/getcustorderIRDWODA_DTL?coid=1&boid=1&fyid=1&userid=1&custid={custid}"))["Table"])["woqty"]);
            // Moves the work order detail to a new target date and marks it as suspect; the reply
            // is expected to be 1.
            var moved = await api.Post($"{Reports}/transferforecast?userid=1&type=T", new()
                { ["trnfrArray"] = "[{\"swodetailid\":\"" + wo["id"] + "\",\"prdntargetitemdate\":\"2027-02-10\",\"issuspect\":\"1\"}]" });
            Assert.Equal(1, (int)moved[0]["id"]);
            // The forecast cell for the new month and the suspect type is expected to hold the
            // moved row, still dated by its original target date in forecastrefdate.
            var cell = await api.Get($"{Reports}/getsaleforecastreportTransfdata?coid=1&boid=1&fyid=1&custname={name}&monthname=February-2027&type=suspect");
            Assert.Equal(new DateTime(2027, 1, 15), (DateTime)Assert.Single(cell["Table"])["forecastrefdate"]);
        }
    }
}
