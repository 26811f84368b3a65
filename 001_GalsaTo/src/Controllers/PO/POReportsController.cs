/*
 * Serves purchase-order, indent and stock reports as JSON over HTTP GET. Each report action
 * creates a fresh POReport, passes its query parameters straight through, serializes the result
 * with Newtonsoft.Json and returns it as application/json content. Four actions turn a two-table
 * DataSet into a list of header objects, each with nested detail rows and quantity totals. Table 0
 * supplies the groups and Table 1 the lines, joined by filtering Table 1 on each group's id. Two
 * export actions build an Excel workbook from a fixed in-memory UserInfo list. One saves it under
 * the web root and returns its URL in a DemoResponse; the other streams it back as a file
 * download.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using GalsaTo.BusinessLayer.PO;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GalsaTo.Controllers.PO
{
    /// <summary>
    /// Token replacement turns this into paths such as api/PO/POReports/getsupplierwisepo, with the
    /// controller name minus its suffix and the method name as written.
    /// </summary>
    [Route("api/PO/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    [ApiController]
    [Produces("application/json")]
    public class POReportsController : ControllerBase
    {
        /// <summary>
        /// Read only by Export, to locate the web root folder where the workbook is written.
        /// </summary>
        private readonly IHostingEnvironment _hostingEnvironment;
        public POReportsController(IHostingEnvironment hostingEnvironment)
        {
            _hostingEnvironment = hostingEnvironment;
        }
        /// <summary>
        /// Groups order lines by supplier. Table 0 rows give the supplier id in column 0 and its
        /// name in column 1. Table 1 rows carry a suplid column and nine leading columns: indent
        /// number, date, department, item, unit, then ordered, approved, write-off and pending
        /// quantities in columns 5 to 8.
        /// </summary>
        [HttpGet]
        public ActionResult getsupplierwisepo(int coid, int boid, string accountid, string fromdate, string todate, int fyid, string type,string selecttype="")
        {
            POReport _POReport = new POReport();

            // selecttype is an empty string when the query omits it; the other parameters are
            // forwarded unchanged.
            var userdetails = _POReport.getspwisepo(coid, boid, accountid, fromdate, todate, fyid, type, selecttype);
            List<header> head = new();
            List<detail> detaillist = new();
            // Select with no filter returns every row of the group table; an empty table yields an
            // empty JSON array.
            DataRow[] allheader = userdetails.Tables[0].Select();
            foreach (DataRow item1 in allheader)
            {
                // The group id is inserted into a DataTable filter expression as written, so an id
                // of 12 gives "suplid= 12". The value must parse as a literal comparable with the
                // suplid column.
                string filter = "suplid= " + item1.ItemArray[0];
                DataRow[] datadetail = userdetails.Tables[1].Select(filter);
                // A new list per group, so each header owns only its own lines; the list created
                // before the loop is never returned.
                detaillist = new();
                // All four totals restart at zero for each group. A group with no matching lines
                // still produces a header, with an empty detail list and every sum "0".
                decimal totalsum = 0;
                decimal totalsum1 = 0;
                decimal totalsum2 = 0;
                decimal totalsum3 = 0;
                foreach (DataRow item in datadetail)
                {
                    detaillist.Add(new detail { 
                        indentnumber = item.ItemArray[0].ToString(),
                        indentdate = item.ItemArray[1].ToString(),
                        department = item.ItemArray[2].ToString(),
                        itemname = item.ItemArray[3].ToString(),
                        uom = item.ItemArray[4].ToString(),
                        quantityordered = item.ItemArray[5].ToString(),
                        quantityapproved = item.ItemArray[6].ToString(),
                        quantitywoff = item.ItemArray[7].ToString(),
                        quantitypending = item.ItemArray[8].ToString()
                    });
                    // Each quantity cell goes to text and back through Convert.ToDecimal, which
                    // uses the current culture. A cell whose text is not a number, such as an
                    // empty string from a DBNull, makes this throw a FormatException and fails the
                    // request.
                    totalsum += Convert.ToDecimal(item.ItemArray[5].ToString());
                    totalsum1 += Convert.ToDecimal(item.ItemArray[6].ToString());
                    // Column 8 (pending) feeds totalsum2 and column 7 (write-off) feeds totalsum3,
                    // matching sumpendingqty and sumwoffqty below.
                    totalsum2 += Convert.ToDecimal(item.ItemArray[8].ToString());
                    totalsum3 += Convert.ToDecimal(item.ItemArray[7].ToString());
                }

                // The totals are formatted as decimal strings that keep the largest scale among
                // the inputs: lines of 10.50 and 5 give sumorderedqty "15.50". sumrecvdqty is
                // taken from the approved column.
                head.Add(new header
                {
                    ID = item1.ItemArray[0].ToString(),
                    accounthead = item1.ItemArray[1].ToString(),


                    sumorderedqty = totalsum.ToString(),
                    sumrecvdqty = totalsum1.ToString(),
                    sumpendingqty = totalsum2.ToString(),
                    sumwoffqty = totalsum3.ToString(),
                    detailaccount = detaillist
                });

            }


            string details = string.Empty;
            // Newtonsoft keeps the declared property names and writes unset properties as null, so
            // itemname appears as null in this report.
            details = Newtonsoft.Json.JsonConvert.SerializeObject(head);
            return Content(details, "application/json");
        }



        /// <summary>
        /// Same reshaping as getsupplierwisepo, but it groups on Table 1's itemid column and fills
        /// the header's itemname instead of accounthead.
        /// </summary>
        [HttpGet]
        public ActionResult getitemwisepo(int coid, int boid, string itemid, string fromdate, string todate, int fyid,string type)
        {
            POReport _POReport = new POReport();

            var userdetails = _POReport.getitemwisepo(coid, boid, itemid, fromdate, todate, fyid,type);
            List<header> head = new();
            List<detail> detaillist = new();
            DataRow[] allheader = userdetails.Tables[0].Select();
            foreach (DataRow item1 in allheader)
            {
                // Table 1 must expose an itemid column; the group id comes from column 0 of Table
                // 0, as in the supplier report.
                string filter = "itemid= " + item1.ItemArray[0];
                DataRow[] datadetail = userdetails.Tables[1].Select(filter);
                detaillist = new();
                decimal totalsum = 0;
                decimal totalsum1 = 0;
                decimal totalsum2 = 0;
                decimal totalsum3 = 0;
                foreach (DataRow item in datadetail)
                {
                    detaillist.Add(new detail
                    {
                        indentnumber = item.ItemArray[0].ToString(),
                        indentdate = item.ItemArray[1].ToString(),
                        department = item.ItemArray[2].ToString(),
                        itemname = item.ItemArray[3].ToString(),
                        uom = item.ItemArray[4].ToString(),
                        quantityordered = item.ItemArray[5].ToString(),
                        quantityapproved = item.ItemArray[6].ToString(),
                        quantitywoff = item.ItemArray[7].ToString(),
                        quantitypending = item.ItemArray[8].ToString()
                    });
                    // Totals come from the same columns 5 to 8 as the supplier report, with
                    // pending (8) and write-off (7) again crossed into totalsum2 and totalsum3.
                    totalsum += Convert.ToDecimal(item.ItemArray[5].ToString());
                    totalsum1 += Convert.ToDecimal(item.ItemArray[6].ToString());
                    totalsum2 += Convert.ToDecimal(item.ItemArray[8].ToString());
                    totalsum3 += Convert.ToDecimal(item.ItemArray[7].ToString());
                }

                head.Add(new header
                {
                    ID = item1.ItemArray[0].ToString(),
                    itemname = item1.ItemArray[1].ToString(),


                    sumorderedqty = totalsum.ToString(),
                    sumrecvdqty = totalsum1.ToString(),
                    sumpendingqty = totalsum2.ToString(),
                    sumwoffqty = totalsum3.ToString(),
                    detailaccount = detaillist
                });

            }


            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(head);
            return Content(details, "application/json");
        }

        /// <summary>
        /// Groups indent lines by indentor. The detail rows here have a different layout: the
        /// indent id sits in column 0, column 1 is not read, and the named fields occupy columns 2
        /// to 10.
        /// </summary>
        [HttpGet]
        public ActionResult getindetorwiseindent(int coid, int boid, string indentorid, string fromdate, string todate, int fyid, string type)
        {
            POReport _POReport = new POReport();

            // The final argument to POReport.getindentorwiseindent is always an empty string from
            // this route.
            var userdetails = _POReport.getindentorwiseindent(coid, boid, indentorid, fromdate, todate, fyid, type,"");
            List<header> head = new();
            List<detail> detaillist = new();
            DataRow[] allheader = userdetails.Tables[0].Select();
            foreach (DataRow item1 in allheader)
            {
                // Table 1 must expose an indentorid column matching the ids in column 0 of Table
                // 0.
                string filter = "indentorid= " + item1.ItemArray[0];
                DataRow[] datadetail = userdetails.Tables[1].Select(filter);
                detaillist = new();
                decimal totalsum = 0;
                decimal totalsum1 = 0;
                decimal totalsum2 = 0;
                decimal totalsum3 = 0;
                foreach (DataRow item in datadetail)
                {
                    // This is the only report that fills indentid; the other grouped reports leave
                    // it null in the JSON.
                    detaillist.Add(new detail
                    {
                        indentid = item.ItemArray[0].ToString(),
                        indentnumber = item.ItemArray[2].ToString(),
                        indentdate = item.ItemArray[3].ToString(),
                        department = item.ItemArray[4].ToString(),
                        itemname = item.ItemArray[5].ToString(),
                        uom = item.ItemArray[6].ToString(),
                        quantityordered = item.ItemArray[7].ToString(),
                        quantityapproved = item.ItemArray[8].ToString(),
                        quantitywoff = item.ItemArray[9].ToString(),
                        quantitypending = item.ItemArray[10].ToString()
                    });
                    // Totals read the shifted columns: ordered 7, approved 8, pending 10 and
                    // write-off 9.
                    totalsum += Convert.ToDecimal(item.ItemArray[7].ToString());
                    totalsum1 += Convert.ToDecimal(item.ItemArray[8].ToString());
                    totalsum2 += Convert.ToDecimal(item.ItemArray[10].ToString());
                    totalsum3 += Convert.ToDecimal(item.ItemArray[9].ToString());
                }

                // The indentor's name from column 1 of the group row goes into accounthead, the
                // same field the supplier report uses.
                head.Add(new header
                {
                    ID = item1.ItemArray[0].ToString(),
                    accounthead = item1.ItemArray[1].ToString(),


                    sumorderedqty = totalsum.ToString(),
                    sumrecvdqty = totalsum1.ToString(),
                    sumpendingqty = totalsum2.ToString(),
                    sumwoffqty = totalsum3.ToString(),
                    detailaccount = detaillist
                });

            }


            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(head);
            return Content(details, "application/json");
        }

        /// <summary>
        /// Calls the same POReport.getitemwisepo method and applies the same item grouping as
        /// getitemwisepo, so both routes return the same JSON for the same arguments.
        /// </summary>
        [HttpGet]
        public ActionResult getitemwiseindent(int coid, int boid, string itemid, string fromdate, string todate, int fyid, string type)
        {
            POReport _POReport = new POReport();

            var userdetails = _POReport.getitemwisepo(coid, boid, itemid, fromdate, todate, fyid, type);
            List<header> head = new();
            List<detail> detaillist = new();
            DataRow[] allheader = userdetails.Tables[0].Select();
            foreach (DataRow item1 in allheader)
            {
                string filter = "itemid= " + item1.ItemArray[0];
                DataRow[] datadetail = userdetails.Tables[1].Select(filter);
                detaillist = new();
                decimal totalsum = 0;
                decimal totalsum1 = 0;
                decimal totalsum2 = 0;
                decimal totalsum3 = 0;
                foreach (DataRow item in datadetail)
                {
                    detaillist.Add(new detail
                    {
                        indentnumber = item.ItemArray[0].ToString(),
                        indentdate = item.ItemArray[1].ToString(),
                        department = item.ItemArray[2].ToString(),
                        itemname = item.ItemArray[3].ToString(),
                        uom = item.ItemArray[4].ToString(),
                        quantityordered = item.ItemArray[5].ToString(),
                        quantityapproved = item.ItemArray[6].ToString(),
                        quantitywoff = item.ItemArray[7].ToString(),
                        quantitypending = item.ItemArray[8].ToString()
                    });
                    totalsum += Convert.ToDecimal(item.ItemArray[5].ToString());
                    totalsum1 += Convert.ToDecimal(item.ItemArray[6].ToString());
                    totalsum2 += Convert.ToDecimal(item.ItemArray[8].ToString());
                    totalsum3 += Convert.ToDecimal(item.ItemArray[7].ToString());
                }

                head.Add(new header
                {
                    ID = item1.ItemArray[0].ToString(),
                    itemname = item1.ItemArray[1].ToString(),


                    sumorderedqty = totalsum.ToString(),
                    sumrecvdqty = totalsum1.ToString(),
                    sumpendingqty = totalsum2.ToString(),
                    sumwoffqty = totalsum3.ToString(),
                    detailaccount = detaillist
                });

            }


            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(head);
            return Content(details, "application/json");
        }

        /// <summary>
        /// The filters default to empty strings and reportid to "4" when omitted. Whatever
        /// POReport.getPOReportdata returns is serialized as it is, without reshaping.
        /// </summary>
        [HttpGet]
        public ActionResult getporeportdata(int coid, int boid, int fyid,string fromdate, string todate,string status = "",string partyid = "", string itemid = "" , string reportid = "4")
        {
            POReport _POReport = new POReport();

            var userdetails = _POReport.getPOReportdata(coid, boid, fyid, fromdate,todate,status, partyid, itemid, reportid);
           
            
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }

        [HttpGet]
        public ActionResult getpofollowupAnalysisReport(int coid, int boid, int fyid, string fromdate, string todate)
        {
            POReport _POReport = new POReport();

            // Only the company, branch, financial year and date range reach the follow-up
            // analysis; the result is serialized unchanged.
            var userdetails = _POReport.getpofollowupAnalysisReport(coid, boid, fyid, fromdate, todate);


            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }

        [HttpGet]
        public ActionResult getpoleonleadtimeReport(int coid, int boid, int fyid, string fromdate, string todate)
        {
            POReport _POReport = new POReport();

            // Passes the same five arguments to the lead-time report and returns its result as
            // JSON.
            var userdetails = _POReport.getpoleonleadtimeReport(coid, boid, fyid, fromdate, todate);


            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }
        [HttpGet]
        public ActionResult getposkipedfollowupReport(int coid, int boid, int fyid, string fromdate, string todate)
        {
            POReport _POReport = new POReport();

            // Same pass-through pattern as the other follow-up reports, with the same five
            // arguments.
            var userdetails = _POReport.getposkipedfollowupReport(coid, boid, fyid, fromdate, todate);
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }


        /// <summary>
        /// The dates are null and custid and itemid are 0 when the query leaves them out; status
        /// has no default.
        /// </summary>
        [HttpGet]
        public ActionResult getporegisterdata(int coid, int boid, int fyid,string status,string fromdate =null, string todate = null, long custid =0, long itemid = 0)
        {
            POReport _POReport = new POReport();

            var userdetails = _POReport.getporegister(coid, boid, fyid, status, fromdate, todate, custid, itemid);


            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }
        [HttpGet]
        public ActionResult getitemswithvendorname(int coid, int boid, int fyid)
        {
            POReport _POReport = new POReport();

            // Takes only company, branch and financial year; no date range is applied here.
            var userdetails = _POReport.getitemswithvendorname(coid, boid, fyid);

            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }
        [HttpGet]
        public ActionResult getitemswithoutpriority(int coid, int boid, int fyid)
        {
            POReport _POReport = new POReport();

            // Same three-argument pass-through as getitemswithvendorname.
            var userdetails = _POReport.getitemswithoutpriority(coid, boid, fyid);

            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }

        [HttpGet]
        public ActionResult getsuppwisemonthlypurchasereport(int coid, int boid, int fyid)
        {
            POReport _POReport = new POReport();

            // Same three-argument pass-through; any month grouping is left to POReport.
            var userdetails = _POReport.getsuppwisemonthlypurchasereport(coid, boid, fyid);

            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }
        /// <summary>
        /// The dates are null and itemid and storeid are 0 when omitted from the query.
        /// </summary>
        [HttpGet]
        public ActionResult getstockstatus(int coid, int boid, int fyid, string fromdate = null  , string todate = null , long itemid = 0, long storeid = 0)
        {
            POReport _POReport = new POReport();

            var userdetails = _POReport.getstockstatus(coid, boid, fyid, fromdate, todate, itemid, storeid);

            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }
        [HttpGet]
        public ActionResult getrejectionreport(int coid, int boid, int fyid, string fromdate = null, string todate = null  )
        {
            POReport _POReport = new POReport();

            // The dates are null when the query leaves them out.
            var userdetails = _POReport.getrejectionreport(coid, boid, fyid, fromdate, todate);

            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }
        /// <summary>
        /// withstock, storeid and categoryid have no defaults; the dates fall back to null.
        /// </summary>
        [HttpGet]
        public ActionResult getstockstatusforstore(int coid, int boid, int fyid, int withstock, int storeid, string categoryid, string fromdate = null, string todate = null )
        {
            POReport _POReport = new POReport();

            var userdetails = _POReport.getstockstatusforstore(coid, boid, fyid, withstock, storeid, categoryid, fromdate, todate);
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }
        /// <summary>
        /// Takes the same parameters as getstockstatusforstore but calls the year-opening variant
        /// of the stock query.
        /// </summary>
        [HttpGet]
        public ActionResult getstockstatusforstorewithyearopening(int coid, int boid, int fyid, int withstock, int storeid, string categoryid, string fromdate = null, string todate = null)
        {
            POReport _POReport = new POReport();

            var userdetails = _POReport.getstockstatusforstorewithyearopening(coid, boid, fyid, withstock, storeid, categoryid, fromdate, todate);
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }

        [HttpGet]
        public ActionResult getitemwiseblankrecd(int coid, int boid, int fyid, string fromdate = null, string todate = null)
        {
            POReport _POReport = new POReport();

            // The dates are null when omitted.
            var userdetails = _POReport.getitemwiseblankrecd(coid, boid, fyid, fromdate, todate);
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }
        /// <summary>
        /// showclosing and showall arrive as strings and are null when absent; they are forwarded
        /// without parsing.
        /// </summary>
        [HttpGet]
        public ActionResult getstockstatusforallstore(int coid, int boid, int fyid, int withstock, string categoryid, string fromdate = null, string todate = null,string showclosing = null , string showall = null)
        {
            POReport _POReport = new POReport();

            var userdetails = _POReport.getstockstatusforallstore(coid, boid, fyid, withstock, categoryid, fromdate, todate, showclosing, showall); ;
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }
        [HttpGet]
        public ActionResult getdiestockstatus(int coid, int boid, int fyid, int statusid)
        {
            POReport _POReport = new POReport();

            // statusid is passed as given, with no default.
            var userdetails = _POReport.getdiestockstatus(coid, boid, fyid,statusid);
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }
        [HttpGet]
        public ActionResult getdieblankhistory(int coid, int boid, int fyid, string arnumber)
        {
            POReport _POReport = new POReport();

            // arnumber is forwarded unchanged and is null if missing from the query.
            var userdetails = _POReport.getdieblankhistory(coid, boid, fyid, arnumber);
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }

        /// <summary>
        /// subcostcenterid falls back to 0 and the dates to null; the other filters have no
        /// defaults.
        /// </summary>
        [HttpGet]
        public ActionResult getconsumptionreport(int coid, int boid, int fyid, int withstock, int costcenter, int storeid, string categoryid, string fromdate = null, string todate = null , int subcostcenterid = 0)
        {
            POReport _POReport = new POReport();
           
            var userdetails = _POReport.getconsumptionreport(coid, boid, fyid, withstock, costcenter, storeid, categoryid, fromdate, todate, subcostcenterid);
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }

        [HttpGet]
        public ActionResult getstockstatusclosingonly(int coid, int boid, int fyid, int withstock,string categoryid, string fromdate = null, string todate = null)
        {
            POReport _POReport = new POReport();

            // Closing-only stock variant. It takes no store or display flags, only the category
            // and the date range.
            var userdetails = _POReport.getstockstatusclosingonly(coid, boid, fyid, withstock, categoryid, fromdate, todate);
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }
        /// <summary>
        /// Unlike most actions, company, branch and financial year come in here as strings and are
        /// passed on unparsed, together with userid.
        /// </summary>
        [HttpGet]
        public ActionResult getindentorlist(string coid, string boid, string fyid, string userid)
        {
            POReport _POReport = new POReport();
            
            var userdetails = _POReport.getindentorlist(coid, boid, fyid, userid);
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }

        /// <summary>
        /// coid and boid are strings here while fyid is an int; itemcategoryid is 0 when omitted.
        /// </summary>
        [HttpGet]
        public ActionResult getitemwiseminmaxrolreoport(string coid, string boid, int fyid, string type, int itemcategoryid = 0)
        {
            POReport _POReport = new POReport();
           
            var userdetails = _POReport.getitemwiseminmaxrolreoport(coid, boid, fyid, type, itemcategoryid);
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }
        /// <summary>
        /// issued is a string flag and deptid an int, and both are required; the dates fall back to
        /// null.
        /// </summary>
        [HttpGet]
        public ActionResult getrequisitiondetailreoport(string coid, string boid, int fyid, string issued, int deptid,string categoryid,string fromdate = null, string todate = null)
        {
            POReport _POReport = new POReport();
           
            var userdetails = _POReport.getrequisitiondetailreoport(coid, boid, fyid, issued, deptid, categoryid, fromdate, todate);
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }
        /// <summary>
        /// Same parameter list as the requisition report, routed to the issuance query.
        /// </summary>
        [HttpGet]
        public ActionResult getissuancedetailreoport(string coid, string boid, int fyid, string issued, int deptid, string categoryid, string fromdate = null, string todate = null)
        {
            POReport _POReport = new POReport();
           
            var userdetails = _POReport.getissuancedetailreoport(coid, boid, fyid, issued, deptid, categoryid, fromdate, todate);
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }
        /// <summary>
        /// storeid and showblnonly are 0 when omitted and are passed as ints.
        /// </summary>
        [HttpGet]
        public ActionResult getStockTrfkReqdata(string coid, string boid, int fyid,string fromdate = null, string todate = null, int storeid = 0, int showblnonly = 0)
        {
            POReport _POReport = new POReport();
           
            var userdetails = _POReport.getStockTrfkReqdata(coid, boid, fyid, fromdate, todate,storeid , showblnonly);
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }

        /// <summary>
        /// days has no default and is forwarded as given; categoryid falls back to 0.
        /// </summary>
        [HttpGet]
        public ActionResult getnonmovingstock(string coid, string boid, int fyid, int days , int categoryid = 0)
        {
            POReport _POReport = new POReport();
           
            var userdetails = _POReport.getnonmovingstock(coid, boid, fyid, days, categoryid);
            string details = string.Empty;
            details = Newtonsoft.Json.JsonConvert.SerializeObject(userdetails);
            return Content(details, "application/json");
        }

        /// <summary>
        /// The action template is appended to the controller route, which already contains
        /// [action], so the path becomes api/PO/POReports/Export/export.
        /// </summary>
        [HttpGet("export")]
        public async Task<DemoResponse<string>> Export(CancellationToken cancellationToken)
        {
            // The workbook is written into the web root, so the method needs a configured web root
            // path.
            var folder = _hostingEnvironment.WebRootPath;

            // The millisecond timestamp makes the name differ between calls that do not land in
            // the same millisecond.
            var excelName = $"UserList-{DateTime.Now:yyyyMMddHHmmssfff}.xlsx";

            // The URL uses the caller's scheme and host and names the file at the site root.
            var downloadUrl = $"{Request.Scheme}://{Request.Host}/{excelName}";

            var file = new FileInfo(Path.Combine(folder, excelName));

            // A clash is only possible within one millisecond. The old file is deleted so the
            // package starts a new workbook instead of opening the existing one, and FileInfo is
            // recreated because the old instance keeps its cached Exists state.
            if (file.Exists)
            {
                file.Delete();
                file = new FileInfo(Path.Combine(folder, excelName));
            }

            // Makes the rest of the method run as a continuation after the action has yielded.
            await Task.Yield();

           

            // The exported rows are fixed: two UserInfo records, not report data.
            var list = new List<UserInfo>()
            {
                new UserInfo{UserName = "demo_user_one", Age = 18},
                new UserInfo{UserName = "demo_user_two",Age = 20}
            };

            using (var package = new OfficeOpenXml.ExcelPackage(file))
            {
                var workSheet = package.Workbook.Worksheets.Add("Sheet1");

                // With the header flag set, row 1 holds the property names UserName and Age, and
                // rows 2 and 3 hold the two records.
                workSheet.Cells.LoadFromCollection(list, true);

                package.Save();
            }

            // Code 0 with message "OK" is returned once the file has been saved; the URL goes in
            // Data.
            return DemoResponse<string>.GetResult(0, "OK", downloadUrl);
        }

        /// <summary>
        /// Same workbook as Export, but it is returned in the response body and nothing is written
        /// to disk.
        /// </summary>
        [HttpGet("exportv2")]
        public async Task<IActionResult> ExportV2(CancellationToken cancellationToken)
        {
            await Task.Yield();

          

            var list = new List<UserInfo>()
            {
                new UserInfo{UserName = "demo_user_one", Age = 18},
                new UserInfo{UserName = "demo_user_two",Age = 20}
            };

            // The stream is left open on purpose, because the returned file result reads it after
            // this method returns.
            var stream = new MemoryStream();

            using (var package = new OfficeOpenXml.ExcelPackage(stream))
            {
                var workSheet = package.Workbook.Worksheets.Add("Sheet1");

                workSheet.Cells.LoadFromCollection(list, true);

                package.Save();
            }

            // Saving leaves the stream positioned at its end; without rewinding, the response body
            // would be empty.
            stream.Position = 0;
            var excelName = $"UserList-{DateTime.Now:yyyyMMddHHmmssfff}.xlsx";

            // The spreadsheet MIME type plus a file name makes the response an attachment download
            // named like the Export file.
            return File(stream, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", excelName);
        }
    }

    /// <summary>
    /// Group row shared by the three grouped shapes. Supplier and indentor reports set accounthead,
    /// item reports set itemname, and the sums are preformatted decimal strings.
    /// </summary>
    public class header
    {
        public string ID { get; set; }
        public string accounthead { get; set; }
        public string sumorderedqty { get; set; }
        public string sumrecvdqty { get; set; }
        public string sumpendingqty { get; set; }
        public string sumwoffqty { get; set; }
        public string itemname { get; set; }
        public List<detail> detailaccount { get; set; }
    }
    /// <summary>
    /// One line of a group. Every quantity is kept as the cell's text, exactly as read from the
    /// DataRow.
    /// </summary>
    public class detail
    {
        public string indentid { get; set; }
        public string indentnumber { get; set; }
        public string indentdate { get; set; }
        public string department { get; set; }
        public string itemname { get; set; }
        public string uom { get; set; }
        public string quantityordered { get; set; }
        public string quantityapproved { get; set; }
        public string quantitywoff { get; set; }
        public string quantitypending { get; set; }
    }

    /// <summary>
    /// Its two property names become the header row of the exported sheet.
    /// </summary>
    public class UserInfo
    {
        public string UserName { get; set; }
        public int Age { get; set; }
    }

    /// <summary>
    /// Result envelope returned by Export, carrying a numeric code, a message and an optional
    /// payload.
    /// </summary>
    public class DemoResponse<T>
    {
        public int Code { get; set; }
        public string Msg { get; set; }
        /// <summary>
        /// Data is left as default(T), which is null for reference types, when GetResult is called
        /// without it.
        /// </summary>
        public T? Data { get; set; }

        /// <summary>
        /// Factory for the envelope; Export passes 0, "OK" and the download URL.
        /// </summary>
        public static DemoResponse<T> GetResult(int code, string msg, T? data = default)
        {
            return new DemoResponse<T>
            {
                Code = code,
                Msg = msg,
                Data = data
            };
        }
    }
}
