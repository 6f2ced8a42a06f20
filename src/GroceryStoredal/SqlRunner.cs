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

        /// <summary>
        /// After an insert whose query returned the new id, adds one row per entry of the
        /// comma-separated lists: the id as @p0, entry N of each list as @p1, @p2, ...
        /// </summary>
        internal static ProcStatus AddLines(SqlConnection conn, ProcStatus parent, string sql, params string[] lists)
        {
            if (parent.retVal < 1)
                return parent;
            int id = Convert.ToInt32(parent.ds.Tables[0].Rows[0][0]);
            string[][] entries = Array.ConvertAll(lists, list => list.Split(','));
            for (int i = 0; i < entries[0].Length; i++)
            {
                object[] values = new object[entries.Length + 1];
                values[0] = id;
                for (int j = 0; j < entries.Length; j++)
                    values[j + 1] = entries[j][i];
                ProcStatus line = Execute(conn, sql, values);
                if (line.retVal < 0)
                    return line;
            }
            return parent;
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
