/*
 * Drives the item, category, machine, customer and prospect master endpoints over HTTP through the
 * shared Api fixture, and checks each save by reading it back through the list, detail and lookup
 * endpoints. Each test builds its names with Api.Unique and then searches by that text, so a list
 * is expected to hold exactly the row the test wrote. Save endpoints answer with a table whose
 * first row carries an id; the tests read 0 there as a refused save and use it to check duplicate
 * and empty-name rules. SaveCategory, SaveItem and Party build the request bodies that several
 * tests reuse.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    /// <summary>
    /// IClassFixture makes xUnit create one Api for the class and pass the same instance to every
    /// test in it.
    /// </summary>
    public class ItemsCustomersTests : IClassFixture<Api>
    {
        private const string Item = "/api/Masters/ItemMAster/";
        private const string Cust = "/api/Masters/customermaster/";
        private readonly Api api;
        public ItemsCustomersTests(Api api) => this.api = api;

        /// <summary>
        /// Sends the whole category in the query string and returns the id from the first result
        /// row, which is 0 when the code is refused. The doubled braces in the interpolated string
        /// yield literal JSON braces, so dimenstionarray carries one row with dimensionid 4.
        /// </summary>
        private async Task<int> SaveCategory(string code, int parent)
        {
            var r = await api.Post($"{Item}saveitemcategory?categorycode={code}&categoryname=Cat{code}&isactive=1&parentcategoryid={parent}&purchaseitem=1&saleitem=0&coid=1&boid=1&userid=1&id=0&statementtype=Insert&dimenstionarray=[{{\"dimensionid\":\"4\"}}]");
            return (int)r[0]["id"];
        }

        /// <summary>
        /// Wraps one item JSON object in an array and always attaches brand 2 and type 4. The tests
        /// rely on brand 2 coming back as SKF and on type 4 letting the typeids=4 list find the
        /// item.
        /// </summary>
        private async Task<JToken> SaveItem(string item) => await api.Post(Item + "Saveitemmaster", new()
        {
            ["Entrytype"] = "Insert", ["UserId"] = "1", ["itemDataarray"] = "[" + item + "]", ["supplieritemDataarray"] = "[]",
            ["itembrandDataArray"] = "[{\"brandid\":\"2\"}]", ["itemtypearray"] = "[{\"typeid\":\"4\"}]", ["itemdimenstionarray"] = "[]",
        });

        /// <summary>
        /// Builds the form shared by the customer, supplier and prospect saves. Only the entry type
        /// and the company rows vary, and every save gets the same single contact row. The
        /// dictionary uses the default case-sensitive comparer, so a later key that differs only in
        /// case is sent as a separate field.
        /// </summary>
        private static Dictionary<string, string> Party(string entry, string party) => new()
        {
            ["Entrytype"] = entry, ["Userid"] = "1", ["fyid"] = "1", ["CompanyDataarray"] = party,
            ["ContactDataarray"] = "[{\"name\":\"A. Patil\",\"mobile\":\"9822000001\"}]", ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]",
        };

        [Fact]
        public async Task ItemCategoriesFormATreeAndACodeIsTakenOnce()
        {
            // The child code is made from the parent code plus "-1", so the tree is two levels
            // deep. Saving the parent code again under parent 0 must return 0.
            string code = Api.Unique("C");
            int top = await SaveCategory(code, 0);
            int leaf = await SaveCategory(code + "-1", top);
            Assert.Equal(0, await SaveCategory(code, 0));

            var tree = await api.Get(Item + "getitemcategorylist?coid=1");
            // The plain list returns root nodes, each with a children array. The new root must
            // hold the leaf as its only child.
            var node = tree.Single(n => (int)n["id"] == top);
            Assert.Equal(leaf, (int)Assert.Single(node["children"])["id"]);
            // The IM list is expected to return only leaf categories: it holds the child and
            // leaves out its parent.
            var leaves = await api.Get(Item + "getitemcategorylistIM?coid=1");
            Assert.Contains(leaves, c => (int)c["id"] == leaf);
            Assert.DoesNotContain(leaves, c => (int)c["id"] == top);
            // Table holds the category row and Table1 its dimension rows. The single dimension row
            // is the one sent by SaveCategory.
            var data = await api.Get($"{Item}getitemcategorydata?coid=1&boid=1&categoryid={leaf}");
            Assert.Equal(top, (int)data["Table"][0]["parentcategoryid"]);
            Assert.Equal(4, (int)Assert.Single(data["Table1"])["dimensionid"]);
            // The duplicate check with parentid 0 and the taken code returns the existing root in
            // Table.
            var dup = await api.Get($"{Item}checkitemcategorycodeduplicate?coid=1&boid=1&code={code}&parentid=0&name=x");
            Assert.Equal(top, (int)Assert.Single(dup["Table"])["id"]);
        }

        [Fact]
        public async Task ItemLookupsListTheirRows()
        {
            // Each lookup must contain one known row from the database the tests run against. The
            // brand list sits under Table, while the unit and type lists are plain arrays.
            Assert.Contains(await api.Get(Item + "getitemuom?coid=1&boid=1"), u => (string)u["code"] == "KG");
            Assert.Contains(await api.Get(Item + "getitemtype?coid=1"), t => (string)t["name"] == "Spare");
            Assert.Contains((await api.Get(Item + "getitembrand?coid=1&boid=1"))["Table"], b => (string)b["name"] == "SKF");
        }

        [Fact]
        public async Task SavedItemIsReadListedAndGetsItsImageAndAnOldCodeIsTakenOnce()
        {
            string name = Api.Unique("Item"), old = Api.Unique("OLD");
            // The category comes from a fresh unique code, so the category filter at the list call
            // below can match only this item.
            int cat = await SaveCategory(Api.Unique("I"), 0);
            var saved = await SaveItem("{\"itemcategoryid\":\"" + cat + "\",\"itemname\":\"" + name + "\",\"oldcode\":\"" + old + "\",\"issuingunitid\":\"2\",\"coid\":\"1\",\"boid\":\"1\"}");
            int id = (int)saved[0]["id"];
            // A second item that reuses only the old code, with a different name, is refused with
            // id 0. The duplicate check then returns the first item.
            Assert.Equal(0, (int)(await SaveItem("{\"itemname\":\"x\",\"oldcode\":\"" + old + "\"}"))[0]["id"]);
            Assert.Equal(id, (int)Assert.Single((await api.Get($"{Item}checkforduplicateoldcode?oldcode={old}"))["Table"])["id"]);

            // Three bytes sent as a multipart file named photo.png are enough to check that the
            // name and the stored path are kept.
            var content = new MultipartFormDataContent { { new ByteArrayContent(new byte[] { 1, 2, 3 }), "file", "photo.png" } };
            // A multipart body is posted through a plain client and the raw text is read. The
            // reply is a JSON string, so it starts with a quote character.
            var up = await (await api.CreateClient().PostAsync($"{Item}UploadFile?module=Masters&form=Item&Itemid={id}&coid=1&boid=1&fyid=1&userid=1&osservertype=Linux", content)).Content.ReadAsStringAsync();
            Assert.StartsWith("\"Upload Success.", up);
            var data = await api.Get($"{Item}Getitemdata?coid=1&boid=1&itemid={id}");
            Assert.Equal("photo.png", (string)data["Table"][0]["itemimage"]);
            Assert.Equal("SKF", (string)Assert.Single(data["Table2"])["brand"]);
            // Table5 holds a file path that this test process must be able to open, so the server
            // must write the upload where the test can see it.
            Assert.True(File.Exists((string)Assert.Single(data["Table5"])["fileinfo"]));

            // boid 5 would reach @coid if the arguments went in the wrong order
            var byType = await api.Get($"{Item}getitemmasterlistapi?fyid=1&coid=1&boid=5&categoryid={cat}&typeids=4");
            Assert.Equal(name, (string)Assert.Single(byType["Table"])["itemname"]);
            var page = await api.Get($"{Item}Getitemlist?PageNumber=1&PageSize=10&sort=itemname&sortorder=asc&coid=1&boid=1&fyid=1&userid=1&search={name}");
            // The item was saved with issuingunitid 2, which the paged list shows as Kilogram.
            Assert.Equal("Kilogram", (string)Assert.Single(page["Table"])["issuingunit"]);
            // The common call is expected to return an object with eight child tables.
            Assert.Equal(8, (await api.Get(Item + "commonapiItemmaster?coid=1&boid=1&fyid=1")).Children().Count());
        }

        [Fact]
        public async Task OpeningStockShowsInStockListsAndHistory()
        {
            string name = Api.Unique("Stock");
            // Saving 40 in openingstockissuingunit at a rate of 12.5 must show up as 40 in stock,
            // as a single OPENING history row, and as 40 in store 1.
            int id = (int)(await SaveItem("{\"itemname\":\"" + name + "\",\"openingstockissuingunit\":\"40\",\"openingrate\":\"12.5\",\"coid\":\"1\",\"boid\":\"1\"}"))[0]["id"];
            var stock = await api.Get($"{Item}GetStockItems?PageNumber=1&PageSize=10&sort=&sortorder=&coid=1&boid=1&fyid=1&userid=1&search={name}");
            Assert.Equal(40m, (decimal)Assert.Single(stock)["stockinhand"]);
            var history = await api.Get($"{Item}GetitemHistory?coid=1&boid=1&fyid=1&itemid={id}");
            Assert.Equal("OPENING", (string)Assert.Single(history["Table"])["trantype"]);
            Assert.Equal(40m, (decimal)Assert.Single((await api.Get($"{Item}getARStock?coid=1&boid=1&fyid=1&itemid={id}&storeid=1"))["Table"])["stock"]);
            // The store-wise view names the store that the opening stock went to.
            Assert.Equal("Main Store", (string)Assert.Single((await api.Get($"{Item}GetitemStockStorewise?coid=1&boid=1&fyid=1&itemid={id}"))["Table"])["store"]);
            // Filtering the same search by store 99 must return no rows.
            var none = await api.Get($"{Item}GetStockItems?PageNumber=1&PageSize=10&sort=&sortorder=&coid=1&boid=1&fyid=1&userid=1&search={name}&storeid=99");
            Assert.Empty(none);
        }

        [Fact]
        public async Task SupplierListOfTheItemScreenFindsTheSupplier()
        {
            string name = Api.Unique("Supl");
            var form = Party("Insert", "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + name + "\"}]");
            // Party already holds "Userid". Because the keys are case-sensitive, this adds a
            // second field "UserId", and both are posted.
            form["UserId"] = "1";
            int id = (int)(await api.Post("/api/Masters/SupplierMaster/SaveSupplier", form))[0]["id"];
            // The supplier list of the item screen is filtered by supplierid with an empty search,
            // so it must return exactly the saved supplier.
            var list = await api.Get($"{Item}getsupplierlist?PageNumber=1&PageSize=10&sort=name&sortorder=asc&supplierid={id}&coid=1&boid=1&search=");
            Assert.Equal(name, (string)Assert.Single(list["Table"])["name"]);
        }

        [Fact]
        public async Task RequestedItemsAreSavedListedAndWaitForConfirmation()
        {
            string name = Api.Unique("Req");
            var form = new Dictionary<string, string>
            {
                ["EntryType"] = "Insert", ["UserId"] = "1",
                ["requesteditemhdrarray"] = "[{\"deptid\":\"3\",\"userid\":\"1\",\"date\":\"10/12/2026\",\"itemtype\":\"2\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["requesteditemdtlarray"] = "[{\"itemname\":\"" + name + "\",\"itemuom\":\"4\"}]",
            };
            // The header and the detail rows are posted as two JSON arrays. The returned id is the
            // request id used by the reads below.
            int id = (int)(await api.Post(Item + "saverequestedItem", form))[0]["id"];
            var data = await api.Get($"{Item}Getrequesteditemdata?coid=1&boid=1&reqitemid={id}");
            // The header date is sent day first and must read back with its first part as the day.
            Assert.Equal(new DateTime(2026, 12, 10), (DateTime)data["Table"][0]["date"]);
            // itemuom 4 reads back as Litre, and header itemtype 2 appears as Consumable in the
            // type P list.
            Assert.Equal("Litre", (string)Assert.Single(data["Table1"])["uom"]);
            var list = await api.Get($"{Item}getrequestedItemlist?PageNumber=1&PageSize=10&sort=&sortorder=&coid=1&boid=1&fyid=1&search={name}&type=P");
            Assert.Equal("Consumable", (string)Assert.Single(list["Table"])["itemtypename"]);
            var pending = await api.Get($"{Item}getrequestedItemsforconfirmation?PageNumber=1&PageSize=10&sort=&sortorder=&coid=1&boid=1&fyid=1&userid=1&search={name}");
            // A new request is expected to wait for confirmation, so it shows up in the pending
            // list under reqid.
            Assert.Equal(id, (int)Assert.Single(pending["Table"])["reqid"]);
            // The common call for requested items returns two child tables.
            Assert.Equal(2, (await api.Get(Item + "commonapirequestedItems?coid=1&boid=1&fyid=1")).Children().Count());

            // The same form with an empty item name in the detail is refused with id 0.
            form["requesteditemdtlarray"] = "[{\"itemname\":\"\"}]";
            Assert.Equal(0, (int)(await api.Post(Item + "saverequestedItem", form))[0]["id"]);
        }

        [Fact]
        public async Task TenderItemListAnswersAPageAndItsCount()
        {
            // A search text that no tender item has gives an empty page in Table. The total count
            // still comes back as a row in Table1, here 0.
            var page = await api.Get(Item + "Gettenderitemlist?PageNumber=1&PageSize=10&sort=name&sortorder=asc&coid=1&boid=1&fyid=1&userid=1&search=" + Api.Unique("T"));
            Assert.Empty(page["Table"]);
            Assert.Equal(0, (int)page["Table1"][0]["totalcount"]);
        }

        [Fact]
        public async Task SavedMachineComesBackWithItsAssetAndAmcSchedule()
        {
            const string M = "/api/Masters/MachineMaster/";
            string name = Api.Unique("VMC");
            var form = new Dictionary<string, string>
            {
                ["Entrytype"] = "Insert", ["UserId"] = "1",
                ["machinemasterarray"] = "[{\"MachineName\":\"" + name + "\",\"MCCatgId\":\"1\",\"UnderAMC\":\"true\",\"AMCUpto\":\"31/03/2027\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["fixedassetarray"] = "[{\"id\":0,\"assetno\":\"FA-1\",\"procuredon\":\"2026-04-02\"}]",
            };
            // The machine row, sent with a day-first AMC date, and its fixed asset row are saved
            // together. Table and Table1 of GetMachineData return them.
            int id = (int)(await api.Post(M + "SaveMachinemaster", form))[0]["id"];
            // The AMC schedule names the machine by the id just returned. The save answers with
            // that machine id, and GetMachineData returns the row in Table2.
            var amc = new Dictionary<string, string> { ["Entrytype"] = "Insert", ["UserId"] = "1", ["machineamcschedulearray"] = "[{\"id\":0,\"machineid\":\"" + id + "\",\"scheduledate\":\"01/07/2026\",\"amount\":\"12000\"}]" };
            Assert.Equal(id, (int)(await api.Post(M + "savemachineamcschedule", amc))[0]["id"]);

            var data = await api.Get($"{M}GetMachineData?coid=1&boid=1&id={id}");
            Assert.Equal(new DateTime(2027, 3, 31), (DateTime)data["Table"][0]["AMCUpto"]);
            Assert.Equal("FA-1", (string)Assert.Single(data["Table1"])["assetno"]);
            Assert.Equal(12000m, (decimal)Assert.Single(data["Table2"])["amount"]);
            var list = await api.Get($"{M}MachineMasterList?PageNumber=1&PageSize=10&sort=MachineName&sortorder=asc&coid=1&boid=1&search={name}");
            // MCCatgId 1 is listed with the category CNC.
            Assert.Equal("CNC", (string)Assert.Single(list["Table"])["category"]);
            // The job card list must include the new machine. The other common call lists machine
            // categories, among them Lathe.
            Assert.Contains((await api.Get(M + "GetCommonapiformachinemasterForJobCard?coid=1&boid=1&userid=1"))["Table"], m => (int)m["id"] == id);
            Assert.Contains((await api.Get(M + "GetCommonapiformachinemaster?coid=1&boid=1&userid=1"))["Table"], c => (string)c["name"] == "Lathe");

            form["machinemasterarray"] = "[{\"MachineName\":\"\"}]";
            // An empty MachineName is refused with id 0.
            Assert.Equal(0, (int)(await api.Post(M + "SaveMachinemaster", form))[0]["id"]);
        }

        [Fact]
        public async Task SavedCustomerIsListedReadAndCalled()
        {
            // The phone number is also built by Api.Unique, so the duplicate check by phone can
            // match only this customer.
            string name = Api.Unique("Cust"), phone = Api.Unique("98");
            var form = Party("Insert", "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + name + "\",\"categoryid\":\"2\",\"mobile_number\":\"" + phone + "\"}]");
            int id = (int)(await api.Post(Cust + "SaveCustomer", form))[0]["id"];

            var data = await api.Get($"{Cust}GetCustomerdata?coid=1&boid=1&custid={id}");
            // categoryid 2 reads back as Dealer, and the contact from Party is returned as the
            // only contact person.
            Assert.Equal("Dealer", (string)data["Table"][0]["category"]);
            Assert.Equal("A. Patil", (string)Assert.Single((await api.Get($"{Cust}GetCustomerContactPersons?coid=1&boid=1&custid={id}"))["Table"])["name"]);
            Assert.Equal(id, (int)Assert.Single((await api.Get($"{Cust}CustomerList?PageNumber=1&PageSize=10&coid=1&boid=1&search={name}"))["Table"])["id"]);
            Assert.Single((await api.Get($"{Cust}CustomerListfordispatch?PageNumber=1&PageSize=10&coid=1&boid=1&search={name}"))["Table"]);
            Assert.Single((await api.Get($"{Cust}customerallapi?PageNumber=1&PageSize=10&sort=name&sortorder=asc&coid=1&boid=1&search={name}&fyid=1"))["Table"]);
            // Without an id, the duplicate check returns the customer that holds the phone.
            // Passing that customer's own id excludes it, as when editing, so the answer is empty.
            Assert.Equal(id, (int)Assert.Single(await api.Get($"{Cust}CheckDupCustorprospsupplieremailphone?coid=1&boid=1&userid=1&type=C&phone={phone}"))["id"]);
            Assert.Empty(await api.Get($"{Cust}CheckDupCustorprospsupplieremailphone?coid=1&boid=1&userid=1&type=C&phone={phone}&id={id}"));
            // The category count is read twice, by a GET with CompanyId and BranchId and by a POST
            // with coid and boid. Both must report three categories.
            Assert.Equal(3, (int)(await api.Get(Cust + "CustomerCategoryList?PageNumber=1&PageSize=10&sort=name&CompanyId=1&BranchId=1"))["Table1"][0]["totalcount"]);
            Assert.Equal(3, (int)(await api.Post(Cust + "customerCategoryList?PageNumber=1&PageSize=10&sort=name&coid=1&boid=1"))["Table1"][0]["totalcount"]);

            var call = new Dictionary<string, string>
            {
                ["userid"] = "1",
                ["customercallingarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\",\"customerid\":\"" + id + "\",\"dated\":\"2026-12-10\",\"discussion\":\"200 bars in Jan\",\"nextfollowupdt\":\"2026-12-20\"}]",
                ["detailarray"] = "[{\"itemcategoryid\":\"1\",\"projectionvalue\":\"150000\",\"projectiondt\":\"2027-01-15\"}]",
            };
            // The calling header and its projection rows are posted together, and a positive id
            // means the call was stored.
            Assert.True((int)(await api.Post(Cust + "SaveCustomerCalling", call))[0]["id"] > 0);
            // The date filter is given day first and matches the call dated in the header. Table
            // holds the discussion and Table1 the projection.
            var calls = await api.Get($"{Cust}GetCustomercallingdata?coid=1&boid=1&custid={id}&date=10/12/2026");
            Assert.Equal("200 bars in Jan", (string)Assert.Single(calls["Table"])["discussion"]);
            Assert.Equal(150000m, (decimal)Assert.Single(calls["Table1"])["projectionvalue"]);
            // customerhistory counts the single call saved above.
            Assert.Equal(1, (int)(await api.Get($"{Cust}customerhistory?coid=1&boid=1&fyid=1&customerid={id}"))["Table"][0]["calls"]);

            // A company row with an empty name is refused with id 0.
            form["CompanyDataarray"] = "[{\"name\":\"\"}]";
            Assert.Equal(0, (int)(await api.Post(Cust + "SaveCustomer", form))[0]["id"]);
        }

        [Fact]
        public async Task ProspectIsSavedOnBothControllersAndConvertedOnceToACustomer()
        {
            string name = Api.Unique("Prosp");
            // The prospect is created on the Prospect controller and then updated by id on the
            // customermaster controller. The update answers with the same id and renames the
            // prospect.
            int id = (int)(await api.Post("/api/Masters/Prospect/SaveProspectCustomer", Party("Insert", "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + name + "\"}]")))[0]["id"];
            var edit = await api.Post(Cust + "SaveProspectCustomer", Party("Update", "[{\"id\":\"" + id + "\",\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + name + " Ltd\"}]"));
            Assert.Equal(id, (int)edit[0]["id"]);
            Assert.Equal(name + " Ltd", (string)(await api.Get($"{Cust}GetProspectdata?coid=1&boid=1&custid={id}"))["Table"][0]["name"]);
            Assert.Single((await api.Get($"/api/Masters/Prospect/ProspectList?PageNumber=1&PageSize=10&sort=name&sortorder=asc&coid=1&boid=1&search={name}"))["Table"]);

            // The first conversion returns the prospect's id. A second conversion returns 0, so a
            // prospect is converted at most once.
            Assert.Equal(id, (int)(await api.Get($"{Cust}convertProspecttocustomer?fyid=1&useid=1&custid={id}"))["Table"][0]["id"]);
            Assert.Equal(0, (int)(await api.Get($"{Cust}convertProspecttocustomer?fyid=1&useid=1&custid={id}"))["Table"][0]["id"]);
            // After conversion the prospect list no longer finds the name, and the customer list
            // holds exactly one match.
            Assert.Empty((await api.Get($"{Cust}ProspectList?PageNumber=1&PageSize=10&sort=name&sortorder=asc&coid=1&boid=1&search={name}"))["Table"]);
            Assert.Single((await api.Get($"{Cust}CustomerList?PageNumber=1&PageSize=10&coid=1&boid=1&search={name}"))["Table"]);
        }
    }
}
