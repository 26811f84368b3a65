/*
 * Exposes HTTP endpoints that pass query or form parameters to the business-layer voucher and
 * AccountStatement objects and return their results as JSON. Most actions serialize the returned
 * DataSet or DataTable unchanged. The statement, cash book, journal book, combined book and
 * grouped trial actions instead walk a header table and, for each header row, select matching rows
 * from another table to build nested lists of the model classes declared at the end of the file.
 * The bar-chart action reshapes one result table into a twelve-label chart object, and Index fills
 * a PDF form template and returns the path of the written file. Each request creates its own
 * voucher; the only controller state is the hosting environment and a CommonFunctions helper that
 * turns posted lists into DataTables.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Http;
using System.IO;
using Microsoft.Extensions.Configuration;
using iTextSharp.text;
using iTextSharp.text.pdf;
using GalsaTo.BusinessLayer.FA;

using GalsaTo.Controllers.Quote;

using FA = GalsaTo.BusinessLayer.FA;

namespace GalsaTo.Controllers.FA
{
    /// <summary>
    /// The [controller] token resolves to "FA" from the class name, so each action is reached at
    /// api/FA/FA/{actionName}. For example, the cash book is at api/FA/FA/getcashbook. The CORS
    /// attribute names a policy, "AllowAnyOrigin", which has to be registered at startup for the
    /// attribute to apply.
    /// </summary>
    [Produces("application/json")]
    [EnableCors("AllowAnyOrigin")]
    [Route("api/FA/[controller]/[action]")]
    public class FAController : Controller
    {
        /// <summary>
        /// Only Index reads this; it resolves the std_pdfs folder under the content root.
        /// </summary>
        private IHostingEnvironment _hostingEnvironment;
        /// <summary>
        /// Only savepurchaseservice uses this; it converts the deserialized header and detail lists
        /// into DataTables before saving.
        /// </summary>
        private CommonFunctions lsttodt = new CommonFunctions();
        public FAController(IHostingEnvironment environment)
        {
            _hostingEnvironment = environment;

        }

        /// <summary>
        /// Passes coid and boid to voucher.getallbanks and serializes the whole DataSet. Json.NET
        /// writes a DataSet as an object keyed by table name, with each table as an array of row
        /// objects, so clients read results by table name.
        /// </summary>
        [HttpGet]
        public ActionResult getallbanks(int coid, int boid)
        {
            voucher voucher = new voucher();
            DataSet ds = voucher.getallbanks(coid, boid);
            String rows = string.Empty;
            // The string is already JSON, so it is returned through Content with an explicit media
            // type and is not serialized a second time.
            rows = JsonConvert.SerializeObject(ds);
            return Content(rows, "application/json");

        }
        [HttpGet]
        public ActionResult getcashbankaccounts(int coid, int boid)
        {
            voucher voucher = new voucher();
            DataSet ds = voucher.getcashbankaccounts(coid, boid);
            String rows = string.Empty;
            rows = JsonConvert.SerializeObject(ds);
            return Content(rows, "application/json");

        }
        /// <summary>
        /// The trntypeid value is forwarded unchanged with coid and boid; the response shape is the
        /// same DataSet object as in getallbanks.
        /// </summary>
        [HttpGet]
        public ActionResult getvouchersubcatg(int coid, int boid, int trntypeid)
        {
            voucher voucher = new voucher();
            DataSet ds = voucher.getvouchersubcatgeory(coid, boid, trntypeid);
            String rows = string.Empty;
            rows = JsonConvert.SerializeObject(ds);
            return Content(rows, "application/json");

        }
        /// <summary>
        /// The paging and sort values go straight to StatementofAccount. A DataTable serializes as
        /// a plain array of row objects, not as the table-keyed object a DataSet produces.
        /// </summary>
        [HttpGet]
        public  ActionResult AccountStatement(int PageNumber, int PageSize, string sort, int coid, int boid,int accountid)
        {

            AccountStatement accountstatement = new AccountStatement();
            DataTable dt =  accountstatement.StatementofAccount(PageNumber, PageSize, sort,coid,boid,accountid);

            String rows = string.Empty;
            rows = JsonConvert.SerializeObject(dt);
            return Content(rows, "application/json");

           
        }

        [HttpGet]
        public ActionResult vouchercategory()
        {
            voucher voucher = new voucher();
            DataTable dt = voucher.vouchercategory();
            String rows = string.Empty;
            rows = JsonConvert.SerializeObject(dt);
            return Content(rows, "application/json");

        }
        /// <summary>
        /// The subledgerid value is forwarded as given; Index calls the same business method with
        /// 0.
        /// </summary>
        [HttpGet]
        public ActionResult gettrialdata(int coid, int boid, string type, string fromdate, string todate, int fyid,int subledgerid)
        {
            voucher voucher = new voucher();
            DataSet ds = voucher.gettrial(coid, boid, type, fromdate, todate, fyid,subledgerid);
            String rows = string.Empty;
            rows = JsonConvert.SerializeObject(ds);
            return Content(rows, "application/json");

        }

        /// <summary>
        /// Expects table 0 to hold one row per account, table 1 its voucher lines and table 3 the
        /// opposite-account lines of each voucher. Returns one nested object per account rather
        /// than the raw DataSet. When the query omits them, vocherside defaults to "b", and
        /// vochertype and narration default to null.
        /// </summary>
        [HttpGet]
        public ActionResult getstatementofaccount(int coid, int boid, string accountid, string fromdate, string todate,int fyid, string vocherside = "b", string vochertype = null, string narration =null)
        {
            voucher voucher = new voucher();
            DataSet ds = voucher.getstatementofac(coid, boid, accountid, fromdate, todate,fyid,vocherside,vochertype,narration);
            List<accountStatement> header = new List<accountStatement>();
            List<accountvoucherdetail> lstDetail = new List<accountvoucherdetail>();
            List<reportname> lstreport = new List<reportname>();
            // Reading table 2 here throws if the DataSet holds fewer than three tables.
            DataRow[] rsreport = ds.Tables[2].Select(); //report
            // Header columns are read by position: 0 account id, 1 head, 2 group id, 3 group name,
            // 4 opening balance, 5 closing balance, 6 minrowno. Address, city, state, gstin and
            // actype are read by name.
            DataRow[] foundRow = ds.Tables[0].Select(); //for level'1'
            // This string is reused as scratch space for each line's opposite-account HTML and, at
            // the end, for the response JSON.
            string rows = "";
            foreach (DataRow drow in foundRow)
            {
                // The id is placed without quotes, so accountid is compared as a number. For
                // example, account 17 gives "accountid= 17".
                string filter = "accountid= " + drow.ItemArray[0].ToString() + "";
                DataRow[] foundRows;
                // Use the Select method to find all rows matching the filter.
                foundRows = ds.Tables[1].Select(filter);
                // Each account gets a fresh list, so no voucher lines carry over from the previous
                // account.
                lstDetail = new List<accountvoucherdetail>();
                // Per-account debit and credit totals, summed from columns 4 and 5 of each matched
                // line.
                decimal sumdramt;
                sumdramt = 0;
                decimal sumcramt;
                sumcramt = 0;
                foreach (DataRow detailrow in foundRows)
                {
                    // Cleared for every line. A line that meets neither branch below therefore
                    // gets an empty oppositeref instead of the previous line's markup.
                    rows = "";
                    // For an account of type "S", only lines with a positive credit get the
                    // opposite-account breakdown; type "C" does the same for positive debits.
                    // Convert.ToDecimal throws if the amount text is empty or not numeric.
                    if (drow["actype"].ToString() == "S" && Convert.ToDecimal(detailrow["cramount"].ToString()) > 0)
                    {
                        // The voucher number is quoted as text and the account id is compared as a
                        // number. For example, vno V5 on account 17 gives "vno= 'V5' and
                        // oppositeacid= 17".
                        filter = "vno= '" + detailrow["vno"].ToString() + "' and oppositeacid= " + drow.ItemArray[0].ToString() + "";
                        DataRow[] rsHead = ds.Tables[3].Select(filter);
                        foreach (DataRow detailrowHead in rsHead)
                        {
                            // Each opposite line becomes a table row: the head on the left, and
                            // the amount with its drcr marker right-aligned. Values are
                            // HTML-encoded because the string is sent as markup.
                            rows = rows + "<tr><td>" + System.Net.WebUtility.HtmlEncode(detailrowHead["accounthead"].ToString()) + "</td> <td style ='text-align : right;'> " + System.Net.WebUtility.HtmlEncode(detailrowHead["voucheramount"].ToString()) + " " + System.Net.WebUtility.HtmlEncode(detailrowHead["drcr"].ToString()) + "</td> </tr>";

                        }
                        // The wrapping table is added only when at least one row matched, so a
                        // line with no opposite entries keeps an empty string.
                        if (rows.Length > 0) {
                            rows = "<table class='abc'>" + rows + "</table>";
                        }
                    }
                    // Mirror of the "S" branch: for type "C" accounts, only lines with a positive
                    // debit are expanded.
                    if (drow["actype"].ToString() == "C" && Convert.ToDecimal(detailrow["dramount"].ToString()) > 0)
                    {
                        filter = "vno= '" + detailrow["vno"].ToString() + "' and oppositeacid= " + drow.ItemArray[0].ToString() + "";
                        DataRow[] rsHead = ds.Tables[3].Select(filter);
                        foreach (DataRow detailrowHead in rsHead)
                        {
                            rows = rows + "<tr><td>" + System.Net.WebUtility.HtmlEncode(detailrowHead["accounthead"].ToString()) + "</td> <td style ='text-align : right;'> " + System.Net.WebUtility.HtmlEncode(detailrowHead["voucheramount"].ToString()) + " " + System.Net.WebUtility.HtmlEncode(detailrowHead["drcr"].ToString()) + "</td> </tr>";

                        }
                        if (rows.Length > 0)
                        {
                            rows = "<table class='abc'>" + rows + "</table>";
                        }
                    }

                    
                        // Columns 0 to 6 are read by position, and trntype, voucherno and
                        // voucherdate by name. Convert.ToInt16 and Convert.ToInt64 throw on empty
                        // values. Column 7 is the running balance: 250 becomes "250 Dr", while -80
                        // becomes "80 Cr", and zero also gets the Cr suffix. rowno is not set
                        // here.
                        lstDetail.Add(new accountvoucherdetail
                    {
                        ID = detailrow.ItemArray[0].ToString(),
                        vno = detailrow.ItemArray[1].ToString(),
                        vdate = detailrow.ItemArray[2].ToString(),
                        narration = detailrow.ItemArray[3].ToString(),
                        dramount = detailrow.ItemArray[4].ToString(),
                        cramount = detailrow.ItemArray[5].ToString(),
                        accountid = detailrow.ItemArray[6].ToString(),
                        oppositeref = rows,
                        
                        
                        trntype = Convert.ToInt16(detailrow["trntype"].ToString()),
                        voucherno = Convert.ToInt64((detailrow["voucherno"].ToString())),
                        voucherdate = (detailrow["voucherdate"].ToString()),
                        rowtotal = Convert.ToString(Convert.ToDecimal(detailrow.ItemArray[7].ToString()) > 0 ? Convert.ToDecimal(detailrow.ItemArray[7].ToString()).ToString() + " Dr" : (Convert.ToString(Convert.ToDecimal(detailrow.ItemArray[7].ToString()) * -1)) + " Cr")
                    });
                    // The totals use the same columns 4 and 5 sent in dramount and cramount, so
                    // they match the listed lines.
                    sumdramt += Convert.ToDecimal(detailrow.ItemArray[4].ToString());
                    sumcramt += Convert.ToDecimal(detailrow.ItemArray[5].ToString());
                }
                // A positive opening balance goes to openingbalancedr with an empty credit side.
                // Any other value is negated into openingbalancecr, so -300 gives dr "" and cr
                // "300". The closing balance uses the same Dr/Cr text as the line balances, and
                // report is left null.
                header.Add(new accountStatement
                {
                    ID = drow.ItemArray[0].ToString(),
                    accounthead = drow.ItemArray[1].ToString(),
                    groupid = drow.ItemArray[2].ToString(),
                    groupname = drow.ItemArray[3].ToString(),
                    address1 = drow["address1"].ToString(),
                    address2 = drow["address2"].ToString(),
                    city = drow["city"].ToString(),
                    state = drow["state"].ToString(),
                    gstin = drow["gstin"].ToString(),
                    type = drow["actype"].ToString(),
                    openingbalancedr = Convert.ToString(Convert.ToDecimal(drow.ItemArray[4].ToString()) > 0 ? Convert.ToDecimal(drow.ItemArray[4].ToString()).ToString(): ""),
                    openingbalancecr = Convert.ToString(Convert.ToDecimal(drow.ItemArray[4].ToString()) > 0 ? "" : Convert.ToString(Convert.ToDecimal(drow.ItemArray[4].ToString()) * -1)),
                    closingbalance = Convert.ToString(Convert.ToDecimal(drow.ItemArray[5].ToString()) > 0 ? Convert.ToDecimal(drow.ItemArray[5].ToString()).ToString() + " Dr" : (Convert.ToString(Convert.ToDecimal(drow.ItemArray[5].ToString()) * -1)) + " Cr"),
                    minrowno = drow.ItemArray[6].ToString(),
                    crsum = sumcramt.ToString(),
                    drsum = sumdramt.ToString(),
                    detailaccount = lstDetail

                });
            }

              // The response is an array of account objects, each nesting its own lines and
              // totals.
              rows = string.Empty;
            rows = JsonConvert.SerializeObject(header);
            return Content(rows, "application/json");

        }
        /// <summary>
        /// Table 0 holds one row per date, with columns 0 date, 1 opening, 2 credit sum, 3 debit
        /// sum and 4 closing. Table 1 holds the lines, which are grouped under the header whose
        /// date equals their vdate.
        /// </summary>
        [HttpGet]
        public ActionResult getcashbook(int coid, int boid, string type, string fromdate, string todate, int fyid)
        {
            voucher voucher = new voucher();
            DataSet ds = voucher.cashbook(coid, boid, type, fromdate, todate,fyid);
         
            List<cashbook> header = new List<cashbook>();
            List<cashbookdetail> lstDetail = new List<cashbookdetail>();
            // Table 1 is the detail table that is filtered by date below.
            DataRow[] cc = ds.Tables[1].Select();  //detail
            DataRow[] foundRow = ds.Tables[0].Select(); //for level'1'
            foreach (DataRow drow in foundRow)
            {
                string filter = "vdate=" + drow.ItemArray[0].ToString() + "";
                
                // DataTable expressions take date literals between # signs in invariant
                // month/day/year form, so the header date is formatted that way. The time part is
                // included, so a line matches only when its vdate is equal to the second.
                // Convert.ToDateTime throws if column 0 cannot be read as a date.
                DataRow[] foundRows;
                // Use the Select method to find all rows matching the filter.
                foundRows = ds.Tables[1].Select("vdate = #" + Convert.ToDateTime(drow.ItemArray[0]).ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#");
                // A new list is created for each date, so lines are never shared between days.
                lstDetail = new List<cashbookdetail>();
                foreach (DataRow detailrow in foundRows)
                {

                    // Columns 0 to 9 are read by position. Column 8 is the running balance shown
                    // with Dr for positive values and Cr otherwise (sign removed), and column 9 is
                    // the row number.
                    lstDetail.Add(new cashbookdetail
                    {
                        ID = detailrow.ItemArray[0].ToString(),
                        vno = detailrow.ItemArray[1].ToString(),
                        vdate = detailrow.ItemArray[2].ToString(),
                        accountid = detailrow.ItemArray[3].ToString(),
                        accounthead = detailrow.ItemArray[4].ToString(),
                        narration = detailrow.ItemArray[5].ToString(),
                        dramount = detailrow.ItemArray[6].ToString(),
                        cramount = detailrow.ItemArray[7].ToString(),
                        rowtotal = Convert.ToString(Convert.ToDecimal(detailrow.ItemArray[8].ToString()) > 0 ? Convert.ToDecimal(detailrow.ItemArray[8].ToString()).ToString() + " Dr" : (Convert.ToString(Convert.ToDecimal(detailrow.ItemArray[8].ToString()) * -1)) + " Cr"),
                        rowno = detailrow.ItemArray[9].ToString()
                    });
                }
                // The header amounts are passed through as raw text, unlike the line balance,
                // which gets a Dr/Cr suffix.
                header.Add(new cashbook
                {
                    cdate = drow.ItemArray[0].ToString(),
                    openingbalance = drow.ItemArray[1].ToString(),
                    sumcr = drow.ItemArray[2].ToString(),
                    sumdr = drow.ItemArray[3].ToString(),
                    closingbalance = drow.ItemArray[4].ToString(),

                    detail = lstDetail

                }); 
            }

            // The response is an array of day objects, each with its own detail lines.
            string rows = string.Empty;
            rows = JsonConvert.SerializeObject(header);
            return Content(rows, "application/json");

        }
        /// <summary>
        /// Opens the template Untitled1.pdf under std_pdfs in the content root, writes a filled
        /// copy to a new file in the same folder and returns that file's full path as text. The PDF
        /// bytes themselves are not returned.
        /// </summary>
        [HttpGet]
        public IActionResult Index(int coid,int boid,string type, string fromdate, string todate,int fyid)
        {
            string rp = System.IO.Path.Combine(_hostingEnvironment.ContentRootPath, "std_pdfs", "Untitled1.pdf");
            PdfReader pdfReader = new PdfReader(rp);
            DateTime Dt = DateTime.UtcNow;
            string fname = "";
            fname = "test" + Dt.ToString() + ".pdf";
            // Spaces, colons, hyphens and slashes are stripped from the culture's default text for
            // the current UTC time. Two requests in the same second get the same name, and
            // FileMode.Create then replaces the earlier file.
            string s1 = fname.Replace(" ", string.Empty);
            string st22 = s1.Replace(":", string.Empty);
            string s = st22.Replace("-", string.Empty);
            string s2 = s.Replace("/", string.Empty);
            string pp = System.IO.Path.Combine(_hostingEnvironment.ContentRootPath, "std_pdfs", s2);
            // The stamper reads the template through the reader and writes the filled copy into
            // the new file stream.
            PdfStamper pdfStamper = new PdfStamper(pdfReader, new FileStream(pp, FileMode.Create));
            // Form fields are addressed by name; only Text1 and Text2 are written below.
            AcroFields pdfFormFields = pdfStamper.AcroFields;
            BusinessLayer.FA.voucher voucher = new BusinessLayer.FA.voucher();
            vouchermodel master = new vouchermodel();
            // Uses the same trial query as gettrialdata, with subledgerid fixed at 0.
            DataSet ds = voucher.gettrial(coid, boid, type, fromdate, todate, fyid,0);
            List<string[]> data = new List<string[]>();
            string roundamt = "";
            foreach (DataRow item in ds.Tables[0].Rows)
            {
                string[] buildprint = new string[8];
                
                buildprint[0] = item[0].ToString();
                data.Add(buildprint);

            }
            // The same two values are reassigned for every row of every table. After the loops,
            // master holds columns 0 and 1 of the last row visited. If no table has rows,
            // VOUCHERNO stays null.
            foreach (DataTable table in ds.Tables)
            {
                foreach (DataRow row in table.Rows)
                {
                    foreach (var item in row.ItemArray)
                    {
                        master.ROWNO = row.ItemArray[0].ToString();
                        master.VOUCHERNO = row.ItemArray[1].ToString();
                    }
                }
            }

            //Set values to the PDF file
            pdfFormFields.SetField("Text1", "");
            // Text1 is cleared and Text2 receives the voucher number taken from the last row.
            pdfFormFields.SetField("Text2", master.VOUCHERNO);

            //Close the file
            pdfStamper.Close();
            // The reader is closed after the stamper, because the stamper reads from it while
            // writing out the filled file.
            pdfReader.Close();

            pdfStamper = null;
            pdfReader = null;

            // Content with a plain string sends the server-side path of the new file, not the
            // document itself.
            return Content(pp);

        }

        /// <summary>
        /// With no [FromBody], the parameters bind from the query string or form fields. yob and
        /// accountid go to manageyearop as strings, and the returned table is serialized as an
        /// array of rows.
        /// </summary>
        [HttpPost]

        public ActionResult Saveyearopening(int coid, int boid, int fyid, int userid, string yob, string accountid)
        {
            voucher voucher = new voucher();
            DataTable result = voucher.manageyearop(coid,boid,fyid,userid, yob,accountid);
            String rows = string.Empty;
            rows = JsonConvert.SerializeObject(result);
            return Content(rows, "application/json");
        }
        /// <summary>
        /// Same grouping as getcashbook, reusing the cashbook models. The data comes from the
        /// journal book query, which takes no type parameter.
        /// </summary>
        [HttpGet]
        public ActionResult getjournalbook(int coid, int boid, string fromdate, string todate, int fyid)
        {
            voucher voucher = new voucher();
            DataSet ds = voucher.jurnalbook(coid, boid, fromdate, todate,fyid);

            List<cashbook> header = new List<cashbook>();
            List<cashbookdetail> lstDetail = new List<cashbookdetail>();
            DataRow[] cc = ds.Tables[1].Select();  //detail
            DataRow[] foundRow = ds.Tables[0].Select(); //for level'1'
            foreach (DataRow drow in foundRow)
            {
                string filter = "vdate=" + drow.ItemArray[0].ToString() + "";

                // Lines are matched to the header date with the same invariant-format # literal as
                // in getcashbook, so the match is exact to the second.
                DataRow[] foundRows;
                // Use the Select method to find all rows matching the filter.
                foundRows = ds.Tables[1].Select("vdate = #" + Convert.ToDateTime(drow.ItemArray[0]).ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#");
                lstDetail = new List<cashbookdetail>();
                foreach (DataRow detailrow in foundRows)
                {

                    lstDetail.Add(new cashbookdetail
                    {
                        ID = detailrow.ItemArray[0].ToString(),
                        vno = detailrow.ItemArray[1].ToString(),
                        vdate = detailrow.ItemArray[2].ToString(),
                        accountid = detailrow.ItemArray[3].ToString(),
                        accounthead = detailrow.ItemArray[4].ToString(),
                        narration = detailrow.ItemArray[5].ToString(),
                        dramount = detailrow.ItemArray[6].ToString(),
                        cramount = detailrow.ItemArray[7].ToString(),
                        rowtotal = Convert.ToString(Convert.ToDecimal(detailrow.ItemArray[8].ToString()) > 0 ? Convert.ToDecimal(detailrow.ItemArray[8].ToString()).ToString() + " Dr" : (Convert.ToString(Convert.ToDecimal(detailrow.ItemArray[8].ToString()) * -1)) + " Cr"),
                        rowno = detailrow.ItemArray[9].ToString()
                    });
                }
                header.Add(new cashbook
                {
                    cdate = drow.ItemArray[0].ToString(),
                    openingbalance = drow.ItemArray[1].ToString(),
                    sumcr = drow.ItemArray[2].ToString(),
                    sumdr = drow.ItemArray[3].ToString(),
                    closingbalance = drow.ItemArray[4].ToString(),

                    detail = lstDetail

                });
            }

            string rows = string.Empty;
            rows = JsonConvert.SerializeObject(header);
            return Content(rows, "application/json");

        }
        /// <summary>
        /// Same grouping and models as getcashbook, fed by the combined cash-book and journal
        /// query.
        /// </summary>
        [HttpGet]
        public ActionResult getcashbookcumjournal(int coid, int boid, string fromdate, string todate, int fyid)
        {
            voucher voucher = new voucher();
            DataSet ds = voucher.cashbookcumjournal(coid, boid, fromdate, todate,fyid);

            List<cashbook> header = new List<cashbook>();
            List<cashbookdetail> lstDetail = new List<cashbookdetail>();
            DataRow[] cc = ds.Tables[1].Select();  //detail
            DataRow[] foundRow = ds.Tables[0].Select(); //for level'1'
            foreach (DataRow drow in foundRow)
            {
                string filter = "vdate=" + drow.ItemArray[0].ToString() + "";

                DataRow[] foundRows;
                // Use the Select method to find all rows matching the filter.
                foundRows = ds.Tables[1].Select("vdate = #" + Convert.ToDateTime(drow.ItemArray[0]).ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#");
                lstDetail = new List<cashbookdetail>();
                foreach (DataRow detailrow in foundRows)
                {

                    lstDetail.Add(new cashbookdetail
                    {
                        ID = detailrow.ItemArray[0].ToString(),
                        vno = detailrow.ItemArray[1].ToString(),
                        vdate = detailrow.ItemArray[2].ToString(),
                        accountid = detailrow.ItemArray[3].ToString(),
                        accounthead = detailrow.ItemArray[4].ToString(),
                        narration = detailrow.ItemArray[5].ToString(),
                        dramount = detailrow.ItemArray[6].ToString(),
                        cramount = detailrow.ItemArray[7].ToString(),
                        rowtotal = Convert.ToString(Convert.ToDecimal(detailrow.ItemArray[8].ToString()) > 0 ? Convert.ToDecimal(detailrow.ItemArray[8].ToString()).ToString() + " Dr" : (Convert.ToString(Convert.ToDecimal(detailrow.ItemArray[8].ToString()) * -1)) + " Cr"),
                        rowno = detailrow.ItemArray[9].ToString()
                    });
                }
                header.Add(new cashbook
                {
                    cdate = drow.ItemArray[0].ToString(),
                    openingbalance = drow.ItemArray[1].ToString(),
                    sumcr = drow.ItemArray[2].ToString(),
                    sumdr = drow.ItemArray[3].ToString(),
                    closingbalance = drow.ItemArray[4].ToString(),

                    detail = lstDetail

                });
            }

            string rows = string.Empty;
            rows = JsonConvert.SerializeObject(header);
            return Content(rows, "application/json");

        }
        /// <summary>
        /// Works on a single table. For each row, it collects every row with the same name (column
        /// 4) as detail, and the header takes its id and name from columns 1 and 2. A name found on
        /// three rows therefore yields three header entries, each with the same three detail items.
        /// </summary>
        [HttpGet]
        public ActionResult gettrial(int coid, int boid, string fromdate, string todate,int fyid)
        {
            voucher voucher = new voucher();
            DataSet ds = voucher.getgrouptrial(coid, boid, fromdate, todate,fyid);

            List<trial> header = new List<trial>();
            List<trialdetail> lstDetail = new List<trialdetail>();
            DataRow[] cc = ds.Tables[0].Select();  //detail
            DataRow[] foundRow = ds.Tables[0].Select(); //for level'1'
            DataTable rr = ds.Tables[0];
            foreach (DataRow drow in foundRow)
            {
                string filter = "parentname=" + drow.ItemArray[2].ToString() + "";
                
                DataRow[] foundRows;
                // Use the Select method to find all rows matching the filter.
                foundRows = ds.Tables[0].Select("name = '" + drow.ItemArray[4].ToString().Replace("'", "''") + "'");
                lstDetail = new List<trialdetail>();
                foreach (DataRow detailrow in foundRows)
                {

                    // Only the head and the debit and credit columns (5 and 6) are sent for each
                    // detail item.
                    lstDetail.Add(new trialdetail
                    {
                        
                        accounthead = detailrow.ItemArray[4].ToString(),
                        debit = detailrow.ItemArray[5].ToString(),
                        credit = detailrow.ItemArray[6].ToString(),
                       
                        
                    });
                }
               
                // A row always matches itself, except when its name is DBNull. Then ToString gives
                // "" and the null column does not match '', so the list stays empty and the row is
                // skipped.
                if (lstDetail.Count > 0)
                {
                    header.Add(new trial
                    {
                        id = drow.ItemArray[1].ToString(),
                        name = drow.ItemArray[2].ToString(),
                        
                        detail = lstDetail

                    });
                }
               
            }

            string rows = string.Empty;
            rows = JsonConvert.SerializeObject(header);
            return Content(rows, "application/json");

        }

        /// <summary>
        /// headerarray and detailarray are JSON array strings. Malformed JSON throws during
        /// deserialization, before anything is passed to the business layer.
        /// </summary>
        [HttpPost]
        public ActionResult savepurchaseservice(string EntryType, string headerarray, string detailarray,string userid)
        {
            List<purchaseserviceheader> lsth =
             JsonConvert.DeserializeObject<List<purchaseserviceheader>>(headerarray);
            List<purchaseservicedetail> lstd =
              JsonConvert.DeserializeObject<List<purchaseservicedetail>>(detailarray);


            BusinessLayer.FA.voucher voucher = new BusinessLayer.FA.voucher();

            // Both lists are converted to DataTables and passed to Savepurchaseservicedata
            // together with EntryType and userid. The resulting table is returned as JSON.
            DataTable tblh = lsttodt.ToDataTable(lsth);
            DataTable tbld = lsttodt.ToDataTable(lstd);

            DataTable result = voucher.Savepurchaseservicedata(EntryType, tblh, tbld, userid);

            string rows = string.Empty;

            rows = JsonConvert.SerializeObject(result);
            return Content(rows, "application/json");
        }

        [HttpGet]
        public ActionResult commonapipurchaseservice(int coid, int boid)
        {
            voucher voucher = new voucher();
            DataSet ds = voucher.getcommainapipurservice(coid, boid);
            String rows = string.Empty;
            rows = JsonConvert.SerializeObject(ds);
            return Content(rows, "application/json");

        }

        /// <summary>
        /// coid, boid and fyid arrive as strings. When the query omits sort, sortorder and search,
        /// they default to empty strings before being forwarded.
        /// </summary>
        [HttpGet]
        public ActionResult getpurchaseservicelist(int PageNumber, int PageSize, string coid, string boid, string fyid, string sort = "", string sortorder = "", string search = "")
        {
            voucher voucher = new voucher();
            DataSet ds = voucher.Getpurchaseservicelist(PageNumber, PageSize, coid,boid,fyid, sort, sortorder, search);
            String rows = string.Empty;
            rows = JsonConvert.SerializeObject(ds);
            return Content(rows, "application/json");

        }

        [HttpGet]
        public ActionResult getpurchaseservicedata(string coid, string boid,string id)
        {
            voucher voucher = new voucher();
            DataSet ds = voucher.Getpurchaseservicedata(coid, boid, id);
            String rows = string.Empty;
            rows = JsonConvert.SerializeObject(ds);
            return Content(rows, "application/json");

        }

        /// <summary>
        /// usertoken and flag are forwarded unchanged, along with the date range and ids.
        /// </summary>
        [HttpGet]
        public ActionResult getIncomeExpenseList(string coid, string boid,string fyid,string fromdate,string todate, string usertoken, string flag)
        {
            voucher voucher = new voucher();
            DataSet ds = voucher.getIncomeExpenseList(coid, boid, fyid,fromdate,todate, usertoken, flag);
            String rows = string.Empty;
            rows = JsonConvert.SerializeObject(ds);
            return Content(rows, "application/json");
        }

        /// <summary>
        /// Builds one chart object from the same query as getIncomeExpenseList. The labels are
        /// always the twelve month names. The data array holds one value per non-empty row of table
        /// 1, in row order, and is matched to the labels by position.
        /// </summary>
        [HttpGet]
        public ActionResult getIncomeExpenseListinBarchart(string coid, string boid, string fyid, string fromdate, string todate, string usertoken, string flag)
        {
            voucher voucher = new voucher();
            List<string> labels = new List<string>();
            List<int> incomeList = new List<int>();
            List<bardataset> bardatasets = new List<bardataset>();
            List<Barchart> barcharts = new List<Barchart>();
            DataSet ds = voucher.getIncomeExpenseList(coid, boid, fyid, fromdate, todate, usertoken, flag);
            // Table 1 supplies the values, so this throws if the DataSet has fewer than two
            // tables.
            DataRow[] foundRowIncomedata = ds.Tables[1].Select();
            int incomedataTbls = ds.Tables.Count;

            labels.Add("January");
            labels.Add("February");
            labels.Add("March");
            labels.Add("April");
            labels.Add("May");
            labels.Add("June");
            labels.Add("July");
            labels.Add("August");
            labels.Add("September");
            labels.Add("October");
            labels.Add("November");
            labels.Add("December");

            foreach (DataRow dtrow in foundRowIncomedata)     //income
            {
                // An empty value (a DBNull gives "") adds nothing, so the data array can be
                // shorter than the twelve labels.
                if(dtrow.ItemArray[0].ToString() != "")
                {
                    // Converting through decimal lets fractional text parse. Convert.ToInt32 then
                    // rounds halves to even, so 1234.5 becomes 1234 and 1235.5 becomes 1236.
                    // Values beyond the Int32 range throw OverflowException.
                    incomeList.Add(Convert.ToInt32(Convert.ToDecimal(dtrow.ItemArray[0].ToString())));
                }
                
            }

            // The chart has a single dataset; its label and colours are fixed strings.
            bardatasets.Add(new bardataset
            {
                label = "Expenses Data",
                data = incomeList.ToArray(),
                backgroundColor = "#42A5F5",
                hoverBackgroundColor = "#1E88E5",
            });
            // The response is an array holding this one chart object.
            barcharts.Add(new Barchart
            {
                labels = labels.ToArray(),
                datasets = bardatasets
            });
            DataTable dt = new DataTable();
            String rows = string.Empty;
            rows = JsonConvert.SerializeObject(barcharts);
            return Content(rows, "application/json");
        }

        /// <summary>
        /// When the query omits them, fromdate and todate arrive as null and are forwarded as null.
        /// </summary>
        [HttpGet]
        public ActionResult getpurchaseserviceregister(int coid, int boid,int userid, int fyid, string fromdate=null, string todate=null)
        {
            voucher voucher = new voucher();
            DataSet ds = voucher.getpurchaseserviceReg(coid, boid, userid, fyid, fromdate, todate);
            String rows = string.Empty;
            rows = JsonConvert.SerializeObject(ds);
            return Content(rows, "application/json");

        }

        [HttpGet]
        public ActionResult gettdsregister(int coid, int boid,int userid,int fyid,string fromdate=null,string todate = null)
        {
            voucher voucher = new voucher();
            DataSet ds = voucher.gettdsreg(coid, boid, userid, fyid, fromdate, todate);
            String rows = string.Empty;
            rows = JsonConvert.SerializeObject(ds);
            return Content(rows, "application/json");

        }
    }

    /// <summary>
    /// A flat set of string properties for a voucher line. In this file, only ROWNO and VOUCHERNO
    /// are assigned, both by Index.
    /// </summary>
    public class vouchermodel
    {
        public string id { set; get; }
        public string COID { set; get; }
        public string BOID { set; get; }
        public string USERID { set; get; }
        public string VOUCHERNO { set; get; }
        public string ROWNO { set; get; }
        public string VOUCHERDATE { set; get; }
        public string VOUCHERAMOUNT { set; get; }
        public string VOUCHERTYPE { set; get; }
        public string VOUCHERCATEGORY { set; get; }
        public string ACCOUNTID { set; get; }
        public string DRCR { set; get; }
        public string NARRATION { set; get; }
        public string REFID { set; get; }
        public string ISCONFIRM { set; get; }
        public string TRNTYPE { set; get; }
        public string CASHBANKID { set; get; }
        public string TOTALAMOUNT { set; get; }
        public string SUBTRNTYPEID { set; get; }
    }
    /// <summary>
    /// The per-account object returned by getstatementofaccount. Amounts are preformatted strings,
    /// and detailaccount nests the account's lines. report is never assigned here, so it serializes
    /// as null.
    /// </summary>
    public class accountStatement
    {
        public string ID { set; get; }
        public string accounthead { set; get; }
        public string groupid { set; get; }
        public string groupname { set; get; }
        public string openingbalancedr { set; get; }
        public string openingbalancecr { set; get; }
        public string closingbalance { set; get; }
        public string drsum { set; get; }
        public string crsum { set; get; }
        public string minrowno { set; get; }
        public string address1 { set; get; }
        public string address2 { set; get; }
        public string city { set; get; }
        public string state { set; get; }
        public string gstin { set; get; }
        public string type { set; get; }
        public List<accountvoucherdetail> detailaccount { set; get; }
        public List<reportname> report { set; get; }
    }
    /// <summary>
    /// One voucher line in an account statement. oppositeref holds either an HTML table fragment or
    /// an empty string. rowno is not assigned by getstatementofaccount, so it serializes as null.
    /// </summary>
    public class accountvoucherdetail
    {
        public string ID { set; get; }
        public string vno { set; get; }
        public string vdate { set; get; }
        public string narration { set; get; }
        public string dramount { set; get; }
        public string cramount { set; get; }
        public string rowtotal { set; get; }
        public string rowno { set; get; }
        public string accountid { set; get; }
        public string oppositeref { set; get; }
        /// <summary>
        /// Declared as int, although the value is parsed with Convert.ToInt16, so only values in
        /// the Int16 range reach it without an exception.
        /// </summary>
        public int trntype { set; get; }
        public Int64 voucherno { set; get; }
        public string voucherdate { set; get; }
      
    }
    /// <summary>
    /// One day in the cash book, journal book and combined book responses. cdate is the date
    /// column's ToString text, so its format follows the server's culture.
    /// </summary>
    public class cashbook
    {
        public string cdate { set; get; }
        public string openingbalance { set; get; }
        public string sumcr { set; get; }
        public string sumdr { set; get; }
        public string closingbalance { set; get; }
        public List<cashbookdetail> detail { set; get; }
    }

}
