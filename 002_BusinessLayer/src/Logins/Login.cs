/*
 * Gives callers the db_general stored procedures for sign-in, password change, menu lists and
 * per-user access tokens. Each method calls Utility.Init_Hashtable, adds typed parameters, and
 * returns ReturnObject's result cast to DataSet or DataTable. ValidateLogin and updateaccesstoken
 * write the exception message to the console before rethrowing.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using GalsaTo.DataAccess;


namespace GalsaTo.BusinessLayer.Logins
{
    /// <summary>
    /// Derives from ProcessBase, whose Transaction member getmenulistmodulewise passes to the
    /// rollback.
    /// </summary>
    public class Login: ProcessBase
    {
        public Login()
        { }
      

        /// <summary>
        /// Sends UserName and Password as VarChar to pr_ValidateLogin and returns its DataSet
        /// unchanged; the caller reads the outcome from the returned tables.
        /// </summary>
        public DataSet ValidateLogin(string UserName, string Password)
        {

            try
            {

                Utility.Init_Hashtable();
                clsObject aObject = new clsObject();
                Utility.AddParameters("@UserName", SqlDbType.VarChar, UserName);
                Utility.AddParameters("@Password", SqlDbType.VarChar, Password);

                return aObject.ReturnObject(Utility.theParams, "[db_general].[pr_ValidateLogin]", Utility.ObjectEnum.DataSet) as DataSet; 

            }
            catch (Exception ex)
            {

                // Only the message is printed, and throw then rethrows the same exception with its
                // stack trace.
                Console.WriteLine(ex.Message);
                throw;
            }
        }
        

        public DataSet changeLoginpassword(string UserName, string Password, int userid)
        {
            Utility.Init_Hashtable();
            clsObject aObject = new clsObject();
            Utility.AddParameters("@UserName", SqlDbType.VarChar, UserName);
            Utility.AddParameters("@Password", SqlDbType.VarChar, Password);
            Utility.AddParameters("@userid", SqlDbType.VarChar, userid);
            return aObject.ReturnObject(Utility.theParams, "[db_general].[pr_changeLoginpassword]", Utility.ObjectEnum.DataSet) as DataSet;

        }

        /// <summary>
        /// Sends the single Int userid to pr_getusermenus and returns one table.
        /// </summary>
        public DataTable getmenulist(int userid)
        {
            Utility.Init_Hashtable();
            clsObject aObject = new clsObject();
            Utility.AddParameters("@userid", SqlDbType.Int, userid); 
            return aObject.ReturnObject(Utility.theParams, "[db_general].[pr_getusermenus]", Utility.ObjectEnum.DataTable) as DataTable;  
        }

        public DataTable getmenulistmodulewise(int userid, int moduleid, int coid, int boid, Int32 functionalityid = 0)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject aObject = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@moduleid", SqlDbType.Int, moduleid); 
                if (functionalityid > 0)
                {
                    Utility.AddParameters("@functionalityid", SqlDbType.VarChar, functionalityid); 
                } 
                return aObject.ReturnObject(Utility.theParams, "[db_general].[pr_getmodulereports]", Utility.ObjectEnum.DataTable) as DataTable;
            }
            catch (Exception)
            {
                // Calls DataMgr.RollBackTransation with Transaction, then rethrows.
                GalsaTo.DataAccess.DataMgr.RollBackTransation(Transaction);
                throw;
            }
        }

        /// <summary>
        /// Stores token for userid, which is passed as a string and declared BigInt, through
        /// pr_updateuseraccesstoken.
        /// </summary>
        public DataTable updateaccesstoken(string userid, string token)
        {
            try
            {

                Utility.Init_Hashtable();
                clsObject aObject = new clsObject();
                Utility.AddParameters("@userid", SqlDbType.BigInt, userid);
                Utility.AddParameters("@token", SqlDbType.VarChar, token);
                return aObject.ReturnObject(Utility.theParams, "[db_general].[pr_updateuseraccesstoken]", Utility.ObjectEnum.DataTable) as DataTable;


            }
            catch(Exception ex)
            {

                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Sends the same two parameters to pr_checkusertoken and returns its table; there is no
        /// try block, so exceptions go straight to the caller.
        /// </summary>
        public DataTable Validateusertoken(string userid, string token)
        {
            Utility.Init_Hashtable();
            clsObject aObject = new clsObject();
            Utility.AddParameters("@userid", SqlDbType.BigInt, userid);
            Utility.AddParameters("@token", SqlDbType.VarChar, token);
            return aObject.ReturnObject(Utility.theParams, "[db_general].[pr_checkusertoken]", Utility.ObjectEnum.DataTable) as DataTable;

        }
    }
}
