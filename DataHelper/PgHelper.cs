/*
 * Runs PostgreSQL statements against the "photoMan" connection string from the application config.
 * Each public method opens its own connection, binds its arguments by position through
 * CreateCommand and disposes the connection before it returns. ExecuteSqlTran runs a list of
 * statements on one connection inside a single transaction.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using Npgsql;

namespace DataHelper
{
    /// <summary>
    /// PostgreSQL 数据库访问；参数按顺序写作 @p0、@p1 ...
    /// </summary>
    public static class PgHelper
    {
        private static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["photoMan"].ConnectionString; }
        }

        private static NpgsqlCommand CreateCommand(NpgsqlConnection conn, string sql, object[] args)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
            for (int i = 0; i < args.Length; i++)
            {
                cmd.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
            }
            return cmd;
        }

        /// <summary>
        /// 查询，返回DataTable
        /// </summary>
        public static DataTable ExecuteDataTable(string sql, params object[] args)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString))
            {
                conn.Open();
                DataTable dt = new DataTable();
                using (NpgsqlDataReader reader = CreateCommand(conn, sql, args).ExecuteReader())
                {
                    // Load reads all rows before the connection is disposed, so the returned table
                    // stays usable after the method returns.
                    dt.Load(reader);
                }
                return dt;
            }
        }

        /// <summary>
        /// 执行，返回影响行数
        /// </summary>
        public static int ExecuteNonQuery(string sql, params object[] args)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString))
            {
                conn.Open();
                return CreateCommand(conn, sql, args).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 返回第一行第一列
        /// </summary>
        public static object ExecuteScalar(string sql, params object[] args)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString))
            {
                conn.Open();
                return CreateCommand(conn, sql, args).ExecuteScalar();
            }
        }

        /// <summary>
        /// 在一个事务中执行多条语句，返回影响行数之和
        /// </summary>
        public static int ExecuteSqlTran(List<string> sqls, List<object[]> args)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString))
            {
                conn.Open();
                using (NpgsqlTransaction tran = conn.BeginTransaction())
                {
                    int count = 0;
                    // sqls[i] runs with args[i], so args needs one non-null array per statement.
                    // The result adds up the affected rows: deletes hitting 2, 5 and 1 rows return
                    // 8. An empty list commits nothing and returns 0.
                    for (int i = 0; i < sqls.Count; i++)
                    {
                        NpgsqlCommand cmd = CreateCommand(conn, sqls[i], args[i]);
                        cmd.Transaction = tran;
                        count += cmd.ExecuteNonQuery();
                    }
                    // If any statement throws, Commit is not reached and disposing the transaction
                    // rolls it back, so none of the statements take effect.
                    tran.Commit();
                    return count;
                }
            }
        }
    }
}
