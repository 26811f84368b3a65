/*
 * Exposes master-data, rights, letter, report and territory operations as HTTP endpoints over the
 * CommonMasters business layer. Most actions create a fresh CommonMasters, pass their bound
 * parameters on unchanged, and serialize the returned DataSet or DataTable with Json.NET into an
 * application/json content result. Save actions that take collections receive them as JSON
 * strings, deserialize them into typed lists, and turn those lists into DataTables through
 * CommonFunctions.ToDataTable before the business call. Two actions rebuild flat parent/child rows
 * into nested trees with recursive helpers, one renders stored HTML letter text into a
 * downloadable PDF, and one sends an HTML email with SMTP settings read from the business layer.
 * The controller holds no fields, so no state survives between requests.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer.Masters;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.AspNetCore.Cors;

namespace GalsaTo.Controllers.Masters
{
    /// <summary>
    /// The route template puts every action at api/Masters/CommonMasters/{ActionName}, because
    /// [controller] is replaced by the class name without its Controller suffix. The CORS attribute
    /// only names a policy, so a policy with that exact name must be registered at startup. Actions
    /// without an HttpGet or HttpPost attribute match any HTTP method under this attribute routing.
    /// </summary>
    [Produces("application/json")]
    [Route("api/Masters/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class CommonMastersController : Controller
    {
        public void CreatePdfFromBase64Binary()
        {

        } 

        /// <summary>
        /// Returns one page of countries, with paging and sorting left to the business layer. Query
        /// values bind by parameter name, so their order in the URL does not matter. An int
        /// parameter missing from the query string binds as 0 and is passed on as 0. Json.NET
        /// writes a DataSet as an object keyed by table name, with each table as an array of row
        /// objects.
        /// </summary>
        [HttpGet]
        public ActionResult GetAllCountryList(int PageNumber, int PageSize, string sort, string sortorder,int coid,int boid)
        {
            // A new business object is created for each call, so nothing is cached across
            // requests.
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetAllCountryList(PageNumber, PageSize,  sort,  sortorder, coid, boid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Returns states for one country, plus the paging and sort settings given. The parameter
        /// order here differs from GetAllCountryList, but binding is by name, so callers are not
        /// affected.
        /// </summary>
        [HttpGet]
        public ActionResult GetStateList(int coid, int boid, int CountryiD, int PageNumber, int PageSize, string sort, string sortorder)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetStateList(coid, boid, CountryiD, PageNumber, PageSize, sort, sortorder);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Returns zones for the given coid and boid pair, with no paging parameters.
        /// </summary>
        [HttpGet]
        public ActionResult GetZoneList(int coid, int boid)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetZoneList(coid, boid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Returns regions filtered by country and zone. Either filter arrives as 0 when it is
        /// missing from the query.
        /// </summary>
        [HttpGet]
        public ActionResult GetRegionList(int coid, int boid, int Countryid, int Zoneid)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetRegionList(coid, boid, Countryid, Zoneid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Returns areas filtered by zone and region. Unlike GetRegionList, it takes no country
        /// argument.
        /// </summary>
        [HttpGet]
        public ActionResult GetAreaList(int coid, int boid, int Zoneid, int Regionid)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetAreaList(coid, boid, Zoneid, Regionid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// The action name differs from the business method it calls, so the URL segment is
        /// AllBankList, not GetAllBanks.
        /// </summary>
        [HttpGet]
        public ActionResult AllBankList(int coid, int boid)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetAllBanks(coid, boid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// countryid and stateid are strings, so when they are missing they reach the business
        /// layer as null rather than 0.
        /// </summary>
        [HttpGet]
        public ActionResult AllCityList(int coid, int boid, string countryid, string stateid)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetAllCity(coid, boid, countryid, stateid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Returns the currency list for the coid and boid pair. The route segment is CurrencyList.
        /// </summary>
        [HttpGet]
        public ActionResult CurrencyList(int coid, int boid)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetCurrenciesList(coid, boid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// This action has no verb attribute, so GET and POST requests both reach it.
        /// </summary>
        public ActionResult BUSSINESSSEGMENT(int coid, int boid)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetBUSSINESSSEGMENT(coid, boid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Takes fyid as a third key next to coid and boid, and also accepts any HTTP method.
        /// </summary>
        public ActionResult getVoucherType(int coid, int boid, int fyid)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.getVoucherType(coid, boid, fyid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Combines paging, sorting, a free-text search and a type string, all passed straight
        /// through. Every string argument is null when the caller omits it.
        /// </summary>
        public ActionResult getallaccounts(int coid, int boid, int fyid, string type, int PageNumber, int PageSize, string sort, string sortorder, string search)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetAllaccountsdata(coid, boid,fyid,type, PageNumber, PageSize, sort, sortorder, search);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Passes only the company keys and a search string, with no paging, to a separate business
        /// method.
        /// </summary>
        public ActionResult getallaccountswithoutcashbank(int coid, int boid, string search)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetAllaccountsdatawithoutbankcash(coid, boid,  search);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Returns planner data scoped by year, user and group ids. All five are ints, so missing
        /// ones arrive as 0.
        /// </summary>
        [HttpGet]
        public ActionResult GetMgmtPlannerApi(int coid, int boid, int fyid, int userid, int groupid)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetMgmtPlannerApi(coid, boid, fyid, userid, groupid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Returns the activities of one group for the given year.
        /// </summary>
        [HttpGet]
        public ActionResult getgroupactivities(int coid, int boid, int fyid, int groupid)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.getgroupactivities(coid, boid, fyid, groupid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Only the isactive flag is passed. The business call returns a single DataTable, and
        /// Json.NET writes it as a bare array of row objects, not as an object keyed by table name.
        /// </summary>
        [HttpGet]
        public ActionResult getmanagementgroups(int isactive)
        {
            CommonMasters bm = new CommonMasters();
            DataTable theDs = bm.getmanagementgroups(isactive);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Also serializes a DataTable, so the response is a JSON array rather than a keyed object.
        /// </summary>
        [HttpGet]
        public ActionResult geterpmodules(int coid, int boid)
        {
            CommonMasters bm = new CommonMasters();
           DataTable theDs = bm.geterpmodules(coid, boid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Turns the flat rows from the business layer into a nested list of masterlist nodes.
        /// Positionally, column 0 is the id, 1 the name, 2 the code and 3 the parent id. Only rows
        /// whose level column is 0 become roots. Example: rows (1, A, level 0), (2, B, parent 1)
        /// and (3, C, parent 2) give one root 1, whose child 2 has child 3.
        /// </summary>
        [HttpGet]
        public ActionResult getmultilevelmasterlist(string type, int coid, int boid)
        {
            CommonMasters bm = new CommonMasters();
            DataTable theDs = bm.getmultilevelmasterlist(type, coid, boid);
            List<masterlist> theMainLst = new List<masterlist>();
            // The filter text uses DataColumn expression syntax, which DataTable.Select evaluates
            // against each row.
            string filter = "level = 0";
            DataRow[] theRows = theDs.Select(filter);
            foreach (DataRow theDr in theRows)
            {
                // Roots get their direct children here. The id is appended unquoted, so the
                // comparison relies on parentid holding values that can be compared with that
                // literal.
                string filter1 = "parentid= " + theDr.ItemArray[0]?.ToString();
                DataRow[] theSelectedRows = theDs.Select(filter1);
                List<masterlist> objChildren = new List<masterlist>();
                if (theSelectedRows.Length > 0)
                {
                    // AddNodes is only called when children exist. Otherwise the root keeps the
                    // empty list made just before, so leaf nodes serialize childrens as [] rather
                    // than null.
                    objChildren = AddNodes(theSelectedRows, theDs);
                }
                // All four node fields are copied from column positions, not column names.
                // Reordering the columns of the stored result would put the wrong values into id,
                // name, code and parentId.
                theMainLst.Add(new masterlist { id =theDr.ItemArray[0].ToString(), name = theDr.ItemArray[1].ToString(), code = theDr.ItemArray[2].ToString(), parentId = theDr.ItemArray[3].ToString(), childrens = objChildren });
            }
            String RetJson = String.Empty;
            // The response is the serialized node list, so the JSON shape is set by masterlist and
            // not by the DataTable.
            RetJson = JsonConvert.SerializeObject(theMainLst);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Builds masterlist nodes for the given rows and their descendants. Each call handles two
        /// levels directly and recurses for the third: for each row it selects the children, and
        /// for each child it selects the grandchildren and calls itself on them. Every level runs a
        /// fresh DataTable.Select over the whole table. The parentid links must form a tree,
        /// because a row that is its own ancestor would make the recursion never end.
        /// </summary>
        private List<masterlist> AddNodes(DataRow[] theSelectedRows, DataTable theDt)
        {
            List<masterlist> theLst = new List<masterlist>();
            List<masterlist> objtree = new List<masterlist>();
            List<masterlist> objtree1 = new List<masterlist>();
            // Each row passed in becomes one node in the returned list, in the order Select
            // returned them.
            foreach (DataRow localDr in theSelectedRows)
            {
                string nestedfilter = "parentid = " + localDr.ItemArray[0]?.ToString();
                DataRow[] nestedSelectedRows = theDt.Select(nestedfilter);
                // A new list is made per row so that siblings never share a children collection.
                // The list allocated before the loop is replaced on the first pass.
                objtree = new List<masterlist>();
                if (nestedSelectedRows.Length > 0)
                {
                    foreach (DataRow nestedRow in nestedSelectedRows)
                    {
                        // Unlike the other helper, this filter is also unquoted, the same as the
                        // one used for roots.
                        string nestedfilter1 = "parentid = " + nestedRow.ItemArray[0]?.ToString();
                        DataRow[] nestedSelectedRows1 = theDt.Select(nestedfilter1);
                        // Reset for every grandchild set, for the same reason objtree is reset per
                        // row.
                        objtree1 = new List<masterlist>();
                        if (nestedSelectedRows1.Length > 0)
                        {
                            // The recursive call starts again two levels down. A chain of five
                            // levels under a root therefore needs two nested calls.
                            objtree1 = AddNodes(nestedSelectedRows1, theDt);
                        }
                        // The middle level is added with its own subtree before its parent node is
                        // created on the next line.
                        objtree.Add(new masterlist { id = nestedRow.ItemArray[0].ToString(), name = nestedRow.ItemArray[1].ToString(), code = nestedRow.ItemArray[2].ToString(), parentId = nestedRow.ItemArray[3].ToString(), childrens = objtree1 });
                    }
                }
                // The row's node is added only after all of its descendants are built, so the list
                // returned to the caller is complete.
                theLst.Add(new masterlist { id = localDr.ItemArray[0].ToString(), name = localDr.ItemArray[1].ToString(), code = localDr.ItemArray[2].ToString(), parentId = localDr.ItemArray[3].ToString(), childrens = objtree });
            }
            return theLst;
        }

        /// <summary>
        /// Generic single-column master list. The type string is forwarded, and the business layer
        /// uses it to choose what is listed. id and search are passed along with the paging
        /// settings.
        /// </summary>
        [HttpGet]
        public ActionResult GetsinglecolumnmastersList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid,int id,string type,string search)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetsinglecolumnmasterList(PageNumber, PageSize, sort, sortorder, coid, boid, id, type,search);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// filter1 and filter2 default to 0, so callers that need no extra filtering can leave them
        /// out.
        /// </summary>
        [HttpGet]
        public ActionResult GetdoublecolumndataList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int id, string type,int filter1=0,int filter2=0)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetdoublecolumndataList(PageNumber, PageSize, sort, sortorder, coid, boid, id, type,filter1,filter2);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// The HttpPost action takes simple parameters with no body attribute, so they bind from
        /// form fields, route values or the query string. The statementtype string is passed
        /// through and its meaning is decided by the business layer. The dated value stays a string
        /// and is not parsed here.
        /// </summary>
        [HttpPost]
        public ActionResult savedoublecolumnmastersdata(string name, string code, string col3,string columnname4, string columnname5,string filterid1, string filterid2,string filterid3, string type, int id, int coid, int boid, int userid, string statementtype, string dated)
        {
            CommonMasters bm = new CommonMasters();
            // The business call returns one DataTable, so the client receives a JSON array of
            // result rows.
            DataTable theDt = bm.savedoublecolumnmasterdata(name, code, col3, columnname4, columnname5, filterid1, filterid2, filterid3, type, id, coid, boid, userid, statementtype, dated);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDt);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Paged list for two-column masters, chosen by the type string and id.
        /// </summary>
        [HttpGet]
        public ActionResult GetdoublecolumnmastersList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int id, string type)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetdoublecolumnmasterList(PageNumber, PageSize, sort, sortorder, coid, boid, id, type);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Returns modules, filtered by moduleid and functionalityid, together with the paging
        /// values.
        /// </summary>
        [HttpGet]
        public ActionResult getallmodules(int coid, int boid, int PageNumber, int PageSize, int moduleid, int functionalityid)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.Allmodules(coid, boid, PageNumber, PageSize, moduleid,functionalityid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// dated is optional and arrives as null when omitted. The other arguments have no
        /// defaults, so missing ints become 0 and missing strings become null.
        /// </summary>
        [HttpPost]
        public ActionResult savesinglecolumnmasters(string name, string type, int id, int coid, int boid, int userid, string statementtype, string isactive,
            string dated = null)
        {
            CommonMasters bm = new CommonMasters();
            DataTable theDt = bm.Savemasterdata(name, type, id, coid, boid, userid, statementtype, isactive,dated);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDt);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Returns one record of a two-column master by type and id, and also passes the user id.
        /// </summary>
        [HttpGet]
        public ActionResult getdoublecolumnmastersdata(string type, int id, int coid, int boid, int userid)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDt = bm.getdoublecolumnmastersdata(type, id, coid, boid,userid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDt);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Saves a two-column master whose two values arrive as name and name2. It calls a business
        /// method different from the one used by savedoublecolumnmastersdata.
        /// </summary>
        [HttpPost]
        public ActionResult savedoublecolumnmasters(string name, string name2, string type, int id, int coid, int boid, int userid, string statementtype,string dated)
        {
            CommonMasters bm = new CommonMasters();
            DataTable theDt = bm.Savedoublecolumnmasterdata(name, name2, type, id, coid, boid, userid, statementtype, dated);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDt);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Saves an item category together with its parent id. There is no verb attribute, so any
        /// method is accepted.
        /// </summary>
        public ActionResult saveitemcategorymaster(string name, string type, int id, int coid, int boid, int userid, string statementtype, int parentid)
        {
            CommonMasters bm = new CommonMasters();
            DataTable theDt = bm.Saveitemcategorymaster(name, type, id, coid, boid, userid, statementtype, parentid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDt);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Saves an employee with a department id and code. It also lacks a verb attribute.
        /// </summary>
        public ActionResult saveemployeemaster(string name, string type, int id, int coid, int boid, int userid,string statementtype, int deptid,string code)
        {
            CommonMasters bm = new CommonMasters();
            DataTable theDt = bm.saveemployeemaster(name, type, id, coid, boid, userid, statementtype, deptid,code);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDt);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Paged, sortable and searchable user list. An id of 0 is passed through unchanged when it
        /// is not supplied.
        /// </summary>
        [HttpGet]
        public ActionResult GetusersList(int coid, int boid, int id,string search, int PageNumber, int PageSize, string sort, string sortorder)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.GetuserList(coid, boid, id,search, PageNumber, PageSize, sort, sortorder);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Returns the data behind the item-category rights screen for the company keys.
        /// </summary>
        [HttpGet]
        public ActionResult commonApiItemCategoryRights(int coid, int boid)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.commonApiItemCategoryRights(coid, boid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Returns the rights one user has on one category. The type string is forwarded, and the
        /// result is serialized as a JSON array.
        /// </summary>
        [HttpGet]
        public ActionResult getItemCategoryUserRights(int coid, int boid, int userid,int categoryid,string type)
        {
            CommonMasters bm = new CommonMasters();
            DataTable theDs = bm.ItemCategoryUserRights(coid, boid, userid, categoryid, type);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// functionalityid defaults to 0 when it is absent.
        /// </summary>
        [HttpGet]
        public ActionResult getuserrights(int coid, int boid, int moduleid, int userid, int functionalityid = 0)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.userrights(coid, boid, moduleid, userid, functionalityid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// type defaults to U when it is not given, and functionalityid defaults to 0.
        /// </summary>
        [HttpGet]
        public ActionResult getuserrightsviewdata(int coid, int boid, int moduleid, int userid, int functionalityid = 0,string type="U")
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.getuserrightsviewdata(coid, boid, moduleid, userid, functionalityid,type);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// The access token travels as a query parameter and is handed to the business layer with
        /// the paging settings.
        /// </summary>
        [HttpGet]
        public ActionResult getuserdesignation(int coid, int boid, int userid, string accesstoken, int PageNumber, int PageSize, string sort, string sortorder)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.userdesignation(coid, boid, userid, accesstoken, PageNumber, PageSize, sort, sortorder);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// userid defaults to 0 when it is omitted.
        /// </summary>
        [HttpGet]
        public ActionResult commonapiUserMst(int coid, int boid,int userid= 0)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.commonApiUserMst(coid, boid,userid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Same parameter set as getuserdesignation, but reads departments.
        /// </summary>
        [HttpGet]
        public ActionResult getuserdepartments(int coid, int boid, int userid, string accesstoken, int PageNumber, int PageSize, string sort, string sortorder)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.userDepartments(coid, boid, userid, accesstoken, PageNumber, PageSize, sort, sortorder);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// search defaults to an empty string rather than null, so the business layer always
        /// receives a string.
        /// </summary>
        [HttpGet]
        public ActionResult getAllStatusList(int coid, int boid,string type,string search="")
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.getallStatusList(coid, boid,type,search);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// groupactivities must be a JSON array of groupactivity objects. A null value makes
        /// Json.NET throw ArgumentNullException, and malformed JSON throws a Json.NET reader or
        /// serialization exception, so no save happens in either case. The typed list is turned
        /// into a DataTable because the business method takes tabular input.
        /// </summary>
        [HttpPost]
        public ActionResult Savegroupactivity(int coid, int boid, int fyid,int userid, string groupactivities)
        {
            var mylist = JsonConvert.DeserializeObject<List<groupactivity>>(groupactivities);
            CommonFunctions cf = new CommonFunctions();
            CommonMasters bm = new CommonMasters();
            // The list must be converted before the business call, since Savegroupactivity takes a
            // DataTable and not the typed list.
            DataTable theDt = cf.ToDataTable(mylist);
            DataSet theDs = bm.Savegroupactivity(coid, boid, fyid,userid, theDt);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Same deserialize, convert and save pipeline, here for category rights. The refid and
        /// type arguments are passed next to the table.
        /// </summary>
        [HttpPost]
        public ActionResult saveitemcategoryuserRights(int coid, int boid, int userid, int categoryid,string categoryrights, string type,int refid)
        {
            var mylist = JsonConvert.DeserializeObject<List<categoryrights>>(categoryrights);
            CommonFunctions cf = new CommonFunctions();
            CommonMasters bm = new CommonMasters();
            DataTable theDt = cf.ToDataTable(mylist);
            DataTable theDs = bm.saveitemcategoryuserRights(coid, boid, userid, categoryid, theDt, type,refid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// User rights for one module come in as a JSON array and are converted to a DataTable
        /// before saving. The save result comes back as a single DataTable.
        /// </summary>
        [HttpPost]
        public ActionResult saveuserrights(int coid, int boid, int userid, int moduleid, string userrights)
        {
            var mylist = JsonConvert.DeserializeObject<List<userrights>>(userrights);
            CommonFunctions cf = new CommonFunctions();
            CommonMasters bm = new CommonMasters();
            DataTable theDt = cf.ToDataTable(mylist);
            DataTable theDs = bm.saveuserrights(coid, boid, userid, moduleid, theDt);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Mirrors getuserrights but for a role, with functionalityid defaulting to 0.
        /// </summary>
        [HttpGet]
        public ActionResult getrolerights(int coid, int boid, int moduleid, int roleid, int functionalityid = 0)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.getrolerights(coid, boid, moduleid, roleid, functionalityid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Role rights pipeline: the JSON array is deserialized to roleright items, converted to a
        /// DataTable and saved with the role, user and module ids.
        /// </summary>
        [HttpPost]
        public ActionResult saverolerights(int coid, int boid, int roleid,int userid,int moduleid, string rolerights)
        {
            var mylist = JsonConvert.DeserializeObject<List<roleright>>(rolerights);
            CommonFunctions cf = new CommonFunctions();
            CommonMasters bm = new CommonMasters();
            DataTable theDt = cf.ToDataTable(mylist);
            DataTable theDs = bm.saverolerights(coid, boid,roleid, userid,moduleid, theDt);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Accepts two JSON arrays, user rows and the branch rows for those users. Both are
        /// converted to DataTables and sent in one call with the statement type, user id and access
        /// token. If either string fails to deserialize, the whole request fails before the
        /// business call.
        /// </summary>
        [HttpPost]
        public ActionResult Saveuser(string statementtype,string userid,string userdata,string usrbranches,string accesstoken)
        {
            var mylist = JsonConvert.DeserializeObject<List<usermodel>>(userdata);
            var mylist2 = JsonConvert.DeserializeObject<List<userbranches>>(usrbranches);
            CommonFunctions cf = new CommonFunctions();
            CommonMasters bm = new CommonMasters();
            DataTable theDt = cf.ToDataTable(mylist);
            // The branch table is built separately and passed as its own argument, so the two
            // arrays do not need matching lengths here.
            DataTable theDt2 = cf.ToDataTable(mylist2);
            DataTable theDs = bm.InsertUpdateCustomer(statementtype,userid,theDt,theDt2,accesstoken);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// fyid and itemid are strings here, unlike most ids in this controller, so an absent value
        /// arrives as null.
        /// </summary>
        [HttpGet]
        public ActionResult getitemenquiry(int coid, int boid,string fyid,string itemid)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.itemenquiry(coid, boid,fyid, itemid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Returns the data used by the letter bank for the company keys and year.
        /// </summary>
        [HttpGet]
        public ActionResult getcommonapiletterbank(int coid, int boid, int fyid)
        {
            CommonMasters bm = new CommonMasters();
            DataSet theDs = bm.getcommonapiletter(coid, boid, fyid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Company keys are strings here. sort, sortorder, search, dept and subject all default to
        /// empty strings, so omitting them sends "" rather than null.
        /// </summary>
        [HttpGet]
        public ActionResult getLetterbanklist(int PageNumber, int PageSize, string coid, string boid, string userid, string sort = "", string sortorder = "", string search = "", string dept = "", string subject = "")
        {
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.letterbankdata(PageNumber, PageSize, coid, boid, userid, sort, sortorder, search, dept, subject);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Loads one letter by id for the given company keys.
        /// </summary>
        [HttpGet]
        public ActionResult getletterdata(int coid, int boid, int id)
        {
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.getletterdata(coid, boid, id);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Saves a letter whose full document text is sent as a single parameter. Large HTML bodies
        /// should therefore be posted as form fields rather than in the URL.
        /// </summary>
        [HttpPost]
        public ActionResult SaveLetter(string statementtype, string coid, string boid, string userid, string id, string documenttype, string deptid, string subjectid, string titleid,string documenttext, int lettertype,string accesstoken)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            
            DataTable theDT = wc.InsertUpdateLetters(statementtype, coid, boid, userid, id, documenttype, deptid, subjectid, titleid, documenttext, lettertype, accesstoken);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDT);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Checks for an existing letter with the same category, department, subject, title and
        /// type combination. The result is forwarded as a DataSet.
        /// </summary>
        [HttpGet]
        public ActionResult checkletterexistdata(string doccatgid, string deptid, string subid, string titleid,int lettertype)
        {
            CommonMasters wc = new CommonMasters();
            DataSet theDT = wc.checkletterexistdata(doccatgid, deptid,subid,titleid,lettertype);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDT);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Like getLetterbanklist, with an extra letterid filter.
        /// </summary>
        [HttpGet]
        public ActionResult getEmployeeLetterbanklist(int PageNumber, int PageSize, string coid, string boid, string userid, int letterid, string sort = "", string sortorder = "", string search = "", string dept = "", string subject = "")
        {
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.Employeeletterbankdata(PageNumber, PageSize, coid, boid, userid, letterid, sort, sortorder, search, dept, subject);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Renders the stored HTML of a generated letter into an A4 PDF and returns it as a
        /// download. With empid it reads the first table of the employee-specific result. Without
        /// it, it reads the second table of the general result. In both cases the HTML is column 3
        /// of the first row, so an empty table makes the [0] index throw IndexOutOfRangeException.
        /// </summary>
        public async Task<IActionResult> downloadhtmlintopdf(int docid,string empid = null)
        {
            string doctext = "";
            CommonMasters theRulemanager = new CommonMasters();
            DataSet theDt = new DataSet();
            if (empid != null)
            {
                // The employee path selects from Tables[0], while the other path uses Tables[1].
                // The two business methods return differently shaped DataSets.
                theDt = theRulemanager.getgeneratedletterempdata(1, 1, docid,empid);
                DataRow[] doctextarr = theDt.Tables[0].Select();
                doctext = doctextarr[0].ItemArray[3].ToString();
            }
            else {
                theDt = theRulemanager.getgeneratedletterdata(1, 1, docid);
                DataRow[] doctextarr = theDt.Tables[1].Select();
                doctext = doctextarr[0].ItemArray[3].ToString();
            }
            // The PDF is built in memory first, so it can both be written to disk and returned
            // from the same byte array.
            MemoryStream msOutput = new MemoryStream();
            TextReader reader = new StringReader(doctext);
            // step 1: creation of a document-object
            iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, 30, 30, 30, 30);
            // step 2:
            // we create a writer that listens to the document
            // and directs a PDF-stream to a memory stream
            iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(document, msOutput);
            // HtmlWorker is iTextSharp's simple HTML parser. It turns the markup into elements
            // that it adds to the document, and it supports only a limited subset of HTML and CSS.
            iTextSharp.text.html.simpleparser.HtmlWorker worker = new iTextSharp.text.html.simpleparser.HtmlWorker(document);
            // step 3: we open the document
            try
            {
                // The document must be open before the worker adds content, and document.Close
                // must come last because it finishes the PDF in the stream.
                document.Open();
                worker.StartDocument();

                // step 4: we parse the document
                worker.Parse(reader);
                // The worker is ended and closed before the document, so any pending content is
                // flushed first.
                worker.EndDocument();
                worker.Close();
                document.Close();
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original stack trace. Any parse failure leaves the action
                // before a file is written or a response is built.
                throw;
            }
            // Every call writes a new file named with a GUID in N format (32 hex digits with no
            // hyphens), so repeated downloads of the same letter never overwrite each other.
            string filePath = Path.Combine(@"C:\EMR_Documents", "psh_" + Guid.NewGuid().ToString("N") + ".pdf");
            // CreateDirectory does nothing when the folder already exists, so it is safe to call
            // on every request.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));

            // iTextSharp's writer closes the output stream when the document closes.
            // MemoryStream.ToArray still works on a closed stream, which is why the bytes are read
            // this way.
            byte[] bytes = msOutput.ToArray();
            System.IO.File.WriteAllBytes(filePath, bytes);
            var mimeType = "application/pdf";
            // The download name is fixed and does not depend on docid, so browsers save each
            // letter under the same suggested name.
            return new FileContentResult(bytes, mimeType) { FileDownloadName = "excelfromByte1.pdf" };

        }
        /// <summary>
        /// Paged list of generated letters, with the same optional string filters as the letter
        /// bank list.
        /// </summary>
        [HttpGet]
        public ActionResult getgeneratedLetterlist(int PageNumber, int PageSize, string coid, string boid, string userid, string sort = "", string sortorder = "", string search = "", string dept = "", string subject = "")
        {
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.getgeneratedletterlist(PageNumber, PageSize, coid, boid, userid, sort, sortorder, search, dept, subject);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Returns one generated letter. The PDF action reads its second table for the HTML body.
        /// </summary>
        [HttpGet]
        public ActionResult getgeneratedletterdata(int coid, int boid, int id)
        {
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.getgeneratedletterdata(coid, boid, id);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Looks up the letter document matching category, department, subject, title and type.
        /// </summary>
        [HttpGet]
        public ActionResult getletterdocumentdata(string doccatgid, string deptid, string subid, string titleid, int lettertype)
        {
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.getletterdocumentdata(doccatgid, deptid, subid, titleid, lettertype);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Header and detail arrays come in as separate JSON strings. Each is converted to its own
        /// DataTable and both are saved in one business call with the statement type and token.
        /// </summary>
        [HttpPost]
        public ActionResult SavegeneratedLetter(string statementtype, string userid, string hdrarray, string dtlarray,string accesstoken)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            var mylist = JsonConvert.DeserializeObject<List<hdrgeneratedletterarray>>(hdrarray);
            var mylist2 = JsonConvert.DeserializeObject<List<dtlgeneratedletterarray>>(dtlarray);
            DataTable theDt = comf.ToDataTable(mylist);
            DataTable theDt2 = comf.ToDataTable(mylist2);
            DataTable theDT = wc.savegeneratedLetter(statementtype, userid, theDt, theDt2, accesstoken);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDT);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// empids is passed on as a single string, and the business layer interprets how the ids
        /// are listed.
        /// </summary>
        [HttpGet]
        public ActionResult checkduplicateletterexistdata(string doccatgid, string deptid, string subid, string titleid, int lettertype,string empids)
        {
            CommonMasters wc = new CommonMasters();
            DataSet theDT = wc.checkduplicateletterexistdata(doccatgid, deptid, subid, titleid, lettertype,empids);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDT);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Saves a subject under a department. The statement type and access token are forwarded
        /// unchanged.
        /// </summary>
        [HttpPost]
        public ActionResult Savesubject(string statementtype, string coid, string boid, string userid, string id, string deptid, string subject, string accesstoken)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataTable theDT = wc.InsertUpdatesubjectmaster(statementtype, coid, boid, userid, id, deptid, subject, accesstoken);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDT);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Saves a title under a subject. This is the same pattern as Savesubject, one level
        /// further down.
        /// </summary>
        [HttpPost]
        public ActionResult Savetitle(string statementtype, string coid, string boid, string userid, string id, string subjectid, string title, string accesstoken)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataTable theDT = wc.InsertUpdatetitlemaster(statementtype, coid, boid, userid, id, subjectid, title, accesstoken);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDT);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Saves a model under a make id, with the same forwarding pattern.
        /// </summary>
        [HttpPost]
        public ActionResult SaveModel(string statementtype, string coid, string boid, string userid, string id, string makeid, string model, string accesstoken)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataTable theDT = wc.InsertUpdateModelmaster(statementtype, coid, boid, userid, id, makeid, model, accesstoken);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDT);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Saves a status with its colour code and status value. There is no verb attribute, so any
        /// method reaches it.
        /// </summary>
        public ActionResult savestatus(string statementtype, string coid, string boid, string userid, string id, string colorcode, string name,string status)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataTable theDT = wc.InsertUpdatestatusmaster(statementtype, coid, boid, userid, id, colorcode, name,status);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDT);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Paging values are strings here and passed as given, so any conversion happens in the
        /// business layer.
        /// </summary>
        [HttpGet]
        public ActionResult GetModel(string PageNumber, string PageSize, string coid, string boid,  string sort)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.getModeldata(PageNumber, PageSize, coid, boid, sort);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Same as GetModel but for makes.
        /// </summary>
        [HttpGet]
        public ActionResult GetMake(string PageNumber, string PageSize, string coid, string boid, string sort)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.getmakedata(PageNumber, PageSize, coid, boid, sort);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Paged status list with a search string. No verb attribute.
        /// </summary>
        public ActionResult Getstatuslist(string PageNumber, string PageSize, string coid, string boid, string sort,string search)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.getstatuslist(PageNumber, PageSize, coid, boid, sort,search);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Loads one status by id through a business method named getstatusdate.
        /// </summary>
        public ActionResult Getstatusdata(int coid, int boid, int id)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.getstatusdate(coid,boid,id);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Returns the combined lookup data for the make and model screens.
        /// </summary>
        [HttpGet]
        public ActionResult Getcommonapiformakeandmodel(string coid, string boid, string fyid)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.Getcommonapiformakeandmodel(coid,boid,fyid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Runs a report chosen by reportid. Its parameters arrive as a JSON array of
        /// reportparametrs, are converted to a DataTable and are passed with the id. An invalid
        /// array throws before the report runs.
        /// </summary>
        public ActionResult Getcommonapiforreports(string reportid,string parametrarray)
        {
            var mylist = JsonConvert.DeserializeObject<List<reportparametrs>>(parametrarray);
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataTable theDt = comf.ToDataTable(mylist);
            DataSet theDS = wc.Getreportdata(reportid, theDt);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Returns the parameter definitions for a report, scoped by company, user and token.
        /// </summary>
        [HttpGet]
        public ActionResult Getcommonapiforreportparameters(string reportid, string boid, string coid, string userid,string token)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.Getreportparameters(reportid,boid,coid,userid,token);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Forwards a table name, menu name and menu link to the business layer, which creates the
        /// single-column table and returns a DataSet.
        /// </summary>
        [HttpPost]
        public ActionResult createsinglecolumntable(string tablename,string menuname, string menulink)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.createsinglecolumntable(tablename, menuname,menulink);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// lettertype is optional and null when omitted. The other eight strings are required by
        /// name but still bind as null when they are missing.
        /// </summary>
        [HttpGet]
        public ActionResult Getlettertemplate(string coid, string boid, string fyid, string userid, string doccatid, string dept, string subject, string title,string empid,string lettertype=null)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.Getlettertemplate(coid, boid,fyid,userid,doccatid,dept,subject,title,empid,lettertype);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Forwards a module id, menu name and link to the business method that creates the menu
        /// entry.
        /// </summary>
        public ActionResult createmenu(string moduleid,string menuname, string menulink)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.createmanulink(moduleid, menuname, menulink);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }


        /// <summary>
        /// accesstoken defaults to an empty string.
        /// </summary>
        public ActionResult getAdvancetype(string accesstoken="")
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.getAdvancetype(accesstoken);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }
        
        /// <summary>
        /// Same shape as getAdvancetype, but reads purchase voucher categories.
        /// </summary>
        public ActionResult getPurchaseVoucherCategory(string accesstoken = "")
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.getPurchaseVoucherCategory(accesstoken);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Returns column property settings for the company keys as a DataSet.
        /// </summary>
        public ActionResult getcolumnproperties(string coid,string boid)
        {
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.getcolumnproperties(coid,boid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Sends one HTML email. The first row of the first settings table supplies the sender
        /// address, server, display name, port and password, which replace the initial literals. An
        /// empty settings table makes Rows[0] throw IndexOutOfRangeException, and a port value that
        /// is not an integer makes int.Parse throw FormatException.
        /// </summary>
        public ActionResult sendEmail(string text,string emailid,string subject,string coid,string boid, string username,string useremail)
        {
            string fromEmailId = "";
            string smtpServer = "mail.example";
            string userName = "";
            string password = "";
            int portNo = 0;
            CommonFunctions comf = new CommonFunctions();
            CommonMasters wc = new CommonMasters();
            DataSet theDs = wc.getemailsettings(coid, boid);
            fromEmailId = theDs.Tables[0].Rows[0]["emailid"].ToString();
            smtpServer = theDs.Tables[0].Rows[0]["outgoingserver"].ToString();
            userName = theDs.Tables[0].Rows[0]["sendername"].ToString();
            portNo = int.Parse(theDs.Tables[0].Rows[0]["portno"].ToString());
            password = theDs.Tables[0].Rows[0]["password"].ToString();
            var message = new MimeKit.MimeMessage();
            // The settings' sendername becomes the display name of the From address. The emailid
            // value is both the address and, further down, the SMTP login.
            var from = new MimeKit.MailboxAddress(userName, fromEmailId);
            message.From.Add(from);
            var to = new MimeKit.MailboxAddress("", emailid);
            message.To.Add(to);
            // A Reply-To header is added only when the caller supplies useremail, with username as
            // its display name.
            if (useremail != null)
            {
                var replyto = new MimeKit.MailboxAddress(username, useremail);
                message.ReplyTo.Add(replyto);
            }
            message.Subject = subject;
            var bodyBuilder = new MimeKit.BodyBuilder();
            // The text is used as the HTML body only, with no plain-text alternative.
            bodyBuilder.HtmlBody = text;
            message.Body = bodyBuilder.ToMessageBody();
            var client = new MailKit.Net.Smtp.SmtpClient();
            // With MailKit, passing false for useSsl means the connection starts unencrypted and
            // upgrades with STARTTLS when the server offers it.
            client.Connect(smtpServer, portNo, false);
            client.Authenticate(fromEmailId, password);
            client.Send(message);
            // Disconnect(true) sends QUIT to the server before the socket closes.
            client.Disconnect(true);
            client.Dispose();
            // Any SMTP failure throws before this point. The body is a constant JSON string, so
            // clients learn of failures only from the error response.
            string RetJson = String.Empty;
            RetJson = "Jordan";
            RetJson = JsonConvert.SerializeObject(RetJson);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Returns reporting-line data for a user. getroleparentchildlist reuses it to build its
        /// tree.
        /// </summary>
        [HttpGet]
        public ActionResult Getuserreportingdata(int coid, int boid, int userid)
        {
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.userreportingdata(coid, boid,userid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// reference defaults to an empty string and is passed on unchanged.
        /// </summary>
        [HttpGet]
        public ActionResult Getpassword(string reference="")
        {
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.Getpassword(reference);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Builds nested chart nodes from the first table of the reporting data. Positionally,
        /// column 0 is the id, 2 the label and 3 the parent id, and roots are the rows at level 0.
        /// Every node has type person, the ui-person style class and expanded set to the string
        /// "true". Only root nodes also get a one-item data list with the label as name and an
        /// empty avatar.
        /// </summary>
        public ActionResult getroleparentchildlist(int coid, int boid, int userid)
        {
            CommonMasters wc = new CommonMasters();
            DataSet theDs = wc.userreportingdata(coid, boid,userid);
            List<parentdata> theMainLst = new List<parentdata>();
            string filter = "level = 0";
            DataRow[] theRows = theDs.Tables[0].Select(filter);
            foreach (DataRow theDr in theRows)
            {
                // The root filter leaves the id unquoted, while AddNodes1 quotes it. Both forms
                // must match parentid for the children to be found.
                string filter1 = "parentid= " + theDr.ItemArray[0]?.ToString();
                DataRow[] theSelectedRows = theDs.Tables[0].Select(filter1);
                List<childrendata> objChildren = new List<childrendata>();
                List<dataarray> objdata = new List<dataarray>();
                if (theSelectedRows.Length > 0)
                {
                    objChildren = AddNodes1(theSelectedRows, theDs.Tables[0]);
                }
                // The data list is built only for roots. Child nodes from AddNodes1 have no data
                // entry.
                objdata.Add(new dataarray { name = theDr.ItemArray[2].ToString(), avatar = "" });
                // Roots store their own id in parentid, while child nodes use childrenid for their
                // own id and parentid for their parent. Consumers must read the two node types
                // differently.
                theMainLst.Add(new parentdata { parentid = theDr.ItemArray[0].ToString(), label = theDr.ItemArray[2].ToString(), type= "person", styleClass= "ui-person",expanded="true",data=objdata, children = objChildren });
            }
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theMainLst);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Same two-levels-per-call recursion as AddNodes, producing childrendata nodes. For each
        /// row it finds the children with a quoted parentid filter, for each child it finds the
        /// grandchildren and recurses on them, and it returns one node per input row. The parentid
        /// links must not loop, or the recursion never ends.
        /// </summary>
        private List<childrendata> AddNodes1(DataRow[] theSelectedRows, DataTable theDt)
        {
            List<childrendata> theLst = new List<childrendata>();
            List<childrendata> objtree = new List<childrendata>();
            List<childrendata> objtree1 = new List<childrendata>();
            foreach (DataRow localDr in theSelectedRows)
            {
                // Quoting the id makes the expression compare as text, which also works when
                // parentid is a string column.
                string nestedfilter = "parentid ='" + localDr.ItemArray[0]?.ToString() +"'";
                DataRow[] nestedSelectedRows = theDt.Select(nestedfilter);
                // A fresh list per row keeps sibling subtrees separate.
                objtree = new List<childrendata>();
                if (nestedSelectedRows.Length > 0)
                {
                    foreach (DataRow nestedRow in nestedSelectedRows)
                    {
                        string nestedfilter1 = "parentid ='" + nestedRow.ItemArray[0]?.ToString() + "'";
                        DataRow[] nestedSelectedRows1 = theDt.Select(nestedfilter1);
                        objtree1 = new List<childrendata>();
                        if (nestedSelectedRows1.Length > 0)
                        {
                            // The recursion restarts two levels lower, mirroring AddNodes.
                            objtree1 = AddNodes1(nestedSelectedRows1, theDt);
                        }
                        objtree.Add(new childrendata { childrenid = nestedRow.ItemArray[0].ToString(), label = nestedRow.ItemArray[2].ToString(), type = "person", styleClass = "ui-person", expanded = "true", parentid = nestedRow.ItemArray[3].ToString(), children = objtree1 });
                    }
                }
                // The label comes from column 2 and the node's own id goes into childrenid.
                theLst.Add(new childrendata { childrenid = localDr.ItemArray[0].ToString(), type = "person", styleClass = "ui-person", expanded = "true",label = localDr.ItemArray[2].ToString(), parentid = localDr.ItemArray[3].ToString(), children = objtree });
            }
            return theLst;
        }

        /// <summary>
        /// Returns one territory by id for the company keys.
        /// </summary>
        [HttpGet]
        public ActionResult Getterritorymasterdata(int coid, int boid, int territoryid)
        {
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.territorymasterdata(coid, boid, territoryid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Lists territories filtered by user, zone head and marketing user ids, each 0 when it is
        /// omitted.
        /// </summary>
        [HttpGet]
        public ActionResult Getterritorymasterlist(int coid, int boid,int userid,int zoneheadid,int mktuserid)
        {
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.Getterritorymasterlist(coid, boid, userid, zoneheadid, mktuserid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }

        /// <summary>
        /// Header and detail rows arrive as JSON arrays, are converted to DataTables and are saved
        /// together with the entry type and user id. A deserialization failure in either array
        /// stops the save.
        /// </summary>
        [HttpPost]
        public ActionResult saveterritorymaster(string entrytype, int coid, int boid, int userid, string headerarray, string detailarray)
        {
            var mylist = JsonConvert.DeserializeObject<List<hdrterritorymaster>>(headerarray);
            var mylist2 = JsonConvert.DeserializeObject<List<dtlterritorymaster>>(detailarray);
            CommonFunctions cf = new CommonFunctions();
            CommonMasters bm = new CommonMasters();
            DataTable theDt = cf.ToDataTable(mylist);
            DataTable theDt2 = cf.ToDataTable(mylist2);
            DataSet theDs = bm.saveterritorymaster(entrytype,coid,boid,userid,theDt,theDt2);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDs);
            return Content(RetJson, "application/json"); ;
        }
        /// <summary>
        /// Forwards the territory, the acting user and the target zone head to the business layer's
        /// transfer call.
        /// </summary>
        [HttpPost]
        public ActionResult transferterritory(int coid, int boid, int territoryid, int userid,int zoneheadid)
        {
            CommonMasters wc = new CommonMasters();
            DataSet theDS = wc.transferterritory(coid, boid, territoryid,userid, zoneheadid);
            String RetJson = String.Empty;
            RetJson = JsonConvert.SerializeObject(theDS);
            return Content(RetJson, "application/json"); ;
        }

    }
}
