/*
 * Wraps production stored procedures for CNC program master, material composition and drawing
 * master data, plus a category-wise item enquiry. The read methods share one pattern:
 * Utility.Init_Hashtable(), parameters added to Utility.theParams, then a new clsObject calling
 * ReturnObject with the procedure name and casting the result to a DataSet. The three save methods
 * send their rows as a table-valued parameter together with a statement type and return a
 * DataTable. They wrap the call in try/catch/finally: on any exception this.Transaction is rolled
 * back before the exception is rethrown, and this.Connection is released whether the call succeeds
 * or fails.
 */
using System;
using GalsaTo.DataAccess;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data;
using GalsaTo.BusinessLayer;

namespace GalsaTo.BusinessLayer.Production
{
    public class cncprogrammaster : ProcessBase
    {
        /// <summary>
        /// Returns one page of the CNC program list for coid, boid, fyid and userid. With the
        /// defaults it asks for page 1 with 20 rows.
        /// </summary>
        public DataSet getcncprogrammelist(int coid
                                              , int boid
                                              , int fyid
                                              , int userid
                                              , int PageNumber = 1
                                              , int PageSize = 20
                                              , string sort = "batchid"
                                              , string sortorder = "desc"
                                              , string search = null
                                              , string searchtype = null
                                              , string filtertype = null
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
            // A null sort, sortorder, search, searchtype or filtertype is left out of the
            // parameter set entirely instead of being sent as null.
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
            // filtertype is the one option this list has beyond those of getbatchlist, and it
            // follows the same add-only-when-non-null rule.
            if (filtertype != null)
            {
                Utility.AddParameters("@filtertype", SqlDbType.VarChar, filtertype);
            }


            return (DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_production].[pr_getcncprogrammelist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Returns a page of material composition rows for coid and boid, sorted by "id" descending
        /// unless the caller says otherwise. No fyid or userid is sent.
        /// </summary>
        public DataSet getmaterialcompositionlist(int coid,int boid,int id,int PageNumber = 1,int PageSize = 20,string sort = "id",string sortorder = "desc")
        {
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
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

            return (DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_production].[pr_getmaterialcompositionlist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Loads one CNC program master record by id, scoped by coid, boid and userid.
        /// </summary>
        public DataSet getcncmasterdata(int coid,int boid,int userid, int id)
        {
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
          
            return (DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_production].[pr_getcncmasterdata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Loads one material composition record by id for coid and boid. No userid is sent.
        /// </summary>
        public DataSet getmaterialcompositiondata(int coid, int boid,int id)
        {
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
          
            return (DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_production].[pr_getmaterialcompositiondata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Returns whatever DataSet pr_getcommonapiforcncprogrammaster produces for coid, boid and
        /// userid. The number and order of its tables are set by that procedure.
        /// </summary>
        public DataSet GetCncProdMaster(int coid, int boid, int userid)
        {
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);          

            return (DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_production].[pr_getcommonapiforcncprogrammaster]", Utility.ObjectEnum.DataSet);
        }
       /// <summary>
       /// Follows the same pattern as GetCncProdMaster but for material composition, and sends only
       /// coid and boid.
       /// </summary>
       public DataSet Getmaterialcomposition(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);

            return (DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_production].[pr_getcommonapiformaterialcomposition]", Utility.ObjectEnum.DataSet);
        }
       public DataTable saveCncProgramMaster(string Entrytype, string UserId, DataTable cncprogramarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                // UserId is a string declared as Int, so it is expected to hold integer text.
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                // The DataTable is sent as a table-valued parameter, so its column layout must
                // match the table type the procedure declares.
                Utility.AddParameters("@mst_cnc_program_master_tvp", SqlDbType.Structured, cncprogramarray);


                return (DataTable)ClsObject.ReturnObject(Utility.theParams, "[db_production].[Save_mst_cncprogrammaster]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // Any failure while building parameters or running the procedure rolls back
                // this.Transaction before the exception leaves the method.
                DataMgr.RollBackTransation(this.Transaction);
              
                // A bare throw rethrows the same exception with its original stack trace, so
                // callers still see the failure after the rollback.
                throw;
            }
            finally
            {
                // This block runs on success and failure alike, so the connection is released
                // before control returns to the caller, even when a result is being returned.
                DataMgr.ReleaseConnection(this.Connection);
            }

        }
       /// <summary>
       /// Saves material composition rows with the same rollback-and-release handling as
       /// saveCncProgramMaster. It takes no user argument.
       /// </summary>
       public DataTable savematerialcomposition(string Entrytype, DataTable materialcompositionarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);              
                Utility.AddParameters("@materialcomposition_tvp", SqlDbType.Structured, materialcompositionarray);
                // @userid is always sent as the constant 1 here.
                Utility.AddParameters("@userid", SqlDbType.Int, 1);

                return (DataTable)ClsObject.ReturnObject(Utility.theParams, "[db_production].[Save_materialcomposition]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                DataMgr.RollBackTransation(this.Transaction);
             
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }

        }
        /// <summary>
        /// Returns the DataSet produced by pr_getcommonapifordrawingmaster for coid, boid and
        /// userid.
        /// </summary>
        public DataSet GetDrawingMastercommondata(int coid, int boid, int userid)
        {
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
           
            return (DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_production].[pr_getcommonapifordrawingmaster]", Utility.ObjectEnum.DataSet);
        }
        public DataTable saveDrawingMaster(string Entrytype, string UserId, DataTable machinemasterarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@mst_drawingmaster_tvp", SqlDbType.Structured, machinemasterarray);


                return (DataTable)ClsObject.ReturnObject(Utility.theParams, "[db_production].[Save_mst_drawingmaster]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                DataMgr.RollBackTransation(this.Transaction);
              
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }

        }

        /// <summary>
        /// Returns a paged drawing master list from pr_getdrawingmasterlist, with the same
        /// parameters and null-skipping options as getcncprogrammelist.
        /// </summary>
        public DataSet getdrawingmasterlist(int coid
                                              , int boid
                                              , int fyid
                                              , int userid
                                              , int PageNumber = 1
                                              , int PageSize = 20
                                              , string sort = "batchid"
                                              , string sortorder = "desc"
                                              , string search = null
                                              , string searchtype = null
                                              , string filtertype = null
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
            if (filtertype != null)
            {
                Utility.AddParameters("@filtertype", SqlDbType.VarChar, filtertype);
            }


            return (DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_production].[pr_getdrawingmasterlist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Loads one drawing master record by id, scoped by coid, boid and userid.
        /// </summary>
        public DataSet getdrawingmasterdata(int coid, int boid,int userid, int id)
        {
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
          
            return (DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_production].[pr_getdrawingmasterdata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Runs an item enquiry by category with paging. Unlike the other lists in this class,
        /// PageNumber and PageSize are longs with no defaults, and sort and sortorder must be
        /// supplied, though null still omits them.
        /// </summary>
        public DataSet getitemlistcategorywise(long PageNumber,
                                        long PageSize,
                                        string sort,
                                        string sortorder,
                                        int coid,
                                        int boid,
                                        int fyid,                                    
                                        int userid,
                                        string accesstoken = null,
                                        string search = null,
                                       string searchtype = null,
                                        int storeid = 0,
                                        int categoryid = 0,
                                        string typeids = null,
                                        int itemid = 0)
        {
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();

            // Both paging values are sent as decimal text under a BigInt declaration.
            // Convert.ToInt64 leaves a long unchanged, so page 3 is sent as "3".
            Utility.AddParameters("@PageNumber", SqlDbType.BigInt, Convert.ToInt64(PageNumber).ToString());
            Utility.AddParameters("@PageSize", SqlDbType.BigInt, Convert.ToInt64(PageSize).ToString());

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // Integer filters treat 0 as unset: storeid, categoryid and itemid are added only when
            // greater than 0. The default 0, or any negative value, leaves them out, while storeid
            // = 7 sends @storeid = 7.
            if (storeid > 0)
            {
                Utility.AddParameters("@storeid", SqlDbType.Int, storeid);
            }

            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }

            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }

            // The other methods here that take a userid always send it, but this one skips it when
            // the value is 0 or less.
            if (userid > 0)
            {
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
            }
          
            if (accesstoken != null)
            {
                Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
            }

            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            if (searchtype != null)
            {
                Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
            }
            if (categoryid > 0)
            {
                Utility.AddParameters("@categoryid", SqlDbType.Int, categoryid);
            }
            // typeids is sent under a different name, @itemtypeids, as one VarChar value passed
            // through exactly as given.
            if (typeids != null)
            {
                Utility.AddParameters("@itemtypeids", SqlDbType.VarChar, typeids);
            }
            if (itemid > 0)
            {
                Utility.AddParameters("@itemid", SqlDbType.Int, itemid);
            }
            return (DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_production].[pr_itemenquirycategorywise]", Utility.ObjectEnum.DataSet);
        }
    }
}
