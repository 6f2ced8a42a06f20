/*
 * Stores orders with their lines, checks coupons, records payment transactions, and ties the
 * latest transaction to the latest order. The payment flow relies on call order: confirmOrderDal
 * creates the order, SaveTransactionDal stores the payment, and FinalOrderDal then copies that
 * payment's status onto the customer's newest order.
 */
using System.Data.SqlClient;
using Utility;

namespace GroceryStoredal
{
    public static class manageOrderDal
    {
        /// <summary>
        /// Stores the order dated today and one line per entry of the parallel lists; returns the
        /// new order's id in ds, or the first failure.
        /// </summary>
        public static ProcStatus confirmOrderDal(int CustomerId, int VendorId, string AllProductId, string AllSellingPrice, string AllProQuantity, float cartamount, int totalitem, string couponId, float couponAmount, string paymentmode, string paymentstatus, string orderstatus, float netpayment, int AddressID, string Order_For, SqlConnection conn)
        {
            // OrderDate comes from the server clock, and SCOPE_IDENTITY() supplies the id that
            // AddLines puts in each line's @p0.
            ProcStatus prs = SqlRunner.Query(conn, "INSERT INTO CustomerOrder (CustomerId, VendorId, CartAmount, TotalItem, CouponId, CouponAmount, PaymentMode, PaymentStatus, OrderStatus, NetPayment, AddressId, OrderFor, OrderDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, GETDATE()); SELECT SCOPE_IDENTITY()",
                CustomerId, VendorId, cartamount, totalitem, couponId, couponAmount, paymentmode, paymentstatus, orderstatus, netpayment, AddressID, Order_For);
            // Example: ids "3,9", prices "40,15" and quantities "2,1" add the lines (id, 3, 40, 2)
            // and (id, 9, 15, 1). They run one at a time, so a failing line leaves the order and
            // any earlier lines stored.
            return SqlRunner.AddLines(conn, prs, "INSERT INTO OrderLine (OrderId, ProductId, SellingPrice, Quantity) VALUES (@p0, @p1, @p2, @p3)", AllProductId, AllSellingPrice, AllProQuantity);
        }

        public static ProcStatus GetCouponAmountdal(string Code, int userid, SqlConnection conn)
        {
            // A coupon qualifies when it is active, the current time lies between its start and
            // expiry inclusive, and this customer has used it on fewer than UserCount orders. With
            // UserCount 2, one earlier use still returns the row, but two uses return none.
            return SqlRunner.Query(conn, "SELECT c.CouponId, c.Amount FROM Coupon c WHERE c.CouponCode = @p0 AND c.IsActive = 1 AND GETDATE() BETWEEN c.StartDate AND c.ExpiryDate AND (SELECT COUNT(*) FROM CustomerOrder o WHERE o.CouponId = c.CouponId AND o.CustomerId = @p1) < c.UserCount", Code, userid);
        }

        public static ProcStatus GetMaxTransaction(int userid, SqlConnection conn)
        {
            // The highest TransId counts as the customer's latest transaction.
            return SqlRunner.Query(conn, "SELECT * FROM PaymentTransaction WHERE TransId = (SELECT MAX(TransId) FROM PaymentTransaction WHERE CustomerId = @p0)", userid);
        }

        public static ProcStatus SaveTransactionDal(string mer_txn, string mmp_txn, string amt, string bank_name, string bank_txn, string CardNumber, string date, int CustId, string Name, string Email, string Mobile, int AddressId, string transStatus, SqlConnection conn)
        {
            return SqlRunner.Execute(conn, "INSERT INTO PaymentTransaction (MerTxn, MmpTxn, Amount, BankName, BankTxn, CardNumber, TransDate, CustomerId, Name, Email, Mobile, AddressId, TransStatus) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)",
                mer_txn, mmp_txn, amt, bank_name, bank_txn, CardNumber, date, CustId, Name, Email, Mobile, AddressId, transStatus);
        }

        public static ProcStatus FinalOrderDal(int UserId, SqlConnection conn)
        {
            // The UPDATE returns no result set, so ds.Tables[0] holds the updated order. With no
            // transaction the subquery yields NULL, and PaymentStatus becomes NULL.
            return SqlRunner.Query(conn, "UPDATE CustomerOrder SET PaymentStatus = (SELECT TransStatus FROM PaymentTransaction WHERE TransId = (SELECT MAX(TransId) FROM PaymentTransaction WHERE CustomerId = @p0)) WHERE OrderId = (SELECT MAX(OrderId) FROM CustomerOrder WHERE CustomerId = @p0); "
                + "SELECT * FROM CustomerOrder WHERE OrderId = (SELECT MAX(OrderId) FROM CustomerOrder WHERE CustomerId = @p0)", UserId);
        }

        public static ProcStatus GetCustAddress(int AddId, SqlConnection conn)
        {
            return SqlRunner.Query(conn, "SELECT * FROM CustomerAddress WHERE AddressId = @p0", AddId);
        }
    }
}
