/*
 * Fetches pending orders for one supplier within a company and branch, passing the three integer
 * ids to a stored procedure and returning its result as a DataSet.
 */
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.Production
{
    public class purchasereports : ProcessBase
    {
        public DataSet supplierwisependingdorders(int coid, int boid, int suplid)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@suplid", SqlDbType.Int, suplid);
          
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_mm].[reports_supplierwisependingorders]", Utility.ObjectEnum.DataSet);
        }
    }
}
