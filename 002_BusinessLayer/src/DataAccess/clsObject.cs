/*
 * Runs SELECT text or stored procedures against MariaDB and returns a DataSet, a table or an
 * affected-row count. A procedure call is built from the procedure's parameter list as declared in
 * information_schema. The caller's named (type, value) pairs are checked against that list,
 * converted to values the driver can bind, and bound in declared order. Calls use the Connection
 * and Transaction properties when they are set; otherwise each call opens its own connection and
 * disposes it.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Data;
using System.Globalization;
using MySqlConnector;
using Newtonsoft.Json;

namespace GalsaTo.DataAccess
{
    public class clsObject
    {
        /// <summary>
        /// When this is set, calls run on it and leave it open; when it is null, each call opens
        /// and closes a connection of its own.
        /// </summary>
        public MySqlConnection Connection { get; set; }
        /// <summary>
        /// Attached to each command, including the parameter lookup, so that both run inside the
        /// caller's transaction.
        /// </summary>
        public MySqlTransaction Transaction { get; set; }

        // The declared IN parameters of each procedure, in order, read once from information_schema.
        private static readonly ConcurrentDictionary<string, string[]> declared = new(StringComparer.OrdinalIgnoreCase);

        // Runs text (SQL that starts with SELECT, or "schema.procedure" with the parameters bound by name)
        // and returns a DataSet, the first DataTable, or the rows affected, as kind says.
        public object ReturnObject(Hashtable theParams, string text, Utility.ObjectEnum kind)
        {
            // Strips SQL Server style brackets, so "[db_general].[pr_saveerrormsg]" becomes
            // "db_general.pr_saveerrormsg".
            text = text.Replace("[", "").Replace("]", "").Trim();
            var connection = Connection ?? DataMgr.GetConnection();
            try
            {
                using var command = connection.CreateCommand();
                command.Transaction = Transaction;
                // Text that starts with SELECT runs as given and theParams is ignored; any other
                // text is taken as schema.procedure and rewritten into a CALL statement.
                command.CommandText = text.StartsWith("select", StringComparison.OrdinalIgnoreCase)
                    ? text : Call(connection, text, theParams ?? new Hashtable(), command.Parameters);
                if (kind == Utility.ObjectEnum.ExecuteNonQuery)
                    return command.ExecuteNonQuery();
                var dataSet = new DataSet();
                new MySqlDataAdapter(command).Fill(dataSet);
                if (kind is Utility.ObjectEnum.DataSet or Utility.ObjectEnum.Set or Utility.ObjectEnum.DataSetType)
                    return dataSet;
                // DataTable, DataTableType and ExecuteDataTable all reach this line; a procedure
                // that returns no result set yields an empty DataTable rather than null.
                return dataSet.Tables.Count > 0 ? dataSet.Tables[0] : new DataTable();
            }
            finally
            {
                // Only a connection opened by this call is disposed; a connection the caller
                // supplied stays open for the caller's further work.
                if (Connection == null)
                    connection.Dispose();
            }
        }

        private string Call(MySqlConnection connection, string procedure, Hashtable theParams, MySqlParameterCollection parameters)
        {
            // Looked up on the first call for each procedure name and then kept for the life of
            // the process, so a later change to the procedure's parameters is not seen here.
            var names = declared.GetOrAdd(procedure, _ => Declared(connection, procedure));
            // Any supplied name that the procedure does not declare is rejected before anything
            // runs; the match ignores case.
            foreach (string name in theParams.Keys)
                if (!names.Contains(name, StringComparer.OrdinalIgnoreCase))
                    throw new ArgumentException($"{procedure} has no parameter named @{name}");
            // Every declared parameter is bound, so a name the caller did not supply is sent as
            // NULL.
            foreach (var name in names)
            {
                object value = DBNull.Value;
                // A value not stored as a (SqlDbType, object) pair, the form AddParameters uses,
                // is also sent as NULL.
                if (theParams[name] is ValueTuple<SqlDbType, object> given)
                    value = Convert(given.Item1, given.Item2);
                parameters.AddWithValue("@p_" + name, value);
            }
            // If db_general.pr_saveerrormsg declares (errormsg, methodname, userid), this yields
            // CALL `db_general`.`pr_saveerrormsg`(@p_errormsg, @p_methodname, @p_userid).
            return $"CALL `{procedure.Replace(".", "`.`")}`({string.Join(", ", names.Select(n => "@p_" + n))})";
        }

        private string[] Declared(MySqlConnection connection, string procedure)
        {
            // Only two-part names pass; "pr_x" and "a.b.c" are both refused.
            var parts = procedure.Split('.');
            if (parts.Length != 2)
                throw new ArgumentException($"{procedure} does not name schema.procedure");
            using var command = connection.CreateCommand();
            command.Transaction = Transaction;
            // The LEFT JOIN gives a procedure without parameters one row with a null name, so an
            // existing procedure with an empty list can be told apart from a missing one.
            command.CommandText = "SELECT r.ROUTINE_NAME, p.PARAMETER_NAME FROM information_schema.ROUTINES r " +
                "LEFT JOIN information_schema.PARAMETERS p ON p.SPECIFIC_SCHEMA = r.ROUTINE_SCHEMA AND p.SPECIFIC_NAME = r.ROUTINE_NAME " +
                "WHERE r.ROUTINE_SCHEMA = @schema AND r.ROUTINE_NAME = @name AND r.ROUTINE_TYPE = 'PROCEDURE' ORDER BY p.ORDINAL_POSITION";
            command.Parameters.AddWithValue("@schema", parts[0]);
            command.Parameters.AddWithValue("@name", parts[1]);
            var names = new List<string>();
            bool found = false;
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    found = true;
                    if (!reader.IsDBNull(1))
                        names.Add(reader.GetString(1));
                }
            // When this throws, GetOrAdd stores nothing, so a later call retries the lookup.
            if (!found)
                throw new InvalidOperationException($"Could not find stored procedure '{procedure}'.");
            return names.ToArray();
        }

        /// <summary>
        /// Turns loosely typed values, often form strings, into values the driver can bind; null
        /// and DBNull become DBNull for every type.
        /// </summary>
        private static object Convert(SqlDbType type, object value)
        {
            if (value == null || value is DBNull)
                return DBNull.Value;
            switch (type)
            {
                case SqlDbType.Structured:
                    // The whole value is serialized to one JSON string.
                    return JsonConvert.SerializeObject(value);
                // A blank or whitespace string becomes NULL for any numeric type; other values,
                // strings included, reach the default case unchanged.
                case SqlDbType.Int or SqlDbType.BigInt or SqlDbType.SmallInt or SqlDbType.TinyInt or SqlDbType.Decimal
                    or SqlDbType.Float or SqlDbType.Money when value is string s && s.Trim() == "":
                    return DBNull.Value;
                case SqlDbType.Bit:
                    if (value is string b)
                        return b.Trim() == "" ? DBNull.Value : b.Trim() is "1" || b.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
                    return value;
                case SqlDbType.Date or SqlDbType.DateTime or SqlDbType.SmallDateTime or SqlDbType.DateTime2:
                    if (value is string d)
                    {
                        if (d.Trim() == "")
                            return DBNull.Value;
                        string[] formats = { "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss", "dd/MM/yyyy", "dd/MM/yyyy HH:mm:ss", "dd-MM-yyyy" };
                        // The exact formats are tried first, so a slashed date is read day first;
                        // a general invariant parse comes next, and a string that both fail passes
                        // on unchanged.
                        if (DateTime.TryParseExact(d.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                            || DateTime.TryParse(d.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                            return date;
                    }
                    return value;
                default:
                    return value;
            }
        }
    }
}
