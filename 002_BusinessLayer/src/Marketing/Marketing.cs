/*
 * Gives callers typed C# methods over a set of stored procedures, mostly in the db_mktg schema,
 * with a few in db_masters and db_sop. The procedures cover customers and prospects, enquiries,
 * quotations, proforma invoices, customer ratings and sales forecasts. Each method follows the
 * same sequence: it resets the inherited parameter set with Init_Hashtable, fills it through
 * AddParameters, and hands theParams plus a procedure name to a new clsObject's ReturnObject. It
 * then casts the result to the DataSet or DataTable shape it asked for. The parameter set,
 * Connection and Transaction all live on the ProcessBase instance. Many methods free that
 * Connection in a finally block, and some roll back Transaction or log through SaveErrorMsg before
 * rethrowing.
 */
using System;
using GalsaTo.DataAccess;
using static GalsaTo.DataAccess.Utility;
using System.Data;

namespace GalsaTo.BusinessLayer.Marketing
{
    /// <summary>
    /// Inherits from ProcessBase for Init_Hashtable, AddParameters, theParams, Connection,
    /// Transaction and SaveErrorMsg. Each call runs a single ReturnObject. Only
    /// GetUserEnquiryTypeRights and saveEnquiryTypeRights choose between two procedures, and they
    /// choose by a type flag.
    /// </summary>
    public class Marketing : ProcessBase
    {
        public Marketing() { }

        /// <summary>
        /// Runs pr_commonapiquote with coid, boid, fyid, userid and token. None of them is
        /// filtered, so userid 0 and an empty token reach the procedure as values rather than being
        /// left out. The finally block releases Connection whether the call succeeds or throws.
        /// </summary>
        public DataSet GetCommonApi(int coid, int boid, int fyid, int userid = 0, string token="")
        {
            // The empty DataSet is only a placeholder. The catch rethrows, so on failure this
            // method never returns it, and on success the procedure result replaces it.
            DataSet ds = new DataSet();
            try
            {
                // Init_Hashtable runs before any AddParameters call, as in every method here.
                // theParams is instance state inherited from ProcessBase, and each method rebuilds
                // it this way before adding its own entries.
                Init_Hashtable();
                // A new clsObject is created for each call. It runs the named procedure with
                // theParams through ReturnObject.
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@token", SqlDbType.VarChar, token);
                // The ObjectEnum argument selects the shape ReturnObject produces, and the cast
                // must match it. Asking for DataSet and casting to DataTable, or the reverse,
                // throws InvalidCastException.
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_commonapiquote]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Returns one page of customers or prospects. PageNumber and PageSize are sent unchanged,
        /// so any paging arithmetic happens inside pr_getcustomerorprspect. type and search are
        /// optional filters.
        /// </summary>
        public DataSet GetCustomersorprospectus(int PageNumber, int PageSize, int coid, int boid,string type, string search)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();

                AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                AddParameters("@Pagesize", SqlDbType.Int, PageSize);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                // A null or empty type leaves @type out, so the procedure gets no value for it. A
                // string of spaces is neither null nor empty, so it is sent. For example, type ""
                // with search "pump" sends only @search out of the two.
                if(type!=null && type != "")
                AddParameters("@type", SqlDbType.Char, type);
                if (search != null && search != "")
                    AddParameters("@search", SqlDbType.VarChar, search);

                // The procedure name is fixed here. The result is cast to DataSet because the
                // ObjectEnum argument asks for that shape.
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getcustomerorprspect]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Unpaged variant that reads from the report procedure reports_customerporspect_fy_report
        /// instead of the paged list procedure. Both filter arguments default to "" and are left
        /// out unless the caller supplies text.
        /// </summary>
        public DataSet GetCustomersorprospectuslist(int coid, int boid, string type = "", string search="")
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                // The same type argument that the paged method sends as @type is named
                // @customertype for this procedure. Renaming one side would stop the filter from
                // reaching the procedure.
                if (type != null && type != "")
                    AddParameters("@customertype", SqlDbType.Char, type);
                if(search != null && search !="")
                    AddParameters("@search", SqlDbType.VarChar, search);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[reports_customerporspect_fy_report]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Paged contact details for customers or prospects. type is added unconditionally, so null
        /// or "" is passed as is. custorprospectid is optional and is sent as BigInt only when it
        /// has text.
        /// </summary>
        public DataSet GetCustomersorprospectuscontactinfo(int PageNumber, int PageSize, int coid, int boid,string type, string custorprospectid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();

                AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                AddParameters("@Pagesize", SqlDbType.Int, PageSize);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@type", SqlDbType.Char, type);
                // An empty custorprospectid drops the parameter entirely rather than sending zero.
                // For example, "" sends nothing for it, while "1204" is sent as BigInt.
                if(custorprospectid != null && custorprospectid!="")
                AddParameters("@custorprospectid", SqlDbType.BigInt, custorprospectid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getcustomerorprspecontact]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        public DataTable InsertUpdateTenderItems(string entrytype, string fyid, DataTable tenderItemDataarray)
        {
            
            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                // fyid arrives as a string but is declared Int, so it has to hold a whole number
                // the int type can represent.
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                // For a Structured parameter SQL Server matches DataTable columns to the database
                // table type by position, not by name. Reordering, adding or dropping columns in
                // tenderItemDataarray changes what lands in each field.
                AddParameters("@tenderitem_tvp",SqlDbType.Structured,tenderItemDataarray);
                // If this throws, the catch rolls back Transaction before rethrowing. The finally
                // block then releases Connection after that rollback.
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_savetenderitemmaster]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { DataMgr.RollBackTransation(this.Transaction); throw; }
            finally
            {
                // The finally block runs on both success and failure, so Connection is released
                // after every attempt, including one that was rolled back.
                DataMgr.ReleaseConnection(this.Connection);
            }
        }

        /// <summary>
        /// Fetches one revision of a quotation. revisedno picks the revision and quoteid the
        /// quotation, both as Int. All four arguments are value types, so every parameter is sent,
        /// including zeros.
        /// </summary>
        public DataSet Getreviseddata(int coid,int boid, int revisedno, int quoteid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@revisedno", SqlDbType.Int, revisedno);
                AddParameters("@quoteid", SqlDbType.Int, quoteid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getreviseddata]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Does for proforma invoices what Getreviseddata does for quotations: piid plus revisedno
        /// select the stored revision to load.
        /// </summary>
        public DataSet Getrevisedpidata(int coid, int boid, int revisedno, int piid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@revisedno", SqlDbType.Int, revisedno);
                AddParameters("@piid", SqlDbType.Int, piid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getrevisedpidata]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Runs pr_commonapienq with coid, boid, fyid and userid. It works like GetCommonApi but
        /// has no token. userid defaults to 0 and is sent as 0, not left out.
        /// </summary>
        public DataSet GetenqCommonApi(int coid, int boid, int fyid, int userid = 0)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@userid", SqlDbType.Int, userid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_commonapienq]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Paged enquiry list with up to ten optional filters. coid and boid arrive as strings but
        /// are declared Int. Each filter below is sent only when it is neither null nor empty, so
        /// every filter left at its "" default is absent from the call.
        /// </summary>
        public DataSet GetEnquirylist(int PageNumber, int PageSize, string coid, string boid, string sort = "", string sortorder = "", string search = "", string searcheqno="",
                                                string enqtype = "", string enqstatus="", string userid = "", string regionid="", string zoneid="", string mktguserid="")
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                AddParameters("@Pagesize", SqlDbType.Int, PageSize);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                
                // sort and sortorder are declared Char, a fixed-length type, unlike the VarChar
                // used for search text.
                if (sort != null && sort != "")
                    AddParameters("@sort", SqlDbType.Char, sort);
                if (sortorder != null && sortorder != "")
                    AddParameters("@sortorder", SqlDbType.Char, sortorder);
                if (search != null && search != "")
                    AddParameters("@search", SqlDbType.VarChar, search);
                if (searcheqno != null && searcheqno != "")
                    AddParameters("@searcheqno", SqlDbType.VarChar, searcheqno);
                // Several filters arrive as strings but are declared Int. For example, enqtype "3"
                // with enqstatus "" adds @enqtype only, and the procedure then applies no status
                // filter from this caller.
                if (enqtype != null && enqtype != "")
                    AddParameters("@enqtype", SqlDbType.Int, enqtype);
                if (enqstatus != null && enqstatus != "")
                    AddParameters("@enqstatus", SqlDbType.Int, enqstatus);
                if (userid != null && userid != "")
                    AddParameters("@userid", SqlDbType.Int, userid);
                if (regionid != null && regionid != "")
                    AddParameters("@regionid", SqlDbType.Int, regionid);
                if (zoneid != null && zoneid != "")
                    AddParameters("@zoneid", SqlDbType.Int, zoneid);
                if (mktguserid != null && mktguserid != "")
                    AddParameters("@mktguserid", SqlDbType.Int, mktguserid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getenquirylist]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Saves an enquiry from three table-valued parameters: the header, the detail lines and a
        /// business segment table. Each table's columns must follow the matching database table
        /// type by position.
        /// </summary>
        public DataTable InsertUpdateEnquiry(string statementtype, string userid, DataTable enqhdr, DataTable enqdtl, DataTable dt_bseg,
                                            string coid, string boid, string fyid, long documentid=0)
        {
            // Init_Hashtable and the clsObject creation sit outside the try. A failure in either
            // skips the SaveErrorMsg logging in the catch.
            Init_Hashtable();
            clsObject theBLObj = new clsObject();
            try
            {
                AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
                AddParameters("@enqheader", SqlDbType.Structured, enqhdr);
                AddParameters("@enqdetail", SqlDbType.Structured, enqdtl);
                AddParameters("@enqbseg", SqlDbType.Structured, dt_bseg);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                
                // @documentid is added only for positive values. The default 0, or any negative
                // number, leaves it out. For example, 0 omits it, and 512 is sent as the string
                // "512" under BigInt.
                if (documentid > 0)
                {
                    AddParameters("@documentid", SqlDbType.BigInt, documentid.ToString());
                }
                // On failure the catch hands the exception message, the label
                // "InsertUpdateEnquiry" and userid to SaveErrorMsg, then rethrows with throw,
                // which keeps the original stack trace.
                return (DataTable)(theBLObj.ReturnObject(theParams, "[db_mktg].[pr_saveenquiry]", Utility.ObjectEnum.DataTable));
            }
            catch (Exception ex) { SaveErrorMsg(ex.Message, "InsertUpdateEnquiry", userid); throw; }
        }

        /// <summary>
        /// Loads one enquiry by enqid within coid and boid. All three are int, so each is sent, and
        /// a zero enqid reaches the procedure as 0.
        /// </summary>
        public DataSet getenquirydata(int coid, int boid, int enqid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@enqid", SqlDbType.Int, enqid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getenquirydata]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Runs pr_getenqstatus for a coid, boid and userid. The result is whatever tables that
        /// procedure returns, wrapped in a DataSet.
        /// </summary>
        public DataSet getenqstatus(int coid, int boid,int userid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@userid", SqlDbType.Int, userid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getenqstatus]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Lists enquiry actions using only coid and boid. No user or year is sent, so the
        /// procedure cannot narrow the result by either.
        /// </summary>
        public DataSet getenqactions(int coid, int boid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getenquiryactions]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Records a follow-up on an enquiry. The header comes as a table-valued parameter and the
        /// rest as scalars. None of the string arguments is filtered, so their "" defaults are
        /// passed as values rather than left out.
        /// </summary>
        public DataTable InsertEnqFollowup(string entrytype,DataTable enqheader, string remarks, string cdate, string ctime, string userid="", string coid="", string boid="", string fyid="", string nextfollowupdate="", string escalateto="")
        {
            
            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@enqheader", SqlDbType.Structured, enqheader);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@remarks", SqlDbType.VarChar, remarks);
                // nextfollowupdate, cdate and ctime travel as VarChar text. How they are read as
                // dates and times depends on the procedure, not on any parsing here.
                AddParameters("@nextfollowupdate", SqlDbType.VarChar, nextfollowupdate);
                // escalateto is declared BigInt but supplied as a string, and its "" default is
                // sent unchanged.
                AddParameters("@escalateto", SqlDbType.BigInt, escalateto);
                AddParameters("@cdate", SqlDbType.VarChar, cdate);
                AddParameters("@ctime", SqlDbType.VarChar, ctime);
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_saveenqfollowup]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { throw; }
        }
        /// <summary>
        /// Paged follow-up history for one enquiry. enqid is sent unconditionally as BigInt, while
        /// sort, sortorder and search are added only when they hold text.
        /// </summary>
        public DataSet GetEnquiryfollowuplist(int PageNumber, int PageSize, string coid, string boid, string enqid, string sort = "", string sortorder = "", string search = "")
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                AddParameters("@Pagesize", SqlDbType.Int, PageSize);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@enqid", SqlDbType.BigInt, enqid);
                if (sort != null && sort != "")
                    AddParameters("@sort", SqlDbType.Char, sort);
                if (sortorder != null && sortorder != "")
                    AddParameters("@sortorder", SqlDbType.Char, sortorder);
                if (search != null && search != "")
                    AddParameters("@search", SqlDbType.VarChar, search);

                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getenqfollowuplist]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Finds enquiries by phone or email within coid, boid and fyid. Each contact value is sent
        /// only when non-empty. With both empty, just the three scope values reach the procedure.
        /// </summary>
        public DataSet getenquirybyphone(string coid, string boid, string userid, string fyid, string phone, string email)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                if(phone != null && phone != "")
                AddParameters("@phone", SqlDbType.VarChar, phone);
                if(email != null && email != "")
                AddParameters("@email", SqlDbType.VarChar, email);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getenqphoneoremailwise]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Runs pr_checkenquiryactions for one enquiry and user. All five values are passed as
        /// strings, declared Int, and none of them is filtered.
        /// </summary>
        public DataSet checkenquiryactions(string coid, string boid, string userid, string fyid, string enqid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@enqid", SqlDbType.Int, enqid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_checkenquiryactions]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Reads enquiry category rights. type "R" routes to the role rights procedure and every
        /// other value to the general category rights procedure. Both receive the same coid and
        /// boid parameters.
        /// </summary>
        public DataSet GetUserEnquiryTypeRights(int coid, int boid, string type)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();

                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);

                // This is an ordinal, case-sensitive comparison. "r", "R " and null all take the
                // else branch.
                if (type == "R")
                {
                    ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_enquirycategory_rolerights]", Utility.ObjectEnum.DataSet);
                }
                else
                {
                    ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_commonapienquirycategoryrights]", Utility.ObjectEnum.DataSet);
                }
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Saves enquiry category rights from a table-valued parameter. It uses the same "R" test
        /// as GetUserEnquiryTypeRights to choose the role procedure or the general one. refid is
        /// sent either way.
        /// </summary>
        public DataTable saveEnquiryTypeRights(int coid, int boid, int userid, DataTable enqtypearray, string type, int refid)
        {
            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@userid", SqlDbType.Int, userid);
                // The rights table is matched to the database table type by column position.
                // Whichever procedure runs, it receives the same column layout.
                AddParameters("@rights_tvp", SqlDbType.Structured, enqtypearray);
                AddParameters("@refid", SqlDbType.Int, refid);

                // Only the exact string "R" picks the role procedure. Any other type, including
                // null, saves through pr_saveenquirycategoryrights.
                if (type == "R")
                {
                    dt = (DataTable)theBL.ReturnObject(theParams, "[db_mktg].[pr_saveenquirycategory_rolerights]", Utility.ObjectEnum.DataTable);

                }
                else
                {
                    dt = (DataTable)theBL.ReturnObject(theParams, "[db_mktg].[pr_saveenquirycategoryrights]", Utility.ObjectEnum.DataTable);
                }
                return dt;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        public DataSet GetMarketingterms(int coid, int boid, int type)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@type", SqlDbType.Int, type);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_marketingterms]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Puts an enquiry on hold with a date and remarks. Every value is sent unfiltered, so
        /// empty strings reach the procedure.
        /// </summary>
        public DataTable saveholdreason(string entrytype, string coid, string boid, string userid, string fyid, string enqid, string holddate, string holdremarks)
        {
            
            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@enqid", SqlDbType.BigInt, enqid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@holdremarks", SqlDbType.VarChar, holdremarks);
                // holddate is a string declared as SqlDbType.Date, so it has to be text that
                // converts to a date when the parameter value is sent.
                AddParameters("@holddate", SqlDbType.Date, holddate);
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_saveholdreason]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { throw; }
        }

        public DataTable saveRejectreason(string entrytype, string coid, string boid, string userid, string fyid, string enqid, string rejectid, string rejectionremarks)
        {
            
            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@enqid", SqlDbType.BigInt, enqid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@rejectionid", SqlDbType.Int, rejectid);
                AddParameters("@reject_remark", SqlDbType.VarChar, rejectionremarks);
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_saverejectreason]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { throw; }
        }
        /// <summary>
        /// Forwards an enquiry to dealers. dealerids goes as one VarChar string, so any list format
        /// inside it is interpreted by pr_savefwdtodealer, not split here.
        /// </summary>
        public DataTable SaveFwdtoDealer(string entrytype, string coid, string boid, string userid, string fyid, string enqid, string dealerids)
        {

            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@enqid", SqlDbType.BigInt, enqid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@dealerids", SqlDbType.VarChar, dealerids);
                
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_savefwdtodealer]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Forwards an enquiry to departments. It works like SaveFwdtoDealer, with deptids as a
        /// single VarChar string.
        /// </summary>
        public DataTable SaveFwdtoDept(string entrytype, string coid, string boid, string userid, string fyid, string enqid,string deptids)
        {

            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@enqid", SqlDbType.BigInt, enqid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@deptids", SqlDbType.VarChar, deptids);

                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_savefwdtodept]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { throw; }
        }
        /// <summary>
        /// Records an intimation for an enquiry. intimationto is sent as VarChar here, while
        /// saveenqactions sends the same name as Int.
        /// </summary>
        public DataTable SaveIntimation(string entrytype, string coid, string boid, string userid, string fyid, string enqid, string intimationto)
        {

            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@enqid", SqlDbType.BigInt, enqid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@intimationto", SqlDbType.VarChar, intimationto);
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_saveIntimationto]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { throw; }
        }
        public DataTable SavechangeStatus(string entrytype, string coid, string boid, string userid, string fyid, string enqid, string status)
        {

            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@enqid", SqlDbType.BigInt, enqid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@status", SqlDbType.VarChar, status);
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_changestatus]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { throw; }
        }
        /// <summary>
        /// Lists business segments from db_masters for coid and userid. segmentid and enquiryid are
        /// optional, and each is sent only when non-empty.
        /// </summary>
        public DataTable getbsegmentlist(string coid, string userid, string segmentid, string enquiryid)
        {
            
            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@userid", SqlDbType.Int, userid);
                if (segmentid != null && segmentid != "")
                {
                    AddParameters("@segmentid", SqlDbType.Int, segmentid);
                }
                if (enquiryid != null && enquiryid != "")
                {
                    // enquiryid is declared VarChar, not a numeric type, so whatever text the
                    // caller gives reaches the procedure unchanged.
                    AddParameters("@enquiryid", SqlDbType.VarChar, enquiryid);
                }
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_masters].[pr_getbusinesssegmentlist]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }
        /// <summary>
        /// Single entry point for several enquiry actions: rejection, forwarding, intimation and
        /// status. The rejection and intimation fields are optional, while the other values are
        /// always added.
        /// </summary>
        public DataTable saveenqactions(string entrytype, string coid, string boid, string userid, string fyid, string enqid,  string rejectionremarks, string rejectid, string dealerids, string deptids,string status,string intimationto)
        {

            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@enqid", SqlDbType.BigInt, enqid);
                // rejectionremarks, rejectid and intimationto are left out when null or empty.
                // dealerids, deptids and status are added even when null or empty.
                if (rejectionremarks != null && rejectionremarks != "")
                {
                   AddParameters("@rejectionremarks", SqlDbType.VarChar, rejectionremarks);
                }
                if (rejectid != null && rejectid != "")
                {
                   AddParameters("@rejectid", SqlDbType.Int, rejectid);
                }
                AddParameters("@dealerids", SqlDbType.VarChar, dealerids);
                AddParameters("@deptids", SqlDbType.VarChar, deptids);
                if (intimationto != null && intimationto != "")
                {
                    AddParameters("@intimationto", SqlDbType.Int, intimationto);
                }
                // status is declared Int here, so text such as "4" is what this procedure expects,
                // unlike the VarChar status of SavechangeStatus.
                AddParameters("@status", SqlDbType.Int, status);
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_saveenqactions]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { throw; }
        }

        public DataSet GetQuotationlist(int PageNumber, int PageSize, string coid, string boid,int menuid, string sort = "", string sortorder = "", string search = "",
                                            string useraccesstoken="", string userid = "", string quotestatus="", string zone="", string region="",string searchtype="", string enqno="", string offeruserid="")
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                AddParameters("@Pagesize", SqlDbType.Int, PageSize);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@menuid", SqlDbType.Int, menuid);

                if (sort != null && sort != "")
                    AddParameters("@sort", SqlDbType.Char, sort);
                if (sortorder != null && sortorder != "")
                    AddParameters("@sortorder", SqlDbType.Char, sortorder);
                if (search != null && search != "")
                    AddParameters("@search", SqlDbType.VarChar, search);
                if (userid != null && userid != "")
                    AddParameters("@userid", SqlDbType.Int, userid);
                if (quotestatus != null && quotestatus != "")
                    AddParameters("@quotestatus", SqlDbType.VarChar, quotestatus);
                // For example, zone "2" with region "" adds @zoneid only. The caller's names
                // differ from the parameter names, so keep both sides in step when renaming.
                if (zone != null && zone != "")
                    AddParameters("@zoneid", SqlDbType.Int, zone);
                if (region != null && region != "")
                    AddParameters("@regionid", SqlDbType.Int, region);
                if (searchtype != null && searchtype != "")
                    AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
                if (enqno != null && enqno != "")
                    AddParameters("@enqno", SqlDbType.VarChar, enqno);
                if (offeruserid != null && offeruserid != "")
                    AddParameters("@offeruserid", SqlDbType.Int, offeruserid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getQuotationlist]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Paged list of confirmed or pending quotations. requestedid defaults to 0 and is sent
        /// unconditionally as 0, while passtype, offertype and the other text filters are added
        /// only when non-empty.
        /// </summary>
        public DataSet GetQuotationconfimedpendinglist(int PageNumber, int PageSize, string coid, string boid, string fyid,int menuid, string sort = "", string sortorder = "", string search = "",
                                              string userid = "", string quotestatus = "", string zone = "", string region = "",
                                              string passtype="",string offertype="",int requestedid=0)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                AddParameters("@Pagesize", SqlDbType.Int, PageSize);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@menuid", SqlDbType.Int, menuid);
                AddParameters("@requestedid", SqlDbType.Int, requestedid);
                // passtype and offertype are declared Char, a fixed-length type, so single-code
                // values are what they carry.
                if (passtype != null && passtype != "")
                    AddParameters("@passtype", SqlDbType.Char, passtype);
                if (offertype != null && offertype != "")
                    AddParameters("@offertype", SqlDbType.Char, offertype);
                if (sort != null && sort != "")
                    AddParameters("@sort", SqlDbType.Char, sort);
                if (sortorder != null && sortorder != "")
                    AddParameters("@sortorder", SqlDbType.Char, sortorder);
                if (search != null && search != "")
                    AddParameters("@search", SqlDbType.VarChar, search);
                if (userid != null && userid != "")
                    AddParameters("@userid", SqlDbType.Int, userid);
                if (quotestatus != null && quotestatus != "")
                    AddParameters("@quotestatus", SqlDbType.VarChar, quotestatus);
                if (zone != null && zone != "")
                    AddParameters("@zoneid", SqlDbType.Int, zone);
                if (region != null && region != "")
                    AddParameters("@regionid", SqlDbType.Int, region);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getQuotationconfirmedpendinglist]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Runs pr_checkquoteactions for one quotation and user. It mirrors checkenquiryactions,
        /// with quoteid in place of enqid.
        /// </summary>
        public DataSet checkQuoteactions(string coid, string boid, string userid, string fyid, string quoteid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@quoteid", SqlDbType.Int, quoteid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_checkquoteactions]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Quotation version of saveenqactions with the same optional-field rules, keyed by quoteid
        /// as BigInt. Unlike saveenqactions, it releases Connection in a finally block.
        /// </summary>
        public DataTable savequoteactions(string entrytype, string coid, string boid, string userid, string fyid, string quoteid, string rejectionremarks, string rejectid, string dealerids, string deptids, string status, string intimationto)
        {

            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@quoteid", SqlDbType.BigInt, quoteid);
                // As in saveenqactions, only the rejection fields and intimationto are optional.
                // dealerids, deptids and status are always added.
                if (rejectionremarks != null && rejectionremarks != "")
                {
                    AddParameters("@rejectionremarks", SqlDbType.VarChar, rejectionremarks);
                }
                if (rejectid != null && rejectid != "")
                {
                    AddParameters("@rejectid", SqlDbType.Int, rejectid);
                }
                AddParameters("@dealerids", SqlDbType.VarChar, dealerids);
                AddParameters("@deptids", SqlDbType.VarChar, deptids);
                if (intimationto != null && intimationto != "")
                {
                    AddParameters("@intimationto", SqlDbType.Int, intimationto);
                }
                AddParameters("@status", SqlDbType.Int, status);
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_savequoteactions]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Fetches print data for the current quotation. quoteid is declared Int here, though other
        /// quote methods send it as BigInt.
        /// </summary>
        public DataSet GetQuoteprintdata(string coid, string boid, string userid, string fyid, string quoteid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@quoteid", SqlDbType.Int, quoteid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_printquoteprint]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Fetches print data for one revision of a quotation. revisedid is the only parameter
        /// GetQuoteprintdata does not send.
        /// </summary>
        public DataSet GetQuoteprintreviseddata(string coid, string boid, string userid, string fyid, string quoteid, int revisedid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@quoteid", SqlDbType.Int, quoteid);
                AddParameters("@revisedid", SqlDbType.Int, revisedid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_printquoterevisedprint]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        public DataTable InsertQuoteFollowup(string entrytype, DataTable quoteheader, string remarks, string cdate, string ctime, string userid = "", string coid = "", string boid = "", string fyid = "", string nextfollowupdate = "", string escalateto = "")
        {

            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@Quoteheader", SqlDbType.Structured, quoteheader);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@remarks", SqlDbType.VarChar, remarks);
                AddParameters("@nextfollowupdate", SqlDbType.VarChar, nextfollowupdate);
                AddParameters("@escalateto", SqlDbType.BigInt, escalateto);
                AddParameters("@cdate", SqlDbType.VarChar, cdate);
                AddParameters("@ctime", SqlDbType.VarChar, ctime);
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_savequotefollowup]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Paged follow-up history for one quotation, keyed by quoteid as BigInt. It uses the same
        /// optional sort and search rules as GetEnquiryfollowuplist.
        /// </summary>
        public DataSet GetQuotefollowuplist(int PageNumber, int PageSize, string coid, string boid, string quoteid, string sort = "", string sortorder = "", string search = "")
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                AddParameters("@Pagesize", SqlDbType.Int, PageSize);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@quoteid", SqlDbType.BigInt, quoteid);
                if (sort != null && sort != "")
                    AddParameters("@sort", SqlDbType.Char, sort);
                if (sortorder != null && sortorder != "")
                    AddParameters("@sortorder", SqlDbType.Char, sortorder);
                if (search != null && search != "")
                    AddParameters("@search", SqlDbType.VarChar, search);

                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getquotefollowuplist]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Sends enqid, userid, coid, boid and fyid to pr_savequotefollowup. fyid is declared
        /// BigInt here, while other methods declare it Int.
        /// </summary>
        public DataTable LinktoQuotation(string enqid, string userid,string coid, string boid, string fyid)
        {
            
           DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@enqid", SqlDbType.Int, enqid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.BigInt, fyid);
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_savequotefollowup]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { throw; }
        }

       public DataTable getquotebsegmentlist(string coid, string userid,string segmentid, string enquiryid)
        {
            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@userid", SqlDbType.Int, userid);
                if (segmentid != null && segmentid != "")
                {
                    AddParameters("@segmentid", SqlDbType.Int, segmentid);
                }
                // An empty enquiryid leaves @quoteid out. For example, "77" is sent as VarChar
                // "77", and "" sends nothing.
                if (enquiryid != null && enquiryid != "")
                {
                    AddParameters("@quoteid", SqlDbType.VarChar, enquiryid);
                }
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_masters].[pr_getquotebusinesssegmentlist]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }
        
        /// <summary>
        /// Saves a full quotation in one call from eight table-valued parameters plus scalar scope
        /// values. Each DataTable must follow its database table type column by column.
        /// </summary>
        public DataTable InsertUpdateQuotationItems(string entrytype, string userid, DataTable Quotehdr, DataTable Quotedtl,
                                                    DataTable dt_bseg, DataTable Quotepaymentterms,  DataTable termsandconditions,
                                                    DataTable quotedocumentinfo, DataTable quoteinstallation,DataTable quoteimages,string coid, string boid, string fyid,DataTable levies, int documentid=0)
        {
              DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@Quoteheader", SqlDbType.Structured, Quotehdr);
                AddParameters("@Quotedetail", SqlDbType.Structured, Quotedtl);
                AddParameters("@Quotebseg", SqlDbType.Structured, dt_bseg);
                AddParameters("@Quotepaymentterm", SqlDbType.Structured, Quotepaymentterms);
                AddParameters("@Quotetermsandcondition", SqlDbType.Structured, termsandconditions);
                AddParameters("@Quotedocumentsrequired", SqlDbType.Structured, quotedocumentinfo);
                AddParameters("@QuoteInstallationInfo", SqlDbType.Structured, quoteinstallation);
                AddParameters("@QuoteImageInfo", SqlDbType.Structured, quoteimages);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@Quotelevies", SqlDbType.Structured, levies);
                // documentid is added only when positive. The default 0 omits it, and a value such
                // as 310 is sent as the string "310" declared BigInt.
                if (documentid > 0)
                {
                    AddParameters("@documentid", SqlDbType.BigInt, documentid.ToString());
                }
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_savequotation]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception ex)
            {
                // The exception message is logged under "InsertUpdateQuotationItems" with userid
                // before throw rethrows the original exception.
                SaveErrorMsg(ex.Message, "InsertUpdateQuotationItems", userid);
                throw;
            }
        }

        public DataTable InsertUpdateQuoteinfo(string entrytype, string userid,string  fileName,string fileinfo,string QuoteId,string Quoteno, string coid, string boid, string fyid)
        {
            
            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@filename", SqlDbType.VarChar, fileName);
                AddParameters("@QuoteImageInfo", SqlDbType.VarChar, fileinfo);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@Quoteid", SqlDbType.BigInt, QuoteId);
                // Quoteno is declared BigInt, so it must be purely numeric text.
                AddParameters("@Quoteno", SqlDbType.BigInt, Quoteno);
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_savequoteuploadinfo]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Calls pr_deletequoteimages for a quotation and returns its DataSet. On failure, throw ex
        /// rethrows the same exception object, but its stack trace then starts in this method.
        /// </summary>
        public DataSet deletequoteimages(string coid, string boid, string quoteid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@quoteid", SqlDbType.Int, quoteid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_deletequoteimages]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception ex) { throw ex; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Loads one quotation by quoteid within coid and boid. Like deletequoteimages, it rethrows
        /// with throw ex.
        /// </summary>
        public DataSet getquotationdata(int coid, int boid, int quoteid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@quoteid", SqlDbType.Int, quoteid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getquotationdata]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception ex) { throw ex; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Converts a quotation to a proforma invoice. userid is declared BigInt here, and failures
        /// are logged through SaveErrorMsg before the rethrow and the release of Connection.
        /// </summary>
        public DataSet ConverttoProformInvoice(string statementtype, string quoteid, string userid,string fyid,string coid,string boid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
                AddParameters("@quoteid", SqlDbType.BigInt, quoteid);
                AddParameters("@userid", SqlDbType.BigInt, userid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_convertquote_to_pi]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception ex) { SaveErrorMsg(ex.Message, "ConverttoProformInvoice", userid); throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Converts a quotation to an order using statementtype, quoteid and userid only. No coid,
        /// boid or fyid is passed.
        /// </summary>
        public DataSet Convertquotetoorder(string statementtype, string quoteid, string userid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
                AddParameters("@quoteid", SqlDbType.BigInt, quoteid);
                AddParameters("@userid", SqlDbType.Int, userid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_convertquotetoorder]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception ex) { SaveErrorMsg(ex.Message, "Convertquotetoorder", userid); throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Paged invoice list. The text filters are checked for null only, so an empty string is
        /// still sent. For example, sort "" reaches the procedure as an empty VarChar, while sort
        /// null omits it.
        /// </summary>
        public DataSet getinvoicelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid,int menuid, string search,string type,string searchtype,int userid)
        {
             DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                AddParameters("@PageSize", SqlDbType.Int, PageSize);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@menuid", SqlDbType.Int, menuid);
                if (sort != null)
                    AddParameters("@sort", SqlDbType.VarChar, sort);
                if (sortorder != null)
                    AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
                if(search!=null)
                    AddParameters("@search", SqlDbType.VarChar, search);
                if (type != null)
                    AddParameters("@type", SqlDbType.VarChar,type);
                if(searchtype!=null)
                    AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
                // userid is an int argument, so it is sent unconditionally, 0 included.
                AddParameters("@userid", SqlDbType.Int, userid);
                // On failure the catch rolls back Transaction and rethrows, and the finally block
                // then releases Connection.
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getQuoteinvoicelist]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { DataMgr.RollBackTransation(this.Transaction); throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Paged list of confirmed or pending invoices. passtype and invoicetype are dropped when
        /// null or empty, while sort, sortorder, search, type and searchtype are dropped only when
        /// null.
        /// </summary>
        public DataSet getinvoiceconfirmedpendinglist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int fyid,int userid,int menuid, string search, string type, string searchtype,string passtype="",string invoicetype="",int requestedid=0)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                AddParameters("@PageSize", SqlDbType.Int, PageSize);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@menuid", SqlDbType.Int, menuid);
                AddParameters("@requestedid", SqlDbType.Int, requestedid);
                if (passtype != null && passtype != "")
                    AddParameters("@passtype", SqlDbType.Char, passtype);
                // These two Char filters use the null-or-empty rule, unlike the five VarChar ones
                // that follow, which check null only.
                if (invoicetype != null && invoicetype != "")
                    AddParameters("@invoicetype", SqlDbType.Char, invoicetype);
                if (sort != null)
                    AddParameters("@sort", SqlDbType.VarChar, sort);
                if (sortorder != null)
                    AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
                if (search != null)
                    AddParameters("@search", SqlDbType.VarChar, search);
                if (type != null)
                    AddParameters("@type", SqlDbType.VarChar, type);
                if (searchtype != null)
                    AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[getinvoiceconfirmedpendinglist]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Loads one invoice by invid, sending userid and invid as BigInt and the scope values as
        /// Int.
        /// </summary>
        public DataSet getinvoiceda(string coid, string boid, string fyid, string userid,string invid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@userid", SqlDbType.BigInt, userid);
                AddParameters("@invid", SqlDbType.BigInt, invid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getinvoicedata]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Saves a quotation proforma invoice from five table-valued parameters: header, detail,
        /// levies, payment terms and terms and conditions. No coid, boid or fyid is passed
        /// alongside them.
        /// </summary>
        public DataTable InsertUpdateinvoice(string entrytype, string userid, DataTable invoiceheaderArray, DataTable  invoicedetailArray,DataTable leviesarray,DataTable paymentterms,DataTable termscondition)
        {
            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@quoteprofomaheader", SqlDbType.Structured, invoiceheaderArray);
                AddParameters("@quoteproformadetail", SqlDbType.Structured, invoicedetailArray);
                
                AddParameters("@leviesarray", SqlDbType.Structured, leviesarray);
                AddParameters("@paymentterms", SqlDbType.Structured, paymentterms);
                AddParameters("@termscondition", SqlDbType.Structured, termscondition);
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_save_quote_pi]", Utility.ObjectEnum.DataTable));

                return dt;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Fetches proforma print data. accesstoken is passed through as VarChar, and the id is
        /// sent as text.
        /// </summary>
        public DataSet GetQuoteproformaprint(int coid, int boid,long id, int userid, string accesstoken)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                // Convert.ToInt64 on a long returns it unchanged, so the value sent is just the
                // id's text. For example, 98765 becomes "98765" under BigInt.
                AddParameters("@id", SqlDbType.BigInt, Convert.ToInt64(id).ToString());
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_printcustomerinvoice]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        public DataSet GetQuoteproformarevisedprint(int coid, int boid,long id,int revisedid,int userid, string accesstoken)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@id", SqlDbType.BigInt, Convert.ToInt64(id).ToString());
                AddParameters("@revisedid", SqlDbType.Int, revisedid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_revisedprintcustomerinvoice]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Turns an enquiry into a quotation. Failures are logged under "Convertenquirytoquote"
        /// with userid, then rethrown, and Connection is released either way.
        /// </summary>
        public DataSet Convertenquirytoquote(string statementtype, string enqid, string userid,string coid,string boid,string fyid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
                AddParameters("@enqid", SqlDbType.BigInt, enqid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_saveenquirytoquote]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception ex) { SaveErrorMsg(ex.Message, "Convertenquirytoquote", userid); throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Loads common report data for coid, boid and fyid. type is sent as VarChar for the
        /// procedure to interpret.
        /// </summary>
        public DataSet getcommanreportapidata(int coid, int boid, int fyid, string type)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@type", SqlDbType.VarChar, type);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_report_commanapiformarketing]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Builds the marketing register report. fromdate and todate are always sent as Date, and
        /// reportid defaults to "0". The other filters are sent only when non-empty.
        /// </summary>
        public DataSet getEnquiryregisterdata(int coid, int boid, int fyid, string fromdate, string todate, string userid = null
                                                           , string customertype = "", string bsegmt = "", string status = "0", string zone = "", string region = "", string mktgexec = ""
                                                           , string state = "", string enqtype = "", string enqsourceid = "", string buisnesssizeid = "", string enqstage = "", string reportid="0", string customerid = "",string associateid="")
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                // userid defaults to null, so the register runs without a user filter unless one
                // is given.
                if (userid != null && userid != "")
                {
                    AddParameters("@userid", SqlDbType.Int, userid);
                }
                // Both dates are added unconditionally, so null or unparsable text here can fail
                // the call when the value is converted to a date.
                AddParameters("@fromdate", SqlDbType.Date, fromdate);
                AddParameters("@todate", SqlDbType.Date, todate);
                if (customertype != null && customertype != "")
                {
                    AddParameters("@customertype", SqlDbType.Char, customertype);
                }
                if (bsegmt != null && bsegmt != "")
                {
                    AddParameters("@bsegmt", SqlDbType.Int, bsegmt);
                }
                // status defaults to "0", not "", so it is sent as 0 unless the caller passes null
                // or "".
                if (status != null && status != "")
                {
                    AddParameters("@status", SqlDbType.Int, status);
                }
                if (zone != null && zone != "")
                {
                    AddParameters("@zone", SqlDbType.Int, zone);
                }
                if (region != null && region != "")
                {
                    AddParameters("@region", SqlDbType.Int, region);
                }
                if (mktgexec != null && mktgexec != "")
                {
                    AddParameters("@mktgexec", SqlDbType.Int, mktgexec);
                }
                if (state != null && state != "")
                {
                    AddParameters("@state", SqlDbType.Int, state);
                }
                if (enqtype != null && enqtype != "")
                {
                    AddParameters("@enqtype", SqlDbType.Int, enqtype);
                }
                if (enqsourceid != null && enqsourceid != "")
                {
                    AddParameters("@enqsourceid", SqlDbType.Int, enqsourceid);
                }
                if (buisnesssizeid != null && buisnesssizeid != "")
                {
                    AddParameters("@buisnesssizeid", SqlDbType.Int, buisnesssizeid);
                }
                if (enqstage != null && enqstage != "")
                {
                    AddParameters("@enqstage", SqlDbType.Int, enqstage);
                }

                if (customerid != null && customerid != "")
                {
                    AddParameters("@customerid", SqlDbType.BigInt, customerid);
                }

                if (associateid != null && associateid != "")
                {
                    AddParameters("@associateid", SqlDbType.Int, associateid);
                }
                // reportid is added without a check. Its default "0" is sent when the caller gives
                // none.
                AddParameters("@reportid", SqlDbType.Int, reportid);

                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[reports_marketingregister]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Runs pr_commonapi_quotepi with coid, boid, fyid and userid. userid defaults to 0 and is
        /// sent as 0.
        /// </summary>
        public DataSet commanapipi(int coid, int boid, int fyid,int userid=0, string token = null)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@userid", SqlDbType.Int, userid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_commonapi_quotepi]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Loads one proforma invoice by piid, with userid and piid declared BigInt.
        /// </summary>
        public DataSet getquotepidata(string coid, string boid, string fyid, string userid, string piid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@userid", SqlDbType.BigInt, userid);
                AddParameters("@piid", SqlDbType.BigInt, piid);
               
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getquotepidata]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        public DataSet getmaxquotepidata(string coid, string boid, string fyid, string userid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@userid", SqlDbType.BigInt, userid);
                

                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getquotepidata]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Reads the last proforma invoice number from the db_sop schema for coid, boid and fyid.
        /// </summary>
        public DataSet getmaxpino(string coid, string boid, string fyid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_sop].[pr_getquotelastpino]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Converts a proforma invoice to a customer order. piid is declared BigInt and the other
        /// values Int.
        /// </summary>
        public DataSet Convertpitocustorder(string piid,string userid, string fyid, string coid, string boid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@piid", SqlDbType.BigInt,piid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_convertpi_order]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Checks whether an item name already exists for coid and boid. itemname is sent as
        /// VarChar without trimming or case changes.
        /// </summary>
        public DataSet CheckDuplicateItemExists(string coid,string boid,string userid,string itemname)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@itemname", SqlDbType.VarChar, itemname);
                ds = (DataSet)(theBL.ReturnObject(theParams, "[db_mktg].[pr_checkduplicate_item]", Utility.ObjectEnum.DataSet));
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Paged customer rating list. sort, sortorder and search are checked for null only, while
        /// userid is checked for null or empty and sent as VarChar.
        /// </summary>
        public DataSet getcustomersratinglist(int PageNumber, int PageSize, string coid, string boid, string fyid, string sort = "", string sortorder = "", string search = "",string userid="")
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                AddParameters("@PageSize", SqlDbType.Int, PageSize);
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                if (sort != null)
                    AddParameters("@sort", SqlDbType.VarChar, sort);
                if (sortorder != null)
                    AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
                if (search != null)
                    AddParameters("@search", SqlDbType.VarChar, search);
                // For example, userid "" is left out, while search "" is still sent as an empty
                // VarChar.
                if(userid!=null && userid!="")
                    AddParameters("@userid", SqlDbType.VarChar, userid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getcustomersratinglist]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { DataMgr.RollBackTransation(this.Transaction); throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        public DataTable Savecustomersrating(string entrytype, string userid,DataTable customerarray)
        {
            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@customerrating_tvp", SqlDbType.Structured, customerarray);
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_save_customerrating]", Utility.ObjectEnum.DataTable));
                return dt;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// User-wise client register for a year. search is checked for null only, so "" is sent.
        /// </summary>
        public DataSet getuserwiseclientlist(string coid, string boid, string fyid, string userid,string search="")
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@userid", SqlDbType.Int, userid);
                if (search != null)
                    AddParameters("@search", SqlDbType.VarChar, search);
                // The catch rolls back Transaction before rethrowing, and the finally block then
                // releases Connection.
                ds = (DataSet)(theBL.ReturnObject(theParams, "[db_mktg].[reports_userwiseclientsregister]", Utility.ObjectEnum.DataSet));
                return ds;
            }
            catch (Exception) { DataMgr.RollBackTransation(this.Transaction); throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Runs pr_commonapisaleforecast for coid, boid, fyid and userid, all as ints, so each is
        /// sent.
        /// </summary>
        public DataSet GetsaleforecastCommonApi(int coid, int boid, int fyid, int userid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@userid", SqlDbType.Int, userid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_commonapisaleforecast]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Loads one sales forecast. saleforecastid is an int argument but is declared BigInt for
        /// the procedure.
        /// </summary>
        public DataSet getsaleforecastdata(int coid, int boid, int saleforecastid, int userid)
        {
            DataSet ds = new DataSet();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@saleforecastid", SqlDbType.BigInt, saleforecastid);
                AddParameters("@userid", SqlDbType.Int, userid);
                ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getsaleforecastdata]", Utility.ObjectEnum.DataSet);
                return ds;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Paged sales forecast list. It has no try block, so an exception from ReturnObject goes
        /// straight to the caller, and no ReleaseConnection call is made in this method.
        /// </summary>
        public DataSet getsaleforecastlist(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string fyid, string search,string fromdate="",string todate="",int mktexecid=0)
        {
            DataSet ds = new DataSet();
            Init_Hashtable();
            clsObject theBL = new clsObject();
            AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            AddParameters("@PageSize", SqlDbType.Int, PageSize);
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            if (sort != null)
                AddParameters("@sort", SqlDbType.VarChar, sort);
            if (sortorder != null)
                AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            if (search != null)
                AddParameters("@search", SqlDbType.VarChar, search);
            // fromdate and todate are checked for null only and sent as VarChar text. Their ""
            // defaults are therefore sent as empty strings.
            if(fromdate!=null)
                AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            if (todate != null)
                AddParameters("@todate", SqlDbType.VarChar, todate);
            // mktexecid defaults to 0 and is sent unconditionally as 0.
            AddParameters("@mktexecid", SqlDbType.Int, mktexecid);
            ds = (DataSet)theBL.ReturnObject(theParams, "[db_mktg].[pr_getsaleforecastlist]", Utility.ObjectEnum.DataSet);
            return ds;
        }

        /// <summary>
        /// Saves a sales forecast from header and detail tables passed as two table-valued
        /// parameters. Each table's column order must match its database table type.
        /// </summary>
        public DataTable Savesaleforecastdata(string entrytype, string userid, DataTable hdrrarray,DataTable dtlrarray)
        {

            DataTable dt = new DataTable();
            try
            {
                Init_Hashtable();
                clsObject theBL = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@hdrrarray_tvp", SqlDbType.Structured, hdrrarray);
                AddParameters("@dtlrarray_tvp", SqlDbType.Structured, dtlrarray);
                dt = (DataTable)(theBL.ReturnObject(theParams, "[db_mktg].[pr_savesaleforecastdata]", Utility.ObjectEnum.DataTable));
                return dt;
            }
            catch (Exception) { throw; }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }
    }
}
