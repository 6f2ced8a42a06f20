/*
 * Handles the product catalogue insert and the pincode lookup over SqlRunner; the insert turns the
 * returned status into a plain id for callers.
 */
using System;
using System.Data.SqlClient;
using Utility;

namespace GroceryStoredal
{
    public static class GstoreDal
    {
        /// <summary>
        /// Stores a catalogue product and returns its new id, or -1 when the insert failed.
        /// </summary>
        public static int InsertNewProductDal(int Cat_Id, int SubCat_Id, int ChildCat_Id, string Prdctname, string productDesc, string image, string maker, string model, string MRP, string commnt, string ftitle, string warrenty, string varient, string varientvalue, string varientunit, bool visible, string txt, int adminid, SqlConnection conn)
        {
            ProcStatus prs = SqlRunner.Query(conn, "INSERT INTO Product (CatId, SubCatId, ChildCatId, ProductName, ProductDesc, ImageUrl, Brand, Model, MRP, Comment, FeatureTitle, Warranty, VariantName, VariantValue, VariantUnit, Visible, FeatureDesc, AdminId) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17); SELECT SCOPE_IDENTITY()",
                Cat_Id, SubCat_Id, ChildCat_Id, Prdctname, productDesc, image, maker, model, MRP, commnt, ftitle, warrenty, varient, varientvalue, varientunit, visible, txt, adminid);
            // The batch's SELECT SCOPE_IDENTITY() fills one row, so retVal is 1 on success. A
            // retVal of 0 or -1 becomes -1; otherwise the decimal identity, for example 42.0,
            // becomes 42.
            return prs.retVal < 1 ? -1 : Convert.ToInt32(prs.ds.Tables[0].Rows[0][0]);
        }

        public static ProcStatus FindPincodedal(string Pincode, SqlConnection conn)
        {
            // retVal is the number of matching pincode rows, so 0 means the pincode is not listed.
            return SqlRunner.Query(conn, "SELECT * FROM Pincode WHERE Pincode = @p0", Pincode);
        }
    }
}
