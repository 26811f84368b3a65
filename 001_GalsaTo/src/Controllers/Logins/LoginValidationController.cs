/*
 * Handles sign-in, token checks, password change, menu building and logout, delegating each
 * database step to a new Login business object per call. A successful Login creates a signed JWT,
 * stores it for the user through updateaccesstoken and returns it inside the login DataSet.
 * checkuseraccesstoken later asks Validateusertoken about a client's token and maps its response
 * code to 200 or 401. The menu actions read flat rows and reshape them by column position into
 * menudata and menudetail objects, and Logout clears the session and stores a fresh token for the
 * user.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer.Logins;
using System.Data;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Sockets;
using System.Security.Claims;
using System.Text;

namespace GalsaTo.Controllers.Logins
{
    [Route("api/Logins/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class LoginValidationController : Controller
    {
        private IConfiguration _config;


        private const string SessionName = "_Name";
        private const string SessionAge = "_Age";
        /// <summary>
        /// IConfiguration is injected so that GenerateJSONWebToken can read the Jwt:Issuer setting.
        /// </summary>
        public LoginValidationController(IConfiguration config)
        {
            _config = config;

        }


        /// <summary>
        /// A DataSet from ValidateLogin with more than one table is taken as success. Only then is
        /// a token issued and written both into the first row's useraccesstoken column and through
        /// updateaccesstoken, so the returned token is the one stored. Otherwise the DataSet goes
        /// back unchanged.
        /// </summary>
        [HttpGet()]
        public ActionResult Login(string UserName, string Password)
        {
            Login l = new Login();
            DataSet ds = l.ValidateLogin(UserName, Password);
            string resultresp;
            if (ds.Tables.Count > 1)
            {
                string accesstoken = GenerateJSONWebToken();
                ds.Tables[0].Rows[0]["useraccesstoken"] = accesstoken;
                var userid = ds.Tables[0].Rows[0]["userid"];
                string userid1 = userid.ToString();
                DataTable dt = l.updateaccesstoken(userid1, accesstoken);
            }

            resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(resultresp, "application/json");
        }
        /// <summary>
        /// Starts from a 401 result and switches to 200 with {authorized: true} only when the first
        /// row's response column reads "200". The table must have at least one row, or Rows[0]
        /// throws.
        /// </summary>
        [HttpGet()]
        public ActionResult checkuseraccesstoken(string userid, string token)
        {
            ActionResult URAT = Unauthorized();
            Login l = new Login();
            DataTable dt = l.Validateusertoken(userid, token);

            string resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            var resptoken = dt.Rows[0]["response"];
            string response = resptoken.ToString();
            if (response == "200")
            {
                URAT = Ok(new { authorized = true });
            }
            return URAT;
        }

        /// <summary>
        /// Signs an HMAC-SHA256 token with a symmetric key built from the UTF-8 bytes of a fixed
        /// string. Issuer and audience both come from the Jwt:Issuer setting, no claims are added,
        /// and expiry is set 120 minutes after the server's local time.
        /// </summary>
        private string GenerateJSONWebToken()
        {

            var securityKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes("YOUR_JWT_SIGNING_KEY_PLACEHOLDER"));
            var credentials = new SigningCredentials(securityKey, SecurityAlgorithms.HmacSha256);

            string issuer = _config["Jwt:Issuer"];
            string audience = _config["Jwt:Issuer"];
            var token = new JwtSecurityToken(
                issuer,
                audience,
                expires: DateTime.Now.AddMinutes(120),
                signingCredentials: credentials);
            var tokenHandler = new JwtSecurityTokenHandler();
            return tokenHandler.WriteToken(token);
        }

        /// <summary>
        /// Forwards the supplied user name, password and userid to changeLoginpassword and returns
        /// its DataSet as JSON.
        /// </summary>
        public ActionResult changeLoginpassword(string UserName, string Password, int userid)
        {
            Login l = new Login();
            DataSet ds = l.changeLoginpassword(UserName, Password, userid);

            string resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
            return Content(resultresp, "application/json");
        }

        /// <summary>
        /// Builds a two-level menu: rows with level = 0 become top entries, and for each one, the
        /// rows whose parentid equals that row's second column become its items through AddNodes.
        /// For example, a top row with 7 there yields the filter "parentid= 7". A top row with no
        /// children gets an empty items list rather than null.
        /// </summary>
        public ActionResult getmenulist(int userid)
        {
            Login l = new Login();
            DataTable dt = new DataTable();
            dt = l.getmenulist(userid);

            List<menudata> lstMain = new List<menudata>();

            String sel = "level = 0";
            var theSelectedRows = dt.Select(sel);
            foreach (DataRow row in theSelectedRows)
            {
                String sel2 = "parentid= " + row.ItemArray[1];
                var theSelectedRows2 = dt.Select(sel2);
                List<menudetail> l1 = new List<menudetail>();
                if(theSelectedRows2.Length != 0)
                {
                    l1 = AddNodes(theSelectedRows2);
                }

                // Top entries read id, label and icon from columns 1, 2 and 5, so the getmenulist
                // query must keep that column order.
                lstMain.Add(new menudata
                {
                    moduleid = row.ItemArray[1].ToString(),
                    label = row.ItemArray[2].ToString(),
                    icon = row.ItemArray[5].ToString(),
                    items = l1
                });

            }

            string resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject(lstMain);
            return Content(resultresp, "application/json");
        }

        /// <summary>
        /// Returns a flat list of the level = 1 rows, read by position with moduleid taken from
        /// column 5. The icon and permission fields are left null and serialize as null.
        /// </summary>
        public ActionResult getmodulemenulist(int userid, int moduleid, int coid,int boid, int functionalityid =0)
        {
            Login l = new Login();
            DataTable dt = new DataTable();
            dt = l.getmenulistmodulewise(userid, moduleid,coid,boid, functionalityid);

            List<menudetail> lstMain = new List<menudetail>();
            
            String sel = "level = 1";
            var theSelectedRows = dt.Select(sel);
            foreach (DataRow row in theSelectedRows)
            {
                String sel2 = "parentid= " + row.ItemArray[1];
                var theSelectedRows2 = dt.Select(sel2);
                List<menudetail> l1 = new List<menudetail>();

                lstMain.Add(new menudetail
                {
                    moduleid = row.ItemArray[5].ToString(),
                    functionalityid = row.ItemArray[0].ToString(),
                    functionality = row.ItemArray[2].ToString(),
                    label = row.ItemArray[3].ToString(),
                    routerLink = row.ItemArray[4].ToString(),
                });

            }

            string resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject(lstMain);
            return Content(resultresp, "application/json");
        }

        /// <summary>
        /// Maps child rows by position: moduleid from column 6, icon from column 5, and the nine
        /// permission flags from columns 9 to 17, each converted to a string. Columns 7 and 8 are
        /// not read, and the getmenulist result must have at least 18 columns in this order.
        /// </summary>
        private List<menudetail> AddNodes(DataRow[] theSelectedRows)
        {
            List<menudetail> l = new List<menudetail>();
            foreach (DataRow row in theSelectedRows)
            {
                l.Add(new menudetail
                {
                    moduleid = row.ItemArray[6].ToString(),
                    functionalityid = row.ItemArray[0].ToString(),
                    functionality = row.ItemArray[2].ToString(),
                    label = row.ItemArray[3].ToString(),
                    routerLink = row.ItemArray[4].ToString(),
                    icon = row.ItemArray[5].ToString(),
                    canview = row.ItemArray[9].ToString(),
                    cancreate = row.ItemArray[10].ToString(),
                    canedit = row.ItemArray[11].ToString(),
                    candelete = row.ItemArray[12].ToString(),
                    canprint = row.ItemArray[13].ToString(),
                    canemail = row.ItemArray[14].ToString(),
                    canimport = row.ItemArray[15].ToString(),
                    canexport = row.ItemArray[16].ToString(),
                    canconfirm = row.ItemArray[17].ToString(),
                });
            }
            return l;

        }

        /// <summary>
        /// Clears this request's session, then generates a new token and stores it for userid
        /// through updateaccesstoken without returning it. The reply is always the same JSON
        /// string.
        /// </summary>
        public ActionResult Logout(string userid)
        {
            Login l = new Login();
            this.HttpContext.Session.Clear();
            string accesstoken = GenerateJSONWebToken();
            DataTable dt = l.updateaccesstoken(userid, accesstoken);

           
            string resultresp = string.Empty;
            resultresp = Newtonsoft.Json.JsonConvert.SerializeObject("User Logged out successfully.");
            return Content(resultresp, "application/json");
        }
    }


    /// <summary>
    /// Top-level menu entry as serialized by getmenulist, holding its children in items.
    /// </summary>
    public class menudata
    {
        public string moduleid { get; set; }
        public string label { get; set; }
        public string icon { get; set; }
        public List<menudetail> items { get; set; }
    }

    /// <summary>
    /// Menu item shape shared by getmenulist children and getmodulemenulist entries. This
    /// controller never sets module, functionalityparentid or functionalityorderno, so they
    /// serialize as null.
    /// </summary>
    public class menudetail
    {
        public string moduleid { get; set; }
        public string module { get; set; }
        public string functionalityid { get; set; }
        public string functionality { get; set; }
        public string label { get; set; }
        public string routerLink { get; set; }
        public string functionalityparentid { get; set; }
        public string functionalityorderno { get; set; }
        public string canview { get; set; }
        public string cancreate { get; set; }
        public string canedit { get; set; }
        public string candelete { get; set; }
        public string canprint { get; set; }
        public string canemail { get; set; }
        public string canimport { get; set; }
        public string canexport { get; set; }
        public string canconfirm { get; set; }
        public string icon { get; set; }
    }

}
