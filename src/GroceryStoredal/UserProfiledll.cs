/*
 * Manages customer records and addresses: sign-up, the sign-in check, profile and address edits,
 * email lookup and password change, each as one statement through SqlRunner. Address changes and
 * deletes match on both CustomerId and AddressId, so the caller passes the signed-in customer's id
 * with every address call.
 */
using System.Data.SqlClient;
using Utility;

namespace GroceryStoredal
{
    public static class UserProfiledll
    {
        public static ProcStatus InsertUserProfiledal(string email, string strpassword, string firstname, string lastname, string mobile, string City, string Pincode, string activationcode, SqlConnection conn)
        {
            // Pincode is stored in the Zip column; retVal is 1 on success and -1 when the server
            // rejects the row.
            return SqlRunner.Execute(conn, "INSERT INTO Customer (Email, Password, FirstName, LastName, MobileNo, City, Zip, ActivationCode) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                email, strpassword, firstname, lastname, mobile, City, Pincode, activationcode);
        }

        public static ProcStatus VerifyProfiledal(string userid, string pass, SqlConnection conn)
        {
            // userid is compared with Email; an empty table and retVal 0 mean no customer has that
            // pair.
            return SqlRunner.Query(conn, "SELECT * FROM Customer WHERE Email = @p0 AND Password = @p1", userid, pass);
        }

        public static int UpdateCustomerProfileDal(int UserId, string firstname, string lastname, string email, string MobileNo, string alterMobileNo, string AddressType, string addFirst, string addsecond, string addthird, string city, string State, string Zip, string Country, SqlConnection conn)
        {
            // Returns only retVal: the rows changed, 0 for an unknown UserId, or -1 on a SQL
            // error.
            return SqlRunner.Execute(conn, "UPDATE Customer SET FirstName = @p1, LastName = @p2, Email = @p3, MobileNo = @p4, AlterMobileNo = @p5, AddressType = @p6, AddFirst = @p7, AddSecond = @p8, AddThird = @p9, City = @p10, State = @p11, Zip = @p12, Country = @p13 WHERE CustomerId = @p0",
                UserId, firstname, lastname, email, MobileNo, alterMobileNo, AddressType, addFirst, addsecond, addthird, city, State, Zip, Country).retVal;
        }

        public static ProcStatus RetreiveCustomerProfiledal(int userId, SqlConnection conn)
        {
            // Two result sets share the same @p0: the customer lands in ds.Tables[0] and the
            // addresses in ds.Tables[1]; retVal counts only the customer rows.
            return SqlRunner.Query(conn, "SELECT * FROM Customer WHERE CustomerId = @p0; SELECT * FROM CustomerAddress WHERE CustomerId = @p0", userId);
        }

        public static ProcStatus NewAddressDal(int userId, string addtype, string firstadd, string secndadd, string thirdadd, string city, string state, string Pincode, string country, SqlConnection conn)
        {
            return SqlRunner.Execute(conn, "INSERT INTO CustomerAddress (CustomerId, AddressType, AddFirst, AddSecond, AddThird, City, State, Pincode, Country) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                userId, addtype, firstadd, secndadd, thirdadd, city, state, Pincode, country);
        }

        public static ProcStatus UpdateNewAddressDal(int userId, int AddId, string addtype, string firstadd, string secndadd, string thirdadd, string city, string state, string Pincode, string country, SqlConnection conn)
        {
            // An address whose CustomerId differs from userId is left unchanged, and retVal is 0.
            return SqlRunner.Execute(conn, "UPDATE CustomerAddress SET AddressType = @p2, AddFirst = @p3, AddSecond = @p4, AddThird = @p5, City = @p6, State = @p7, Pincode = @p8, Country = @p9 WHERE AddressId = @p1 AND CustomerId = @p0",
                userId, AddId, addtype, firstadd, secndadd, thirdadd, city, state, Pincode, country);
        }

        public static ProcStatus verifyUserEmailIdDal(string emailId, SqlConnection conn)
        {
            // A retVal above 0 means the email is already registered.
            return SqlRunner.Query(conn, "SELECT CustomerId FROM Customer WHERE Email = @p0", emailId);
        }

        public static ProcStatus DeleteCustomerAddressdal(int userId, int Addressid, SqlConnection conn)
        {
            // userId binds as @p0 and Addressid as @p1, matching the order the WHERE clause
            // expects.
            return SqlRunner.Execute(conn, "DELETE FROM CustomerAddress WHERE AddressId = @p1 AND CustomerId = @p0", userId, Addressid);
        }

        public static ProcStatus changePwdDal(int custId, string oldpwd, string Newpwd, SqlConnection conn)
        {
            // The old password is part of the WHERE, so retVal 0 means it did not match or the
            // customer does not exist, and nothing changed.
            return SqlRunner.Execute(conn, "UPDATE Customer SET Password = @p2 WHERE CustomerId = @p0 AND Password = @p1", custId, oldpwd, Newpwd);
        }
    }
}
