/*
 * Reads notifications and notification templates, and saves templates, through stored procedures
 * in db_general. Each method starts with Utility.Init_Hashtable, adds parameters with
 * Utility.AddParameters, and passes Utility.theParams with a procedure name to
 * clsObject.ReturnObject. Getnotificationlist does no parameter work of its own; it forwards to
 * Getnotificationlist1 and wraps that call with a Connection release. Most methods release
 * Connection in finally, but GetNotification and Getnotificationlist1 have no finally. Only the
 * template read and the template save roll back Transaction before rethrowing.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.Notification
{
    /// <summary>
    /// Transaction and Connection are not declared in this class; they resolve to members inherited
    /// through ProcessBase.
    /// </summary>
    public class Notification : ProcessBase
    {
        public Notification()
        { }
        /// <summary>
        /// Every parameter is always sent, including empty strings, whereas Getnotificationlist1's
        /// sibling for templates drops empty filters. The defaults request page 1 of 100 rows with
        /// flag "U", moduleid 0 and fromuserid 0. fromdate and todate arrive as strings but are
        /// tagged DateTime.
        /// </summary>
        public DataSet Getnotificationlist1(int coid = 1, int boid = 1, int userid = 1, int moduleid = 0, int PageNumber = 1, int PageSize = 100, string sort = "", string sortorder = "", string flag="U", string search = "",int fromuserid=0,string fromdate="",string todate="")
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theSPData = new clsObject();
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);                
                Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@moduleid", SqlDbType.Int, moduleid);
                Utility.AddParameters("@flag", SqlDbType.Char, flag);
                Utility.AddParameters("@sort", SqlDbType.Char, sort);
                Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
                Utility.AddParameters("@search", SqlDbType.Char, search);
                Utility.AddParameters("@fromuserid", SqlDbType.Int, fromuserid);
                Utility.AddParameters("@fromdate", SqlDbType.DateTime, fromdate);
                Utility.AddParameters("@todate", SqlDbType.DateTime, todate);
               return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_general].[pr_getnotifications1]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception ex)
            {
                // throw ex rethrows the same exception object, but its stack trace then begins at
                // this line rather than where the failure happened.
                throw ex;
            }

        }
        /// <summary>
        /// Forwards every argument, in the same order, to Getnotificationlist1, which runs its own
        /// Init_Hashtable and parameter building. What this wrapper adds is the finally block that
        /// releases Connection after the call.
        /// </summary>
        public DataSet Getnotificationlist(int coid = 1, int boid = 1, int userid = 1, int moduleid =0, int PageNumber =1,int PageSize = 100,string sort = "",string sortorder = "",string flag="U",string search = "",int fromuserid=0,string fromdate="",string todate="")
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theSPData = new clsObject();
                return Getnotificationlist1(coid, boid, userid, moduleid, PageNumber, PageSize, sort, sortorder, flag, search, fromuserid, fromdate, todate);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { DataMgr.ReleaseConnection(Connection); }
        }
        public DataSet GetNotification(int coid = 1, int boid = 1, int userid = 1, long notificationid = 0, string type = "")
        {
                Utility.Init_Hashtable();
                clsObject theSPData = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                if (notificationid > 0)
                    Utility.AddParameters("@notificationid", SqlDbType.BigInt, notificationid.ToString());
                if (type != null && type != "")
                    Utility.AddParameters("@type", SqlDbType.VarChar, type);
                return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_general].[pr_getnotificationdata]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Paging values and the three ids are always sent. search, sort and sortorder are added
        /// only when neither null nor empty, so their "" defaults omit them from the call.
        /// </summary>
        public DataSet Getnotificationtemplatelist(int coid, int boid, int userid,int PageNumber = 1,int PageSize = 100, string sort = "", string sortorder = "",  string search = "")
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theSPData = new clsObject();
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                if (search != null && search != "")
                    Utility.AddParameters("@search", SqlDbType.VarChar, search);
                if (sort != null && sort != "")
                    Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
                if (sortorder != null && sortorder != "")
                    Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
                return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_general].[pr_getnotificationstemplatelist]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { DataMgr.ReleaseConnection(Connection); }
        }
        /// <summary>
        /// documentid defaults to 0 and is always sent, so 0 reaches the procedure as a real value
        /// rather than being omitted.
        /// </summary>
        public DataSet getnotificationCommonApi(int coid, int boid,int fyid, int documentid=0)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theSPData = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@documentid", SqlDbType.Int, documentid);

                return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_general].[pr_commonapinotification]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { DataMgr.ReleaseConnection(Connection); }
        }
        /// <summary>
        /// Although this is a read, a failure rolls back Transaction before rethrowing. The list
        /// readers above only rethrow.
        /// </summary>
        public DataSet getnotificationtemplatedata(int coid, int boid,int id)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theSPData = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@id", SqlDbType.Int, id);

                return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_general].[pr_getnotificationtemplatedata]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {

                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally { DataMgr.ReleaseConnection(Connection); }
        }
        public DataTable savenotificationTemplate(string entrytype, string userid, DataTable hdrarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theSPData = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@hdr_tvp", SqlDbType.Structured, hdrarray);

                return (DataTable)theSPData.ReturnObject(Utility.theParams, "[db_general].[pr_savenotificationTemplate]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {

                // The bare throw keeps the original stack trace after the rollback, and finally
                // releases Connection in both outcomes.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally { DataMgr.ReleaseConnection(Connection); }
        }
    }
}
