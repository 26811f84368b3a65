/*
 * Runs the FCR endpoints end to end: lookup masters, registering, listing and reading a complaint,
 * blank-number lookup, follow-up, closure, history and the register. Complaint creates a fresh
 * customer and problem master and saves a complaint against them, so each test works on its own
 * complaint. In the closing test the order matters: follow-up, then closure, then history and
 * register; a follow-up after closure is refused.
 */
using Xunit;

namespace GalsaTo.Tests
{
    public class FcrTests : IClassFixture<Api>
    {
        private const string Fcr = "/api/FCR/Fcr/";
        private readonly Api api;
        public FcrTests(Api api) => this.api = api;

        /// <summary>
        /// Returns the new master's id from the bare array; refid names its parent, 0 for none.
        /// </summary>
        private async Task<int> Master(string name, string type, int refid = 0) =>
            (int)(await api.Post($"{Fcr}savemasterdata?name={name}&refid={refid}&type={type}&id=0&coid=1&boid=1&userid=1&statementtype=Insert"))[0]["id"];

        // A customer with one complaint about a problem and a die of the given blank number; answers the complaint's id.
        private async Task<(int id, string customer, int problem)> Complaint(string blankno)
        {
            string customer = Api.Unique("Cust");
            var form = new Dictionary<string, string>
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["fyid"] = "1", ["ContactDataarray"] = "[]", ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]",
                ["companyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + customer + "\"}]",
            };
            // The customer is saved with empty contact, bank and license arrays.
            int cust = (int)(await api.Post("/api/Masters/customermaster/SaveCustomer", form))[0]["id"];
            int problem = await Master(Api.Unique("Problem"), "problem");
            // The header leaves callno empty, and the saved complaint comes back numbered FCR/
            // plus its id: id 42 gives FCR/42. itemid is empty, so the die is known only by its
            // blank and drawing numbers.
            var saved = await api.Post(Fcr + "Savefcr", new()
            {
                ["entrytype"] = "Insert",
                ["complainthdr"] = "[{\"callno\":\"\",\"calldate\":\"2026-12-10\",\"custid\":\"" + cust + "\",\"remarks\":\"Die cracked\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\",\"createdby\":\"1\"}]",
                ["complaintdtl"] = "[{\"problemfoundid\":\"" + problem + "\"}]",
                ["complaintdie"] = "[{\"itemid\":\"\",\"blankno\":\"" + blankno + "\",\"drawingno\":\"DRG-1\"}]",
            });
            Assert.Equal("FCR/" + saved[0]["id"], (string)saved[0]["callno"]);
            return ((int)saved[0]["id"], customer, problem);
        }

        [Fact]
        public async Task MastersAreSavedOnceAndListedUnderTheirParentAndInTheLookups()
        {
            // A random type name keeps this kind of master to this test, so the list by type and
            // parent holds just the one row.
            string type = Api.Unique("t");
            int parent = await Master(Api.Unique("Mill"), "equipmenttype");
            string name = Api.Unique("Ring");
            int id = await Master(name, type, parent);
            Assert.True(id > 0);
            // The same name and type again, even without the parent, is refused with 0.
            Assert.Equal(0, await Master(name, type));
            var list = await api.Get($"{Fcr}GetmasterdataList?PageNumber=1&PageSize=10&sort=name&sortorder=asc&coid=1&boid=1&id=0&type={type}&productid={parent}");
            Assert.Equal(parent, (int)Assert.Single(list["Table"])["refid"]);
            var lookups = await api.Get($"{Fcr}GetCommonApi?coid=1&boid=1&fyid=1&userid=1");
            Assert.Contains(lookups["Table"], m => (int)m["id"] == id);
        }

        [Fact]
        public async Task ComplaintIsListedReadAndFoundByItsBlankNumberAndNeedsACustomer()
        {
            string blankno = Api.Unique("BL");
            var (id, customer, problem) = await Complaint(blankno);
            // The new complaint is listed under the Open filter, and searching by the unique
            // customer name narrows the list to it.
            var list = await api.Get($"{Fcr}GetFcrComplaintlist?PageNumber=1&PageSize=10&coid=1&boid=1&filter=Open&search={customer}");
            Assert.Equal(id, (int)Assert.Single(list["Table"])["id"]);
            var data = await api.Get($"{Fcr}getfcrdata?coid=1&boid=1&fcrid={id}");
            Assert.Equal(problem, (int)Assert.Single(data["Table1"])["problemfoundid"]);
            Assert.Equal(id, (int)Assert.Single((await api.Get($"{Fcr}getblanknodata?coid=1&boid=1&blankno={blankno}"))["Table"])["hdrid"]);
            // A header without a customer is refused with id 0.
            var none = await api.Post(Fcr + "Savefcr", new() { ["entrytype"] = "Insert", ["complainthdr"] = "[{\"coid\":\"1\"}]", ["complaintdtl"] = "[]", ["complaintdie"] = "[]" });
            Assert.Equal(0, (int)none[0]["id"]);
        }

        [Fact]
        public async Task FollowedUpComplaintIsClosedThenShowsInItsHistoryAndTheRegister()
        {
            var (id, _, problem) = await Complaint(Api.Unique("BL"));
            // An empty nextfollowupdate is accepted.
            var followup = await api.Post($"{Fcr}SaveFCRFollowup?followupdate=2026-12-11&followuptime=10:00&nextfollowupdate=&remarks=Visit&coid=1&boid=1&userid=1&fcrid={id}");
            Assert.True((int)followup[0]["id"] > 0);
            // Closure sends the problems found, each with the complaint id, plus the closure
            // report; departmentids is a comma-separated list.
            var closed = await api.Post(Fcr + "closefcr", new()
            {
                ["entrytype"] = "Insert", ["departmentids"] = "4,5",
                ["problemfound"] = "[{\"problemfoundid\":\"" + problem + "\",\"fcrid\":\"" + id + "\"}]",
                ["closurereport"] = "[{\"attendedby\":\"1\",\"closureremarks\":\"Die replaced\",\"closedby\":\"1\",\"closedon\":\"2026-12-13\"}]",
            });
            Assert.Equal(id, (int)closed[0]["id"]);
            var history = await api.Get($"{Fcr}getfcrcomplaintHistory?coid=1&boid=1&complaint={id}");
            // History lists the events in the order they happened; after closing, the complaint
            // data's Table6 must hold two rows.
            Assert.Equal(new[] { "Registered", "Follow-up", "Closed" }, history["Table"].Select(e => (string)e["event"]));
            Assert.Equal(2, (await api.Get($"{Fcr}getfcrdata?coid=1&boid=1&fcrid={id}"))["Table6"].Count());
            // The register of closed complaints for the call's own day gives daystoclose 3, the
            // days from the call date to the closing date.
            var register = await api.Get($"{Fcr}getfcrregister?coid=1&boid=1&type=Closed&fromdate=2026-12-10&todate=2026-12-10");
            Assert.Equal(3, (int)register["Table"].Single(r => (int)r["id"] == id)["daystoclose"]);
            // A follow-up on a closed complaint is refused with 0.
            var late = await api.Post($"{Fcr}SaveFCRFollowup?followupdate=2026-12-14&followuptime=10:00&nextfollowupdate=&remarks=Late&coid=1&boid=1&userid=1&fcrid={id}");
            Assert.Equal(0, (int)late[0]["id"]);
        }
    }
}
