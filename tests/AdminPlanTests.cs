/*
 * Covers admin login, contact and invite messages, plan edit and deletion, vendor subscriptions
 * and basket offers through the business layer. Plan builds each plan in two steps: it creates the
 * plan, then updates it so that its end date and active flag can be set. Subscriptions are then
 * checked against those two fields.
 */
using System;
using System.Data.SqlClient;
using GroceryStorebll;
using Xunit;

namespace GroceryStore.Tests;

public class AdminPlanTests
{
    readonly SqlConnection conn = StandIn.Connect();

    [Fact]
    public void AdminLogsInOnlyWithTheRightPassword()
    {
        // The admin row is inserted directly, on a connection of its own.
        StandIn.Owner("INSERT INTO AdminProfile (LoginId, Password) VALUES ('boss', 'secret')");
        Assert.Equal(1, AdminProfilebll.VerifyAdminProfilebll("boss", "secret", conn).retVal);
        Assert.Equal(0, AdminProfilebll.VerifyAdminProfilebll("boss", "guess", conn).retVal);
    }

    [Fact]
    public void ContactAndInviteMessagesAreStored()
    {
        Assert.Equal(1, AdminProfilebll.ContactUSbll("Ann", "ann@x.in", "98765", "Late delivery", conn).retVal);
        Assert.Equal(1, AdminProfilebll.Invitefriendbal("Ann", "ann@x.in", "Bob", "bob@x.in", "Try it", conn).retVal);
    }

    /// <summary>
    /// Creates a Silver plan, then renames it Gold with the given yyyy-MM-dd end date and "1" or
    /// "0" flag. The update must change exactly one row.
    /// </summary>
    int Plan(string validTill, string isActive)
    {
        int plan = StandIn.Id(ManagePlanSubscriptionbll.createPlanbll("Silver", "499", "4", 1, conn));
        Assert.Equal(1, AdminProfilebll.UpdatePlanbal(plan, "Gold", "5", validTill, "999", isActive, conn).retVal);
        return plan;
    }

    [Fact]
    public void PlanIsDeleted()
    {
        int plan = Plan("2030-01-01", "1");
        Assert.Equal(1, AdminProfilebll.DeletePlanBal(plan, conn).retVal);
        // A second delete of the same id finds nothing, so it reports 0 rows.
        Assert.Equal(0, AdminProfilebll.DeletePlanBal(plan, conn).retVal);
    }

    [Fact]
    public void SubscriptionIsValidOnlyWhileItsPlanIsActiveAndCurrent()
    {
        string future = DateTime.Now.AddDays(30).ToString("yyyy-MM-dd");
        // The three plans differ only in end date and flag: current runs 30 days on and is active,
        // inactive has flag 0, and expired ended yesterday.
        int current = Plan(future, "1"), inactive = Plan(future, "0"), expired = Plan(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"), "1");
        Assert.Equal(1, ManagePlanSubscriptionbll.ApplySubscriptionbll(501, current, conn).retVal);
        // These results are not asserted; the verifies below show that neither subscription counts
        // as valid.
        ManagePlanSubscriptionbll.ApplySubscriptionbll(502, expired, conn);
        ManagePlanSubscriptionbll.ApplySubscriptionbll(503, inactive, conn);
        Assert.Equal(current, ManagePlanSubscriptionbll.verifyVendorSubscriptionbll(501, conn).ds.Tables[0].Rows[0]["PlanId"]);
        Assert.Equal(0, ManagePlanSubscriptionbll.verifyVendorSubscriptionbll(502, conn).retVal);
        Assert.Equal(0, ManagePlanSubscriptionbll.verifyVendorSubscriptionbll(503, conn).retVal);

        Assert.Equal(1, ManagePlanSubscriptionbll.UpdateVendorSubscriptionbll(502, current, conn).retVal);
        Assert.Equal(1, ManagePlanSubscriptionbll.verifyVendorSubscriptionbll(502, conn).retVal);
    }

    [Fact]
    public void BasketOfferIsReadBackWithItsItems()
    {
        // Four comma-separated lists of two entries each. The items table comes back with two
        // rows, and the second row's Quantity, 2, matches the second entry of the third list.
        int basket = StandIn.Id(ManagePlanSubscriptionbll.CreateBasketOfferBal(7, "Breakfast", "11,12", "20,30", "1,2", "20,15", 50, 5, 45, conn));
        var tables = ManagePlanSubscriptionbll.RetrieveBasketOfferBal(basket, conn).ds.Tables;
        Assert.Equal("Breakfast", tables[0].Rows[0]["BasketName"]);
        Assert.Equal(2, tables[1].Rows.Count);
        Assert.Equal(2, tables[1].Rows[1]["Quantity"]);
    }
}
