/*
 * Static data-access calls for admin sign-in, contact and invite records, and coupons. Each one
 * hands a single statement to SqlRunner, with its arguments bound in order as @p0, @p1 and so on.
 */
using System;
using System.Data.SqlClient;
using Utility;

namespace GroceryStoredal
{
    public static class AdminProfiledll
    {
        public static ProcStatus VerifyadminProfiledal(string loginId, string strpassword, SqlConnection conn)
        {
            // A match returns the admin's row with retVal 1. Wrong credentials or an unknown login
            // give an empty table and retVal 0, and a SQL error gives -1.
            return SqlRunner.Query(conn, "SELECT * FROM AdminProfile WHERE LoginId = @p0 AND Password = @p1", loginId, strpassword);
        }

        public static ProcStatus ContactUsdal(string name, string email, string phoneNo, string feedback, SqlConnection conn)
        {
            // ContactDate comes from the server clock; retVal is the number of rows inserted, 1 on
            // success.
            return SqlRunner.Execute(conn, "INSERT INTO ContactUs (Name, Email, PhoneNo, Feedback, ContactDate) VALUES (@p0, @p1, @p2, @p3, GETDATE())", name, email, phoneNo, feedback);
        }

        public static ProcStatus InvitefriendDal(string name, string email, string friendname, string friendemail, string personalmsg, SqlConnection conn)
        {
            // InviteDate is also set by the server clock rather than by the caller.
            return SqlRunner.Execute(conn, "INSERT INTO InviteFriend (Name, Email, FriendName, FriendEmail, PersonalMsg, InviteDate) VALUES (@p0, @p1, @p2, @p3, @p4, GETDATE())", name, email, friendname, friendemail, personalmsg);
        }

        /// <summary>
        /// Returns the new coupon's id in ds.
        /// </summary>
        public static ProcStatus AddCoupondal(int AdminId, string CouponCode, string CouponDesc, int Amount, int usercount, string IsCombined, DateTime startDate, DateTime ExDate, string IsActive, SqlConnection conn)
        {
            return SqlRunner.Query(conn, "INSERT INTO Coupon (AdminId, CouponCode, CouponDesc, Amount, UserCount, IsCombined, StartDate, ExpiryDate, IsActive) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8); SELECT SCOPE_IDENTITY()",
                AdminId, CouponCode, CouponDesc, Amount, usercount, IsCombined, startDate, ExDate, IsActive);
        }
    }
}
