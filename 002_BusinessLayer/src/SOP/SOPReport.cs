/*
 * Fetches report, print and lookup data for sales order screens by calling stored procedures,
 * mostly in the db_sop schema, and returns the resulting DataSet or DataTable. Every method
 * follows the same sequence: reset the parameter collection held on Utility, add named and typed
 * parameters built from its arguments, then pass Utility.theParams to a new clsObject's
 * ReturnObject along with a procedure name and an ObjectEnum result kind, and cast what comes
 * back. The parameters live on Utility rather than inside the method, so the reset has to come
 * first, and the collection is read only when ReturnObject runs. Many optional filters are added
 * only when set, so the procedure gets no value at all for them rather than a null or a zero.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.SOP
{
    /// <summary>
    /// Holds no fields of its own. Each method builds its whole request from its arguments, so
    /// calls are linked only through the parameter collection on Utility.
    /// </summary>
    public class SOPReport : ProcessBase
    {
        public SOPReport()
        {
        } 
        /// <summary>
        /// Reads from pr_gettermsandconditions using only coid and boid. Both ids are always sent
        /// without any check, so zero or negative values reach the procedure as given.
        /// </summary>
        public DataSet Gettc(int coid, int boid)
        {
                //Initialize Hashtable
                Utility.Init_Hashtable();
                // The clsObject is created before any parameters exist and only sees them when
                // Utility.theParams is handed to ReturnObject below.
                clsObject theClsObject = new clsObject();

                //Add Input Parameters into Hashtable

               Utility.AddParameters("@coid", SqlDbType.Int, coid);
               Utility.AddParameters("@boid", SqlDbType.Int, boid);
               
                //return the fetching values
                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_gettermsandconditions]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Here oaid is a string sent as VarChar. In customerorderprintdata oaid is an int, so a
        /// caller holding a number must turn it into text before calling this method.
        /// </summary>
        public DataSet getcustomerorderitems(int coid, int boid,string oaid)
        {
                //Initialize Hashtable
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                
                //Add Input Parameters into Hashtable

               Utility.AddParameters("@coid", SqlDbType.Int, coid);
               Utility.AddParameters("@boid", SqlDbType.Int, boid);
               Utility.AddParameters("@oaid", SqlDbType.VarChar, oaid);
               
                //return the fetching values
                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomerorderitems]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Passes customerid to pr_getpendingorders, so the rows come from that procedure. All
        /// three ids are required and always sent.
        /// </summary>
        public DataSet getcustomerorders(int coid, int boid,int customerid)
        {
                //Initialize Hashtable
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                
                //Add Input Parameters into Hashtable

               Utility.AddParameters("@coid", SqlDbType.Int, coid);
               Utility.AddParameters("@boid", SqlDbType.Int, boid);
               Utility.AddParameters("@customerid", SqlDbType.Int, customerid);
               
                //return the fetching values
                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_getpendingorders]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Print data for a single invoice id from pr_printjobworkdata. userid and accesstoken are
        /// always added alongside the ids, and a null accesstoken is passed on rather than left
        /// out.
        /// </summary>
        public DataSet getinvoicedata(int coid, int boid,int invid,int userid,string accesstoken)
        {
                //Initialize Hashtable
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                
                //Add Input Parameters into Hashtable
               Utility.AddParameters("@coid", SqlDbType.Int, coid);
               Utility.AddParameters("@boid", SqlDbType.Int, boid);
               Utility.AddParameters("@invid", SqlDbType.Int, invid);
               Utility.AddParameters("@userid", SqlDbType.Int, userid);
               Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
               
                //return the fetching values
                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_printjobworkdata]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// revisedid is optional for the caller but never left out of the request. When the caller
        /// omits it, it is still sent as an explicit 0.
        /// </summary>
        public DataSet customerorderprintdata(int coid, int boid, int oaid,int userid,string accesstoken,int revisedid=0)
        {
                //Initialize Hashtable
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                
                //Add Input Parameters into Hashtable
               Utility.AddParameters("@coid", SqlDbType.Int, coid);
               Utility.AddParameters("@boid", SqlDbType.Int, boid);
               Utility.AddParameters("@oaid", SqlDbType.Int, oaid);
               Utility.AddParameters("@revisedid", SqlDbType.Int, revisedid);
               Utility.AddParameters("@userid", SqlDbType.Int, userid);
               Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
               
                //return the fetching values
                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_printcustomerorder]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Paged item list. PageNumber and PageSize are always sent. sort, sortorder, search and
        /// searchtype are sent only when not null, and categoryid and itemid only when above zero.
        /// search and searchtype default to "" rather than null, so a caller that omits them still
        /// sends empty strings; only an explicit null leaves them out.
        /// </summary>
        public DataSet getitemlistfromsale(long PageNumber, long PageSize, string sort, string sortorder, int coid, int boid, int fyid,string search="",string searchtype="", int categoryid=0,int itemid=0)
        {
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                // Convert.ToInt64 on a long returns the same value, and ToString turns it into
                // text, so page 3 goes out as "3" under the BigInt type.
                Utility.AddParameters("@PageNumber", SqlDbType.BigInt, Convert.ToInt64(PageNumber).ToString());
                Utility.AddParameters("@PageSize", SqlDbType.BigInt, Convert.ToInt64(PageSize).ToString());
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                // Example: sort "name" with sortorder null adds @sort = "name" and no @sortorder
                // parameter at all.
                if (sort != null) Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
                if (sortorder != null) Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
                if(search != null) Utility.AddParameters("@search", SqlDbType.VarChar, search);
                if(searchtype != null) Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
                // Zero and negative ids both mean no filter: categoryid 0 or -1 adds nothing.
                if(categoryid > 0) Utility.AddParameters("@categoryid", SqlDbType.Int, categoryid);
                if(itemid > 0) Utility.AddParameters("@itemid", SqlDbType.Int, itemid);

                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_getitemlistfromsale]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Paged work order report. Unlike getitemlistfromsale, sort and sortorder default to null
        /// here, so omitting them sends nothing. search defaults to "" and is sent unless it is
        /// null. fromdate and todate are sent as VarChar text, so their format is whatever the
        /// caller supplies.
        /// </summary>
        public DataSet getsaleworkorderreport(long PageNumber, long PageSize,int coid,int boid,int fyid,int userid,string sort=null,string sortorder=null,string search="",string fromdate=null,string todate=null,int ldid=0,int   thicknesid=0,int fittingid=0,int statusid=0)
        {
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                Utility.AddParameters("@PageNumber", SqlDbType.BigInt, Convert.ToInt64(PageNumber).ToString());
                Utility.AddParameters("@PageSize", SqlDbType.BigInt, Convert.ToInt64(PageSize).ToString());
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                // userid is required and sent on every call, unlike the filters that follow.
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                if (sort != null) Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
                if (sortorder != null) Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
                if(search != null) Utility.AddParameters("@search", SqlDbType.VarChar, search);
                if(fromdate != null) Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                if(todate != null) Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                // Each numeric filter is added only when positive. With ldid 5 and thicknesid 0,
                // @ldid = 5 is sent and no @thicknesid is sent.
                if(ldid > 0) Utility.AddParameters("@ldid", SqlDbType.Int, ldid);
                if(thicknesid > 0) Utility.AddParameters("@thicknesid", SqlDbType.Int, thicknesid);
                if(fittingid > 0) Utility.AddParameters("@fittingid", SqlDbType.Int, fittingid);
                if(statusid > 0) Utility.AddParameters("@statusid", SqlDbType.Int, statusid);
                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_getsaleworkorderreport]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Unpaged list with the same date and numeric filters but no sorting or search. itemid is
        /// text defaulting to "", so it is sent as an empty string unless the caller passes null.
        /// </summary>
        public DataSet getsaleworkorderreportlist(int coid,int boid,int fyid,int userid,string fromdate=null,string todate=null,int ldid=0,int   thicknesid=0,int fittingid=0,string itemid="")
        {
                //Initialize Hashtable
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                
                //Add Input Parameters into Hashtable

               Utility.AddParameters("@coid", SqlDbType.Int, coid);
               Utility.AddParameters("@boid", SqlDbType.Int, boid);
               Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
               Utility.AddParameters("@userid", SqlDbType.Int, userid);

               if(fromdate != null) Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
               if(todate != null) Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
               if(ldid > 0) Utility.AddParameters("@ldid", SqlDbType.Int, ldid);
               if(thicknesid > 0) Utility.AddParameters("@thicknesid", SqlDbType.Int, thicknesid);
               if(fittingid > 0) Utility.AddParameters("@fittingid", SqlDbType.Int, fittingid);
               if(itemid != null) Utility.AddParameters("@itemid", SqlDbType.VarChar, itemid);

               //return the fetching values
                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_getsaleworkorderreportlist]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// diecat, releif, holesize, wostatus and useridfilter arrive as strings and are added with
        /// the Int type, each only when not null. An empty string is not null, so "" is still
        /// added.
        /// </summary>
        public DataSet getdieblankreportlist(int coid,int boid,int fyid,int userid,string fromdate=null,string todate=null,int ldid=0,int   thicknesid=0,int fittingid=0,string diecat=null,string releif=null,string holesize=null,string wostatus=null,string useridfilter=null)
        {
                //Initialize Hashtable
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                
                //Add Input Parameters into Hashtable

               Utility.AddParameters("@coid", SqlDbType.Int, coid);
               Utility.AddParameters("@boid", SqlDbType.Int, boid);
               Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
               Utility.AddParameters("@userid", SqlDbType.Int, userid);

               if(fromdate != null) Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
               if(todate != null) Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
               if(ldid > 0) Utility.AddParameters("@ldid", SqlDbType.Int, ldid);
               if(thicknesid > 0) Utility.AddParameters("@thicknesid", SqlDbType.Int, thicknesid);
               if(fittingid > 0) Utility.AddParameters("@fittingid", SqlDbType.Int, fittingid);
               // The string value is handed over unchanged under SqlDbType.Int; no conversion to a
               // number happens in this method.
               if(diecat != null) Utility.AddParameters("@diecat", SqlDbType.Int, diecat);
               if(releif != null) Utility.AddParameters("@releif", SqlDbType.Int, releif);
               if(holesize != null) Utility.AddParameters("@holesize", SqlDbType.Int, holesize);
               if(wostatus != null) Utility.AddParameters("@wostatus", SqlDbType.Int, wostatus);
               if(useridfilter != null) Utility.AddParameters("@useridfilter", SqlDbType.Int, useridfilter);

               //return the fetching values
                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_getdieblankreportlist]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Print data for one id, which is a long sent as BigInt text: 1234567890123 becomes
        /// "1234567890123". userid and accesstoken are always included.
        /// </summary>
        public DataSet customerinvoiceorprepareprint(int coid, int boid, long id, int userid,string accesstoken)
        {
                //Initialize Hashtable
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                
                //Add Input Parameters into Hashtable
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@id", SqlDbType.BigInt, Convert.ToInt64(id).ToString());  
                    Utility.AddParameters("@userid", SqlDbType.Int, userid);          
                    Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);          
                    
                //return the fetching values
                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_printcustomerinvoice]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Takes the same parameters in the same form as customerinvoiceorprepareprint and differs
        /// only in calling pr_printcustomerinvoiceexport.
        /// </summary>
        public DataSet expoertbillprint(int coid, int boid, long id, int userid,string accesstoken)
        {
                //Initialize Hashtable
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                
                //Add Input Parameters into Hashtable
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@id", SqlDbType.BigInt, Convert.ToInt64(id).ToString());  
                    Utility.AddParameters("@userid", SqlDbType.Int, userid);          
                    Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);          
                    
                //return the fetching values
                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_printcustomerinvoiceexport]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Reads pr_getlastoano from the db_mm schema and asks for ObjectEnum.DataTable. The
        /// requested kind and the cast must agree, because an explicit cast of an object of another
        /// type to DataTable throws InvalidCastException.
        /// </summary>
        public DataTable getmaxorderno(int coid, int boid, int fyid)
        {
                //Initialize Hashtable
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                
                //Add Input Parameters into Hashtable
               Utility.AddParameters("@coid", SqlDbType.Int, coid);
               Utility.AddParameters("@boid", SqlDbType.Int, boid);
               Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
               
                //return the fetching values
                return (DataTable)theClsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getlastoano]", Utility.ObjectEnum.DataTable);
        }

        /// <summary>
        /// Payment terms lookup. It is scoped only by coid and boid and has the same shape as
        /// Gettc.
        /// </summary>
        public DataSet Getpytterms(int coid, int boid)
        {
                //Initialize Hashtable
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                
                //Add Input Parameters into Hashtable
               Utility.AddParameters("@coid", SqlDbType.Int, coid);
               Utility.AddParameters("@boid", SqlDbType.Int, boid);
               
                //return the fetching values
                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_getpaymentterms]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// The same two-id lookup, against pr_getdocumentsreqd.
        /// </summary>
        public DataSet Getdocreqd(int coid, int boid)
        {
                //Initialize Hashtable
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                
                //Add Input Parameters into Hashtable
               Utility.AddParameters("@coid", SqlDbType.Int, coid);
               Utility.AddParameters("@boid", SqlDbType.Int, boid);
               
                //return the fetching values
                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_getdocumentsreqd]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Another paging form. PageNumber and PageSize are int values passed directly under Int.
        /// sort and sortorder are always added under the Char type, with no null check, unlike the
        /// other paged methods.
        /// </summary>
        public DataSet getinvoicelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid,int fyid)
        {
                //Initialize Hashtable
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                
                //Add Input Parameters into Hashtable
               Utility.AddParameters("@coid", SqlDbType.Int, coid);
               Utility.AddParameters("@boid", SqlDbType.Int, boid);
               Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
               Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
               Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
               Utility.AddParameters("@sort", SqlDbType.Char, sort);
               Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);

               //return the fetching values
                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_getinvoicelist]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Print data for customer orders within one fyid. All five arguments, including
        /// accesstoken, are always sent.
        /// </summary>
        public DataSet custorderdata(int coid, int boid, int fyid, int userid,string accesstoken)
        {
                    Utility.Init_Hashtable();
                    clsObject theClsObject = new clsObject();
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                    Utility.AddParameters("@userid", SqlDbType.Int, userid);
                    Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
                    return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomerorderprintppc]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Customer order register. fromdate is left out when it is null or empty, but todate is
        /// left out only when null. businesssegement, marketexecutive and custid are always sent,
        /// so their default 0 reaches the procedure as an explicit 0 rather than being omitted.
        /// </summary>
        public DataSet custorderreg(int coid, int boid, int fyid, int userid,string fromdate=null,string todate=null,int businesssegement=0,int marketexecutive=0, long custid=0)
        {
                    Utility.Init_Hashtable();
                    clsObject theClsObject = new clsObject();
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                    Utility.AddParameters("@userid", SqlDbType.Int, userid);
                    // Example: fromdate "" with todate "" adds no @fromdate but does add @todate
                    // as an empty string.
                    if(fromdate != null && fromdate.Length>0) Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                    if(todate != null) Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                    Utility.AddParameters("@businesssegement", SqlDbType.Int, businesssegement);
                    Utility.AddParameters("@marketexecutive", SqlDbType.Int, marketexecutive);
                    // custid is a long turned into text under BigInt, so the default goes out as
                    // "0".
                    Utility.AddParameters("@custid", SqlDbType.BigInt, Convert.ToInt64(custid).ToString());

                    return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_report_customerorderregister]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Uses the same date rules as custorderreg (an empty fromdate is dropped, an empty todate
        /// is kept), with only the four required ids besides.
        /// </summary>
        public DataSet getcovsworeport(int coid, int boid, int fyid, int userid,string fromdate=null,string todate=null)
        {
                    Utility.Init_Hashtable();
                    clsObject theClsObject = new clsObject();
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                    Utility.AddParameters("@userid", SqlDbType.Int, userid);
                    if(fromdate != null && fromdate.Length>0) Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                    if(todate != null) Utility.AddParameters("@todate", SqlDbType.VarChar, todate);

                    return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_report_covsworeport]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// itemcat is text defaulting to "0" and is sent under the Int type on every call, so
        /// omitting it still passes "0".
        /// </summary>
        public DataSet getsaleforecastreportdata(int coid, int boid, int fyid, int userid,string fromdate=null,string todate=null,string itemcat="0")
        {
                    Utility.Init_Hashtable();
                    clsObject theClsObject = new clsObject();
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                    Utility.AddParameters("@userid", SqlDbType.Int, userid);
                    Utility.AddParameters("@itemcategoryid", SqlDbType.Int, itemcat);
                    if(fromdate != null && fromdate.Length>0) Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                    if(todate != null) Utility.AddParameters("@todate", SqlDbType.VarChar, todate);

                    return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_report_saleforecastreportdata]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// No null checks at all. Every string, including the "" defaults, is added as given, so an
        /// omitted custname sends an empty string. itemcat defaults to "" here but is typed Int.
        /// </summary>
        public DataSet getsaleforecastreportTransfdata(int coid, int boid, int fyid,string custname="",string monthname="",string itemcat="",string type="",string custcity="")
        {
                    Utility.Init_Hashtable();
                    clsObject theClsObject = new clsObject();
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                    Utility.AddParameters("@custname", SqlDbType.VarChar, custname);
                    Utility.AddParameters("@custcity", SqlDbType.VarChar, custcity);
                    Utility.AddParameters("@monthname", SqlDbType.VarChar, monthname);
                    Utility.AddParameters("@itemcat", SqlDbType.Int, itemcat);
                    Utility.AddParameters("@type", SqlDbType.VarChar, type);

                    return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_getsaleforecastreportTransfdata]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Sends a whole DataTable as a table-valued parameter (SqlDbType.Structured) and returns a
        /// DataTable. The table's columns must line up with the table type the procedure declares.
        /// This method alone rolls back Transaction on any exception before rethrowing, and it
        /// releases Connection on every exit.
        /// </summary>
        public DataTable transferforecast(string userid, string type,DataTable transferforecastModel)
        {
            try
            {
                //Initialize Hashtable
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                
                //Add Input Parameters into Hashtable
               Utility.AddParameters("@userid", SqlDbType.Int, userid);
               Utility.AddParameters("@type", SqlDbType.VarChar, type);
               Utility.AddParameters("@transferforecast", SqlDbType.Structured, transferforecastModel);
               
                //return the fetching values
                return (DataTable)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_transferforecast]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // The rollback runs before the rethrow, so the caller sees the exception only
                // after it. The bare throw keeps the original stack trace.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Runs on success, after the return value is produced, and on failure after the
                // rethrow, so Connection is released on every path out of the method.
                DataMgr.ReleaseConnection(Connection);
            }
        }
        /// <summary>
        /// Same parameters and null and empty rules as custorderreg, including custid as BigInt
        /// text. The only difference is the target, pr_report_customerorder_WO_IRD_DTL.
        /// </summary>
        public DataSet custorderalldtl(int coid, int boid, int fyid, int userid,string fromdate=null,string todate=null,int businesssegement=0,int marketexecutive=0, long custid=0)
        {
                    Utility.Init_Hashtable();
                    clsObject theClsObject = new clsObject();
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                    Utility.AddParameters("@userid", SqlDbType.Int, userid);
                    if(fromdate != null && fromdate.Length>0) Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                    if(todate != null) Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                    Utility.AddParameters("@businesssegement", SqlDbType.Int, businesssegement);
                    Utility.AddParameters("@marketexecutive", SqlDbType.Int, marketexecutive);
                    Utility.AddParameters("@custid", SqlDbType.BigInt, Convert.ToInt64(custid).ToString());

                    return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_report_customerorder_WO_IRD_DTL]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Day-wise sale register by date range, with no userid. custid and itemid are always sent
        /// as BigInt text and go out as "0" when not given.
        /// </summary>
        public DataSet getdaywisesalereport(int coid, int boid, int fyid,string fromdate=null,string todate=null,long custid=0,long itemid=0)
        {
                    Utility.Init_Hashtable();
                    clsObject theClsObject = new clsObject();
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                    if(fromdate != null && fromdate.Length>0) Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                    if(todate != null) Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                    Utility.AddParameters("@custid", SqlDbType.BigInt, Convert.ToInt64(custid).ToString());
                    Utility.AddParameters("@itemid", SqlDbType.BigInt, Convert.ToInt64(itemid).ToString());

                    return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_report_daywisesaleregister]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Same parameters and rules as getdaywisesalereport, but it calls
        /// pr_rpt_daywisesaleregister instead of pr_report_daywisesaleregister.
        /// </summary>
        public DataSet getdaywisesale(int coid, int boid, int fyid,string fromdate=null,string todate=null,long custid=0,long itemid=0)
        {
                    Utility.Init_Hashtable();
                    clsObject theClsObject = new clsObject();
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                    if(fromdate != null && fromdate.Length>0) Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                    if(todate != null) Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                    Utility.AddParameters("@custid", SqlDbType.BigInt, Convert.ToInt64(custid).ToString());
                    Utility.AddParameters("@itemid", SqlDbType.BigInt, Convert.ToInt64(itemid).ToString());

                    return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_rpt_daywisesaleregister]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// catgid and itemtypeid are always sent and are 0 when omitted. itemid is text added under
        /// NVarChar, and only when it is not null.
        /// </summary>
        public DataSet getItemwisesalereport(int coid, int boid, int fyid,string fromdate=null,string todate=null,int catgid=0,int itemtypeid=0,string itemid=null)
        {
                    Utility.Init_Hashtable();
                    clsObject theClsObject = new clsObject();
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                    if(fromdate != null && fromdate.Length>0) Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                    if(todate != null) Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                    Utility.AddParameters("@catgid", SqlDbType.Int, catgid);
                    Utility.AddParameters("@itemtypeid", SqlDbType.Int, itemtypeid);
                    if(itemid != null) Utility.AddParameters("@itemid", SqlDbType.NVarChar, itemid);

                    return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_report_itemwisesaleregister]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Takes the custorderreg parameters plus associateid, which, like the other numeric
        /// filters here, is always sent and defaults to 0.
        /// </summary>
        public DataSet salereg(int coid, int boid, int fyid, int userid,string fromdate=null,string todate=null,int businesssegement=0,int marketexecutive=0, long custid=0,int associateid=0)
        {
                    Utility.Init_Hashtable();
                    clsObject theClsObject = new clsObject();
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                    Utility.AddParameters("@userid", SqlDbType.Int, userid);
                    if(fromdate != null && fromdate.Length>0) Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                    if(todate != null) Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                    Utility.AddParameters("@businesssegement", SqlDbType.Int, businesssegement);
                    Utility.AddParameters("@marketexecutive", SqlDbType.Int, marketexecutive);
                    Utility.AddParameters("@custid", SqlDbType.BigInt, Convert.ToInt64(custid).ToString());
                    Utility.AddParameters("@associateid", SqlDbType.Int, associateid);

                    return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_report_customersaleregister]", Utility.ObjectEnum.Set);
        }
        /// <summary>
        /// Stock ledger from the db_mm schema. fromdate and todate are strings typed as Date, and
        /// storeid is a string typed Int; none of them is checked for null. The catch only
        /// rethrows, so exceptions propagate exactly as they would without the try, and nothing is
        /// rolled back or released here.
        /// </summary>
        public DataSet stkledger(int coid, int boid, int fyid, string itemid, string fromdate, string todate, int userid,string storeid,string accesstoken)
        {
            try
            {
                //Initialize Hashtable
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                
                //Add Input Parameters into Hashtable
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@itemid", SqlDbType.NVarChar, itemid);
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
                Utility.AddParameters("@storeid", SqlDbType.Int, storeid);
               
                //return the fetching values
                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_stockledger]", Utility.ObjectEnum.Set);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Takes only the three scope ids and returns whatever result sets
        /// pr_report_commanapiforcustomerorder produces.
        /// </summary>
        public DataSet getcommanapidata(int coid, int boid,int fyid)
        {
                    Utility.Init_Hashtable();
                    clsObject theClsObject = new clsObject();
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

                    return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_report_commanapiforcustomerorder]", Utility.ObjectEnum.Set);
        }

        public DataSet getitemlist(int coid, int boid, int userid,string accesstoken = null)
        {
                    Utility.Init_Hashtable();
                    clsObject theClsObject = new clsObject();
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    if(userid>0)Utility.AddParameters("@userid", SqlDbType.Int, userid);
                    if(accesstoken != null)Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);

                    return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_sop].[pr_commanapiforitemlist]", Utility.ObjectEnum.Set);
        }
    }
}
