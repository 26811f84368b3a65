/*
 * Wraps db_mm stored procedures for stock transfers: loading a transfer and its lookup data,
 * fetching the last transfer number, paged lists, reading a requisition, saving, printing and
 * confirming. Each method calls Utility.Init_Hashtable, adds one named parameter per argument,
 * then passes Utility.theParams and a procedure name to clsObject.ReturnObject. The result is cast
 * to DataSet or DataTable to match the ObjectEnum value. Only the save method is wrapped in
 * try/catch/finally. There it rolls back the Transaction member on failure and releases the
 * Connection member whether or not the save succeeds.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.MaterialManagement
{
    public class stktransfer : ProcessBase
    {
        /// <summary>
        /// All three keys are int here, so a caller holding string ids must convert them before
        /// calling.
        /// </summary>
        public DataSet getstktransferdata(int coid, int boid, int stktransferid)
        {
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@stktransferid", SqlDbType.Int, stktransferid);
            return (DataSet)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getstktransferdata]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Fetches lookup data for the transfer form, scoped only by coid, boid and fyid, with no
        /// user id.
        /// </summary>
        public DataSet commonapistktransfer(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_commonapistktransfer]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Takes the same three scope ints as commonapistktransfer but reads from
        /// pr_getlaststktransferno.
        /// </summary>
        public DataSet getlaststktransferno(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getlaststktransferno]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// tfrtype joins sort, sortorder and search as filters that are dropped when null.
        /// isconfirmed and deptid are ints and always sent, so a 0 reaches the procedure as a real
        /// value rather than as an absent filter.
        /// </summary>
        public DataSet getstktransferlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search,string tfrtype, int isconfirmed,int deptid)
        {
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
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
            if (tfrtype != null)
            {
                Utility.AddParameters("@tfrtype", SqlDbType.VarChar, tfrtype);
            }
            Utility.AddParameters("@isconfirmed", SqlDbType.Int, isconfirmed);
            Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
            return (DataSet)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getstktransferlist]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Reads requisition data keyed by stkreqnid through pr_getdatafromstktfrrequisition, with
        /// the same coid and boid scoping as the other loaders.
        /// </summary>
        public DataSet getstkreqdata(int coid, int boid, int stkreqnid)
        {
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@stkreqnid", SqlDbType.Int, stkreqnid);
            return (DataSet)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getdatafromstktfrrequisition]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Saves a transfer in one procedure call. Header, detail and batch-wise rows travel as
        /// three table-valued parameters, together with tfrtype and irdid.
        /// </summary>
        public DataTable Insertupdatestktransfer(string entrytype, string userid,string tfrtype, DataTable stktransferheaderarray, DataTable stktransferdetailarray, DataTable stkbatchwisearray, int irdid)
        {

            try
            {
                Utility.Init_Hashtable();
                clsObject oclsObject = new clsObject();

                Utility.AddParameters("@statementtype", System.Data.SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
                Utility.AddParameters("@tfrtype", System.Data.SqlDbType.VarChar, tfrtype);
                // The three DataTables must match the table types the procedure declares for
                // @stktransferheader, @stktransferdetail and @stkbatchwise, or the call fails and
                // lands in the catch below.
                Utility.AddParameters("@stktransferheader", System.Data.SqlDbType.Structured, stktransferheaderarray);
                Utility.AddParameters("@stktransferdetail", System.Data.SqlDbType.Structured, stktransferdetailarray);
                Utility.AddParameters("@stkbatchwise", System.Data.SqlDbType.Structured, stkbatchwisearray);
                Utility.AddParameters("@irdid", System.Data.SqlDbType.Int, irdid);
                return (DataTable)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_savestktransfer]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // On any exception the Transaction is rolled back before the error is rethrown. A
                // bare throw keeps the original stack trace for the caller.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Runs after both the return and the rethrow, so Connection is released whether
                // the save succeeded or failed.
                DataMgr.ReleaseConnection(Connection);
            }
        }
        /// <summary>
        /// Takes the same keys as getstktransferdata but reads them through
        /// pr_printstktransferdata.
        /// </summary>
        public DataSet printstktransfer(int coid, int boid, int stktransferid)
        {
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@stktransferid", SqlDbType.Int, stktransferid);
            return (DataSet)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_printstktransferdata]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// stktrnsfrid is a string sent as VarChar, whereas getstktransferdata sends its id as Int,
        /// so the value reaches the procedure as text. userid, coid and boid are strings declared
        /// Int.
        /// </summary>
        public DataTable stockconfirm(string userid, string coid, string boid, string stktrnsfrid )
        {
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@stktrnsfrid", SqlDbType.VarChar, stktrnsfrid);
            return (DataTable)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_stockconfirm]", Utility.ObjectEnum.DataTable);
        }
    }
}
