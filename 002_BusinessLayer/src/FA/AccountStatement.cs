/*
 * Wraps one stored procedure, [db_accounts].[pr_getAccountStatement], which returns a page of
 * statement rows for a given account, coid and boid as a DataTable. Parameters are collected in
 * the shared Utility parameter set. clsObject.ReturnObject then runs the procedure with them.
 * Failures roll back the inherited Transaction, and the inherited Connection is released on every
 * exit.
 */
using GalsaTo.DataAccess;
using System;
using System.Data;

namespace GalsaTo.BusinessLayer.FA
{
   public class AccountStatement:ProcessBase
    {
        public AccountStatement()
        {

        }

            public DataTable StatementofAccount(int PageNumber, int PageSize, string sort, int coid, int boid,int accountid)
        {
            try
            {
                // Init_Hashtable must run before any AddParameters call, so the set passed to
                // ReturnObject holds only this call's parameters.
                Utility.Init_Hashtable();
                clsObject theObject = new clsObject();

                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@sort", SqlDbType.VarChar, "id");
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, "id");
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@accountid", SqlDbType.Int, accountid);
               return (DataTable)theObject.ReturnObject(Utility.theParams, "[db_accounts].[pr_getAccountStatement]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // Rolls back the inherited Transaction before the bare throw rethrows the
                // exception with its original stack trace.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Runs after the return as well as after the rethrow.
                DataMgr.ReleaseConnection(Connection);
            }
        }

    }
}
