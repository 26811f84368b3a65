/*
 * Runs the common-masters endpoints end to end. It covers geography and account lookups, planner
 * activities, one- and two-column and multi-level masters, makes, models and statuses, report 1,
 * item enquiry and territories. Each test creates its own rows with unique names, reads them back
 * through the list and lookup endpoints, and checks the refusals, which return id 0. Some
 * endpoints return a bare array of rows and others an object of tables named Table, Table1 and so
 * on; the indexing follows which form each endpoint returns.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    public class CommonMastersTests : IClassFixture<Api>
    {
        private const string Cm = "/api/Masters/CommonMasters/";
        private readonly Api api;
        public CommonMastersTests(Api api) => this.api = api;

        /// <summary>
        /// Returns the new row's id from the bare array; 0 means the save was refused, for instance
        /// for a duplicate name.
        /// </summary>
        private async Task<int> SaveSingle(string type, string name) =>
            (int)(await api.Post($"{Cm}savesinglecolumnmasters?name={name}&type={type}&id=0&coid=1&boid=1&userid=1&statementtype=Insert&isactive=1"))[0]["id"];

        /// <summary>
        /// filterid1 and filterid2 hold the two parents a row belongs to, which depend on the type:
        /// zone and country for a region, zone and region for an area, country and state for a
        /// city.
        /// </summary>
        private async Task<int> SaveData(string type, string name, int filter1, int filter2) =>
            (int)(await api.Post($"{Cm}savedoublecolumnmastersdata?name={name}&code=C1&type={type}&id=0&coid=1&boid=1&userid=1&statementtype=Insert&filterid1={filter1}&filterid2={filter2}"))[0]["id"];

        /// <summary>
        /// Creates a top-level group holding one head named after the group plus Head, with the
        /// given opening balance. Returns the group's id, not the head's.
        /// </summary>
        private async Task<int> SaveHead(string group, decimal yob)
        {
            var g = await api.Post($"/api/Masters/GLAccountGroup/manageGLAccountGroup?name={group}&parentgroupid=0&subledger=0&position=1&coid=1&boid=1&userid=1&statementtype=Insert&idtoupdate=0");
            int groupid = (int)g["Table"][0]["id"];
            await api.Post($"/api/Masters/GLAccountHeads/manageGLAccountHead?name={group}Head&groupid={groupid}&yob={yob}&coid=1&boid=1&userid=1&statementtype=Insert&id=0&fyid=1");
            return groupid;
        }

        [Fact]
        public async Task GeographyLookUpsListSeededAndSavedRows()
        {
            // Relies on seeded rows: a country named India with five states, plus at least one
            // bank, one business segment and an INR currency.
            var india = (await api.Get($"{Cm}GetAllCountryList?PageNumber=1&PageSize=100&sort=name&sortorder=asc&coid=1&boid=1"))["Table"].First(c => (string)c["name"] == "India");
            int country = (int)india["id"];
            // PageSize 2 with five states: Table holds only the first two rows, while Table1's
            // totalcount still reports all five.
            var states = await api.Get($"{Cm}GetStateList?coid=1&boid=1&CountryiD={country}&PageNumber=1&PageSize=2&sort=name&sortorder=asc");
            Assert.Equal(2, states["Table"].Count());
            Assert.Equal(5, (int)states["Table1"][0]["totalcount"]);
            int state = (int)states["Table"][0]["id"];
            Assert.NotEmpty((await api.Get($"{Cm}AllBankList?coid=1&boid=1"))["Table"]);
            Assert.Contains((await api.Get($"{Cm}CurrencyList?coid=1&boid=1"))["Table"], c => (string)c["code"] == "INR");
            Assert.NotEmpty((await api.Get($"{Cm}BUSSINESSSEGMENT?coid=1&boid=1"))["Table"]);

            string name = Api.Unique("Z");
            int zone = await SaveSingle("zone", name);
            Assert.Contains((await api.Get($"{Cm}GetZoneList?coid=1&boid=1"))["Table"], z => (int)z["id"] == zone);
            // Each level is filed under the levels above it, so the list filtered by those parents
            // returns just the new row.
            int region = await SaveData("region", name, zone, country);
            Assert.Equal(region, (int)Assert.Single((await api.Get($"{Cm}GetRegionList?coid=1&boid=1&Countryid={country}&Zoneid={zone}"))["Table"])["id"]);
            int area = await SaveData("area", name, zone, region);
            Assert.Equal(area, (int)Assert.Single((await api.Get($"{Cm}GetAreaList?coid=1&boid=1&Zoneid={zone}&Regionid={region}"))["Table"])["id"]);
            int city = await SaveData("city", name, country, state);
            Assert.Contains((await api.Get($"{Cm}AllCityList?coid=1&boid=1&countryid={country}&stateid={state}"))["Table"], c => (int)c["id"] == city);
            // A second city with the same name in the same country and state is refused with 0.
            Assert.Equal(0, await SaveData("city", name, country, state));
        }

        [Fact]
        public async Task AccountLookUpsReadTheSavedHeadsWithoutCashAndBank()
        {
            string plain = Api.Unique("Plant"), cash = Api.Unique("Cash");
            await SaveHead(plain, -500);
            await SaveHead(cash, 100);
            // The head with an opening balance of -500 appears under type C and not under type D.
            var credit = await api.Get($"{Cm}getallaccounts?coid=1&boid=1&fyid=1&type=C&PageNumber=1&PageSize=10&search={plain}");
            Assert.Equal(-500m, (decimal)Assert.Single(credit["Table"])["openingbalance"]);
            Assert.Empty((await api.Get($"{Cm}getallaccounts?coid=1&boid=1&fyid=1&type=D&PageNumber=1&PageSize=10&search={plain}"))["Table"]);
            Assert.Single((await api.Get($"{Cm}getallaccountswithoutcashbank?coid=1&boid=1&search={plain}"))["Table"]);
            // The head whose group and name begin with Cash is left out of the list without cash
            // and bank, while the other head is listed.
            Assert.Empty((await api.Get($"{Cm}getallaccountswithoutcashbank?coid=1&boid=1&search={cash}"))["Table"]);
            // These three lookups are only checked to return some rows.
            Assert.NotEmpty((await api.Get($"{Cm}getVoucherType?coid=1&boid=1&fyid=1"))["Table"]);
            Assert.NotEmpty((await api.Get($"{Cm}getAdvancetype"))["Table"]);
            Assert.NotEmpty((await api.Get($"{Cm}getPurchaseVoucherCategory"))["Table"]);
        }

        [Fact]
        public async Task PlannerActivitiesAreSavedEditedAndListedByGroup()
        {
            int group = await SaveSingle("managementgroup", Api.Unique("Group"));
            Assert.Contains(await api.Get($"{Cm}getmanagementgroups?isactive=1"), g => (int)g["id"] == group);
            // Activities go in the form as a JSON array. An empty id asks for a new row, and the
            // due date is written day first.
            string act = "[{\"id\":\"\",\"groupid\":\"" + group + "\",\"activity\":\"Review\",\"duedate\":\"30/06/2026\",\"assignedto\":\"1\",\"taskstatus\":\"Open\"}]";
            int id = (int)(await api.Post($"{Cm}Savegroupactivity?coid=1&boid=1&fyid=1&userid=1", new() { ["groupactivities"] = act }))["Table"][0]["id"];
            // Putting the saved id into the same array makes the second post an edit of that row.
            // It must return the same id and leave a single row with status Done.
            act = act.Replace("\"id\":\"\"", "\"id\":\"" + id + "\"").Replace("Open", "Done");
            Assert.Equal(id, (int)(await api.Post($"{Cm}Savegroupactivity?coid=1&boid=1&fyid=1&userid=1", new() { ["groupactivities"] = act }))["Table"][0]["id"]);
            var row = Assert.Single((await api.Get($"{Cm}getgroupactivities?coid=1&boid=1&fyid=1&groupid={group}"))["Table"]);
            Assert.Equal("Done", (string)row["taskstatus"]);
            // The day-first due date must come back as the same calendar day.
            Assert.Equal(new DateTime(2026, 6, 30), (DateTime)row["duedate"]);
            Assert.Single((await api.Get($"{Cm}GetMgmtPlannerApi?coid=1&boid=1&fyid=1&userid=1&groupid={group}"))["Table2"]);
            // An activity with an empty name is refused with 0.
            var blank = await api.Post($"{Cm}Savegroupactivity?coid=1&boid=1&fyid=1&userid=1", new() { ["groupactivities"] = "[{\"groupid\":\"" + group + "\",\"activity\":\"\"}]" });
            Assert.Equal(0, (int)blank["Table"][0]["id"]);
        }

        [Fact]
        public async Task GenericMastersAddEditListAndANewTableGetsItsMenu()
        {
            string name = Api.Unique("Net");
            // name2 carries the second column; the update changes it from 30 to 45, and the read
            // shows 45.
            int id = (int)(await api.Post($"{Cm}savedoublecolumnmasters?name={name}&name2=30&type=paymentterm&id=0&coid=1&boid=1&userid=1&statementtype=Insert"))[0]["id"];
            await api.Post($"{Cm}savedoublecolumnmasters?name={name}&name2=45&type=paymentterm&id={id}&coid=1&boid=1&userid=1&statementtype=Update&dated=2026-05-01");
            Assert.Equal("45", (string)(await api.Get($"{Cm}getdoublecolumnmastersdata?type=paymentterm&id={id}&coid=1&boid=1&userid=1"))["Table"][0]["name2"]);
            Assert.Single((await api.Get($"{Cm}GetdoublecolumnmastersList?PageNumber=1&PageSize=10&coid=1&boid=1&id={id}&type=paymentterm"))["Table"]);
            // The column properties give city the master type F.
            Assert.Equal("F", (string)(await api.Get($"{Cm}getcolumnproperties?coid=1&boid=1"))["Table"].First(p => (string)p["type"] == "city")["mastertype"]);

            // A department with deptid 0 is top-level. The second department names the first as
            // parent, so it must be the only entry under childrens in the multi-level tree.
            int top = (int)(await api.Post($"{Cm}saveemployeemaster?name={name}&type=dept&id=0&coid=1&boid=1&userid=1&statementtype=Insert&deptid=0&code=D1"))[0]["id"];
            await api.Post($"{Cm}saveemployeemaster?name=Sub{name}&type=dept&id=0&coid=1&boid=1&userid=1&statementtype=Insert&deptid={top}&code=D2");
            var tree = (await api.Get($"{Cm}getmultilevelmasterlist?type=dept&coid=1&boid=1")).First(n => (int)n["id"] == top);
            Assert.Equal("Sub" + name, (string)Assert.Single(tree["childrens"])["name"]);
            // An item category with parentid 0 must appear among the tree's nodes.
            int cat = (int)(await api.Post($"{Cm}saveitemcategorymaster?name={name}&type=itemcategory&id=0&coid=1&boid=1&userid=1&statementtype=Insert&parentid=0"))[0]["id"];
            Assert.Contains(await api.Get($"{Cm}getmultilevelmasterlist?type=itemcategory&coid=1&boid=1"), n => (int)n["id"] == cat);

            string table = name.ToLower();
            // Creating a single-column table from the lower-cased name makes that name usable as a
            // type for savesinglecolumnmasters. The table then refuses a second Carton with 0 and
            // finds Carton by the partial search car.
            Assert.True((int)(await api.Post($"{Cm}createsinglecolumntable?tablename={table}&menuname={name}&menulink=/m/{table}"))["Table"][0]["id"] > 0);
            Assert.True(await SaveSingle(table, "Carton") > 0);
            Assert.Equal(0, await SaveSingle(table, "Carton"));
            Assert.Equal("Carton", (string)(await api.Get($"{Cm}GetsinglecolumnmastersList?PageNumber=1&PageSize=10&coid=1&boid=1&id=0&type={table}&search=car"))["Table"][0]["name"]);
            Assert.True((int)(await api.Post($"{Cm}createmenu?moduleid=1&menuname=Menu{name}&menulink=/m/x"))["Table"][0]["id"] > 0);
            // getmenulist returns groups, each with an items array. Flattening them collects every
            // label, among which both the new table's menu and the one from createmenu must
            // appear.
            var menus = (await api.Get("/api/Logins/LoginValidation/getmenulist?userid=1")).SelectMany(m => m["items"]).Select(i => (string)i["label"]);
            Assert.Contains(name, menus);
            Assert.Contains("Menu" + name, menus);
        }

        [Fact]
        public async Task ModelsAndStatusesAreSavedEditedAndRead()
        {
            string name = Api.Unique("Make");
            int make = await SaveSingle("make", name);
            // A model is saved under a make. The update keeps the id and renames the model M2; an
            // empty model name is refused with 0.
            int model = (int)(await api.Post($"{Cm}SaveModel?statementtype=Insert&coid=1&boid=1&userid=1&id=0&makeid={make}&model=M1"))[0]["id"];
            Assert.Equal(model, (int)(await api.Post($"{Cm}SaveModel?statementtype=Update&coid=1&boid=1&userid=1&id={model}&makeid={make}&model=M2"))[0]["id"]);
            Assert.Equal(0, (int)(await api.Post($"{Cm}SaveModel?statementtype=Insert&coid=1&boid=1&userid=1&id=0&makeid={make}&model="))[0]["id"]);
            Assert.Equal("M2", (string)(await api.Get($"{Cm}Getcommonapiformakeandmodel?coid=1&boid=1&fyid=1"))["Table1"].First(m => (int)m["makeid"] == make)["model"]);
            // A page size of 10000 reads the whole list at once, so the new rows are found
            // wherever they sort.
            Assert.Contains((await api.Get($"{Cm}GetModel?PageNumber=1&PageSize=10000&coid=1&boid=1&sort=model"))["Table"], m => (int)m["id"] == model);
            Assert.Contains((await api.Get($"{Cm}GetMake?PageNumber=1&PageSize=10000&coid=1&boid=1&sort=make"))["Table"], m => (string)m["make"] == name);

            // The update changes the colour from red to green. The status's type Q is what
            // getAllStatusList filters on.
            int status = (int)(await api.Post($"{Cm}savestatus?statementtype=Insert&coid=1&boid=1&userid=1&id=0&colorcode=red&name={name}&status=Q"))[0]["id"];
            await api.Post($"{Cm}savestatus?statementtype=Update&coid=1&boid=1&userid=1&id={status}&colorcode=green&name={name}&status=Q");
            Assert.Equal("green", (string)(await api.Get($"{Cm}Getstatusdata?coid=1&boid=1&id={status}"))["Table"][0]["colorcode"]);
            Assert.Single((await api.Get($"{Cm}Getstatuslist?PageNumber=1&PageSize=10&coid=1&boid=1&sort=name&search={name}"))["Table"]);
            Assert.Contains((await api.Get($"{Cm}getAllStatusList?coid=1&boid=1&type=Q"))["Table"], s => (int)s["id"] == status);
        }

        [Fact]
        public async Task ReportOneListsTheHeadsOfTheGroupWithTheirTotal()
        {
            string group = Api.Unique("Rep");
            int groupid = await SaveHead(group, 250.5m);
            // Report 1 takes a groupid parameter: Table1 lists the parameters and Table2 the
            // groups to choose from.
            var parameters = await api.Get($"{Cm}Getcommonapiforreportparameters?reportid=1&coid=1&boid=1&userid=1&token=");
            Assert.Contains(parameters["Table1"], p => (string)p["name"] == "groupid");
            Assert.Contains(parameters["Table2"], g => (int)g["id"] == groupid);
            // Parameter values go as a JSON array of id, name and value. The group has one head,
            // so the report lists that head, and the total opening balance equals its 250.5.
            var report = await api.Post($"{Cm}Getcommonapiforreports?reportid=1", new() { ["parametrarray"] = "[{\"id\":\"1\",\"name\":\"groupid\",\"value\":\"" + groupid + "\"}]" });
            Assert.Equal(group + "Head", (string)Assert.Single(report["Table"])["accounthead"]);
            Assert.Equal(250.5m, (decimal)report["Table1"][0]["totalopeningbalance"]);
        }

        [Fact]
        public async Task ItemEnquiryShowsTheStockInHand()
        {
            // The item is saved with empty supplier, brand, type and dimension arrays. Its opening
            // stock of 12 in issuing units is its only movement, so the enquiry reports 12 in
            // hand.
            var item = new Dictionary<string, string>
            {
                ["Entrytype"] = "Insert", ["UserId"] = "1", ["supplieritemDataarray"] = "[]", ["itembrandDataArray"] = "[]", ["itemtypearray"] = "[]",
                ["itemdimenstionarray"] = "[]", ["itemDataarray"] = "[{\"itemname\":\"" + Api.Unique("Enq") + "\",\"openingstockissuingunit\":\"12\",\"coid\":\"1\",\"boid\":\"1\"}]",
            };
            int id = (int)(await api.Post("/api/Masters/ItemMAster/Saveitemmaster", item))[0]["id"];
            var enquiry = await api.Get($"{Cm}getitemenquiry?coid=1&boid=1&fyid=1&itemid={id}");
            Assert.Equal(12m, (decimal)Assert.Single(enquiry["Table"])["stockinhand"]);
        }

        [Fact]
        public async Task TerritoryIsSavedEditedAndTransferredWithItsCustomers()
        {
            string name = Api.Unique("Terr");
            string hdr = "[{\"territoryid\":\"\",\"territoryname\":\"" + name + "\",\"territorycode\":\"T1\",\"assignuserid\":\"7\",\"zoneheadid\":\"1\"}]";
            // January 10 and March 20 add up to the yearly target of 30 read back in Table1.
            string dtl = "[{\"January\":\"10\",\"March\":\"20\",\"categoryid\":\"1\"}]";
            int id = (int)(await api.Post($"{Cm}saveterritorymaster?entrytype=Insert&coid=1&boid=1&userid=1", new() { ["headerarray"] = hdr, ["detailarray"] = dtl }))["Table"][0]["id"];
            // Putting the saved id into the header turns the second post into an update, which
            // changes the code from T1 to T2.
            hdr = hdr.Replace("\"territoryid\":\"\"", "\"territoryid\":\"" + id + "\"").Replace("T1", "T2");
            await api.Post($"{Cm}saveterritorymaster?entrytype=Update&coid=1&boid=1&userid=1", new() { ["headerarray"] = hdr, ["detailarray"] = dtl });
            // A territory with an empty name is refused with 0.
            var blank = await api.Post($"{Cm}saveterritorymaster?entrytype=Insert&coid=1&boid=1&userid=1", new() { ["headerarray"] = "[{\"territoryname\":\"\"}]", ["detailarray"] = "[]" });
            Assert.Equal(0, (int)blank["Table"][0]["id"]);
            var data = await api.Get($"{Cm}Getterritorymasterdata?coid=1&boid=1&territoryid={id}");
            Assert.Equal("T2", (string)data["Table"][0]["territorycode"]);
            Assert.Equal(30m, (decimal)Assert.Single(data["Table1"])["yearlytarget"]);

            // A customer placed in the new territory with marketing user 7.
            var supplier = new Dictionary<string, string>
            {
                ["Entrytype"] = "Insert", ["UserId"] = "1", ["fyid"] = "1", ["ContactDataarray"] = "[]", ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]",
                ["CompanyDataarray"] = "[{\"coid\":\"1\",\"name\":\"" + name + "\",\"territoryid\":\"" + id + "\",\"mktguserid\":\"7\"}]",
            };
            await api.Post("/api/Masters/SupplierMaster/SaveSupplier", supplier);
            // A transfer to user 99999 is refused with 0. A transfer to user 1 returns the
            // territory id and moves the customer's marketing user from 7 to 1.
            Assert.Equal(0, (int)(await api.Post($"{Cm}transferterritory?coid=1&boid=1&territoryid={id}&userid=99999&zoneheadid=0"))["Table"][0]["id"]);
            Assert.Equal(id, (int)(await api.Post($"{Cm}transferterritory?coid=1&boid=1&territoryid={id}&userid=1&zoneheadid=0"))["Table"][0]["id"]);
            Assert.Equal(1, (int)Assert.Single((await api.Get($"{Cm}Getterritorymasterdata?coid=1&boid=1&territoryid={id}"))["Table2"])["mktguserid"]);
            var list = await api.Get($"{Cm}Getterritorymasterlist?coid=1&boid=1&userid=1&zoneheadid=1&mktuserid=1");
            // The territory list then counts one customer for this territory.
            Assert.Equal(1, (int)list["Table"].First(t => (int)t["territoryid"] == id)["customers"]);
        }
    }
}
