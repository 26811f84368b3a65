using Xunit;

namespace GalsaTo.Tests
{
    public class HrTests : IClassFixture<Api>
    {
        private readonly Api api;
        public HrTests(Api api) => this.api = api;

        private async Task<int> SaveEmployee(string empno, string salary = "[]")
        {
            var saved = await api.Post("/api/HR/Employee/SaveEmployee", new()
            {
                ["statementtype"] = "Insert", ["coid"] = "1", ["boid"] = "1", ["fyid"] = "1", ["userid"] = "1", ["flag"] = "0",
                ["employee"] = "[{\"empno\":\"" + empno + "\",\"empname\":\"Emp " + empno + "\",\"coid\":\"1\",\"boid\":\"1\",\"doj\":\"01/04/2026\",\"pfflag\":\"true\",\"pfno\":\"PF" + empno + "\",\"uan\":\"U" + empno + "\"}]",
                ["employeehealth"] = "[{\"bloodgroup\":\"O+\"}]", ["divyang"] = "[]", ["emp_splstatus"] = "[]",
                ["empeducation"] = "[{\"qualificationid\":\"2\",\"institute\":\"PU\",\"passingyear\":\"2011\"}]", ["empexperience"] = "[]",
                ["empdependants"] = "[]", ["empreferals"] = "[]", ["empassets"] = "[]", ["salaryarray"] = salary, ["emptraining"] = "[]",
            });
            return (int)saved[0]["id"];
        }

        [Fact]
        public async Task SavedEmployeeComesBackWithDetailsInTheListsAndADuplicateNumberIsRefused()
        {
            string empno = Api.Unique("E");
            int id = await SaveEmployee(empno, "[{\"headid\":\"1\",\"gradeid\":\"1\",\"grosspay\":\"30000\",\"amount\":\"18000\"},{\"headid\":\"2\",\"gradeid\":\"1\",\"grosspay\":\"30000\",\"amount\":\"12000\"}]");
            Assert.True(id > 0);
            Assert.Equal(0, await SaveEmployee(empno));

            var data = await api.Get($"/api/HR/Employee/GetEmployeeData?coid=1&boid=1&userid=1&fyid=1&empid={id}");
            Assert.Equal(empno, (string)data["Table"][0]["empno"]);
            Assert.Equal("O+", (string)data["Table1"][0]["bloodgroup"]);
            Assert.Equal("PU", (string)data["Table3"][0]["institute"]);
            Assert.Equal(2, data["Table8"].Count());
            var list = await api.Get($"/api/HR/Employee/Getemployeelist?PageNumber=1&PageSize=10&coid=1&boid=1&search={empno}");
            Assert.Equal(id, (int)Assert.Single(list["Table"])["id"]);
            var report = await api.Get($"/api/HR/Employee/getemployeelistforreports?PageNumber=1&PageSize=10&coid=1&boid=1&search={empno}");
            Assert.Equal(30000m, (decimal)Assert.Single(report["Table"])["grosspay"]);
        }
    }
}
