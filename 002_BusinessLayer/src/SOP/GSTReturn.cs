/*
 * Saves GST control credentials and session token values per company and branch id through stored
 * procedures in db_masters, and reads them back. Each method resets the shared Utility parameter
 * collection, adds named parameters, then passes Utility.theParams to clsObject.ReturnObject with
 * a procedure name and the result shape. Because the parameters live in shared Utility state, the
 * init, add, call order within a method must be kept.
 */
namespace GalsaTo.BusinessLayer.SOP
{
    using GalsaTo.DataAccess;
    using System;
    using System.Data;

    public   class GSTReturn:ProcessBase
    {
        public  DataTable UpdateGSTControlValue(string aspid, string asppassword, string gstusername, string gstpassword, string coid, string boid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject o = new clsObject();
                Utility.AddParameters("@apsid", SqlDbType.VarChar, aspid);
                Utility.AddParameters("@apspassword", SqlDbType.VarChar, asppassword);
                Utility.AddParameters("@gstusername", SqlDbType.VarChar, gstusername);
                Utility.AddParameters("@gstpassword", SqlDbType.VarChar, gstpassword);
                // coid and boid arrive as strings but are declared Int here, so callers should
                // pass integer text.
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                return (DataTable)o.ReturnObject(Utility.theParams, "[db_masters].[pr_updategstcontrol]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reuses pr_updategstcontrol with token fields in place of credentials, so only these five
        /// parameters reach the procedure.
        /// </summary>
        public  DataTable UpdateGSTToken(string autotoken, string sek, string validupto, string coid, string boid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject o = new clsObject();
                Utility.AddParameters("@autotoken", SqlDbType.VarChar, autotoken);
                Utility.AddParameters("@sek", SqlDbType.VarChar, sek);
                Utility.AddParameters("@validupto", SqlDbType.VarChar, validupto);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                return (DataTable)o.ReturnObject(Utility.theParams, "[db_masters].[pr_updategstcontrol]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public  DataSet getGSTControlValue(int coid, int boid)
        {
                Utility.Init_Hashtable();
                clsObject o = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                // Unlike the update methods, the result is requested and cast as a DataSet rather
                // than a single DataTable.
                return (DataSet)o.ReturnObject(Utility.theParams, "[db_masters].[pr_getGstControlValue]", Utility.ObjectEnum.DataSet);
        }
    }
}
