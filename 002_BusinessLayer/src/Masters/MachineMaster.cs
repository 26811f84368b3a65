/*
 * Reads and saves machine master data through stored procedures in the db_masters schema. Each
 * method first calls Utility.Init_Hashtable, then adds its parameters to Utility.theParams, then
 * passes them with a procedure name to clsObject.ReturnObject. The read methods cast the result to
 * a DataSet. The two save methods pass DataTables as table-valued parameters and return a
 * DataTable. Both save methods also use the Transaction and Connection inherited from ProcessBase:
 * they roll back on failure and always release the connection.
 */
using System;
using System.Data;

//================ Project References ======================
using GalsaTo.DataAccess;


 namespace GalsaTo.BusinessLayer.Masters
{
    public class MachineMaster : ProcessBase
    {
        /// <summary>
        /// Returns one page of the machine list. PageNumber, PageSize, coid and boid are always
        /// sent, while the sorting and search values are optional.
        /// </summary>
        public DataSet GetMachineMasterList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search)
        {
            GalsaTo.DataAccess.Utility.Init_Hashtable();

            clsObject obj = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // A null sort, sortorder or search leaves that parameter out entirely, so the
            // procedure handles its absence. An empty string is not null and is still sent as a
            // value.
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

            return (DataSet)obj.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllmst_machineList]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Looks up a single machine by id within the given company and branch.
        /// </summary>
        public DataSet GetMachineData(int coid, int boid, int id)
        {
            GalsaTo.DataAccess.Utility.Init_Hashtable();

            clsObject obj = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.Int, id);

            return (DataSet)obj.ReturnObject(Utility.theParams, "[db_masters].[pr_getmst_machineData]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// userid is sent as Int here, whereas the dashboard methods send it as BigInt.
        /// </summary>
        public DataSet GetCommonMachineData(int coid, int boid,int userid)
        {
            GalsaTo.DataAccess.Utility.Init_Hashtable();

            clsObject obj = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);

            return (DataSet)obj.ReturnObject(Utility.theParams, "[db_masters].[pr_Getcommonapiformachinemaster]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Takes the same three parameters as GetCommonMachineData but calls the job-card variant
        /// of the procedure.
        /// </summary>
        public DataSet GetCommonMachineDataForJobCard(int coid, int boid, int userid)
        {
            GalsaTo.DataAccess.Utility.Init_Hashtable();

            clsObject obj = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);

            return (DataSet)obj.ReturnObject(Utility.theParams, "[db_masters].[pr_Getcommonapiformachinemasterjobcard]", Utility.ObjectEnum.DataSet);
        }
        public DataTable InsertUpdatedata(string Entrytype, string UserId, DataTable MachineDataarray, DataTable Fixedassetdataarray)
        {
            try
            {
                GalsaTo.DataAccess.Utility.Init_Hashtable();

                clsObject obj = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                // SqlDbType.Structured sends each DataTable as a table-valued parameter. Its
                // columns must match, in order and type, the table type that the procedure
                // declares.
                Utility.AddParameters("@mst_machine_tvp", SqlDbType.Structured, MachineDataarray);
                Utility.AddParameters("@fixedassetdata_tvp", SqlDbType.Structured, Fixedassetdataarray);
                return (DataTable)obj.ReturnObject(Utility.theParams, "[db_masters].[pr_savemst_machine]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // Any exception rolls back the inherited Transaction. The bare throw then rethrows
                // it, so callers see the original exception and stack trace.
                DataMgr.RollBackTransation(this.Transaction);
                throw;
            }
            finally
            {
                // Runs on success and on failure alike, so the inherited Connection is released
                // after every save. The read methods above have no such step.
                DataMgr.ReleaseConnection(this.Connection);
            }
        }

        /// <summary>
        /// Saves machine AMC schedule rows passed as a single table-valued parameter. It uses the
        /// same rollback and release pattern as InsertUpdatedata.
        /// </summary>
        public DataTable savemachineamcschedule(string Entrytype, string UserId, DataTable machineamcschedulearray)
        {
            try
            {
                GalsaTo.DataAccess.Utility.Init_Hashtable();

                clsObject obj = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@mc_amc_sch_tvp", SqlDbType.Structured, machineamcschedulearray);
               return (DataTable)obj.ReturnObject(Utility.theParams, "[db_masters].[pr_savemc_amc_schedule]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // Rolls back before rethrowing, just as in InsertUpdatedata.
                DataMgr.RollBackTransation(this.Transaction);
                throw;
            }
            finally
            {
                // Releases the connection whether the save succeeded or threw.
                DataMgr.ReleaseConnection(this.Connection);
            }
        }
    }
}
