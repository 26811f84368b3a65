/*
 * Drives the marketing endpoints over HTTP through the shared Api fixture: enquiries and their
 * follow-ups and actions, quotations and their actions, proforma invoices, customer orders,
 * attachments, rights, tender items, ratings, forecasts and dashboard counts. Most bodies are
 * built by Form, which supplies the company, branch, year and user fields, and Quote adds the
 * fixed child arrays a quotation save needs. The chain test needs its steps in order: an enquiry
 * is linked to a quotation, the quotation is saved, submitted and approved, then converted to a
 * proforma and then to an order. A save answers with an id in its first row, and the tests read 0
 * as a refused step.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    public class MarketingTests : IClassFixture<Api>
    {
        private const string M = "/api/Quote/Marketing/";
        /// <summary>
        /// The company, branch, user and year parameters appended to most query strings.
        /// </summary>
        private const string C = "coid=1&boid=1&userid=1&fyid=1";
        private readonly Api api;
        public MarketingTests(Api api) => this.api = api;

        /// <summary>
        /// Starts from userid, coid, boid and fyid set to "1", then applies the arguments as key,
        /// value pairs, so a later pair can replace a default. An odd count of arguments throws
        /// when the last key has no value.
        /// </summary>
        private static Dictionary<string, string> Form(params string[] kv)
        {
            var form = new Dictionary<string, string> { ["userid"] = "1", ["coid"] = "1", ["boid"] = "1", ["fyid"] = "1" };
            for (int i = 0; i < kv.Length; i += 2) form[kv[i]] = kv[i + 1];
            return form;
        }

        /// <summary>
        /// Saves a prospect-type enquiry with one business segment row (id 1) and one detail row
        /// for 20 units of item 1, and returns the new enquiry id.
        /// </summary>
        private async Task<int> SaveEnquiry(string customer, string phone)
        {
            var saved = await api.Post(M + "Saveenquiry", Form("entrytype", "Insert", "bseg", "[{\"id\":\"1\",\"parentid\":\"0\",\"value\":\"1\"}]",
                "enqheader", "[{\"enqdate\":\"2026-12-10\",\"enqType\":\"4\",\"custtype\":\"P\",\"marketexecutive\":\"1\",\"customername\":\"" + customer
                    + "\",\"contactname\":\"R. Kale\",\"contactphone\":\"" + phone + "\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                "enqdetail", "[{\"itemid\":\"1\",\"qtyreqd\":\"20\",\"itemremarks\":\"bars\"}]"));
            return (int)saved[0]["id"];
        }

        /// <summary>
        /// Posts a quotation with one payment row and one terms row. The print data must return
        /// that terms text in Table3. The remaining child arrays are sent empty.
        /// </summary>
        private Dictionary<string, string> Quote(string entrytype, string hdr, string dtl) => Form("entrytype", entrytype, "hdrDataarray", hdr, "dtldataarray", dtl,
            "bseg", "[]", "paymentdataarray", "[{\"srno\":\"1\",\"paymentterm\":\"50% advance\",\"percent\":\"50\"}]",
            "termsDataarray", "[{\"srno\":\"1\",\"termsandcondition\":\"Prices are ex-works.\"}]", "documentsDataarray", "[]", "QuoteInstallation", "[]",
            "QuoteImages", "[]", "leviesarray", "[]");

        [Fact]
        public async Task EnquiryIsSavedListedFollowedUpAndActedOn()
        {
            string name = Api.Unique("Forge"), phone = Api.Unique("98");
            int id = await SaveEnquiry(name, phone);
            var list = await api.Get($"{M}getenquirylist?PageNumber=1&PageSize=10&coid=1&boid=1&search={name}");
            // Searching by the unique customer name lists only this enquiry, and its detail row
            // keeps the quantity of 20.
            Assert.Equal(id, (int)Assert.Single(list["Table"])["enqid"]);
            var data = await api.Get($"{M}getenquirydata?coid=1&boid=1&enqid={id}");
            Assert.Equal(20m, (decimal)Assert.Single(data["Table1"])["qtyreqd"]);
            // The enquiry can also be found by its contact phone, which is unique to this test.
            Assert.Equal(id, (int)Assert.Single((await api.Get($"{M}GetEnqPhoneoremailwise?{C}&phone={phone}"))["Table"])["enqid"]);
            // The segment list for the enquiry marks segment 1 as selected, as sent in bseg.
            Assert.Contains(await api.Get($"{M}getbsegmentlist?coid=1&userid=1&enquiryid={id}"), s => (int)s["id"] == 1 && (bool)s["selected"]);
            // A header with only coid and no detail rows is refused with id 0.
            Assert.Equal(0, (int)(await api.Post(M + "Saveenquiry", Form("entrytype", "Insert", "enqheader", "[{\"coid\":\"1\"}]", "enqdetail", "[]", "bseg", "[]")))[0]["id"]);

            // Links the follow-up to the enquiry through the id inside enqheader. Its remarks are
            // read back from the follow-up list.
            var follow = Form("entrytype", "Insert", "enqheader", "[{\"id\":\"" + id + "\"}]", "remarks", "Wants a quote", "nextfollowupdate", "2026-12-15",
                "escalateto", "1", "cdate", "2026-12-10", "ctime", "10:30");
            Assert.True((int)(await api.Post(M + "SaveEnqFollowup", follow))[0]["id"] > 0);
            Assert.Equal("Wants a quote", (string)Assert.Single((await api.Get($"{M}GetEnquiryfollowup?PageNumber=1&PageSize=10&coid=1&boid=1&enqid={id}"))["Table"])["remarks"]);

            // Hold and forward-to-dealer each answer with the enquiry id. The dealer ids are sent
            // as one comma-separated string and come back unchanged.
            Assert.Equal(id, (int)(await api.Post($"{M}Savehold?entrytype=Insert&{C}&enqid={id}&holddate=2026-12-11&holdremarks=Budget"))[0]["id"]);
            Assert.Equal(id, (int)(await api.Post($"{M}SaveFwdtoDealer?entrytype=Insert&{C}&enqid={id}&dealerids=5,6"))[0]["id"]);
            // An unknown status value is refused with id 0, and checkenquiryactions still shows
            // status 5.
            Assert.Equal(0, (int)(await api.Post($"{M}changeStatus?entrytype=Insert&{C}&enqid={id}&status=99"))[0]["id"]);
            var check = (await api.Get($"{M}checkenquiryactions?{C}&enqid={id}"))["Table"][0];
            Assert.Equal(5, (int)check["enqstatus"]);
            Assert.Equal("Budget", (string)check["holdremark"]);
            Assert.Equal("5,6", (string)check["dealerids"]);
            // Rejecting answers with the enquiry id. The later attempt to convert the rejected
            // enquiry to a quotation returns 0.
            Assert.Equal(id, (int)(await api.Post($"{M}Saveenqactions?entrytype=Reject&{C}&enqid={id}&rejectid=12&rejectionremarks=Price"))[0]["id"]);
            Assert.Equal(0, (int)(await api.Post($"{M}Convertenquirytoquote?statementtype=Insert&{C}&enqid={id}"))["Table"][0]["id"]);
        }

        [Fact]
        public async Task EnquiryBecomesQuoteThenProformaThenCustomerOrder()
        {
            string name = Api.Unique("Works");
            int enq = await SaveEnquiry(name, Api.Unique("97"));
            // Linking an enquiry creates its quotation. Linking again returns the same quotation
            // id, and the quotation list shows it.
            var quote = (await api.Get($"{M}LinktoQuotation?{C}&enqid={enq}"))[0];
            int q = (int)quote["id"];
            Assert.Equal(q, (int)(await api.Get($"{M}LinktoQuotation?{C}&enqid={enq}"))[0]["id"]);
            Assert.Equal(q, (int)(await api.Get($"{M}getQuotationlist?PageNumber=1&PageSize=10&coid=1&boid=1&fyid=1&menuid=1&search={name}"))["Table"][0]["quoteid"]);

            // Updates the linked quotation: 20 units at 500 give a basic amount of 10000 and a
            // total of 11800. The print data must return that order amount.
            var saved = await api.Post(M + "Savequotation", Quote("Update",
                "[{\"id\":\"" + q + "\",\"quoteno\":\"" + quote["quoteno"] + "\",\"enqid\":\"" + enq + "\",\"customername\":\"" + name + "\",\"basicamt\":\"10000\",\"orderamt\":\"11800\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                "[{\"itemid\":\"1\",\"billingdescription\":\"EN8 bar\",\"rate\":\"500\",\"orderedquantity\":\"20\",\"basicamount\":\"10000\",\"totalamt\":\"11800\"}]"));
            Assert.Equal(q, (int)saved[0]["id"]);
            // Revision 0 of the quotation holds one detail row.
            Assert.Single((await api.Get($"{M}Getreviseddata?coid=1&boid=1&revisedno=0&quoteid={q}"))["Table1"]);
            var print = await api.Get($"{M}GetQuoteprintdata?{C}&quoteid={q}");
            Assert.Equal(11800m, (decimal)print["Table"][0]["orderamt"]);
            Assert.Equal("Prices are ex-works.", (string)Assert.Single(print["Table3"])["termsandcondition"]);

            // Approve before Submit returns 0. After Submit the quotation appears in the passtype
            // P list, and Approve then sets orderstatus to Approved.
            Assert.Equal(0, (int)(await api.Post($"{M}Savequoteactions?entrytype=Approve&{C}&quoteid={q}"))[0]["id"]);
            await api.Post($"{M}Savequoteactions?entrytype=Submit&{C}&quoteid={q}");
            Assert.Contains((await api.Get($"{M}getQuotationlist?PageNumber=1&PageSize=100&coid=1&boid=1&fyid=1&menuid=1&passtype=P&search={name}"))["Table"], r => (int)r["quoteid"] == q);
            await api.Post($"{M}Savequoteactions?entrytype=Approve&{C}&quoteid={q}");
            Assert.Equal("Approved", (string)(await api.Get($"{M}checkQuoteactions?{C}&quoteid={q}"))["Table"][0]["orderstatus"]);

            // Converting the approved quotation gives a proforma whose total, 11800, is carried
            // over from the quotation.
            var pi = (await api.Post($"{M}ConverttoProformInvoice?statementtype=Insert&quoteid={q}&{C}"))["Table"][0];
            int piid = (int)pi["id"];
            var pis = await api.Get($"{M}getproformalist?PageNumber=1&PageSize=10&sort=pino&sortorder=asc&coid=1&boid=1&fyid=1&userid=1&menuid=1&search={name}&type=&searchtype=");
            Assert.Equal(11800m, (decimal)Assert.Single(pis["Table"])["totalamt"]);
            // Updates the proforma to 20 units at 475, that is 9500, with a total of 11210, which
            // is 9500 times 1.18. The save answers with the proforma id.
            var inv = new Dictionary<string, string>
            {
                ["entrytype"] = "Update", ["userid"] = "1", ["leviesarray"] = "[]", ["paymentterms"] = "[]", ["termscondition"] = "[]",
                ["invoiceheaderArray"] = "[{\"piid\":\"" + piid + "\",\"pino\":\"" + pi["pino"] + "\",\"quoteid\":\"" + q + "\",\"customername\":\"" + name + "\",\"totalamt\":\"11210\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                ["invoicedetailArray"] = "[{\"itemid\":\"1\",\"rate\":\"475\",\"orderedquantity\":\"20\",\"totalamt\":\"11210\"}]",
            };
            Assert.Equal(piid, (int)(await api.Post(M + "saveinvoice", inv))[0]["id"]);
            Assert.Equal(11210m, (decimal)(await api.Get($"{M}getinvoicedata?coid=1&boid=1&fyid=1&userid=1&invid={piid}"))["Table"][0]["totalamt"]);
            // Revision 0 of the proforma still shows the 11800 from before the update, while the
            // invoice data shows 11210.
            Assert.Equal(11800m, (decimal)(await api.Get($"{M}Getrevisedpidata?coid=1&boid=1&revisedno=0&piid={piid}"))["Table1"][0]["totalamt"]);

            // The first conversion of the proforma gives an order id above 0, and a second
            // conversion returns 0. The order list then shows the updated amount of 11210.
            var order = (await api.Get($"{M}ConvertPItoorder?piid={piid}&{C}"))["Table"][0];
            Assert.True((int)order["id"] > 0);
            Assert.Equal(0, (int)(await api.Get($"{M}ConvertPItoorder?piid={piid}&{C}"))["Table"][0]["id"]);
            var orders = await api.Get($"/api/SOP/getcustomerorderlist?PageNumber=1&PageSize=10&coid=1&boid=1&search={name}");
            Assert.Equal(11210m, (decimal)Assert.Single(orders["Table"])["orderamt"]);

            // quotations of a customer of the customer master, by its id only: the orders made from them carry its name
            string other = Api.Unique("Tools");
            int cust = (int)(await api.Post("/api/Masters/customermaster/SaveCustomer", Form("entrytype", "Insert", "ContactDataarray", "[]", "BankDataArray", "[]",
                "LicenseDataArray", "[]", "companyDataarray", "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + other + "\"}]")))[0]["id"];
            var oanos = new List<string>();
            // Makes one quotation per pass: the first is turned straight into an order, and the
            // second goes through a proforma first. Each quotation is 10 units at 200, that is
            // 2000, with a total of 2360. Each order number is collected and must list the
            // customer-master name.
            foreach (bool viaPi in new[] { false, true })
            {
                int q2 = (int)(await api.Post(M + "Savequotation", Quote("Insert", "[{\"customerid\":\"" + cust + "\",\"orderamt\":\"2360\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                    "[{\"itemid\":\"1\",\"rate\":\"200\",\"orderedquantity\":\"10\",\"totalamt\":\"2360\"}]")))[0]["id"];
                // In the proforma pass, the proforma id is taken from the conversion reply and
                // used at once in ConvertPItoorder.
                var made = viaPi ? await api.Get($"{M}ConvertPItoorder?piid={(await api.Post($"{M}ConverttoProformInvoice?statementtype=Insert&quoteid={q2}&{C}"))["Table"][0]["id"]}&{C}")
                    : await api.Post($"{M}Convertquotetoorder?statementtype=Insert&quoteid={q2}&userid=1");
                oanos.Add((string)made["Table"][0]["oano"]);
                var found = await api.Get($"/api/SOP/getcustomerorderlist?PageNumber=1&PageSize=10&coid=1&boid=1&fyid=1&searchtype=oano&search={oanos[^1]}");
                Assert.Equal(other, (string)found["Table"].Single(o => (string)o["oano"] == oanos[^1])["customername"]);
            }
            var byCustomer = await api.Get($"/api/SOP/getcustomerorderlist?PageNumber=1&PageSize=10&coid=1&boid=1&search={other}");
            // The order numbers, in the order they were made, must equal the name search results
            // sorted numerically. So the numbers must parse as integers and rise from one order to
            // the next.
            Assert.Equal(oanos, byCustomer["Table"].Select(o => (string)o["oano"]).OrderBy(n => int.Parse(n)).ToList());
            Assert.All(byCustomer["Table"], o => Assert.Equal(2360m, (decimal)o["orderamt"]));
        }

        [Fact]
        public async Task QuoteFollowUpAndAttachmentAreKept()
        {
            // Saves a quotation with no detail rows, since only a row is needed for the follow-up
            // and the attachment.
            int q = (int)(await api.Post(M + "Savequotation", Quote("Insert", "[{\"customername\":\"" + Api.Unique("Cust") + "\",\"coid\":\"1\"}]", "[]")))[0]["id"];
            var follow = Form("entrytype", "Insert", "quotheader", "[{\"id\":\"" + q + "\"}]", "remarks", "Sent the offer", "nextfollowupdate", "2026-12-17",
                "escalateto", "1", "cdate", "2026-12-10", "ctime", "11:00");
            Assert.True((int)(await api.Post(M + "SaveQuoteFollowup", follow))[0]["id"] > 0);
            Assert.Equal("Sent the offer", (string)Assert.Single((await api.Get($"{M}GetQuotefollowup?PageNumber=1&PageSize=10&coid=1&boid=1&quoteid={q}"))["Table"])["remarks"]);

            // The file content includes the quotation id, so the bytes read back can only come
            // from this upload.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes("drawing rev " + q);
            var content = new MultipartFormDataContent { { new ByteArrayContent(bytes), "file", "drawing.txt" } };
            var up = await api.CreateClient().PostAsync($"{M}UploadFile?module=Marketing&form=Quote&QuoteId={q}&Quoteno=1&{C}&osservertype=Linux", content);
            Assert.StartsWith("\"Upload Success.", await up.Content.ReadAsStringAsync());
            // Files are addressed by module, form and quotation id, and both Getfiles and
            // DownloadFile must return the exact bytes that were uploaded.
            string file = $"fileName=drawing.txt&osservertype=Linux&module=Marketing&form=Quote&RefNo={q}";
            Assert.Equal(bytes, await api.CreateClient().GetByteArrayAsync($"{M}Getfiles?{file}"));
            Assert.Equal(bytes, await api.CreateClient().GetByteArrayAsync($"{M}DownloadFile?{file}"));
            // The quotation's order data lists the attachment name in Table9.
            Assert.Equal("drawing.txt", (string)Assert.Single((await api.Get($"{M}getquoteorderdata?coid=1&boid=1&quoteid={q}"))["Table9"])["filename"]);
        }

        /// <summary>
        /// Wraps the category rows in the single field that the rights save reads.
        /// </summary>
        private static Dictionary<string, string> Rights(string rows) => new() { ["enqtypearray"] = rows };

        [Fact]
        public async Task EnquiryTypeRightsPerUserAndPerRole()
        {
            // For type U the save answers with refid, here user 1. The stored rows for that user
            // must be categories 4 and 6, in that order.
            Assert.Equal(1, (int)(await api.Post($"{M}saveEnquiryTypeRights?coid=1&boid=1&userid=1&type=U&refid=1", Rights("[{\"categoryid\":4},{\"categoryid\":6}]")))[0]["id"]);
            var users = await api.Get($"{M}GetUserEnquiryTypeRights?coid=1&boid=1&type=U");
            Assert.Equal(new[] { 4, 6 }, users["Table2"].Where(r => (int)r["userid"] == 1).Select(r => (int)r["categoryid"]));
            // For type R the save answers with the role id 2, and the role holds the single
            // category 5.
            Assert.Equal(2, (int)(await api.Post($"{M}saveEnquiryTypeRights?coid=1&boid=1&userid=1&type=R&refid=2", Rights("[{\"categoryid\":5}]")))[0]["id"]);
            Assert.Equal(5, (int)Assert.Single((await api.Get($"{M}GetUserEnquiryTypeRights?coid=1&boid=1&type=R"))["Table2"], r => (int)r["roleid"] == 2)["categoryid"]);
            // Role 999 with no rows is refused with id 0.
            Assert.Equal(0, (int)(await api.Post($"{M}saveEnquiryTypeRights?coid=1&boid=1&userid=1&type=R&refid=999", Rights("[]")))[0]["id"]);
        }

        [Fact]
        public async Task TenderItemIsSavedListedAndADuplicateIsRefused()
        {
            string name = Api.Unique("Valve");
            var form = new Dictionary<string, string> { ["entrytype"] = "Insert", ["fyid"] = "1",
                ["tempItemDataarray"] = "[{\"name\":\"" + name + "\",\"units\":\"Nos\",\"code\":\"TV\",\"coid\":\"1\",\"boid\":\"1\",\"userid\":\"1\"}]" };
            int id = (int)(await api.Post(M + "Savetenderitems", form))[0]["id"];
            Assert.True(id > 0);
            // Posting the same form again is refused with id 0, and the duplicate check by name
            // returns the first id.
            Assert.Equal(0, (int)(await api.Post(M + "Savetenderitems", form))[0]["id"]);
            Assert.Equal(id, (int)Assert.Single((await api.Get($"{M}CheckDuplicateItemExists?coid=1&boid=1&userid=1&itemname={name}"))["Table"])["id"]);
            // A tender item saved through the marketing controller is listed by the item master
            // controller with its units.
            var list = await api.Get($"/api/Masters/ItemMAster/gettenderitemlist?PageNumber=1&PageSize=10&sort=name&sortorder=asc&coid=1&boid=1&fyid=1&userid=1&search={name}");
            Assert.Equal("Nos", (string)Assert.Single(list["Table"])["units"]);
        }

        [Fact]
        public async Task CustomerLookUpsTermsAndReportsReadTheSavedRows()
        {
            string name = Api.Unique("Buyer"), phone = Api.Unique("96");
            var cust = new Dictionary<string, string> { ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]",
                ["companyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + name + "\",\"categoryid\":\"1\",\"mobile_number\":\"" + phone + "\"}]",
                ["ContactDataarray"] = "[{\"name\":\"S. Kulkarni\",\"mobile\":\"9820022222\"}]" };
            int cid = (int)(await api.Post("/api/Masters/customermaster/SaveCustomer", cust))[0]["id"];
            // Saves one enquiry for the new customer so that the enquiry counts below read 1.
            await api.Post(M + "Saveenquiry", Form("entrytype", "Insert", "bseg", "[]", "enqdetail", "[]",
                "enqheader", "[{\"enqdate\":\"2026-12-10\",\"customerid\":\"" + cid + "\",\"marketexecutive\":\"1\",\"coid\":\"1\"}]"));

            Assert.Equal(cid, (int)Assert.Single((await api.Get($"{M}GetCustomersorprospectus?PageNumber=1&PageSize=10&coid=1&boid=1&type=C&search={name}"))["Table"])["id"]);
            Assert.Equal(1, (int)Assert.Single((await api.Get($"{M}GetCustomersorprospectuslist?coid=1&boid=1&type=C&search={name}"))["Table"])["enquiries"]);
            Assert.Equal("S. Kulkarni", (string)Assert.Single((await api.Get($"{M}GetCustomersorprospectuscontactinfo?PageNumber=1&PageSize=10&coid=1&boid=1&type=C&custorprospectid={cid}"))["Table"])["name"]);
            Assert.Equal(1, (int)Assert.Single((await api.Get($"{M}getuserwiseclientlist?coid=1&boid=1&fyid=1&userid=1&search={name}"))["Table"])["enquiries"]);
            // The register for the enquiry's date range and this customer contains a row with the
            // customer's name.
            Assert.Contains((await api.Get($"{M}getregisterdata?coid=1&boid=1&fyid=1&fromdate=2026-12-10&todate=2026-12-10&customerid={cid}"))["Table"], r => (string)r["custname"] == name);
            Assert.NotEmpty((await api.Get($"{M}getcommanapiformktgreports?coid=1&boid=1&fyid=1&type=E"))["Table1"]);
            // Marketing terms of type 1 return two rows.
            Assert.Equal(2, (await api.Get($"{M}GetMarketingterms?coid=1&boid=1&type=1"))["Table"].Count());
        }

        [Fact]
        public async Task CustomerRatingIsSavedAndListed()
        {
            string remark = Api.Unique("Pays");
            var form = new Dictionary<string, string> { ["entrytype"] = "Insert", ["userid"] = "1",
                ["customerarray"] = "[{\"customerid\":\"1\",\"rating\":\"4\",\"remarks\":\"" + remark + "\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\",\"nextfollowupon\":\"2027-01-10\"}]" };
            Assert.True((int)(await api.Post(M + "Savecustomersrating", form))[0]["id"] > 0);
            Assert.Equal(4, (int)Assert.Single((await api.Get($"{M}getcustomersratinglist?PageNumber=1&PageSize=10&coid=1&boid=1&fyid=1&search={remark}"))["Table"])["rating"]);
            // A rating row without a customerid is refused with id 0.
            form["customerarray"] = "[{\"rating\":\"4\",\"coid\":\"1\"}]";
            Assert.Equal(0, (int)(await api.Post(M + "Savecustomersrating", form))[0]["id"]);
        }

        [Fact]
        public async Task SalesForecastIsSavedListedAndRead()
        {
            string remark = Api.Unique("Q");
            var form = new Dictionary<string, string> { ["entrytype"] = "Insert", ["userid"] = "1",
                ["hdrrarray"] = "[{\"mktexec\":\"1\",\"enqtypeid\":\"4\",\"fromdate\":\"2027-01-01\",\"todate\":\"2027-03-31\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                ["dtlrarray"] = "[{\"customerid\":\"1\",\"itemid\":\"1\",\"qty\":\"100\",\"amt\":\"50000\",\"expecteddate\":\"2027-02-15\",\"remarks\":\"" + remark + "\"}]" };
            int id = (int)(await api.Post(M + "Savesaleforecastdata", form))[0]["id"];
            // The list is filtered by a window inside the forecast's period that covers the
            // detail's expected date. The row must show the detail amount of 50000 as forecastamt.
            Assert.Contains((await api.Get($"{M}getsaleforecastlist?PageNumber=1&PageSize=100&sort=id&sortorder=desc&coid=1&boid=1&fyid=1&fromdate=2027-02-01&todate=2027-02-28"))["Table"],
                r => (int)r["id"] == id && (decimal)r["forecastamt"] == 50000m);
            Assert.Equal(remark, (string)Assert.Single((await api.Get($"{M}getsaleforecastdata?coid=1&boid=1&saleforecastid={id}&userid=1"))["Table1"])["remarks"]);
            // A header whose fromdate comes after its todate, and which has no enqtypeid, is
            // refused with id 0.
            form["hdrrarray"] = "[{\"mktexec\":\"1\",\"fromdate\":\"2027-03-01\",\"todate\":\"2027-01-01\"}]";
            Assert.Equal(0, (int)(await api.Post(M + "Savesaleforecastdata", form))[0]["id"]);
        }

        [Fact]
        public async Task DashboardCountsTheSavedEnquiries()
        {
            const string D = "/api/Quote/MarketingDashboard/";
            // Chart data is indexed from zero by month, so the current month number minus one
            // picks this month's bar. In March, for example, the index is 2.
            int month = DateTime.Today.Month - 1;
            // The counts are read before the save. After saving an enquiry dated today, the first
            // pie value and this month's bar must both be higher.
            int open = (int)(await api.Get(D + "Piechart?coid=1&boid=1&userid=1"))[0]["datasets"][0]["data"][0];
            int bars = (int)(await api.Get(D + "BarChart?coid=1&boid=1&userid=1"))[0]["datasets"][0]["data"][month];
            await api.Post(M + "Saveenquiry", Form("entrytype", "Insert", "bseg", "[]", "enqdetail", "[]",
                "enqheader", "[{\"enqdate\":\"" + DateTime.Today.ToString("yyyy-MM-dd") + "\",\"customername\":\"" + Api.Unique("Dash") + "\",\"coid\":\"1\"}]"));
            Assert.True((int)(await api.Get(D + "Piechart?coid=1&boid=1&userid=1"))[0]["datasets"][0]["data"][0] > open);
            Assert.True((int)(await api.Get(D + "BarChart?coid=1&boid=1&userid=1"))[0]["datasets"][0]["data"][month] > bars);
            // The Pie call is expected to return six labels.
            Assert.Equal(6, (await api.Get(D + "Pie?coid=1&boid=1&userid=1"))[0]["labels"].Count());
        }
    }
}
