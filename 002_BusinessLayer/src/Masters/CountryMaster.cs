/*
 * Wraps two stored procedures for the country master: a paged, sorted country list read into a
 * DataSet, and a save call that returns a DataTable. Both methods call Utility in the same order:
 * Init_Hashtable first, then AddParameters for each value, then ReturnObject on Utility.theParams.
 * On failure both roll back Transaction and rethrow, and both release Connection in finally
 * whether the call succeeds or not.
 */
using GalsaTo.DataAccess;
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.EntityFrameworkCore;

namespace GalsaTo.BusinessLayer.Masters
{
   public class CountryMaster : ProcessBase
    {
        public DataSet getcountrylist(int PageNumber,int PageSize,string sort,string sortorder,int countryid,int coid,int boid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObj = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
                // Unlike the customer lists, sort and sortorder are always sent, as Char, even
                // when they are null.
                Utility.AddParameters("@sort", SqlDbType.Char, sort);
                Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
                // The country filter goes out under @id, not under a country-named parameter.
                Utility.AddParameters("@id", SqlDbType.Int, countryid);
                return (DataSet)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllCountryList]", Utility.ObjectEnum.DataSet);

            }
            catch (Exception)
            {
                
                // The bare throw rethrows the original exception with its stack trace after the
                // rollback, and the finally block still runs before the exception leaves the
                // method.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }
        }
        public DataTable InsertUpdatedata(int coid,int boid, string Entrytype,string UserId,string name)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@name", SqlDbType.VarChar, name);
                return (DataTable)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_savecountrymaster]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception)
            {
               
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }
            
        }
    }
}
