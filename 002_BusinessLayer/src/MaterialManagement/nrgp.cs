/*
 * Wraps the [db_mm] stored procedures for nrgp records: a paged list, one record's data, the last
 * number for a fyid, combined lookup data for a fyid, and a save. Every method runs the same way:
 * Init_Hashtable, then AddParameters calls that fill theParams, then a new clsObject's
 * ReturnObject runs the named procedure with theParams. The result is cast to DataSet or DataTable
 * to match the ObjectEnum value passed. Only the save handles exceptions; it rolls back and
 * releases the connection.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;
using static GalsaTo.DataAccess.Utility;

namespace GalsaTo.BusinessLayer.MaterialManagement
{
    public class nrgp : ProcessBase
    {
        public nrgp()
        { }
        /// <summary>
        /// Always sends the paging values, coid and boid. It adds sort, sortorder and search only
        /// when they are non-null, then always adds invid.
        /// </summary>
        public DataSet getnrgplist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, int invid)
        {
            Init_Hashtable();
            clsObject Object = new clsObject();
            AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            AddParameters("@PageSize", SqlDbType.Int, PageSize);
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            // A null argument leaves out the parameter entirely instead of sending a null. For
            // example, getnrgplist(1, 20, null, null, 5, 7, null, 0) sends only @PageNumber,
            // @PageSize, @coid, @boid and @invid.
            if (sort != null)
            {
                AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (search != null)
            {
                AddParameters("@search", SqlDbType.VarChar, search);
            }
            AddParameters("@invid", SqlDbType.VarChar, invid);
            return (DataSet)Object.ReturnObject(theParams, "[db_mm].[pr_getnrgplist]", ObjectEnum.DataSet);
        }

        public DataSet getnrgpdata(int coid, int boid, int nrgpid)
        {
            Init_Hashtable();
            clsObject Object = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@nrgpid", SqlDbType.Int, nrgpid);
            return (DataSet)Object.ReturnObject(theParams, "[db_mm].[pr_getnrgpdata]", ObjectEnum.DataSet);
        }

        public DataSet getlastnrgpno(int coid, int boid, int fyid)
        {
            Init_Hashtable();
            clsObject Object = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)Object.ReturnObject(theParams, "[db_mm].[pr_getlastnrgpno]", ObjectEnum.DataSet);
        }

        public DataSet commonapinrgp(int coid, int boid,int fyid)
        {
            Init_Hashtable();
            clsObject Object = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)Object.ReturnObject(theParams, "[db_mm].[pr_commonapinrgp]", ObjectEnum.DataSet);
        }

        public DataTable InsertUpdatenrgp(string entrytype, string userid, DataTable nrgpheaderarray, DataTable nrgpdetailarray)
        {
            try
            {
                Init_Hashtable();
                clsObject Object = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@nrgpheader", SqlDbType.Structured, nrgpheaderarray);
                AddParameters("@nrgpdetail", SqlDbType.Structured, nrgpdetailarray);
                return (DataTable)Object.ReturnObject(theParams, "[db_mm].[pr_savenrgp]", ObjectEnum.ExecuteDataTable);
            }
            catch (Exception)
            {
                // Any failure rolls back the base class's Transaction before the same exception is
                // rethrown.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Runs whether the save returned or threw, so Connection is always released.
                DataMgr.ReleaseConnection(Connection);
            }
        }
    }
}
