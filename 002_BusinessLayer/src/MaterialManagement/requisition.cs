/*
 * Wraps the [db_mm] stored procedures used for requisitions: stores, shared data, reserved stock,
 * lead times, item lists, a paged list, printing, cancelling and saving. Every method follows the
 * same order: Init_Hashtable, then AddParameters for each argument into the inherited theParams,
 * then clsObject.ReturnObject with a procedure name and an ObjectEnum. The result is then cast to
 * the DataTable or DataSet that the ObjectEnum asks for. Because theParams belongs to the
 * instance, those steps must run in that order within a single call. Only Insertupdaterequisition
 * sends table-valued data, rolls back Transaction on failure and always releases Connection.
 */
using System;
using GalsaTo.DataAccess;
using System.Data;
using static GalsaTo.DataAccess.Utility;

namespace GalsaTo.BusinessLayer.MaterialManagement
{
    public class requisition:ProcessBase
    {
        public requisition()
        { }
        /// <summary>
        /// Asks for ObjectEnum.DataTable, so the result is cast to a single DataTable. If any other
        /// type comes back, the cast throws InvalidCastException.
        /// </summary>
        public DataTable getstore(int coid,int boid)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataTable dta = new DataTable();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            dta = (DataTable)dotran.ReturnObject(theParams, "[db_mm].[pr_getstore]", ObjectEnum.DataTable);
            return dta;
        }
        public DataSet commonapirequisition(int coid,int boid,int fyid)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            ds = (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_commonapirequisition]", ObjectEnum.DataSet);
            return ds;
        }
        /// <summary>
        /// Scoped by coid and boid to one itemid. The procedure's result sets come back unchanged
        /// as a DataSet.
        /// </summary>
        public DataSet getdeptwisereservedstock(int coid,int boid,int itemid)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@itemid", SqlDbType.Int, itemid);
            ds = (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_getdeptwisereservedstock]", ObjectEnum.DataSet);
            return ds;
        }
        public DataSet getrequisitiondata(int coid,int boid,int fyid,int reqnid,char forreqn)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            AddParameters("@reqnid", SqlDbType.Int, reqnid);
            // forreqn travels as a one-character SqlDbType.Char parameter next to reqnid. The
            // caller chooses the character and the procedure reads it.
            AddParameters("@forreqn", SqlDbType.Char, forreqn);
            ds = (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_getrequisitiondata]", ObjectEnum.DataSet);
            return ds;
        }
        public DataSet printrequisition(int coid,int boid,int reqnid)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@reqnid", SqlDbType.Int, reqnid);
            ds = (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_printrequisitiondata]", ObjectEnum.DataSet);
            return ds;
        }
        /// <summary>
        /// Cancels through [db_mm].[pr_cancelpendingreqn] with no rollback or connection release,
        /// so a failure reaches the caller as thrown.
        /// </summary>
        public DataSet cancelreqn(int coid,int boid,int reqnid)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@reqnid", SqlDbType.Int, reqnid);
            ds = (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_cancelpendingreqn]", ObjectEnum.DataSet);
            return ds;
        }
        /// <summary>
        /// Scoped by coid, boid and fyid, so each financial year is looked up on its own.
        /// </summary>
        public DataSet getlastreqnno(int coid,int boid,int fyid)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            ds = (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_getlastreqnno]", ObjectEnum.DataSet);
            return ds;
        }
        /// <summary>
        /// The trailing optional arguments default to null or 0, and those defaults mean "do not
        /// send this parameter".
        /// </summary>
        public DataSet getrequisitionlist(int PageNumber, int PageSize,string sort, string sortorder, int coid, int boid, int fyid, string search, string searchtype = null, int storeid = 0, string status = null, int deptid = 0)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            // PageNumber and PageSize are passed on without any checking, so the procedure does
            // all the paging.
            AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            AddParameters("@PageSize", SqlDbType.Int, PageSize);
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            // Null strings are left out of theParams entirely rather than sent as NULL. An empty
            // search string is not null, so it is still sent.
            if (sort != null)
            {
                AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (search != null)
            {
                AddParameters("@search", SqlDbType.VarChar, search);
            }
            if (searchtype != null)
            {
                AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
            }
            // Zero marks "no filter". For example, storeid 0 with deptid 5 sends @deptid but no
            // @storeid, so a store id of 0 itself can never be sent.
            if (storeid != 0)
            {
                AddParameters("@storeid", SqlDbType.Int, storeid);
            }
            if (status != null)
            {
                AddParameters("@status", SqlDbType.VarChar, status);
            }
            if (deptid != 0)
            {
                AddParameters("@deptid", SqlDbType.Int, deptid);
            }
            ds = (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_getrequisitionlist]", ObjectEnum.DataSet);
            return ds;
        }
        /// <summary>
        /// The only lookup here that sends no coid or boid. It sends just the four product
        /// arguments, with type as a single Char.
        /// </summary>
        public DataSet getitemsforbombasereqn(int productid,int bomversion,int lotsize,char type)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@productid", SqlDbType.Int, productid);
            AddParameters("@bomversion", SqlDbType.Int, bomversion);
            AddParameters("@lotsize", SqlDbType.Int, lotsize);
            AddParameters("@type", SqlDbType.Char, type);
            ds = (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_getitemsforbombasereqn]", ObjectEnum.DataSet);
            return ds;
        }
        /// <summary>
        /// Sends the same coid, boid and itemid as getdeptwisereservedstock but calls a different
        /// procedure.
        /// </summary>
        public DataSet getsupplierwiseleadtime(int coid,int boid,int itemid)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@itemid", SqlDbType.Int, itemid);
            ds = (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_getsupplierwiseleadtime]", ObjectEnum.DataSet);
            return ds;
        }

        public DataTable Insertupdaterequisition(string entrytype, string userid, int fyid, DataTable requisitionheaderarray,
            DataTable requisitiondetailarray, DataTable requisitionarwisearray,string frommaintorder=null)
        {
            try
            {
                Init_Hashtable();
                clsObject dotran = new clsObject();
                DataTable dta = new DataTable();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                // userid is a string but is declared as Int, so it must hold an integer that the
                // provider can convert.
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                AddParameters("@requisitionheader", SqlDbType.Structured, requisitionheaderarray);
                AddParameters("@requisitiondetail", SqlDbType.Structured, requisitiondetailarray);
                AddParameters("@requisitionarwise", SqlDbType.Structured, requisitionarwisearray);
                // frommaintorder is sent as Char only when it is not null. Otherwise the procedure
                // gets no @frommaintorder at all.
                if (frommaintorder != null)
                {
                    AddParameters("@frommaintorder", SqlDbType.Char, frommaintorder);
                }                
                dta = (DataTable)dotran.ReturnObject(theParams, "[db_mm].[pr_saverequisition]", ObjectEnum.DataTable);
              
                return dta;
            }
            catch (Exception e)
            {
                // On any exception the inherited Transaction is rolled back first. A bare throw
                // then rethrows the original exception with its stack trace intact.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Runs on both success and failure, after any rollback, so Connection is released
                // after every save attempt.
                DataMgr.ReleaseConnection(Connection);
            }
        }
        /// <summary>
        /// Takes the same coid, boid and reqnid as printrequisition but runs
        /// [db_mm].[pr_print_requisition] instead of [db_mm].[pr_printrequisitiondata].
        /// </summary>
        public DataSet printreqdata(int coid,int boid,int reqnid)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@reqnid", SqlDbType.Int, reqnid);
            ds = (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_print_requisition]", ObjectEnum.DataSet);
            return ds;
        
        }
    }
}
