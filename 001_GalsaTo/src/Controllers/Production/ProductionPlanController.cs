/*
 * Exposes production-planning operations as JSON web endpoints. They cover plans and their work
 * and purchase orders, batch numbers, indents, machine lots, team progress, PCN records and
 * templates, dispatch BOMs, nesting, job orders, workstation priority and calendars, monthly
 * reports and dispatch packing lists. Nearly every action binds simple parameters, calls the
 * matching method on a new productionplan object, serializes the returned DataSet or DataTable
 * with Newtonsoft.Json and returns that text unchanged as application/json. Save actions first
 * deserialize JSON array strings into model lists and turn each list into a DataTable through
 * CommonFunctions.ToDataTable, so the business layer receives header and detail rows as tables.
 * getcustomerorderitems instead joins three result tables in memory into nested item objects.
 * Apart from one CommonFunctions field, the actions share no state and need no call order.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalsaTo.BusinessLayer.Production;
using GalsaTo.Controllers.PMS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GalsaTo.Controllers.Production
{
    /// <summary>
    /// Attribute routing gives URLs of the form api/Production/ProductionPlan/{action}, where
    /// {action} is the method name, for example api/Production/ProductionPlan/getplanlist. Actions
    /// with neither an HttpGet nor an HttpPost attribute accept any HTTP method. The CORS policy
    /// registered under the name AllowAnyOrigin applies to every action. [Produces] does not change
    /// the ContentResult bodies returned below, because those are already serialized strings.
    /// </summary>
    [Route("api/Production/[controller]/[action]")]
    [Microsoft.AspNetCore.Cors.EnableCors("AllowAnyOrigin")]
    [Produces("application/json")]
    public class ProductionPlanController : Controller
    {
        /// <summary>
        /// Only savedispatchpackinglist reads this field. The other save actions declare a local
        /// variable with the same name, which hides the field inside those methods. Under ASP.NET
        /// Core's default controller activation, each request normally gets a new controller
        /// instance and so a new value here.
        /// </summary>
        private CommonFunctions lsttodt = new CommonFunctions();

        /// <summary>
        /// Returns one page of plans. PageNumber, PageSize, the sort column, the direction and the
        /// search text all pass through unchanged, so productionplan.getplanlist decides the paging
        /// and sorting. A request with no query values asks for page 1 of 20, sorted by planid
        /// descending.
        /// </summary>
        [HttpGet]
        public ActionResult getplanlist(int coid , int boid , int PageNumber = 1, int PageSize = 20, string sort = "planid", string sortorder = "desc", string search = "")
        {
            productionplan objproper = new productionplan();
            DataSet dt = objproper.getplanlist(coid, boid, PageNumber, PageSize, sort, sortorder, search);
            string JSONresult;
            JSONresult = string.Empty;
            // Newtonsoft writes a DataSet as a JSON object with one property per table name. Each
            // property holds an array of row objects whose keys are the column names.
            JSONresult = JsonConvert.SerializeObject(dt);
            // Content writes the string exactly as given, with the stated media type, so MVC
            // output formatters never touch the body. Every action below ends the same way.
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Forwards a plan id and the acting user to productionplan.generateWOPO. The single
        /// DataTable it returns becomes a JSON array of row objects, and the business layer defines
        /// what those rows contain.
        /// </summary>
        public ActionResult generateWOPO(int coid, int boid, int planid, int userid)
        {
            productionplan objproper = new productionplan();
            DataTable dt = objproper.generateWOPO(coid, boid, planid, userid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }


        /// <summary>
        /// planid defaults to 0 when omitted and is a long here. It is forwarded, together with
        /// coid, boid and fyid, without being checked.
        /// </summary>
        public ActionResult commonApiPlan(int coid, int boid, int fyid, long planid = 0)
        {
            productionplan objproper = new productionplan();
            DataSet dt = objproper.commonApiPlan(coid, boid, fyid, planid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// statementtype is free text. Nothing here limits it to particular values, so any string
        /// reaches productionplan.confirmPlan as sent. planid is an int in this action, so ids
        /// above int.MaxValue do not bind here.
        /// </summary>
        public ActionResult confirmPlan(int coid ,int boid ,int planid,int userid,string statementtype)
        {
            productionplan objproper = new productionplan();
            DataTable dt = objproper.confirmPlan(coid,boid,planid,userid, statementtype);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Forwards supervisor, user and detail-row ids. Any batch number comes back in the
        /// returned DataTable and is not computed in this controller.
        /// </summary>
        public ActionResult generateBatchno(int coid,int boid,int fyid,int supervisorid,int userid,int dtlid)
        {
            productionplan objproper = new productionplan();
            DataTable dt = objproper.generateBatchno(coid, boid, fyid, supervisorid, userid,dtlid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// planid is a long in this action, unlike the int used by generateWOPO and confirmPlan.
        /// Larger plan ids can therefore bind here.
        /// </summary>
        public ActionResult getplanNetRequirement(int coid, int boid,int fyid ,long planid)
        {
            productionplan objproper = new productionplan();
            DataSet dt = objproper.getplanNetRequirement(coid, boid, fyid, planid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Generates indents for a plan. indentarray must be a JSON array of indentmodel objects.
        /// It becomes a DataTable that productionplan.generateindent receives together with the
        /// plan id, the user and the company, branch and fyid values.
        /// </summary>
        public ActionResult generateindent(int coid,int boid,int fyid,int userid,long planid,string indentarray)
        {
            // If indentarray is missing it binds as null, and JsonConvert.DeserializeObject then
            // throws ArgumentNullException. Malformed JSON throws a JsonException subtype. Either
            // way this happens before any business call runs.
            var rowarray = JsonConvert.DeserializeObject<List<indentmodel>>(indentarray);
            CommonFunctions lsttodt = new CommonFunctions();

            productionplan objproper = new productionplan();


            // Each indentmodel in the list becomes one row of the table passed to generateindent.
            DataTable indentitms = lsttodt.ToDataTable<indentmodel>(rowarray);

            DataTable dt = objproper.generateindent(coid,boid,fyid,userid ,planid, indentitms);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }


        /// <summary>
        /// planid is taken as a string here and forwarded unparsed, unlike the numeric planid in
        /// the other plan actions.
        /// </summary>
        public ActionResult getplandata(int coid,int boid,string planid)
        {
            productionplan objproper = new productionplan();
            DataSet dt = objproper.getplandata(coid, boid,planid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Takes the same three arguments as getplandata but calls the print-data query. The
        /// DataSet result is serialized with one array per table.
        /// </summary>
        public ActionResult getprouctionplanprintdata(int coid, int boid, string planid)
        {
            productionplan objproper = new productionplan();
            DataSet dt = objproper.getprouctionplanprintdata(coid, boid, planid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Builds one PlanDataItemModel for each row of the first table returned by
        /// workorder.getcustomerorderitems. Each model carries the rows of the second and third
        /// tables whose itemid matches that row's item id. oaid defaults to null, and itemid and
        /// woid default to 0. Every column is read by position and converted with ToString, so the
        /// JSON holds strings and a database null becomes an empty string. If the query's column
        /// order changes, values land in different output fields.
        /// </summary>
        public ActionResult getcustomerorderitems(int coid, int boid, string oaid = null, long itemid = 0, int woid = 0)
        {
            workorder objpropre = new workorder();
            // This action uses the workorder business object rather than productionplan. When
            // Tables[0] has rows, the DataSet must hold at least three tables, because Tables[1]
            // and Tables[2] are indexed for every row. When Tables[0] has no rows, the loop is
            // skipped and the response is an empty JSON array.
            DataSet dt = objpropre.getcustomerorderitems(coid, boid, oaid, itemid,woid);

            List<PlanDataItemModel> gritem = new List<PlanDataItemModel>();

            foreach (DataRow dr in dt.Tables[0].Rows)
            {

                // Column 3 of the first table is the item id. It is placed unquoted into a
                // DataTable.Select expression, so it is compared as a literal. For example, an
                // item id of 42 gives "itemid= 42", which selects every row of Tables[1] whose
                // itemid column equals 42.
                string itemfilter = "itemid= " + dr.ItemArray[3].ToString();
                DataRow[] itemtype_dr = dt.Tables[1].Select(itemfilter);

                List<itemtypemodel> itemtypemodel = new List<itemtypemodel>();

                // Rows from Tables[1] are read as itemid, typeid and typename from positions 0 to
                // 2. An item with no matching rows gets an empty itemtype list.
                foreach (DataRow drr in itemtype_dr)
                {
                    itemtypemodel.Add(new itemtypemodel()
                    {
                        itemid = drr.ItemArray[0].ToString(),
                        typeid = drr.ItemArray[1].ToString(),
                        typename = drr.ItemArray[2].ToString(),
                    });
                }


                // Applies the same item-id filter to Tables[2]. The matching rows map by position
                // 0 to 11, from feedtypeid through rmtype, into feedformulation_wo objects. An
                // item with no match gets an empty segmentArray.
                string fltseg = "itemid= " + dr.ItemArray[3].ToString();
                DataRow[] seg_dr = dt.Tables[2].Select(fltseg);

                List<feedformulation_wo> sgmodel = new List<feedformulation_wo>();

                foreach (DataRow drr in seg_dr)
                {
                    sgmodel.Add(new feedformulation_wo()
                    {
                        feedtypeid = drr.ItemArray[0].ToString(),
                        rmtypeid = drr.ItemArray[1].ToString(),
                        itemid = drr.ItemArray[2].ToString(),
                        batchkgs = drr.ItemArray[3].ToString(),
                        percentage = drr.ItemArray[4].ToString(),
                        kgs = drr.ItemArray[5].ToString(),
                        swoid = drr.ItemArray[6].ToString(),
                        min = drr.ItemArray[7].ToString(),
                        max = drr.ItemArray[8].ToString(),
                        average = drr.ItemArray[9].ToString(),
                        feedtype = drr.ItemArray[10].ToString(),
                        rmtype = drr.ItemArray[11].ToString()

                    });
                }



                // Positions 0 to 11 fill oaid through costprice in order. Positions 12 to 15 fill
                // onwo, wip, finalqty and itemtypeid, 16 fills pendingqty, and 19 and 20 fill
                // onsalewo and pendingforwo. Positions 17 and 18 are not read. The first table
                // therefore needs at least 21 columns, or ItemArray indexing throws
                // IndexOutOfRangeException.
                gritem.Add(new PlanDataItemModel()
                {
                    oaid = dr.ItemArray[0].ToString(),
                    oano = dr.ItemArray[1].ToString(),
                    planid = dr.ItemArray[2].ToString(),
                    itemid = dr.ItemArray[3].ToString(),
                    itemcode = dr.ItemArray[4].ToString(),
                    oldcode = dr.ItemArray[5].ToString(),
                    itemname = dr.ItemArray[6].ToString(),
                    uom = dr.ItemArray[7].ToString(),
                    domqty = dr.ItemArray[8].ToString(),
                    expqty = dr.ItemArray[9].ToString(),
                    stock = dr.ItemArray[10].ToString(),
                    costprice = dr.ItemArray[11].ToString(),
                    pendingqty = dr.ItemArray[16].ToString(),
                    onwo = dr.ItemArray[12].ToString(),
                    wip = dr.ItemArray[13].ToString(),
                    finalqty = dr.ItemArray[14].ToString(),
                    itemtypeid = dr.ItemArray[15].ToString(),
                    onsalewo = dr.ItemArray[19].ToString(),
                    pendingforwo = dr.ItemArray[20].ToString(),
                    itemtype = itemtypemodel,
                    segmentArray= sgmodel,

                });
            }



            string JSONresult;
            JSONresult = string.Empty;

            // Serializing the list of nested objects produces a JSON array of items, each with
            // itemtype and segmentArray arrays. This differs from the table-keyed object that the
            // DataSet actions return.
            JSONresult = JsonConvert.SerializeObject(gritem);
            return Content(JSONresult, "application/json");
        }


        /// <summary>
        /// Saves a plan as one header array and one detail array, both sent as JSON strings in form
        /// or query values. entrytype and userid pass through as strings without validation.
        /// DisableRequestSizeLimit removes the server's request-body size limit for this action, so
        /// large detail arrays are accepted.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saveplan(string entrytype, string userid, string planheaderarray, string plandetailarray)
        {
            var rowarray = JsonConvert.DeserializeObject<List<planheadermodel>>(planheaderarray);
            var rowarrayy = JsonConvert.DeserializeObject<List<plandetailmodel>>(plandetailarray);
            CommonFunctions lsttodt = new CommonFunctions();

            productionplan _productionplan = new productionplan();
            // itemmaster holds the plan header rows and jobtype holds the plan detail rows.
            // InsertUpdateplan receives the header table first, then the detail table.
            DataTable itemmaster = lsttodt.ToDataTable<planheadermodel>(rowarray);
            DataTable jobtype = lsttodt.ToDataTable<plandetailmodel>(rowarrayy);
            DataTable dt = _productionplan.InsertUpdateplan(entrytype, userid, itemmaster, jobtype);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// A save that takes a single array: machinelotarray becomes one DataTable, which is passed
        /// with entrytype and userid to productionplan.InsertUpdatemachinelot.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult InsertUpdatemachinelot(string entrytype, string userid, string machinelotarray)
        {

            var rowarray = JsonConvert.DeserializeObject<List<machinelots>>(machinelotarray);

            CommonFunctions lsttodt = new CommonFunctions();

            productionplan _machinelot = new productionplan();


            DataTable convparm = lsttodt.ToDataTable<machinelots>(rowarray);

            DataTable dt = _machinelot.InsertUpdatemachinelot(entrytype, userid, convparm);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// id defaults to 0, sort to itemname and sortorder to an empty string. All of them go
        /// unchanged to productionplan.getmachinelotslist.
        /// </summary>
        [HttpGet]
        public ActionResult getmachinelotlist(int coid, int boid, int id = 0, int PageNumber = 1, int PageSize = 20, string sort = "itemname", string sortorder = "", string search = "")
        {
            productionplan objmachinelot = new productionplan();
            DataSet dt = objmachinelot.getmachinelotslist(coid, boid, id, PageNumber, PageSize, sort, sortorder, search);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// itemid 0 and an empty search are the defaults. How they are interpreted is left to
        /// getitemlist_machinemodel in the business layer.
        /// </summary>
        public ActionResult getitemlist_machinemodel(int coid, int boid, long itemid = 0, string search = "")
        {
            productionplan objmachinelot = new productionplan();
            DataSet dt = objmachinelot.getitemlist_machinemodel(coid, boid, itemid, search);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// The header and detail JSON arrays become temwiseprogress_hdr and temwiseprogress_dtl
        /// lists, then two tables. InsertUpdateteamprogress receives the header table before the
        /// detail table. Both parameters must be present, because each is deserialized
        /// unconditionally.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saveteam_progress(string entrytype, string userid, string headerarray, string detailarray)
        {
            var rowarray = JsonConvert.DeserializeObject<List<temwiseprogress_hdr>>(headerarray);

            var rowarrayy = JsonConvert.DeserializeObject<List<temwiseprogress_dtl>>(detailarray);

            CommonFunctions lsttodt = new CommonFunctions();

            productionplan _teamwiseprogress = new productionplan();


            DataTable teamprogresshdr = lsttodt.ToDataTable<temwiseprogress_hdr>(rowarray);
            DataTable teamprogressdtl = lsttodt.ToDataTable<temwiseprogress_dtl>(rowarrayy);



            DataTable dt = _teamwiseprogress.InsertUpdateteamprogress(entrytype, userid, teamprogresshdr, teamprogressdtl);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        public ActionResult commonapiteamprogress(int coid, int boid, int fyid, int id = 0)
        {
            productionplan objmachinelot = new productionplan();
            DataSet dt = objmachinelot.commonapiteamprogress(coid, boid, fyid, id);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// fromdate and todate arrive as raw strings and are forwarded without parsing, so their
        /// format must match what productionplan.getteamprogresslist expects. Empty strings and
        /// teamid 0 are the defaults.
        /// </summary>
        public ActionResult getteamprogresslist(int coid, int boid, int id = 0, int PageNumber = 1, int PageSize = 20,
                                                 string sort = "", string sortorder = "", string search = "", string fromdate = "",
                                                 string todate = "", int teamid = 0)
        {
            productionplan objmachinelot = new productionplan();
            DataSet dt = objmachinelot.getteamprogresslist(coid, boid, id, PageNumber, PageSize, sort, sortorder, search, fromdate, todate, teamid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        public ActionResult getteamprogressdata(int coid, int boid, int fyid, int id)
        {
            productionplan objmachinelot = new productionplan();
            DataSet dt = objmachinelot.getteamprogressdata(coid, boid, fyid, id);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Every filter except coid, boid and fyid defaults to 0. All eleven values are forwarded
        /// in the same order to productionplan.getpcnreport.
        /// </summary>
        public ActionResult getpcnreport(int coid, int boid, int fyid, int workstationid = 0, int stageid = 0, int teamid = 0
                                   , int planno = 0, int engineerid = 0, int lotno = 0, int pcnno = 0,int wono=0)
        {
            productionplan objmachinelot = new productionplan();
            DataSet dt = objmachinelot.getpcnreport(coid, boid, fyid, workstationid, stageid,teamid
                                   ,planno, engineerid, lotno, pcnno,wono);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// mode is free text and is forwarded unchanged with pcnid and teamid, and none of the
        /// three has a default.
        /// </summary>
        public ActionResult getpcnandstagesbyteamid(int coid, int boid,int pcnid, int teamid,string mode)
        {
            productionplan objmachinelot = new productionplan();
            DataSet dt = objmachinelot.getpcnandstagesbyteamid(coid, boid,pcnid, teamid, mode);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// workingdate is a string passed without parsing, together with teamid and id. The
        /// response is whatever DataSet checkteamworkingdate returns.
        /// </summary>
        public ActionResult checkteamworkingdate(int coid, int boid, int teamid, string workingdate, int id)
        {
            productionplan objmachinelot = new productionplan();
            DataSet dt = objmachinelot.checkteamworkingdate(coid, boid, teamid, workingdate, id);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }






        public ActionResult getcommonapiprodpcn(int coid, int boid, int fyid)
        {
            productionplan objproper = new productionplan();
            DataSet dt = objproper.getcommonapiprodpcn(coid, boid, fyid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }


        public ActionResult getpcndata(int coid, int boid, int fyid, int id)
        {
            productionplan objmachinelot = new productionplan();
            DataSet dt = objmachinelot.getpcndata(coid, boid, fyid, id);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// textforcopypcnno is an extra filter string, forwarded to getpcnlist after the usual
        /// paging, sort and search values. Its default is an empty string.
        /// </summary>
        public ActionResult getpcnlist(int coid, int boid, int id = 0, int PageNumber = 1, int PageSize = 20, string sort = "itemname", string sortorder = "", string search = "",string textforcopypcnno = "")
        {


            productionplan objmachinelot = new productionplan();
            DataSet dt = objmachinelot.getpcnlist(coid, boid, id, PageNumber, PageSize, sort, sortorder, search, textforcopypcnno);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Converts three JSON arrays, each into its own DataTable: the summary header, the
        /// planning-station details and the close-station details. They are passed to
        /// InsertUpdateplansummary in that order, so swapping detailarray and closedetailarray
        /// would hand each table to the wrong argument.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saveprodplansummary(string entrytype, string userid, string headerarray, string detailarray, string closedetailarray)
        {
            var rowarray = JsonConvert.DeserializeObject<List<productionplanningsummary_hdr>>(headerarray);

            var rowarrayy = JsonConvert.DeserializeObject<List<productionplanningsummary_planningstation_dtl>>(detailarray);
            var rowarrayyy = JsonConvert.DeserializeObject<List<productionplanningsummary_closestation_dtl>>(closedetailarray);

            CommonFunctions lsttodt = new CommonFunctions();

            productionplan _prodplansummary = new productionplan();


            DataTable prodplansummaryhdr = lsttodt.ToDataTable<productionplanningsummary_hdr>(rowarray);
            // This table holds the rows deserialized from detailarray, the planning-station
            // details. It is the second table argument.
            DataTable prodplansummaryplatingstationdtl = lsttodt.ToDataTable<productionplanningsummary_planningstation_dtl>(rowarrayy);
            DataTable prodplansummaryclosingstationdtl = lsttodt.ToDataTable<productionplanningsummary_closestation_dtl>(rowarrayyy);


            DataTable dt = _prodplansummary.InsertUpdateplansummary(entrytype, userid, prodplansummaryhdr, prodplansummaryplatingstationdtl,
                                                                      prodplansummaryclosingstationdtl);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Takes only planid, with no company or branch ids, and forwards it to
        /// getplanwisesatgespcn.
        /// </summary>
        public ActionResult getplanwisesatgespcn(int planid)
        {
            productionplan objproper = new productionplan();
            DataSet dt = objproper.getplanwisesatgespcn(planid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// PageNumber, PageSize, sort and sortorder have no defaults here, so a request that omits
        /// them binds 0 or null. Paging values come first in the parameter order, and coid and boid
        /// follow.
        /// </summary>
        public ActionResult getpcntemplatelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "")
        {
            productionplan objpcntemplate = new productionplan();
            DataSet dt = objpcntemplate.getpcntemplatelist(PageNumber, PageSize, sort, sortorder, coid, boid, search);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        public ActionResult getcommonapipcntemplate(int coid, int boid, int fyid)
        {
            productionplan objpcntemplate = new productionplan();
            DataSet dt = objpcntemplate.getcommonapipcntemplate(coid, boid,fyid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// The header and detail arrays become pcntemplatehrd and pcntemplatedtl tables. They are
        /// saved together through InsertUpdatepcntemplate, and the DataTable it returns is the
        /// response.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savepcntemplate(string entrytype, string userid, string hdrarray, string dtlarray)
        {
            var rowarray = JsonConvert.DeserializeObject<List<pcntemplatehrd>>(hdrarray);
            var rowarrayy = JsonConvert.DeserializeObject<List<pcntemplatedtl>>(dtlarray);


            CommonFunctions lsttodt = new CommonFunctions();

            productionplan pcntemplate = new productionplan();


            DataTable hdrdataarray = lsttodt.ToDataTable<pcntemplatehrd>(rowarray);
            DataTable dtldataarray = lsttodt.ToDataTable<pcntemplatedtl>(rowarrayy);



            DataTable result = pcntemplate.InsertUpdatepcntemplate(entrytype, userid, hdrdataarray, dtldataarray);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(result);
            return Content(JSONresult, "application/json");
        }

        public ActionResult getpcntemplatedata(int coid, int boid, int templateid)
        {
            productionplan objpcntemplate = new productionplan();
            DataSet dt = objpcntemplate.getpcntemplatedata(coid,boid,templateid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Forwards all ten values in order, including the unparsed date strings. reportid, pcnid,
        /// wrkstnid and stageid default to 0, and the dates default to empty strings.
        /// </summary>
        public ActionResult getpcncommonreportdata(int coid, int boid, int fyid, int userid,
          string fromdate = "", string todate = "",
          int reportid = 0, int pcnid = 0, int wrkstnid = 0, int stageid = 0)
        {
            productionplan objproper = new productionplan();
            DataSet dt = objproper.getpcncommonreportdata(coid, boid, fyid, userid, fromdate, todate, reportid, pcnid, wrkstnid, stageid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }



        /// <summary>
        /// Calls productionplan.getdispatchbomlist. id defaults to 0 and is passed last, after
        /// search.
        /// </summary>
        public ActionResult getdispatchbomdatalist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "", int id = 0)
        {
            productionplan objprod = new productionplan();
            DataSet dt = objprod.getdispatchbomlist(PageNumber, PageSize, sort, sortorder, coid, boid, search, id);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

       

        public ActionResult getcommonapidispatchbom(int coid, int boid)
        {
            productionplan objcommon = new productionplan();
            DataSet dt = objcommon.getcommonapidispatchbom(coid, boid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Takes a single array. Its dispatchteam_bom rows become one DataTable, which is saved
        /// through InsertUpdatedispatchbom with Entrytype and userid.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savedispatchbom(string Entrytype, string userid, string dispatchteam_bom_array)
        {
            var rowarray = JsonConvert.DeserializeObject<List<dispatchteam_bom>>(dispatchteam_bom_array);

            CommonFunctions lsttodt = new CommonFunctions();

            productionplan _dispatchteam_bom = new productionplan();


            DataTable itemmaster = lsttodt.ToDataTable<dispatchteam_bom>(rowarray);


            DataTable dt = _dispatchteam_bom.InsertUpdatedispatchbom(Entrytype, userid, itemmaster);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

       

        /// <summary>
        /// productionbomid is forwarded as a string, without parsing.
        /// </summary>
        public ActionResult getdispatchbomdata(int coid, int boid, string productionbomid)
        {
            productionplan objproper = new productionplan();
            DataSet dt = objproper.getdispatchbomdata(coid, boid, productionbomid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        public ActionResult getnestinglist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "", int id = 0)
        {
            productionplan objprod = new productionplan();
            DataSet dt = objprod.getnestinglist(PageNumber, PageSize, sort, sortorder, coid, boid, search, id);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        public ActionResult getcommonapinesting(int coid, int boid)
        {
            productionplan objproper = new productionplan();
            DataSet dt = objproper.getcommonapinesting(coid, boid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// The nesting header and detail arrays become two tables. InsertUpdatenesting receives the
        /// header table first, then the detail table.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savenesting(string Entrytype, string userid, string nestingheaderarray, string nestingdetailarray)
        {
            var rowarray = JsonConvert.DeserializeObject<List<nestingheadermodel>>(nestingheaderarray);

            var rowarrayy = JsonConvert.DeserializeObject<List<nestingdetailmodel>>(nestingdetailarray);

            CommonFunctions lsttodt = new CommonFunctions();

            productionplan _prductionplan = new productionplan();


            DataTable nestingheaderitems = lsttodt.ToDataTable<nestingheadermodel>(rowarray);

            DataTable nestingdetailitems = lsttodt.ToDataTable<nestingdetailmodel>(rowarrayy);


            DataTable dt = _prductionplan.InsertUpdatenesting(Entrytype, userid, nestingheaderitems, nestingdetailitems);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        public ActionResult getnestingdata(int coid, int boid, int fyid, string nestingid)
        {
            productionplan objproper = new productionplan();
            DataSet dt = objproper.getnestingdata(coid, boid, fyid, nestingid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Takes a single array. Its pcnjondept rows become one DataTable, which is passed with
        /// Entrytype and userid to InsertUpdatejondept.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savejondept(string Entrytype, string userid, string pcnjondeptarray)
        {
            var rowarray = JsonConvert.DeserializeObject<List<pcnjondept>>(pcnjondeptarray);

            CommonFunctions lsttodt = new CommonFunctions();

            productionplan _prductionplan = new productionplan();

            DataTable pcnjondeptarr = lsttodt.ToDataTable<pcnjondept>(rowarray);


            DataTable dt = _prductionplan.InsertUpdatejondept(Entrytype, userid, pcnjondeptarr);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Takes only string ids and no company or branch ids, and forwards both unparsed.
        /// </summary>
        public ActionResult getjondeptdata(string pcnid,string jontype)
        {
            productionplan objprod = new productionplan();
            DataSet dt = objprod.getjondeptdata(pcnid, jontype);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Unlike most save actions, this one has no HttpPost attribute, so it accepts any HTTP
        /// method, and it keeps the default request-body size limit. The header and detail arrays
        /// become pcnjon_hdr and pcnjon_dtl tables, passed header first.
        /// </summary>
        public ActionResult savepcnjon(string Entrytype, string userid, string headerarray, string detailarray)
        {
            var rowarray = JsonConvert.DeserializeObject<List<pcnjon_hdr>>(headerarray);

            var rowarrayy = JsonConvert.DeserializeObject<List<pcnjon_dtl>>(detailarray);

            CommonFunctions lsttodt = new CommonFunctions();

            productionplan _prductionplan = new productionplan();


            DataTable pcnjonheaderitems = lsttodt.ToDataTable<pcnjon_hdr>(rowarray);

            DataTable pcnjondetailitems = lsttodt.ToDataTable<pcnjon_dtl>(rowarrayy);


            DataTable dt = _prductionplan.InsertUpdatepcnjon(Entrytype, userid, pcnjonheaderitems, pcnjondetailitems);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// pcnid and jonid are strings forwarded unparsed to getjondata.
        /// </summary>
        public ActionResult getjondata(string pcnid,string jonid)
        {
            productionplan objprod = new productionplan();
            DataSet dt = objprod.getjondata(pcnid, jonid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Header and detail job-order arrays become two tables, passed to
        /// productionplan.savepcnjoborder in that order. The DataTable it returns is what the
        /// response carries.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savepcnjoborder(string entrytype, string userid, string hdrarray, string dtlarray)
        {
            var rowarray = JsonConvert.DeserializeObject<List<pcnjoborderhdr>>(hdrarray);
            var rowarrayy = JsonConvert.DeserializeObject<List<pcnjoborderdtl>>(dtlarray);


            CommonFunctions lsttodt = new CommonFunctions();

            productionplan pcntemplate = new productionplan();


            DataTable hdrdataarray = lsttodt.ToDataTable<pcnjoborderhdr>(rowarray);
            DataTable dtldataarray = lsttodt.ToDataTable<pcnjoborderdtl>(rowarrayy);
            

            DataTable result = pcntemplate.savepcnjoborder(entrytype, userid, hdrdataarray,dtldataarray);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(result);
            return Content(JSONresult, "application/json");
        }

        public ActionResult getprodjoborderdata(int coid, int boid, int pcnid)
        {
            productionplan objproper = new productionplan();
            DataSet dt = objproper.getprodjoborderdata(coid,boid,pcnid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// PageSize defaults to 0 and sort to an empty string here, unlike the 20-row default in
        /// other list actions. status, fromdept and todept are extra filters, forwarded unchanged.
        /// </summary>
        public ActionResult getjoborderlist(int coid, int boid, int PageNumber = 1, int PageSize = 0, string sort = "", string sortorder = "desc", string search = "", string status = "", int fromdept = 0, int todept = 0)
        {
            productionplan objpcntemplate = new productionplan();
            DataSet dt = objpcntemplate.getjoborderlist(coid, boid, PageNumber, PageSize, sort, sortorder, search, status, fromdept, todept);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }


        #region "WORKSTATION PRIORITY"
        /// <summary>
        /// stageid and workstationid default to 0 when omitted, and both are passed through to
        /// getworkstationprioritywise.
        /// </summary>
        public ActionResult getworkstationprioritywise(int coid, int boid, int stageid = 0, int workstationid = 0)
        {
            productionplan _production = new productionplan();
            DataSet dt = _production.getworkstationprioritywise(coid, boid, stageid ,workstationid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }  

        public ActionResult getworkstationnextavailability(int coid, int boid, int stageid = 0, int workstationid = 0)
        {
            productionplan objprodplan = new productionplan();
            DataSet dt = objprodplan.getworkstationnextavailability(coid, boid, stageid ,workstationid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// workstationid has no default here, so a request without it binds 0.
        /// </summary>
        public ActionResult getprioritywiseworkstationnextavailability(int coid, int boid, int workstationid)
        {
            productionplan objprodplan = new productionplan();
            DataSet dt = objprodplan.getprioritywiseworkstationnextavailability(coid, boid ,workstationid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Takes only the priority array, with no entrytype or userid. It has no HttpPost
        /// attribute, so any HTTP method reaches it. The converted table is the only argument to
        /// savewrkstnpriority.
        /// </summary>
        public ActionResult savewrkstnpriority(string headerarray)
        {
            var rowarray = JsonConvert.DeserializeObject<List<wrkstnpriority>>(headerarray);
            
            CommonFunctions lsttodt = new CommonFunctions();
            productionplan _production = new productionplan();
            DataTable wrkstnpriorityhdr = lsttodt.ToDataTable<wrkstnpriority>(rowarray);
           
            DataTable dt = _production.savewrkstnpriority(wrkstnpriorityhdr);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }
        #endregion

        #region "MONTHLY PRODUCTION REPORT"
        /// <summary>
        /// fromdate and todate are required strings here, with no defaults, and are forwarded
        /// unparsed with teamid.
        /// </summary>
        public ActionResult getmonthlyproductionreportdata(int coid, int boid,string fromdate,string todate,int teamid)
        {
            productionplan _production = new productionplan();
            DataSet dt = _production.getmonthlyproductionreportdata(coid, boid,fromdate,todate,teamid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// wstsnid is forwarded before the date strings, matching the order of the business
        /// method's parameters.
        /// </summary>
        public ActionResult getmonthlyproductionreportdatawstsnwise(int coid, int boid, int wstsnid, string fromdate, string todate)
        {
            productionplan _production = new productionplan();
            DataSet dt = _production.getmonthlyproductionreportdatawstsnwise(coid, boid, wstsnid,fromdate,todate);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        public ActionResult getmonthlyproductionreportdatapcnwise(int coid, int boid, int pcnid)
        {
            productionplan _production = new productionplan();
            DataSet dt = _production.getmonthlyproductionreportdatapcnwise(coid, boid, pcnid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }
        #endregion

        #region CALENDAR
        /// <summary>
        /// year is an int, and workstnid defaults to 0 when omitted.
        /// </summary>
        public ActionResult getcommonapiworkstationcalendarprod(int coid, int boid,int year,int workstnid=0)
        {
            productionplan objptodplannew = new productionplan();
            DataSet dt = objptodplannew.getcommonapiworkstationcalendarprod(coid, boid,year,workstnid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// Converts the workstation calendar rows and the week-rest rows into two DataTables and
        /// saves them together with the user id and the isreschedule text. ToDataTable is called
        /// here with its element type inferred from each list. isreschedule stays a string, so any
        /// value reaches the business layer unchanged.
        /// </summary>
        [HttpPost]
        public ActionResult saveprodworkstationcalendar(string UserId, string hdrarray, string weekrestarray, string isreschedule)
        {
            try
            {
                productionplan pplan = new productionplan();

                List<workstationcalendar> hd = JsonConvert.DeserializeObject<List<workstationcalendar>>(hdrarray);
                List<weekrestcalendar> weekdt = JsonConvert.DeserializeObject<List<weekrestcalendar>>(weekrestarray);

                CommonFunctions lsttodt = new CommonFunctions();

                DataTable headerdt = lsttodt.ToDataTable(hd);
                DataTable weekresdt = lsttodt.ToDataTable(weekdt);

                DataTable result = pplan.saveprodworkstationcalendar(UserId, headerdt, weekresdt, isreschedule);
                string JSONresult;
                JSONresult = string.Empty;
                JSONresult = JsonConvert.SerializeObject(result);
                return Content(JSONresult, "application/json");
            }
            catch (Exception)
            {

                // throw; rethrows the caught exception with its original stack trace. Nothing is
                // logged or cleaned up before the exception propagates.
                throw;
            }
        }
        #endregion

        #region DISPATCH PACKING LIST

        /// <summary>
        /// PageNumber, PageSize, sort and sortorder have no defaults, so omitted values bind 0 or
        /// null. Only search defaults to an empty string.
        /// </summary>
        [HttpGet]
        public ActionResult getdispatchpackinglist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "")
        {
            productionplan objprod = new productionplan();
            DataSet dt = objprod.getdispatchpackinglist(PageNumber, PageSize, sort, sortorder, coid, boid, search);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// customerid is a string and is forwarded unparsed with coid, boid and fyid.
        /// </summary>
        [HttpGet]
        public ActionResult getcustwolist(int coid, int boid, int fyid, string customerid)
        {
            productionplan objprod = new productionplan();
            DataSet dt = objprod.getcustwolist(coid, boid,fyid,customerid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// woid is taken as a string here, unlike the int woid in getcustomerorderitems.
        /// </summary>
        [HttpGet]
        public ActionResult getwoitemlist(int coid, int boid, string woid)
        {
            productionplan objprod = new productionplan();
            DataSet dt = objprod.getwoitemlist(coid, boid, woid);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        [HttpGet]
        public ActionResult getdispatchpackinglistdata(int coid, int boid, string id)
        {
            productionplan objprod = new productionplan();
            DataSet dt = objprod.getdispatchpackinglistdata(coid, boid,id);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }

        /// <summary>
        /// This is the only save action that uses the lsttodt field instead of a local
        /// CommonFunctions instance. The header and detail packing-list arrays become two
        /// DataTables, passed header first to savedispatchpackinglist.
        /// </summary>
        [HttpPost]
        public ActionResult savedispatchpackinglist(string Entrytype, string UserId, string hdrarray, string dtlarray)
        {
            productionplan objprod = new productionplan();

            var hdrrowarray = JsonConvert.DeserializeObject<List<hdrdispatchpackinglistmodel>>(hdrarray);

            var dtlrowarray = JsonConvert.DeserializeObject<List<dtldispatchpackinglistmodel>>(dtlarray);

            DataTable hdr = lsttodt.ToDataTable<hdrdispatchpackinglistmodel>(hdrrowarray);
            DataTable dtl = lsttodt.ToDataTable<dtldispatchpackinglistmodel>(dtlrowarray);

            DataTable dt = objprod.savedispatchpackinglist(Entrytype, UserId, hdr, dtl);
            string JSONresult;
            JSONresult = string.Empty;
            JSONresult = JsonConvert.SerializeObject(dt);
            return Content(JSONresult, "application/json");
        }



        #endregion



    }
}
