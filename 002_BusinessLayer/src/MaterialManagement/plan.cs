/*
 * Wraps the [db_mm] stored procedures for plans: the item list for a plan, a paged plan list,
 * gross requirements, one plan's data, BOM versions for a product, and a save. Each method calls
 * Init_Hashtable first, fills theParams through AddParameters, and passes theParams to a new
 * clsObject's ReturnObject. The ObjectEnum value passed decides whether the result is cast to
 * DataSet or DataTable. Optional arguments are left out of theParams when they hold their empty
 * value, so the procedure receives only the parameters that were given.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;
using static GalsaTo.DataAccess.Utility;


namespace GalsaTo.BusinessLayer.MaterialManagement
{
    public class plan : ProcessBase
    {
        public plan()
        { }

        /// <summary>
        /// Needs only the company and branch ids, coid and boid, and returns the procedure's
        /// DataSet unchanged.
        /// </summary>
        public DataSet getitemlistplan(int coid, int boid)
        {
            Init_Hashtable();
            clsObject Object = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            return (DataSet)Object.ReturnObject(theParams, "[db_mm].[pr_getitemlistplan]", ObjectEnum.DataSet);
        }

        /// <summary>
        /// Works like the nrgp list, except that there is no invid parameter. Null sort, sortorder
        /// or search values are left out.
        /// </summary>
        public DataSet getplanlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search)
        {
            Init_Hashtable();
            clsObject Object = new clsObject();
            AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            AddParameters("@PageSize", SqlDbType.Int, PageSize);
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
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
            return (DataSet)Object.ReturnObject(theParams, "[db_mm].[pr_getplanlist]", ObjectEnum.DataSet);
        }

        public DataSet getGrossRequirement(int coid, int boid, int userid, string planid = "", int level = 0, int oaid = 0)
        {
            Init_Hashtable();
            clsObject Object = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@userid", SqlDbType.Int, userid);
            if (planid != "")
            {
                AddParameters("@planid", SqlDbType.VarChar, planid);
            }
            // Zero and negative levels are treated the same way: neither is sent.
            if (level > 0)
            {
                AddParameters("@level", SqlDbType.Int, level);
            }
            if (oaid > 0)
            {
                AddParameters("@oaid", SqlDbType.Int, oaid);
            }
            return (DataSet)Object.ReturnObject(theParams, "[db_mm].[pr_mrpgrossreqd]", ObjectEnum.DataSet);
        }

        public DataSet getplandata(int coid, int boid, int planid)
        {
            Init_Hashtable();
            clsObject Object = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@planid", SqlDbType.Int, planid);
            return (DataSet)Object.ReturnObject(theParams, "[db_mm].[pr_getplandata]", ObjectEnum.DataSet);
        }

        public DataTable getbomversion(int coid, int boid, int productid, string type)
        {
            Init_Hashtable();
            clsObject Object = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@productid", SqlDbType.Int, productid);
            if (type != null)
            {
                AddParameters("@type", SqlDbType.VarChar, type);
            }
            return (DataTable)Object.ReturnObject(theParams, "[db_mm].[pr_getbomversion]", ObjectEnum.ExecuteDataTable);
        }

        public DataTable InsertUpdateplan(string entrytype, string userid, DataTable planheaderarray, DataTable plandetailarray)
        {
            try
            {
                Init_Hashtable();
                clsObject Object = new clsObject();
                AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                AddParameters("@userid", SqlDbType.Int, userid);
                AddParameters("@planheader", SqlDbType.Structured, planheaderarray);
                AddParameters("@plandetail", SqlDbType.Structured, plandetailarray);
                return (DataTable)Object.ReturnObject(theParams, "[db_mm].[pr_saveplan]", ObjectEnum.ExecuteDataTable);
            }
            catch (Exception)
            {
                // Rethrows the exception unchanged so that the caller sees the original error and
                // stack trace.
                throw;
            }
            finally
            {
                // Runs after both success and failure, so Connection is released in either case.
                DataMgr.ReleaseConnection(Connection);
            }
        }
    }
}
