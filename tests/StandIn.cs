using System;
using System.Data.SqlClient;

namespace GroceryStore.Tests;

/// <summary>
/// Starts the SQL Server stand-in once, in process, on a free loopback port with the schema.
/// </summary>
static class StandIn
{
    static readonly Lazy<string> connectionString = new Lazy<string>(() =>
        "Data Source=127.0.0.1," + SqlServer.Program.Start(0, "GroceryStore.sql") + ";User ID=sa;Password=sa");

    public static SqlConnection Connect()
    {
        return new SqlConnection(connectionString.Value);
    }

    /// <summary>Runs SQL outside the library, as the site's owner would.</summary>
    public static object Owner(string sql)
    {
        using var conn = Connect();
        conn.Open();
        return new SqlCommand(sql, conn).ExecuteScalar();
    }

    /// <summary>The first cell, such as a new id.</summary>
    public static int Id(Utility.ProcStatus prs)
    {
        return Convert.ToInt32(prs.ds.Tables[0].Rows[0][0]);
    }
}
