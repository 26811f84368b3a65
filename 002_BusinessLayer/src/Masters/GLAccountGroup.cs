/*
 * Reads and maintains general-ledger account groups through stored procedures in the db_accounts
 * schema. It offers a paged, optionally filtered group list, an account-group tree for a coid and
 * boid returned as one DataTable, and a single manage call that takes a statementtype alongside
 * the group's fields. Each method starts with Utility.Init_Hashtable, adds its values, and hands
 * Utility.theParams to clsObject.ReturnObject. None of the methods catches exceptions or releases
 * a connection.
 */
using GalsaTo.DataAccess;
using System.Data;
using System.Data.SqlClient;
using Microsoft.EntityFrameworkCore;

namespace GalsaTo.BusinessLayer.Masters
{
    public class GLAccountGroup : ProcessBase
    {
        public GLAccountGroup()
        {
        }

        #region GetUser Groups

        /// <summary>
        /// parentgroupid is always sent, while sort, sortorder and search are left out when null.
        /// </summary>
        public DataSet GetAllGLAccountGroup(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int parentgroupid, string search)
        {
            Utility.Init_Hashtable();
            clsObject ClsObj = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@parentgroupid", SqlDbType.Int, parentgroupid);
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
            return (DataSet)ClsObj.ReturnObject(Utility.theParams, "[db_accounts].[pr_getFAUserGroups]", Utility.ObjectEnum.DataSet);         
        } 
        #endregion

        #region Account Groups Tree
        /// <summary>
        /// Sends no paging parameters, only coid and boid, and casts the result to a single
        /// DataTable.
        /// </summary>
        public DataTable accountGroupsTree (int coid, int boid)
        {      
            Utility.Init_Hashtable();
            clsObject ClsObj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataTable)ClsObj.ReturnObject(Utility.theParams, "[db_accounts].[pr_accountsgrouptree]", Utility.ObjectEnum.DataTable);
        }

        #endregion

        #region Manage GL Account Group 
        public DataSet ManageGLAccountGroup(string name, int parentgroupid, int subledger,int position, int coid, int boid, int userid, string statementtype, int idtoupdate)
        {
            Utility.Init_Hashtable();
            clsObject ClsObj = new clsObject();
            // name.ToString() and statementtype.ToString() throw NullReferenceException on null
            // before any procedure call, so both arguments must be supplied.
            Utility.AddParameters("@name", SqlDbType.VarChar, name.ToString());
            // parentgroupid goes out as @groupid and subledger as @subleadger. These strings are
            // the names that reach the procedure, so renaming the method arguments does not change
            // them.
            Utility.AddParameters("@groupid", SqlDbType.Int, parentgroupid);
            Utility.AddParameters("@subleadger", SqlDbType.Int, subledger);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@position", SqlDbType.Int, position);
            Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype.ToString());
            // idtoupdate is sent on every call, whatever statementtype holds.
            Utility.AddParameters("@idtoupdate", SqlDbType.Int, idtoupdate);          
            return (DataSet)ClsObj.ReturnObject(Utility.theParams, "[db_accounts].[pr_manageGLAccountGroup]", Utility.ObjectEnum.DataSet);        
        }
        #endregion
    }
}
