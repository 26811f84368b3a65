/*
 * Wraps the [db_mm] stored procedures for rgp records and their received-back entries: two paged
 * lists, single-record fetches, the last number and shared data per financial year, and two saves.
 * Each method calls Init_Hashtable, adds its arguments to the inherited theParams with
 * AddParameters, then passes theParams and a procedure name to clsObject.ReturnObject. The result
 * is cast to the type the ObjectEnum asks for. The read methods return whatever the procedure
 * gives back and handle no failure. The two save methods send DataTables as table-valued
 * parameters, roll back Transaction when an exception occurs and release Connection on every path.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;
using static GalsaTo.DataAccess.Utility;

namespace GalsaTo.BusinessLayer.MaterialManagement
{
    public class rgp : ProcessBase
    {
        public rgp()
        { }
        /// <summary>
        /// Unlike the requisition list, this one sends no fyid and no filters other than search.
        /// Paging is left entirely to [db_mm].[pr_getrgplist].
        /// </summary>
        public DataSet getrgplist(int PageNumber,int PageSize,string sort,string sortorder,int coid,int boid,string search)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            AddParameters("@PageSize", SqlDbType.Int, PageSize);
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            // A null sort, sortorder or search is left out of theParams. An empty string is still
            // sent, because only null is skipped.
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
            
            ds = (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_getrgplist]", ObjectEnum.DataSet);
            return ds;
        }
        /// <summary>
        /// Has the same parameters, with the same null-skipping, as getrgplist. Only the procedure
        /// differs: [db_mm].[pr_getrgprecdbacklist].
        /// </summary>
        public DataSet getrgprecdbacklist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            AddParameters("@PageSize", SqlDbType.Int, PageSize);
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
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

            ds = (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_getrgprecdbacklist]", ObjectEnum.DataSet);
            return ds;
        }
        /// <summary>
        /// Fetches one rgp by rgpid within coid and boid. Every result set from the procedure is
        /// returned in the DataSet.
        /// </summary>
        public DataSet getrgpdata(int coid,int boid,int rgpid)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@rgpid", SqlDbType.Int, rgpid);
            ds = (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_getrgpdata]", ObjectEnum.DataSet);
            return ds;
        }
        /// <summary>
        /// Takes the same arguments as getrgpdata but reads the received-back data through
        /// [db_mm].[pr_getrgprecdbackdata].
        /// </summary>
        public DataSet getrgprecdbackdata(int coid,int boid,int rgpid)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@rgpid", SqlDbType.Int, rgpid);
            ds = (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_getrgprecdbackdata]", ObjectEnum.DataSet);
            return ds;
        }
        /// <summary>
        /// Scoped by fyid as well as coid and boid, so each financial year is looked up on its own.
        /// </summary>
        public DataSet getlastrgpno(int coid,int boid,int fyid)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            ds = (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_getlastrgpno]", ObjectEnum.DataSet);
            return ds;
        }
        /// <summary>
        /// Along with getlastrgpno, the only rgp read that sends fyid.
        /// </summary>
        public DataSet commonapirgp(int coid,int boid,int fyid)
        {
            Init_Hashtable();
            clsObject dotran = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            ds= (DataSet)dotran.ReturnObject(theParams, "[db_mm].[pr_commonapirgp]", ObjectEnum.DataSet);
            return ds;
        }
        public DataTable InsertUpdatergp(string entrytype, string userid, 
            DataTable rgpheaderarray,DataTable rgpdetailarray,DataTable rgpdetailreturnarray)
        {
            try
            {
                Init_Hashtable();
                clsObject dotran = new clsObject();
                DataTable dta = new DataTable();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                // userid arrives as a string but is declared Int, so it must contain an integer
                // that the provider can convert.
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@rgpheader", SqlDbType.Structured, rgpheaderarray);
                AddParameters("@rgpdetail", SqlDbType.Structured, rgpdetailarray);
                AddParameters("@rgpexpdetail", SqlDbType.Structured, rgpdetailreturnarray);
                dta = (DataTable)dotran.ReturnObject(theParams, "[db_mm].[pr_savergp]", ObjectEnum.DataTable);
               
                return dta;
            }
            catch (Exception e)
            {
                // On failure this.Transaction is rolled back before the bare throw passes the
                // original exception on.
                DataMgr.RollBackTransation(this.Transaction);
                throw;
            }
            finally
            {
                // Always runs, whether the save succeeded or threw after the rollback, so
                // this.Connection is released either way.
                DataMgr.ReleaseConnection(this.Connection);
            }
        }
        public DataTable InsertUpdatergprecdback(string entrytype, string userid,DataTable rgprecdbackheaderarray,DataTable rgprecdbackdetailarray)
        {
            try
            {
                Init_Hashtable();
                clsObject dotran = new clsObject();
                DataTable dta = new DataTable();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@rgprecdbackheader", SqlDbType.Structured, rgprecdbackheaderarray);
                AddParameters("@rgprecdbackdetail", SqlDbType.Structured, rgprecdbackdetailarray);
                // The procedure's single result table is what the caller gets back from the save.
                dta = (DataTable)dotran.ReturnObject(theParams, "[db_mm].[pr_savergprecdback]", ObjectEnum.DataTable);

                return dta;
            }
            catch (Exception e)
            {
                // Rolls back this.Transaction on any exception, then rethrows it unchanged.
                DataMgr.RollBackTransation(this.Transaction);
                throw;
            }
            finally
            {
                // Releases this.Connection on both success and failure, as the other save methods
                // do.
                DataMgr.ReleaseConnection(this.Connection);
            }
        }
    }
}
