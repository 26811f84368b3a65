/*
 * Reads and saves item-master data (categories, units, types, brands, item lists and enquiries,
 * requested items, tender items and stock figures) by calling SQL Server stored procedures and
 * returning a DataSet or DataTable. Every method follows the same path: call
 * Utility.Init_Hashtable, add named, typed values with Utility.AddParameters, then pass
 * Utility.theParams to a new clsObject's ReturnObject with a procedure name and the wanted result
 * shape, and cast the result. The parameter set is reached through Utility rather than held in the
 * method, so the init call has to come first and nothing else should add to that set before
 * ReturnObject runs. List methods add optional filters only when they are non-null strings or
 * positive ids. Save methods send whole DataTables as structured parameters.
 */
namespace GalsaTo.BusinessLayer.Masters
{
    using DataAccess;
    using System;
    using System.Data;

    /// <summary>
    /// Holds no fields of its own. The Transaction and Connection used in the error and cleanup
    /// paths of getsupplierdetaillist and InsertUpdateitem come from ProcessBase, and all parameter
    /// state lives on Utility.
    /// </summary>
    public class ItemMaster : ProcessBase
    {
        public DataSet getitemcategorylist(int coid)
        {
            // These four steps (init, new clsObject, add parameters, ReturnObject) recur in every
            // method below in this order. Adding parameters before the init call would leave them
            // out of the set this call builds.
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@Coid", System.Data.SqlDbType.Int, coid);
            // The cast assumes ReturnObject returns a DataSet when asked for ObjectEnum.DataSet.
            // Any other object type raises InvalidCastException here, while a null result passes
            // through as null.
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_getitemcategorylist]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getitemcategorylist1(int coid)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@Coid", System.Data.SqlDbType.Int, coid);
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getitemcategorylist]", Utility.ObjectEnum.DataSet);
        }
        public DataTable getitemuom(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            return (DataTable)cObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getitemuom]", Utility.ObjectEnum.DataTable);
        }
        public DataTable getitemtype(int coid)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@Coid", System.Data.SqlDbType.Int, coid);
            return (DataTable)cObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getitemtype]", Utility.ObjectEnum.DataTable);
        }
        /// <summary>
        /// Fetches one item's data. All three ids are sent even when they are zero, unlike
        /// GetitemHistory and getitemlist, which leave itemid out when it is not positive.
        /// </summary>
        public DataSet Getitemdata(int coid, int boid, int itemid)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@itemid", System.Data.SqlDbType.Int, itemid);
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getitemdata]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// itemid and userid default to 0 but are still added, so a call that omits them sends
        /// explicit zeros instead of dropping the parameters. The order in which values are added
        /// differs from the argument order, and each is matched by its name.
        /// </summary>
        public DataSet commonapiItemmaster(int coid, int boid, int fyid, int itemid = 0, int userid = 0)
        {

            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@itemid", System.Data.SqlDbType.Int, itemid);
            Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);

           
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_commonapiitemmaster]", Utility.ObjectEnum.DataSet);
        }
        public DataSet checkforduplicateoldcode(string oldcode)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@oldcode", System.Data.SqlDbType.VarChar, oldcode);
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_checkduplicateoldcode]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Paged list that sends page values with the Int type. sort and sortorder are added only
        /// when non-null, so an empty string is still sent while null leaves the parameter out.
        /// getitemlist is the BigInt-paged list, and it calls a different procedure.
        /// </summary>
        public DataSet Getitemlist_old(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@PageNumber", System.Data.SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", System.Data.SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);

            if (sort != null)
            {
                Utility.AddParameters("@sort", System.Data.SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", System.Data.SqlDbType.VarChar, sortorder);
            }

            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_getitemlist]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getitemmasterlistapi(int fyid, int coid, int boid, int categoryid = 0, string subcategoryid = "", string typeids = "", int userid = 0, string accesstoken = "",string search = "",string searchtype="")
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);
            if (userid > 0)
            {
                Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
            }
            if (accesstoken != null)
            {
                Utility.AddParameters("@accesstoken", System.Data.SqlDbType.VarChar, accesstoken);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", System.Data.SqlDbType.VarChar, search);
            }
            if (searchtype != null)
            {
                Utility.AddParameters("@searchtype", System.Data.SqlDbType.VarChar, searchtype);
            }
            if (categoryid > 0)
            {
                Utility.AddParameters("@categoryid", System.Data.SqlDbType.Int, categoryid);
            }
            // subcategoryid is a string, not an int, and goes as VarChar. The procedure therefore
            // receives whatever text the caller built.
            if (subcategoryid != null)
            {
                Utility.AddParameters("@subcategoryid", System.Data.SqlDbType.VarChar, subcategoryid);
            }
            // typeids is sent under the name @itemtypeids, which is the name the procedure
            // receives.
            if (typeids != null)
            {
                Utility.AddParameters("@itemtypeids", System.Data.SqlDbType.VarChar, typeids);
            }
           
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_commonapiitemlist]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Paged item enquiry. Here the string defaults are null, so leaving them out omits the
        /// parameter, unlike getitemmasterlistapi. userid has no default yet is still omitted when
        /// it is 0 or negative.
        /// </summary>
        public DataSet getitemlist(long PageNumber, long PageSize, string sort, string sortorder, int coid, int boid, int fyid, int userid, string accesstoken = null, string search = null, string searchtype = null, int storeid = 0, int categoryid = 0, string typeids = null,int itemid=0)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            // A long page number is turned into its decimal text and sent with SqlDbType.BigInt.
            // For example, page 3 goes as "3" and a page size of 50 goes as "50". Convert.ToInt64
            // on a long returns the same value, so only the ToString step changes the form.
            Utility.AddParameters("@PageNumber", System.Data.SqlDbType.BigInt, Convert.ToInt64(PageNumber).ToString());
            Utility.AddParameters("@PageSize", System.Data.SqlDbType.BigInt, Convert.ToInt64(PageSize).ToString());
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);

            // storeid, categoryid, userid and itemid all use > 0 tests. Their default of 0, and
            // any negative value, therefore means no filter parameter is added at all.
            if (storeid > 0)
            {
                Utility.AddParameters("@storeid", System.Data.SqlDbType.Int, storeid);
            }
            if (sort != null)
            {
                Utility.AddParameters("@sort", System.Data.SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", System.Data.SqlDbType.VarChar, sortorder);
            }
            if (userid > 0)
            {
                Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
            }
            if (accesstoken != null)
            {
                Utility.AddParameters("@accesstoken", System.Data.SqlDbType.VarChar, accesstoken);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", System.Data.SqlDbType.VarChar, search);
            }
            if (searchtype != null)
            {
                Utility.AddParameters("@searchtype", System.Data.SqlDbType.VarChar, searchtype);
            }
            if (categoryid > 0)
            {
                Utility.AddParameters("@categoryid", System.Data.SqlDbType.Int, categoryid);
            }
            // typeids is renamed to @itemtypeids on the way out, as in getitemmasterlistapi.
            if (typeids != null)
            {
                Utility.AddParameters("@itemtypeids", System.Data.SqlDbType.VarChar, typeids);
            }
            // itemid defaults to 0, so an enquiry without an item sends no @itemid.
            if(itemid > 0) {
                Utility.AddParameters("@itemid", System.Data.SqlDbType.Int, itemid);
            }
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_itemenquiry]", Utility.ObjectEnum.DataSet);
        }
        public DataSet GetitemHistory(int coid, int boid, int fyid, int itemid=0)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);
            if (itemid > 0)
            {
                Utility.AddParameters("@itemid", System.Data.SqlDbType.Int, itemid);
            }

            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_GetitemHistory]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Brand list from the db_masters schema, keyed by coid and boid, returned as a DataSet.
        /// </summary>
        public DataSet getitembrand(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getitembrands]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// All five ids are sent unconditionally, so a storeid or itemid of 0 reaches the procedure
        /// as 0 rather than being dropped.
        /// </summary>
        public DataSet getARStock(int coid, int boid, int fyid, int itemid, int storeid)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);
            Utility.AddParameters("@itemid", System.Data.SqlDbType.Int, itemid);
            Utility.AddParameters("@storeid", System.Data.SqlDbType.Int, storeid);

            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_itemstockarwise]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getitemcategorydata(int coid, int boid, int categoryid)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@id", System.Data.SqlDbType.Int, categoryid);
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_getitemcategorydata]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// statementtype is passed through as text, and the action it selects is decided inside the
        /// procedure. isactive, purchaseitem and saleitem are strings sent as VarChar rather than
        /// bools. dimenstionarray is sent as a Structured (table-valued) parameter, so its columns
        /// must match the server table type in order and type, because SQL Server maps these by
        /// position.
        /// </summary>
        public DataTable saveitemcategory(string categorycode, string categoryname, string isactive, int parentcategoryid, string purchaseitem, string saleitem, int coid, int boid, int userid, int id, string statementtype,DataTable dimenstionarray){
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@categorycode", System.Data.SqlDbType.VarChar, categorycode);
            Utility.AddParameters("@categoryname", System.Data.SqlDbType.VarChar, categoryname);
            Utility.AddParameters("@isactive", System.Data.SqlDbType.VarChar, isactive);
            Utility.AddParameters("@parentcategoryid", System.Data.SqlDbType.Int, parentcategoryid);
            Utility.AddParameters("@purchaseitem", System.Data.SqlDbType.VarChar, purchaseitem);
            Utility.AddParameters("@saleitem", System.Data.SqlDbType.VarChar, saleitem);
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
            Utility.AddParameters("@id", System.Data.SqlDbType.Int, id);
            Utility.AddParameters("@statementtype", System.Data.SqlDbType.VarChar, statementtype);
            Utility.AddParameters("@dimenstionarray", System.Data.SqlDbType.Structured, dimenstionarray);
            return (DataTable)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_saveitemcategory]", Utility.ObjectEnum.DataTable);
        }
        /// <summary>
        /// Supplier list with try/catch/finally. supplierid is always sent, even when 0, while
        /// sort, sortorder and search are added only when non-null. Page values use the Int type
        /// here, not BigInt.
        /// </summary>
        public DataSet getsupplierdetaillist(int PageNumber, int PageSize, string sort, string sortorder, int supplierid, int coid, int boid, string search)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject cObj = new clsObject();
                Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
                Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
                Utility.AddParameters("@PageNumber", System.Data.SqlDbType.Int, PageNumber);
                Utility.AddParameters("@PageSize", System.Data.SqlDbType.Int, PageSize);
                if (sort != null)
                {
                    Utility.AddParameters("@sort", System.Data.SqlDbType.VarChar, sort);
                }
                if (sortorder != null)
                {
                    Utility.AddParameters("@sortorder", System.Data.SqlDbType.VarChar, sortorder);
                }
                Utility.AddParameters("@supplierid", System.Data.SqlDbType.Int, supplierid);
                if (search != null)
                {
                    Utility.AddParameters("@search", System.Data.SqlDbType.VarChar, search);
                }
                return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllSupliersList]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                // On any exception, this.Transaction from ProcessBase is rolled back before the
                // bare throw, which rethrows the original exception with its stack trace intact.
                DataAccess.DataMgr.RollBackTransation(this.Transaction);
                throw;

            }
            finally
            {
                // Runs after the return value has been produced and also after the rethrow.
                // this.Connection is therefore passed to ReleaseConnection on both the success and
                // the failure path.
                DataAccess.DataMgr.ReleaseConnection(this.Connection);
            }
        }
        public DataTable InsertUpdateitem(string Entrytype,string UserId, DataTable itemDataarray, DataTable supplieritemDataarray, DataTable itembrandDataArray, DataTable itemtypearray, DataTable itemdimenstionarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject cObj = new clsObject();
                Utility.AddParameters("@statementtype", System.Data.SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", System.Data.SqlDbType.Int, UserId);
                Utility.AddParameters("@itemdata", System.Data.SqlDbType.Structured, itemDataarray);
                Utility.AddParameters("@supplieritem", System.Data.SqlDbType.Structured, supplieritemDataarray);
                Utility.AddParameters("@itembrand", System.Data.SqlDbType.Structured, itembrandDataArray);
                Utility.AddParameters("@itemtype", System.Data.SqlDbType.Structured, itemtypearray);
                Utility.AddParameters("@itemdimenstion", System.Data.SqlDbType.Structured, itemdimenstionarray);
                return (DataTable)cObj.ReturnObject(Utility.theParams, "[db_masters].[pr_saveitemmaster]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // Rethrows unchanged. No rollback is made here, unlike getsupplierdetaillist, but
                // the finally block below still releases this.Connection.
                throw;

            }
            finally
            {
                DataAccess.DataMgr.ReleaseConnection(this.Connection);
            }

        }
        /// <summary>
        /// Saves item image details. userid, coid, boid, fyid and ItemId all arrive as strings and
        /// go out with Int or BigInt types. This method has no finally block, so ReleaseConnection
        /// is not called from it.
        /// </summary>
        public DataTable InsertUpdateIteminfo(string entrytype, string userid, string fileName, string fileinfo, string ItemId, string coid, string boid, string fyid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject cObj = new clsObject();
                Utility.AddParameters("@statementtype", System.Data.SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
                Utility.AddParameters("@filename", System.Data.SqlDbType.VarChar, fileName);
                // fileinfo is sent under the name @ItemImageInfo, and fileName as @filename.
                Utility.AddParameters("@ItemImageInfo", System.Data.SqlDbType.VarChar, fileinfo);
                Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
                Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);
                // ItemId is sent as BigInt under the name @Itemid.
                Utility.AddParameters("@Itemid", System.Data.SqlDbType.BigInt, ItemId);
                return (DataTable)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_saveitem_images]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception)
            {
                // The catch only rethrows, so the exception reaches the caller exactly as it would
                // without the try block.
                throw;

            }
        
    }
        /// <summary>
        /// Duplicate check for a category. It sends coid, boid, code, parentid and name
        /// unconditionally, so a parentid of 0 and a null or empty code or name all reach the
        /// procedure.
        /// </summary>
        public DataSet itemcategoryduplicate(int coid, int boid, string code, int parentid, string name)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@code", System.Data.SqlDbType.VarChar, code);
            Utility.AddParameters("@parentid", System.Data.SqlDbType.Int, parentid);
            Utility.AddParameters("@name", System.Data.SqlDbType.VarChar, name);
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_check_itemcategoryduplicatecode]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// userid defaults to 0 and is still sent, like commonapiItemmaster, so callers that omit
        /// it pass an explicit zero.
        /// </summary>
        public DataSet commonapirequestedItem(int coid, int boid,int fyid, int userid=0) {

            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
         
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_commonapirequesteditem]", Utility.ObjectEnum.DataSet);

        }

        public DataSet getrequestedItemList(long PageNumber, long PageSize, string sort, string sortorder, int coid, int boid,int fyid, int userid = 0, string accesstoken = null, string search = null,string type=null)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@PageNumber", System.Data.SqlDbType.BigInt, Convert.ToInt64(PageNumber).ToString());
            Utility.AddParameters("@PageSize", System.Data.SqlDbType.BigInt, Convert.ToInt64(PageSize).ToString());
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);

            if (sort != null)
            {
                Utility.AddParameters("@sort", System.Data.SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", System.Data.SqlDbType.VarChar, sortorder);
            }
            if (userid > 0)
            {
                Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
            }
            if (accesstoken != null)
            {
                Utility.AddParameters("@accesstoken", System.Data.SqlDbType.VarChar, accesstoken);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", System.Data.SqlDbType.VarChar, search);
            }
            if (type != null)
            {
                Utility.AddParameters("@type", System.Data.SqlDbType.VarChar, type);
            }
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_getrequestedItemList]", Utility.ObjectEnum.DataSet);
        }

        public DataSet getrequestedItemsforconfirmation(long PageNumber, long PageSize, string sort, string sortorder, int coid, int boid, int fyid, int userid, string accesstoken = null, string search = null)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@PageNumber", System.Data.SqlDbType.BigInt, Convert.ToInt64(PageNumber).ToString());
            Utility.AddParameters("@PageSize", System.Data.SqlDbType.BigInt, Convert.ToInt64(PageSize).ToString());
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);

            if (sort != null)
            {
                Utility.AddParameters("@sort", System.Data.SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", System.Data.SqlDbType.VarChar, sortorder);
            }
            if (userid > 0)
            {
                Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
            }
            if (accesstoken != null)
            {
                Utility.AddParameters("@accesstoken", System.Data.SqlDbType.VarChar, accesstoken);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", System.Data.SqlDbType.VarChar, search);
            }
            
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_getrequestedItemsforconfirmation]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getrequesteditem(int coid, int boid, int reqitemid)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@reqid", System.Data.SqlDbType.Int, reqitemid);
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_getrequesteditemdata]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Saves requested items as a header table and a detail table, each sent as a table-valued
        /// parameter. UserId is a string passed with the Int type, as in InsertUpdateitem. No try
        /// block is used here, so exceptions go straight to the caller.
        /// </summary>
        public DataTable InsertUpdaterequestedItem(string statementtype, string UserId, DataTable requesteditemhdrarray, DataTable requesteditemdtlarray)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@statementtype", System.Data.SqlDbType.VarChar, statementtype);
            Utility.AddParameters("@userid", System.Data.SqlDbType.Int, UserId);
            Utility.AddParameters("@hdrarray", System.Data.SqlDbType.Structured, requesteditemhdrarray);
            Utility.AddParameters("@dtlarray", System.Data.SqlDbType.Structured, requesteditemdtlarray);
            return (DataTable)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_saverequesteditem]", Utility.ObjectEnum.DataTable);
        }
        /// <summary>
        /// Paged tender item list. It keeps the same null and positive rules as getitemlist but has
        /// no store, category, type or item filters.
        /// </summary>
        public DataSet gettenderitemlist(long PageNumber, long PageSize, string sort, string sortorder, int coid, int boid, int fyid, int userid, string accesstoken = null, string search = null, string searchtype = null)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@PageNumber", System.Data.SqlDbType.BigInt, Convert.ToInt64(PageNumber).ToString());
            Utility.AddParameters("@PageSize", System.Data.SqlDbType.BigInt, Convert.ToInt64(PageSize).ToString());
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);
      
            if (sort != null)
            {
                Utility.AddParameters("@sort", System.Data.SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", System.Data.SqlDbType.VarChar, sortorder);
            }
            if (userid > 0)
            {
                Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
            }
            if (accesstoken != null)
            {
                Utility.AddParameters("@accesstoken", System.Data.SqlDbType.VarChar, accesstoken);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", System.Data.SqlDbType.VarChar, search);
            }
            if (searchtype != null)
            {
                Utility.AddParameters("@searchtype", System.Data.SqlDbType.VarChar, searchtype);
            }
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_gettenderitemlist]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// itemid is an int but is sent with the BigInt type. Every int value fits in bigint, so no
        /// value is lost.
        /// </summary>
        public DataSet getitemstockstorewise(int coid, int boid, int fyid ,int itemid)
        {
            Utility.Init_Hashtable();
            clsObject cObj = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);
            Utility.AddParameters("@itemid", System.Data.SqlDbType.BigInt, itemid);           
            return (DataSet)cObj.ReturnObject(Utility.theParams, "[db_mm].[pr_itemstockstorewise]", Utility.ObjectEnum.DataSet);
        }
    }
}
