/*
 * Drives the account-group and account-head endpoints over HTTP through the shared Api fixture,
 * then checks what the tree and the lists return. Names carry a random suffix, so repeated runs
 * and other tests on the same database do not collide. A returned id of 0 is how each endpoint
 * reports a refused save.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaTo.Tests
{
    public class AccountsTests : IClassFixture<Api>
    {
        private readonly Api api;
        public AccountsTests(Api api) => this.api = api;

        /// <summary>
        /// Inserts a group and returns the id from the first row of Table.
        /// </summary>
        private async Task<int> AddGroup(string name, int parent)
        {
            var saved = await api.Post($"/api/Masters/GLAccountGroup/manageGLAccountGroup?name={name}&parentgroupid={parent}&subledger=0&position=1&coid=1&boid=1&userid=1&statementtype=Insert&idtoupdate=0");
            return (int)saved["Table"][0]["id"];
        }

        /// <summary>
        /// Depth-first search: checks this level's nodes first, then descends into each node's
        /// children, and returns the first match or null.
        /// </summary>
        private static JToken Find(JToken nodes, string id) =>
            nodes.FirstOrDefault(n => (string)n["id"] == id) ?? nodes.Select(n => Find(n["children"], id)).FirstOrDefault(n => n != null);

        [Fact]
        public async Task GroupAddedUnderAParentIsListedAndSitsUnderItInTheTreeAtEveryLevel()
        {
            string top = Api.Unique("Top");
            // Builds a chain a > b > c > d, each group under the previous one. A second group
            // named top+c, this time under a, must be refused with 0.
            int a = await AddGroup(top, 0), b = await AddGroup(top + "b", a), c = await AddGroup(top + "c", b), d = await AddGroup(top + "d", c);
            Assert.Equal(0, await AddGroup(top + "c", a));

            var tree = await api.Get("/api/Masters/GLAccountGroup/accountGroupsTree?coid=1&boid=1");
            var node = Find(tree, a.ToString());
            // Walking down from a, each level must hold exactly one child, the next group in the
            // chain. This shows the nesting holds through the fourth level.
            foreach (var child in new[] { b, c, d })
            {
                node = Assert.Single(node["children"]);
                Assert.Equal(child.ToString(), (string)node["id"]);
            }

            // Renames c to top+x and moves it under a. a's list then holds b and x sorted by name,
            // with a totalcount of 2. So d, still under c and also matching the search, is not
            // counted: only direct children are listed.
            var edited = await api.Post($"/api/Masters/GLAccountGroup/manageGLAccountGroup?name={top}x&parentgroupid={a}&subledger=1&position=2&coid=1&boid=1&userid=1&statementtype=Update&idtoupdate={c}");
            Assert.Equal(c, (int)edited["Table"][0]["id"]);
            var list = await api.Get($"/api/Masters/GLAccountGroup/GetGLAllAccountGroup?PageNumber=1&PageSize=10&sort=name&sortorder=asc&coid=1&boid=1&parentgroupid={a}&search={top}");
            Assert.Equal(new[] { top + "b", top + "x" }, list["Table"].Select(g => (string)g["name"]));
            Assert.Equal(2, (int)list["Table1"][0]["totalcount"]);
        }

        [Fact]
        public async Task HeadBelongsToItsGroupWithItsOpeningBalance()
        {
            string name = Api.Unique("Head");
            int group = await AddGroup(Api.Unique("Group"), 0);
            var saved = await api.Post($"/api/Masters/GLAccountHeads/manageGLAccountHead?name={name}&groupid={group}&yob=1250.50&coid=1&boid=1&userid=1&statementtype=Insert&id=0&fyid=1");
            int id = (int)saved["Table"][0]["id"];
            // groupid -1 names no group, so the insert is refused with id 0.
            var refused = await api.Post($"/api/Masters/GLAccountHeads/manageGLAccountHead?name={name}z&groupid=-1&yob=0&coid=1&boid=1&userid=1&statementtype=Insert&id=0&fyid=1");
            Assert.Equal(0, (int)refused["Table"][0]["id"]);

            // The update replaces the opening balance, so the list shows 99.25, not 1250.50.
            await api.Post($"/api/Masters/GLAccountHeads/manageGLAccountHead?name={name}&groupid={group}&yob=99.25&coid=1&boid=1&userid=1&statementtype=Update&id={id}&fyid=1");
            var list = await api.Get($"/api/Masters/GLAccountHeads/GetGLAccountHeads?PageNumber=1&PageSize=10&coid=1&boid=1&sort=groupname&sortorder=asc&id=0&search={name}");
            var head = Assert.Single(list["Table"]);
            Assert.Equal(group, (int)head["groupid"]);
            Assert.Equal(99.25m, (decimal)head["yob"]);
        }
    }
}
