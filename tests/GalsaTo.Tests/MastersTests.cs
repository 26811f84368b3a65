using Xunit;

namespace GalsaTo.Tests
{
    public class MastersTests : IClassFixture<Api>
    {
        private readonly Api api;
        public MastersTests(Api api) => this.api = api;

        [Fact]
        public async Task SavedCountryComesBackInTheListAndASecondSaveIsRefused()
        {
            string name = Api.Unique("Country");
            var saved = await api.Post($"/api/Masters/CountryMaster/Savemaster?coid=1&boid=1&Entrytype=Insert&UserId=1&name={name}");
            int id = (int)saved[0]["id"];
            Assert.True(id > 0);
            var again = await api.Post($"/api/Masters/CountryMaster/Savemaster?coid=1&boid=1&Entrytype=Insert&UserId=1&name={name}");
            Assert.Equal(0, (int)again[0]["id"]);

            var one = await api.Get($"/api/Masters/CountryMaster/getCountrylist?countryid={id}&coid=1&boid=1");
            Assert.Equal(name, (string)Assert.Single(one["Table"])["name"]);
            var page = await api.Get("/api/Masters/CountryMaster/getCountrylist?PageNumber=1&PageSize=1000&sort=id&sortorder=desc&coid=1&boid=1");
            Assert.Equal(id, (int)page["Table"][0]["id"]);
            Assert.True((int)page["Table1"][0]["totalcount"] >= 1);
        }
    }
}
