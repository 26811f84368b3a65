/*
 * Checks the login endpoint, the access-token check and the menu endpoints of the LoginValidation
 * controller through the shared Api fixture. A right password must give a token that the token
 * check accepts with 200; a wrong password gives no token. The menu tests read a nested tree and a
 * flat per-module list.
 */
using System.Net;
using Xunit;

namespace GalsaTo.Tests
{
    public class LoginTests : IClassFixture<Api>
    {
        private readonly Api api;
        public LoginTests(Api api) => this.api = api;

        [Fact]
        public async Task RightLoginGivesATokenThatIsAcceptedAndAWrongOneGetsNone()
        {
            // Credentials travel in the query string. Table carries the token, and Table1 must be
            // present on success.
            var login = await api.Get("/api/Logins/LoginValidation/Login?UserName=admin&Password=admin123");
            string token = (string)login["Table"][0]["useraccesstoken"];
            Assert.False(string.IsNullOrEmpty(token));
            Assert.NotNull(login["Table1"]);

            // A plain client is used so the status codes can be asserted. A made-up token gets
            // 401.
            var client = api.CreateClient();
            var accepted = await client.GetAsync($"/api/Logins/LoginValidation/checkuseraccesstoken?userid=1&token={token}");
            Assert.Equal(HttpStatusCode.OK, accepted.StatusCode);
            var refused = await client.GetAsync("/api/Logins/LoginValidation/checkuseraccesstoken?userid=1&token=not-a-token");
            Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);

            // A wrong password still returns a Table row, but its token is null and Table1 is
            // missing.
            var wrong = await api.Get("/api/Logins/LoginValidation/Login?UserName=admin&Password=wrong");
            Assert.Null(wrong["Table1"]);
            Assert.Null(wrong["Table"][0]["useraccesstoken"]);
        }

        [Fact]
        public async Task MenuTreeHoldsTheModulesWithTheirFunctionalitiesAndRights()
        {
            // The menu is a tree: modules carry a label and an items array, and each item carries
            // its route and rights as strings, for example canview "1".
            var menu = await api.Get("/api/Logins/LoginValidation/getmenulist?userid=1");
            var masters = Assert.Single(menu, m => (string)m["label"] == "Masters");
            var country = Assert.Single(masters["items"], i => (string)i["label"] == "Country Master");
            Assert.Equal("/masters/country", (string)country["routerLink"]);
            Assert.Equal("1", (string)country["canview"]);

            // The module menu is flat. Each entry names its moduleid, so one module's entries can
            // be found directly.
            var modulemenu = await api.Get("/api/Logins/LoginValidation/getmodulemenulist?userid=1&moduleid=1&coid=1&boid=1");
            Assert.Contains(modulemenu, i => (string)i["label"] == "Country Master" && (string)i["moduleid"] == "1");
        }
    }
}
