/*
 * Wraps db_mm stored procedures for issuance records: reading the last issuance number for a fyid,
 * listing pending reqn rows, loading one issuance for editing or printing, a paged list, and a
 * save. Each method calls Utility.Init_Hashtable, fills Utility.theParams through
 * Utility.AddParameters, and hands theParams with a procedure name to clsObject.ReturnObject,
 * casting the result to DataSet or DataTable. Only Insertupdateissuance wraps its call in
 * try/catch/finally. It rolls back the inherited Transaction on failure and releases the inherited
 * Connection in every case.
 */
using System;
using GalsaTo.DataAccess;
using System.Data.SqlClient;
using System.Data;

namespace GalsaTo.BusinessLayer.MaterialManagement
{
    public class issuance : ProcessBase
    {
        public issuance()
        {
        }
        public DataSet getlastissuanceno(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_getlastissuanceno]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Takes only coid and boid, with no paging or filter arguments, so the procedure alone
        /// decides which pending rows come back.
        /// </summary>
        public DataSet getpendingreqn(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_getpendingreqn]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getissuancedata(int coid, int boid, int issuanceid)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@issuanceid", SqlDbType.Int, issuanceid);
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_getissuancedata]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Sends exactly the same parameters as getissuancedata and differs only in the procedure
        /// it calls.
        /// </summary>
        public DataSet printissuance(int coid, int boid, int issuanceid)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@issuanceid", SqlDbType.Int, issuanceid);
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_printissuancedata]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getissuancelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int fyid, string search, int storeid = 0)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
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
            if (storeid != 0)
            {
                Utility.AddParameters("@storeid", SqlDbType.Int, storeid);
            }
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_getissuancelist]", Utility.ObjectEnum.DataSet);
        }
        #region insert/update
        /// <summary>
        /// Saves the header, detail and batch-wise rows together as three table-valued parameters,
        /// each of which must match its server table type. userid is a string bound as Int, so it
        /// must parse as an integer, and fyid is sent as a plain Int alongside the tables.
        /// </summary>
        public DataTable Insertupdateissuance(string entrytype, string userid, int fyid, DataTable issuanceheaderarray, DataTable issuancedetailarray, DataTable issuancebatchwisearray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ob = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@issuanceheader", SqlDbType.Structured, issuanceheaderarray);
                Utility.AddParameters("@issuancedetail", SqlDbType.Structured, issuancedetailarray);
                Utility.AddParameters("@issuancebatchwise", SqlDbType.Structured, issuancebatchwisearray);
                return (DataTable)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_saveissuance]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // Rolls back the inherited Transaction and then rethrows the original exception.
                // The finally block still releases the Connection afterwards.
                DataMgr.RollBackTransation(this.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }
        #endregion
    }
}
