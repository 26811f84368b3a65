/*
 * Gives typed calls to the db_fcr stored procedures for complaint records. They cover common
 * lookup data, saving and closing a complaint from table-valued inputs, paged and filtered lists,
 * detail, history, a date-bounded register report, master data upkeep, follow-ups and lookup by
 * blankno. Each method resets the shared Utility parameter set, adds its parameters, and passes
 * Utility.theParams with a procedure name to clsObject.ReturnObject, casting the result to
 * DataTable or DataSet. The save and master-list methods roll back the inherited Transaction on
 * failure and release the inherited Connection in a finally block. The read methods have no such
 * handling.
 */
using GalsaTo.DataAccess;
using System;
using System.Data;

namespace GalsaTo.BusinessLayer.FCR
{
    public class FcrComplaint : ProcessBase
    {
        public FcrComplaint()
        { }

        /// <summary>
        /// Sends only the four scoping ids and returns every result set [pr_commonapifcr] produces
        /// as one DataSet.
        /// </summary>
        public DataSet GetCommonApi(int coid, int boid,int fyid,int userid)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_fcr].[pr_commonapifcr]", Utility.ObjectEnum.DataSet);
        }

        public DataTable Savefcr(string entrytype, DataTable complainthdr, DataTable complaintdtl, DataTable complaintdie)
        {
            try
            {
                    Utility.Init_Hashtable();
                    clsObject theObject = new clsObject();

                    // The three tables must match the table types the procedure declares for
                    // @hdrcomplaint, @dtlcomplaint and @diedata, or the call fails and goes to the
                    // rollback below.
                    Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                    Utility.AddParameters("@hdrcomplaint", SqlDbType.Structured, complainthdr);
                    Utility.AddParameters("@dtlcomplaint", SqlDbType.Structured, complaintdtl);
                    Utility.AddParameters("@diedata", SqlDbType.Structured, complaintdie);
                    return (DataTable)theObject.ReturnObject(Utility.theParams, "[db_fcr].[pr_savefcr]", Utility.ObjectEnum.DataTable);
              }
            catch (Exception)
            {
                // Rolls back the inherited Transaction, then rethrows with the original stack
                // trace; the finally below still runs afterwards.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Runs on both the success and failure paths, after the return value has been
                // computed.
                DataMgr.ReleaseConnection(Connection);
            }
        }

        /// <summary>
        /// Sends the problems found and the closure report as Structured tables. departmentids is
        /// passed as a single VarChar string, not as a table. There is no try block, so nothing is
        /// rolled back here on failure.
        /// </summary>
        public DataTable closefcr(string entrytype, DataTable problemfound, DataTable closurereport, string departmentids)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
            Utility.AddParameters("@problemfound", SqlDbType.Structured, problemfound);
            Utility.AddParameters("@closurereport", SqlDbType.Structured, closurereport);
            Utility.AddParameters("@departmentids", SqlDbType.VarChar, departmentids);
            return (DataTable)theObject.ReturnObject(Utility.theParams, "[db_fcr].[pr_closefcr]", Utility.ObjectEnum.DataTable);
        }

        /// <summary>
        /// coid and boid arrive as strings but are declared Int, so their text must be numeric.
        /// </summary>
        public DataSet GetFcrComplaintlist(int PageNumber, int PageSize, string coid, string boid, string sort = "", string sortorder = "", int userid = 0, string filter="", string search="")
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // Both null and empty strings are skipped here, unlike the payment list methods, which
            // skip only null. With the defaults sort = "" and filter = "", neither @sort nor
            // @filter is sent.
            if (sort != null && sort != "")
            {
                Utility.AddParameters("@sort", SqlDbType.Char, sort);
            }
            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
            }
            if (filter != null && filter != "")
            {
                Utility.AddParameters("@filter", SqlDbType.Char, filter);
            }
            // userid is sent only when greater than 0, so the default of 0 leaves @userid out.
            if (userid > 0) { Utility.AddParameters("@userid", SqlDbType.VarChar, userid); }
            if (search != null && search != "")
            { Utility.AddParameters("@search", SqlDbType.VarChar, search); }
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_fcr].[pr_getFcrComplaintlist]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getfcrdata(int coid, int boid, int enqid)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fcrid", SqlDbType.Int, enqid);
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_fcr].[pr_getfcrdata]", Utility.ObjectEnum.DataSet);
        }

        public DataSet getfcrcomplaintHistory(int coid, int boid, int complaint)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@complaint", SqlDbType.Int, complaint);
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_fcr].[pr_getfcrcomplaintHistory]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// type is skipped only when null. Each date is skipped unless its string is longer than
        /// three characters, so the "" defaults send no date bound.
        /// </summary>
        public DataSet getfcrregister(int coid, int boid,string type,string fromdate="",string todate="")
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (type != null)
            {
                Utility.AddParameters("@type", SqlDbType.VarChar, type);
            }
            // fromdate and todate must not be null, since Length is read without a null check; a
            // ten-character date string passes this test and is sent as SqlDbType.Date.
            if (fromdate.Length>3)
            {
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate); 
            }
            if (todate.Length>3)
            {
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
            }
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_fcr].[report_fcrregister]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// One procedure handles master records of any kind: type chooses which master, and
        /// statementtype chooses the operation. Numeric ids are sent as their ToString text with
        /// Int or BigInt types.
        /// </summary>
        public DataTable savemasterdata(string name, string refid, string type, int id, int coid, int boid, int userid, string statementtype)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theObject = new clsObject();

                // name, type and statementtype must be non-null, because ToString is called on
                // each of them, and a null value throws before the procedure runs.
                Utility.AddParameters("@name", SqlDbType.VarChar, name.ToString());
                // refid is a string declared Int, so it must hold a number, for example "12".
                Utility.AddParameters("@refid", SqlDbType.Int, refid);
                Utility.AddParameters("@type", SqlDbType.VarChar, type.ToString());
                Utility.AddParameters("@coid", SqlDbType.Int, coid.ToString());
                Utility.AddParameters("@boid", SqlDbType.Int, boid.ToString());
                Utility.AddParameters("@userid", SqlDbType.BigInt, userid.ToString());
                Utility.AddParameters("@id", SqlDbType.Int, id.ToString());
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype.ToString());
                return (DataTable)theObject.ReturnObject(Utility.theParams, "[db_fcr].[pr_Savemasters]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }
        }
        /// <summary>
        /// Dates and time are sent as VarChar text exactly as given. followupdate and remarks must
        /// be non-null because ToString is called on them.
        /// </summary>
        public DataTable SaveFCRFollowup(string followupdate, string followuptime, string nextfollowupdate, string remarks, int coid, int boid,int userid,int fcrid)
        {
            try
            {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@followupdate", SqlDbType.VarChar, followupdate.ToString());
            Utility.AddParameters("@followuptime", SqlDbType.VarChar, followuptime);
            // The null-conditional ?. lets nextfollowupdate be null; in that case the value passed
            // is null instead of an exception being thrown.
            Utility.AddParameters("@nextfollowupdate", SqlDbType.VarChar, nextfollowupdate?.ToString());
            Utility.AddParameters("@remarks", SqlDbType.VarChar, remarks.ToString());
            Utility.AddParameters("@coid", SqlDbType.Int, coid.ToString());
            Utility.AddParameters("@boid", SqlDbType.Int, boid.ToString());
            Utility.AddParameters("@userid", SqlDbType.BigInt, userid.ToString());
                Utility.AddParameters("@fcrid", SqlDbType.BigInt, fcrid.ToString());
                return (DataTable)theObject.ReturnObject(Utility.theParams, "[db_fcr].[pr_SaveFCRFollowup]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }
        }
        /// <summary>
        /// Pages through master records of one type. sort and sortorder are skipped only when null,
        /// while id and the three optional ids are always sent, defaulting to 0. type must be
        /// non-null.
        /// </summary>
        public DataSet GetmasterdataList(int PageNumber, int PageSize, string sort,string sortorder,int coid,int boid,int id,string type,int descriptionid = 0, int productid = 0,int typid = 0)
        {
            try
            {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize",SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null)
                {
                    Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
                }
                if (sortorder != null)
                {
                    Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
                }
                // These ids are always added, even when they are 0, so the procedure always
                // receives a value for each.
                Utility.AddParameters("@id", SqlDbType.Int, id);
                Utility.AddParameters("@type", SqlDbType.VarChar, type.ToString());
                Utility.AddParameters("@descriptionid", SqlDbType.Int, descriptionid);
                Utility.AddParameters("@productid", SqlDbType.Int, productid);
                Utility.AddParameters("@typid", SqlDbType.Int, typid);
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_fcr].[pr_getmastersList]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }
        }

        /// <summary>
        /// Looks up complaint data by the blankno string within coid and boid, returning the
        /// procedure's result sets as a DataSet.
        /// </summary>
        public DataSet getblanknodata(int coid, int boid,string blankno)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@blankno", SqlDbType.VarChar, blankno);
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_fcr].[pr_getblanknodata]", Utility.ObjectEnum.DataSet);
        }

    }
}
