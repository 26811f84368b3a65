/*
 * Wraps stored procedures for GST entries and HSN codes as paged lists, single-record reads and
 * save calls. Every method calls Utility.Init_Hashtable, adds its named parameters, and passes
 * Utility.theParams with a procedure name to clsObject.ReturnObject, so the adds must come after
 * the init within one call. The list and read methods return a DataSet and never touch Connection
 * or Transaction. The two save methods return a DataTable, roll back the inherited Transaction on
 * failure, and release the inherited Connection in their finally blocks.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.Masters
{
    public class Gst : ProcessBase
    {
        public Gst()
        {
        }

        public DataSet GetGstList(int PageNumber, int PageSize,string sort, string sortorder, int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject theClsObject = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid",SqlDbType.Int,coid);
            Utility.AddParameters("@boid",SqlDbType.Int,boid);
            // Sort fields are sent only when supplied, and a null omits the parameter from the
            // call.
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }        
            // The list comes from the db_masters schema, while the single-record reads and saves
            // below use db_mm.
            return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_masters].[pr_getGSTList]", Utility.ObjectEnum.DataSet);            
        }

            /// <summary>
            /// Reads one GST entry, keyed by Gstid together with coid and boid.
            /// </summary>
            public DataSet GetGstData(int coid, int boid,int Gstid)
        {
            Utility.Init_Hashtable();
            clsObject theClsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@Gstid", SqlDbType.Int, Gstid);            
            return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getgstData]", Utility.ObjectEnum.DataSet);
        }

        public DataTable InsertUpdateGst(string entrytype, string UserId,DataTable GStDataarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);                
                Utility.AddParameters("@gstmaster", SqlDbType.Structured, GStDataarray);                             
                DataTable dt = (DataTable)theClsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_savegstmaster]", Utility.ObjectEnum.DataTable);               
                return dt;
            }
            catch (Exception ex)
            {
                // Rolls back the inherited transaction, then uses a bare throw so the original
                // stack trace is kept.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
               
                // Releases the connection whether the save succeeded or threw.
                DataMgr.ReleaseConnection(Connection);
            }
        }

        /// <summary>
        /// sort, sortorder and search default to null, so callers may omit them, and each is added
        /// to the call only when non-null.
        /// </summary>
        public DataSet GethsnList(int PageNumber, int PageSize,int coid, int boid, string sort = null, string sortorder = null, string search = null)
        {            
            Utility.Init_Hashtable();
            clsObject theClsObject = new clsObject();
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
            return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_masters].[pr_gethsnList]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Saves one HSN code. The ids arrive as strings and are forwarded as given, declared as
        /// Int parameters.
        /// </summary>
        public DataTable InsertUpdatehsncode(string entrytype, string UserId,string hsncode,string gstid,string cocnid,
            string coid, string boid, int hsnid = 0)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@gstid", SqlDbType.Int, gstid);
                Utility.AddParameters("@cocnid", SqlDbType.Int, cocnid);
                Utility.AddParameters("@hsncode", SqlDbType.VarChar, hsncode);
                // @hsnid is sent only when positive, so the default 0 leaves it out of the call.
                if (hsnid > 0)
                {
                    Utility.AddParameters("@hsnid", SqlDbType.Int, hsnid);
                }
                DataTable dt = (DataTable)theClsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_savehsnmaster]", Utility.ObjectEnum.DataTable);
                return dt;
            }
            catch (Exception ex)
            {
                // Follows the same failure path as InsertUpdateGst: roll back, then rethrow the
                // exception unchanged.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {

                // The connection is released on both success and failure.
                DataMgr.ReleaseConnection(Connection);
            }
        }

        /// <summary>
        /// Reads one HSN record by hsnid, coid and boid from the db_mm schema.
        /// </summary>
        public DataSet GethsnData(int coid, int boid,int hsnid)
        {
            Utility.Init_Hashtable();
            clsObject theClsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@hsnid", SqlDbType.Int, hsnid);
            return (DataSet)theClsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_gethsnData]", Utility.ObjectEnum.DataSet);
        }
    }
}
