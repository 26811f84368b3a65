/*
 * Serves chart-of-accounts group data as JSON. The paged list and the create/update actions pass
 * their arguments straight to a new GLAccountGroup business object and serialize the DataSet it
 * returns. The tree action turns a flat DataTable into nested AccountGroup nodes. It takes the
 * level-0 rows as roots and then calls DataTable.Select with a parentid filter, with AddNodes
 * recursing for deeper levels. No state is shared between requests, because each action creates
 * its own business object.
 */
using Microsoft.AspNetCore.Mvc;
using GalsaTo.BusinessLayer.Masters;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Cors;
using Newtonsoft.Json;

namespace GalsaTo.Controllers.Masters
{
    /// <summary>
    /// The [action] token puts the method name into the URL, so renaming an action changes its
    /// endpoint. CORS uses the policy registered under the name AllowAnyOrigin.
    /// </summary>
    [Route("api/Masters/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class GLAccountGroupController : Controller
    {

        #region "Get GLAccount Group"
        [HttpGet]
        public ActionResult GetGLAllAccountGroup(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int parentgroupid, string search)
        {

            GLAccountGroup _GLAccountGroup = new GLAccountGroup();
            // Serializing a whole DataSet gives a JSON object keyed by table name, each holding an
            // array of row objects, so clients read the tables by name.
            DataSet ds = _GLAccountGroup.GetAllGLAccountGroup(PageNumber, PageSize, sort, sortorder, coid, boid, parentgroupid, search);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }
        #endregion

        #region "Get Account Group Tree"
        /// <summary>
        /// Has no verb attribute, so it answers any HTTP method at its route.
        /// </summary>
        public ActionResult accountGroupsTree(int coid, int boid)
        {
            GLAccountGroup _GLAccountGroup = new GLAccountGroup();
            DataTable ds = _GLAccountGroup.accountGroupsTree(coid, boid);

            List<AccountGroup> nodes = new List<AccountGroup>();
            string expression;
            // Roots are the rows whose level column equals 0; the concatenation produces the
            // filter text "level = 0".
            expression = "level = " + 0;
            DataRow[] foundRows;
            foundRows = ds.Select(expression);
            foreach (DataRow row in foundRows)
            {
                string expression1;
                // A root's direct children are the rows whose parentid equals the root's third
                // column, the same value reported as parentGroupId. For example, a root row [7,
                // "Assets", 3, …] selects "parentid= 3".
                expression1 = "parentid= " + row.ItemArray[2];
                DataRow[] filtered = ds.Select(expression1);
                List<AccountGroup> childrens = new List<AccountGroup>();
                if (filtered.Length > 0)
                {
                    childrens = AddNodes(filtered, ds);
                }
                // Values are read by column position, so the tree query must keep id, name and
                // then the matching key in its first three columns.
                nodes.Add(new AccountGroup { id = row.ItemArray[0].ToString(), value = row.ItemArray[1].ToString(), parentGroupId = row.ItemArray[2].ToString(), children = childrens });
            }
            var jsonString = JsonConvert.SerializeObject(nodes);
            return Content(jsonString, "application/json");
        }

        /// <summary>
        /// Builds two levels per call. For each given row it gathers the rows whose parentid equals
        /// that row's fifth column, and for each of those it recurses on the rows whose parentid
        /// equals their third column. Every node gets a list, empty when nothing matches, so
        /// children is never null in the output.
        /// </summary>
        private List<AccountGroup> AddNodes(DataRow[] theSelectedRows, DataTable theDt)
        {
            List<AccountGroup> childrens3 = new List<AccountGroup>();
            List<AccountGroup> childrens2 = new List<AccountGroup>();
            List<AccountGroup> childrens1 = new List<AccountGroup>();

            foreach (DataRow row in theSelectedRows)
            {
                string expressionchild;
                expressionchild = "parentid = " + row.ItemArray[4];
                DataRow[] filtered = theDt.Select(expressionchild);
                // A new list for each row keeps siblings from sharing one children list.
                childrens2 = new List<AccountGroup>();
                if (filtered.Length > 0)
                {
                    foreach (DataRow row2 in filtered)
                    {
                        string expressionchild2;
                        expressionchild2 = "parentid = " + row2.ItemArray[2];
                        DataRow[] filtered1 = theDt.Select(expressionchild2);
                        // Reset for each grandchild row so that every node owns its own list.
                        childrens1 = new List<AccountGroup>();
                        //if there is child then 
                        if (filtered1.Length > 0)
                        {
                            childrens1 = AddNodes(filtered1, theDt);
                        }
                        childrens2.Add(new AccountGroup { id = row2.ItemArray[0].ToString(), value = row2.ItemArray[1].ToString(), parentGroupId = row2.ItemArray[2].ToString(), children = childrens1 });
                    }
                }
                childrens3.Add(new AccountGroup { id = row.ItemArray[0].ToString(), value = row.ItemArray[1].ToString(), parentGroupId = row.ItemArray[2].ToString(), children = childrens2 });
            }
            return childrens3;
        }
        #endregion

        #region "Create Update Account Group"
           
        //api/Masters/GLAccountGroup/manageGLAccountGroup
        [HttpPost]
        public ActionResult manageGLAccountGroup(string name, int parentgroupid, int subledger, int position, int coid, int boid,int userid,string statementtype,int idtoupdate)
        {
            GLAccountGroup _glAccountGroup = new GLAccountGroup();
            // All nine arguments are forwarded unchanged, and whatever tables the business layer
            // returns reach the client as they are.
            DataSet ds = _glAccountGroup.ManageGLAccountGroup(name, parentgroupid, subledger, position, coid, boid, userid,statementtype,idtoupdate);
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(ds);
            return Content(jsonString, "application/json");
        }
        #endregion
    }
    #region "Class Account Group"
    /// <summary>
    /// Node shape of the account-group tree. Every value is made with ToString on a row column, so
    /// numeric ids arrive in JSON as strings.
    /// </summary>
    public class AccountGroup
    {
        public string id { get; set; }
        public string value { get; set; }
        public string parentGroupId { get; set; }
        public List<AccountGroup> children { get; set; }
    }
    #endregion
}
