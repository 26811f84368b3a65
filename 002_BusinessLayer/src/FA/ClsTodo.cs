/*
 * Wraps the stored procedures behind a to-do list: listing, history, a common lookup, saving
 * header and detail rows, and saving task image information. Each method resets the shared
 * parameter set on Utility, adds typed parameters, then passes Utility.theParams with a procedure
 * name to clsObject.ReturnObject and casts the result. Header and detail rows are saved by
 * separate calls, each with its own rollback and connection release on failure.
 */
using System;
using GalsaTo.DataAccess;
using System.Data;

namespace GalsaTo.BusinessLayer.FA
{
    public class Todo : ProcessBase
    {
        public Todo()
        {
        }

        /// <summary>
        /// Lists to-dos for a user within company, branch and year; the date range and search are
        /// optional.
        /// </summary>
        public DataSet todolist(string coid, string boid, string fyid, string userid, string fromdate = null, string todate = null, string search = null)
        {
            Utility.Init_Hashtable();
            clsObject obj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            // Dates are sent as VarChar strings, so their format is whatever the procedure
            // accepts; null leaves the bound out of the call.
            if (fromdate != null)
            {
                Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            }
            if (todate != null)
            {
                Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            DataSet ds = (DataSet)obj.ReturnObject(Utility.theParams, "[db_general].[pr_gettodolist]", Utility.ObjectEnum.DataSetType);
            return ds;
        }

        /// <summary>
        /// Takes only id and cpid, with no company, branch or user scope.
        /// </summary>
        public DataSet todohistorylist(string id, string cpid)
        {
            Utility.Init_Hashtable();
            clsObject obj = new clsObject();
            Utility.AddParameters("@id", SqlDbType.Int, id);
            Utility.AddParameters("@cpid", SqlDbType.Int, cpid);
            DataSet ds = (DataSet)obj.ReturnObject(Utility.theParams, "[db_general].[pr_gethistorytodolist]", Utility.ObjectEnum.DataSetType);
            return ds;
        }

        public DataSet todocommonapi(string coid, string boid, string fyid, string userid)
        {
            Utility.Init_Hashtable();
            clsObject obj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            DataSet ds = (DataSet)obj.ReturnObject(Utility.theParams, "[db_general].[pr_gettodocommonapilist]", Utility.ObjectEnum.DataSetType);
            return ds;
        }
        
        public DataTable InsertUpdateTodohdrdata(string Entrytype , string UserId ,DataTable hdrdataarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject obj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid",SqlDbType.Int,UserId);
                Utility.AddParameters("@hdr_tvp", SqlDbType.Structured, hdrdataarray);
                DataTable table = (DataTable)obj.ReturnObject(Utility.theParams, "[db_general].[pr_saveTodohdrdata]", Utility.ObjectEnum.DataTableType);
                return table;
            }
            catch (Exception)
            {
                // A failure rolls back the base transaction and rethrows; the finally block
                // releases the connection in every case.
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }


        public DataTable InsertUpdateTododtldata(string Entrytype, string UserId, DataTable dtldataarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject obj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@dtl_tvp", SqlDbType.Structured, dtldataarray);
                DataTable table = (DataTable)obj.ReturnObject(Utility.theParams, "[db_general].[pr_saveTododtldata]", Utility.ObjectEnum.DataTableType);
                return table;
            }
            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Saves a task's file name and image information for one task; taskid is declared BigInt
        /// while the other ids are Int.
        /// </summary>
        public DataTable InsertUpdatetaskinfo(string entrytype, string userid, string fileName, string fileinfo, string taskid,string coid, string boid, string fyid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject obj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@filename", SqlDbType.VarChar, fileName);
                Utility.AddParameters("@taskImageInfo", SqlDbType.VarChar, fileinfo);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@taskid", SqlDbType.BigInt, taskid);
                DataTable table = (DataTable)obj.ReturnObject(Utility.theParams, "[db_general].[pr_savetasktodo_images]", Utility.ObjectEnum.DataTableType);
                return table;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }



}
