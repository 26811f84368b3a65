/*
 * Exposes chart-of-accounts heads as JSON through a paged listing and a create/update action. Each
 * action forwards its query arguments to a new GLAccountHeads object and serializes the DataSet it
 * returns.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer.Masters;
using System.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.AspNetCore.Cors;
using Microsoft.Net.Http.Headers;
using System.Security.Cryptography;

namespace GalsaTo.Controllers.Masters
{
    [Produces("application/json")]
    [Route("api/Masters/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class GLAccountHeadsController : Controller
    {
        #region "GetGLAccountHeads"


        /// <summary>
        /// The paging, sort and search values go to the business layer without any checks in this
        /// action.
        /// </summary>
        [HttpGet]
        public ActionResult GetGLAccountHeads(int PageNumber, int PageSize, int coid, int boid, string sort, string sortorder,  int id, string search)
        {

            GLAccountHeads _glAccountHeads = new GLAccountHeads();
            // The grid column "groupname" is renamed to "accounthead" before sorting. The
            // comparison is exact and case-sensitive, so "GroupName" passes through unchanged.
            if (sort == "groupname")
            {
                sort = "accounthead";
            }
            DataSet ds = _glAccountHeads.GetAllGLAccountHeads(PageNumber, PageSize, sort, sortorder, coid, boid, id, search);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }
        #endregion

        #region "Manage Account Head"
        [HttpPost]
        public ActionResult manageGLAccountHead(string name, int groupid, decimal yob, int coid, int boid, int userid, string statementtype, int id,int fyid)

        {
            GLAccountHeads _glAccountHeads = new GLAccountHeads();
            // Arguments are passed in this order, with the fiscal-year id fyid last, and the
            // returned DataSet is sent back unchanged.
            DataSet ds = _glAccountHeads.ManageGLAccountHeads(name,groupid,yob,coid,boid,userid,statementtype,id,fyid);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");

        }
        #endregion
    }
}
