/*
 * Exposes HTTP endpoints for quotes, enquiries, proforma invoices, business-segment trees,
 * customer lists, tender items, customer ratings and sale forecasts. Most actions create a new
 * Marketing object for the request, pass the bound query or form values straight into it, and
 * return the DataSet or DataTable it gives back as JSON text produced by Newtonsoft.Json. Save
 * actions receive JSON arrays as strings, deserialize each into a list of a model type, turn each
 * list into a DataTable with CommonFunctions.ToDataTable, and pass all the tables to one Marketing
 * call. The file actions build a storage folder from a root picked by osservertype plus
 * QuamelinImages/module/form/id/, and check it with CommonFunctions.IsInsideFolder before reading
 * or writing. The two segment endpoints rebuild a nested tree from a flat table through the
 * recursive AddNodes. The controller has no fields, so nothing is shared between requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using GalsaTo.BusinessLayer.Marketing;
using System.Data;
using System.Dynamic;

namespace GalsaTo.Controllers.Quote
{
    /// <summary>
    /// The first template maps each action to api/Quote/Marketing/{action name}, because the
    /// [controller] token is the class name without its Controller suffix. The other two templates
    /// carry no [action] token and are added alongside the first one. DisableRequestSizeLimit at
    /// class level lifts the request body size cap for every action, so large multipart uploads and
    /// long JSON form values are not refused for size. EnableCors applies the CORS policy
    /// registered under the given name.
    /// </summary>
    [Route("api/Quote/[controller]/[action]")]
    [EnableCors("AllowAnyOrigin")]
    [Produces("application/json")]
    [Route("api/Städte")]
    [Route("API/STÄDTE")]
    [DisableRequestSizeLimit]
    public class MarketingController : Controller
    {
        #region Quote start    

        /// <summary>
        /// Streams a stored file back as a download. The folder is root +
        /// QuamelinImages/module/form/RefNo/ and fileName is appended to it. For example, with
        /// osservertype "Linux", base directory "/srv/app/galsato/bin/", module "Quote", form
        /// "Images", RefNo "15" and fileName "a.pdf", the file read is
        /// /srv/app/QuamelinImages/Quote/Images/15/a.pdf. The response content type is always
        /// application/pdf, whatever the file's real type, and fileName becomes the name offered to
        /// the browser.
        /// </summary>
        [HttpGet]
        public IActionResult Getfiles(string url, string fileName, string osservertype, string module, string form, string RefNo)
        {
            // Any osservertype value other than exactly "Linux", including null, takes the desktop
            // branch below.
            string path = "";
            string folder = "";
            string filepath = "QuamelinImages/" + module + "/" + form + "/" + RefNo + "/";
            if (osservertype == "Linux")
            {
                // Keeps the base directory only up to the "galsato/" segment, so files live beside
                // the application folder rather than inside it: "/srv/app/galsato/bin/" becomes
                // "/srv/app/". When the base directory does not contain "galsato/", IndexOf
                // returns -1 and Substring throws ArgumentOutOfRangeException.
                path = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));
            }
            else
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory); // Local system path
            }
            // Path.Combine with one argument returns it unchanged, so the folder is simply the
            // string concatenation of the root and the relative part. No separator is added
            // between them, so the root's own trailing separator decides how the two join.
            folder = Path.Combine(path + filepath);
            // Path.Combine returns fileName by itself when fileName is a rooted path. The
            // IsInsideFolder call below therefore receives the final target path, not just the
            // folder.
            var path1 = Path.Combine(folder, fileName);
            // The combined path is compared against root + "QuamelinImages/". A negative answer
            // ends the request with 400 before any disk access.
            if (!CommonFunctions.IsInsideFolder(path + "QuamelinImages/", path1))
            {
                return BadRequest();
            }
            // Reads the whole file into memory before responding. A missing file throws
            // FileNotFoundException, and it is not caught in this method.
            byte[] bytes = System.IO.File.ReadAllBytes(path1);
            return File(bytes, "application/pdf", fileName);

        }

        /// <summary>
        /// Resolves the path exactly as Getfiles does, but returns an open read-only FileStream
        /// instead of a byte array. The framework writes the stream to the response, and the method
        /// keeps no reference to it. The method contains no await, so it runs synchronously and
        /// returns a completed task.
        /// </summary>
        [HttpGet]
        public async Task<FileStream> DownloadFile(string url, string fileName, string osservertype, string module, string form, string RefNo)
        {
            string path = "";
            string filepath = "QuamelinImages/" + module + "/" + form + "/" + RefNo + "/";
            if (osservertype == "Linux")
            {
                // Same "galsato/" trimming as in Getfiles, with the same exception when the
                // segment is missing.
                path = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));
            }
            else
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory); // Local system path
            }
            var currentDirectory = Path.Combine(path + filepath);
            // Combining a single path returns it unchanged; the second Combine adds the file name.
            var newPath = Path.Combine(currentDirectory);
            newPath = Path.Combine(newPath,fileName);
            // Unlike Getfiles, a failed check throws instead of returning 400. Nothing in this
            // method catches it, so the outcome depends on the application's exception handling.
            if (!CommonFunctions.IsInsideFolder(path + "QuamelinImages/", newPath))
            {
                throw new UnauthorizedAccessException("Invalid file path.");
            }
            // FileMode.Open throws FileNotFoundException when the file does not exist.
            // FileAccess.Read leaves the file open to other readers.
            return new FileStream(newPath, FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// Writes the fixed text "Hello World!" into test.txt directly under the QuamelinImages
        /// folder. The response includes the resolved root, so a caller can see where the trimming
        /// rule points and whether that folder accepts writes. The module, form and id arguments
        /// play no part in the result.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult UploadFile1(string module, string form, string QuoteId, string Quoteno)
        {
            var uploads = Directory.GetCurrentDirectory();
            var uploads1 = AppDomain.CurrentDomain.BaseDirectory;
            // This action always uses the "galsato/" trimming, whatever the host OS. It throws if
            // the segment is absent from the base directory.
            var path = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));

            string filePath = Path.Combine(path + "QuamelinImages/", "test.txt");
            // WriteAllText replaces any existing test.txt. It throws DirectoryNotFoundException if
            // the QuamelinImages folder does not exist, because no directory is created here.
            System.IO.File.WriteAllText(filePath, "Hello World!");
            return Json("Upload Successful 111." + path);
        }

        /// <summary>
        /// Saves every multipart file in the request under QuamelinImages/module/form/QuoteId/ and
        /// records each saved file through Marketing.InsertUpdateQuoteinfo. Any exception inside
        /// the loop is turned into a JSON "Upload Failed" message. Files written before the failure
        /// stay on disk, and their rows stay recorded.
        /// </summary>
        [HttpPost]
        public ActionResult UploadFile(string module, string form, string QuoteId, string Quoteno, string coid, string boid, string fyid, string userid, string osservertype, string imagesArray)
        {
            Marketing marketing = new Marketing();
            CommonFunctions common = new CommonFunctions();
            string filePath = "";
            string path ="";
            try
            {
                // Reading Request.Form parses the body. A request that is not form-encoded or
                // multipart throws InvalidOperationException here, which the catch below reports
                // as an upload failure.
                for (int i = 0; i < Request.Form.Files.Count; i++)
                {

                    var file = Request.Form.Files[i];

                    // The folder is rebuilt on every pass, but its inputs never change inside the
                    // loop, so every file in one request lands in the same folder.
                    string filepath = "QuamelinImages/"+ module + "/"+ form + "/"+ QuoteId + "/";

                    if (osservertype == "Linux")
                    {
                        path = AppDomain.CurrentDomain.BaseDirectory.Substring(0, AppDomain.CurrentDomain.BaseDirectory.IndexOf("galsato/"));
                    }
                    else
                    {
                        path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory); // Local system path
                    }
                    filePath = Path.Combine(path + filepath);
                    // The folder, not the final file path, is checked. This happens before
                    // CreateDirectory, so no directory is created for a rejected path. The file
                    // name is reduced to a bare name further down.
                    if (!CommonFunctions.IsInsideFolder(path + "QuamelinImages/", filePath))
                    {
                        throw new UnauthorizedAccessException("Invalid upload path.");
                    }
                    // CreateDirectory also creates any missing parent folders, such as
                    // QuamelinImages itself on first use.
                    if (!Directory.Exists(filePath))
                    {
                        System.IO.Directory.CreateDirectory(filePath);
                    }
                    // Zero-length parts are skipped entirely: no file is written and no database
                    // call is made for them.
                    if (file.Length > 0)
                    {
                        // For a part with disposition form-data; name="files";
                        // filename="plan.pdf", FileName is "\"plan.pdf\"". Trim removes the
                        // quotes, and Path.GetFileName drops any directory part, so "x/plan.pdf"
                        // also becomes "plan.pdf".
                        var fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition)
                            .FileName
                            .Trim('"'));

                        var filepat = Path.Combine(filePath, fileName);
                        // FileMode.Create overwrites an existing file of the same name. A repeated
                        // upload therefore replaces the bytes, while InsertUpdateQuoteinfo is
                        // called again for it.
                        using (var fileStream = new FileStream(filepat, FileMode.Create))
                        {
                            file.CopyTo(fileStream);
                            // The insert runs only after CopyTo has finished, so a row is recorded
                            // only for a fully copied file. If the insert throws, the written file
                            // remains on disk.
                            marketing.InsertUpdateQuoteinfo("Insert", "1", fileName, filepat, QuoteId, Quoteno, coid, boid, fyid);
                        }
                    }
                }
                // filePath holds the folder of the last file processed. With no files in the
                // request it is still "", and the message is just "Upload Success.".
                return Json("Upload Success." + filePath );

            }
            catch (Exception ex)
            {

                // Failures still produce a normal 200 JSON result, so clients must inspect the
                // text to tell success from failure.
                return Json("Upload Failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Loads the lookup data for the quote screens. An empty string is passed as Marketing's
        /// last argument, so the token parameter does not reach it. Compare getcommanapiquotepi,
        /// which forwards its token.
        /// </summary>
        [HttpGet]
        public ActionResult GetQuoteCommonApi(int coid, int boid, int fyid, int userid = 0, string token=null)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.GetCommonApi(coid, boid, fyid, userid, "");
            string json = string.Empty;
            // Newtonsoft.Json writes a DataSet as one object with a property per table name, each
            // holding an array of row objects. Clients read results by table name.
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Picks one of two list queries. A non-empty passtype selects
        /// GetQuotationconfimedpendinglist, which takes fyid, passtype, offertype and requestedid.
        /// Otherwise GetQuotationlist is called with useraccesstoken, searchtype, enqno and
        /// offeruserid and no fyid. For example, passtype "" or an absent passtype gives the plain
        /// quotation list, while passtype "1" gives the confirmed/pending list.
        /// </summary>
        [HttpGet]
        public ActionResult getQuotationlist(int PageNumber, int PageSize, string coid, string boid, string fyid, int menuid, string sort = "", string sortorder = "", string search = "", string useraccesstoken = "", string userid = "", string quotestatus = "", string zone = "", string region = "", string searchtype = "", string enqno = "", string passtype = "", string offertype = "", int requestedid = 0, string offeruserid = "")
        {
            Marketing marketing = new Marketing();
            DataSet ds = new DataSet();
            // A query value sent as empty text binds as null under default MVC model binding,
            // while an omitted one takes the "" default, so both must be tested.
            if (passtype != "" && passtype != null)
            {
                ds = marketing.GetQuotationconfimedpendinglist(PageNumber, PageSize, coid, boid, fyid, menuid, sort, sortorder, search, userid, quotestatus, zone, region, passtype, offertype, requestedid);
            }
            else
            {
             ds = marketing.GetQuotationlist(PageNumber, PageSize, coid, boid, menuid, sort, sortorder, search, useraccesstoken, userid, quotestatus, zone, region,searchtype, enqno, offeruserid);
            }
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns one quotation's full data for the given company, branch and quote id.
        /// </summary>
        [HttpGet]
        public ActionResult getquoteorderdata(int coid, int boid, int quoteid)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.getquotationdata(coid, boid, quoteid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns the data of a numbered revision of a quotation; revisedno picks the revision and
        /// quoteid the quotation.
        /// </summary>
        [HttpGet]
        public ActionResult Getreviseddata(int coid, int boid, int revisedno,int quoteid)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.Getreviseddata(coid, boid, revisedno,quoteid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Saves a whole quotation in one call: header, lines, business segments, payment terms,
        /// terms and conditions, documents, installation, images and levies. Each arrives as a JSON
        /// array string. entrytype and documentid (0 when omitted) are passed through to tell
        /// Marketing what kind of save to perform.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult Savequotation(string entrytype, string userid, string hdrDataarray, string dtldataarray, string bseg,
            string paymentdataarray, string termsDataarray, string documentsDataarray, string QuoteInstallation, string QuoteImages,
            string coid, string boid, string fyid, string leviesarray,int documentid=0)
        {
            try
            {
                //Deserializing JSON Data
                List<Quotehdr> hdrmodel = JsonConvert.DeserializeObject<List<Quotehdr>>(hdrDataarray);
                // JsonConvert.DeserializeObject throws ArgumentNullException when its input is
                // null, so every array parameter must be present in the request, even if only as
                // "[]".
                List<Quotedtl> dtlmodel = JsonConvert.DeserializeObject<List<Quotedtl>>(dtldataarray);
                List<buisnesssegment> bsegmodel = JsonConvert.DeserializeObject<List<buisnesssegment>>(bseg);
                List<Quotepaymentterms> paymentdata = JsonConvert.DeserializeObject<List<Quotepaymentterms>>(paymentdataarray);
                List<termsandconditions> termsdata = JsonConvert.DeserializeObject<List<termsandconditions>>(termsDataarray);
                List<quotedocumentinfo> documentsdata = JsonConvert.DeserializeObject<List<quotedocumentinfo>>(documentsDataarray);
                List<quoteinstallation> installationdata = JsonConvert.DeserializeObject<List<quoteinstallation>>(QuoteInstallation);
                List<quoteimages> imagesdata = JsonConvert.DeserializeObject<List<quoteimages>>(QuoteImages);
                
                List<levies_pi> levesData = JsonConvert.DeserializeObject<List<levies_pi>>(leviesarray);


                // converting to data table array
                CommonFunctions functions = new CommonFunctions();
                Marketing marketing = new Marketing();
                // The DataTables are passed to Marketing purely by position. Most of them share
                // the DataTable type, so swapping two arguments still compiles but stores the
                // wrong data. Keep the order aligned with InsertUpdateQuotationItems.
                DataTable hdrtable = functions.ToDataTable(hdrmodel);
                DataTable dtltable = functions.ToDataTable(dtlmodel);
                DataTable bsegtable = functions.ToDataTable(bsegmodel);
                DataTable paymenttable = functions.ToDataTable(paymentdata);
                DataTable termstable = functions.ToDataTable(termsdata);
                DataTable documenttable = functions.ToDataTable(documentsdata);
                DataTable installationtable = functions.ToDataTable(installationdata);
                DataTable imagestable = functions.ToDataTable(imagesdata);
                DataTable leviestable = functions.ToDataTable(levesData);

                // saving into database
                DataTable dt = marketing.InsertUpdateQuotationItems(entrytype, userid, hdrtable, dtltable, bsegtable, paymenttable, termstable, documenttable, installationtable, imagestable, coid, boid, fyid, leviestable, documentid);
                string json = string.Empty;
                json = JsonConvert.SerializeObject(dt);
                return Content(json, "application/json");
            }
            catch (Exception)
            {
                // A bare throw rethrows the original exception with its stack trace, so the
                // behaviour is the same as having no try block.
                throw;
            }
        }

        /// <summary>
        /// Returns the print data for a quotation; all ids stay strings and are handed to Marketing
        /// unconverted.
        /// </summary>
        [HttpGet]
        public ActionResult GetQuoteprintdata(string coid, string boid, string userid, string fyid, string quoteid)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataSet ds = marketing.GetQuoteprintdata(coid, boid, userid, fyid, quoteid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Same as GetQuoteprintdata, but for the revision selected by revisedid.
        /// </summary>
        [HttpGet]
        public ActionResult GetQuoteprintreviseddata(string coid, string boid, string userid, string fyid, string quoteid,int revisedid)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataSet ds = marketing.GetQuoteprintreviseddata(coid, boid, userid, fyid, quoteid, revisedid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns the quote actions data for this quote and user, as produced by
        /// Marketing.checkQuoteactions.
        /// </summary>
        [HttpGet]
        public ActionResult checkQuoteactions(string coid, string boid, string userid, string fyid, string quoteid)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();
            DataSet ds = marketing.checkQuoteactions(coid, boid, userid, fyid, quoteid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Performs one quote action. entrytype and the optional fields travel together to
        /// Marketing.savequoteactions. The optional fields default to "" when omitted, so a caller
        /// sends only the fields that its action uses.
        /// </summary>
        [HttpPost]
        public ActionResult Savequoteactions(string entrytype, string coid, string boid, string userid, string fyid, string quoteid, string rejectionremarks = "", string rejectid = "",
                  string dealerids = "", string deptids = "", string status = "", string intimationto = "")
        {
            Marketing marketing = new Marketing();
            DataTable dt = marketing.savequoteactions(entrytype, coid, boid, userid, fyid, quoteid, rejectionremarks, rejectid, dealerids, deptids, status, intimationto);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }
        #endregion-Quote end

        #region-Business segment start
        /// <summary>
        /// Builds the business-segment tree for a quote. Rows with level = 1 become roots, and
        /// AddNodes attaches everything below them. Columns are read by position: 0 id, 1 name, 2
        /// parentid, 4 value, 5 parentname, 6 selected. For example, a level-1 row with id 1 and a
        /// row with parentid 1 and id 5 give one root, 1, with child 5.
        /// </summary>
        [HttpGet]
        public ActionResult getquotebsegmentlist(string coid, string userid, string segmentid = "", string quoteid = "")
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing Marketing = new Marketing();
            DataTable dt = Marketing.getquotebsegmentlist(coid, userid, segmentid, quoteid);
            List<bsegmentmodel> nodes = new List<bsegmentmodel>();
            string filter = "level = 1";
            DataRow[] dr = dt.Select(filter);
            foreach (var item in dr)
            {
                // The filter is built by concatenating the id into a DataTable.Select expression,
                // such as "parentid= 1", so it works as a numeric comparison only while the ids
                // are numbers.
                string filterString = "parentid= " + item.ItemArray[0].ToString();
                DataRow[] theSelectedRows = dt.Select(filterString);
                List<bsegmentmodel> aa = new List<bsegmentmodel>();
                if (theSelectedRows.Length > 0)
                {
                    aa = AddNodes(theSelectedRows, dt);
                }
                // int.Parse throws FormatException if the id or parentid cell is DBNull, since
                // that prints as "". bool.Parse accepts only "True" or "False" text, which is what
                // a boolean column prints.
                nodes.Add(new bsegmentmodel { id = int.Parse(item.ItemArray[0].ToString()), value = item.ItemArray[4].ToString(), name = item.ItemArray[1].ToString(), parentid = int.Parse(item.ItemArray[2].ToString()), parentname = item.ItemArray[5].ToString(), selected = bool.Parse(item.ItemArray[6].ToString()), child = aa });
            }

            string json = string.Empty;

            json = JsonConvert.SerializeObject(nodes);
            return Content(json, "application/json");
        }
        #endregion-Business segment end
      
        #region-Enquiry start
        /// <summary>
        /// Loads the lookup data for the enquiry screens. userid defaults to 0 when omitted.
        /// </summary>
        [HttpGet]
        public ActionResult GetenqCommonApi(int coid, int boid, int fyid, int userid = 0)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.GetenqCommonApi(coid, boid, fyid, userid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns one page of enquiries. Every filter is optional, defaults to "", and is passed
        /// on unchanged.
        /// </summary>
        [HttpGet]
        public ActionResult getenquirylist(int PageNumber, int PageSize, string coid, string boid, string sort = "", string sortorder = "", string search = "", string searcheqno = "", string enqtype = "", string enqstatus = "", string userid = "", string regionid = "", string zoneid = "", string mktguserid = "")
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.GetEnquirylist(PageNumber, PageSize, coid, boid, sort, sortorder, search, searcheqno, enqtype, enqstatus, userid, regionid, zoneid, mktguserid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Saves an enquiry from three JSON arrays (header, detail, business segments). There is no
        /// try block, so deserialization or database errors propagate to the caller as exceptions.
        /// documentid is a long and defaults to 0.
        /// </summary>
        [HttpPost]
        public ActionResult Saveenquiry(string entrytype, string userid, string enqheader, string enqdetail, string bseg,
             string coid, string boid, string fyid,long documentid =0)
        {
            //Deserializing JSON Data
            List<enqheader> Hmodel = JsonConvert.DeserializeObject<List<enqheader>>(enqheader);
            // A null parameter makes DeserializeObject throw ArgumentNullException, so each array
            // must be sent.
            List<enqdetail> Dmodel = JsonConvert.DeserializeObject<List<enqdetail>>(enqdetail);
            List<buisnesssegment> bsegmodel = JsonConvert.DeserializeObject<List<buisnesssegment>>(bseg);

            // converting to data table array
            CommonFunctions functions = new CommonFunctions();
            Marketing marketing = new Marketing();

            // Tables go to InsertUpdateEnquiry in the order header, detail, segments; all three
            // are DataTables, so the compiler cannot catch a swap.
            DataTable dtHdr = functions.ToDataTable(Hmodel);
            DataTable dtDtl = functions.ToDataTable(Dmodel);
            DataTable bsegtable = functions.ToDataTable(bsegmodel);

            // saving into database
            DataTable dt = marketing.InsertUpdateEnquiry(entrytype, userid, dtHdr, dtDtl, bsegtable, coid, boid, fyid, documentid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns one enquiry's full data for the given company, branch and enquiry id.
        /// </summary>
        [HttpGet]
        public ActionResult getenquirydata(int coid, int boid, int enqid)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.getenquirydata(coid, boid, enqid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns the enquiry status data for a user, as produced by Marketing.getenqstatus.
        /// </summary>
        [HttpGet]
        public ActionResult getenqstatus(int coid, int boid, int userid)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.getenqstatus(coid, boid, userid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns the enquiry actions for the company and branch from Marketing.getenqactions.
        /// </summary>
        [HttpGet]
        public ActionResult getenquiryactions(int coid, int boid)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.getenqactions(coid, boid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns the enquiry type rights for the given type.
        /// </summary>
        [HttpGet]
        public ActionResult GetUserEnquiryTypeRights(int coid, int boid, string type)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.GetUserEnquiryTypeRights(coid, boid, type);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Saves enquiry type rights from one JSON array. type and refid are passed through with
        /// the table to select what the rights belong to.
        /// </summary>
        [HttpPost]
        public ActionResult saveEnquiryTypeRights(int coid, int boid, int userid, string enqtypearray, string type, int refid)
        {
            //Deserializing JSON Data
            List<enquirytyperights> model = JsonConvert.DeserializeObject<List<enquirytyperights>>(enqtypearray);

            // converting to data table array
            CommonFunctions functions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataTable dtHdr = functions.ToDataTable(model);

            // saving into database
            DataTable dt = marketing.saveEnquiryTypeRights(coid, boid, userid, dtHdr, type, refid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Looks up enquiries by phone and email together; both values go to
        /// Marketing.getenquirybyphone unchanged, even when one is empty.
        /// </summary>
        [HttpGet]
        public ActionResult GetEnqPhoneoremailwise(string coid, string boid, string userid, string fyid, string phone, string email)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataSet ds = marketing.getenquirybyphone(coid, boid, userid, fyid, phone, email);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Enquiry version of Savequoteactions, keyed by enqid instead of quoteid. It takes the
        /// same optional fields, each defaulting to "".
        /// </summary>
        [HttpPost]
        public ActionResult Saveenqactions(string entrytype, string coid, string boid, string userid, string fyid, string enqid, string rejectionremarks = "", string rejectid = "",
                 string dealerids = "", string deptids = "", string status = "", string intimationto = "")
        {
            Marketing marketing = new Marketing();
            DataTable dt = marketing.saveenqactions(entrytype, coid, boid, userid, fyid, enqid, rejectionremarks, rejectid, dealerids, deptids, status, intimationto);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns the enquiry actions data for this enquiry and user, as produced by
        /// Marketing.checkenquiryactions.
        /// </summary>
        [HttpGet]
        public ActionResult checkenquiryactions(string coid, string boid, string userid, string fyid, string enqid)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();
            DataSet ds = marketing.checkenquiryactions(coid, boid, userid, fyid, enqid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns one page of follow-ups for a single enquiry; sort, sortorder and search default
        /// to "".
        /// </summary>
        [HttpGet]
        public ActionResult GetEnquiryfollowup(int PageNumber, int PageSize, string coid, string boid, string enqid, string sort = "", string sortorder = "", string search = "")
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.GetEnquiryfollowuplist(PageNumber, PageSize, coid, boid, enqid, sort, sortorder, search);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Records a follow-up for an enquiry. The header array is converted to a table, and
        /// remarks, dates, times and escalation target go on as raw strings, with no parsing of
        /// dates here.
        /// </summary>
        [HttpPost]
        public ActionResult SaveEnqFollowup(string entrytype, string userid, string enqheader, string coid, string boid, string fyid,
            string remarks, string nextfollowupdate, string escalateto, string cdate, string ctime)
        {
            //Deserializing JSON Data
            List<enqheader> Hmodel = JsonConvert.DeserializeObject<List<enqheader>>(enqheader);


            // converting to data table array
            CommonFunctions functions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataTable dtHdr = functions.ToDataTable(Hmodel);

            // saving into database
            DataTable dt = marketing.InsertEnqFollowup(entrytype, dtHdr, remarks, cdate, ctime, userid, coid, boid, fyid, nextfollowupdate, escalateto);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Quote counterpart of GetEnquiryfollowup, filtered by quoteid.
        /// </summary>
        [HttpGet]
        public ActionResult GetQuotefollowup(int PageNumber, int PageSize, string coid, string boid, string quoteid, string sort = "", string sortorder = "", string search = "")
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.GetQuotefollowuplist(PageNumber, PageSize, coid, boid, quoteid, sort, sortorder, search);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Quote counterpart of SaveEnqFollowup. It uses the Quotehdr model for the header array
        /// and passes arguments to InsertQuoteFollowup in the same positional order.
        /// </summary>
        [HttpPost]
        public ActionResult SaveQuoteFollowup(string entrytype, string userid, string quotheader, string coid, string boid, string fyid,
            string remarks, string nextfollowupdate, string escalateto, string cdate, string ctime)
        {
            //Deserializing JSON Data
            List<Quotehdr> Hmodel = JsonConvert.DeserializeObject<List<Quotehdr>>(quotheader);


            // converting to data table array
            CommonFunctions functions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataTable dtHdr = functions.ToDataTable(Hmodel);

            // saving into database
            DataTable dt = marketing.InsertQuoteFollowup(entrytype, dtHdr, remarks, cdate, ctime, userid, coid, boid, fyid, nextfollowupdate, escalateto);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Links an enquiry to a quotation through Marketing.LinktoQuotation. The DataTable it
        /// returns serializes as a bare array of row objects, not as an object keyed by table name.
        /// </summary>
        [HttpGet]
        public ActionResult LinktoQuotation(string enqid, string userid, string coid, string boid, string fyid)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataTable ds = marketing.LinktoQuotation(enqid, userid, coid, boid, fyid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        #endregion -Enquiry end

        #region-Proforma Invoice start
        /// <summary>
        /// Proforma list with the same passtype switch as getquotationlist. A non-empty passtype
        /// calls getinvoiceconfirmedpendinglist with fyid, passtype, invoicetype and requestedid.
        /// Otherwise getinvoicelist is called without those four values. sort, sortorder, search,
        /// type and searchtype have no defaults, so when omitted they bind as null.
        /// </summary>
        [HttpGet]
        public ActionResult getproformalist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int fyid, int userid, int menuid, string search, string type, string searchtype, string passtype = "", string invoicetype = "", int requestedid = 0)
        {
            Marketing marketing = new Marketing();
            DataSet ds = new DataSet();
            if (passtype != "" && passtype != null)
            {
                ds = marketing.getinvoiceconfirmedpendinglist(PageNumber, PageSize, sort, sortorder, coid, boid, fyid, userid, menuid, search, type, searchtype, passtype, invoicetype, requestedid);
            }
            else
            {
             ds = marketing.getinvoicelist(PageNumber, PageSize, sort, sortorder, coid, boid, menuid, search, type, searchtype, userid);
            }
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns one proforma invoice's data through Marketing.getinvoiceda.
        /// </summary>
        [HttpGet]
        public ActionResult getinvoicedata(string coid, string boid, string fyid, string userid, string invid)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.getinvoiceda(coid, boid, fyid, userid, invid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns a numbered revision of a proforma invoice; revisedno picks the revision and piid
        /// the invoice.
        /// </summary>
        [HttpGet]
        public ActionResult Getrevisedpidata(int coid, int boid, int revisedno, int piid)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.Getrevisedpidata(coid, boid, revisedno, piid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Saves a proforma invoice from five JSON arrays: header, detail, levies, payment terms
        /// and terms and conditions. No company, branch or year ids are passed separately, so
        /// Marketing receives only entrytype, userid and the five tables.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        public ActionResult saveinvoice(string entrytype, string userid, string invoiceheaderArray,
          string invoicedetailArray, string leviesarray, string paymentterms, string termscondition)
        {
            // converting to data table array
            CommonFunctions functions = new CommonFunctions();
            // Each array must be present; a null string makes DeserializeObject throw
            // ArgumentNullException.
            List<SOPINVOICEheadermodel> invheader = JsonConvert.DeserializeObject<List<SOPINVOICEheadermodel>>(invoiceheaderArray);
            List<SOPINVOICEdetailmodel> invdetail = JsonConvert.DeserializeObject<List<SOPINVOICEdetailmodel>>(invoicedetailArray);
            List<levies_pi> levesData = JsonConvert.DeserializeObject<List<levies_pi>>(leviesarray);
            List<paymentterms_pi> paymentdata = JsonConvert.DeserializeObject<List<paymentterms_pi>>(paymentterms);
            List<termsandconditionsproforma> termsdata = JsonConvert.DeserializeObject<List<termsandconditionsproforma>>(termscondition);

            Marketing marketing = new Marketing();

            DataTable dtHdr = functions.ToDataTable(invheader);
            DataTable dtdetail = functions.ToDataTable(invdetail);
            DataTable leviestable = functions.ToDataTable(levesData);
            DataTable paymenttable = functions.ToDataTable(paymentdata);
            DataTable termscondition1 = functions.ToDataTable(termsdata);
            // saving into database
            DataTable dt = marketing.InsertUpdateinvoice(entrytype,  userid, dtHdr, dtdetail, leviestable, paymenttable,termscondition1);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns proforma print data. id is a long, and accesstoken is handed to Marketing
        /// unchanged.
        /// </summary>
        [HttpGet]
        public ActionResult GetQuoteproformaprint(int coid, int boid, long id, int userid, string accesstoken)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.GetQuoteproformaprint(coid, boid, id, userid, accesstoken);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Same as GetQuoteproformaprint, but for the revision selected by revisedid.
        /// </summary>
        [HttpGet]
        public ActionResult GetQuoteproformarevisedprint(int coid, int boid, long id, int revisedid, int userid, string accesstoken)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.GetQuoteproformarevisedprint(coid, boid, id, revisedid, userid, accesstoken);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Loads the proforma lookup data; unlike GetQuoteCommonApi, this one forwards token to
        /// Marketing.
        /// </summary>
        [HttpGet]
        public ActionResult getcommanapiquotepi(int coid, int boid, int fyid, int userid = 0, string token=null)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.commanapipi(coid, boid, fyid, userid, token);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns the data of one proforma invoice, looked up by piid.
        /// </summary>
        [HttpGet]
        public ActionResult getquotepidata(string coid, string boid, string fyid, string userid, string piid)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.getquotepidata(coid, boid, fyid, userid, piid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        #endregion-Proforma invoice end

        #region-Quote/Enquiry conversion start
        /// <summary>
        /// Converts an enquiry into a quotation. statementtype is passed through, and the resulting
        /// DataSet is returned as JSON.
        /// </summary>
        [HttpPost]
        public ActionResult Convertenquirytoquote(string statementtype, string enqid, string userid, string coid, string boid, string fyid)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataSet ds = marketing.Convertenquirytoquote(statementtype, enqid, userid, coid, boid, fyid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Converts a quotation into a proforma invoice. Its argument order (quoteid, userid, fyid,
        /// coid, boid) matches the Marketing call.
        /// </summary>
        [HttpPost]
        public ActionResult ConverttoProformInvoice(string statementtype, string quoteid, string userid, string fyid, string coid, string boid)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataSet ds = marketing.ConverttoProformInvoice(statementtype, quoteid, userid, fyid, coid, boid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Converts a quotation into an order using only statementtype, quoteid and userid.
        /// </summary>
        [HttpPost]
        public ActionResult Convertquotetoorder(string statementtype, string quoteid, string userid)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataSet ds = marketing.Convertquotetoorder(statementtype, quoteid, userid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Served on GET; converts a proforma invoice into a customer order through
        /// Marketing.Convertpitocustorder.
        /// </summary>
        [HttpGet]
        public ActionResult ConvertPItoorder(string piid, string userid, string fyid, string coid, string boid)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataSet ds = marketing.Convertpitocustorder(piid, userid, fyid, coid, boid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        #endregion-Quote/Enquiry conversion end

        #region-other start

        /// <summary>
        /// Returns the highest proforma number for the company, branch and year. Only coid, boid
        /// and fyid reach Marketing.getmaxpino.
        /// </summary>
        [HttpGet]
        public ActionResult getmax_quotepino(string coid, string boid, string fyid,string token)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.getmaxpino(coid, boid, fyid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Looks up whether an item with the given name already exists; the raw DataSet is returned
        /// and the client interprets it.
        /// </summary>
        [HttpGet]
        public ActionResult CheckDuplicateItemExists(string coid, string boid, string userid, string itemname)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataSet ds = marketing.CheckDuplicateItemExists(coid, boid, userid, itemname);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Records a hold on an enquiry; holddate stays text and is not parsed here.
        /// </summary>
        [HttpPost]
        public ActionResult Savehold(string entrytype, string coid, string boid, string userid, string fyid, string enqid, string holddate, string holdremarks)
        {
            Marketing marketing = new Marketing();
            DataTable dt = marketing.saveholdreason(entrytype, coid, boid, userid, fyid, enqid, holddate, holdremarks);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Records an enquiry rejection with its reason id and remarks.
        /// </summary>
        [HttpPost]
        public ActionResult Saverejectreason(string entrytype, string coid, string boid, string userid, string fyid, string enqid, string rejectid, string rejectionremarks)
        {
            Marketing marketing = new Marketing();
            DataTable dt = marketing.saveRejectreason(entrytype, coid, boid, userid, fyid, enqid, rejectid, rejectionremarks);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Forwards an enquiry to dealers. dealerids is one string passed unchanged, so its list
        /// format is set by Marketing.
        /// </summary>
        [HttpPost]
        public ActionResult SaveFwdtoDealer(string entrytype, string coid, string boid, string userid, string fyid, string enqid, string dealerids)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataTable ds = marketing.SaveFwdtoDealer(entrytype, coid, boid, userid, fyid, enqid, dealerids);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Forwards an enquiry to departments; deptids is passed as one unchanged string.
        /// </summary>
        [HttpPost]
        public ActionResult SaveFwdtoDept(string entrytype, string coid, string boid, string userid, string fyid, string enqid, string deptids)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataTable ds = marketing.SaveFwdtoDept(entrytype, coid, boid, userid, fyid, enqid, deptids);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Records an intimation for an enquiry; intimationto is passed as given.
        /// </summary>
        [HttpPost]
        public ActionResult Saveintimation(string entrytype, string coid, string boid, string userid, string fyid, string enqid,string intimationto)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataTable ds = marketing.SaveIntimation(entrytype, coid, boid, userid, fyid, enqid, intimationto);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        #endregion-other end

        #region-Business segment start

        /// <summary>
        /// Enquiry counterpart of getquotebsegmentlist. It uses the same level = 1 roots, the same
        /// column positions and AddNodes, so both endpoints return the same JSON shape.
        /// </summary>
        [HttpGet]
        public ActionResult getbsegmentlist(string coid, string userid, string segmentid = "", string enquiryid = "")
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing Marketing = new Marketing();
            DataTable dt = Marketing.getbsegmentlist(coid, userid, segmentid, enquiryid);
            List<bsegmentmodel> nodes = new List<bsegmentmodel>();
            string filter = "level = 1";
            DataRow[] dr = dt.Select(filter);
            foreach (var item in dr)
            {
                string filterString = "parentid= " + item.ItemArray[0].ToString();
                DataRow[] theSelectedRows = dt.Select(filterString);
                List<bsegmentmodel> aa = new List<bsegmentmodel>();
                if (theSelectedRows.Length > 0)
                {
                    aa = AddNodes(theSelectedRows, dt);
                }
                nodes.Add(new bsegmentmodel { id = int.Parse(item.ItemArray[0].ToString()), value = item.ItemArray[4].ToString(), name = item.ItemArray[1].ToString(), parentid = int.Parse(item.ItemArray[2].ToString()), parentname = item.ItemArray[5].ToString(), selected = bool.Parse(item.ItemArray[6].ToString()), child = aa });
            }

            string json = string.Empty;

            json = JsonConvert.SerializeObject(nodes);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Turns rows into nodes and builds two levels per call. For each row it finds the
        /// children, and for each child it finds the grandchildren and recurses on them, so a
        /// four-level tree needs one recursive call. The parentid links must not form a loop;
        /// otherwise the recursion never ends. A row whose parentid matches several selected rows
        /// is added under each of them.
        /// </summary>
        private List<bsegmentmodel> AddNodes(DataRow[] theSelectedRows, DataTable theDt)
        {
            List<bsegmentmodel> nodes = new List<bsegmentmodel>();
            List<bsegmentmodel> children = new List<bsegmentmodel>();
            List<bsegmentmodel> grandchildren = new List<bsegmentmodel>();
            foreach (var subItem in theSelectedRows)
            {
                // The id object is concatenated into the filter text, such as "parentid = 5",
                // which DataTable.Select evaluates against every row.
                string filterString = "parentid = " + subItem.ItemArray[0];
                DataRow[] theSelectedRows1 = theDt.Select(filterString);
                // A fresh list for each row keeps siblings from sharing or mixing their child
                // lists.
                children = new List<bsegmentmodel>();
                if (theSelectedRows1.Length > 0)
                {
                    foreach (var subItem1 in theSelectedRows1)
                    {
                        filterString = "parentid = " + subItem1.ItemArray[0];
                        DataRow[] theSelectedRows2 = theDt.Select(filterString);
                        // The same reset applies at the grandchild level, so each child gets only
                        // its own subtree.
                        grandchildren = new List<bsegmentmodel>();
                        if (theSelectedRows2.Length > 0)
                        {
                            // The recursion handles everything below the grandchildren and returns
                            // complete subtrees, which become the child's children.
                            grandchildren = AddNodes(theSelectedRows2, theDt);
                        }
                        children.Add(new bsegmentmodel { id = int.Parse(subItem1.ItemArray[0].ToString()), value = subItem1.ItemArray[4].ToString(), name = subItem1.ItemArray[1].ToString(), parentid = int.Parse(subItem1.ItemArray[2].ToString()), parentname = subItem1.ItemArray[5].ToString(), selected = bool.Parse(subItem1.ItemArray[6].ToString()), child = grandchildren });
                    }
                }
                // The node uses the same column positions and the same int.Parse/bool.Parse rules
                // as the roots, so a null id or flag cell throws here too.
                nodes.Add(new bsegmentmodel { id = int.Parse(subItem.ItemArray[0].ToString()), value = subItem.ItemArray[4].ToString(), name = subItem.ItemArray[1].ToString(), parentid = int.Parse(subItem.ItemArray[2].ToString()), parentname = subItem.ItemArray[5].ToString(), selected = bool.Parse(subItem.ItemArray[6].ToString()), child = children });

            }
            return nodes;
        }
        #endregion-Business segment end

        #region change status

        /// <summary>
        /// Changes an enquiry's status. Marketing receives coid, boid, userid, fyid, enqid and
        /// status in that order, which differs from this action's own parameter order.
        /// </summary>
        [HttpPost]
        public ActionResult changeStatus(string entrytype,  string enqid, string userid, string coid, string boid, string fyid, string status)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataTable ds = marketing.SavechangeStatus(entrytype, coid, boid, userid,fyid, enqid, status);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }
        #endregion

        #region-Common-Customer start
        /// <summary>
        /// Returns one page of customers or prospects; type selects which, and search filters, both
        /// defaulting to "".
        /// </summary>
        [HttpGet]
        public ActionResult GetCustomersorprospectus(int PageNumber, int PageSize, int coid, int boid, string type = "", string search = "")
        {

            Marketing marketing = new Marketing();
            DataSet ds = marketing.GetCustomersorprospectus(PageNumber, PageSize, coid, boid, type, search);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");

        }

        /// <summary>
        /// Returns the same customer/prospect selection as above without paging.
        /// </summary>
        [HttpGet]
        public ActionResult GetCustomersorprospectuslist(int coid, int boid, string type = "", string search = "")
        {

            Marketing marketing = new Marketing();
            DataSet ds = marketing.GetCustomersorprospectuslist(coid, boid, type, search);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");

        }

        /// <summary>
        /// Returns paged contact details for one customer or prospect, chosen by type and
        /// custorprospectid.
        /// </summary>
        [HttpGet]
        public ActionResult GetCustomersorprospectuscontactinfo(int PageNumber, int PageSize, int coid, int boid, string type, string custorprospectid)
        {

            Marketing marketing = new Marketing();
            DataSet ds = marketing.GetCustomersorprospectuscontactinfo(PageNumber, PageSize, coid, boid, type, custorprospectid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");

        }
        #endregion-Common-Customer end

        #region-Tenderitems start
        /// <summary>
        /// Saves tender items from one JSON array. Only entrytype and fyid accompany the table.
        /// </summary>
        [HttpPost]
        public ActionResult Savetenderitems(string entrytype, string fyid, string tempItemDataarray)
        {
            //Deserializing JSON Data
            List<tenderitemmodel> model = JsonConvert.DeserializeObject<List<tenderitemmodel>>(tempItemDataarray);


            // converting to data table array
            CommonFunctions functions = new CommonFunctions();
            Marketing marketing = new Marketing();

            DataTable dtHdr = functions.ToDataTable(model);

            // saving into database
            DataTable dt = marketing.InsertUpdateTenderItems(entrytype, fyid, dtHdr);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(dt);
            return Content(json, "application/json");
        }

        #endregion-Tenderitems end

        #region- Marketing Terms & Conditions 
        /// <summary>
        /// Returns the marketing terms and conditions for the given numeric type.
        /// </summary>
        [HttpGet]
        public ActionResult GetMarketingterms(int coid, int boid, int type)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.GetMarketingterms(coid, boid, type);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        #endregion-Marketing Terms & Conditions 

        /// <summary>
        /// Returns the lookup data for marketing reports; type selects the report set.
        /// </summary>
        [HttpGet]
        public ActionResult getcommanapiformktgreports(int coid, int boid, int fyid, string type)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.getcommanreportapidata(coid, boid, fyid, type);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns enquiry register data. All filters are optional, with status and reportid
        /// defaulting to "0", userid to null and the rest to "". They are passed to
        /// getEnquiryregisterdata in the order declared here.
        /// </summary>
        [HttpGet]
        public ActionResult getregisterdata(int coid, int boid, int fyid,string fromdate,string todate, string userid=null, string customertype = "", string bsegmt = "", string status = "0",
            string zone = "", string region = "", string mktgexec = "", string state = "", string enqtype = "",string enqsourceid = "", 
            string buisnesssizeid = "", string enqstage = "",string reportid = "0", string customerid = "", string associateid = "")
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.getEnquiryregisterdata(coid, boid, fyid, fromdate, todate, userid, customertype, bsegmt, status, zone, region, mktgexec, state, enqtype, enqsourceid, buisnesssizeid, enqstage, reportid, customerid, associateid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Takes the same parameters and calls the same getEnquiryregisterdata as getregisterdata,
        /// so for equal inputs both routes return the same JSON.
        /// </summary>
        [HttpGet]
        public ActionResult getbsregisterdat(int coid, int boid, int fyid, string fromdate, string todate, 
            string userid = null, string customertype = "", string bsegmt = "", string status = "0",
            string zone = "", string region = "", string mktgexec = "", string state = "", string enqtype = "", 
            string enqsourceid = "", string buisnesssizeid = "", string enqstage = "", string reportid = "0",
            string customerid = "", string associateid = "")
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.getEnquiryregisterdata(coid, boid, fyid, fromdate, todate, userid, customertype, bsegmt, status, zone, region, mktgexec, state, enqtype, enqsourceid, buisnesssizeid, enqstage, reportid, customerid, associateid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns one page of customer ratings, with optional sort, search and user filters.
        /// </summary>
        [HttpGet]
        public ActionResult getcustomersratinglist(int PageNumber, int PageSize, string coid, string boid, string fyid,string sort = "", string sortorder = "", string search = "", string userid = "")
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.getcustomersratinglist(PageNumber, PageSize, coid, boid, fyid, sort, sortorder, search, userid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Saves customer ratings from one JSON array; a null array string makes DeserializeObject
        /// throw ArgumentNullException.
        /// </summary>
        [HttpPost]
        public ActionResult Savecustomersrating(string entrytype, string userid, string customerarray)
        {
            CommonFunctions commonFunctions = new CommonFunctions();
            Marketing marketing = new Marketing();
            List<CustomerRatingModel> model = JsonConvert.DeserializeObject<List<CustomerRatingModel>>(customerarray);

            DataTable dtHdr = commonFunctions.ToDataTable(model);
            DataTable ds = marketing.Savecustomersrating(entrytype, userid, dtHdr);

            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns the clients for a given user, optionally filtered by search.
        /// </summary>
        [HttpGet]
        public ActionResult getuserwiseclientlist(string coid, string boid, string fyid, string userid,string search = "")
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.getuserwiseclientlist(coid, boid, fyid, userid,search);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Loads the lookup data for the sale forecast screens.
        /// </summary>
        [HttpGet]
        public ActionResult GetsaleforecastCommonApi(int coid, int boid, int fyid, int userid)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.GetsaleforecastCommonApi(coid, boid, fyid, userid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns one sale forecast by saleforecastid for the given user.
        /// </summary>
        [HttpGet]
        public ActionResult getsaleforecastdata(int coid, int boid, int saleforecastid, int userid)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.getsaleforecastdata(coid, boid, saleforecastid, userid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Returns one page of sale forecasts. sort and sortorder are required; the date range and
        /// search default to "", and mktexecid defaults to 0.
        /// </summary>
        [HttpGet]
        public ActionResult getsaleforecastlist(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string fyid,string search="",string fromdate = "",string todate = "", int mktexecid=0)
        {
            Marketing marketing = new Marketing();
            DataSet ds = marketing.getsaleforecastlist(PageNumber, PageSize, sort, sortorder, coid, boid, fyid,search, fromdate, todate, mktexecid);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

        /// <summary>
        /// Saves a sale forecast from a header array and a detail array. Both tables go to
        /// Marketing in header, detail order.
        /// </summary>
        [HttpPost]
        public ActionResult Savesaleforecastdata(string entrytype,string userid,string hdrrarray,string dtlrarray)
        {
            CommonFunctions functions = new CommonFunctions();
            Marketing marketing = new Marketing();

            List<hdrSaleForecastModel> model = JsonConvert.DeserializeObject<List<hdrSaleForecastModel>>(hdrrarray);
            List<dtlSaleForecastModel> Dmodel = JsonConvert.DeserializeObject<List<dtlSaleForecastModel>>(dtlrarray);

            DataTable dtHdr = functions.ToDataTable(model);
            DataTable dtDtl = functions.ToDataTable(Dmodel);
            DataTable ds = marketing.Savesaleforecastdata(entrytype, userid, dtHdr, dtDtl);
            string json = string.Empty;
            json = JsonConvert.SerializeObject(ds);
            return Content(json, "application/json");
        }

    }
}
