/*
 * Test fixture that hosts the program in memory and returns each response body parsed as JSON,
 * whatever the response's status code.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json.Linq;

namespace GalsaTo.Tests
{
    // The real program over HTTP, on the database that database/setup.sh prepared.
    public class Api : WebApplicationFactory<Program>
    {
        /// <summary>
        /// Adds the first eight hex digits of a new GUID to the prefix, so Unique("Cust") gives
        /// Cust plus eight characters.
        /// </summary>
        public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        public async Task<JToken> Get(string url)
        {
            var response = await CreateClient().GetAsync(url);
            return JToken.Parse(await response.Content.ReadAsStringAsync());
        }

        public async Task<JToken> Post(string url, Dictionary<string, string> form = null)
        {
            // Parameters travel in the URL; the optional form carries JSON arrays, and an empty
            // form is still sent.
            var response = await CreateClient().PostAsync(url, new FormUrlEncodedContent(form ?? new Dictionary<string, string>()));
            return JToken.Parse(await response.Content.ReadAsStringAsync());
        }
    }
}
