/*
 * Runs the purchase register report: Init_Hashtable is called, coid, boid and fyid are added as
 * Int parameters to the inherited theParams, and clsObject.ReturnObject runs
 * [db_mm].[reports_purchaseRegister], whose result is cast to a DataSet.
 */
using System.Data;
using GalsaTo.DataAccess;
using static GalsaTo.DataAccess.Utility;

namespace GalsaTo.BusinessLayer.MaterialManagement
{
    public class Purchasereports : ProcessBase
    {
        public Purchasereports()
        {
            
        }
        public DataSet purchaseregister(int coid,int boid,int fyid)
        {
            Init_Hashtable();
            clsObject dot = new clsObject();
            DataSet ds = new DataSet();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            ds = (DataSet)dot.ReturnObject(theParams, "[db_mm].[reports_purchaseRegister]", ObjectEnum.DataSet);
            return ds;
        }
    }
}
