/*
 * Creates subscription plans, links vendors to them, checks a vendor's current plan, and stores
 * basket offers with their item rows. Basket creation runs the header insert first and only then
 * the item inserts through SqlRunner.AddLines, which needs the header's new id.
 */
using System.Data.SqlClient;
using Utility;

namespace GroceryStoredal
{
    public static class ManagePlanSubscriptiondll
    {
        /// <summary>
        /// Creates an active plan and returns its id in ds.
        /// </summary>
        public static ProcStatus CreatePlandal(string plname, string amount, string percentage, int adminId, SqlConnection conn)
        {
            // IsActive is written as 1 in the statement itself, so a new plan is active at once.
            return SqlRunner.Query(conn, "INSERT INTO SubscriptionPlan (PlanName, Amount, Commission, IsActive, AdminId) VALUES (@p0, @p1, @p2, 1, @p3); SELECT SCOPE_IDENTITY()", plname, amount, percentage, adminId);
        }

        /// <summary>
        /// A plan without a ValidTill does not expire.
        /// </summary>
        public static ProcStatus verifyVendorSubscriptiondal(int vendorId, SqlConnection conn)
        {
            // retVal 0 means the vendor has no active, unexpired plan; a vendor with several
            // subscription rows can get several rows back.
            return SqlRunner.Query(conn, "SELECT s.*, p.PlanName, p.Amount, p.Commission, p.ValidTill FROM VendorSubscription s JOIN SubscriptionPlan p ON p.PlanId = s.PlanId WHERE s.VendorId = @p0 AND p.IsActive = 1 AND (p.ValidTill IS NULL OR p.ValidTill >= GETDATE())", vendorId);
        }

        public static ProcStatus ApplySubscriptiondal(int vendorId, int PlanId, SqlConnection conn)
        {
            // Each call adds another subscription row rather than replacing an earlier one.
            return SqlRunner.Execute(conn, "INSERT INTO VendorSubscription (VendorId, PlanId, SubscriptionDate) VALUES (@p0, @p1, GETDATE())", vendorId, PlanId);
        }

        /// <summary>
        /// Stores the basket, then one item per entry of the parallel lists; returns the new
        /// basket's id in ds, or the first failure.
        /// </summary>
        public static ProcStatus CreateBasketOfferDal(int VendorId, string BasketName, string AllProductId, string AllSellingPrice, string AllProQuantity, string AllUnitPrice, float totalPrice, float basketdiscount, float basketamount, SqlConnection conn)
        {
            ProcStatus prs = SqlRunner.Query(conn, "INSERT INTO BasketOffer (VendorId, BasketName, TotalPrice, BasketDiscount, BasketAmount) VALUES (@p0, @p1, @p2, @p3, @p4); SELECT SCOPE_IDENTITY()",
                VendorId, BasketName, totalPrice, basketdiscount, basketamount);
            // Example: product ids "4,7", prices "20,35", quantities "1,2" and unit prices
            // "20,17.5" give two item rows, (id, 4, 20, 1, 20) and (id, 7, 35, 2, 17.5).
            return SqlRunner.AddLines(conn, prs, "INSERT INTO BasketOfferItem (BasketId, ProductId, SellingPrice, Quantity, UnitPrice) VALUES (@p0, @p1, @p2, @p3, @p4)",
                AllProductId, AllSellingPrice, AllProQuantity, AllUnitPrice);
        }

        public static ProcStatus RetrieveBasketOfferDal(int BasketId, SqlConnection conn)
        {
            // Both statements bind the same @p0, so the basket lands in ds.Tables[0] and its items
            // in ds.Tables[1]; retVal counts only the basket rows.
            return SqlRunner.Query(conn, "SELECT * FROM BasketOffer WHERE BasketId = @p0; SELECT * FROM BasketOfferItem WHERE BasketId = @p0", BasketId);
        }

        public static ProcStatus UpdateVendorPlanDal(int vendorId, int PlanId, SqlConnection conn)
        {
            // Changes the plan on every subscription row of the vendor. retVal is 0 when the
            // vendor has none yet, so ApplySubscriptiondal must run first.
            return SqlRunner.Execute(conn, "UPDATE VendorSubscription SET PlanId = @p1 WHERE VendorId = @p0", vendorId, PlanId);
        }
    }
}
