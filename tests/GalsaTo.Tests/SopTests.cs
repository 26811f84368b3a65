/*
 * Exercises the sales order processing endpoints through the shared Api fixture. It covers
 * customer orders through dispatch advice and proforma, revisions, uploads, contract review,
 * ledger receipts, work orders, BOM sub-assemblies and IRDs, plus the GST returns read from GRNs.
 * Customer and Item save fresh masters under Api.Unique names, and SaveOrder builds the order
 * form. ConfirmedOrder chains these with submission and production's confirmation, so most tests
 * start from an order already Confirmed. The class keeps no state of its own: tests find their
 * rows through the ids and unique names they create, reading the replies as JSON rows and tables.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    /// <summary>
    /// xUnit shares one Api fixture among the class's tests, so they all run against the same
    /// server data.
    /// </summary>
    public class SopTests : IClassFixture<Api>
    {
        /// <summary>
        /// Route prefix of the SOP controller, ending in a slash so that actions, and sub-routes
        /// such as SOPINVOICE, are appended directly.
        /// </summary>
        private const string Sop = "/api/SOP/";
        private readonly Api api;
        public SopTests(Api api) => this.api = api;

        /// <summary>
        /// Saves a customer for company 1, branch 1 and answers the id from the first row of the
        /// reply.
        /// </summary>
        private async Task<int> Customer(string name) => (int)(await api.Post("/api/Masters/customermaster/SaveCustomer", new()
        {
            ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["CompanyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + name + "\"}]",
            ["ContactDataarray"] = "[]", ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]",
        }))[0]["id"];

        /// <summary>
        /// Saves a new item on every call, unlike PurchaseTests' shared one, so each test's orders
        /// and look-ups see only their own item.
        /// </summary>
        private async Task<int> Item(string name) => (int)(await api.Post("/api/Masters/ItemMAster/Saveitemmaster", new()
        {
            ["Entrytype"] = "Insert", ["UserId"] = "1", ["itemDataarray"] = "[{\"itemname\":\"" + name + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
            ["supplieritemDataarray"] = "[]", ["itembrandDataArray"] = "[]", ["itemtypearray"] = "[]", ["itemdimenstionarray"] = "[]",
        }))[0]["id"];

        // an order of 10 of the item at 100 + 18% IGST with its delivery schedule (order type 1 domestic, 2 export); answers the save's row
        private async Task<JToken> SaveOrder(string entry, int oaid, string oano, int cust, int item, string qty = "10", string type = "1")
        {
            // The order save takes every section as a form field; the loop fills the ones these
            // tests leave unused with empty JSON arrays.
            var form = new Dictionary<string, string> { ["entrytype"] = entry, ["userid"] = "1" };
            foreach (var a in new[] { "soppaymenttermarray", "soptermsandconditionarray", "SOPdocumentsrequiredarray", "SOPaccessoriesarray",
                                      "SOPpackinginstructions", "SOPinstallationinfo", "SopDiscSummary", "leviesarray" }) form[a] = "[]";
            // Insert passes oaid 0 and Update passes the saved oaid with the order's own number.
            // ConfirmedOrder sends an empty oano and reads the number back from the saved row,
            // while sending an existing number on Insert is refused.
            form["SOPheaderArray"] = $"[{{\"oaid\":\"{oaid}\",\"oano\":\"{oano}\",\"oadate\":\"2026-12-01\",\"customerid\":\"{cust}\",\"custpono\":\"PO-1\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\",\"ordertype\":\"{type}\"}}]";
            // qty goes both to the line and to the delivery schedule, so the whole quantity is
            // scheduled.
            form["sopdetailarray"] = $"[{{\"itemid\":\"{item}\",\"orderedquantity\":\"{qty}\",\"rate\":\"100\",\"igstrate\":\"18\"}}]";
            form["sopdeliveryschedulearray"] = $"[{{\"itemid\":\"{item}\",\"deliverydate\":\"2026-12-20\",\"qtytobedispatch\":\"{qty}\"}}]";
            // Answers the first reply row, which carries the id and oano or a message.
            return (await api.Post(Sop + "saveSaleOrder", form))[0];
        }

        // a new customer's order, submitted and confirmed by production; answers (customer, item, order)
        private async Task<(int cust, int item, int oaid)> ConfirmedOrder()
        {
            int cust = await Customer(Api.Unique("Cust")), item = await Item(Api.Unique("Gear"));
            // The new order is submitted, and then its first delivery schedule row is confirmed by
            // production.
            int oaid = (int)(await SaveOrder("Insert", 0, "", cust, item))["id"];
            await api.Get($"{Sop}submitcustomerorder?coid=1&boid=1&fyid=1&userid=1&oaid={oaid}&issubmit=true");
            var schedule = (await api.Get($"{Sop}Getdeliveryschedule?coid=1&boid=1&oaid={oaid}"))["Table"][0];
            // The confirmation travels as a query parameter, so its JSON is escaped with
            // Uri.EscapeDataString. Production's date is in day/month/year form, unlike the other
            // dates these tests send.
            var confirmed = await api.Get($"{Sop}orderconfirmbyprdn?flag=C&userid=1&sopdeliveryschedulearray=" +
                Uri.EscapeDataString($"[{{\"id\":\"{schedule["id"]}\",\"orderid\":\"{oaid}\",\"deliverydatebyproduction\":\"18/12/2026\"}}]"));
            // The helper fails here if confirmation did not succeed, so the tests that call it
            // start from a confirmed order.
            Assert.Equal("Confirmed successfully", (string)confirmed[0]["message"]);
            return (cust, item, oaid);
        }

        [Fact]
        public async Task OrderIsSubmittedConfirmedDispatchedAcceptedAndTurnedIntoAProforma()
        {
            var (cust, item, oaid) = await ConfirmedOrder();
            // After confirmation the whole 10 is still pending, since nothing has been dispatched
            // yet.
            var order = await api.Get($"{Sop}getcustomerorderdata?coid=1&boid=1&oaid={oaid}");
            Assert.Equal("Confirmed", (string)order["Table"][0]["orderstatus"]);
            Assert.Equal(10m, (decimal)order["Table1"][0]["pendingqty"]);
            // Reusing the confirmed order's number in a new Insert is refused with a message.
            Assert.Equal("Order number already exists", (string)(await SaveOrder("Insert", 0, (string)order["Table"][0]["oano"], cust, item))["message"]);
            Assert.Contains((await api.Get($"{Sop}getcustomerorderlist?coid=1&boid=1&fyid=1&userid=1&menuid=1&passtype=C"))["Table"], o => (int)o["oaid"] == oaid);
            // the invoice screen's look-ups by the order's type (1 domestic) find the customer and the order's pending line
            Assert.Contains((await api.Get($"{Sop}SOPINVOICE/getordertypecustomers?coid=1&boid=1&ordertype=1"))["Table"], c => (int)c["id"] == cust);
            Assert.Equal(10m, (decimal)Assert.Single((await api.Get($"{Sop}SOPINVOICE/getcustomerorders?coid=1&boid=1&customerid={cust}&ordertype=1"))["Table"])["pendingqty"]);
            // The order is domestic (type 1), so order type 2 finds nothing for the customer.
            Assert.Empty((await api.Get($"{Sop}SOPINVOICE/getcustomerorders?coid=1&boid=1&customerid={cust}&ordertype=2"))["Table"]);

            // Dispatch advice for 4 of the order's 10, with the unused sections sent as empty
            // arrays.
            var form = new Dictionary<string, string> { ["entrytype"] = "Insert", ["userid"] = "1" };
            foreach (var a in new[] { "packinglistarray", "expcarriagearray", "packinginstruction", "paymentterms", "lcarray", "termsandconditionarray",
                                      "deliveryschedulearray", "documentsrequiredarray", "transportarray", "leviesarray" }) form[a] = "[]";
            form["headerArray"] = $"[{{\"dadate\":\"2026-12-15\",\"customerid\":\"{cust}\",\"oaids\":\"{oaid}\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}}]";
            form["detailarray"] = $"[{{\"oaid\":\"{oaid}\",\"itemid\":\"{item}\",\"orderedquantity\":\"10\",\"qtytodispatch\":\"4\",\"rate\":\"100\"}}]";
            int daid = (int)(await api.Post(Sop + "savedispatch", form))[0]["id"];
            // The same form confirms the advice and, once actiontaken is added, accepts it; daids
            // is a JSON array of advice ids.
            var ids = new Dictionary<string, string> { ["coid"] = "1", ["boid"] = "1", ["fyid"] = "1", ["userid"] = "1", ["daids"] = $"[{{\"daid\":{daid}}}]" };
            // A proforma cannot be made before the advice is accepted, and the refusal comes back
            // as a message.
            Assert.Equal("Dispatch advice is not accepted", (string)(await api.Post($"{Sop}Convertdatoproforma?coid=1&boid=1&userid=1&fyid=1&daid={daid}"))[0]["message"]);
            await api.Post(Sop + "confirmdispatchadvice", ids);
            // A confirmed advice appears in the dispatch list with passtype P.
            Assert.Contains((await api.Get($"{Sop}getdispatchlist?PageNumber=1&PageSize=1000&coid=1&boid=1&passtype=P"))["Table"], d => (int)d["daid"] == daid);
            ids["actiontaken"] = "Accept";
            Assert.Equal("Accepted", (string)(await api.Post(Sop + "acceptdispatchorder", ids))[0]["message"]);
            // After acceptance the order's pending quantity is 10 − 4 = 6.
            var pending = (await api.Get($"{Sop}getPendingOAlistforMRP?coid=1&boid=1&fyid=1"))["Table"].Single(r => (int)r["oaid"] == oaid);
            Assert.Equal(6m, (decimal)pending["pendingqty"]);

            // Once the advice is accepted the conversion succeeds, and the advice then records the
            // proforma's id.
            var pi = (await api.Post($"{Sop}Convertdatoproforma?coid=1&boid=1&userid=1&fyid=1&daid={daid}"))[0];
            Assert.Equal("Proforma created", (string)pi["message"]);
            Assert.Equal((int)pi["id"], (int)(await api.Get($"{Sop}getdispatchdata?coid=1&boid=1&fyid=1&daid={daid}"))["Table"][0]["proformaid"]);
            // The proforma's id does not appear as an invoice row in the GSTR-1 data for the
            // financial year range queried.
            Assert.DoesNotContain((await api.Get($"{Sop}getgstr1data?coid=1&boid=1&fromdate=2026-04-01&todate=2027-03-31"))["Table"], r => (int)r["invid"] == (int)pi["id"]);
        }

        [Fact]
        public async Task OrderUpdateKeepsItsRevisionAndAnUploadIsRecordedForItsUser()
        {
            int cust = await Customer(Api.Unique("Cust")), item = await Item(Api.Unique("Gear"));
            var saved = await SaveOrder("Insert", 0, "", cust, item);
            int oaid = (int)saved["id"];
            // Updating the quantity to 25 under the same number keeps revision 0 with the 10 first
            // saved, and sets amendment number 1, which comes back as text.
            Assert.Equal("Updated successfully", (string)(await SaveOrder("Update", oaid, (string)saved["oano"], cust, item, "25"))["message"]);
            var old = await api.Get($"{Sop}getcustorderreviseddata?coid=1&boid=1&oaid={oaid}&revisedid=0&userid=1");
            Assert.Equal(10m, (decimal)old["Table1"][0]["orderedquantity"]);
            Assert.Equal("1", (string)(await api.Get($"{Sop}getcustomerorderdatabyno?coid=1&boid=1&oano={saved["oano"]}&fyid=1"))["Table"][0]["amendmentno"]);

            // One multipart field named file holds a short text as UTF-8 bytes with a .txt file
            // name.
            var content = new MultipartFormDataContent { { new ByteArrayContent("PO copy"u8.ToArray()), "file", "po.txt" } };
            // The client comes from the fixture and posts the multipart body directly. userid 7
            // differs from the order's user 1, so the createdby check can tell the uploader apart.
            var response = await api.CreateClient().PostAsync($"{Sop}UploadFile?module=SOP&form=order&Orderid={oaid}&Orderno={saved["oano"]}&coid=1&boid=1&fyid=1&userid=7&osservertype=Linux", content);
            string answer = await response.Content.ReadAsStringAsync();
            // The reply is a JSON string, so it begins with a quote before the success text.
            Assert.StartsWith("\"Upload Success.", answer);
            // Table11 of the order's data holds its uploaded files. The single row records user 7
            // and a path that File.Exists finds from the test process.
            var file = (await api.Get($"{Sop}getcustomerorderdata?coid=1&boid=1&oaid={oaid}"))["Table11"].Single();
            Assert.Equal(7, (int)file["createdby"]);
            Assert.True(File.Exists((string)file["fileinfo"]));
        }

        [Fact]
        public async Task ContractReviewIsSavedOncePerOrder()
        {
            var (_, _, oaid) = await ConfirmedOrder();
            // Builds a review form for order id with the given ldclause text and emddetailrequired
            // set to true.
            Dictionary<string, string> Review(int id, string ld) => new() { ["entrytype"] = "Insert", ["userid"] = "1", ["coid"] = "1", ["boid"] = "1",
                ["contractreviewarray"] = $"[{{\"oaid\":{id},\"crdate\":\"2026-12-02\",\"emddetailrequired\":true,\"ldclause\":\"{ld}\"}}]" };
            // Saving twice for the same order leaves a single review that carries the second
            // clause.
            await api.Post(Sop + "saveContractReview", Review(oaid, "1%"));
            await api.Post(Sop + "saveContractReview", Review(oaid, "0.5% a week"));
            var review = Assert.Single((await api.Get($"{Sop}getcontractreviewdata?coid=1&boid=1&oaid={oaid}"))["Table"]);
            Assert.Equal("0.5% a week", (string)review["ldclause"]);
            Assert.True((bool)review["emddetailrequired"]);
            // A review for order 0 is refused with id 0.
            Assert.Equal(0, (int)(await api.Post(Sop + "saveContractReview", Review(0, "x")))[0]["id"]);
        }

        [Fact]
        public async Task Gstr2AndUtilizationReadTheGrnsAndTheirVouchers()
        {
            // A supplier saved inline, without a gsTin, for the GRN.
            int suplid = (int)(await api.Post("/api/Masters/SupplierMaster/SaveSupplier", new()
            {
                ["Entrytype"] = "Insert", ["UserId"] = "1", ["fyid"] = "1", ["ContactDataarray"] = "[]", ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]",
                ["CompanyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + Api.Unique("Supplier") + "\",\"categoryid\":\"1\"}]",
            }))[0]["id"];
            int item = await Item(Api.Unique("Steel"));
            string bill = Api.Unique("B");
            // One GRN of 10 at 100 with CGST and SGST of 18 each, so the bill amount is 1000 + 18
            // + 18 = 1036. Insert creates it with grnid 0, and BillPassing passes the bill of the
            // saved grnid; Range covers the GRN's fixed date.
            Dictionary<string, string> Grn(string entry, int grnid) => new()
            {
                ["entrytype"] = entry, ["userid"] = "1", ["fyid"] = "1", ["grnleviesarray"] = "[]", ["blankCatgArray"] = "[]",
                ["grnbatchwisearray"] = $"[{{\"itemid\":\"{item}\",\"quantity\":\"10\",\"batchno\":\"{bill}\"}}]",
                ["grnheaderarray"] = $"[{{\"grnid\":\"{grnid}\",\"grndate\":\"2025-02-14\",\"storeid\":\"1\",\"suplid\":\"{suplid}\",\"billno\":\"{bill}\",\"billamount\":\"1036\",\"billpassamount\":\"1036\",\"cgstamount\":\"18\",\"sgstamount\":\"18\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}}]",
                ["grndetailarray"] = $"[{{\"itemid\":\"{item}\",\"quantitybilled\":\"10\",\"quantityreceived\":\"10\",\"itemrate\":\"100\",\"cgstamount\":\"18\",\"sgstamount\":\"18\"}}]",
            };
            int grnid = (int)(await api.Post("/api/MaterialManagement/grn/savegrn", Grn("Insert", 0)))[0]["id"];
            const string Range = "coid=1&boid=1&fromdate=2025-02-14&todate=2025-02-14";
            // Before bill passing, the GSTR-2 row shows the 18 CGST but no voucher, and the second
            // utilization row shows no input tax.
            var row = (await api.Get(Sop + "getgstr2data?" + Range))["Table"].Single(r => (int)r["grnid"] == grnid);
            Assert.Equal(18m, (decimal)row["cgstamt"]);
            Assert.Equal(0, (int)row["vouchered"]);
            Assert.Equal(0m, (decimal)(await api.Get(Sop + "getgstutilization?" + Range))["Table"][1]["inputtax"]);

            const string G = "/api/MaterialManagement/grn/";
            // The first batch row still awaiting IQC (forqcreleased N) is the one to inspect and
            // release.
            int batch = (int)(await api.Get($"{G}getitemlistforiqc?coid=1&boid=1&grnid={grnid}&forqcreleased=N"))["Table"][0]["id"];
            // IQC and then GRN confirmation run in that order, each with the same batch and
            // nothing rejected, before the bill is passed.
            foreach (var step in new[] { "savegrniqc", "savegrnconfirmation" })
                await api.Post(G + step, new() { ["userid"] = "1", ["coid"] = "1", ["boid"] = "1", ["grnid"] = grnid.ToString(),
                    ["grnbatchwisearray"] = $"[{{\"id\":\"{batch}\",\"qcdate\":\"2025-02-14\",\"releasedate\":\"2025-02-14\",\"quantityrejected\":\"0\"}}]" });
            await api.Post(G + "savegrn", Grn("BillPassing", grnid));
            // Once the bill is passed, the second utilization row, CGST, has the 18 of input
            // credit left.
            var cgst = (await api.Get(Sop + "getgstutilization?" + Range))["Table"][1];
            Assert.Equal("CGST", (string)cgst["taxhead"]);
            Assert.Equal(18m, (decimal)cgst["creditleft"]);
        }

        [Fact]
        public async Task LedgerReceiptIsConfirmedByAccountsAndShowsInTheDayRegister()
        {
            var (cust, _, oaid) = await ConfirmedOrder();
            // A receipt (vtype R) against the confirmed order for its customer, dated on the day
            // the register is later read for.
            Dictionary<string, string> Receipt(string amount) => new() { ["entrytype"] = "Insert", ["coid"] = "1", ["boid"] = "1", ["userid"] = "1", ["fyid"] = "1",
                ["ledgerdata"] = $"[{{\"customerid\":\"{cust}\",\"oaid\":\"{oaid}\",\"vtype\":\"R\",\"refno\":\"CHQ-1\",\"dated\":\"2026-12-03\",\"amount\":\"{amount}\"}}]" };
            // A receipt of zero is refused with id 0.
            Assert.Equal(0, (int)(await api.Post(Sop + "SaveCustLedger", Receipt("0")))[0]["id"]);
            int id = (int)(await api.Post(Sop + "SaveCustLedger", Receipt("500")))[0]["id"];
            // The receipt of 500 waits in the list with passtype P until accounts confirm it
            // through checkbyacct.
            Assert.Contains((await api.Get($"{Sop}getcustledgerlist?PageNumber=1&PageSize=1000&coid=1&boid=1&fyid=1&userid=1&menuid=1&custtype=C&passtype=P"))["Table"], l => (int)l["id"] == id);
            Assert.Equal("Confirmed successfully", (string)(await api.Get($"{Sop}confirmcustledgerforsale?coid=1&boid=1&userid=1&menuid=1&passtype=C&checkbyacct={id}"))["Table"][0]["message"]);
            // The ledger entry's data allots the 500 received to the order.
            var data = await api.Get($"{Sop}getcustledgerdata?coid=1&boid=1&fyid=1&id={id}");
            Assert.Equal(500m, (decimal)data["Table1"].Single(o => (int)o["oaid"] == oaid)["received"]);

            // The day register for the receipt date lists it as Receipt booked under its id.
            var day = await api.Get($"{Sop}getdaywiseactivityregister?coid=1&boid=1&fyid=1&userid=1&fromdate=2026-12-03&todate=2026-12-03");
            Assert.Contains(day["Table"], a => (string)a["activity"] == "Receipt booked" && (int)a["refid"] == id);
        }

        [Fact]
        public async Task SalesWorkOrderRefusesATakenBlankAndIsSubmittedCheckedAndApproved()
        {
            var (_, item, oaid) = await ConfirmedOrder();
            // One unique blank number is shared by every save below, so a second Insert with it
            // clashes.
            string blank = Api.Unique("BL");
            // Builds a work order for the confirmed order and its item, with one detail line of
            // the blank for qty 5, business segment 2 and one feed type at 40.
            Dictionary<string, string> Swo(string entry, int swoid, string remarks) => new() { ["entrytype"] = entry, ["userid"] = "1", ["coid"] = "1", ["boid"] = "1",
                ["headerarray"] = $"[{{\"swoid\":\"{swoid}\",\"oaid\":\"{oaid}\",\"itemid\":\"{item}\",\"businesssegmentid\":\"2\",\"remarks\":\"{remarks}\",\"fyid\":\"1\"}}]",
                ["detailarray"] = $"[{{\"itemid\":\"{item}\",\"blankno\":\"{blank}\",\"qty\":\"5\"}}]", ["bsegarray"] = "[{\"feedtypeid\":\"1\",\"percentage\":\"40\"}]" };
            int swoid = (int)(await api.Post(Sop + "savesalesworkorder", Swo("Insert", 0, "first")))[0]["id"];
            // A second Insert with the same blank is refused, and the duplicate check names the
            // first work order as the blank's owner.
            Assert.Equal("Blank number already exists", (string)(await api.Post(Sop + "savesalesworkorder", Swo("Insert", 0, "x")))[0]["message"]);
            Assert.Equal(swoid, (int)Assert.Single((await api.Get($"{Sop}CheckDuplicateblankExists?coid=1&boid=1&userid=1&blankno={blank}"))["Table"])["swoid"]);
            // The update changes remarks to second, while revision 0 keeps first.
            await api.Post(Sop + "savesalesworkorder", Swo("Update", swoid, "second"));
            Assert.Equal("first", (string)(await api.Get($"{Sop}getsaleworkorderreviseddata?coid=1&boid=1&swoid={swoid}&revisedid=0"))["Table"][0]["remarks"]);

            // The first detail line is saved again with CNC remarks and one parameter for stage 1.
            // The stage tree returns that parameter under its first child's first subchild.
            var line = (await api.Get($"{Sop}getsaleworkorderdata?coid=1&boid=1&swoid={swoid}"))["Table1"][0];
            await api.Post(Sop + "savesalesworkorderdetail", new() { ["userid"] = "1", ["coid"] = "1", ["boid"] = "1",
                ["detailarray"] = $"[{{\"id\":\"{line["id"]}\",\"itemid\":\"{item}\",\"blankno\":\"{blank}\",\"qty\":\"5\",\"cncremarks\":\"cut\"}}]",
                ["paramarray"] = $"[{{\"woid\":\"{swoid}\",\"itemid\":\"{item}\",\"stageid\":\"1\",\"paramid\":\"1\",\"value1\":\"12mm\"}}]" });
            var tree = await api.Get($"{Sop}getwoitemwiseppcstages_data_new?coid=1&boid=1&woid={swoid}&itemid={item}");
            Assert.Equal("12mm", (string)tree[0]["children"][0]["subchildren"][0]["value1"]);
            // Segment 2 from the header comes back marked selected.
            Assert.True((bool)(await api.Get($"{Sop}getbsegmentlist_swo?coid=1&userid=1&swoid={swoid}")).Single(s => (int)s["id"] == 2)["selected"]);

            // The work order is submitted, then checked (type C, id in orderarray), then approved
            // (type A, id and remarks in the escaped orderRemarksarray). The list with passtype X
            // then shows it Approved.
            Assert.Equal("Submitted successfully", (string)(await api.Get($"{Sop}submitcustproj?coid=1&boid=1&fyid=1&userid=1&swoid={swoid}&issubmit=true"))["Table"][0]["message"]);
            Assert.Equal("Checked", (string)(await api.Get($"{Sop}approvewoorder?coid=1&boid=1&fyid=1&userid=1&type=C&orderarray={swoid}&orderRemarksarray=[]"))["Table"][0]["message"]);
            await api.Get($"{Sop}approvewoorder?coid=1&boid=1&fyid=1&userid=1&type=A&orderarray=&orderRemarksarray=" + Uri.EscapeDataString($"[{{\"swoid\":\"{swoid}\",\"remarks\":\"fine\"}}]"));
            var approved = (await api.Get($"{Sop}getsaleworkorderlist?PageNumber=1&PageSize=1000&coid=1&boid=1&userid=1&menuid=1&fyid=1&passtype=X"))["Table"].Single(w => (int)w["swoid"] == swoid);
            Assert.Equal("Approved", (string)approved["status"]);
            // The order's item shows the blank's 5 on work order.
            Assert.Equal(5m, (decimal)(await api.Get($"{Sop}getworkorderitems?coid=1&boid=1&oaid={oaid}"))["Table"][0]["qtyonwo"]);
        }

        [Fact]
        public async Task BomSubAssembliesAreTheComponentsWithABomOfTheirOwn()
        {
            // Three new items: a pump, a motor and wire.
            int pump = await Item(Api.Unique("Pump")), motor = await Item(Api.Unique("Motor")), wire = await Item(Api.Unique("Wire"));
            // Saves a BOM for product with part × 2 and wire × 3 and answers the BOM id.
            async Task<int> Bom(int product, int part) => (int)(await api.Post("/api/MaterialManagement/bom/savebom", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["bomheaderarray"] = "[{\"bomid\":\"0\",\"productid\":\"" + product + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["bomdetailarray"] = "[{\"cid\":\"" + part + "\",\"quantity\":\"2\"},{\"cid\":\"" + wire + "\",\"quantity\":\"3\"}]",
            }))[0]["id"];
            // The motor gets a BOM of its own first. The pump's BOM then uses the motor and wire,
            // and only the motor, which has its own BOM, is listed as a sub-assembly.
            await Bom(motor, wire);
            int pumpbom = await Bom(pump, motor);
            var sub = Assert.Single((await api.Get($"{Sop}getbomsubassbly?coid=1&boid=1&bomid={pumpbom}"))["Table"]);
            Assert.Equal(motor, (int)sub["itemid"]);
        }

        [Fact]
        public async Task CustomizedWorkOrderIsCheckedApprovedAndAcceptedAndKeepsRevisions()
        {
            var (_, item, oaid) = await ConfirmedOrder();
            // Builds a customized work order for order with one detail line of the item at qty.
            Dictionary<string, string> Cwo(string entry, int cwoid, int order, string qty) => new() { ["entrytype"] = entry, ["userid"] = "1", ["coid"] = "1", ["boid"] = "1",
                ["headerarray"] = $"[{{\"cwoid\":\"{cwoid}\",\"oaid\":\"{order}\",\"plantname\":\"Plant 2\",\"fyid\":\"1\"}}]",
                ["detailarray"] = $"[{{\"itemid\":\"{item}\",\"qty\":\"{qty}\",\"gearboxdtl\":\"GB-40\"}}]" };
            // Order 0 is refused with id 0. The insert for the real order holds 2, and after the
            // update to 3, revision 0 still holds 2.
            Assert.Equal(0, (int)(await api.Post(Sop + "savecustomizedworkorder", Cwo("Insert", 0, 0, "1")))[0]["id"]);
            int cwoid = (int)(await api.Post(Sop + "savecustomizedworkorder", Cwo("Insert", 0, oaid, "2")))[0]["id"];
            await api.Post(Sop + "savecustomizedworkorder", Cwo("Update", cwoid, oaid, "3"));
            Assert.Equal(2m, (decimal)(await api.Get($"{Sop}getcustomizedorderreviseddata?coid=1&boid=1&cwoid={cwoid}&revisedid=0"))["Table1"][0]["qty"]);
            // Passes C, A and T in that order, each with action Y and the work order in the
            // escaped orderarray; the final status then reads Accepted.
            foreach (var pass in new[] { "C", "A", "T" })
                await api.Post($"{Sop}confirmcustomizedworkorder?coid=1&boid=1&fyid=1&userid=1&menuid=1&passtype={pass}&action=Y&orderarray=" +
                    Uri.EscapeDataString($"[{{\"cwoid\":{cwoid},\"acceptedbyreamrks\":\"taken\"}}]"));
            // The print data shows the accepted order with the updated 3.
            var data = await api.Get($"{Sop}printcustomizedworkdata?coid=1&boid=1&cwoid={cwoid}");
            Assert.Equal("Accepted", (string)data["Table"][0]["status"]);
            Assert.Equal(3m, (decimal)data["Table1"][0]["qty"]);
            Assert.Contains((await api.Get($"{Sop}getcustomizedworkorderlist?PageNumber=1&PageSize=1000&coid=1&boid=1&fyid=1&userid=1&menuid=1&filtertype=A"))["Table"], c => (int)c["cwoid"] == cwoid);
        }

        [Fact]
        public async Task SpareFeedbackNeedsAWorkOrderAndIsListedOpenUntilClosed()
        {
            var (_, item, oaid) = await ConfirmedOrder();
            // A bare work order for the order, with empty detail and segment arrays, for the
            // feedback to refer to.
            int swoid = (int)(await api.Post(Sop + "savesalesworkorder", new() { ["entrytype"] = "Insert", ["userid"] = "1", ["coid"] = "1", ["boid"] = "1",
                ["headerarray"] = $"[{{\"oaid\":\"{oaid}\",\"itemid\":\"{item}\",\"fyid\":\"1\"}}]", ["detailarray"] = "[]", ["bsegarray"] = "[]" }))[0]["id"];
            string customer = Api.Unique("Mill");
            // Builds one feedback row: id 0 inserts, a saved id updates, and a closeddate closes
            // the row.
            Dictionary<string, string> Feedback(int id, int wo, string closed) => new() { ["coid"] = "1", ["boid"] = "1", ["userid"] = "1",
                ["detailarray"] = $"[{{\"id\":\"{id}\",\"swoid\":\"{wo}\",\"customer\":\"{customer}\",\"itemid\":\"{item}\",\"productionoutput\":\"900 t\",\"closeddate\":\"{closed}\"}}]" };
            // Feedback with work order 0 is refused with id 0.
            Assert.Equal(0, (int)(await api.Post(Sop + "savesparefeedbackdata", Feedback(0, 0, "")))[0]["id"]);
            int id = (int)(await api.Post(Sop + "savesparefeedbackdata", Feedback(0, swoid, "")))[0]["id"];
            // Type O lists open feedback and type C closed feedback, searched by the unique
            // customer text.
            string list = $"{Sop}getsparefeedbacklist?PageNumber=1&PageSize=10&coid=1&boid=1&userid=1&search={customer}&type=";
            Assert.Equal("900 t", (string)Assert.Single((await api.Get(list + "O"))["Table"])["productionoutput"]);
            // Setting the closing date moves the row from the open list to the closed one.
            await api.Post(Sop + "savesparefeedbackdata", Feedback(id, swoid, "2026-12-09"));
            Assert.Empty((await api.Get(list + "O"))["Table"]);
            Assert.Single((await api.Get(list + "C"))["Table"]);

            // rows with a blank id and id 0 are both new rows
            string other = Api.Unique("Mill");
            // Two rows sent together are both inserted; the reply's first id is positive, and both
            // rows show as open because neither has a closeddate.
            var two = await api.Post(Sop + "savesparefeedbackdata", new() { ["coid"] = "1", ["boid"] = "1", ["userid"] = "1",
                ["detailarray"] = $"[{{\"id\":\"0\",\"swoid\":\"{swoid}\",\"customer\":\"{other}\"}},{{\"id\":\"\",\"swoid\":\"{swoid}\",\"customer\":\"{other}\"}}]" });
            Assert.True((int)two[0]["id"] > 0);
            Assert.Equal(2, (await api.Get($"{Sop}getsparefeedbacklist?PageNumber=1&PageSize=10&coid=1&boid=1&userid=1&search={other}&type=O"))["Table"].Count());
        }

        [Fact]
        public async Task IrdIsSavedForTheCustomersOrderConfirmedCheckedAndApproved()
        {
            var (cust, item, oaid) = await ConfirmedOrder();
            // A second customer, whose IRD against the first customer's order is refused.
            int other = await Customer(Api.Unique("Other"));
            Dictionary<string, string> Ird(int customer, string qty) => new() { ["statementtype"] = "Insert", ["userid"] = "1",
                ["hdrarray"] = $"[{{\"customerid\":\"{customer}\",\"oaid\":\"{oaid}\",\"irddate\":\"2026-12-06\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}}]",
                ["detailarray"] = $"[{{\"itemid\":\"{item}\",\"qty\":\"{qty}\",\"assigneddeptid\":\"1\"}}]" };
            Assert.Equal("Order is not of this customer", (string)(await api.Post(Sop + "saveirddata", Ird(other, "1")))[0]["message"]);
            // An IRD for 4 of the order's 10.
            int irdid = (int)(await api.Post(Sop + "saveirddata", Ird(cust, "4")))[0]["id"];
            // A production work order for 6 of the item against the order, whose first line is
            // then allocated to a batch for all 6.
            int wo = (int)(await api.Post("/api/Production/WorkOrder/savewo", new() { ["entrytype"] = "Insert", ["userid"] = "1",
                ["woheaderarray"] = "[{\"coid\":1,\"boid\":1,\"fyid\":1}]", ["wodetailarray"] = $"[{{\"itemid\":{item},\"oaid\":{oaid},\"quantity\":\"6\"}}]" }))[0]["id"];
            int dtl = (int)(await api.Get($"/api/Production/WorkOrder/getwodata?coid=1&boid=1&woid={wo}"))["Table1"][0]["id"];
            await api.Get($"/api/Production/WorkOrder/allocatebatch?userid=1&wodtlid={dtl}&supervisorid=0&batchid=0&qty=6");
            // The order's item look-up returns four-decimal text: 4 on work order and 6 in work in
            // progress, in line with the IRD's 4 and the batch's 6, and 10 pending for work order.
            var items = (await api.Get($"{Sop}getcustomerorderitemsforird?coid=1&boid=1&oaid={oaid}")).Single();
            Assert.Equal("4.0000", (string)items["onwo"]);
            Assert.Equal("6.0000", (string)items["wip"]);
            Assert.Equal("10.0000", (string)items["pendingforwo"]);
            // An order of type 1 counts as domestic quantity, while a new export order (type 2)
            // for 7 shows 0 domestic and 7 export.
            Assert.Equal(("10.0000", "0.0000"), ((string)items["domqty"], (string)items["expqty"]));
            int export = (int)(await SaveOrder("Insert", 0, "", cust, item, "7", "2"))["id"];
            var exported = (await api.Get($"{Sop}getcustomerorderitemsforird?coid=1&boid=1&oaid={export}")).Single();
            Assert.Equal(("0.0000", "7.0000"), ((string)exported["domqty"], (string)exported["expqty"]));

            // The IRD is confirmed, then passed C and then A through confirmirditems, whose array
            // carries the irdid under the key cwoid. Its status then reads Approved, and it shows
            // in the list with routetype X.
            await api.Post($"{Sop}confirmirddata?coid=1&boid=1&irdid={irdid}&type=C");
            foreach (var pass in new[] { "C", "A" })
                await api.Get($"{Sop}confirmirditems?coid=1&boid=1&fyid=1&userid=1&type=Y&passtype={pass}&irdarray=" + Uri.EscapeDataString($"[{{\"cwoid\":{irdid},\"approvedbyremarks\":\"ok\"}}]"));
            Assert.Equal("Approved", (string)(await api.Get($"{Sop}getirddata?coid=1&boid=1&irdid={irdid}"))["Table"][0]["status"]);
            Assert.Contains((await api.Get($"{Sop}getirdlist?PageNumber=1&PageSize=1000&coid=1&boid=1&fyid=1&userid=1&routetype=X"))["Table"], r => (int)r["irdid"] == irdid);
        }
    }
}
