using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    public class GatePassBomTests : IClassFixture<Api>
    {
        /// <summary>
        /// A new supplier or item in these tests gets a unique name, so list searches by that name
        /// see only this run's rows.
        /// </summary>
        private const string Mm = "/api/MaterialManagement/";
        private readonly Api api;
        public GatePassBomTests(Api api) => this.api = api;

        private async Task<int> Item(string name) => (int)(await api.Post("/api/Masters/ItemMAster/Saveitemmaster", new()
        {
            ["Entrytype"] = "Insert", ["UserId"] = "1", ["itemDataarray"] = "[{\"itemname\":\"" + name + "\",\"itemcode\":\"" + name + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
            ["supplieritemDataarray"] = "[]", ["itembrandDataArray"] = "[]", ["itemtypearray"] = "[]", ["itemdimenstionarray"] = "[]",
        }))[0]["id"];

        private async Task<int> Supplier(string name) => (int)(await api.Post("/api/Masters/SupplierMaster/SaveSupplier", new()
        {
            ["Entrytype"] = "Insert", ["UserId"] = "1", ["fyid"] = "1", ["CompanyDataarray"] = "[{\"coid\":\"1\",\"boid\":\"1\",\"name\":\"" + name + "\",\"categoryid\":\"1\"}]",
            ["ContactDataarray"] = "[]", ["BankDataArray"] = "[]", ["LicenseDataArray"] = "[]",
        }))[0]["id"];

        private Task<JToken> Save(string url, Dictionary<string, string> form) => api.Post(Mm + url, form);

        // a BOM (bomid, 0 for a new one) of product with the components (item, quantity); answers the procedure's row
        private async Task<JToken> Bom(string action, string entry, int product, int bomid, params (int item, string qty)[] parts) => (await Save("bom/" + action, new()
        {
            ["entrytype"] = entry, ["userid"] = "1", ["bomheaderarray"] = "[{\"bomid\":\"" + bomid + "\",\"productid\":\"" + product + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
            ["bomdetailarray"] = "[" + string.Join(",", parts.Select(p => "{\"cid\":\"" + p.item + "\",\"quantity\":\"" + p.qty + "\"}")) + "]",
        }))[0];

        [Fact]
        public async Task WhatComesBackAgainstAnRgpLeavesItsPendingQuantity()
        {
            string party = Api.Unique("Party");
            int partyid = await Supplier(party), motor = await Item(Api.Unique("Motor"));
            var saved = await Save("rgp/savergp", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["rgpexpdetailarray"] = "[]",
                ["rgpheaderarray"] = "[{\"partyid\":\"" + partyid + "\",\"rgpdate\":\"10/12/2026\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                ["rgpdetailarray"] = "[{\"itemid\":\"" + motor + "\",\"qtysent\":\"4\"}]",
            });
            int rgpid = (int)saved[0]["id"];
            Dictionary<string, string> Back(string qty) => new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["rgprecdbackheaderarray"] = "[{\"rgpid\":\"" + rgpid + "\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["rgprecdbackdetailarray"] = "[{\"rgpid\":\"" + rgpid + "\",\"itemid\":\"" + motor + "\",\"qtyreceived\":\"" + qty + "\"}]",
            };
            // 3 of the 4 sent come back, which is accepted and leaves 1 pending.
            Assert.True((int)(await Save("rgp/savergprecdback", Back("3")))[0]["id"] > 0);
            // 2 more is over the 1 still pending, so it is refused with id 0.
            Assert.Equal(0, (int)(await Save("rgp/savergprecdback", Back("2")))[0]["id"]);

            var back = await api.Get($"{Mm}rgp/getrgprecdbackdata?coid=1&boid=1&rgpid={rgpid}");
            Assert.Equal(1m, (decimal)back["Table1"][0]["qtypending"]);
            var list = await api.Get($"{Mm}rgp/getrgplist?PageNumber=1&PageSize=10&coid=1&boid=1&search={party}");
            Assert.Equal(rgpid, (int)Assert.Single(list["Table"])["rgpid"]);
        }

        [Fact]
        public async Task NrgpIsSavedListedAndRead()
        {
            string party = Api.Unique("Party");
            int partyid = await Supplier(party), shaft = await Item(Api.Unique("Shaft"));
            Dictionary<string, string> Nrgp(string qty) => new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["nrgpheaderarray"] = "[{\"partyid\":\"" + partyid + "\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\"}]",
                ["nrgpdetailarray"] = "[{\"itemid\":\"" + shaft + "\",\"quantity\":\"" + qty + "\",\"rate\":\"45\"}]",
            };
            int id = (int)(await Save("nrgp/savenrgp", Nrgp("10")))[0]["id"];
            // A quantity of 0 is refused.
            Assert.Equal(0, (int)(await Save("nrgp/savenrgp", Nrgp("0")))[0]["id"]);

            var list = await api.Get($"{Mm}nrgp/getnrgplist?PageNumber=1&PageSize=10&coid=1&boid=1&search={party}&invid=0");
            // Worked: 10 × 45 = 450.
            Assert.Equal(450m, (decimal)Assert.Single(list["Table"])["amount"]);
            var data = await api.Get($"{Mm}nrgp/getnrgpdata?coid=1&boid=1&nrgpid={id}");
            Assert.Equal(shaft, (int)data["Table1"][0]["itemid"]);
        }

        [Fact]
        public async Task VendorDirectoryAndItemCodeRequestsAreSavedAndReadAndADuplicateIsRefused()
        {
            string vendor = Api.Unique("Vendor"), offer = Api.Unique("Casting");
            Dictionary<string, string> Dir() => new()
            {
                ["statementtype"] = "Insert", ["coid"] = "1", ["boid"] = "1", ["fyid"] = "1", ["userid"] = "1",
                ["hdrdata"] = "[{\"partyname\":\"" + vendor + "\",\"city\":\"Satara\"}]", ["dtldata"] = "[{\"itemname\":\"" + offer + "\",\"rate\":\"2400\"}]",
            };
            int dirid = (int)(await Save("VendorDirectory/Savevendordirectory", Dir()))[0]["id"];
            // The same party and offer a second time is refused with id 0.
            Assert.Equal(0, (int)(await Save("VendorDirectory/Savevendordirectory", Dir()))[0]["id"]);
            var list = await api.Get($"{Mm}VendorDirectory/getvendordirectorylist?PageNumber=1&PageSize=10&coid=1&boid=1&search={offer}");
            Assert.Equal(dirid, (int)Assert.Single(list["Table"])["id"]);
            var items = await api.Get($"{Mm}VendorDirectory/getvendororItem?coid=1&boid=1&userid=1&type=I&search={offer}");
            Assert.Equal(vendor, (string)Assert.Single(items["Table"])["partyname"]);

            string desc = Api.Unique("Bearing"), code = Api.Unique("BRG");
            // row is put in front of itemdesc as it stands, so it must be empty or end with a
            // comma.
            Dictionary<string, string> Req(string entry, string row) => new()
            {
                ["statementtype"] = entry, ["coid"] = "1", ["boid"] = "1", ["fyid"] = "1", ["userid"] = "1", ["arraydata"] = "[{" + row + "\"itemdesc\":\"" + desc + "\"}]",
            };
            int reqid = (int)(await Save("VendorDirectory/Savereqitem", Req("Insert", "")))[0]["id"];
            // The update gives the request its code. The insert after it then reuses that code and
            // is refused.
            await Save("VendorDirectory/Savereqitem", Req("Update", $"\"id\":\"{reqid}\",\"itemcode\":\"{code}\","));
            Assert.Equal(0, (int)(await Save("VendorDirectory/Savereqitem", Req("Insert", $"\"itemcode\":\"{code}\",")))[0]["id"]);
            var req = await api.Get($"{Mm}VendorDirectory/getreqitemdata?coid=1&boid=1&userid=1&fyid=1&reqitmid={reqid}");
            Assert.Equal(code, (string)req["Table"][0]["itemcode"]);
        }

        [Fact]
        public async Task BomExplodesThroughTheComponentsOwnBomsAndIsTakenOnceAProduct()
        {
            string wirename = Api.Unique("Wire");
            int pump = await Item(Api.Unique("Pump")), motor = await Item(Api.Unique("Motor")), rotor = await Item(Api.Unique("Rotor")),
                wire = await Item(wirename), copy = await Item(Api.Unique("Pump"));
            // This builds three levels: rotor takes wire, motor takes rotor and wire, and pump
            // takes motor.
            await Bom("savebom", "Insert", rotor, 0, (wire, "0.5"));
            int motorbom = (int)(await Bom("savebom", "Insert", motor, 0, (rotor, "1"), (wire, "2")))["id"];
            int pumpbom = (int)(await Bom("savebom", "Insert", pump, 0, (motor, "1")))["id"];
            // A product may have only one BOM, and a second insert answers this message.
            Assert.Equal("BOM already exists for this item", (string)(await Bom("savebom", "Insert", pump, 0, (wire, "1")))["message"]);
            // Updating the motor BOM raises its version from 1 to 2.
            Assert.Equal(2, (int)(await Bom("savebom", "Update", motor, motorbom, (rotor, "1"), (wire, "3")))["version"]);

            var tree = await api.Get($"{Mm}bom/explodeBOM?coid=1&boid=1&itemid={pump}");
            // children[0] at each level relies on the first component saved coming first: pump,
            // then motor, then rotor, then wire.
            var level3 = Assert.Single(tree)["children"][0]["children"][0]["children"][0];
            Assert.Equal(wirename, (string)level3["value"]);
            // parentGroupId is the parent item's id as a string, not the BOM id.
            Assert.Equal(rotor.ToString(), (string)level3["parentGroupId"]);

            var copied = await api.Get($"{Mm}bom/copybomdata?coid=1&boid=1&bomid={pumpbom}&type=S&userid=1&productid={copy}");
            var data = await api.Get($"{Mm}bom/getbomdata?coid=1&boid=1&bomid={(int)copied["Table"][0]["id"]}&type=S");
            // The copy holds only pump's direct component (motor) and is not exploded.
            Assert.Equal(motor, (int)Assert.Single(data["Table1"])["cid"]);
        }

        [Fact]
        public async Task ProductionRequestBomIsMadeOrCopiedFromTheProductBom()
        {
            int pump = await Item(Api.Unique("Pump")), motor = await Item(Api.Unique("Motor"));
            int bomid = (int)(await Bom("savebom", "Insert", pump, 0, (motor, "2")))["id"];
            // A production BOM may be inserted for a product that already has a standard BOM. The
            // first one is version 1.
            Assert.Equal(1, (int)(await Bom("savebom_prod", "Insert", pump, 0, (motor, "3")))["version"]);
            Assert.Equal("Product is required", (string)(await Bom("savebom_prod", "Insert", 0, 0, (motor, "3")))["message"]);

            // Copying with productid=0 takes the standard BOM's product. The copy becomes version
            // 2 and keeps its quantity of 2, not the 3 saved above.
            var copied = await api.Get($"{Mm}bom/copybomdata_prod?coid=1&boid=1&bomid={bomid}&type=S&userid=1&productid=0");
            Assert.Equal(2, (int)copied["Table"][0]["version"]);
            var data = await api.Get($"{Mm}bom/getbomdata_prod?coid=1&boid=1&bomid={(int)copied["Table"][0]["id"]}&type=S");
            Assert.Equal(2m, (decimal)Assert.Single(data["Table1"])["quantity"]);
            var list = await api.Get($"{Mm}bom/getbomlist_prod?PageNumber=1&PageSize=10&coid=1&boid=1&type=S&search={(string)data["Table"][0]["itemname"]}");
            // Both production BOMs (versions 1 and 2) are listed for the item.
            Assert.Equal(2, list["Table"].Count());
        }

        [Fact]
        public async Task ConfirmedDprPutsItsQuantityIntoStockOnce()
        {
            string name = Api.Unique("Pump");
            int pump = await Item(name);
            var saved = await Save("dpr/savedpr", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["dprheaderarray"] = "[{\"dprdate\":\"2026-12-10\",\"coid\":\"1\",\"boid\":\"1\",\"fyid\":\"1\",\"storeid\":\"1\"}]",
                ["dprdetailarray"] = "[{\"itemid\":\"" + pump + "\",\"quantity\":\"5\",\"rejectedquantity\":\"1\"}]",
            });
            int dprid = (int)saved[0]["id"];
            Assert.Equal(dprid, (int)(await Save($"dpr/dprconfirm?userid=1&coid=1&boid=1&dprid={dprid}", null))[0]["id"]);
            // A second confirmation is refused, which keeps the quantity from entering stock
            // twice.
            Assert.Equal(0, (int)(await Save($"dpr/dprconfirm?userid=1&coid=1&boid=1&dprid={dprid}", null))[0]["id"]);

            var items = await api.Get($"{Mm}dpr/getitemlistfromdpr?PageNumber=1&PageSize=10&coid=1&boid=1&fyid=1&search={name}");
            // Stock is the full 5 from the one confirmation; the rejected 1 is not taken off.
            Assert.Equal(5m, (decimal)Assert.Single(items["Table"])["stock"]);
            var data = await api.Get($"{Mm}dpr/getdprdata?coid=1&boid=1&dprid={dprid}");
            Assert.True((bool)data["Table"][0]["isconfirmed"]);
        }

        [Fact]
        public async Task GrossRequirementExplodesThePlannedQuantitiesThroughTheBoms()
        {
            int pump = await Item(Api.Unique("Pump")), motor = await Item(Api.Unique("Motor")), wire = await Item(Api.Unique("Wire"));
            await Bom("savebom", "Insert", motor, 0, (wire, "2.5"));
            await Bom("savebom", "Insert", pump, 0, (motor, "1"), (wire, "1"));
            var saved = await Save("plan/saveplan", new()
            {
                ["entrytype"] = "Insert", ["userid"] = "1", ["planheaderarray"] = "[{\"status\":\"Open\",\"coid\":\"1\",\"boid\":\"1\"}]",
                ["plandetailarray"] = "[{\"itemid\":\"" + pump + "\",\"qty\":\"10\"}]",
            });
            int planid = (int)saved[0]["id"];
            Assert.Equal(pump, (int)(await api.Get($"{Mm}plan/getplandata?coid=1&boid=1&planid={planid}"))["Table1"][0]["itemid"]);

            var all = await api.Get($"{Mm}plan/getGrossRequirement?coid=1&boid=1&userid=1&planid={planid}&level=0");
            // Worked: level 0 explodes everything. Pump 10 × wire 1 = 10, plus motor 10 × wire 2.5
            // = 25, gives 35.
            Assert.Equal(35m, (decimal)all["Table"].Single(r => (int)r["itemid"] == wire)["grossqty"]);
            var top = await api.Get($"{Mm}plan/getGrossRequirement?coid=1&boid=1&userid=1&planid={planid}&level=1");
            // Level 1 counts only the pump's direct wire: 10 × 1 = 10.
            Assert.Equal(10m, (decimal)top["Table"].Single(r => (int)r["itemid"] == wire)["grossqty"]);
        }
    }
}
