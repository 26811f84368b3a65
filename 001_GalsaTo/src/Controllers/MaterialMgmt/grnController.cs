/*
 * Exposes the operations of the grn class as HTTP endpoints that return JSON. Each action creates
 * a new grn and passes its bound parameters, in order, to the grn method with the same name. The
 * exceptions are printgrndata and printgrndata1, which both call printgrn. The DataSet or
 * DataTable that comes back is serialized to JSON with Newtonsoft. The save actions first
 * deserialize JSON array strings into the model classes declared below, then turn those lists into
 * DataTables with CommonFunctions.ToDataTable before calling grn. Nothing is stored on the
 * controller, so no state is shared between requests or actions.
 */
using Microsoft.AspNetCore.Mvc;
using GalsaTo.BusinessLayer.MaterialManagement;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using System.Data;
using Microsoft.AspNetCore.Cors;

namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// Attribute routing gives each action the URL
    /// api/MaterialManagement/&lt;controller&gt;/&lt;action name&gt;, so renaming a method changes
    /// its public URL. Actions below that have no verb attribute accept any HTTP method. The CORS
    /// attribute applies whatever policy is registered under the name AllowAnyOrigin.
    /// </summary>
    [Route("api/MaterialManagement/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    [Produces("application/json")]
    [DisableRequestSizeLimit]
    public class grncontroller : Controller
    {
        /// <summary>
        /// Newtonsoft writes a DataSet as one JSON object whose keys are the table names and whose
        /// values are arrays of row objects. Returning that text through Content bypasses the MVC
        /// output formatters, so neither Produces nor any formatter setting reshapes it.
        /// </summary>
        [HttpGet]
        public ActionResult getgrncategory(int coid,int boid)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.getgrncategory(coid, boid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// When the query string has no search value, search binds as null, and missing ints bind
        /// as 0. All of them are forwarded without any check.
        /// </summary>
        [HttpGet]
        public ActionResult commonapigrn(int coid, int boid,int fyid, string search)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.commonapigrn(coid, boid,fyid, search);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }


        /// <summary>
        /// Returns a DataTable, which Newtonsoft writes as a bare JSON array of row objects rather
        /// than the table-keyed object that the DataSet actions return. Clients must read the two
        /// shapes differently.
        /// </summary>
        public ActionResult getlastgrnno(int coid, int boid, int fyid)
        {
            grn ge = new grn();
            System.Data.DataTable dt = ge.getlastgrnno(coid, boid, fyid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(dt);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// Like the other actions without a verb attribute, any HTTP method reaches it, and the
        /// returned DataTable goes out as a JSON array.
        /// </summary>
        public ActionResult rollbackgrn(int userid, int grnid)
        {
            grn ge = new grn();
            System.Data.DataTable dt = ge.rollbackgrn(userid, grnid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(dt);
            return Content(JSONString, "application/json");
        }

            /// <summary>
            /// Only coid is passed here, while most other actions also pass boid.
            /// </summary>
            public ActionResult getpurchaseaccount(int coid)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.getpurchaseaccount(coid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// grnid becomes 0 when the request omits it. poid stays a string and reaches
        /// grn.getsupplierpoitems exactly as sent.
        /// </summary>
        public ActionResult getsupplierpoitems(int coid, int boid,string poid,int grnid=0)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.getsupplierpoitems(coid, boid, poid, grnid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        public ActionResult getsupplierpos(int coid, int boid, int suplid)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.getsupplierpos(coid, boid, suplid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// billno arrives as raw text and is forwarded unchanged with the supplier and year ids.
        /// Whatever the DataSet holds is returned as the answer.
        /// </summary>
        public ActionResult checkforduplicatebillno(string billno, int suplid, int fyid)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.checkforduplicatebillno(billno, suplid, fyid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        public ActionResult checkforduplicatearno(string arno)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.checkforduplicatearno(arno);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        public ActionResult checkforduplicategateentryno(string gateentryno)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.checkforduplicategateentryno(gateentryno);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// Fifteen arguments go to grn.getgrnlist by position, and many neighbours share a type.
        /// Reordering either this signature or the grn method would still compile but swap values.
        /// Omitted optional filters arrive as "" or 0, and omitted dates as null.
        /// </summary>
        public ActionResult getgrnlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search,int fyid, string status="",int storeid =0,string searchtype="",int itemid = 0, string forqcreleased="",string fromdate=null, string todate = null)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.getgrnlist(PageNumber, PageSize, sort, sortorder, coid, boid, search,fyid, status, storeid, searchtype,itemid, forqcreleased, fromdate, todate);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// fromdate and todate are passed as text with no parsing here, and each becomes null when
        /// omitted.
        /// </summary>
        public ActionResult getgrnlistforconfirmation(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search,string fromdate=null, string todate = null)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.getgrnlistforconfirmation(PageNumber, PageSize, sort, sortorder, coid, boid, search,fromdate,todate);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// partyid is forwarded as the third argument, in the slot where other actions pass a grn
        /// or supplier id.
        /// </summary>
        public ActionResult getgrnlistforbillpassing(int coid, int boid, int partyid)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.getgrnlistforbillpassing(coid, boid, partyid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        public ActionResult getdrcrnoteforbillpassing(int coid, int boid, int grnid)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.getdrcrnoteforbillpassing(coid, boid, grnid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }


        public ActionResult getgrndata(int coid, int boid, int grnid)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.getgrndata(coid, boid, grnid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// drcrnonoteid is forwarded as the last argument, after fyid.
        /// </summary>
        public ActionResult printdrcrnote(int coid, int boid,int fyid,int drcrnonoteid)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.printdrcrnote(coid, boid, fyid, drcrnonoteid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// type is a free-text string handed to printdrcradvice unchanged.
        /// </summary>
        public ActionResult printdrcradvice(int coid, int boid, int fyid, int drcrno,string type)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.printdrcradvice(coid, boid, fyid, drcrno,type);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        public ActionResult printintimationtoiqc(int coid, int boid, int fyid, int itemid, int grnid)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.printintimationtoiqc(coid, boid, fyid, itemid, grnid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// fromdate and todate have no defaults, but omitting them still binds null rather than
        /// rejecting the request.
        /// </summary>
        public ActionResult printindentRegister(int coid, int boid, int fyid, string fromdate, string todate)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.printindentRegister(coid, boid, fyid, fromdate, todate);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// search defaults to null while searchtype defaults to "". Callers that test for "no
        /// filter" in grn must treat both forms. The twelve values are forwarded in the same order
        /// they are declared.
        /// </summary>
        public ActionResult getitemlistforiqc(int coid, int boid, int grnid, string forqcreleased, string sort, string sortorder,string fromdate=null,string todate = null,string search = null,string searchtype="",int id = 0,int storeid = 0)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.getitemlistforiqc(coid, boid, grnid, forqcreleased, sort, sortorder, fromdate, todate, search, searchtype, id,storeid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        public ActionResult getitemlistforconfirmation(int coid, int boid, int grnid)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.getitemlistforconfirmation(coid, boid, grnid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// Each array parameter carries JSON text of a list. A missing one binds null, and
        /// JsonConvert.DeserializeObject throws ArgumentNullException on a null string. So all five
        /// must be sent, for example as [], even when there is nothing to save in them.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult savegrn(string entrytype,string userid, int fyid, string grnheaderarray, string grndetailarray, string grnbatchwisearray, string grnleviesarray, string blankCatgArray)
        {
            List<grnheadermodel> grnheadermodels = JsonConvert.DeserializeObject<List<grnheadermodel>>(grnheaderarray);
            List<grndetailmodel> grndetailsmodels = JsonConvert.DeserializeObject<List<grndetailmodel>>(grndetailarray);
            List<grnbatchwisemodel> grnbatchwisemodels = JsonConvert.DeserializeObject<List<grnbatchwisemodel>>(grnbatchwisearray);
            // Unlike the other models, grnleviesmodel has long, int and decimal properties. A levy
            // entry whose value can't convert, such as "abc" for rate, makes this line throw
            // before grn.savegrn is reached.
            List<grnleviesmodel> grnleviesmodels = JsonConvert.DeserializeObject<List<grnleviesmodel>>(grnleviesarray);
            List<batchcatgmodel> batchCatgmodels = JsonConvert.DeserializeObject<List<batchcatgmodel>>(blankCatgArray);
            CommonFunctions cf = new CommonFunctions();
            grn ge = new grn();
            // The five tables are passed to grn.savegrn by position only, as header, detail,
            // batch-wise, levies and then batch category. They must stay in that order.
            DataTable dt = cf.ToDataTable<grnheadermodel>(grnheadermodels);
            DataTable dt1 = cf.ToDataTable<grndetailmodel>(grndetailsmodels);
            DataTable dt2 = cf.ToDataTable<grnbatchwisemodel>(grnbatchwisemodels);
            DataTable dt3 = cf.ToDataTable<grnleviesmodel>(grnleviesmodels);
            DataTable dt4 = cf.ToDataTable<batchcatgmodel>(batchCatgmodels);
            System.Data.DataTable ds = ge.savegrn(entrytype,userid, fyid, dt, dt1, dt2, dt3, dt4);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// coid, boid and grnid bind as strings, so any text is accepted and forwarded. Only the
        /// batch-wise array is converted, and it uses the same grnbatchwisemodel shape that savegrn
        /// takes.
        /// </summary>
        public ActionResult savegrniqc(string userid,string coid,string boid,string grnid,string grnbatchwisearray)
        {
            List<grnbatchwisemodel> grnbatchwisemodels = JsonConvert.DeserializeObject<List<grnbatchwisemodel>>(grnbatchwisearray);
            CommonFunctions cf = new CommonFunctions();
            grn ge = new grn();
            DataTable dt = cf.ToDataTable<grnbatchwisemodel>(grnbatchwisemodels);
            System.Data.DataTable ds = ge.savegrniqc(userid,coid,boid,grnid,dt);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// The list holds inprocessqcmodel items whatever the variable is called. It goes through
        /// the same JSON-to-DataTable path as the other saves.
        /// </summary>
        public ActionResult saveinprocessqc(string userid, string coid, string boid, string inprocessqcarray)
        {
            List<inprocessqcmodel> grnbatchwisemodels = JsonConvert.DeserializeObject<List<inprocessqcmodel>>(inprocessqcarray);
            CommonFunctions cf = new CommonFunctions();
            grn ge = new grn();
            DataTable dt = cf.ToDataTable<inprocessqcmodel>(grnbatchwisemodels);
            System.Data.DataTable ds = ge.saveinprocessqc(userid, coid, boid, dt);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// Takes the same input shape and does the same conversion as savegrniqc; only the grn
        /// method called differs.
        /// </summary>
        public ActionResult savegrnconfirmation(string userid, string coid, string boid, string grnid, string grnbatchwisearray)
        {
            List<grnbatchwisemodel> grnbatchwisemodels = JsonConvert.DeserializeObject<List<grnbatchwisemodel>>(grnbatchwisearray);
            CommonFunctions cf = new CommonFunctions();
            grn ge = new grn();
            DataTable dt = cf.ToDataTable<grnbatchwisemodel>(grnbatchwisemodels);
            System.Data.DataTable ds = ge.savegrnconfirmation(userid, coid, boid, grnid, dt);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        public ActionResult printgrndata1(int coid, int boid, int grnid)
        {


            grn ge = new grn();
            System.Data.DataSet ds = ge.printgrn(coid, boid, grnid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);

            // printgrn must return at least five tables, because indexing Tables[4] throws
            // otherwise. Wrapping the first five in an anonymous object replaces their own names
            // with the fixed keys table0 to table4, so clients see stable names whatever printgrn
            // calls them. Any table after the fifth is left out.
            var tup = new { table0 = ds.Tables[0], table1 = ds.Tables[1], table2 = ds.Tables[2], table3 = ds.Tables[3], table4 = ds.Tables[4] };

            return Content(JsonConvert.SerializeObject(tup), "application/json");
        }

        public ActionResult printgrndata(int coid, int boid, int grnid)
        {

            try
            {
                grn ge = new grn();
                // The code below reads Tables[1] as item lines and Tables[5] as batch rows, so
                // printgrn must return at least six tables or the indexing throws.
                System.Data.DataSet ds = ge.printgrn(coid, boid, grnid);


                List<grndetail> grndetails = new List<grndetail>();
                List<grnbatchwisemodel> grnbatchwisemodels = new List<grnbatchwisemodel>();
                List<grnbatchwisemodel> grnbatchwisemodels1 = new List<grnbatchwisemodel>();


                System.Data.DataRow[] dr1 = ds.Tables[5].Select();

                DataRow[] dr = ds.Tables[1].Select();
                // Columns are read by ItemArray position, not by name, so these indexes must
                // follow printgrn's column order exactly. The positions are not sequential:
                // quantitybroken is 22, grn id 24 and hsncode 27.
                foreach (var itemscol in dr)
                {
                    // Builds a DataTable.Select filter from column 24, matched against grnid, and
                    // column 1, matched against itemid. For example, values 15 and 302 give
                    // "grnid= 15 and itemid=302". Both columns need values, because DBNull renders
                    // as empty text, which leaves an incomplete expression that Select rejects.
                    string expr = "grnid= " + itemscol.ItemArray[24]?.ToString() + " and itemid=" + itemscol.ItemArray[1]?.ToString();

                    System.Data.DataRow[] dr2 = ds.Tables[5].Select(expr);

                    // A fresh list for each item line keeps each line's batches separate. Reusing
                    // one list would give every line the batches of all the lines before it.
                    grnbatchwisemodels = new List<grnbatchwisemodel>();

                    foreach (var itemscol1 in dr2)
                    {
                        // Only quantity, expiry date, manufacturing date, batch number and sample
                        // quantity are copied, from batch columns 2, 5, 6, 8 and 9. The other
                        // grnbatchwisemodel fields stay null.
                        grnbatchwisemodels.Add(new grnbatchwisemodel()
                        {
                            quantity = itemscol1.ItemArray[2].ToString(),
                            expirydate = itemscol1.ItemArray[5].ToString(),
                            mfgdate = itemscol1.ItemArray[6].ToString(),
                            batchno = itemscol1.ItemArray[8].ToString(),
                            sampleqty = itemscol1.ItemArray[9].ToString(),
                        });
                    }

                    // A line with more than one matching batch row gets blank batchno, mfgdate and
                    // expirydate, and carries its batches in batchmodel. With zero or one row,
                    // those three fields come from line columns 15 to 17, and batchmodel is the
                    // one empty list shared by all such lines. For example, three matching rows
                    // give a three-entry batchmodel and batchno "". One row gives the line's own
                    // batch number and no nested entries.
                    grndetails.Add(new grndetail()
                    {
                        itemdetail = itemscol.ItemArray[0].ToString(),
                        quantitybilled = itemscol.ItemArray[3].ToString(),
                        quantityreceived = itemscol.ItemArray[4].ToString(),
                        quantityrejected = itemscol.ItemArray[5].ToString(),
                        quantitshortage = itemscol.ItemArray[6].ToString(),
                        quantitysurplus = itemscol.ItemArray[7].ToString(),
                        quantitybroken = itemscol.ItemArray[22].ToString(),
                        itemrate = itemscol.ItemArray[8].ToString(),
                        itemdiscount = itemscol.ItemArray[9].ToString(),
                        hsncode = itemscol.ItemArray[27].ToString(),
                        igstamt = itemscol.ItemArray[11].ToString(),
                        cgstamt = itemscol.ItemArray[12].ToString(),
                        sgstamt = itemscol.ItemArray[13].ToString(),
                        batchno = dr2.Length <= 1 ? itemscol.ItemArray[15].ToString() : "",
                        mfgdate = dr2.Length <= 1 ? itemscol.ItemArray[16].ToString() : "",
                        expirydate = dr2.Length <= 1 ? itemscol.ItemArray[17].ToString() : "",
                        igst = itemscol.ItemArray[19].ToString(),
                        cgst = itemscol.ItemArray[20].ToString(),
                        sgst = itemscol.ItemArray[21].ToString(),
                        totalamt = itemscol.ItemArray[23].ToString(),
                        taxableamount = itemscol.ItemArray[25].ToString(),
                        receiptuom = itemscol.ItemArray[26].ToString(),
                        batchmodel = dr2.Length > 1 ? grnbatchwisemodels : grnbatchwisemodels1

                    });
                }


                string JSONString = string.Empty;
                // The response is the printgrn DataSet itself, serialized as the same table-keyed
                // object that the other DataSet actions return.
                JSONString = JsonConvert.SerializeObject(ds);

                return Content(JSONString, "application/json");

            }
            catch (Exception)
            {

                throw;
            }

        }

        public ActionResult getSupplierList(int coid, int boid, int fyid)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.getSupplierList(coid, boid, fyid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// searchtype and qcdone default to "" and the dates to null when omitted. All twelve
        /// values go to grn.getinprocessqclist by position.
        /// </summary>
        public ActionResult getinprocessqclist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, int fyid, string searchtype = "", string qcdone = "", string fromdate = null, string todate = null)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.getinprocessqclist(PageNumber, PageSize, sort, sortorder, coid, boid, search, fyid, searchtype, qcdone, fromdate, todate);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// partyid, itemid and reportid are strings with the text defaults "0", "0" and "4". An
        /// omitted value therefore reaches grn.getgrnreportdata as that text, not as a number.
        /// </summary>
        [HttpGet]
        public ActionResult getgrnreportdata(int coid, int boid, int fyid, string fromdate, string todate, string status = "", string partyid="0",string itemid="0", string reportid = "4")
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.getgrnreportdata(coid, boid, fyid, fromdate, todate, status, partyid, itemid, reportid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// recdqty is bound and forwarded as text, and no quantity parsing happens in this action.
        /// </summary>
        [HttpGet]
        public ActionResult getlatedeliveryreportdata(int coid, int boid, int fyid, string fromdate, string todate, string recdqty)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.getlatedeliveryreportdata(coid, boid, fyid, fromdate, todate, recdqty);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }

        /// <summary>
        /// Scoped only by company, branch and year ids, with no date range, unlike the two report
        /// actions above.
        /// </summary>
        public ActionResult grnsummarisereport(int coid, int boid, int fyid)
        {
            grn ge = new grn();
            System.Data.DataSet ds = ge.grnsummarisereport(coid, boid, fyid);
            string JSONString = string.Empty;
            JSONString = JsonConvert.SerializeObject(ds);
            return Content(JSONString, "application/json");
        }
    }

    /// <summary>
    /// Header row of a savegrn request, held as the first element of grnheaderarray. Every property
    /// is a string, so a JSON number such as 1250.5 deserializes as the text "1250.5", and this
    /// controller checks nothing numerically.
    /// </summary>
    public class grnheadermodel
    {
        public string grnid { get; set; }
        public string grndate { get; set; }
        public string grnnumber { get; set; }
        public string grncategoryid { get; set; }
        public string gatenoteid { get; set; }
        public string storeid { get; set; }
        public string suplid { get; set; }
        public string poid { get; set; }
        public string billamount { get; set; }
        public string totaltaxamount { get; set; }
        public string billdiscount { get; set; }
        public string billroundoff { get; set; }
        public string billno { get; set; }
        public string billdate { get; set; }
        public string chalanno { get; set; }
        public string chalandate { get; set; }
        public string gateentryno { get; set; }
        public string gateentrydate { get; set; }
        public string purchaseaccount { get; set; }
        public string grno { get; set; }
        public string grdate { get; set; }
        public string drcrnoteno { get; set; }
        public string billpassamount { get; set; }
        public string boid { get; set; }
        public string coid { get; set; }
        public string remarks { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string fyid { get; set; }
        public string suplname { get; set; }
        public string supladdress1 { get; set; }
        public string supladdress2 { get; set; }
        public string suplcity { get; set; }
        public string suplstate { get; set; }
        public string suplpincode { get; set; }
        public string suplphoneno { get; set; }
        public string igstamount { get; set; }
        public string cgstamount { get; set; }
        public string sgstamount { get; set; }
        public string freightandoctroi { get; set; }
        public string othercharges { get; set; }
        public string customduty { get; set; }
        public string otherdiscount { get; set; }
        public string jobworkamount { get; set; }
        public string levyamount { get; set; }
        public string transportid { get; set; }
        public string vehicleno { get; set; }

    }

    /// <summary>
    /// Pairs of id and refno sent as blankCatgArray to savegrn, where they become the fifth
    /// DataTable.
    /// </summary>
    public class batchcatgmodel
    {
        public string id { get; set; }
        public string refno { get; set; }
    }
    /// <summary>
    /// Item line of a savegrn request, held entirely as strings like the header. It repeats
    /// grndetail's quantity and tax fields, but also carries ids such as orderid, gstid and
    /// brandid, and has no nested batch list.
    /// </summary>
    public class grndetailmodel
    {
        public string id { get; set; }
        public string grnid { get; set; }
        public string itemid { get; set; }
        public string quantitybilled { get; set; }
        public string quantityreceived { get; set; }
        public string quantityrejected { get; set; }
        public string quantitshortage { get; set; }
        public string quantitysurplus { get; set; }
        public string quantitybroken { get; set; }
        public string itemrate { get; set; }
        public string itemdiscount { get; set; }
        public string ratediff { get; set; }
        public string itemtax { get; set; }
        public string brandid { get; set; }
        public string hsncode { get; set; }
        public string arnumber { get; set; }
        public string qtyissued { get; set; }
        public string receiptuom { get; set; }
        public string issueuom { get; set; }
        public string batchno { get; set; }
        public string expirydate { get; set; }
        public string mfgdate { get; set; }
        public string orderid { get; set; }
        public string gstid { get; set; }
        public string igstamount { get; set; }
        public string cgstamount { get; set; }
        public string sgstamount { get; set; }
        public string sampleqty { get; set; }
        public string qcdate { get; set; }
        public string qcby { get; set; }
        public string nextqcdate { get; set; }
        public string assay { get; set; }
        public string lod { get; set; }
       
    }

    /// <summary>
    /// Item line shape that printgrndata fills from Tables[1]. That action never sets grnid,
    /// itemid, arnumber, qtyissued or issueuom, so they stay null there.
    /// </summary>
    public class grndetail
    {
        public string grnid { get; set; }
        public string itemid { get; set; }
        public string itemdetail { get; set;}
        public string quantitybilled { get; set; }
        public string quantityreceived { get; set; }
        public string quantityrejected { get; set; }
        public string quantitshortage { get; set; }
        public string quantitysurplus { get; set; }
        public string quantitybroken { get; set; }
        public string itemrate { get; set; }
        public string itemdiscount { get; set; }
        public string hsncode { get; set; }
        public string arnumber { get; set; }
        public string qtyissued { get; set; }
        public string receiptuom { get; set; }
        public string issueuom { get; set; }
        public string igstamt { get; set; }
        public string cgstamt { get; set; }
        public string sgstamt { get; set; }
        public string igst { get; set; }
        public string cgst { get; set; }
        public string sgst { get; set; }
        public string totalamt { get; set; }
        public string taxableamount { get; set; }
        public string expirydate { get; set; }
        public string mfgdate { get; set; }
        public string batchno { get; set; }

        /// <summary>
        /// Holds the batch breakdown only when a line has more than one batch row. Otherwise
        /// printgrndata assigns an empty list, not null.
        /// </summary>
        public List<grnbatchwisemodel> batchmodel { get; set; }
    }

    /// <summary>
    /// Batch-level row used by savegrn, savegrniqc, savegrnconfirmation and printgrndata. Each path
    /// fills only the fields its JSON sends or its code copies, and the rest stay null.
    /// </summary>
    public class grnbatchwisemodel
    {
        public string id { get; set; }
        public string grnid { get; set; }
        public string itemid { get; set; }
        public string quantity { get; set; }
        public string brandid { get; set; }
        public string arnumber { get; set; }
        public string expirydate { get; set; }
        public string mfgdate { get; set; }
        public string orderid { get; set; }
        public string batchno { get; set; }
        public string sampleqty { get; set; }
        public string qcdate { get; set; }
        public string qcby { get; set; }
        public string nextqcdate { get; set; }
        public string assay { get; set; }
        public string lod { get; set; }
        public string releasedate { get; set; }
        public string sampledate { get; set; }
        public string supplierretestdate { get; set; }
        public string quantityrejected { get; set; }
        public string confirmdate { get; set; }
        public string rejectionreasonid { get; set; }
        public string qcexpirydate { get; set; }
        public string confirmedby { get; set; }
        public string blankcatgid { get; set; }


    }

    /// <summary>
    /// Levy line for savegrn. When the JSON omits one of its numeric properties, that property
    /// defaults to 0, while uom and hsncode stay null.
    /// </summary>
    public class grnleviesmodel
    {
        public long id { get; set; }
        public long grnid { get; set; }
        public int levyid { get; set; }
        public decimal quantity { get; set; }
        public decimal rate { get; set; }
        public string uom { get; set; }
        public int uomid { get; set; }
        public decimal amount { get; set; }
        public string hsncode { get; set; }
        public int gstid { get; set; }
        public decimal igstamt { get; set; }
        public decimal cgstamt { get; set; }
        public decimal sgstamt { get; set; }
        public decimal igstrate { get; set; }
        public decimal cgstrate { get; set; }
        public decimal sgstrate { get; set; }
    }
}
