/*
 * Builds stored-procedure calls for general-ledger account heads. One method fetches a paged,
 * optionally sorted and searched list, and the other saves a head's fields. Each method calls
 * Utility.Init_Hashtable, adds its named parameters, and then passes Utility.theParams with a
 * procedure name to clsObject.ReturnObject, so the parameters must be added after the init within
 * the same call. Only the save method uses the inherited Connection and Transaction.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.Masters
{
    public class GLAccountHeads : ProcessBase
    {
        public GLAccountHeads()
        {
        }

        public DataSet GetAllGLAccountHeads(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid,int id, string search)
        {
            Utility.Init_Hashtable();
            clsObject theClsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid.ToString());
            Utility.AddParameters("@boid", SqlDbType.Int, boid.ToString());
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@Id", SqlDbType.Int, id);
            // Sort, sort order and search are added only when non-null, so a null leaves the
            // parameter out of the call instead of sending an empty value.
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
            return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_accounts].[pr_getGLAccountHeadsList]", Utility.ObjectEnum.DataSet);
        }
        public DataSet ManageGLAccountHeads(string name, int groupid,decimal yob, int coid, int boid, int userid, string statementtype, int id, int fyid)
         {
             clsObject theClsObject = new clsObject();
            try
            {
                Utility.Init_Hashtable();
                Utility.AddParameters("@name", SqlDbType.VarChar, name.ToString());
                Utility.AddParameters("@groupid", SqlDbType.Int, groupid.ToString());
                Utility.AddParameters("@coid", SqlDbType.Int, coid.ToString());
                Utility.AddParameters("@boid", SqlDbType.Int, boid.ToString());
                Utility.AddParameters("@userid", SqlDbType.Int, userid.ToString());
                // The amount is sent as text with two decimals: 1234.567 becomes "1234.57" and 12
                // becomes "12.00".
                Utility.AddParameters("@yob", SqlDbType.Decimal, yob.ToString("0.00"));
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype.ToString());
                Utility.AddParameters("@id", SqlDbType.BigInt, id.ToString());
                Utility.AddParameters("@fyid", SqlDbType.BigInt, fyid.ToString());
                // Binds the call to the connection inherited from ProcessBase, which the finally
                // block below releases.
                theClsObject.Connection = Connection;
                return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_accounts].[pr_manageGLAccountHeads]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception ex)
            {
                // Rollback runs only when a transaction exists, and the exception is then rethrown
                // to the caller.
                if (Transaction != null)
                {
                    DataMgr.RollBackTransation(Transaction);
                }
                throw ex;
            }
            finally
            {
                theClsObject = null;
                // This runs on success and on failure, so the inherited connection is handed back
                // after every save.
                if (Connection != null)
                {
                    DataMgr.ReleaseConnection(Connection);
                }
            }

        }

    }
}
