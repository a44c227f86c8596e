using System;
using System.Configuration;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Devexpress.XtraTree.CommonData.Tests
{
    /// <summary>Puts rows in and reads them back with parameterized SQL, beside the code under test.</summary>
    static class Db
    {
        static readonly string connectionString = ConfigurationManager.ConnectionStrings["DBContext"].ConnectionString;

        /// <summary>Runs one statement whose values are @p0, @p1, ... and gives its first value.</summary>
        public static object Sql(string sql, params object[] values)
        {
            using (var connection = new NpgsqlConnection(connectionString))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
                return command.ExecuteScalar();
            }
        }

        /// <summary>Each row of a table as "id=status", by id, with "-" for a null status.</summary>
        public static object Statuses(string table, string id, string status) =>
            Sql($"SELECT string_agg(\"{id}\" || '=' || coalesce(\"{status}\", '-'), ',' ORDER BY \"{id}\") FROM \"{table}\"");

        public static void Clear() => Sql("TRUNCATE \"TaiKhoan\", \"JoinGroup_Master\", \"JoinGroup_Detail\", \"PostToGroup_Master\", \"PostToGroup_Detail\", "
            + "\"CommentToPost_Master\", \"CommentToPost_Detail\", \"SentMesFriend_Master\", \"SentMesFriend_Detail\"");
    }
}
