/*
 * Serves the quote marketing dashboard as chart-ready JSON. Each public action builds a Dashboard,
 * asks it for a DataSet filtered by the same six request parameters, and reads the rows by column
 * position into plain lists. The lists are packed into Piechart or Barchart objects holding labels
 * and datasets, and serialized with Newtonsoft into a JSON array with one element. AddNodes
 * separately turns a flat DataTable of id/parentid rows into a nested bsegmentmodel tree. No state
 * is shared between requests; every action creates its own Dashboard.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GalsaTo.BusinessLayer.Marketing;
using Microsoft.AspNetCore.Cors;
using System.Dynamic;
using Microsoft.AspNetCore.Mvc.Razor;

namespace GalsaTo.Controllers.Quote
{
    /// <summary>
    /// Because the class name has no Controller suffix, the [controller] token is the full class
    /// name, giving URLs such as api/Quote/MarketingDashboard/Piechart.
    /// </summary>
    [Produces("application/json")]
    [Route("api/Quote/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    public class MarketingDashboard : Controller
    {
        /// <summary>
        /// Builds one node per selected row and attaches every descendant found in theDt by
        /// matching parentid to the node's id. Each row's direct children are handled here, and the
        /// grandchildren and deeper levels come from the recursive call, so a parent with no
        /// children gets an empty child list rather than null.
        /// </summary>
        private List<bsegmentmodel> AddNodes(DataRow[] theSelectedRows, DataTable theDt)
        {
            List<bsegmentmodel> theData = new List<bsegmentmodel>();
            List<bsegmentmodel> theData1 = new List<bsegmentmodel>();
            List<bsegmentmodel> theData2 = new List<bsegmentmodel>();
            foreach (DataRow dr in theSelectedRows)
            {
                // DataTable.Select filter; it needs a column named parentid and an id in column 0
                // that reads as a literal in the filter expression.
                string stringDr = "parentid = " + dr.ItemArray[0];

                DataRow[] foundRows1 = theDt.Select(stringDr);

                theData1 = new List<bsegmentmodel>();

                if (foundRows1.Length != 0)
                {


                    foreach (DataRow dr1 in foundRows1)
                    {
                        string stringDr1 = "parentid = " + dr1.ItemArray[0];

                        DataRow[] foundRows2 = theDt.Select(stringDr1);

                        theData2 = new List<bsegmentmodel>();

                        if (foundRows2.Length != 0)
                        {
                            // Recursion ends at rows with no children. A row whose id is its own
                            // parentid, or a parent cycle, would never stop.
                            theData2 = AddNodes(foundRows2, theDt);
                        }
                        // Columns are read by position: 0 id, 1 name, 2 parentid, 4 value, 5
                        // parentname, 6 selected. int.Parse and bool.Parse throw on empty or
                        // malformed cells, so every row in the subtree must fill those columns.
                        theData1.Add(new bsegmentmodel
                        {
                            id = int.Parse(dr1.ItemArray[0].ToString()),
                            value = dr1.ItemArray[4].ToString(),
                            name = dr1.ItemArray[1].ToString(),
                            parentid = int.Parse(dr1.ItemArray[2].ToString()),
                            parentname = dr1.ItemArray[5].ToString(),
                            selected = bool.Parse(dr1.ItemArray[6].ToString()),
                            child = theData2
                        });
                    }
                }
                // The outer node is added only after its children are built, so each list keeps
                // the order of the selected rows.
                theData.Add(new bsegmentmodel
                {
                    id = int.Parse(dr.ItemArray[0].ToString()),
                    value = dr.ItemArray[4].ToString(),
                    name = dr.ItemArray[1].ToString(),
                    parentid = int.Parse(dr.ItemArray[2].ToString()),
                    parentname = dr.ItemArray[5].ToString(),
                    selected = bool.Parse(dr.ItemArray[6].ToString()),

                    child = theData1
                });
            }
            return theData;
        }
        /// <summary>
        /// Pie data from GetSalesDashboardData. Per row, column 0 is the slice name, 1 the count, 2
        /// the colour and 3 the hover colour.
        /// </summary>
        [HttpGet]
        public ActionResult Piechart(string entrytype, int coid, int boid, string userid, string Module, string Dataformat)
        {
            List<Piechart> con = new List<Piechart>();


            List<dataset> datasetlist = new List<dataset>();
            

            List<string> Keypair2 = new List<string>();
            List<int> data = new List<int>();
            List<string> backgroundColor = new List<string>();
            List<string> hoverBackgroundColor = new List<string>();



            CommonFunctions commonFun = new CommonFunctions();

            Dashboard dashboard = new Dashboard();

            // Only the first table of the returned DataSet is read.
            var ds = dashboard.GetSalesDashboardData(entrytype, coid, boid, userid, Module, Dataformat);

            DataRow[] DataRows = ds.Tables[0].Select();

            int rowscount = ds.Tables.Count;

            // Each of the four lists skips its own empty cells, so the labels, data and colour
            // arrays line up index by index only when every row fills all four columns.
            foreach (DataRow dr in DataRows)
            {
                if (dr.ItemArray[0].ToString() != "")
                {
                    // The label carries its count. For a row ("Open", 5, ...) the label is
                    // "Open(5)", and 5 also goes into data.
                    Keypair2.Add(dr.ItemArray[0].ToString() + "(" + dr.ItemArray[1].ToString() + ")");

                }


                if (dr.ItemArray[1].ToString() != "")
                {
                    // Convert.ToInt32 throws a FormatException on a non-numeric count, which ends
                    // the request with an error.
                    data.Add(Convert.ToInt32(dr.ItemArray[1].ToString()));

                }
                if (dr.ItemArray[2].ToString() != "")
                {
                    backgroundColor.Add(dr.ItemArray[2].ToString());

                }
                if (dr.ItemArray[3].ToString() != "")
                {
                    hoverBackgroundColor.Add(dr.ItemArray[3].ToString());

                }
            }
                // A pie chart has a single dataset, so all counts and colours go into one dataset
                // object.
                datasetlist.Add(new dataset
                {
                    data = data.ToArray(),
                    backgroundColor = backgroundColor.ToArray(),
                    hoverBackgroundColor = hoverBackgroundColor.ToArray()
                });
            con.Add(new Piechart
            {
                labels = Keypair2.ToArray(),
                datasets = datasetlist
            });
                

            var obj = new DataTable();
                string strJSONContent = string.Empty;

                // The result is serialized as a JSON array holding one chart, not as a bare
                // object.
                strJSONContent = JsonConvert.SerializeObject(con);
                return Content(strJSONContent, "application/json");

            }

        /// <summary>
        /// Same row layout and output shape as Piechart; only the data source differs,
        /// GetSalesDashboardStatuswise.
        /// </summary>
        [HttpGet]
        public ActionResult Pie(string entrytype, int coid, int boid, string userid, string Module, string Dataformat)
        {
            List<Piechart> con = new List<Piechart>();


            List<dataset> datasetlist = new List<dataset>();


            List<string> Keypair2 = new List<string>();
            List<int> data = new List<int>();
            List<string> backgroundColor = new List<string>();
            List<string> hoverBackgroundColor = new List<string>();



            CommonFunctions commonFun = new CommonFunctions();

            Dashboard dashboard = new Dashboard();

            var ds = dashboard.GetSalesDashboardStatuswise(entrytype, coid, boid, userid, Module, Dataformat);

            DataRow[] DataRows = ds.Tables[0].Select();

            int rowscount = ds.Tables.Count;

            foreach (DataRow dr in DataRows)
            {
                if (dr.ItemArray[0].ToString() != "")
                {
                    Keypair2.Add(dr.ItemArray[0].ToString() + "(" + dr.ItemArray[1].ToString() + ")");

                }


                if (dr.ItemArray[1].ToString() != "")
                {
                    data.Add(Convert.ToInt32(dr.ItemArray[1].ToString()));

                }
                if (dr.ItemArray[2].ToString() != "")
                {
                    backgroundColor.Add(dr.ItemArray[2].ToString());

                }
                if (dr.ItemArray[3].ToString() != "")
                {
                    hoverBackgroundColor.Add(dr.ItemArray[3].ToString());

                }
            }
            datasetlist.Add(new dataset
            {
                data = data.ToArray(),
                backgroundColor = backgroundColor.ToArray(),
                hoverBackgroundColor = hoverBackgroundColor.ToArray()
            });
            con.Add(new Piechart
            {
                labels = Keypair2.ToArray(),
                datasets = datasetlist
            });


            var obj = new DataTable();
            string strJSONContent = string.Empty;

            strJSONContent = JsonConvert.SerializeObject(con);
            return Content(strJSONContent, "application/json");

        }
        /// <summary>
        /// Monthly bar chart with four series: enquiries, quotes, P/I and orders. Each comes from
        /// its own table in the DataSet, and its values are read from column 0 in row order.
        /// </summary>
        [HttpGet]
        public ActionResult BarChart(string entrytype, int coid, int boid, string userid, string Module, string Dataformat)
        {
            List<Barchart> con = new List<Barchart>();

            List<bardataset> bardataset = new List<bardataset>();


            List<string> Keypair2 = new List<string>();
            List<int> data1 = new List<int>();
            List<int> data2 = new List<int>();
            List<int> data3 = new List<int>();
            List<int> data4 = new List<int>();
            List<string> backgroundColor = new List<string>();
            List<string> hoverBackgroundColor = new List<string>();



            CommonFunctions commonFun = new CommonFunctions();

            Dashboard dashboard = new Dashboard();

            // The DataSet needs at least four tables; reading Tables[3] throws when fewer come
            // back.
            var ds = dashboard.GetSalesDashboardEnqList(entrytype, coid, boid, userid, Module, Dataformat);

            DataRow[] DataRows0 = ds.Tables[0].Select();
            DataRow[] DataRows1 = ds.Tables[1].Select();
            DataRow[] DataRows2 = ds.Tables[2].Select();
            DataRow[] DataRows3 = ds.Tables[3].Select();

            int rowscount = ds.Tables.Count;

            // The month labels are fixed, so the first value of each series lines up with January
            // only when the tables return rows in calendar order.
            Keypair2.Add("January");
            Keypair2.Add("February");
            Keypair2.Add("March");
            Keypair2.Add("April");
            Keypair2.Add("May");
            Keypair2.Add("June");
            Keypair2.Add("July");
            Keypair2.Add("August");
            Keypair2.Add("September");
            Keypair2.Add("October");
            Keypair2.Add("November");
            Keypair2.Add("December");

            // Empty cells are dropped rather than counted as zero, which shifts later values to
            // earlier months.
            foreach (DataRow dr in DataRows0)
            {


                if (dr.ItemArray[0].ToString() != "")
                {
                    data1.Add(Convert.ToInt32(dr.ItemArray[0].ToString()));

                }
            }
            foreach (DataRow dr in DataRows1)
            {


                if (dr.ItemArray[0].ToString() != "")
                {
                    data2.Add(Convert.ToInt32(dr.ItemArray[0].ToString()));

                }
            }
            foreach (DataRow dr in DataRows2)
            {


                if (dr.ItemArray[0].ToString() != "")
                {
                    data3.Add(Convert.ToInt32(dr.ItemArray[0].ToString()));

                }
            }
            foreach (DataRow dr in DataRows3)
            {


                if (dr.ItemArray[0].ToString() != "")
                {
                    data4.Add(Convert.ToInt32(dr.ItemArray[0].ToString()));

                }
            }

            // Int64 sums keep the series totals from overflowing even when many Int32 monthly
            // values are added together.
            Int64 enquiryTotal = 0;
            Int64 quoteTotal = 0;
            Int64 PITotal = 0;
            Int64 OrderTotal = 0;

            // The loop runs over the length of data1 and reads the same index from the other three
            // lists, so tables 1 to 3 must give at least as many values as table 0.
            for (int i = 0; i < data1.Count; i++)
            {
                enquiryTotal = enquiryTotal + data1[i];
                quoteTotal = quoteTotal + data2[i];
                PITotal = PITotal + data3[i];
                OrderTotal = OrderTotal + data4[i];
            }

            // The legend shows each series total. Values 3 and 5 give enquiryTotal 8 and the label
            // "Enquires (8)". Colours are fixed per series, unlike the pie charts, which take
            // theirs from the data.
            bardataset.Add(new bardataset
            {
                label = "Enquires (" + enquiryTotal + ")",

                data = data1.ToArray(),
                backgroundColor = "#42A5F5",
                hoverBackgroundColor = "#1E88E5"


            });

            bardataset.Add(new bardataset
            {
                label = "Quotes (" + quoteTotal + ")",
                data = data2.ToArray(),
                backgroundColor = "#9CCC65",
                hoverBackgroundColor = "#7CB342"


            });

            bardataset.Add(new bardataset
            {
                label = "P/I (" + PITotal + ")",
                data = data3.ToArray(),
                backgroundColor = "#FF9F33",
                hoverBackgroundColor = "#FF7D33"


            });
            bardataset.Add(new bardataset
            {
                label = "Orders (" + OrderTotal + ")",
                data = data4.ToArray(),

                backgroundColor = "#F9A2DD",
                hoverBackgroundColor = "#D30791"


            });

            // As with the pie actions, the bar chart goes out as a one-element JSON array.
            con.Add(new Barchart
            {
                labels = Keypair2.ToArray(),
                datasets = bardataset
            });


            var obj = new DataTable();
            string strJSONContent = string.Empty;

            strJSONContent = JsonConvert.SerializeObject(con);
            return Content(strJSONContent, "application/json");

        }




    }
    /// <summary>
    /// JSON shape of a pie chart. Newtonsoft writes the property names as they are, so the
    /// lower-case names become the JSON keys.
    /// </summary>
    public class Piechart
    {
        public string[] labels { get; set; }
        public List<dataset> datasets { get; set; }

    }
    public class Barchart
    {
        public string[] labels { get; set; }
        public List<bardataset> datasets { get; set; }
    }

    /// <summary>
    /// Per-slice arrays. data[i], backgroundColor[i] and hoverBackgroundColor[i] describe the same
    /// slice.
    /// </summary>
    public class dataset
    {
        public int[] data { get; set; }
        public string[] backgroundColor { get; set; }
        public string[] hoverBackgroundColor { get; set; }
    }
    /// <summary>
    /// A single bar series: one label and one colour pair for the whole series, with one data value
    /// per month label.
    /// </summary>
    public class bardataset
    {
        public string label { get; set; }
        public int[] data { get; set; }
        public string backgroundColor { get; set; }
        public string hoverBackgroundColor { get; set; }
    }

    /// <summary>
    /// Single-string holders. The dataset class above uses int[] and string[] directly instead of
    /// these types.
    /// </summary>
    public class data
    {
        public string Label { get; set; }
    }
    public class backgroundColor
    {
        public string backColor { get; set; }
    }
    public class hoverBackgroundColor
    {
        public string hoverBackColor { get; set; }
    }
}
