// Stand-in for the CoolStorage ORM, which no package registry serves: written from this project's
// callers only. Runs SQL through ADO.NET on the connection named "CoolStorage" in the app's config
// (on Mono: providerName="Mono.Data.Sqlite"), inside the current CSTransaction when there is one.
using System;
using System.Configuration;
using System.Data.Common;

namespace Activa.CoolStorage
{
    internal static class CSDatabase
    {
        [ThreadStatic]
        internal static CSTransaction Current;

        internal static DbConnection Open()
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["CoolStorage"];
            DbConnection connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
            connection.ConnectionString = settings.ConnectionString;
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Runs p_work on a command of p_sql, whose parameters are given as name, value, name, value...
        /// </summary>
        internal static TResult Run<TResult>(string p_sql, object[] p_parameters, Func<DbCommand, TResult> p_work)
        {
            CSTransaction transaction = Current;
            DbConnection connection = transaction != null ? transaction.Connection : Open();
            try
            {
                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = p_sql;
                    if (transaction != null)
                        command.Transaction = transaction.Transaction;

                    for (int i = 0; i + 1 < p_parameters.Length; i += 2)
                    {
                        DbParameter parameter = command.CreateParameter();
                        parameter.ParameterName = (string)p_parameters[i];
                        parameter.Value = p_parameters[i + 1] ?? DBNull.Value;
                        command.Parameters.Add(parameter);
                    }

                    return p_work(command);
                }
            }
            finally
            {
                if (transaction == null)
                    connection.Dispose();
            }
        }
    }
}
