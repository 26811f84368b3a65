/*
 * Wraps stored procedures in the production schema that list batches, read one batch, compute a
 * batch's net requirement, generate requisitions and release batches. Each method follows the same
 * order: Utility.Init_Hashtable() is called, parameters are added one by one to Utility.theParams,
 * and a new clsObject runs the named procedure through ReturnObject. The ObjectEnum value passed
 * there decides whether the result is cast to a DataSet or a DataTable.
 */
using GalsaTo.DataAccess;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data;

namespace GalsaTo.BusinessLayer.Production
{
    public class batch : ProcessBase
    {
        /// <summary>
        /// Returns one page of batches for the given coid, boid, fyid and userid. With the defaults
        /// it asks for page 1 of 20 rows, sorted by "batchid" in "desc" order.
        /// </summary>
        public DataSet getbatchlist(int coid
                                              , int boid
                                              , int fyid
                                              , int userid
                                              , int PageNumber = 1
                                              , int PageSize = 20
                                              , string sort = "batchid"
                                              , string sortorder = "desc"
                                              , string search = null
                                              , string searchtype = null
                                              )
        {
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            // Each string option is added only when it is non-null, so a null search or searchtype
            // leaves that parameter out of the call rather than sending a null value. Because sort
            // and sortorder have non-null defaults, they are sent unless a caller passes null
            // explicitly.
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

            // ReturnObject receives every parameter added since Init_Hashtable, so all
            // AddParameters calls must come after that call and before this line.
            return (DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_production].[pr_getuserbatches]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Fetches the data of one batch by batchid for the given userid. No coid, boid or fyid
        /// values are sent.
        /// </summary>
        public DataSet getbatchdata(int userid, int batchid)
        {
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();

            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@batchid", SqlDbType.Int, batchid);
            
            return (DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_production].[pr_getbatchdata]", Utility.ObjectEnum.DataSet);
        }

        public DataSet getBatchNetRequirement(int coid, int boid, int fyid, long batchid)
        {
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // The long is sent as its decimal text while the parameter is declared BigInt; for
            // example, batchid 9000000000 is passed as "9000000000".
            Utility.AddParameters("@batchid", SqlDbType.BigInt, batchid.ToString());
            
            return (DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_production].[batchwisenetrequirement]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Builds requisitions from the rows of dt_itemarray. calledfrom and refid are passed
        /// through unchanged, and the result comes back as a single DataTable rather than a
        /// DataSet.
        /// </summary>
        public DataTable generateRequisition(int coid, int boid, int fyid, int userid,string calledfrom, long refid, DataTable dt_itemarray)
        {
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@calledfrom", SqlDbType.VarChar, calledfrom);
            Utility.AddParameters("@refid", SqlDbType.BigInt, refid.ToString());
            // SqlDbType.Structured sends the DataTable as a table-valued parameter, so its columns
            // must match the table type the procedure declares, in both order and type.
            Utility.AddParameters("@itemarray", SqlDbType.Structured, dt_itemarray);

            return (DataTable)ClsObject.ReturnObject(Utility.theParams, "[db_production].[generateRequisition]", Utility.ObjectEnum.DataTable);
        }

        /// <summary>
        /// Releases the batches listed in dt_releasebatch, which is also sent as a table-valued
        /// parameter. userid arrives as a string but is declared Int, so it is expected to hold
        /// integer text such as "42".
        /// </summary>
        public DataTable releaseBatch(DataTable dt_releasebatch,string userid)
        {
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();

            Utility.AddParameters("@releasebatch", SqlDbType.Structured, dt_releasebatch);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
        
            return (DataTable)ClsObject.ReturnObject(Utility.theParams, "[db_production].[pr_releasebatch]", Utility.ObjectEnum.DataTable);
        }

    }
}
