using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.IO;
using Xunit;

// The tests share the database file and the server's port.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SOLNOTO.Tests
{
    /// <summary>
    /// Makes the Categories table anew from the schema file, and reads it back, through ADO.NET.
    /// </summary>
    internal static class TestDatabase
    {
        internal static readonly string TestConnection = ConfigurationManager.ConnectionStrings["CoolStorage"].ConnectionString;

        /// <summary>
        /// A fresh Categories table holding three rows, inserted out of key order.
        /// </summary>
        internal static void Reset(string p_connection)
        {
            Execute(p_connection, "DROP TABLE IF EXISTS Categories;"
                    + File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Categories.sql"))
                    + "INSERT INTO Categories VALUES (3, 'Confections', 'Desserts'), (1, 'Beverages', 'Soft drinks'), (2, 'Condiments', 'Sauces');");
        }

        /// <summary>
        /// Each row as "id name description", in key order.
        /// </summary>
        internal static List<string> Rows(string p_connection)
        {
            List<string> rows = new List<string>();
            Execute(p_connection, "SELECT CategoryID, CategoryName, Description FROM Categories ORDER BY CategoryID", p_reader =>
            {
                while (p_reader.Read())
                    rows.Add(p_reader.GetValue(0) + " " + p_reader.GetValue(1) + " " + p_reader.GetValue(2));
            });
            return rows;
        }

        private static void Execute(string p_connection, string p_sql, Action<DbDataReader> p_read = null)
        {
            using (DbConnection connection = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateConnection())
            {
                connection.ConnectionString = p_connection;
                connection.Open();
                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = p_sql;
                    using (DbDataReader reader = command.ExecuteReader())
                        if (p_read != null)
                            p_read(reader);
                }
            }
        }
    }
}
