/*
 * Looks up one customer by email for recovery, returning the email, names and stored password, or
 * an empty table.
 */
using System.Data.SqlClient;
using Utility;

namespace GroceryStoredal
{
    public static class ManagePasswordDll
    {
        public static ProcStatus RecoverUserPasswordDll(string email, SqlConnection conn)
        {
            return SqlRunner.Query(conn, "SELECT Email, FirstName, LastName, Password FROM Customer WHERE Email = @p0", email);
        }
    }
}
