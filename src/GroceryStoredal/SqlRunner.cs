using System;
using System.Data;
using System.Data.SqlClient;
using Utility;

namespace GroceryStoredal
{
    /// <summary>
    /// Runs one statement with its values bound as @p0, @p1, ... A closed connection is opened for
    /// the call and closed again; an open one stays open.
    /// </summary>
    internal static class SqlRunner
    {
        internal static ProcStatus Query(SqlConnection conn, string sql, params object[] values)
        {
            return Run(conn, sql, values, true);
        }

        internal static ProcStatus Execute(SqlConnection conn, string sql, params object[] values)
        {
            return Run(conn, sql, values, false);
        }

        private static ProcStatus Run(SqlConnection conn, string sql, object[] values, bool query)
        {
            ProcStatus prs = new ProcStatus();
            SqlCommand cmd = new SqlCommand(sql, conn);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            bool wasClosed = conn.State == ConnectionState.Closed;
            try
            {
                if (query)
                {
                    prs.ds = new DataSet();
                    new SqlDataAdapter(cmd).Fill(prs.ds);
                    prs.retVal = prs.ds.Tables.Count > 0 ? prs.ds.Tables[0].Rows.Count : 0;
                }
                else
                {
                    if (wasClosed)
                        conn.Open();
                    prs.retVal = cmd.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                prs.retVal = -1;
                prs.msg = ex.Message;
            }
            finally
            {
                if (wasClosed)
                    conn.Close();
            }
            return prs;
        }
    }
}
