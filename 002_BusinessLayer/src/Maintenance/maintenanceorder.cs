/*
 * Wraps four stored procedures in the db_mt schema for maintenance orders and their tickets. Two
 * of them read data and return a DataSet, and two save data and return a DataTable. Each method
 * first calls Utility.Init_Hashtable, then adds named parameters to the shared Utility.theParams,
 * and passes that collection to clsObject.ReturnObject with the procedure name. InsertUpdatedata
 * also uses the Transaction and Connection inherited from ProcessBase.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;
namespace GalsaTo.BusinessLayer.Maintenance
{
    public class maintenanceorder : ProcessBase
    {
        public maintenanceorder()
        {
        }
        /// <summary>
        /// Sends coid, boid and id as Int parameters to pr_getmodata and casts the result to
        /// DataSet, matching the ObjectEnum.DataSet request.
        /// </summary>
        public DataSet getmodata(int coid, int boid, int id)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
            DataSet ds = (DataSet)theObject.ReturnObject(Utility.theParams, "[db_mt].[pr_getmodata]", Utility.ObjectEnum.DataSet);
            return ds;
        }
        /// <summary>
        /// Same pattern as getmodata, but the third filter is fyid and the procedure is
        /// pr_commonapimo.
        /// </summary>
        public DataSet commonapimo(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            DataSet ds = (DataSet)theObject.ReturnObject(Utility.theParams, "[db_mt].[pr_commonapimo]", Utility.ObjectEnum.DataSet);
            return ds;
        }
        public DataTable InsertUpdatedata(string Entrytype, string UserId, int coid, int boid, DataTable headerarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@header_tvp", SqlDbType.Structured, headerarray);
                DataTable lstResults = (DataTable)theObject.ReturnObject(Utility.theParams, "[db_mt].[pr_savemaintenanceticket]", Utility.ObjectEnum.DataTable);
                return lstResults;
            }
            catch (Exception)
            {
                // If anything fails, base.Transaction is rolled back and the exception is rethrown
                // with its stack trace intact.
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                // Runs on both success and failure, so base.Connection is released either way.
                DataMgr.ReleaseConnection(base.Connection);
            }
        }
        /// <summary>
        /// Every argument arrives as a string, even the ones sent as Int, and mtno is sent as
        /// BigInt.
        /// </summary>
        public DataTable InsertUpdateTicketinfo(string entrytype, string userid, string fileName, string fileinfo, string mtno, string coid, string boid, string fyid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@filename", SqlDbType.VarChar, fileName);
                Utility.AddParameters("@ImageInfo", SqlDbType.VarChar, fileinfo);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@mtno", SqlDbType.BigInt, mtno);

                DataTable lstResults = (DataTable)theObject.ReturnObject(Utility.theParams, "[db_mt].[pr_saveticket_images]", Utility.ObjectEnum.DataTable);

                return lstResults;
            }
            catch (Exception)
            {
                // Rethrows the exception unchanged, with no rollback or connection release in this
                // method.
                throw;
            }
        }
        
    }
}
