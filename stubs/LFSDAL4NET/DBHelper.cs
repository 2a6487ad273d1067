// Stand-in for the LFSDAL4NET data-access library (an outside library that no registry serves).
// It holds only the members the services call. The provider name "System.Data.SqlClient" stands for
// SQL Server, which can't be had here: it is handed to MariaDB through MySqlConnector. Any other
// name goes to DbProviderFactories.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MySqlConnector;

namespace LFSDAL4NET
{
    public class DBParameter
    {
        public string Name { get; }
        public object Value { get; }
        public DbType? Type { get; }

        public DBParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public DBParameter(string name, object value, DbType type) : this(name, value)
        {
            Type = type;
        }
    }

    public class DBParameterCollection : List<DBParameter>
    {
    }

    public class DBHelper
    {
        readonly string _connectionString;
        readonly DbProviderFactory _factory;

        public DBHelper(string connectionString, string providerName)
        {
            _connectionString = connectionString;
            _factory = providerName == "System.Data.SqlClient"
                ? MySqlConnectorFactory.Instance
                : DbProviderFactories.GetFactory(providerName);
        }

        public DataSet ExecuteDataSet(string commandText, CommandType commandType)
        {
            return ExecuteDataSet(commandText, new DBParameterCollection(), commandType);
        }

        /// <summary>
        /// Runs the command and fills a DataSet with every result set. For a stored procedure, each
        /// parameter it declares and the call does not carry is passed as NULL, as SQL Server's
        /// defaults would be.
        /// </summary>
        public DataSet ExecuteDataSet(string commandText, DBParameterCollection parameters, CommandType commandType)
        {
            using (DbConnection connection = _factory.CreateConnection())
            {
                connection.ConnectionString = _connectionString;
                connection.Open();
                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = commandText;
                    command.CommandType = commandType;
                    if (commandType == CommandType.StoredProcedure && command is MySqlCommand mySqlCommand)
                    {
                        var given = new Dictionary<string, DBParameter>(StringComparer.OrdinalIgnoreCase);
                        foreach (DBParameter p in parameters)
                            given[p.Name.TrimStart('@')] = p;
                        MySqlCommandBuilder.DeriveParameters(mySqlCommand);
                        foreach (DbParameter declared in command.Parameters)
                        {
                            declared.Value = DBNull.Value;
                            if (given.TryGetValue(declared.ParameterName.TrimStart('@'), out DBParameter p))
                                SetValue(declared, p);
                        }
                    }
                    else
                    {
                        foreach (DBParameter p in parameters)
                        {
                            DbParameter parameter = command.CreateParameter();
                            parameter.ParameterName = p.Name;
                            SetValue(parameter, p);
                            command.Parameters.Add(parameter);
                        }
                    }

                    // A data adapter fills one table per result set, named Table, Table1, Table2, ..., and keeps
                    // every row: it takes no primary key from the result's schema.
                    DataSet ds = new DataSet();
                    using (DbDataAdapter adapter = _factory.CreateDataAdapter())
                    {
                        adapter.SelectCommand = command;
                        adapter.Fill(ds);
                    }
                    return ds;
                }
            }
        }

        static void SetValue(DbParameter parameter, DBParameter p)
        {
            if (p.Type.HasValue)
                parameter.DbType = p.Type.Value;
            parameter.Value = p.Value ?? DBNull.Value;
        }
    }
}
