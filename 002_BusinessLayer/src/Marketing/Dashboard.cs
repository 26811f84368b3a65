/*
 * Fetches sales dashboard data from three stored procedures in the db_mm schema, each returned as
 * a DataSet. Every method runs the same sequence: it resets the parameter collection on the
 * Utility type and adds company, branch and user parameters. It then passes Utility.theParams and
 * a procedure name to clsObject.ReturnObject and casts the result.
 */
using System.Data;


//================ Project References ======================
using GalsaTo.DataAccess;
namespace GalsaTo.BusinessLayer.Marketing
{
    public class Dashboard : ProcessBase
    {
        public Dashboard()
        {

        }
        #region Methods        

        #region GetSalesDashboardData
        /// <summary>
        /// Returns the result sets of pr_getsaledashboarddata. If ReturnObject returns something
        /// other than a DataSet, the cast throws InvalidCastException; a null result passes through
        /// as null.
        /// </summary>
        public DataSet GetSalesDashboardData(string entrytype, int coid,int boid, string userid, string Module, string Dataformat)
        {
            // Must come before the AddParameters calls. The parameters gather in
            // Utility.theParams, which is reached through the type and not through this instance.
            GalsaTo.DataAccess.Utility.Init_Hashtable();

            clsObject obj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // userid arrives as a string but is declared BigInt, so it should hold a whole number
            // such as "1024".
            Utility.AddParameters("@userid", SqlDbType.BigInt, userid);
            return (DataSet)obj.ReturnObject(Utility.theParams, "[db_mm].[pr_getsaledashboarddata]", Utility.ObjectEnum.DataSet);
        }
        #endregion GetSalesDashboardData

        #region GetSalesDashboardEnqList
        /// <summary>
        /// Takes the same arguments and sends the same three parameters as GetSalesDashboardData;
        /// only the procedure called is different.
        /// </summary>
        public DataSet GetSalesDashboardEnqList(string entrytype, int coid, int boid, string userid, string Module, string Dataformat)
        {
            GalsaTo.DataAccess.Utility.Init_Hashtable();

            clsObject obj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.BigInt, userid);
            return (DataSet)obj.ReturnObject(Utility.theParams, "[db_mm].[pr_getsaledashboardenquires]", Utility.ObjectEnum.DataSet);
        }
        #endregion GetSalesDashboardEnqList

        #region GetSalesDashboardStatuswise
        /// <summary>
        /// Follows the same parameter sequence again, calling pr_getsaledashboardstatuswise for the
        /// status-wise figures.
        /// </summary>
        public DataSet GetSalesDashboardStatuswise(string entrytype, int coid, int boid, string userid, string Module, string Dataformat)
        {
            GalsaTo.DataAccess.Utility.Init_Hashtable();

            clsObject obj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.BigInt, userid);
            return (DataSet)obj.ReturnObject(Utility.theParams, "[db_mm].[pr_getsaledashboardstatuswise]", Utility.ObjectEnum.DataSet);
        }
        #endregion GetSalesDashboardStatuswise

        #endregion
    }
}
