/*
 * Carries one connection and one transaction for callers to share across calls.
 */
using MySqlConnector;

namespace GalsaTo.DataAccess
{
    public class ProcessBase
    {
        public MySqlConnection Connection { get; set; }
        public MySqlTransaction Transaction { get; set; }
    }
}
