using Xunit;

namespace GalsaTo.Tests
{
    /// <summary>
    /// Requests the Model Master page on its conventional route and checks that the served HTML
    /// contains its heading.
    /// </summary>
    public class ViewsTests : IClassFixture<Api>
    {
        private readonly Api api;
        public ViewsTests(Api api) => this.api = api;

        [Fact]
        public async Task ModelMasterPageIsServedOnTheConventionalRoute()
        {
            var page = await api.CreateClient().GetStringAsync("/ModelMaster");
            Assert.Contains("<h1>Model Master</h1>", page);
        }
    }
}
