/*
 * Wraps stored procedures in the db_mm schema for inward notes, debit/credit advices, stores, reqn
 * numbers and BOM-based item lookups, and returns their results as ADO.NET DataTable or DataSet
 * objects. Every method follows the same sequence: it calls Utility.Init_Hashtable, adds each
 * argument to Utility.theParams through Utility.AddParameters, and then passes theParams, the
 * procedure name and the wanted result kind to clsObject.ReturnObject. theParams is reached
 * through the Utility type rather than through this object, so those three steps must stay in that
 * order within one call. The read methods do no connection handling of their own. The two save
 * methods under insert/update also roll back on failure and release the connection afterwards.
 */
using System;
using GalsaTo.DataAccess;
using System.Data.SqlClient;
using System.Data;

namespace GalsaTo.BusinessLayer.MaterialManagement
{
    /// <summary>
    /// Derives from ProcessBase, which provides the Transaction and Connection members that the
    /// save methods roll back and release.
    /// </summary>
    public class inwardnote : ProcessBase
    {
        public inwardnote()
        {
        }
        /// <summary>
        /// Returns the store rows for the given coid and boid as one DataTable. The cast throws if
        /// ReturnObject yields a different object type.
        /// </summary>
        public DataTable getstore(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataTable)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_getstore]", Utility.ObjectEnum.DataTable);
        }
        /// <summary>
        /// Fetches one advice by adviceid under coid and boid. It returns a DataSet, which can
        /// carry several result tables from the procedure.
        /// </summary>
        public DataSet getdrcradvicedata(int coid, int boid, int adviceid)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@adviceid", SqlDbType.Int, adviceid);
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_getdrcradvicedata]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getdrcradvicelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string searchtype = null, int suplid = 0, string fromdate = null, string todate = null, string type = null)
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
            if (searchtype != null)
            {
                Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
            }
            if (suplid != 0)
            {
                Utility.AddParameters("@suplid", SqlDbType.Int, suplid);
            }
            // fromdate and todate arrive as strings but are bound as SqlDbType.Date, so their text
            // must convert to a date when the command runs.
            if (fromdate != null)
            {
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            }
            if (todate != null)
            {
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
            }
            if (type != null)
            {
                Utility.AddParameters("@type", SqlDbType.VarChar, type);
            }
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_getdrcradvicelist]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Sends coid, boid and fyid to a single procedure and returns the whole DataSet it
        /// produces.
        /// </summary>
        public DataSet commonapiinwardnote(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_commonapiinwardnote]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getinwardnotedata(int coid, int boid, int noteid)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@inwardnoteid", SqlDbType.Int, noteid);
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_getinwardnotedata]", Utility.ObjectEnum.DataSet);
        }
        public DataSet printinwardnote(int coid, int boid, int reqnid)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@reqnid", SqlDbType.Int, reqnid);
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_printinwardnotedata]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Sends coid, boid and reqnid to the cancel procedure and returns its result tables.
        /// Unlike the save methods, no rollback or release wraps this call.
        /// </summary>
        public DataSet cancelreqn(int coid, int boid, int reqnid)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@reqnid", SqlDbType.Int, reqnid);
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_cancelpendingreqn]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Looks up the dept-wise reserved stock for one itemid, scoped by coid and boid.
        /// </summary>
        public DataSet getdeptwisereservedstock(int coid, int boid, int itemid)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@itemid", SqlDbType.Int, itemid);
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_getdeptwisereservedstock]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Returns the last reqn number for the fyid, scoped by coid and boid. Nothing here
        /// increments or reserves that number.
        /// </summary>
        public DataSet getlastreqnno(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_getlastreqnno]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Uses the same paging and null-skipping pattern as getdrcradvicelist, but has only four
        /// optional strings. A null sort, sortorder, search or searchtype is omitted rather than
        /// sent as NULL.
        /// </summary>
        public DataSet getinwardnotelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string searchtype = null)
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
            if (searchtype != null)
            {
                Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
            }
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_getinwardnotelist]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Takes no coid or boid, so the result depends only on productid, bomversion, lotsize and
        /// the single-character type, which is bound as SqlDbType.Char.
        /// </summary>
        public DataSet getitemsforbombasereqn(int productid, int bomversion, int lotsize, char type)
        {
            Utility.Init_Hashtable();
            clsObject ob = new clsObject();
            Utility.AddParameters("@productid", SqlDbType.Int, productid);
            Utility.AddParameters("@bomversion", SqlDbType.Int, bomversion);
            Utility.AddParameters("@lotsize", SqlDbType.Int, lotsize);
            Utility.AddParameters("@type", SqlDbType.Char, type);
            return (DataSet)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_getitemsforbombasereqn]", Utility.ObjectEnum.DataSet);
        }
        #region insert/update
        public DataTable Insertupdateinwardnote(string entrytype, string userid, DataTable inwardnoteheaderarray, DataTable inwardnotedetailarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ob = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                // SqlDbType.Structured sends each DataTable as a table-valued parameter, so its
                // columns must match the server table type in order and type.
                Utility.AddParameters("@inwardnoteheader", SqlDbType.Structured, inwardnoteheaderarray);
                Utility.AddParameters("@inwardnotedetail", SqlDbType.Structured, inwardnotedetailarray);
                return (DataTable)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_saveinwardnote]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // On any failure the inherited Transaction is rolled back first. The bare throw
                // then rethrows the same exception with its original stack trace.
                DataMgr.RollBackTransation(this.Transaction);
                throw;
            }
            finally
            {
                // Runs on both success and failure, so the inherited Connection is released even
                // when the catch block rethrows.
                DataMgr.ReleaseConnection(this.Connection);
            }
        }
        /// <summary>
        /// Records the isrejected flag against an advice number and a drcr number. Every argument,
        /// including userid and isrejected, is bound as VarChar, so the procedure receives text.
        /// </summary>
        public DataTable insertrejectdrcrno(string userid, string type, string adviceno, string drcrno, string isrejected)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ob = new clsObject();
                Utility.AddParameters("@userid", SqlDbType.VarChar, userid);
                Utility.AddParameters("@type", SqlDbType.VarChar, type);
                Utility.AddParameters("@adviceno", SqlDbType.VarChar, adviceno);
                Utility.AddParameters("@drcrno", SqlDbType.VarChar, drcrno);
                Utility.AddParameters("@isrejected", SqlDbType.VarChar, isrejected);
                return (DataTable)ob.ReturnObject(Utility.theParams, "[db_mm].[pr_insertrejectdrcrno]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // Uses the same rollback-then-rethrow and always-release pattern as
                // Insertupdateinwardnote.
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
