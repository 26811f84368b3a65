/*
 * Passes two GST portal authentication calls through to the portal: requesting an OTP for a GSTIN
 * and user, and exchanging that OTP for an auth token. Both build a GET URL from the configured
 * GSTPortal:BaseAddress plus escaped query values, call it with a fresh HttpClient, block on the
 * result and map the JSON reply onto gstRetToken. sendOTPtoUser is the action that wraps the OTP
 * request and returns its status code as a JSON string.
 */
using System;
using System.Net.Http;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace GalsaTo.Controllers.SOP
{
    [Produces("application/json")]
    [Route("api/SOP/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class GSTController : ControllerBase
    {
        private readonly string portal;
        /// <summary>
        /// portal is read from configuration for each controller instance and prefixed as is, so
        /// the base address must end with '/' for "authenticate" to become its own path segment.
        /// </summary>
        public GSTController(Microsoft.Extensions.Configuration.IConfiguration configuration) => portal = configuration["GSTPortal:BaseAddress"];

        //TO get Token
        // INPUT: GSTIN, username (on GST site) and OTP
        // OUTPUT: token for given GSTIN and username, as returned by the service
        public gstRetToken GetGSTToken(string userid, string token, string serverip, string fyuser, string boid, string otp, string lGSTIn, string gstUser)
        {
            #region New
            // Null inputs become "" before escaping, so the query always carries the gstin,
            // username and OTP keys.
            string gst_auth_url = portal + "authenticate?action=AUTHTOKEN" +
                                       "&aspid=YOUR_ASP_ID&password=YOUR_ASP_PASSWORD&gstin=" + Uri.EscapeDataString(lGSTIn ?? "") +
                                        "&username=" + Uri.EscapeDataString(gstUser ?? "") + "&OTP=" + Uri.EscapeDataString(otp ?? "");

            gstRetToken gstRetToken = new gstRetToken();

            using (HttpClient client = new HttpClient())
            {
                // .Result blocks the request thread until both the HTTP call and the JSON read
                // finish.
                gstRetToken = client.GetAsync(gst_auth_url).Result.Content.ReadAsAsync<gstRetToken>().Result;
            }
            return gstRetToken;

            #endregion

        }


        //TO GET OTP
        // INPUT: GSTIN, username (on GST site)
        // OUTPUT: status code of the OTP request
        public short SendGSTROTP(string lGSTIn, string gstUser)
        {
            string gst_auth_url = portal + "authenticate" +
                                        "?action=OTPREQUEST&aspid=YOUR_ASP_ID&password=YOUR_ASP_PASSWORD&gstin=" + Uri.EscapeDataString(lGSTIn ?? "") +
                                        "&username=" + Uri.EscapeDataString(gstUser ?? "");

            gstRetToken gstRetToken = new gstRetToken();

            using (HttpClient client = new HttpClient())
            {
                gstRetToken = client.GetAsync(gst_auth_url).Result.Content.ReadAsAsync<gstRetToken>().Result;
            }
            // short.Parse throws when status_cd is null, non-numeric or outside the short range. A
            // status_cd of "1" gives 1.
            return short.Parse(gstRetToken.status_cd);
        }

        #region OTP
        public ActionResult sendOTPtoUser(string gstin, string GSTLogin)
        {
            short retStat;
            retStat = SendGSTROTP(gstin, GSTLogin);

            string val, webtoken;

            val = retStat.ToString();

            // Serializing the string wraps it in quotes, so status 1 goes out as the JSON string
            // "1" rather than the number 1.
            webtoken = JsonConvert.SerializeObject(val);

            return Content(webtoken, "application/json");
        }
        #endregion

    }

    public class error2
    {
        public string error_cd { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// The property names are the JSON keys that the reply is bound to. error is filled only when
    /// the reply contains an error object.
    /// </summary>
    public class gstRetToken
    {
        public string status_cd { get; set; }
        public string auth_token { get; set; }
        public string sek { get; set; }
        public string expiry { get; set; }
        public error2 error { get; set; }
    }

}
