/*
 * Wraps db_mm stored procedures for issue returns: loading one return, reading the last return
 * number for a fyid, a paged list, and saving header and detail rows. Each method calls
 * Utility.Init_Hashtable, builds Utility.theParams with Utility.AddParameters, and passes them to
 * clsObject.ReturnObject, casting the result to the expected type. Only the save method adds a
 * rollback on failure and a connection release afterwards.
 */
using System;
using GalsaTo.DataAccess;
using System.Data.SqlClient;
using System.Data;

namespace GalsaTo.BusinessLayer.MaterialManagement
{
    public class issuereturn : ProcessBase
    {
        public issuereturn()
        {
        }
        /// <summary>
        /// Loads one return by issuereturnid within coid and boid as a DataSet, which can hold
        /// several result tables.
        /// </summary>
        public DataSet getissuereturndata(int coid, int boid, int issuereturnid)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@issuereturnid", SqlDbType.Int, issuereturnid);
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_getissuereturndata]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getlastissuereturnno(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_getlastissuereturnno]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Only sort, sortorder and search are optional here, and each is left out when it is null.
        /// An empty string is still sent. This list takes no fyid or searchtype argument.
        /// </summary>
        public DataSet getissuereturnlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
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
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_getissuereturnlist]", Utility.ObjectEnum.DataSet);
        }
        #region insert/update
        /// <summary>
        /// The header and detail DataTables go as table-valued parameters whose columns must match
        /// the procedure's table types. userid is a string bound as Int, so it must parse as an
        /// integer.
        /// </summary>
        public DataTable Insertupdateissuereturn(string entrytype, string userid, DataTable issuereturnheaderarray, DataTable issuereturndetailarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ob = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@issuereturnheader", SqlDbType.Structured, issuereturnheaderarray);
                Utility.AddParameters("@issuereturndetail", SqlDbType.Structured, issuereturndetailarray);
                return (DataTable)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_saveissuereturn]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // The inherited Transaction is rolled back before the rethrow, and the finally
                // block releases the Connection on both the success and the failure path.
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
