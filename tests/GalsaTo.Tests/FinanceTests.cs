using System.Data;
using GalsaTo.BusinessLayer.FA;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    /// <summary>
    /// Searches below filter by the names made here and use Assert.Single, so every run needs names
    /// that no earlier row already carries.
    /// </summary>
    public class FinanceTests : IClassFixture<Api>
    {
        private const string Fa = "/api/FA/";
        private readonly Api api;
        public FinanceTests(Api api) => this.api = api;

        /// <summary>
        /// Creates a root group (parentgroupid=0) and answers the new id from the first row of
        /// "Table".
        /// </summary>
        private async Task<int> Group(string name) =>
            (int)(await api.Post($"/api/Masters/GLAccountGroup/manageGLAccountGroup?name={name}&parentgroupid=0&subledger=0&position=1&coid=1&boid=1&userid=1&statementtype=Insert&idtoupdate=0"))["Table"][0]["id"];

        /// <summary>
        /// Creates a head with yob=0, so any closing balance read later comes only from the
        /// vouchers posted here.
        /// </summary>
        private async Task<int> Head(string name, int group) =>
            (int)(await api.Post($"/api/Masters/GLAccountHeads/manageGLAccountHead?name={name}&groupid={group}&yob=0&coid=1&boid=1&userid=1&statementtype=Insert&id=0&fyid=1"))["Table"][0]["id"];

        // a voucher of type trntype on date: (account, D or C, amount) rows
        private async Task<JToken> Voucher(int trntype, string date, params (int account, string drcr, decimal amount)[] rows) =>
            (await api.Post(Fa + "Voucher/SaveVoucher", new()
            {
                ["VoucherEntryType"] = "Insert",
                ["voucherarray"] = JsonConvert.SerializeObject(rows.Select((r, i) => new
                {
                    COID = "1", BOID = "1", FYID = "1", USERID = "1", ROWNO = (i + 1).ToString(), VOUCHERDATE = date, VOUCHERAMOUNT = r.amount.ToString(),
                    ACCOUNTID = r.account.ToString(), DRCR = r.drcr, TRNTYPE = trntype.ToString(), NARRATION = "test " + date,
                })),
            }))[0];

        [Fact]
        public async Task JournalVoucherShowsInStatementJournalAndTrialBalanceAndUnevenOneIsRefused()
        {
            string name = Api.Unique("Hire's");
            int expenses = await Group(Api.Unique("Expenses")), creditors = await Group(Api.Unique("Creditors"));
            int hire = await Head(name, expenses), vendor = await Head(name + "v", creditors);
            // 900 debit against 800 credit does not balance, so the save is refused with id 0 and
            // no voucher number is used.
            Assert.Equal(0, (int)(await Voucher(3, "2026-11-20", (hire, "D", 900), (vendor, "C", 800)))["id"]);
            var saved = await Voucher(3, "2026-11-20", (hire, "D", 900), (vendor, "C", 900));
            long no = (long)saved["voucherno"];
            // The next number must be exactly one past the saved one, so no other type-3 voucher
            // may be saved between these two calls.
            Assert.Equal(no + 1, (long)(await api.Get(Fa + "Voucher/getlastvoucherno?VoucherEntryid=3&fyid=1&coid=1&boid=1&cashbankid=0"))[0]["nextvoucherno"]);

            // The vendor head is new and has only the one voucher, so the statement holds a single
            // account with a single line.
            var statement = Assert.Single(await api.Get(Fa + $"FA/getstatementofaccount?coid=1&boid=1&accountid={vendor}&fyid=1&fromdate=2026-04-01&todate=2027-03-31"));
            Assert.Equal("900.00 Cr", (string)statement["closingbalance"]);
            // The voucher number is shown as "type-number", here "3-" followed by the saved
            // number.
            Assert.Equal($"3-{no}", (string)Assert.Single(statement["detailaccount"])["vno"]);

            var journal = await api.Get(Fa + "FA/getjournalbook?coid=1&boid=1&fyid=1&fromdate=2026-11-20&todate=2026-11-20");
            Assert.Contains(journal.SelectMany(d => d["detail"]), r => (string)r["accounthead"] == name && (decimal)r["dramount"] == 900);

            // This reverses 300 of the 900, so the creditors line nets to 900 Cr − 300 Dr = 600
            // credit and 0 debit.
            await Voucher(3, "2026-11-21", (vendor, "D", 300), (hire, "C", 300));
            var trial = await api.Get(Fa + "FA/gettrial?coid=1&boid=1&fyid=1&fromdate=2026-04-01&todate=2027-03-31");
            var line = Assert.Single(trial.Single(g => (string)g["id"] == creditors.ToString())["detail"]);
            Assert.Equal((0m, 600m), ((decimal)line["debit"], (decimal)line["credit"]));
            // The response body is a file path, checked on the local disk, so the report must be
            // written where the test process can read it.
            string pdf = (await api.CreateClient().GetStringAsync(Fa + "FA/Index?coid=1&boid=1&type=N&fyid=1"));
            Assert.True(File.Exists(pdf));
        }

        [Fact]
        public async Task CashPaymentShowsInCashBooksFromTheYearOpeningBalance()
        {
            string name = Api.Unique("Fuel");
            int cash = await Head(Api.Unique("Till"), await Group(Api.Unique("Cash"))), fuel = await Head(name, await Group(Api.Unique("Expenses")));
            // Saving the opening answers the account id. The 1000 here is the base the cash
            // figures below start from.
            Assert.Equal(cash, (int)(await api.Post(Fa + $"FA/Saveyearopening?coid=1&boid=1&fyid=1&userid=1&yob=1000&accountid={cash}"))[0]["id"]);
            // The date is day/month ("10/12/2026"), which is why the books below are read for
            // 2026-12-10.
            await Voucher(1, "10/12/2026", (fuel, "D", 300), (cash, "C", 300));

            var mini = await api.Get(Fa + $"Voucher/MiniAccountStatement?PageNumber=1&PageSize=10&fyid=1&coid=1&boid=1&accountid={cash}&fromdate=2026-04-01&todate=2027-03-31");
            // Worked: opening 1000 less the 300 paid out gives a closing balance of 700.
            Assert.Equal(700m, (decimal)mini["Table2"][0]["closingbalance"]);
            foreach (var book in new[] { "getcashbook?type=C&", "getcashbookcumjournal?" })
            {
                var days = await api.Get(Fa + "FA/" + book + "coid=1&boid=1&fyid=1&fromdate=2026-12-10&todate=2026-12-10");
                var row = Assert.Single(days.SelectMany(d => d["detail"]), r => (string)r["accounthead"] == name);
                // The fuel row is expected under cramount even though fuel is the debit side of
                // the voucher.
                Assert.Equal(300m, (decimal)row["cramount"]);
            }
        }

        [Fact]
        public async Task PassedPaymentRequirementIsPaidByChequeUpToThePassedAmount()
        {
            string name = Api.Unique("Vendor");
            int account = await Head(name, await Group(Api.Unique("Creditors")));
            // associateacid ties the supplier to the head, which is what lets the banker list be
            // read by accountid.
            await api.Post("/api/Masters/SupplierMaster/SaveSupplier", new()
            {
                ["Entrytype"] = "Insert", ["UserId"] = "1", ["fyid"] = "1", ["ContactDataarray"] = "[]", ["LicenseDataArray"] = "[]",
                ["CompanyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + name + "\",\"categoryid\":\"1\",\"associateacid\":\"" + account + "\"}]",
                ["BankDataArray"] = "[{\"bankid\":\"1\",\"bankacno\":\"778899\",\"ifsc\":\"SBIN0001\"}]",
            });
            Assert.Equal("778899", (string)Assert.Single((await api.Get(Fa + $"Payment/getSupplierBankerList?accountid={account}"))["Table"])["bankacno"]);
            Dictionary<string, string> Form(string data) => new() { ["action"] = "Insert", ["coid"] = "1", ["boid"] = "1", ["fyid"] = "1", ["userid"] = "1", ["data"] = data };
            int id = (int)(await api.Post(Fa + "Payment/SavePaymentRequirment", Form("[{\"accountid\":" + account + ",\"amounttopay\":5000,\"reqdate\":\"2026-12-10\"}]")))[0]["id"];
            // 6000 is more than the 5000 required, so passing it is refused. The next call passes
            // 4000.
            Assert.Equal(0, (int)(await api.Post(Fa + "Payment/ConfirmPaymentRequirment", new() { ["data"] = "[{\"id\":" + id + ",\"passedamt\":6000}]" }))[0]["id"]);
            await api.Post(Fa + "Payment/ConfirmPaymentRequirment", new() { ["data"] = "[{\"id\":" + id + ",\"passedamt\":4000}]" });

            // "{0}" is filled in with Replace, not string.Format, because the JSON braces would
            // break Format.
            string cheque = "[{\"reqid\":" + id + ",\"chequeneft\":\"Cheque\",\"tranamt\":{0},\"transdate\":\"2026-12-20\",\"chequeno\":\"" + name + "\"}]";
            // 4500 is more than the 4000 passed, so it is refused, while exactly 4000 is taken.
            Assert.Equal(0, (int)(await api.Post(Fa + "Payment/SavePaymentSchedules", Form(cheque.Replace("{0}", "4500"))))[0]["id"]);
            await api.Post(Fa + "Payment/SavePaymentSchedules", Form(cheque.Replace("{0}", "4000")));
            var listed = Assert.Single((await api.Get(Fa + $"Payment/getPaymentRequirementList?PageNumber=1&PageSize=10&coid=1&boid=1&search={name}&flag=C"))["Table"]);
            Assert.Equal(4000m, (decimal)listed["issuedamt"]);
            var calendar = await api.Get(Fa + "Payment/getPaymentCalendar?coid=1&boid=1&month=12&year=2026");
            // The cheque number is the unique name, so this run's cheque can be picked out of the
            // month.
            Assert.Single(calendar["Table"], c => (string)c["chequeno"] == name);
        }

        [Fact]
        public async Task PurchaseServiceVoucherShowsInRegistersAndExpensesByMonth()
        {
            string name = Api.Unique("Svc");
            int party = (int)(await api.Post("/api/Masters/SupplierMaster/SaveSupplier", new()
            {
                ["Entrytype"] = "Insert", ["UserId"] = "1", ["fyid"] = "1", ["ContactDataarray"] = "[]", ["LicenseDataArray"] = "[]", ["BankDataArray"] = "[]",
                ["CompanyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + name + "\",\"categoryid\":\"1\"}]",
            }))[0]["id"];
            Assert.Contains((await api.Get(Fa + "FA/commonapipurchaseservice?coid=1&boid=1"))["Table"], s => (string)s["name"] == name);
            var saved = await api.Post(Fa + "FA/savepurchaseservice", new()
            {
                ["EntryType"] = "Insert", ["userid"] = "1", ["detailarray"] = "[{\"accountheadid\":\"1\",\"totalamt\":\"5000\"}]",
                ["headerarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\",\"spvdate\":\"2026-06-15\",\"partyid\":\"" + party + "\",\"partybillno\":\"" + name
                                  + "\",\"taxableamount\":\"5000\",\"tdspercent\":\"2\",\"tdsamount\":\"100\",\"totalamount\":\"4900\",\"reversecharges\":\"1\"}]",
            });
            Assert.True((int)saved[0]["id"] > 0);
            var tds = await api.Get(Fa + "FA/gettdsregister?coid=1&boid=1&userid=1&fyid=1&fromdate=2026-06-15&todate=2026-06-15");
            Assert.Equal(100m, (decimal)Assert.Single(tds["Table1"], r => (string)r["partyname"] == name)["tdsamount"]);
            // This register takes dd/MM/yyyy dates, while the TDS register above takes ISO dates.
            var register = await api.Get(Fa + "FA/getpurchaseserviceregister?coid=1&boid=1&userid=1&fyid=1&fromdate=15/06/2026&todate=15/06/2026");
            Assert.Single(register["Table1"], r => (string)r["partybillno"] == name);

            int expense = await Head(name, await Group(Api.Unique("Expenses"))), creditor = await Head(name + "c", await Group(Api.Unique("Creditors")));
            await Voucher(3, "2026-07-15", (expense, "D", 1234.5m), (creditor, "C", 1234.5m));
            var chart = await api.Get(Fa + "FA/getIncomeExpenseListinBarchart?coid=1&boid=1&fyid=1&fromdate=2026-07-01&todate=2026-07-31&flag=E");
            // Index 6 is July, so the series starts at January. The chart must answer a whole 1235
            // for 1234.5, because casting 1234.5 itself would round to even and give 1234.
            Assert.Equal(1235, (int)chart[0]["datasets"][0]["data"][6]);
        }

        [Fact]
        public async Task PassingRightsPassDocumentsLevelByLevelAndToDoKeepsItsHistory()
        {
            await Group(Api.Unique("Group"));
            var rights = new PassingRights();
            // A JSON round trip turns the anonymous rows into a DataTable whose columns are the
            // property names.
            DataTable Table(object rows) => JsonConvert.DeserializeObject<DataTable>(JsonConvert.SerializeObject(rows));
            // A random menu id keeps this header apart from earlier runs. The second identical
            // insert is expected to be refused with id 0.
            string menu = new Random().Next(100000, 999999).ToString();
            var hdr = Table(new[] { new { id = "", menuid = menu, coid = "1", remarks = "orders" } });
            // Two levels: user 1 confirms ("C") at seqno 1, then user 2 approves ("A") at seqno 2.
            var levels = Table(new[] { new { seqno = 1, userid = 1, passtype = "C" }, new { seqno = 2, userid = 2, passtype = "A" } });
            int id = Convert.ToInt32(rights.InsertUpdatepassingrightsdata("Insert", "1", hdr, levels).Rows[0]["id"]);
            Assert.Equal(0, Convert.ToInt32(rights.InsertUpdatepassingrightsdata("Insert", "1", hdr, levels).Rows[0]["id"]));
            Assert.Equal(2, rights.getpassingrightsdetdata("1", "1", "1", id.ToString()).Tables[1].Rows.Count);

            // User 2 approving before level 1 has confirmed is refused with id 0.
            Assert.Equal(0, Convert.ToInt32(rights.confirmworkorder("1", "1", "1", "2", menu, "0", "A", "[{\"id\":7}]").Tables[0].Rows[0]["id"]));
            rights.confirmcustomerorder("1", "1", "1", "1", menu, "C", "[{\"id\":7}]");
            var pending = rights.getpendingtasks(1, 10, "1", "1", "1", "2", menu).Tables[0];
            // Once user 1 has confirmed, the document waits for user 2 at seqno 2.
            Assert.Equal(2, Convert.ToInt32(Assert.Single(pending.Rows.Cast<DataRow>())["pendingseqno"]));
            Assert.NotEmpty(new Indents().GetUserGroups().Rows);

            var todo = new Todo();
            var task = Table(new[] { new { title = Api.Unique("Call"), assignedto = "1", duedate = "2026-12-24", coid = "1" } });
            int taskid = Convert.ToInt32(todo.InsertUpdateTodohdrdata("Insert", "1", task).Rows[0]["id"]);
            todo.InsertUpdateTododtldata("Insert", "1", Table(new[] { new { todoid = taskid, remarks = "called", status = "Done" } }));
            // Tables[0] holds the header status and Tables[1] the detail remarks.
            var history = todo.todohistorylist(taskid.ToString(), "0");
            Assert.Equal("Done", history.Tables[0].Rows[0]["status"]);
            Assert.Equal("called", history.Tables[1].Rows[0]["remarks"]);
        }
    }
}
