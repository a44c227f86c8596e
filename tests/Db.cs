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

        public static void Clear() => Sql("TRUNCATE \"TaiKhoan\", \"JoinGroup_Master\", \"JoinGroup_Detail\", \"PostToGroup_Master\", \"PostToGroup_Detail\", "
            + "\"CommentToPost_Master\", \"CommentToPost_Detail\", \"SentMesFriend_Master\", \"SentMesFriend_Detail\"");
    }
}
