/*
 * Reads user groups from db_accounts.pr_getFAUserGroups as a DataTable. The request always asks
 * for page 1 of 50 rows sorted by Name, with @groupid 0.
 */
using GalsaTo.DataAccess;
using System.Data;

namespace GalsaTo.BusinessLayer.FA
{
   public class Indents: ProcessBase
   {
        public Indents()
        { }
        public DataTable GetUserGroups()
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            // The paging values are fixed, so groups past the fiftieth row are never returned by
            // this method.
            Utility.AddParameters("@PageNumber", SqlDbType.Int, "1");
            Utility.AddParameters("@PageSize", SqlDbType.Int, "50");
            Utility.AddParameters("@sort", SqlDbType.VarChar, "Name");
            Utility.AddParameters("@groupid", SqlDbType.Int, "0");
           
            return (DataTable)theObject.ReturnObject(Utility.theParams, "db_accounts.pr_getFAUserGroups", Utility.ObjectEnum.DataTable);
        }
    }


}
