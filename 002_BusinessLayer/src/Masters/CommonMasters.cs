/*
 * Runs lookups and saves against many stored procedures, and every method follows the same
 * sequence. It calls Utility.Init_Hashtable first, adds typed, named parameters with
 * Utility.AddParameters, then passes Utility.theParams and a schema-qualified procedure name to
 * the ReturnObject method of a new clsObject. The result is cast to DataSet or DataTable to match
 * the Utility.ObjectEnum value passed with it. The parameters live in Utility.theParams rather
 * than in a local, so every method here fills the same collection, and the reset has to come
 * before the first AddParameters call. Each method decides for itself which optional parameters
 * are sent, and some methods also roll back Transaction or release a connection through DataMgr
 * when they finish.
 */
using System;
using GalsaTo.DataAccess;
using System.Data;

namespace GalsaTo.BusinessLayer.Masters
{
    /// <summary>
    /// Holds no fields of its own. Transaction and Connection, which the cleanup blocks below hand
    /// to DataMgr, are not declared in this class and come from ProcessBase. Every method builds
    /// its own clsObject, so nothing is kept on an instance from one call to the next.
    /// </summary>
    public class CommonMasters : ProcessBase
    {
        public CommonMasters()
        {
        }
        public DataSet GetAllCountryList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid)
        {
            try
            {
                // Comes before any AddParameters call, so every parameter added below lands in the
                // set prepared here and not after one built by an earlier method.
                Utility.Init_Hashtable();
                // A new clsObject is made for each call and used only for the single ReturnObject
                // call at the end.
                clsObject ObjUser = new clsObject();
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
                // ReturnObject receives the shared parameter set, the procedure name and
                // ObjectEnum.DataSet. The explicit cast only succeeds when the returned object
                // really is a DataSet, so the enum value and the cast type must be changed
                // together or the call fails with an InvalidCastException.
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllCountry]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                // A bare throw passes on the same exception with its original stack trace. This
                // catch adds no handling, and the other plain catch blocks in the class behave the
                // same way.
                throw;
            }
        }
        public DataSet GetsinglecolumnmasterList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int id, string type,string search="")
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                if (sort !=null)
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
                Utility.AddParameters("@id", SqlDbType.Int, id);
                Utility.AddParameters("@type", SqlDbType.VarChar, type.ToString());
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getsinglecolumnmastersList]", Utility.ObjectEnum.DataSet));
            }
            catch (Exception)
            {
                // Any exception rolls back Transaction through DataMgr before it is rethrown. The
                // method never starts a transaction itself, so the rollback acts on whatever
                // Transaction the base class holds at that moment.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // A finally block runs on both paths, so ReleaseConnection is still called after
                // the try block has produced its return value. Here it is given Transaction.
                DataMgr.ReleaseConnection(Transaction);
            }
        }
        /// <summary>
        /// Fetches one page of [db_general].[pr_getdoublecolumnmastersList], using the same paging,
        /// optional sort and required id/type pattern as the single-column list. It has no search
        /// parameter and no DataMgr cleanup, and a null type again throws inside ToString().
        /// </summary>
        public DataSet GetdoublecolumnmasterList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int id, string type)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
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
                Utility.AddParameters("@id", SqlDbType.Int, id);
                Utility.AddParameters("@type", SqlDbType.VarChar, type.ToString());
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getdoublecolumnmastersList]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        public DataSet getallStatusList(int coid,int boid,string type,string search)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@type", SqlDbType.Char, type);
                if(search!=null && search != "")
                {
                    Utility.AddParameters("@search", SqlDbType.VarChar, search);
                }                
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getallstatusList]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches one page of [db_masters].[pr_getStateList] for a country. Countryid is passed as
        /// its string form under SqlDbType.Int, so 5 goes across as "5", and it is sent even when
        /// it is 0. sort and sortorder follow the same null-only rule as the country list.
        /// </summary>
        public DataSet GetStateList(int coid, int boid, int Countryid, int PageNumber, int PageSize, string sort, string sortorder)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@Countryid", SqlDbType.Int, Countryid.ToString());
                if (sort != null)
                {
                    Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
                }
                if (sortorder != null)
                {
                    Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
                }
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getStateList]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches [db_masters].[pr_getZoneList] with only coid and boid, so no paging or sort is
        /// sent.
        /// </summary>
        public DataSet GetZoneList(int coid, int boid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);             
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getZoneList]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches [db_masters].[pr_getRegionList]. Countryid and Zoneid are always sent, as
        /// strings tagged Int, so a 0 still reaches the procedure as "0" and is not dropped.
        /// </summary>
        public DataSet GetRegionList(int coid, int boid, int Countryid, int Zoneid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@Countryid", SqlDbType.Int, Countryid.ToString());
                Utility.AddParameters("@Zoneid", SqlDbType.Int, Zoneid.ToString());
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getRegionList]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        public DataSet GetAreaList(int coid, int boid, int Zoneid, int Regionid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@zoneid", SqlDbType.Int, Zoneid.ToString());
                Utility.AddParameters("@regionid", SqlDbType.Int, Regionid.ToString());
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getAreaList]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches [db_masters].[pr_getAllBank] with only coid and boid.
        /// </summary>
        public DataSet GetAllBanks(int coid, int boid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllBank]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches [db_general].[pr_commonapimgmtplanner]. All five ints are always sent, including
        /// zeros, so this call has no optional parameters.
        /// </summary>
        public DataSet GetMgmtPlannerApi(int coid, int boid, int fyid, int userid, int groupid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@groupid", SqlDbType.Int, groupid);                
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_commonapimgmtplanner]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches [db_general].[pr_getmanagementgroupactivities] for one group in one fyid. All
        /// four ints are always sent.
        /// </summary>
        public DataSet getgroupactivities(int coid, int boid, int fyid, int groupid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@groupid", SqlDbType.Int, groupid);
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getmanagementgroupactivities]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Returns [db_general].[pr_getmanagementgroups] as a DataTable, filtered by isactive.
        /// There is no try/catch here, so exceptions propagate straight to the caller, with the
        /// same outcome as the bare rethrows elsewhere.
        /// </summary>
        public DataTable getmanagementgroups(int isactive)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();            
            Utility.AddParameters("@isactive", SqlDbType.Int, isactive);            
            return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getmanagementgroups]", Utility.ObjectEnum.DataTable));
        }
        /// <summary>
        /// Calls [db_masters].[pr_geterpmodules] with only coid and boid and asks for a DataTable.
        /// Allmodules calls the same procedure, but requests a DataSet and can add paging and
        /// filter parameters.
        /// </summary>
        public DataTable geterpmodules(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_geterpmodules]", Utility.ObjectEnum.DataTable));
        }
        
        /// <summary>
        /// Fetches one page of [db_accounts].[pr_getAllAccountsforyearopening]. type is sent as
        /// Char, and the paging values and fyid are always sent. sort, sortorder and search are
        /// each left out only when null.
        /// </summary>
        public DataSet GetAllaccountsdata(int coid, int boid, int fyid, string type, int PageNumber, int PageSize, string sort, string sortorder, string search)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@type", SqlDbType.Char, type);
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
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_accounts].[pr_getAllAccountsforyearopening]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        public DataSet GetAllaccountsdatawithoutbankcash(int coid, int boid,string search)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);               
                if (search != null)
                {
                    Utility.AddParameters("@search", SqlDbType.VarChar, search);
                }
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_accounts].[pr_getAccountswithoutCashBank]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches [db_masters].[pr_getAllCity]. countryid and stateid arrive as strings and go out
        /// unchanged as VarChar. There is no null check on them, so whatever the caller passes,
        /// null included, is handed to AddParameters.
        /// </summary>
        public DataSet GetAllCity(int coid, int boid, string countryid, string stateid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@countryid", SqlDbType.VarChar, countryid);
                Utility.AddParameters("@stateid", SqlDbType.VarChar, stateid);
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllCity]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches [db_masters].[pr_getAllCurrencies] with only coid and boid.
        /// </summary>
        public DataSet GetCurrenciesList(int coid, int boid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllCurrencies]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches [db_masters].[pr_getbusinesssegment] with only coid and boid.
        /// </summary>
        public DataSet GetBUSSINESSSEGMENT(int coid, int boid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getbusinesssegment]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches [db_accounts].[pr_vouchertype] for coid, boid and fyid, all of them always sent.
        /// </summary>
        public DataSet getVoucherType(int coid, int boid, int fyid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_accounts].[pr_vouchertype]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        public DataTable getmultilevelmasterlist(string type, int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            Utility.AddParameters("@Coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getmultilevelmastersList]", Utility.ObjectEnum.DataTable));
        }
        /// <summary>
        /// Saves through [db_general].[pr_Savesinglecolumnmasters] and returns its DataTable. name,
        /// type, isactive and statementtype are each converted with ToString(), so any of them
        /// being null throws before the procedure runs. The ints travel as their string forms
        /// tagged Int. dated defaults to null and is passed through as it is.
        /// </summary>
        public DataTable Savemasterdata(string name, string type, int id, int coid, int boid, int userid, string statementtype, string isactive,string dated=null)
        {
            try
            {
                Utility.Init_Hashtable();

                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@name", SqlDbType.VarChar, name.ToString());
                Utility.AddParameters("@type", SqlDbType.VarChar, type.ToString());
                Utility.AddParameters("@coid", SqlDbType.Int, coid.ToString());
                Utility.AddParameters("@boid", SqlDbType.Int, boid.ToString());
                Utility.AddParameters("@userid", SqlDbType.Int, userid.ToString());
                Utility.AddParameters("@id", SqlDbType.Int, id.ToString());
                Utility.AddParameters("@isactive", SqlDbType.VarChar, isactive.ToString());
                Utility.AddParameters("@dated", SqlDbType.VarChar, dated);
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype.ToString());
                return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_Savesinglecolumnmasters]", Utility.ObjectEnum.DataTable));
            }
            catch (Exception)
            {
                // On failure Transaction is rolled back through DataMgr and the exception is
                // rethrown.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Releases Connection whether the save succeeded or threw, and it runs after the
                // return value has already been computed.
                DataMgr.ReleaseConnection(Connection);
            }
        }
        /// <summary>
        /// Fetches [db_general].[pr_getdoublecolumnmastersdata] for a single record. It sends type,
        /// boid, coid and id, in that order, and sends nothing else.
        /// </summary>
        public DataSet getdoublecolumnmastersdata(string type, int id, int coid, int boid, int userid)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getdoublecolumnmastersdata]", Utility.ObjectEnum.DataSet));
        }
        public DataTable Savedoublecolumnmasterdata(string name, string name2, string VarChar, int id, int coid, int boid, int userid, string statementtype,string dated)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@name", SqlDbType.VarChar, name.ToString());
            Utility.AddParameters("@name2", SqlDbType.VarChar, name2.ToString());
            Utility.AddParameters("@type", SqlDbType.VarChar, VarChar.ToString());
            Utility.AddParameters("@coid", SqlDbType.Int, coid.ToString());
            Utility.AddParameters("@boid", SqlDbType.Int, boid.ToString());
            Utility.AddParameters("@userid", SqlDbType.Int, userid.ToString());
            Utility.AddParameters("@id", SqlDbType.Int, id.ToString());
            Utility.AddParameters("@dated", SqlDbType.Date, dated?.ToString());
            Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype.ToString());
            return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_Savedoublecolumnmasters]", Utility.ObjectEnum.DataTable));
        }
        public DataTable Saveitemcategorymaster(string name, string type, int id, int coid, int boid, int userid, string statementtype,int parentid)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@name", SqlDbType.VarChar, name);
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
            Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
            Utility.AddParameters("@parentid", SqlDbType.Int, parentid);
            return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_savemultilevelmastersList]", Utility.ObjectEnum.DataTable));
        }
        public DataTable saveemployeemaster(string name, string type, int id, int coid, int boid, int userid, string statementtype, int deptid,string code)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@name", SqlDbType.VarChar, name);
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
            Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
            Utility.AddParameters("@parentid", SqlDbType.Int, deptid);
            Utility.AddParameters("@code", SqlDbType.VarChar, code);
            return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_savemultilevelmastersList]", Utility.ObjectEnum.DataTable));
        }
        public DataSet GetuserList(int coid, int boid, int id = 0, string search = "",int PageNumber = 0, int PageSize = 0, string sort = "", string sortorder = "")
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();                
                if (PageNumber > 0)
                {
                    Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                }
                if (PageSize > 0)
                {
                    Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
                }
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
                    Utility.AddParameters("@search", SqlDbType.VarChar, search.ToString());
                }
                if (id > 0)
                {
                    Utility.AddParameters("@userid", SqlDbType.Int, id);
                }                
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllUsers]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        public DataSet commonApiUserMst(int coid, int boid, int userid = 0)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                if (userid > 0)
                {
                    Utility.AddParameters("@userid", SqlDbType.Int, userid);
                }
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_commonapi_Usermst]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches [db_mm].[pr_commonapiitemcategoryrights] with only coid and boid.
        /// </summary>
        public DataSet commonApiItemCategoryRights(int coid, int boid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);                
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_mm].[pr_commonapiitemcategoryrights]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Reads item-category rights as a DataTable. Both branches send the same four ints. Only
        /// the exact string "R" (ordinal, case-sensitive) selects the role procedure; "r", "U", ""
        /// or null all select the user procedure.
        /// </summary>
        public DataTable ItemCategoryUserRights(int coid, int boid, int userid, int categoryid, String type)
        {
            try
            {
                // Starts empty and is always replaced by one of the two branches below before it
                // is used.
                string procname = "";
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@categoryid", SqlDbType.Int, categoryid);
                if(type=="R")
                {
                    procname = "[db_mm].[pr_getitemcategoryrolerights]";
                }
                else
                {
                    procname = "[db_mm].[pr_getitemcategoryuserrights]";
                }
              
                return (DataTable)(ObjUser.ReturnObject(Utility.theParams, procname, Utility.ObjectEnum.DataTable));
            }
            catch
            {
                throw;
            }
        }
        public DataSet Allmodules(int coid, int boid, int PageNumber, int PageSize,int moduleid, int functionalityid)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (PageNumber > 0)
            {
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            }
            if (PageSize > 0)
            {
                Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            }
            if(moduleid > 0)
            {
                Utility.AddParameters("@moduleid", SqlDbType.Int, moduleid);
            }
            if(functionalityid > 0)
            {
                Utility.AddParameters("@functionalityid", SqlDbType.Int, functionalityid);
            }
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_geterpmodules]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Fetches [db_general].[pr_getuserrights]. moduleid and userid are always sent, while
        /// functionalityid, which defaults to 0, is sent only when positive.
        /// </summary>
        public DataSet userrights(int coid, int boid, int moduleid, int userid,int functionalityid = 0)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@moduleid", SqlDbType.Int, moduleid);
            if (functionalityid > 0)
            {
                Utility.AddParameters("@functionalityid", SqlDbType.Int, functionalityid);
            }
            Utility.AddParameters("@userid", SqlDbType.Int, userid);            
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getuserrights]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Fetches [db_general].[pr_getuserrightsviewdata] with the same optional functionalityid
        /// rule as userrights. type is always sent and is "U" unless the caller gives another
        /// value.
        /// </summary>
        public DataSet getuserrightsviewdata(int coid, int boid, int moduleid, int userid, int functionalityid = 0,string type="U")
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@moduleid", SqlDbType.Int, moduleid);
            if (functionalityid > 0)
            {
                Utility.AddParameters("@functionalityid", SqlDbType.Int, functionalityid);
            }
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getuserrightsviewdata]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Fetches one page of [db_masters].[pr_getDesignation]. Paging, coid, boid, userid and
        /// accesstoken are always sent; sort and sortorder are sent only when not null.
        /// </summary>
        public DataSet userdesignation(int coid, int boid, int userid, string accesstoken,int PageNumber, int PageSize, string sort, string sortorder)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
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
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getDesignation]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Uses the same parameter set as userdesignation, but against
        /// [db_masters].[pr_getDepartments].
        /// </summary>
        public DataSet userDepartments(int coid, int boid, int userid, string accesstoken, int PageNumber, int PageSize, string sort, string sortorder)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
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
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getDepartments]", Utility.ObjectEnum.DataSet));
        }
        public DataTable saveitemcategoryuserRights(int coid, int boid, int userid, int categoryid, DataTable categoryrights,String type,int refid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@categoryid", SqlDbType.Int, categoryid);
                Utility.AddParameters("@rights_tvp", SqlDbType.Structured, categoryrights);
                Utility.AddParameters("@refid", SqlDbType.Int, refid);
                // Exactly "R" saves through the role procedure. Any other value falls through to
                // the user procedure below with the same parameters.
                if (type == "R")
                {
                    return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_saveitemcategoryrights_role]", Utility.ObjectEnum.DataTable));
                }
                return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_saveitemcategoryrights]", Utility.ObjectEnum.DataTable));
            }
            catch(Exception)
            {
                // On failure Transaction is rolled back through DataMgr before the exception is
                // rethrown.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Connection is released on both the success and the failure path.
                DataMgr.ReleaseConnection(Connection);
            }
        }
        public DataTable saveuserrights(int coid, int boid, int userid, int moduleid, DataTable userrights)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@moduleid", SqlDbType.Int, moduleid);
            Utility.AddParameters("@rights_tvp", SqlDbType.Structured, userrights);
            return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_saveuserrights]", Utility.ObjectEnum.DataTable));
        }
        /// <summary>
        /// Fetches [db_general].[pr_getrolesrights] for a role. functionalityid is sent only when
        /// above zero, as in userrights.
        /// </summary>
        public DataSet getrolerights(int coid, int boid, int moduleid, int roleid,int functionalityid = 0)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@moduleid", SqlDbType.Int, moduleid);
            if (functionalityid > 0)
            {
                Utility.AddParameters("@functionalityid", SqlDbType.Int, functionalityid);
            }
            Utility.AddParameters("@roleid", SqlDbType.Int, roleid);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getrolesrights]", Utility.ObjectEnum.DataSet));
        }
        public DataTable saverolerights(int coid, int boid, int roleid, int userid, int moduleid, DataTable rolerights)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@roleid", SqlDbType.Int, roleid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@moduleid", SqlDbType.Int, moduleid);
            Utility.AddParameters("@rights_tvp", SqlDbType.Structured, rolerights);
            return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_saverolerights]", Utility.ObjectEnum.DataTable));
        }
        public DataSet Savegroupactivity(int coid, int boid, int fyid, int userid,DataTable groupactivities)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@group_activity_tvp", SqlDbType.Structured, groupactivities);          
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_savemanagementgroupactivities]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Saves through [db_masters].[pr_saveuser]. The user rows and branch rows travel as two
        /// separate table-valued parameters, and userid arrives as a string but is tagged Int.
        /// </summary>
        public DataTable InsertUpdateCustomer(string statementtype, string userid, DataTable dt_userdata, DataTable dt_userbranches, string accesstoken)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@user_tvp", SqlDbType.Structured, dt_userdata);
                Utility.AddParameters("@userbranches_tvp", SqlDbType.Structured, dt_userbranches);
                Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
                return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_saveuser]", Utility.ObjectEnum.DataTable));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches [db_mm].[pr_itemenquiry]. fyid and itemid are taken as strings and sent as
        /// VarChar.
        /// </summary>
        public DataSet itemenquiry(int coid, int boid, string fyid, string itemid)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.VarChar, fyid);
            Utility.AddParameters("@itemid", SqlDbType.VarChar, itemid);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_mm].[pr_itemenquiry]", Utility.ObjectEnum.DataSet));
        }
        public DataSet letterbankdata(int PageNumber, int PageSize, string coid, string boid, string userid, string sort = "", string sortorder = "", string search="", string dept="",string subject="")
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            if (sort != null && sort != "")
            {
                Utility.AddParameters("@sort", SqlDbType.Char, sort);
            }
            if (sortorder != null && sortorder !="")
            {
                Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
            }
            if (search != null && search !="")
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            if (dept != null && dept != "")
            {
                Utility.AddParameters("@dept", SqlDbType.VarChar, dept);
            }
            if (subject != null && subject != "")
            {
                Utility.AddParameters("@subject", SqlDbType.VarChar, subject);
            }
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getletterbanklist]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Fetches one page of [db_masters].[pr_getletteremployees] for one letterid. sort and
        /// sortorder are sent only when non-empty, and the ids arrive as strings tagged Int.
        /// </summary>
        public DataSet Employeeletterbankdata(int PageNumber, int PageSize, string coid, string boid, string userid, int letterid, string sort = "", string sortorder = "", string search = "", string dept = "", string subject="")
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            if (sort != null && sort != "")
            {
                Utility.AddParameters("@sort", SqlDbType.Char, sort);
            }
            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
            }
            Utility.AddParameters("@letterid", SqlDbType.Int, letterid);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getletteremployees]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Fetches [db_general].[pr_getletterbankdata] for a single id within coid and boid.
        /// </summary>
        public DataSet getletterdata(int coid, int boid, int id)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getletterbankdata]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Fetches [db_masters].[pr_commonapiletters] for coid, boid and fyid.
        /// </summary>
        public DataSet getcommonapiletter(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);         
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_commonapiletters]", Utility.ObjectEnum.DataSet));
        }
        public DataTable InsertUpdateLetters(string statementtype, string coid, string boid, string userid, string id, string documenttype, string deptid, string subjectid, string titleid, string documenttext, int lettertype, string accesstoken)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.BigInt, userid);
                Utility.AddParameters("@id", SqlDbType.Int,id);
                Utility.AddParameters("@documenttype", SqlDbType.Int, documenttype);
                Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
                Utility.AddParameters("@subject", SqlDbType.Int, subjectid);
                Utility.AddParameters("@title", SqlDbType.Int, titleid);
                Utility.AddParameters("@documenttext", SqlDbType.VarChar, documenttext);
                Utility.AddParameters("@lettertype", SqlDbType.Int, lettertype);
                return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_saveletter_banks]", Utility.ObjectEnum.DataTable));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Calls [db_general].[pr_checkletterexistdata] with the document category, department,
        /// subject, title and lettertype. No coid or boid is sent.
        /// </summary>
        public DataSet checkletterexistdata(string doccatgid, string deptid, string subid, string titleid, int lettertype)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@doccatgid", SqlDbType.Int, doccatgid);
            Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
            Utility.AddParameters("@subid", SqlDbType.Int, subid);
            Utility.AddParameters("@titleid", SqlDbType.Int, titleid);
            Utility.AddParameters("@lettertype", SqlDbType.Int, lettertype);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_checkletterexistdata]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Saves through [db_masters].[pr_savedocsubject]. The subject text goes as VarChar, deptid
        /// links it to a department, and userid is tagged BigInt.
        /// </summary>
        public DataTable InsertUpdatesubjectmaster(string statementtype, string coid, string boid, string userid, string id,string deptid,string subject, string accesstoken)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.BigInt, userid);
                Utility.AddParameters("@id", SqlDbType.Int, id);
                Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
                Utility.AddParameters("@subject", SqlDbType.VarChar, subject);
                return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_savedocsubject]", Utility.ObjectEnum.DataTable));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Applies the same paging and non-empty filter rules as letterbankdata, but against
        /// [db_masters].[pr_getgeneratedletterlist].
        /// </summary>
        public DataSet getgeneratedletterlist(int PageNumber, int PageSize, string coid, string boid, string userid, string sort = "", string sortorder = "", string search = "", string dept = "", string subject = "")
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            if (sort != null && sort != "")
            {
                Utility.AddParameters("@sort", SqlDbType.Char, sort);
            }
            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
            }
            if (search != null && search != "")
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            if (dept != null && dept !="")
            {
                Utility.AddParameters("@dept", SqlDbType.VarChar, dept);
            }
            if (subject != null && subject !="")
            {
                Utility.AddParameters("@subject", SqlDbType.VarChar, subject);
            }
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getgeneratedletterlist]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Fetches [db_masters].[pr_getgeneratedletterdata] for one generated letter id.
        /// </summary>
        public DataSet getgeneratedletterdata(int coid, int boid, int id)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getgeneratedletterdata]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Fetches [db_masters].[pr_getgeneratedletterempdata]. id and empid are both tagged
        /// BigInt, and empid arrives as a string.
        /// </summary>
        public DataSet getgeneratedletterempdata(int coid, int boid, int id, string empid)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.BigInt, id);
            Utility.AddParameters("@empid", SqlDbType.BigInt, empid);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getgeneratedletterempdata]", Utility.ObjectEnum.DataSet));
        }
        public DataTable savegeneratedLetter(string statementtype, string userid, DataTable hdrarray,DataTable dtlarray, string accesstoken)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
                Utility.AddParameters("@userid", SqlDbType.BigInt, userid);
                Utility.AddParameters("@hdrarray", SqlDbType.Structured, hdrarray);
                Utility.AddParameters("@dtlarray", SqlDbType.Structured, dtlarray);
                return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_savegeneratedLetter]", Utility.ObjectEnum.DataTable));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Sends the same five key parameters as checkletterexistdata, but to
        /// [db_general].[pr_getletterdocumentdata].
        /// </summary>
        public DataSet getletterdocumentdata(string doccatgid, string deptid, string subid, string titleid, int lettertype)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@doccatgid", SqlDbType.Int, doccatgid);
            Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
            Utility.AddParameters("@subid", SqlDbType.Int, subid);
            Utility.AddParameters("@titleid", SqlDbType.Int, titleid);
            Utility.AddParameters("@lettertype", SqlDbType.Int, lettertype);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getletterdocumentdata]", Utility.ObjectEnum.DataSet));
        }
        public DataSet checkduplicateletterexistdata(string doccatgid, string deptid, string subid, string titleid, int lettertype, string empids)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@doccatgid", SqlDbType.Int, doccatgid);
            Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
            Utility.AddParameters("@subid", SqlDbType.Int, subid);
            Utility.AddParameters("@titleid", SqlDbType.Int, titleid);
            Utility.AddParameters("@lettertype", SqlDbType.Int, lettertype);
            Utility.AddParameters("@empids", SqlDbType.VarChar, empids);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_checkduplicateletterexistdata]", Utility.ObjectEnum.DataSet));
        }

        /// <summary>
        /// Saves through [db_masters].[pr_savedoctitle]. subjectid ties the title to a subject, and
        /// userid is tagged BigInt.
        /// </summary>
        public DataTable InsertUpdatetitlemaster(string statementtype, string coid, string boid, string userid, string id, string subjectid, string title, string accesstoken)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.BigInt, userid);
                Utility.AddParameters("@id", SqlDbType.Int, id);
                Utility.AddParameters("@subjectid", SqlDbType.Int, subjectid);
                Utility.AddParameters("@title", SqlDbType.VarChar, title);
                return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_savedoctitle]", Utility.ObjectEnum.DataTable));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Saves through [db_masters].[pr_savemodel]. makeid ties the model to a make, and every id
        /// here arrives as a string tagged Int.
        /// </summary>
        public DataTable InsertUpdateModelmaster(string statementtype, string coid, string boid, string userid,string id,string makeid,string model, string accesstoken)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@makeid", SqlDbType.Int, makeid);
                Utility.AddParameters("@model", SqlDbType.VarChar, model);
                Utility.AddParameters("@id", SqlDbType.Int, id);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_savemodel]", Utility.ObjectEnum.DataTable));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Saves through [db_masters].[pr_savestatus]. colorcode, name and status are sent as
        /// VarChar, and id and userid as Int.
        /// </summary>
        public DataTable InsertUpdatestatusmaster(string statementtype, string coid, string boid, string userid, string id, string colorcode, string name,string status)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@colorcode", SqlDbType.VarChar, colorcode);
                Utility.AddParameters("@name", SqlDbType.VarChar,name);
                Utility.AddParameters("@status", SqlDbType.VarChar, status);
                Utility.AddParameters("@id", SqlDbType.Int, id);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_savestatus]", Utility.ObjectEnum.DataTable));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches [db_masters].[pr_getModel]. Paging values and ids arrive as strings tagged Int,
        /// and sort is sent as NVarChar on every call, as "" when the caller omits it.
        /// </summary>
        public DataSet getModeldata(string PageNumber, string PageSize,string coid, string boid,string sort="")
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int,coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@sort", SqlDbType.NVarChar, sort);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getModel]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Uses the same parameter shape as getModeldata, but against [db_masters].[pr_getmake].
        /// </summary>
        public DataSet getmakedata(string PageNumber, string PageSize, string coid, string boid, string sort="")
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@sort", SqlDbType.NVarChar, sort);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getmake]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Fetches [db_masters].[pr_getstatusdata] for one id.
        /// </summary>
        public DataSet getstatusdate(int coid, int boid, int id)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getstatusdata]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Fetches [db_mktg].[pr_getstatuslist]. sort and search are always sent, and both are ""
        /// by default rather than omitted.
        /// </summary>
        public DataSet getstatuslist(string PageNumber, string PageSize, string coid, string boid, string sort = "",string search="")
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            Utility.AddParameters("@search", SqlDbType.VarChar, search);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_mktg].[pr_getstatuslist]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Fetches [db_masters].[pr_Getcommonapiformakeandmodel]. coid, boid and fyid are strings
        /// tagged Int.
        /// </summary>
        public DataSet Getcommonapiformakeandmodel(string coid, string boid,string fyid)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_Getcommonapiformakeandmodel]", Utility.ObjectEnum.DataSet));
        }
        public DataSet GetdoublecolumndataList(int PageNumber,int PageSize,string sort,string sortorder,int coid,int boid,
                                           int id,string type,int filter1 = 0,int filter2=0)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if(sort !=null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if(filter1 >0)
            {
                Utility.AddParameters("@filtersearch1", SqlDbType.Int,filter1);
            }
            if (filter2 > 0)
            {
                Utility.AddParameters("@filtersearch2", SqlDbType.Int, filter2);
            }
            Utility.AddParameters("@id", SqlDbType.Int,id);
            Utility.AddParameters("@type", SqlDbType.VarChar, type.ToString());
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getdoublecolumndatalist]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Saves through [db_general].[pr_savedoublecolumnmaster]. name, type and statementtype
        /// must be non-null because of ToString(). code, columnname4, columnname5 and the three
        /// filter ids are each sent only when not null. A null dated goes out as null under
        /// SqlDbType.Date.
        /// </summary>
        public DataTable savedoublecolumnmasterdata(string name, string code,string col3,string columnname4, string columnname5,
                            string filterid1, string filterid2,string filterid3, string type, int id, int coid, int boid, int userid, string statementtype,string dated)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@name", SqlDbType.VarChar, name.ToString());
                Utility.AddParameters("@type", SqlDbType.VarChar, type.ToString());
                Utility.AddParameters("@coid", SqlDbType.Int, coid.ToString());
                Utility.AddParameters("@boid", SqlDbType.Int, boid.ToString());
                Utility.AddParameters("@userid", SqlDbType.Int, userid.ToString());
                Utility.AddParameters("@id", SqlDbType.Int, id.ToString());
                Utility.AddParameters("@dated", SqlDbType.Date, dated?.ToString());
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype.ToString());
                if (code !=null)
                {
                    Utility.AddParameters("@code", SqlDbType.VarChar, code.ToString());
                }
                // col3 is skipped when null and also when it holds the literal text "undefined",
                // so that text never reaches @col3.
                if (col3 != null && col3 != "undefined")
                {
                    Utility.AddParameters("@col3", SqlDbType.VarChar, col3.ToString());
                }
                if (columnname4!=null)
                {
                    Utility.AddParameters("@columnname4", SqlDbType.VarChar,columnname4.ToString());
                }
                if (columnname5 != null)
                {
                    Utility.AddParameters("@columnname5", SqlDbType.VarChar, columnname5.ToString());
                }
                if(filterid1 != null)
                {
                    Utility.AddParameters("@filterid1", SqlDbType.Int, filterid1);
                }
                if (filterid2 != null)
                {
                    Utility.AddParameters("@filterid2", SqlDbType.Int, filterid2);
                }
                if (filterid3 != null)
                {
                    Utility.AddParameters("@filterid3", SqlDbType.Int, filterid3);
                }
                return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_savedoublecolumnmaster]", Utility.ObjectEnum.DataTable));
            }
            catch
            {
                throw;
            }
            finally
            {
                // There is no rollback here. The finally block only releases Connection, on
                // success and failure alike.
                DataMgr.ReleaseConnection(Connection);
            }
        }
        public DataSet Getreportdata(string reportid, DataTable parameterarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@reportid", SqlDbType.Int, reportid);
                Utility.AddParameters("@reportparameters", SqlDbType.Structured, parameterarray);
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_reports]", Utility.ObjectEnum.DataSet));
            }
            catch (Exception)
            {
                // On failure Transaction is rolled back through DataMgr before the exception is
                // rethrown.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Connection is released after either outcome.
                DataMgr.ReleaseConnection(Connection);
            }
        }
        /// <summary>
        /// Fetches [db_general].[pr_reports_getreportsparameters] for a report. The ids are strings
        /// tagged Int, and token is sent as VarChar.
        /// </summary>
        public DataSet Getreportparameters(string reportid, string boid, string coid, string userid, string token)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@reportid", SqlDbType.Int, reportid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@token", SqlDbType.VarChar, token);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_reports_getreportsparameters]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Calls [dbo].[pr_createsinglecolumnmaster_table] with a table name, a menu name and a
        /// menu link, all as VarChar.
        /// </summary>
        public DataSet createsinglecolumntable(string tablename, string menuname, string menulink)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@tablename", SqlDbType.VarChar, tablename);
            Utility.AddParameters("@menuname", SqlDbType.VarChar, menuname);
            Utility.AddParameters("@menulink", SqlDbType.VarChar, menulink);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[dbo].[pr_createsinglecolumnmaster_table]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Calls [dbo].[pr_createmenu] with moduleid as a string tagged Int, plus the menu name and
        /// menu link.
        /// </summary>
        public DataSet createmanulink(string moduleid,string menuname, string menulink)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@moduleid", SqlDbType.Int, moduleid);
            Utility.AddParameters("@menuname", SqlDbType.VarChar, menuname);
            Utility.AddParameters("@menulink", SqlDbType.VarChar, menulink);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[dbo].[pr_createmenu]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Fetches [db_masters].[pr_getAdvanceType] using only accesstoken.
        /// </summary>
        public DataSet getAdvancetype(string accesstoken)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
                return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_getAdvanceType]", Utility.ObjectEnum.DataSet));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches [db_masters].[pr_PurchaseVoucherCategory] using only accesstoken, with no
        /// try/catch.
        /// </summary>
        public DataSet getPurchaseVoucherCategory(string accesstoken)
        {            
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_masters].[pr_PurchaseVoucherCategory]", Utility.ObjectEnum.DataSet));            
        }
        /// <summary>
        /// Fetches [db_general].[pr_getcolumnproperties] for coid and boid, which arrive as strings
        /// tagged Int.
        /// </summary>
        public DataSet getcolumnproperties(string coid, string boid)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int,coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getcolumnproperties]", Utility.ObjectEnum.DataSet));
        }
        public DataSet Getlettertemplate(string coid,string boid, string fyid, string userid, string doccatid, string dept, string subject, string title, string empid,string lettertype=null)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.VarChar, userid);
            Utility.AddParameters("@doccatid", SqlDbType.VarChar, doccatid);
            Utility.AddParameters("@deptid", SqlDbType.VarChar, dept);
            Utility.AddParameters("@subject", SqlDbType.VarChar, subject);
            Utility.AddParameters("@title", SqlDbType.VarChar, title);
            Utility.AddParameters("@empid", SqlDbType.VarChar, empid);
            if (lettertype !=null)
            {
                Utility.AddParameters("@lettertype", SqlDbType.Int, lettertype);
            }
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_hr].[pr_getlettertemplate_data]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Fetches [db_mm].[pr_getemailsettings] for coid and boid.
        /// </summary>
        public DataSet getemailsettings(string coid, string boid)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_mm].[pr_getemailsettings]", Utility.ObjectEnum.DataSet));
        }
        public DataTable InsertUpdatefileinfo(string entrytype, string userid, string fileName, string fileinfo, string Id, string remarks, string tablename, string refparentid = null, string srno ="")
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.VarChar, userid);
                Utility.AddParameters("@filename", SqlDbType.VarChar, fileName);
                Utility.AddParameters("@ImageInfo", SqlDbType.VarChar, fileinfo);
                // refparentid is sent, tagged BigInt, only when it is neither null nor empty;
                // otherwise @refparentid is left out.
                if (refparentid!=null && refparentid!="")
                {
                    Utility.AddParameters("@refparentid", SqlDbType.BigInt, refparentid);
                }
                // A null remarks becomes "", so @remarks always carries a string and never null.
                if(remarks == null)
                {
                    remarks = "";
                }
                Utility.AddParameters("@remarks", SqlDbType.VarChar, remarks);
                Utility.AddParameters("@tablename", SqlDbType.VarChar, tablename);
                Utility.AddParameters("@id", SqlDbType.VarChar, Id);
                Utility.AddParameters("@srno", SqlDbType.VarChar, srno);                
                return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_saveuploadfileinfo]", Utility.ObjectEnum.DataTable));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches [db_general].[pr_getuserwise_childdata] for one userid within coid and boid.
        /// </summary>
        public DataSet userreportingdata(int coid, int boid, int userid)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getuserwise_childdata]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Calls [db_general].[pr_getpassword] with reference as VarChar, which defaults to "".
        /// </summary>
        public DataSet Getpassword(string reference="")
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@reference", SqlDbType.VarChar, reference);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_getpassword]", Utility.ObjectEnum.DataSet));
        }
        public DataTable InsertUpdateappriasalfileinfo(string entrytype, string userid, string fileName, string fileinfo, string tablename, string remarks,string type=null)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ObjUser = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.VarChar, userid);
                Utility.AddParameters("@filename", SqlDbType.VarChar, fileName);
                Utility.AddParameters("@ImageInfo", SqlDbType.VarChar, fileinfo);
                Utility.AddParameters("@tablename", SqlDbType.VarChar, tablename);
                // A null remarks is replaced by "" before it is added.
                if (remarks == null)
                {
                    remarks = "";
                }
                Utility.AddParameters("@remarks", SqlDbType.VarChar, remarks);
                // A null type becomes "" and is then sent as Char, so @type is always present.
                if(type == null)
                {
                    type = "";
                }                
                Utility.AddParameters("@type", SqlDbType.Char, type);
                return (DataTable)(ObjUser.ReturnObject(Utility.theParams, "[db_hr].[pr_saveappriasalfileinfo]", Utility.ObjectEnum.DataTable));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches [db_general].[pr_territorymasterdata] for one territoryid.
        /// </summary>
        public DataSet territorymasterdata(int coid, int boid,int territoryid)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@territoryid", SqlDbType.Int, territoryid);           
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_territorymasterdata]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Fetches [db_general].[pr_territorymasterlist]. userid, zoneheadid and mktuserid are
        /// always sent, zeros included.
        /// </summary>
        public DataSet Getterritorymasterlist(int coid, int boid,int userid, int zoneheadid, int mktuserid)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@zoneheadid", SqlDbType.Int, zoneheadid);
            Utility.AddParameters("@mktuserid", SqlDbType.Int, mktuserid);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_territorymasterlist]", Utility.ObjectEnum.DataSet));
        }
        public DataSet saveterritorymaster(string entrytype, int coid, int boid, int userid, DataTable hddr,DataTable ddtl)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@entrytype", SqlDbType.VarChar, entrytype);
            Utility.AddParameters("@hdr_territotymaster", SqlDbType.Structured, hddr);
            Utility.AddParameters("@dtl_territorymaster", SqlDbType.Structured, ddtl);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_saveterritorymaster]", Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Calls [db_general].[pr_transferterritory] with territoryid, userid and zoneheadid. All
        /// five ints are always sent.
        /// </summary>
        public DataSet transferterritory(int coid, int boid, int territoryid, int userid, int zoneheadid)
        {
            Utility.Init_Hashtable();
            clsObject ObjUser = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@territoryid", SqlDbType.Int, territoryid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@zoneheadid", SqlDbType.Int, zoneheadid);
            return (DataSet)(ObjUser.ReturnObject(Utility.theParams, "[db_general].[pr_transferterritory]", Utility.ObjectEnum.DataSet));
        }
    }
}
