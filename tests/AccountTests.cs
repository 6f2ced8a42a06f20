using GroceryStorebll;
using Xunit;

namespace GroceryStore.Tests
{
    public class AccountTests
    {
        static int SignUp(string email)
        {
            Assert.Equal(1, UserProfilebll.InsertProfile(email, "pw1", "Asha", "Rao", "98450", "Pune", "411001", "code", StandIn.Connect()).retVal);
            return StandIn.Id(UserProfilebll.VerifyProfileBll(email, "pw1", StandIn.Connect()));
        }

        [Fact]
        public void CustomerSignsUpAndLogsInOnlyWithTheRightPassword()
        {
            SignUp("asha@x.in");
            Assert.Equal(0, UserProfilebll.VerifyProfileBll("asha@x.in", "pw2", StandIn.Connect()).retVal);
            Assert.Equal(1, UserProfilebll.verifyUserEmailIdbll("asha@x.in", StandIn.Connect()).retVal);
            Assert.Equal(0, UserProfilebll.verifyUserEmailIdbll("nobody@x.in", StandIn.Connect()).retVal);
        }

        [Fact]
        public void ProfileIsEditedAndShownWithItsAddresses()
        {
            var conn = StandIn.Connect();
            int user = SignUp("ravi@x.in"), other = SignUp("meena@x.in");
            Assert.Equal(1, UserProfilebll.UpdateCustomerProfileBal(user, "Ravi", "Iyer", "ravi@x.in", "1", "2", "Home", "1 Main Rd", "", "", "Pune", "MH", "411002", "India", conn));
            UserProfilebll.NewAddressBal(user, "Home", "1 Main Rd", "", "", "Pune", "MH", "411002", "India", conn);
            UserProfilebll.NewAddressBal(user, "Office", "9 Hill Rd", "", "", "Pune", "MH", "411003", "India", conn);
            UserProfilebll.NewAddressBal(other, "Home", "5 Lake Rd", "", "", "Pune", "MH", "411004", "India", conn);
            var addresses = UserProfilebll.RetreiveCustomerPrifilebll(user, conn).ds.Tables[1];
            int office = (int)addresses.Rows[1]["AddressId"];
            Assert.Equal(1, UserProfilebll.UpdateNewAddressBal(user, office, "Office", "10 Hill Rd", "", "", "Pune", "MH", "411003", "India", conn).retVal);
            int othersAddress = (int)UserProfilebll.RetreiveCustomerPrifilebll(other, conn).ds.Tables[1].Rows[0]["AddressId"];
            Assert.Equal(0, UserProfilebll.UpdateNewAddressBal(user, othersAddress, "Office", "taken", "", "", "Pune", "MH", "411003", "India", conn).retVal);

            var profile = UserProfilebll.RetreiveCustomerPrifilebll(user, conn).ds;
            Assert.Equal(("Iyer", "411002"), ((string)profile.Tables[0].Rows[0]["LastName"], (string)profile.Tables[0].Rows[0]["Zip"]));
            Assert.Equal(2, profile.Tables[1].Rows.Count);
            Assert.Equal("10 Hill Rd", profile.Tables[1].Rows[1]["AddFirst"]);

            Assert.Equal(0, UserProfilebll.DeleteCustomerAddressbll(user, othersAddress, conn).retVal);
            Assert.Equal(1, UserProfilebll.RetreiveCustomerPrifilebll(other, conn).ds.Tables[1].Rows.Count);
            Assert.Equal(1, UserProfilebll.DeleteCustomerAddressbll(user, office, conn).retVal);
            Assert.Equal(1, UserProfilebll.RetreiveCustomerPrifilebll(user, conn).ds.Tables[1].Rows.Count);
        }

        [Fact]
        public void PasswordIsChangedOnlyWithTheOldOneAndRecovered()
        {
            int user = SignUp("kiran@x.in");
            Assert.Equal(0, UserProfilebll.changePasswordBal(user, "wrong", "pw9", StandIn.Connect()).retVal);
            Assert.Equal(1, UserProfilebll.changePasswordBal(user, "pw1", "pw9", StandIn.Connect()).retVal);
            Assert.Equal("pw9", ManagePasswordbll.RecoverUserPassword("kiran@x.in", StandIn.Connect()).ds.Tables[0].Rows[0]["Password"]);
            Assert.Equal(0, ManagePasswordbll.RecoverUserPassword("nobody@x.in", StandIn.Connect()).retVal);
        }

        [Fact]
        public void VendorLogsInOnlyAfterActivatingWithItsCode()
        {
            var conn = StandIn.Connect();
            Assert.Equal(1, VendorProfilebll.InsertVendorProfile("shop@x.in", "vp", "Sunil", "Das", "9000", "Pune", "MH", "Grocer", "A1B2", conn).retVal);
            Assert.Equal(1, VendorProfilebll.verifyVendorEmailIdbll("shop@x.in", conn).retVal);
            Assert.Equal(0, VendorProfilebll.VerifyVendorProfilebll("shop@x.in", "vp", conn).retVal);
            Assert.Equal(0, VendorProfilebll.ActivateVendorProfilebll("shop@x.in", "ZZZZ", conn).retVal);
            Assert.Equal(1, VendorProfilebll.ActivateVendorProfilebll("shop@x.in", "A1B2", conn).retVal);
            Assert.Equal(0, VendorProfilebll.VerifyVendorProfilebll("shop@x.in", "bad", conn).retVal);
            int vendor = StandIn.Id(VendorProfilebll.VerifyVendorProfilebll("shop@x.in", "vp", conn));

            Assert.Equal(1, VendorProfilebll.UpdateVendorProfileBal("Sunil", "Das", "shop@x.in", "9000", "", "", "", "", "2 Market St", "", "", "Pune", "MH", "411005", "India", vendor, conn));
            Assert.Equal("411005", VendorProfilebll.RetreiveVendorPrifilebll(vendor, conn).ds.Tables[0].Rows[0]["Zip"]);
        }
    }
}
