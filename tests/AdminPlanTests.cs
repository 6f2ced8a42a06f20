using System;
using GroceryStorebll;
using Xunit;

namespace GroceryStore.Tests
{
    public class AdminPlanTests
    {
        [Fact]
        public void AdminLogsInOnlyWithTheRightPassword()
        {
            StandIn.Owner("INSERT INTO AdminProfile (LoginId, Password) VALUES ('boss', 'secret')");
            Assert.Equal("boss", AdminProfilebll.VerifyAdminProfilebll("boss", "secret", StandIn.Connect()).ds.Tables[0].Rows[0]["LoginId"]);
            Assert.Equal(0, AdminProfilebll.VerifyAdminProfilebll("boss", "guess", StandIn.Connect()).retVal);
        }

        [Fact]
        public void ContactAndInviteMessagesAreStoredWithTheirDate()
        {
            Assert.Equal(1, AdminProfilebll.ContactUSbll("Ann", "ann@x.in", "98765", "Late delivery", StandIn.Connect()).retVal);
            Assert.Equal(1, StandIn.Owner("SELECT COUNT(*) FROM ContactUs WHERE Feedback = 'Late delivery' AND ContactDate IS NOT NULL"));
            Assert.Equal(1, AdminProfilebll.Invitefriendbal("Ann", "ann@x.in", "Bob", "bob@x.in", "Try it", StandIn.Connect()).retVal);
            Assert.Equal(1, StandIn.Owner("SELECT COUNT(*) FROM InviteFriend WHERE FriendEmail = 'bob@x.in' AND InviteDate IS NOT NULL"));
        }

        [Fact]
        public void CouponIsStoredWithEveryField()
        {
            int id = StandIn.Id(AdminProfilebll.AddCouponbal(1, "SAVE5", "Five off", 5, 2, "0", new DateTime(2026, 1, 1), new DateTime(2027, 1, 1), "1", StandIn.Connect()));
            Assert.Equal("SAVE5|Five off|5|2|0|1|2027", StandIn.Owner("SELECT CouponCode || '|' || CouponDesc || '|' || Amount || '|' || UserCount || '|' || IsCombined || '|' || IsActive || '|' || SUBSTR(ExpiryDate, 1, 4) FROM Coupon WHERE CouponId = " + id));
        }

        [Fact]
        public void PlanIsCreatedEditedAndDeleted()
        {
            int plan = StandIn.Id(ManagePlanSubscriptionbll.createPlanbll("Silver", "499", "4", 1, StandIn.Connect()));
            Assert.Equal(1, AdminProfilebll.UpdatePlanbal(plan, "Gold", "5", "2030-01-01", "999", "0", StandIn.Connect()).retVal);
            Assert.Equal("Gold|999.0|5.0|0", StandIn.Owner("SELECT PlanName || '|' || Amount || '|' || Commission || '|' || IsActive FROM SubscriptionPlan WHERE PlanId = " + plan));
            Assert.Equal(1, AdminProfilebll.DeletePlanBal(plan, StandIn.Connect()).retVal);
            Assert.Equal(0, AdminProfilebll.DeletePlanBal(plan, StandIn.Connect()).retVal);
        }

        [Fact]
        public void SubscriptionIsValidOnlyWhileItsPlanIsActiveAndCurrent()
        {
            var conn = StandIn.Connect();
            int current = StandIn.Id(ManagePlanSubscriptionbll.createPlanbll("Current", "100", "2", 1, conn));
            int expired = StandIn.Id(ManagePlanSubscriptionbll.createPlanbll("Expired", "100", "2", 1, conn));
            int inactive = StandIn.Id(ManagePlanSubscriptionbll.createPlanbll("Inactive", "100", "2", 1, conn));
            AdminProfilebll.UpdatePlanbal(current, "Current", "2", DateTime.Now.AddDays(30).ToString("yyyy-MM-dd"), "100", "1", conn);
            AdminProfilebll.UpdatePlanbal(expired, "Expired", "2", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"), "100", "1", conn);
            AdminProfilebll.UpdatePlanbal(inactive, "Inactive", "2", DateTime.Now.AddDays(30).ToString("yyyy-MM-dd"), "100", "0", conn);
            Assert.Equal(1, ManagePlanSubscriptionbll.ApplySubscriptionbll(501, current, conn).retVal);
            ManagePlanSubscriptionbll.ApplySubscriptionbll(502, expired, conn);
            ManagePlanSubscriptionbll.ApplySubscriptionbll(503, inactive, conn);

            Assert.Equal("Current", ManagePlanSubscriptionbll.verifyVendorSubscriptionbll(501, conn).ds.Tables[0].Rows[0]["PlanName"]);
            Assert.Equal(0, ManagePlanSubscriptionbll.verifyVendorSubscriptionbll(502, conn).retVal);
            Assert.Equal(0, ManagePlanSubscriptionbll.verifyVendorSubscriptionbll(503, conn).retVal);
        }

        [Fact]
        public void VendorChangesPlan()
        {
            var conn = StandIn.Connect();
            int first = StandIn.Id(ManagePlanSubscriptionbll.createPlanbll("First", "10", "1", 1, conn));
            int second = StandIn.Id(ManagePlanSubscriptionbll.createPlanbll("Second", "20", "1", 1, conn));
            ManagePlanSubscriptionbll.ApplySubscriptionbll(504, first, conn);
            Assert.Equal(1, ManagePlanSubscriptionbll.UpdateVendorSubscriptionbll(504, second, conn).retVal);
            Assert.Equal(second, ManagePlanSubscriptionbll.verifyVendorSubscriptionbll(504, conn).ds.Tables[0].Rows[0]["PlanId"]);
        }

        [Fact]
        public void BasketOfferIsReadBackWithItsItems()
        {
            var conn = StandIn.Connect();
            int basket = StandIn.Id(ManagePlanSubscriptionbll.CreateBasketOfferBal(7, "Breakfast", "11,12", "20,30", "1,2", "20,15", 50, 5, 45, conn));
            var prs = ManagePlanSubscriptionbll.RetrieveBasketOfferBal(basket, conn);
            Assert.Equal("Breakfast", prs.ds.Tables[0].Rows[0]["BasketName"]);
            Assert.Equal(2, prs.ds.Tables[1].Rows.Count);
            Assert.Equal((12, 30.0, 2), ((int)prs.ds.Tables[1].Rows[1]["ProductId"], (double)prs.ds.Tables[1].Rows[1]["SellingPrice"], (int)prs.ds.Tables[1].Rows[1]["Quantity"]));
        }
    }
}
