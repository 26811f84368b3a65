/*
 * Checks payroll end to end: pay heads, grades, grade-wise heads, company PF/ESI/LWF settings and
 * professional tax are set up, an employee is saved, and salaries are calculated, locked,
 * imported, exported and reported. SetUp must run first in a fresh company id from NewCompany, and
 * SaveEmployee needs the grade SetUp returns. Most steps go through Save, which takes the first
 * row's id, so 0 means a refused save. Expected amounts follow from gross 20000 split 50% Basic
 * and 30% HRA, scaled by work days over month days.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    // Each test works in a company id of its own, so that head names and settings do not meet another test's.
    public class PayrollTests : IClassFixture<Api>
    {
        /// <summary>
        /// Every payroll route is this prefix followed by the action name.
        /// </summary>
        private const string B = "/api/HR/Payroll/";
        private readonly Api api;
        public PayrollTests(Api api) => this.api = api;

        /// <summary>
        /// Random.Next excludes the upper bound, so ids run from 100000 to 999999998.
        /// </summary>
        internal static int NewCompany() => Random.Shared.Next(100000, 999999999);

        /// <summary>
        /// Posts the form to a payroll action and returns the id from the first row of the
        /// response.
        /// </summary>
        private async Task<int> Save(string action, Dictionary<string, string> form) => (int)(await api.Post(B + action, form))[0]["id"];

        /// <summary>
        /// The doubled braces in the interpolated string become literal JSON braces, and flags is
        /// spliced in as extra properties after catgid.
        /// </summary>
        private Task<int> SaveHead(int co, string head, int catgid, string flags) =>
            Save("SavePY", new() { ["Entrytype"] = "Insert", ["headerArray"] = $"[{{\"coid\":\"{co}\",\"boid\":\"1\",\"head\":\"{head}\",\"catgid\":\"{catgid}\",{flags}}}]" });

        // Heads Basic (50% of gross, PF, ESI, bonus), HRA (30%, ESI) by work days and a fixed LOAN deduction in one grade;
        // PF 12% up to 15000, ESI 0.75% up to a gross of 21000, LWF 12, professional tax 200 (300 in March) from 10000 in state 27.
        internal async Task<int> SetUp(int co)
        {
            int basic = await SaveHead(co, "Basic", 1, "\"pf\":\"1\",\"esi\":\"1\",\"workdays\":\"1\",\"bonus\":\"1\",\"arrear\":\"1\",\"payslip\":\"1\"");
            int hra = await SaveHead(co, "HRA", 1, "\"esi\":\"1\",\"workdays\":\"1\",\"arrear\":\"1\",\"payslip\":\"1\"");
            int loan = await SaveHead(co, "LOAN", 2, "\"payslip\":\"1\"");
            int grade = await Save("SavegradeMaster", new() { ["Entrytype"] = "Insert", ["UserId"] = "1", ["coid"] = $"{co}", ["boid"] = "1", ["headerarray"] = "[{\"gradecode\":\"STAFF\",\"gradename\":\"Staff\"}]" });
            // Builds one grade-to-head JSON object giving the head's share of gross as a
            // percentage.
            string row(int head, int pct) => $"{{\"gradeid\":\"{grade}\",\"headid\":\"{head}\",\"grosspercentage\":\"{pct}\",\"coid\":\"{co}\",\"boid\":\"1\"}}";
            // LOAN gets 0% because it is paid as a fixed amount per employee, not as a share of
            // gross.
            await Save("SaveheadwisegradePY", new() { ["Entrytype"] = "Insert", ["headerArray"] = $"[{row(basic, 50)},{row(hra, 30)},{row(loan, 0)}]" });
            await Save("SaveCompany", new() { ["Entrytype"] = "Insert", ["headerArray"] = $"[{{\"coid\":\"{co}\",\"boid\":\"1\",\"pfrate\":\"12\",\"pflimit\":\"15000\",\"esi_employee\":\"0.75\",\"esi_limit\":\"21000\",\"lwf_employee\":\"12\"}}]" });
            await Save("SaveProfTax", new() { ["Entrytype"] = "Insert", ["headerArray"] = $"[{{\"minamt\":\"10000\",\"maxamt\":\"0\",\"taxrate\":\"200\",\"lastmonthamt\":\"300\",\"stateid\":\"27\",\"coid\":\"{co}\"}}]" });
            return grade;
        }

        // An employee through the employee master's save, with gross 20000 in the grade and LOAN 150.
        internal async Task<int> SaveEmployee(int co, int grade, string extra = "")
        {
            // A unique employee number keeps repeated runs apart, and the name is built from it.
            string no = Api.Unique("P");
            var saved = await api.Post("/api/HR/Employee/SaveEmployee", new()
            {
                ["statementtype"] = "Insert", ["coid"] = $"{co}", ["boid"] = "1", ["fyid"] = "1", ["userid"] = "1", ["flag"] = "0",
                ["employee"] = $"[{{\"empno\":\"{no}\",\"empname\":\"Emp {no}\",\"coid\":\"{co}\",\"boid\":\"1\",\"pfflag\":\"true\",\"esiflag\":\"true\",\"activelwf\":\"true\",\"current_state\":\"27\"{extra}}}]",
                ["employeehealth"] = "[]", ["divyang"] = "[]", ["emp_splstatus"] = "[]", ["empeducation"] = "[]", ["empexperience"] = "[]",
                ["empdependants"] = "[]", ["empreferals"] = "[]", ["empassets"] = "[]", ["emptraining"] = "[]",
                ["salaryarray"] = $"[{{\"headid\":\"{await HeadId(co, "Basic")}\",\"gradeid\":\"{grade}\",\"grosspay\":\"20000\"}},{{\"headid\":\"{await HeadId(co, "LOAN")}\",\"gradeid\":\"{grade}\",\"grosspay\":\"20000\",\"amount\":\"150\"}}]",
            });
            return (int)saved[0]["id"];
        }

        /// <summary>
        /// Searches heads across all categories by name and takes the first row's id.
        /// </summary>
        private async Task<int> HeadId(int co, string head) =>
            (int)(await api.Get($"{B}getPydetails?PageNumber=1&PageSize=10&coid={co}&boid=1&catgid=0&search={head}"))["Table"][0]["id"];

        /// <summary>
        /// Year is fixed at 2026 and gradeid 0 is passed, so the employee id selects whose salary
        /// is calculated.
        /// </summary>
        internal Task<JToken> Calculate(int co, int emp, int month, int workday, int days) =>
            api.Get($"{B}calculatesalarypy?coid={co}&boid=1&year=2026&month={month}&gradeid=0&workday={workday}&empid={emp}&monthdays={days}");

        [Fact]
        public async Task PayHeadsGradesAndGradeWiseHeadsAreSavedListedAndDeactivated()
        {
            int co = NewCompany();
            int grade = await SetUp(co);
            // A second head named Basic in the same company is refused with id 0.
            Assert.Equal(0, await SaveHead(co, "Basic", 1, "\"pf\":\"1\""));
            var heads = await api.Get($"{B}getPydetails?PageNumber=1&PageSize=10&sort=head&coid={co}&boid=1&catgid=1");
            // Category 1 holds only Basic and HRA; LOAN was saved in category 2, and the list is
            // sorted by head.
            Assert.Equal(new[] { "Basic", "HRA" }, heads["Table"].Select(h => (string)h["head"]));
            // A second grade with code STAFF is refused, and the grade read by id still has the
            // name Staff.
            Assert.Equal(0, await Save("SavegradeMaster", new() { ["Entrytype"] = "Insert", ["UserId"] = "1", ["coid"] = $"{co}", ["boid"] = "1", ["headerarray"] = "[{\"gradecode\":\"STAFF\"}]" }));
            Assert.Equal("Staff", (string)(await api.Get($"{B}getgrademasterpy?PageNumber=1&PageSize=10&coid={co}&boid=1&fyid=1&userid=1&gradeid={grade}"))["Table"][0]["gradename"]);

            var gradeHeads = await api.Get($"{B}getheadwisePydetails?PageNumber=1&PageSize=10&coid={co}&boid=1&catgid=0&gradeid={grade}&gradecatgid=0");
            // All three heads SetUp attached to the grade are counted.
            Assert.Equal(3, (int)gradeHeads["Table1"][0]["totalcount"]);
            // Posting only gradeid and headid for a pair that already exists is expected to return
            // 0.
            Assert.Equal(0, await Save("SaveheadwisegradePY", new() { ["Entrytype"] = "Insert", ["headerArray"] = $"[{{\"gradeid\":\"{grade}\",\"headid\":\"{gradeHeads["Table"][0]["headid"]}\"}}]" }));
            await api.Get($"{B}deactivategradewiseheadpy?coid={co}&boid=1&fyid=1&userid=1&id={gradeHeads["Table"][0]["id"]}");
            // After one grade-wise head is deactivated, two remain for the grade.
            Assert.Equal(2, (await api.Get($"{B}GetPayrolldataperGrade?coid={co}&boid=1&fyid=1&gradeid={grade}"))["Table1"].Count());

            await api.Get($"{B}deletepy?coid={co}&boid=1&fyid=1&userid=1&id={await HeadId(co, "LOAN")}");
            // This call is expected to flip the grade to inactive, as the isactive check below
            // confirms.
            await api.Get($"{B}activedeactivegrade?coid={co}&boid=1&fyid=1&userid=1&id={grade}");
            var common = await api.Get($"{B}getcommonapipy?coid={co}&boid=1&fyid=1&userid=1");
            Assert.Empty(common["Table1"]);
            Assert.Equal(2, common["Table2"].Count());
            Assert.False((bool)(await api.Get($"{B}getgrademasterdata?coid={co}&boid=1&fyid=1&userid=1&gradeid={grade}"))["Table"][0]["isactive"]);
        }

        [Fact]
        public async Task SalaryComesFromTheGradeHeadsWithPfEsiLwfAndProfessionalTaxAndShowsOnThePayslip()
        {
            int co = NewCompany();
            int grade = await SetUp(co);
            // A second company settings row for the same company is refused, and pflimit stays at
            // 15000.
            Assert.Equal(0, await Save("SaveCompany", new() { ["Entrytype"] = "Insert", ["headerArray"] = $"[{{\"coid\":\"{co}\",\"boid\":\"1\"}}]" }));
            Assert.Equal(15000m, (decimal)(await api.Get($"{B}getCompanyPylist?PageNumber=1&PageSize=10&coid={co}&boid=1"))["Table"][0]["pflimit"]);
            // A tax slab whose minimum 9000 exceeds its maximum 5000 is refused, leaving the state
            // 27 slab with 300 for the last month.
            Assert.Equal(0, await Save("SaveProfTax", new() { ["Entrytype"] = "Insert", ["headerArray"] = "[{\"minamt\":\"9000\",\"maxamt\":\"5000\",\"taxrate\":\"100\"}]" }));
            Assert.Equal(300m, (decimal)(await api.Get($"{B}gettaxPylist?PageNumber=1&PageSize=10&coid={co}&boid=1&stateid=27"))["Table"][0]["lastmonthamt"]);
            int emp = await SaveEmployee(co, grade);

            // 27 of 30 days: Basic 9000, HRA 5400; PF 12% of 9000, ESI 0.75% of 14400, tax 200, LWF 12, LOAN 150
            var salary = (await Calculate(co, emp, 4, 27, 30))["Table"][0];
            // Deductions 1080 + 108 + 200 + 12 + 150 = 1550, so net pay is 14400 - 1550 = 12850.
            Assert.Equal(new[] { 14400m, 1080m, 108m, 200m, 12m, 1550m, 12850m },
                new[] { "earnings", "pf", "esi", "proftax", "lwf", "deductions", "netpay" }.Select(c => (decimal)salary[c]));
            // Asking for 31 work days in a 30-day month is expected to give id 0.
            Assert.Equal(0, (int)(await Calculate(co, emp, 4, 31, 30))["Table"][0]["id"]);
            var other = await api.Post(B + "calcsalarywithotherallowancedeductpy", new()
            {
                ["coid"] = $"{co}", ["boid"] = "1", ["year"] = "2026", ["month"] = "4", ["empid"] = $"{emp}", ["catgid"] = "1",
                ["allowancedeductionarray"] = "[{\"id\":\"\",\"head\":\"HRA\",\"amount\":\"500\"}]",
            });
            // The extra HRA 500 raises net pay from 12850 to 13350.
            Assert.Equal(13350m, (decimal)other["Table"][0]["netpay"]);
            // With type s the extra HRA allowance is expected as the second row.
            Assert.Equal(500m, (decimal)(await api.Get($"{B}getallallowdeductions?coid={co}&boid=1&empid={emp}&catgid=1&month=4&year=2026&type=s"))["Table"][1]["amount"]);

            var slip = await api.Get($"{B}payslip?coid={co}&boid=1&year=2026&month=4&empid={emp}");
            Assert.Equal(13350m, (decimal)slip["Table"][0]["netpay"]);
            // Payslip lines list earnings, then LOAN, then the statutory deductions, each
            // formatted to two decimals.
            Assert.Equal(new[] { "Basic 9000.00", "HRA 5400.00", "HRA 500.00", "LOAN 150.00", "PF 1080.00", "ESI 108.00", "PROF_TAX 200.00", "LWF 12.00" },
                slip["Table1"].Select(l => $"{l["head"]} {l["amount"]:0.00}"));

            await api.Post(B + "updateesireason", new() { ["coid"] = $"{co}", ["boid"] = "1", ["year"] = "2026", ["month"] = "4", ["gradeid"] = $"{grade}", ["empid"] = $"{emp}", ["reasoncode"] = "3" });
            await Save("saveghrpy", new() { ["Entrytype"] = "Insert", ["UserId"] = "1", ["ghrarray"] = $"[{{\"empid\":\"{emp}\",\"year\":\"2026\",\"month\":\"4\",\"ghrhrs\":\"6\",\"ghramt\":\"500\"}}]" });
            Assert.Equal(6m, (decimal)(await api.Get($"{B}getemployeeghrdetails?coid={co}&boid=1&fyid=1&userid=1&empid={emp}&month=4&year=2026"))["Table"][0]["ghrhrs"]);
            // Locking all grades and employees for April returns id 1, after which a new
            // calculation for April only returns the locked message.
            Assert.Equal(1, (int)(await api.Get($"{B}lockemployeesalary?coid={co}&boid=1&fyid=1&userid=1&month=4&year=2026&gradeid=0&pyid=0&empid=0&locked=1"))["Table"][0]["id"]);
            Assert.Equal("Salary of this month is locked", (string)(await Calculate(co, emp, 4, 30, 30))["Table"][0]["message"]);
            var list = (await api.Get($"{B}getemployeepylist?PageNumber=1&PageSize=10&coid={co}&boid=1&fyid=1&userid=1&year=2026&month=4&pyid=0&type=s&gradeid={grade}&electattendance=0"))["Table"][0];
            // The list shows the ESI reason code saved above and the locked flag together.
            Assert.Equal((3, true), ((int)list["esireason"], (bool)list["locked"]));
            Assert.Equal(emp, (int)(await api.Get($"{B}GetemployeelistperGrade?coid={co}&boid=1&gradeid={grade}"))["Table"][0]["id"]);

            // March: the whole month for everyone, with the last month's professional tax
            var march = await api.Get($"{B}calculateSalaryforallpy?coid={co}&boid=1&year=2027&month=3&monthdays=31");
            // Only one employee exists in this company, and March takes the slab's last-month
            // amount of 300 instead of 200.
            Assert.Equal(300m, (decimal)Assert.Single(march["Table"])["proftax"]);
        }

        [Fact]
        public async Task ARaiseImportedAsHeadsGivesArrearsAndExportedSalariesImportBack()
        {
            int co = NewCompany();
            int grade = await SetUp(co);
            int emp = await SaveEmployee(co, grade);
            // April's salary must exist before a raise can produce arrears against it.
            await Calculate(co, emp, 4, 27, 30);

            var heads = (JArray)(await api.Get($"{B}getallempheadstoexport?coid={co}&boid=1"))["Table"];
            // Every exported head row is raised from gross 20000 to 22000 before it is imported
            // back.
            foreach (var h in heads) h["grosspay"] = "22000";
            var imported = await api.Post(B + "Saveimportempheadsdata", new() { ["Entrytype"] = "Insert", ["userid"] = "1", ["coid"] = $"{co}", ["boid"] = "1", ["hdrDataarray"] = heads.ToString() });
            Assert.Equal(1, (int)imported[0]["id"]);
            Assert.Equal(22000m, (decimal)(await api.Get($"{B}getallempheadstoexport?coid={co}&boid=1"))["Table"][0]["grosspay"]);

            var due = await api.Get($"{B}getcommonapiarearpy?coid={co}&boid=1&fyid=1&userid=1&fromDate=2026-04-01&toDate=2026-04-30&gradeid={grade}&employeeid={emp}");
            // The gross difference 2000 scaled by 27/30 days gives 1800.
            Assert.Equal(1800m, (decimal)due["Table1"][0]["grossarrear"]);
            // Basic's share of the raise is 50% of 2000 = 1000, and 1000 × 27/30 = 900.
            Assert.Equal(900m, (decimal)due["Table2"][0]["calculatedamt"]);
            var arrear = new Dictionary<string, string>
            {
                ["coid"] = $"{co}", ["boid"] = "1", ["fyid"] = "1", ["userid"] = "1",
                ["hdrArray"] = $"[{{\"id\":\"1\",\"empid\":\"{emp}\",\"gradeid\":\"{grade}\",\"year\":\"2026\",\"month\":\"4\",\"workday\":\"27\",\"arrearday\":\"27\",\"grosspay\":\"22000\",\"oldgrosspay\":\"20000\"}}]",
                ["dtArray"] = string.Join(",", due["Table2"].Select(d => $"{{\"pyarrearid\":\"1\",\"allowanceid\":\"{d["allowanceid"]}\",\"amount\":\"{d["amount"]}\",\"calculatedamt\":\"{d["calculatedamt"]}\"}}")).Insert(0, "[") + "]",
            };
            Assert.True(await Save("SaveArrearAmt", arrear) > 0);
            // Saving the same arrear again is refused with id 0.
            Assert.Equal(0, await Save("SaveArrearAmt", arrear));
            // The arrear is Basic 900 plus HRA 30% of 2000 × 27/30 = 540, making 1440.
            Assert.Equal(1440m, (decimal)(await api.Get($"{B}getemployeepylist?coid={co}&boid=1&fyid=1&userid=1&year=2026&month=4&pyid=0&type=a&gradeid={grade}"))["Table"][0]["arrearamount"]);
            Assert.Equal(2, (await api.Get($"{B}getallallowdeductions?coid={co}&boid=1&empid={emp}&catgid=1&month=4&year=2026&type=a"))["Table"].Count());

            var april = (JArray)(await api.Get($"{B}getallsalarydatatoexport?coid={co}&boid=1&gradeid={grade}&month=4&year=2026"))["Table"];
            var form = new Dictionary<string, string> { ["Entrytype"] = "Insert", ["userid"] = "1", ["month"] = "5", ["year"] = "2026", ["coid"] = $"{co}", ["boid"] = "1", ["gradeid"] = $"{grade}", ["hdrDataarray"] = april.ToString() };
            // April's exported salary rows are imported as May for the same grade.
            Assert.Equal(1, (int)(await api.Post(B + "Saveimportsalarydata", form))[0]["id"]);
            var may = (JArray)(await api.Get($"{B}getallsalarydatatoexport?coid={co}&boid=1&gradeid={grade}&month=5&year=2026"))["Table"];
            Assert.True(JToken.DeepEquals(april, may));
            // May's net pay matches April's 12850, since May holds the imported April rows.
            Assert.Equal(12850m, (decimal)(await api.Get($"{B}payslip?coid={co}&boid=1&year=2026&month=5&empid={emp}"))["Table"][0]["netpay"]);
        }

        [Fact]
        public async Task ReportsListTheSalariesLeaversAndBonus()
        {
            int co = NewCompany();
            int grade = await SetUp(co);
            // The date of leaving falls in May, so May is the employee's last month.
            int emp = await SaveEmployee(co, grade, ",\"dol\":\"2026-05-20\",\"reasonofdol\":\"Resigned\"");
            await Calculate(co, emp, 4, 27, 30);
            // May is calculated for its full 31 days.
            await Calculate(co, emp, 5, 31, 31);

            var left = await api.Get($"{B}getleftemployeeslist?PageNumber=1&PageSize=10&coid={co}&boid=1&fyid=1&userid=1&month=5&year=2026");
            Assert.Equal(5, (int)Assert.Single(left["Table"])["lastmonth"]);
            var history = await api.Get($"{B}getsalaryhistorypylist?PageNumber=1&PageSize=10&coid={co}&boid=1&fyid=1&userid=1&salarytype=S");
            // Salary history is expected newest month first.
            Assert.Equal(new[] { 5, 4 }, history["Table"].Select(s => (int)s["month"]));
            var register = await api.Get($"{B}getsalarylistreport?PageNumber=1&PageSize=10&coid={co}&boid=1&fyid=1&userid=1&year=2026&month=4&gradeid={grade}");
            Assert.Equal(12850m, (decimal)register["Table"][0]["netpay"]);
            Assert.Equal(3, register["Table2"].Count());
            // Basic up to the minimum wage 7000 in proportion to the days: 6300 + 7000, 8.33%
            var bonus = await api.Get($"{B}getbonusregister?coid={co}&boid=1&fyid=1&userid=1&fromDate=2026-04-01&toDate=2027-03-31&basicdabonus=1&grossbonus=0&minwagetocalculatebonus=7000&checkminwage=1&isworkdays=1&bonuspercentage=8.33");
            // Basic is capped at the minimum wage 7000 per month, so 6300 + 7000 = 13300, and
            // 13300 × 8.33% = 1107.89 is expected as 1108.
            Assert.Equal((13300m, 1108m), ((decimal)bonus["Table"][0]["bonuswages"], (decimal)bonus["Table"][0]["bonusamount"]));
        }
    }
}
