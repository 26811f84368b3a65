/*
 * Wraps a set of database stored procedures for passing rights, pending tasks and confirmation of
 * orders, quotes, proforma invoices and work orders. Every method follows the same sequence: reset
 * the shared parameter set on Utility, add named, typed parameters, then hand Utility.theParams to
 * clsObject.ReturnObject with the procedure name and cast the result. Because the parameter set is
 * shared rather than local, the reset must come before any AddParameters call within a method.
 * Only getpendingtasks and InsertUpdatepassingrightsdata roll back the base transaction on failure
 * and release the base connection afterwards.
 */
using System;
using GalsaTo.DataAccess;
using System.Data;

namespace GalsaTo.BusinessLayer.FA
{
    /// <summary>
    /// Inherits Transaction and Connection from ProcessBase; the two methods with try/finally use
    /// them for rollback and release.
    /// </summary>
    public class PassingRights : ProcessBase
    {
        public PassingRights()
        {

        }

        /// <summary>
        /// Returns one page of passing-rights rows. sort, sortorder and search are checked only for
        /// null, so an empty string is still sent as a parameter, unlike getpendingtasks, which
        /// skips empty strings too.
        /// </summary>
        public DataSet passingrightslist(int PageNumber, int PageSize,string sort, string sortorder, string coid, string boid, string fyid, string userid, string search = null)
        {     
            // Starts the parameter set for this call; parameters added before this line would not
            // belong to this call.
            Utility.Init_Hashtable();
            clsObject obj = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            // Ids arrive as strings but are declared Int; nothing here checks that they are
            // numeric before the procedure call.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            // A null value leaves the parameter out entirely instead of sending a database null,
            // so the procedure sees it as not supplied.
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            // ReturnObject reads the parameters accumulated above; DataSetType asks for a DataSet,
            // and the cast throws InvalidCastException if another type comes back.
            DataSet ds = (DataSet)obj.ReturnObject(Utility.theParams, "[db_general].[pr_getpassingrightslist]", Utility.ObjectEnum.DataSetType);
            return ds;
        }

        /// <summary>
        /// Sends only the company, branch, year and user scope, with no paging or filters, to the
        /// common passing-rights procedure.
        /// </summary>
        public DataSet getcommonapi(string coid, string boid, string fyid, string userid)
        {
            Utility.Init_Hashtable();
            clsObject obj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            DataSet ds = (DataSet)obj.ReturnObject(Utility.theParams, "[db_general].[pr_getcommonapipassingrights]", Utility.ObjectEnum.DataSetType);
            return ds;
        }
        
        /// <summary>
        /// Same four-id scope as getcommonapi, sent to the procedure for menus not yet allotted to
        /// the user.
        /// </summary>
        public DataSet getmenulistnotalottedperuser(string coid,string boid, string fyid, string userid)
        {
            Utility.Init_Hashtable();
            clsObject obj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            DataSet ds = (DataSet)obj.ReturnObject(Utility.theParams, "[db_general].[pr_getmenulistnotalottedperuser]", Utility.ObjectEnum.DataSetType);
            return ds;
        }

        public DataSet getpendingtasks(int PageNumber, int PageSize, string coid, string boid, string fyid,string userid,string tasktype="",string pendingtype="", string search = "", string sort = "", string sortorder = "")
        {
            try
            { 
            Utility.Init_Hashtable();
            clsObject obj = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

                // userid is also skipped when empty, so an empty string is never sent as an Int
                // value.
                if (userid != null && userid != "")
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
            if (tasktype != null && tasktype != "")
            {
                Utility.AddParameters("@tasktype", SqlDbType.Char, tasktype);
            }
            if (pendingtype != null && pendingtype != "")
            {
                Utility.AddParameters("@pendingtype", SqlDbType.Char, pendingtype);
            }
            if (search != null && search != "")
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            if (sort != null && sort != "")
            {
                // Sort parameters here are declared NVarChar, whereas passingrightslist declares
                // them VarChar.
                Utility.AddParameters("@sort", SqlDbType.NVarChar, sort);
            }
            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", SqlDbType.NVarChar, sortorder);
            }
            DataSet ds = (DataSet)obj.ReturnObject(Utility.theParams, "[db_general].[pr_getpendingtasks]", Utility.ObjectEnum.DataSetType);
            return ds;
            }
            catch (Exception)
            {
                // On any exception the base transaction is rolled back and the exception rethrown
                // with its original stack trace.
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                // Runs on success and failure alike, so the base connection is released even after
                // a normal return.
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Fetches one passing-rights record by id within the company, branch and year scope.
        /// </summary>
        public DataSet getpassingrightsdetdata(string coid, string boid, string fyid, string id)
        {
            Utility.Init_Hashtable();
            clsObject obj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
            DataSet ds = (DataSet)obj.ReturnObject(Utility.theParams, "[db_general].[pr_getpassingrightsdata]", Utility.ObjectEnum.DataSetType);
            return ds;
        }

        /// <summary>
        /// Confirms customer orders for a user and menu; the order list travels as a single VarChar
        /// string and is not parsed here.
        /// </summary>
        public DataSet confirmcustomerorder(string coid, string boid, string fyid, string userid, string menuid, string passtype,  string orderarray)
        {
            Utility.Init_Hashtable();
            clsObject obj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@menuid", SqlDbType.Int, menuid);
            // passtype is optional: null or empty leaves it out of the call.
            if (passtype != null && passtype != "")
            {
                Utility.AddParameters("@passtype", SqlDbType.Char, passtype);
            }
            Utility.AddParameters("@orderarray", SqlDbType.VarChar, orderarray);
            DataSet ds = (DataSet)obj.ReturnObject(Utility.theParams, "[db_general].[pr_confirmcustomerorder]", Utility.ObjectEnum.DataSetType);
            return ds;
        }

        /// <summary>
        /// Same pattern as confirmcustomerorder, but the list is named offerarray and goes to the
        /// offer confirmation procedure.
        /// </summary>
        public DataSet confirmquote(string coid, string boid, string fyid, string userid, string menuid, string passtype, string offerarray)
        {
            Utility.Init_Hashtable();
            clsObject obj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@menuid", SqlDbType.Int, menuid);
            if (passtype != null && passtype != "")
            {
                Utility.AddParameters("@passtype", SqlDbType.Char, passtype);
            }
            Utility.AddParameters("@offerarray", SqlDbType.VarChar, offerarray);
            DataSet ds = (DataSet)obj.ReturnObject(Utility.theParams, "[db_general].[pr_confirmoffer]", Utility.ObjectEnum.DataSetType);
            return ds;
        }

        /// <summary>
        /// Same pattern again, with the list sent as invoicearray.
        /// </summary>
        public DataSet confirmproformainvoice(string coid, string boid, string fyid, string userid, string menuid, string passtype, string invoicearray)
        {
            Utility.Init_Hashtable();
            clsObject obj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@menuid", SqlDbType.Int, menuid);
            if (passtype != null && passtype != "")
            {
                Utility.AddParameters("@passtype", SqlDbType.Char, passtype);
            }
            Utility.AddParameters("@invoicearray", SqlDbType.VarChar, invoicearray);
            DataSet ds = (DataSet)obj.ReturnObject(Utility.theParams, "[db_general].[pr_confirmproformainvoice]", Utility.ObjectEnum.DataSetType);
            return ds;
        }

        /// <summary>
        /// Differs from the other confirm methods only by the extra requestedid parameter.
        /// </summary>
        public DataSet confirmworkorder(string coid, string boid, string fyid, string userid, string menuid,string requestedid, string passtype, string orderarray)
        {
            Utility.Init_Hashtable();
            clsObject obj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@menuid", SqlDbType.Int, menuid);
            Utility.AddParameters("@requestedid", SqlDbType.Int, requestedid);
            if (passtype != null && passtype != "")
            {
                Utility.AddParameters("@passtype", SqlDbType.Char, passtype);
            }
            Utility.AddParameters("@orderarray", SqlDbType.VarChar, orderarray);
            DataSet ds = (DataSet)obj.ReturnObject(Utility.theParams, "[db_general].[pr_confirmworkorder]", Utility.ObjectEnum.DataSetType);
            return ds;
        }

        /// <summary>
        /// Checks for a pending entry by user, menu, sequence number and task type; unlike the
        /// other methods it sends no company, branch or year id.
        /// </summary>
        public DataSet checkpendingforseqnoexist(string userid, string menuid,string seqno, string tasktype)
        {
            Utility.Init_Hashtable();
            clsObject obj = new clsObject();
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@menuid", SqlDbType.Int, menuid);
            Utility.AddParameters("@seqno", SqlDbType.Int, seqno);
            Utility.AddParameters("@tasktype", SqlDbType.Char, tasktype);
            DataSet ds = (DataSet)obj.ReturnObject(Utility.theParams, "[db_general].[pr_checkpendingforseqnoexist]", Utility.ObjectEnum.DataSetType);
            return ds;
        }
        
        /// <summary>
        /// Saves header and detail rows in one procedure call, with Entrytype passed as the
        /// statement type.
        /// </summary>
        public DataTable InsertUpdatepassingrightsdata(string Entrytype , string UserId , DataTable hdrdataarray, DataTable dtldataarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject obj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid",SqlDbType.Int,UserId);
                // Structured marks a table-valued parameter: the DataTable goes as-is, so its
                // columns must match the server table type in order and type.
                Utility.AddParameters("@hdrtvp", SqlDbType.Structured, hdrdataarray);
                Utility.AddParameters("@dtltvp", SqlDbType.Structured, dtldataarray);
                // DataTableType asks ReturnObject for a single DataTable instead of a DataSet.
                DataTable table = (DataTable)obj.ReturnObject(Utility.theParams, "[db_general].[pr_savepassingrights]", Utility.ObjectEnum.DataTableType);
                return table;
            }
            catch (Exception)
            {
                // Rolls back the base transaction before rethrowing, leaving none of this save in
                // effect on that transaction.
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }
    }
}
