/*
 * Covers vendor sign-up, activation, sign-in, profile edits and lookups. A new vendor is stored
 * inactive, and VerifyVendorProfiledal only finds active vendors, so ActivateVendorProfiledal must
 * succeed with the stored activation code before sign-in.
 */
using System.Data.SqlClient;
using Utility;

namespace GroceryStoredal
{
    public static class VendorProfiledll
    {
        public static ProcStatus InsertVendorProfiledal(string email, string strpassword, string firstname, string lastname, string mobile, string City, string State, string BusinessType, string activationcode, SqlConnection conn)
        {
            // IsActive is written as 0 here rather than taken from the caller.
            return SqlRunner.Execute(conn, "INSERT INTO Vendor (Email, Password, FirstName, LastName, MobileNo, City, State, BusinessType, ActivationCode, IsActive) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, 0)",
                email, strpassword, firstname, lastname, mobile, City, State, BusinessType, activationcode);
        }

        public static ProcStatus VerifyVendorProfiledal(string email, string strpassword, SqlConnection conn)
        {
            // An inactive vendor with correct credentials still gets an empty table and retVal 0.
            return SqlRunner.Query(conn, "SELECT * FROM Vendor WHERE Email = @p0 AND Password = @p1 AND IsActive = 1", email, strpassword);
        }

        public static ProcStatus ActivateVendorProfiledal(string email, string activcode, SqlConnection conn)
        {
            // Sets IsActive only when the email and the code both match; retVal 0 means no vendor
            // was activated.
            return SqlRunner.Execute(conn, "UPDATE Vendor SET IsActive = 1 WHERE Email = @p0 AND ActivationCode = @p1", email, activcode);
        }

        public static int UpdateVendorProfileDal(string firstname, string lastname, string email, string MobileNo, string alterMobileNo, string Faxno, string weburl, string imagelogo, string addFirst, string addsecond, string addthird, string city, string State, string Zip, string Country, int VendorId, SqlConnection conn)
        {
            // VendorId is the last argument, bound as @p15 in the WHERE; the method returns retVal
            // alone.
            return SqlRunner.Execute(conn, "UPDATE Vendor SET FirstName = @p0, LastName = @p1, Email = @p2, MobileNo = @p3, AlterMobileNo = @p4, FaxNo = @p5, WebUrl = @p6, ImageLogo = @p7, AddFirst = @p8, AddSecond = @p9, AddThird = @p10, City = @p11, State = @p12, Zip = @p13, Country = @p14 WHERE VendorId = @p15",
                firstname, lastname, email, MobileNo, alterMobileNo, Faxno, weburl, imagelogo, addFirst, addsecond, addthird, city, State, Zip, Country, VendorId).retVal;
        }

        public static ProcStatus RetreiveVendorProfiledal(int vendorId, SqlConnection conn)
        {
            return SqlRunner.Query(conn, "SELECT * FROM Vendor WHERE VendorId = @p0", vendorId);
        }

        public static ProcStatus verifyVendorEmailIdDal(string emailId, SqlConnection conn)
        {
            // A retVal above 0 means a vendor already uses that email.
            return SqlRunner.Query(conn, "SELECT VendorId FROM Vendor WHERE Email = @p0", emailId);
        }
    }
}
