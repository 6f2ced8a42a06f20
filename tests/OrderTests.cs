/*
 * Places orders through the business layer and checks their lines, listings, coupon pricing,
 * payments and delivery address. Every order comes from Order. Each test uses its own customer
 * number so that rows left by other tests in the shared database do not mix in.
 */
using System;
using System.Data.SqlClient;
using GroceryStorebll;
using Xunit;

namespace GroceryStore.Tests;

public class OrderTests
{
    readonly SqlConnection conn = StandIn.Connect();

    int Order(int customer, string couponId)
    {
        // Orders two products: 21 at 40 for quantity 1 and 22 at 25 for quantity 3, totalling 40 +
        // 75 = 115. The same number goes in as both of the first two arguments, and callers pass
        // "0" as couponId when no coupon is used.
        return StandIn.Id(ManageOrderBal.ConfirmOrderbal(customer, customer, "21,22", "40,25", "1,3", 115, 4, couponId, 0, "COD", "Pending", "Placed", 115, 1, "self", conn));
    }

    [Fact]
    public void OrderOfTwoProductsIsStoredWithItsLines()
    {
        // Two products give two order lines.
        Assert.Equal(2, StandIn.Owner("SELECT COUNT(*) FROM OrderLine WHERE OrderId = " + Order(9001, "0")));
    }

    [Fact]
    public void OrdersAreListedForTheirVendorAndCustomer()
    {
        Order(9006, "0");
        Assert.Equal(2, ManageProductbll.showordertoCustomerbal(9006, conn).retVal);
        Assert.Equal(2, ManageProductbll.showordertoVendorbal(9006, conn).retVal);
    }

    [Fact]
    public void CouponPricesUntilTheUserHasUsedItUpAndNeverPastExpiry()
    {
        // ONCE is valid from yesterday to tomorrow with a use count of 1; OLD ended yesterday.
        int coupon = StandIn.Id(AdminProfilebll.AddCouponbal(1, "ONCE", "", 30, 1, "0", DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), "1", conn));
        AdminProfilebll.AddCouponbal(1, "OLD", "", 30, 5, "0", DateTime.Now.AddDays(-9), DateTime.Now.AddDays(-1), "1", conn);
        Assert.Equal(30, ManageOrderBal.GetCouponAmountbal("ONCE", 9002, conn).ds.Tables[0].Rows[0]["Amount"]);
        Order(9002, coupon.ToString());
        // After 9002 orders with the coupon, pricing it gives 0 rows for 9002, yet 9003 can still
        // price it.
        Assert.Equal(0, ManageOrderBal.GetCouponAmountbal("ONCE", 9002, conn).retVal);
        Assert.Equal(1, ManageOrderBal.GetCouponAmountbal("ONCE", 9003, conn).retVal);
        Assert.Equal(0, ManageOrderBal.GetCouponAmountbal("OLD", 9003, conn).retVal);
    }

    [Fact]
    public void LatestPaymentFinalisesTheNewestOrder()
    {
        Order(9004, "0");
        int newest = Order(9004, "0");
        Assert.Equal(1, ManageOrderBal.SaveTransDatabal("m1", "g1", "115", "Bank", "b1", "4111", "2026-12-14", 9004, "Asha", "a@x.in", "98", 1, "Failed", conn).retVal);
        ManageOrderBal.SaveTransDatabal("m2", "g2", "115", "Bank", "b2", "4111", "2026-12-14", 9004, "Asha", "a@x.in", "98", 1, "Success", conn);
        // Of a failed payment and a later successful one, the later one, m2, is returned.
        Assert.Equal("m2", ManageOrderBal.GetTransIdbal(9004, conn).ds.Tables[0].Rows[0]["MerTxn"]);
        var order = ManageOrderBal.FinalOrderBal(9004, conn).ds.Tables[0].Rows[0];
        Assert.Equal((newest, "Success"), ((int)order["OrderId"], (string)order["PaymentStatus"]));
    }

    [Fact]
    public void DeliveryAddressIsReadBack()
    {
        UserProfilebll.NewAddressBal(9005, "Home", "7 Park St", "", "", "", "", "411006", "", conn);
        int address = (int)UserProfilebll.RetreiveCustomerPrifilebll(9005, conn).ds.Tables[1].Rows[0]["AddressId"];
        Assert.Equal("7 Park St", ManageOrderBal.getAddressBal(address, conn).ds.Tables[0].Rows[0]["AddFirst"]);
    }
}
