// GalsaTo.DataAccess: the data-access library that the business classes call, over MariaDB through MySqlConnector.
using System.Collections;
using System.Data;

namespace GalsaTo.DataAccess
{
    public class Utility
    {
        public enum ObjectEnum { DataSet, Set, DataSetType, DataTable, DataTableType, ExecuteDataTable, ExecuteNonQuery }

        // The parameters of the next call, by name without '@' (case-insensitive): each a (SqlDbType, value) pair.
        [ThreadStatic]
        public static Hashtable theParams;

        public static void Init_Hashtable()
        {
            theParams = new Hashtable(StringComparer.OrdinalIgnoreCase);
        }

        public static void AddParameters(string name, SqlDbType type, object value)
        {
            theParams[name.TrimStart('@')] = (type, value);
        }

        public static void SaveErrorMsg(string message, string method, object userid)
        {
            Init_Hashtable();
            AddParameters("@errormsg", SqlDbType.VarChar, message);
            AddParameters("@methodname", SqlDbType.VarChar, method);
            AddParameters("@userid", SqlDbType.VarChar, userid);
            new clsObject().ReturnObject(theParams, "[db_general].[pr_saveerrormsg]", ObjectEnum.ExecuteNonQuery);
        }
    }
}
