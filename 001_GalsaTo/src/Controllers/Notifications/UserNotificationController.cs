/*
 * Exposes read and save endpoints for notifications and notification templates. Each action passes
 * its query values to a new Notification business object, serializes the returned DataSet or
 * DataTable with Json.NET, and writes that string as application/json content. Only the save
 * action uses the shared lsttodt helper. Its path is: hdrarray JSON text, then a list of
 * NotificationTemplate, then a DataTable, then savenotificationTemplate, then the serialized
 * result.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

using GalsaTo.Controllers.MaterialManagement;
using GalsaTo.BusinessLayer.Notification;
using GalsaTo.Controllers.PMS;

namespace GalsaTo.Controllers.Notifications
{
    /// <summary>
    /// The [controller] token becomes "UserNotification", so each action is reached at a URL such
    /// as api/Notification/UserNotification/GetNotificationlist.
    /// </summary>
    [Produces("application/json")]
    [Route("api/Notification/[controller]/[action]")]
    public class UserNotificationController : ControllerBase
    {
        /// <summary>
        /// The helper is created once per controller object and used only by
        /// SavenotificationTemplate to turn a typed list into a DataTable.
        /// </summary>
        CommonFunctions lsttodt = new CommonFunctions();

        /// <summary>
        /// Every parameter has a default, so a bare GET lists page 1 with 100 rows for coid 1, boid
        /// 1 and userid 1. The rows are sorted by "id" descending with flag "U", an empty search
        /// and empty date bounds.
        /// </summary>
        [HttpGet]
        public ActionResult GetNotificationlist(int coid = 1,int boid = 1, int userid = 1, int moduleid=0,int PageNumber = 1, int PageSize = 100, string sort = "id", string sortorder = "desc", string flag = "U", string search = "", int fromuserid = 0, string fromdate = "", string todate = "")
        {
            Notification modelobj = new Notification();
            DataSet ds = modelobj.Getnotificationlist1(coid, boid, userid, moduleid, PageNumber, PageSize, sort, sortorder, flag, search, fromuserid, fromdate, todate);
            string rtrnvalue = string.Empty;
            // Json.NET writes a DataSet as one JSON object keyed by table name, and each table as
            // an array of row objects.
            rtrnvalue = JsonConvert.SerializeObject(ds);
            // Returning Content with an already serialized string keeps the MVC output formatters
            // from serializing the text a second time.
            return Content(rtrnvalue, "application/json");
            
        }

        /// <summary>
        /// With the defaults, notificationid 0 and an empty type are passed through unchanged; this
        /// method does not check them.
        /// </summary>
        [HttpGet]
        public ActionResult GetNotification(int coid = 1, int boid = 1, int userid = 1, long notificationid = 0, string type="")
        {
            Notification modelobj = new Notification();
            DataSet ds = modelobj.GetNotification(coid, boid, userid, notificationid, type);
            string rtrnvalue = string.Empty;
            rtrnvalue = JsonConvert.SerializeObject(ds);
            return Content(rtrnvalue, "application/json");
        }

        /// <summary>
        /// Unlike GetNotificationlist, coid, boid and userid have no defaults. A missing value
        /// binds to 0, and sort and sortorder default to empty strings rather than "id" and "desc".
        /// </summary>
        [HttpGet]
        public ActionResult getnotificationtemplatelist(int coid, int boid, int userid, int PageNumber = 1, int PageSize = 100, string sort = "", string sortorder = "", string search = "")
        {
            Notification modelobj = new Notification();
            DataSet ds = modelobj.Getnotificationtemplatelist(coid, boid, userid, PageNumber, PageSize, sort, sortorder, search);
            string rtrnvalue = string.Empty;
            rtrnvalue = JsonConvert.SerializeObject(ds);
            return Content(rtrnvalue, "application/json");

        }

        /// <summary>
        /// documentid defaults to 0; coid, boid and fyid bind to 0 when they are absent from the
        /// query.
        /// </summary>
        [HttpGet]
        public ActionResult GetnotificationCommonApi(int coid, int boid, int fyid, int documentid = 0)
        {
            Notification modelobj = new Notification();
            DataSet ds = modelobj.getnotificationCommonApi(coid, boid, fyid, documentid);
            string rtrnvalue = string.Empty;
            rtrnvalue = JsonConvert.SerializeObject(ds);
            return Content(rtrnvalue, "application/json");
        }

        /// <summary>
        /// All three ids are required by signature only. Missing values reach
        /// getnotificationtemplatedata as 0.
        /// </summary>
        [HttpGet]
        public ActionResult getnotificationtemplatedata(int coid, int boid, int id)
        {
            Notification modelobj = new Notification();
            DataSet ds = modelobj.getnotificationtemplatedata(coid, boid, id);
            string rtrnvalue = string.Empty;
            rtrnvalue = JsonConvert.SerializeObject(ds);
            return Content(rtrnvalue, "application/json");
        }

        /// <summary>
        /// No HTTP verb attribute is applied, so attribute routing matches this action for any
        /// method. hdrarray must hold a JSON array of NotificationTemplate objects, for example
        /// [{"id":"0","subject":"..."}].
        /// </summary>
        public ActionResult SavenotificationTemplate(string entrytype, string userid, string hdrarray)
        {
            Notification modelobj = new Notification();
            // The type is fully qualified because both System.Collections.Generic and
            // GalsaTo.Controllers.MaterialManagement are imported. Each of them declares a
            // List<T>, so the short name would be ambiguous.
            System.Collections.Generic.List<NotificationTemplate> notificationTemplateList = JsonConvert.DeserializeObject<System.Collections.Generic.List<NotificationTemplate>>(hdrarray);

            // The typed list is converted into a DataTable because savenotificationTemplate takes
            // a table, not the list.
            DataTable hdrtable = lsttodt.ToDataTable(notificationTemplateList);
            // The save call returns a single DataTable, not a DataSet, despite the variable name
            // ds.
            DataTable ds = modelobj.savenotificationTemplate(entrytype, userid, hdrtable);

            string rtrnvalue = string.Empty;
            // A lone DataTable serializes as a JSON array of row objects, with no table-name
            // wrapper as the read actions have.
            rtrnvalue = JsonConvert.SerializeObject(ds);
            return Content(rtrnvalue, "application/json");
        }

    }

    
    /// <summary>
    /// Row shape for template saves. Json.NET matches JSON keys to these property names without
    /// regard to case, and every field is a string, so ids, flags and dates travel as text.
    /// </summary>
    public class NotificationTemplate
    {
        public string id { get; set; }
        public string documentid { get; set; }
        public string subject { get; set; }
        public string message { get; set; }
        public string isactive { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }
}
