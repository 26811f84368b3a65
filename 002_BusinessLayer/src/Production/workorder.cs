/*
 * Wraps production stored procedures for work orders, batch bills of materials and machine
 * production stages. Every method follows one pattern: call Utility.Init_Hashtable, add named
 * parameters to the shared Utility.theParams, then hand that collection, a procedure name and a
 * result kind to a new clsObject's ReturnObject. The result is cast to DataSet or DataTable to
 * match the kind requested. The parameters live on Utility rather than in the method, so they are
 * added after the Init call and before ReturnObject reads them. The two save methods send whole
 * DataTables as structured parameters and release the base Connection when they finish.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.Production
{
    public class workorder : ProcessBase
    {
        public workorder() : base()
        {

        }

        /// <summary>
        /// Returns one page of work orders for a company and branch. With only coid and boid given,
        /// it asks for page 0 of 20 rows sorted by woid descending with an empty search.
        /// </summary>
        public DataSet getwolist(int coid, int boid, int PageNumber = 0,
            int PageSize = 20, string sort = "woid", string sortorder="desc", string search = "")
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            // A null sort, sortorder or search leaves that parameter out of the call entirely,
            // while an empty search string is still sent.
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
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_production].[pr_getwolist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Loads a single work order by woid, scoped by the company and branch ids.
        /// </summary>
        public DataSet getwodata(int coid, int boid, int woid)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@woid", SqlDbType.Int, woid);
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_production].[pr_getwodata]", Utility.ObjectEnum.DataSet);
        }


        /// <summary>
        /// Sends only the given id, with no company or branch scoping.
        /// </summary>
        public DataSet getmachineprdnstagesdata(int id)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@id", SqlDbType.Int, id);
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_production].[pr_getgetmachineprdnstagesdata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// All seven values are always sent, so omitted arguments arrive as woid 0, level 1,
        /// batchid 0 and userid 1 instead of being left out.
        /// </summary>
        public DataSet getbatchwiseBOM(int coid, int boid, int fyid, int woid = 0, int level = 1, 
            int batchid=0, int userid = 1)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@woid", SqlDbType.Int, woid);
            Utility.AddParameters("@level", SqlDbType.Int, level);
            Utility.AddParameters("@batchid", SqlDbType.Int, batchid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_production].[batchwisegrossrequirement]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getcustomerorderitems(int coid, int boid, string oaid = "", long itemid = 0,int woid =0)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // The default empty oaid is still sent; only a null oaid omits the parameter.
            if (oaid != null)
            {
                Utility.AddParameters("@oaid", SqlDbType.VarChar, oaid); 
            }
            // itemid is added only when positive, so 0 or a negative id omits it; the value is
            // passed as its string form under the BigInt type.
            if (itemid > 0)
            {
                Utility.AddParameters("@itemid", SqlDbType.BigInt, itemid.ToString());
            }
            // woid is always sent, so the default reaches the procedure as 0.
            Utility.AddParameters("@woid", SqlDbType.Int, woid);
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_production].[pr_getcustomerorderitemsforWO]", Utility.ObjectEnum.DataSet);
        }


        /// <summary>
        /// Takes only company and branch ids and returns every table the procedure yields as one
        /// DataSet.
        /// </summary>
        public DataSet commonapiprdnstages(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_production].[pr_commonapiprdnstages]", Utility.ObjectEnum.DataSet);
        }
        
        /// <summary>
        /// Lists machine production stages with paging and sorting but no company, branch or search
        /// filter; here PageNumber defaults to 1, not 0 as in getwolist.
        /// </summary>
        public DataSet getmachineprdnstageslist(int PageNumber = 1,
            int PageSize = 20, string sort = "mcprdnstagesno", string sortorder = "desc")
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_production].[pr_getmachineprdnstageslist]", Utility.ObjectEnum.DataSet);
        }

        public DataTable allocateBatch(int userid,int wodtlid,int supervisorid,int batchid = 0, string qty = "0.00")
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@dtlid", SqlDbType.Int, wodtlid);
            Utility.AddParameters("@supervisorid", SqlDbType.Int, supervisorid);
            Utility.AddParameters("@batchid", SqlDbType.Int, batchid);
            Utility.AddParameters("@quantity", SqlDbType.Decimal, qty);
            return (DataTable)theObject.ReturnObject(Utility.theParams, "[db_production].[pr_allocatebatch]", Utility.ObjectEnum.DataTable);
        }
        public DataTable InsertUpdatewo(string entrytype, string userid, DataTable woheaderarray, DataTable wodetailarray)
        {
            

            // The catch rethrows the exception unchanged, and the finally releases this.Connection
            // through DataMgr whether ReturnObject returns or throws.
            try
            {
                Utility.Init_Hashtable();
                clsObject theObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@woheader", SqlDbType.Structured,woheaderarray);
                Utility.AddParameters("@wodetail", SqlDbType.Structured,wodetailarray);
                return (DataTable)theObject.ReturnObject(Utility.theParams, "[db_production].[pr_savewo]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }
        /// <summary>
        /// Saves a table of machine production stages using the same statement type, structured
        /// parameter and connection release steps as InsertUpdatewo.
        /// </summary>
        public DataTable savemachineprdnstages(string entrytype,string userid,DataTable machineprdnstagesarray)
        {
           
            try
            {
                Utility.Init_Hashtable();
                clsObject theObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@machineprdnstages", SqlDbType.Structured,machineprdnstagesarray);
                return (DataTable)theObject.ReturnObject(Utility.theParams, "[db_production].[pr_savemachineprdnstages]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }
    }
}
