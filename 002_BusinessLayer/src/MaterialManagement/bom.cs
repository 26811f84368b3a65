/*
 * Wraps bill-of-materials stored procedures in the db_mm and db_production schemas: listing,
 * reading, copying, duplicate checks, explosion, item usage and saving. Every method follows the
 * same sequence. It calls Utility.Init_Hashtable first, adds parameters through
 * Utility.AddParameters, then hands Utility.theParams and a procedure name to a new clsObject's
 * ReturnObject. The ObjectEnum value chosen there must match the cast applied to the result.
 * Parameters are gathered in Utility rather than in a local, so that sequence runs start to finish
 * within one call. The two save methods also roll back Transaction on failure and always release
 * Connection.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.MaterialManagement
{
    /// <summary>
    /// Transaction and Connection are not declared here; as unqualified members of an instance
    /// method they resolve to members inherited through ProcessBase.
    /// </summary>
    public class bom : ProcessBase
    {
        public bom()
        { }
        /// <summary>
        /// Reads the item list through pr_getitemlist; unlike the BOM lists below, sort and
        /// sortorder are sent tagged Char and are added even when null.
        /// </summary>
        public DataSet getitemlist(int coid, int boid, int PageNumber ,int PageSize, string sort, string sortorder)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@PageNumber", SqlDbType.Int, 1);
            Utility.AddParameters("@PageSize", SqlDbType.Int, 5000);
            Utility.AddParameters("@sort", SqlDbType.Char, sort);
            Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getitemlist]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Paged BOM list. PageNumber and PageSize are always sent. sort, sortorder and search are
        /// added only when non-null, so a null leaves that parameter out of the call rather than
        /// sending a database null. type is added unconditionally, even when null.
        /// </summary>
        public DataSet getbomlist(int PageNumber,int PageSize,string sort,string sortorder,int coid,int boid,string type,string search)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);

            if (sort != null)
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            if (sortorder != null)
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);

            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            if (search != null)
                Utility.AddParameters("@search", SqlDbType.VarChar, search);

            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getbomlist]", Utility.ObjectEnum.DataSet);

        }
        /// <summary>
        /// Reads a single BOM identified by bomid, with type passed through unchanged for the
        /// procedure to act on.
        /// </summary>
        public DataSet getbomdata(int coid, int boid, int bomid, string type)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@bomid", SqlDbType.Int, bomid);
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getbomdata]", Utility.ObjectEnum.DataSet);

        }
        public DataSet copybomdata(int coid, int boid, long bomid, string type,int userid,int productid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // The long id is sent as its decimal text tagged BigInt, e.g. 4294967296 goes as
            // "4294967296". This keeps ids above the Int32 limit of 2147483647 from being forced
            // through an Int parameter.
            Utility.AddParameters("@bomid", SqlDbType.BigInt, Convert.ToInt64(bomid).ToString());
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@itemid", SqlDbType.Int, productid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_copybom]", Utility.ObjectEnum.DataSet);

        }
        public DataSet copycustbomdata(int coid, int boid, long bomid, string type, int userid, int productid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@bomid", SqlDbType.BigInt, Convert.ToInt64(bomid).ToString());
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@itemid", SqlDbType.Int, productid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_copycustbom]", Utility.ObjectEnum.DataSet);

        }
        /// <summary>
        /// Passes itemid to pr_usageofiteminbom, scoped by coid and boid, and returns the DataSet
        /// as produced.
        /// </summary>
        public DataSet usageofiteminbom(int coid, int boid, int itemid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@itemid", SqlDbType.Int, itemid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_usageofiteminbom]", Utility.ObjectEnum.DataSet);

        }
        /// <summary>
        /// Unlike the other readers here, this one is keyed by fyid as well as coid and boid; all
        /// three are always sent.
        /// </summary>
        public DataSet commonapibom(Int32 coid, Int32 boid, Int32 fyid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_commonapibom]", Utility.ObjectEnum.DataSet);

        }
        /// <summary>
        /// checkbomtype is always added, even when null, and is the only filter besides coid and
        /// boid.
        /// </summary>
        public DataSet getstandardbomdata(Int32 coid, Int32 boid,string checkbomtype)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@checkbomtype", SqlDbType.VarChar, checkbomtype);

            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getstandardbomdata]", Utility.ObjectEnum.DataSet);

        }
        /// <summary>
        /// search defaults to null, so callers may leave it off; it is then not added at all.
        /// checkbomtype is still always sent, so the procedure filters on it in both cases.
        /// </summary>
        public DataSet getstandardbomlist(Int32 coid, Int32 boid, string checkbomtype,string search =null)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (search != null)
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            Utility.AddParameters("@checkbomtype", SqlDbType.VarChar, checkbomtype);

            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_get_standard_customized_bomlist]", Utility.ObjectEnum.DataSet);

        }
        /// <summary>
        /// Sends itemid with coid and boid to pr_checkduplicatebom. The DataSet is returned
        /// uninterpreted; deciding what counts as a duplicate is left to the caller's reading of
        /// it.
        /// </summary>
        public DataSet checkforduplicatebom(int itemid,Int32 coid, Int32 boid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();

            Utility.AddParameters("@itemid", SqlDbType.Int, itemid);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);

            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_checkduplicatebom]", Utility.ObjectEnum.DataSet);

        }
        /// <summary>
        /// Explodes by item: itemid selects what pr_explodeBOM expands. See explodebombomidwidse
        /// for the variant keyed by a specific bomid.
        /// </summary>
        public DataSet explodebom(int coid, int boid, int itemid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@itemid", SqlDbType.Int, itemid);

            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_explodeBOM]", Utility.ObjectEnum.DataSet);

        }
        public DataTable InsertUpdatebom(string entrytype, string userid, DataTable bomheaderarray, DataTable bomdetailarray,string type)
        {

            try
            {
                Utility.Init_Hashtable();
                clsObject theSPData = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@bomheader", SqlDbType.Structured, bomheaderarray);
                Utility.AddParameters("@bomdetail", SqlDbType.Structured, bomdetailarray);
                if (type != null)
                    Utility.AddParameters("@type", SqlDbType.VarChar, type);
                // Unlike the readers, this asks ReturnObject for a DataTable, and the cast depends
                // on that ObjectEnum choice.
                return (DataTable)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_savebom]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {

                // On any failure the Transaction is rolled back first. The bare throw then
                // rethrows the original exception with its stack trace intact. The finally block
                // releases Connection whether the save succeeded or failed.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally { DataMgr.ReleaseConnection(Connection); }
        }

        /// <summary>
        /// Same expansion as explodebom, but keyed by bomid and sent to pr_explodeBOM_bomid_wise. A
        /// specific BOM is chosen directly rather than being reached through its item.
        /// </summary>
        public DataSet explodebombomidwidse(int coid, int boid, int bomid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@bomid", SqlDbType.Int, bomid);

            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_explodeBOM_bomid_wise]", Utility.ObjectEnum.DataSet);

        }





        /// <summary>
        /// Mirrors getbomlist with identical null handling for sort, sortorder and search. The
        /// results come from pr_getbomlist_prodreq in the db_production schema instead of db_mm.
        /// </summary>
        public DataSet getbomlist_prod(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string type, string search)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);

            if (sort != null)
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            if (sortorder != null)
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);

            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            if (search != null)
                Utility.AddParameters("@search", SqlDbType.VarChar, search);

            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_production].[pr_getbomlist_prodreq]", Utility.ObjectEnum.DataSet);

        }
        /// <summary>
        /// Mirrors getbomdata parameter for parameter, reading from db_production's
        /// pr_getbomdata_prodreq.
        /// </summary>
        public DataSet getbomdata_prod(int coid, int boid, int bomid, string type)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@bomid", SqlDbType.Int, bomid);
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_production].[pr_getbomdata_prodreq]", Utility.ObjectEnum.DataSet);

        }
        public DataSet copybomdata_prod(int coid, int boid, long bomid, string type, int userid, int productid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@bomid", SqlDbType.BigInt, Convert.ToInt64(bomid).ToString());
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@itemid", SqlDbType.Int, productid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_production].[pr_copybom_prodreq]", Utility.ObjectEnum.DataSet);

        }
        /// <summary>
        /// Mirrors InsertUpdatebom against pr_savebom_prodreq. The header and detail tables must
        /// match the table types of that procedure, which may differ from those used by pr_savebom.
        /// </summary>
        public DataTable InsertUpdatebom_prod(string entrytype, string userid, DataTable bomheaderarray, DataTable bomdetailarray, string type)
        {

            try
            {
                Utility.Init_Hashtable();
                clsObject theSPData = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@bomheader", SqlDbType.Structured, bomheaderarray);
                Utility.AddParameters("@bomdetail", SqlDbType.Structured, bomdetailarray);
                if (type != null)
                    Utility.AddParameters("@type", SqlDbType.VarChar, type);
                return (DataTable)theSPData.ReturnObject(Utility.theParams, "[db_production].[pr_savebom_prodreq]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {

                // Same rollback-then-rethrow path as InsertUpdatebom, with Connection released in
                // finally.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally { DataMgr.ReleaseConnection(Connection); }
        }
    }
}
