/*
 * Checks the master-data endpoints for countries, GST rates with HSN codes, and suppliers, each
 * through a save, read, list and refusal round trip over the shared Api fixture. Each test writes
 * a record under a name from Api.Unique, then reads it back by its returned id and through a list
 * filter or sort. A second save of the same record is expected to come back with id 0.
 */
using Xunit;

namespace GalsaTo.Tests
{
    /// <summary>
    /// xUnit builds one Api for this class and hands the same instance to every test in it.
    /// </summary>
    public class MastersTests : IClassFixture<Api>
    {
        private readonly Api api;
        public MastersTests(Api api) => this.api = api;

        [Fact]
        public async Task SavedCountryComesBackInTheListAndASecondSaveIsRefused()
        {
            string name = Api.Unique("Country");
            // The insert answers with rows whose first "id" is the new key, so that key feeds the
            // later reads.
            var saved = await api.Post($"/api/Masters/CountryMaster/Savemaster?coid=1&boid=1&Entrytype=Insert&UserId=1&name={name}");
            int id = (int)saved[0]["id"];
            Assert.True(id > 0);
            // Saving the same name again is expected to return id 0 rather than a second key.
            var again = await api.Post($"/api/Masters/CountryMaster/Savemaster?coid=1&boid=1&Entrytype=Insert&UserId=1&name={name}");
            Assert.Equal(0, (int)again[0]["id"]);

            // Fetching by countryid must give exactly one row, and Assert.Single fails on zero or
            // several rows.
            var one = await api.Get($"/api/Masters/CountryMaster/getCountrylist?countryid={id}&coid=1&boid=1");
            Assert.Equal(name, (string)Assert.Single(one["Table"])["name"]);
            // Sorting by id descending puts the country just saved first, and the page size of
            // 1000 keeps it on page one; Table1 carries the total row count.
            var page = await api.Get("/api/Masters/CountryMaster/getCountrylist?PageNumber=1&PageSize=1000&sort=id&sortorder=desc&coid=1&boid=1");
            Assert.Equal(id, (int)page["Table"][0]["id"]);
            Assert.True((int)page["Table1"][0]["totalcount"] >= 1);
        }

        [Fact]
        public async Task GstRateAndHsnCodeAreSavedListedAndRead()
        {
            string code = Api.Unique("G");
            // The GST row is sent as a JSON array string with igst 18 split as cgst 9 plus sgst 9
            // and an empty cess; the same generated value serves as both code and description.
            string gst = "[{\"gstid\":\"0\",\"description\":\"" + code + "\",\"code\":\"" + code + "\",\"igst\":\"18\",\"cgst\":\"9\",\"sgst\":\"9\",\"cess\":\"\",\"coid\":\"1\",\"boid\":\"1\"}]";
            var saved = await api.Post("/api/Masters/GstMaster/SaveGst", new() { ["Entrytype"] = "Insert", ["UserId"] = "1", ["gstDataarray"] = gst });
            int gstid = (int)saved[0]["id"];
            var data = await api.Get($"/api/Masters/GstMaster/GetGstData?coid=1&boid=1&Gstid={gstid}");
            // Reading by Gstid gives cgst back as the number 9, not the string posted.
            Assert.Equal(9m, (decimal)data["Table"][0]["cgst"]);
            var gsts = await api.Get("/api/Masters/GstMaster/GstList?PageNumber=1&PageSize=1&sort=id&sortorder=desc&coid=1&boid=1");
            Assert.Equal(gstid, (int)gsts["Table"][0]["gstid"]);

            // An empty prefix is passed, so the HSN code is only the generated part.
            string hsncode = Api.Unique("");
            var hsn = await api.Post($"/api/Masters/GstMaster/savehsn?Entrytype=Insert&UserId=1&hsncode={hsncode}&gstid={gstid}&cocnid=&coid=1&boid=1");
            int hsnid = (int)hsn[0]["id"];
            // The same HSN code saved twice is refused with id 0.
            var again = await api.Post($"/api/Masters/GstMaster/savehsn?Entrytype=Insert&UserId=1&hsncode={hsncode}&gstid={gstid}&cocnid=&coid=1&boid=1");
            Assert.Equal(0, (int)again[0]["id"]);
            var hsns = await api.Get($"/api/Masters/GstMaster/gethsnlist?PageNumber=1&PageSize=10&coid=1&boid=1&search={hsncode}");
            // The search by HSN code must match one row, whose gst column shows the value given as
            // the linked rate's code and description.
            Assert.Equal(code, (string)Assert.Single(hsns["Table"])["gst"]);
            var read = await api.Get($"/api/Masters/GstMaster/gethsndata?coid=1&boid=1&hsnid={hsnid}");
            Assert.Equal(hsncode, (string)read["Table"][0]["hsncode"]);
        }

        [Fact]
        public async Task SavedSupplierComesBackWithItsContactsBanksAndLicences()
        {
            string name = Api.Unique("Supplier");
            var form = new Dictionary<string, string>
            {
                ["Entrytype"] = "Insert", ["UserId"] = "1", ["fyid"] = "1",
                ["CompanyDataarray"] = "[{\"id\":\"\",\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + name + "\",\"categoryid\":\"1\",\"gsTin\":\"27ABCDE1234F1Z5\",\"vat_date\":\"15/04/2026\",\"credit_days\":\"30\",\"tds_applicable\":\"true\"}]",
                ["ContactDataarray"] = "[{\"name\":\"R. Mehta\",\"email\":\"rm@acme.test\"}]",
                ["BankDataArray"] = "[{\"bankid\":\"3\",\"bankacno\":\"001234\",\"ifsc\":\"HDFC0000001\"}]",
                ["LicenseDataArray"] = "[{\"licensetype\":\"Factory\",\"licenseno\":\"FL-77\",\"validtill\":\"2027-03-31\"}]",
            };
            int id = (int)(await api.Post("/api/Masters/SupplierMaster/SaveSupplier", form))[0]["id"];
            Assert.True(id > 0);

            // One read returns the supplier header and its child lists: contacts in Table1, banks
            // in Table2 and licences in Table3.
            var data = await api.Get($"/api/Masters/SupplierMaster/GetSupplierData?coid=1&boid=1&supplierid={id}");
            Assert.Equal(name, (string)data["Table"][0]["name"]);
            Assert.Equal(new DateTime(2026, 4, 15), (DateTime)data["Table"][0]["vat_date"]);
            Assert.Equal("R. Mehta", (string)Assert.Single(data["Table1"])["name"]);
            Assert.Equal("001234", (string)Assert.Single(data["Table2"])["bankacno"]);
            Assert.Equal(new DateTime(2027, 3, 31), (DateTime)Assert.Single(data["Table3"])["validtill"]);

            var list = await api.Get($"/api/Masters/SupplierMaster/SupplierList?PageNumber=1&PageSize=10&sort=name&sortorder=asc&coid=1&boid=1&search={name}");
            // The list joins categoryid 1 to its category name, which the test expects to be Raw
            // Material.
            Assert.Equal("Raw Material", (string)Assert.Single(list["Table"])["category"]);
            var all = await api.Get("/api/Masters/SupplierMaster/supplierallapi?coid=1&boid=1");
            Assert.Contains(all["Table"], s => (int)s["id"] == id);

            // The same form with only a blank supplier name is expected to be refused with id 0.
            form["CompanyDataarray"] = "[{\"name\":\"\"}]";
            Assert.Equal(0, (int)(await api.Post("/api/Masters/SupplierMaster/SaveSupplier", form))[0]["id"]);
        }
    }
}
