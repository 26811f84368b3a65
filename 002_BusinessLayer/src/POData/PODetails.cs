/*
 * Wraps stored procedure calls for purchase order screens. Each method calls
 * Utility.Init_Hashtable, adds its own parameters through Utility.AddParameters, then passes
 * Utility.theParams and a procedure name to clsObject.ReturnObject and casts the result to a
 * DataSet or DataTable. The parameter set lives on Utility rather than in each method, so each
 * call must reset it before adding parameters. Only the save method wraps its call in
 * try/catch/finally, which uses the Transaction and Connection it inherits from ProcessBase.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.POData
{
    public class PODetails : ProcessBase
    {
        public PODetails()
        {

        }
        /// <summary>
        /// coid arrives as a string but is tagged SqlDbType.Int, so the conversion to an integer
        /// happens further down in the data layer.
        /// </summary>
        public DataSet getComapnyBranches(string coid)
        {
            Utility.Init_Hashtable();
            clsObject theObj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            return (DataSet)theObj.ReturnObject(Utility.theParams, "[db_general].[pr_companybranches]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// No parameters are added, so the reset only makes sure the procedure gets an empty
        /// parameter set.
        /// </summary>
        public DataSet getPoStatusList()
        {
            Utility.Init_Hashtable();
            clsObject theObj = new clsObject();
            return (DataSet)theObj.ReturnObject(Utility.theParams, "[db_general].[pr_poststus]", Utility.ObjectEnum.DataSet);
        }
       
        public DataSet getPOGrossRequirement(int coid, int boid, int fyid, int poid,int userid, string accesstoken = null)
        {
            Utility.Init_Hashtable();
            clsObject theObj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@poid", SqlDbType.Int, poid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            // When accesstoken is null, @accesstoken is left out entirely rather than sent as a
            // null value.
            if (accesstoken != null)
            {
                Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
            }
            return (DataSet)theObj.ReturnObject(Utility.theParams, "[db_mm].[pogrossrequirement]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getPOPreparedByUsersList()
        {
            Utility.Init_Hashtable();
            clsObject theObj = new clsObject();
            return (DataSet)theObj.ReturnObject(Utility.theParams, "[db_general].[pr_POPreparedByUsers]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getPOPlanDetails(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string postatus,int preparedby)
        {
            Utility.Init_Hashtable();
            clsObject theObj = new clsObject();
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
            if (postatus != null)
            {
                Utility.AddParameters("@postatus", SqlDbType.VarChar, postatus);
            }
            // The preparedby argument is sent under the name @userid.
            Utility.AddParameters("@userid", SqlDbType.Int, preparedby);
            return (DataSet)theObj.ReturnObject(Utility.theParams, "[db_general].[pr_PlanPoPopulate]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getPoItemsDetail(int orderid, int orderno)
        {
            Utility.Init_Hashtable();
            clsObject theObj = new clsObject();
            Utility.AddParameters("@orderid", SqlDbType.Int, orderid);
            Utility.AddParameters("@orderno", SqlDbType.Int, orderno);
            return (DataSet)theObj.ReturnObject(Utility.theParams, "[db_general].[pr_PoItemsPopulate]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Every argument is a string. coid, boid and userid are tagged Int, while orderid and
        /// orderno are tagged VarChar, unlike getPoItemsDetail, which sends both as Int.
        /// </summary>
        public DataTable InsertUpdateSavePODetails(string coid, string boid, string userid, string orderid, string status, string Description, string orderno)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theObj = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@status", SqlDbType.VarChar, status);
                Utility.AddParameters("@orderid", SqlDbType.VarChar, orderid);
                Utility.AddParameters("@Description", SqlDbType.VarChar, Description);
                Utility.AddParameters("@orderno", SqlDbType.VarChar, orderno);
                return (DataTable)theObj.ReturnObject(Utility.theParams, "[db_masters].[pr_SavePODetails]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // On any exception the inherited Transaction is rolled back, and the bare throw
                // rethrows the exception with its original stack trace.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Runs on both success and failure, releasing the inherited Connection after the
                // return value has already been computed.
                DataMgr.ReleaseConnection(Connection);
            }
        }
    }
}
