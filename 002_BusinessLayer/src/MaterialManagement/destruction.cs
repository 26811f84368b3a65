/*
 * Wraps the db_mm stored procedures that read, list, number, print and save destruction records.
 * Every method follows one sequence: Utility.Init_Hashtable, then Utility.AddParameters for each
 * argument, then clsObject.ReturnObject with Utility.theParams, the procedure name and an
 * ObjectEnum value. The result is cast to the DataSet or DataTable matching that value.
 * Init_Hashtable always comes first, before any parameter is added.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;


namespace GalsaTo.BusinessLayer.MaterialManagement
{
    public class destruction: ProcessBase
    {
        public destruction()
        {
            
        }

        /// <summary>
        /// Returns the pr_getdestructiondata DataSet for one destruction, scoped by coid and boid;
        /// all three keys always go as Int.
        /// </summary>
        public DataSet getdestructiondata(int coid, int boid, int destructionid)
        {
            Utility.Init_Hashtable();
            clsObject theclsObject = new clsObject();


            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@destructionid", SqlDbType.Int, destructionid);

            return (DataSet)theclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getdestructiondata]", Utility.ObjectEnum.DataSet);


        }

        /// <summary>
        /// Takes the same three keys as getdestructiondata but calls pr_printdestruction, so its
        /// result sets come from that procedure.
        /// </summary>
        public DataSet printdestruction(int coid, int boid, int destructionid)
        {
            Utility.Init_Hashtable();
            clsObject theclsObject = new clsObject();


            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@destructionid", SqlDbType.Int, destructionid);

            return (DataSet)theclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_printdestruction]", Utility.ObjectEnum.DataSet);


        }

        /// <summary>
        /// Keyed by fyid rather than a destruction id, so the lookup covers one coid, boid and fyid
        /// combination.
        /// </summary>
        public DataSet getlastdestructionno(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject theclsObject = new clsObject();


            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            return (DataSet)theclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getlastdestructionno]", Utility.ObjectEnum.DataSet);
        }

        public DataSet getdestructionlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid,string search)
        {
            Utility.Init_Hashtable();
            clsObject theclsObject = new clsObject();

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

            return (DataSet)theclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getdestructionlist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Header and detail rows go together as table-valued parameters (SqlDbType.Structured), so
        /// both DataTables need the column layout of the table types pr_savedestruction declares.
        /// </summary>
        public DataTable Insertupdatedestruction(string entrytype, string userid, DataTable destructionheaderarray, DataTable destructiondetailarray)
        {
            try
            {
                
                Utility.Init_Hashtable();
                clsObject theclsobj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@destructionheader", SqlDbType.Structured, destructionheaderarray);
                Utility.AddParameters("@destructiondetail", SqlDbType.Structured, destructiondetailarray);
                
                return (DataTable)theclsobj.ReturnObject(Utility.theParams, "[db_mm].[pr_savedestruction]", Utility.ObjectEnum.DataTable);
                
            }
            
            catch(Exception exp)
            {
                // A failure rolls back the Transaction member, and the bare throw rethrows the
                // original exception with its stack trace.
                DataMgr.RollBackTransation(Transaction);
            throw;
            }
        finally
            {
            // Runs after both a returned result and a rethrown exception, so Connection is
            // released either way.
            DataMgr.ReleaseConnection(Connection);
            }


        }

    }
}
