/*
 * Inserts, reads, updates and deletes rows of the three category tables, edits or removes
 * subscription plans, and lists variant values. Child rows are keyed by their parent ids, so a
 * sub-category is addressed by CatId and SubCatId and a child category by all three ids. Adds run
 * as queries so the new identity comes back in ds.Tables[0].Rows[0][0], while updates and deletes
 * report rows affected in retVal.
 */
using System.Data.SqlClient;
using Utility;

namespace GroceryStoredal
{
    /// <summary>
    /// The three category levels, variant values and plan edits. An add returns the new id in ds.
    /// </summary>
    public static class ManageCategorydll
    {
        public static ProcStatus addCategorydal(string categoryname, bool IsActive, SqlConnection conn)
        {
            // On success retVal is 1, for the single identity row; the example program reads that
            // cell to get the CatId it passes to addSubCategorydal.
            return SqlRunner.Query(conn, "INSERT INTO ProductCategory (CatName, IsActive) VALUES (@p0, @p1); SELECT SCOPE_IDENTITY()", categoryname, IsActive);
        }

        public static ProcStatus addSubCategorydal(int ParentCatId, string Subcategoryname, bool IsActive, SqlConnection conn)
        {
            // ParentCatId becomes the sub-category's CatId, which the find methods below filter
            // on.
            return SqlRunner.Query(conn, "INSERT INTO SubProductCategory (CatId, SubCatName, IsActive) VALUES (@p0, @p1, @p2); SELECT SCOPE_IDENTITY()", ParentCatId, Subcategoryname, IsActive);
        }

        public static ProcStatus addSubSubCategorydal(int CatId, int SubCatId, string SubSubcategoryname, bool IsActive, SqlConnection conn)
        {
            // Both parent ids are stored, so finds and edits at this level must pass the full
            // path.
            return SqlRunner.Query(conn, "INSERT INTO ChildProductCategory (CatId, SubCatId, ChildCatName, IsActive) VALUES (@p0, @p1, @p2, @p3); SELECT SCOPE_IDENTITY()", CatId, SubCatId, SubSubcategoryname, IsActive);
        }

        /// <summary>
        /// Categories are shared by all admins, so adminId does not narrow the list.
        /// </summary>
        public static ProcStatus findproductCategorydal(int adminId, SqlConnection conn)
        {
            return SqlRunner.Query(conn, "SELECT * FROM ProductCategory");
        }

        public static ProcStatus findSubproductCategorydal(int ProductCatId, SqlConnection conn)
        {
            // Returns all sub-categories of one category; retVal is 0 when the category has none
            // or does not exist.
            return SqlRunner.Query(conn, "SELECT * FROM SubProductCategory WHERE CatId = @p0", ProductCatId);
        }

        public static ProcStatus findSubproductCategoryEditdal(int ProductCatId, int SubProductCatId, SqlConnection conn)
        {
            // Both ids must match, which narrows the result to the one sub-category being edited.
            return SqlRunner.Query(conn, "SELECT * FROM SubProductCategory WHERE CatId = @p0 AND SubCatId = @p1", ProductCatId, SubProductCatId);
        }

        public static ProcStatus findChildCategorydal(int ProductCatId, int SubProductId, SqlConnection conn)
        {
            // Lists every child category under one category and sub-category pair.
            return SqlRunner.Query(conn, "SELECT * FROM ChildProductCategory WHERE CatId = @p0 AND SubCatId = @p1", ProductCatId, SubProductId);
        }

        public static ProcStatus findSubSubCategorydal(int ProductCatId, int SubProductId, int SubSubProductId, SqlConnection conn)
        {
            return SqlRunner.Query(conn, "SELECT * FROM ChildProductCategory WHERE CatId = @p0 AND SubCatId = @p1 AND ChildCatId = @p2", ProductCatId, SubProductId, SubSubProductId);
        }

        public static ProcStatus UpdateCategorydal(int catId, string categoryname, string CatType, bool IsActive, SqlConnection conn)
        {
            // catId is @p0 and is used only in the WHERE; retVal 0 means no category had that id
            // and nothing changed.
            return SqlRunner.Execute(conn, "UPDATE ProductCategory SET CatName = @p1, CatType = @p2, IsActive = @p3 WHERE CatId = @p0", catId, categoryname, CatType, IsActive);
        }

        public static ProcStatus DeleteCategorydal(int catId, int adminId, SqlConnection conn)
        {
            return SqlRunner.Execute(conn, "DELETE FROM ProductCategory WHERE CatId = @p0", catId);
        }

        public static ProcStatus UpdateSubCategorydal(int adminid, int catId, int SubCatId, string categoryname, string CatType, bool IsActive, SqlConnection conn)
        {
            // adminid is written to UpdatedBy, while catId and SubCatId (@p1 and @p2) only select
            // the row; a wrong pair gives retVal 0.
            return SqlRunner.Execute(conn, "UPDATE SubProductCategory SET UpdatedBy = @p0, SubCatName = @p3, CatType = @p4, IsActive = @p5 WHERE CatId = @p1 AND SubCatId = @p2", adminid, catId, SubCatId, categoryname, CatType, IsActive);
        }

        public static ProcStatus DeleteSubCategorydal(int adminId, int catId, int SubCatId, SqlConnection conn)
        {
            // Deletes by the category and sub-category pair; retVal is the number of rows removed.
            return SqlRunner.Execute(conn, "DELETE FROM SubProductCategory WHERE CatId = @p0 AND SubCatId = @p1", catId, SubCatId);
        }

        public static ProcStatus UpdateSubSubCategorydal(int adminid, int catId, int SubCatId, int SubSubCatId, string categoryname, string CatType, bool IsActive, SqlConnection conn)
        {
            // Same pattern one level down: UpdatedBy takes adminid, and all three ids must match.
            return SqlRunner.Execute(conn, "UPDATE ChildProductCategory SET UpdatedBy = @p0, ChildCatName = @p4, CatType = @p5, IsActive = @p6 WHERE CatId = @p1 AND SubCatId = @p2 AND ChildCatId = @p3", adminid, catId, SubCatId, SubSubCatId, categoryname, CatType, IsActive);
        }

        public static ProcStatus DeleteSubSubCategorydal(int adminId, int catId, int SubCatId, int SubSubCatId, SqlConnection conn)
        {
            return SqlRunner.Execute(conn, "DELETE FROM ChildProductCategory WHERE CatId = @p0 AND SubCatId = @p1 AND ChildCatId = @p2", catId, SubCatId, SubSubCatId);
        }

        public static ProcStatus UpdatePlandal(int PId, string planName, string Pcommission, string validTill, string PlanAmount, string IsActive, SqlConnection conn)
        {
            // Plan values are bound as strings and converted by the server to the column types; a
            // failed conversion raises a SqlException, which is reported as retVal -1.
            return SqlRunner.Execute(conn, "UPDATE SubscriptionPlan SET PlanName = @p1, Commission = @p2, ValidTill = @p3, Amount = @p4, IsActive = @p5 WHERE PlanId = @p0", PId, planName, Pcommission, validTill, PlanAmount, IsActive);
        }

        public static ProcStatus DeletePlandll(int PlanId, SqlConnection conn)
        {
            // retVal is 1 when the plan existed and was removed, and 0 otherwise.
            return SqlRunner.Execute(conn, "DELETE FROM SubscriptionPlan WHERE PlanId = @p0", PlanId);
        }

        public static ProcStatus loadVariantValueDal(int vatId, SqlConnection conn)
        {
            // Returns the values belonging to one variant, looked up by VariantId.
            return SqlRunner.Query(conn, "SELECT * FROM VariantValue WHERE VariantId = @p0", vatId);
        }
    }
}
