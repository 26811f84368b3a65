/*
 * Opens MySqlConnector connections from one static connection string, and wraps the transaction
 * and release calls so that a null connection or transaction is passed over instead of throwing.
 * GetConnection returns a connection that is already open, and the caller must release it.
 */
using MySqlConnector;

namespace GalsaTo.DataAccess
{
    public static class DataMgr
    {
        // Set by the start from ConnectionStrings:GalsaTo.
        public static string ConnectionString { get; set; }

        public static MySqlConnection GetConnection()
        {
            var connection = new MySqlConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        public static MySqlTransaction BeginTransaction(MySqlConnection connection)
        {
            return connection?.BeginTransaction();
        }

        public static void CommitTransaction(MySqlTransaction transaction)
        {
            transaction?.Commit();
        }

        public static void RollBackTransation(MySqlTransaction transaction)
        {
            // A transaction that was already committed or rolled back reports a null Connection,
            // so this check skips it instead of letting Rollback throw.
            if (transaction?.Connection != null)
                transaction.Rollback();
        }

        public static void ReleaseConnection(MySqlConnection connection)
        {
            connection?.Dispose();
        }

        public static void ReleaseConnection(MySqlTransaction transaction)
        {
            ReleaseConnection(transaction?.Connection);
            transaction?.Dispose();
        }
    }
}
