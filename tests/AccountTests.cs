using System.Data.SqlClient;
using GroceryStorebll;
using Xunit;

namespace GroceryStore.Tests;

public class AccountTests
{
    /// <summary>
    /// Each test instance gets a new connection that is not opened here and is passed as is to
    /// every call.
    /// </summary>
    readonly SqlConnection conn = StandIn.Connect();

    /// <summary>
    /// Registers with password pw1 and requires exactly one row inserted. It then logs in with the
    /// same pair and takes the first result cell as the new user's id.
    /// </summary>
    int SignUp(string email)
    {
        Assert.Equal(1, UserProfilebll.InsertProfile(email, "pw1", "Asha", "Rao", "98450", "Pune", "411001", "code", conn).retVal);
        return StandIn.Id(UserProfilebll.VerifyProfileBll(email, "pw1", conn));
    }

    [Fact]
    public void CustomerSignsUpAndLogsInOnlyWithTheRightPassword()
    {
        SignUp("asha@x.in");
        // A wrong password finds no row, so retVal is 0 rather than -1, which would mean a failed
        // statement.
        Assert.Equal(0, UserProfilebll.VerifyProfileBll("asha@x.in", "pw2", conn).retVal);
        Assert.Equal(1, UserProfilebll.verifyUserEmailIdbll("asha@x.in", conn).retVal);
        Assert.Equal(0, UserProfilebll.verifyUserEmailIdbll("nobody@x.in", conn).retVal);
    }

    [Fact]
    public void ProfileIsEditedAndShownWithItsOwnAddresses()
    {
        // Two users are made so that one can be shown unable to reach the other's address.
        int user = SignUp("ravi@x.in"), other = SignUp("meena@x.in");
        Assert.Equal(1, UserProfilebll.UpdateCustomerProfileBal(user, "Ravi", "Iyer", "ravi@x.in", "1", "2", "Home", "1 Main Rd", "", "", "", "", "411002", "", conn));
        UserProfilebll.NewAddressBal(user, "Home", "1 Main Rd", "", "", "", "", "411002", "", conn);
        UserProfilebll.NewAddressBal(user, "Office", "9 Hill Rd", "", "", "", "", "411003", "", conn);
        UserProfilebll.NewAddressBal(other, "Home", "5 Lake Rd", "", "", "", "", "411004", "", conn);
        // Addresses are the second table, and the test expects them in the order added, so row 1
        // is Office.
        int office = (int)UserProfilebll.RetreiveCustomerPrifilebll(user, conn).ds.Tables[1].Rows[1]["AddressId"];
        int othersAddress = (int)UserProfilebll.RetreiveCustomerPrifilebll(other, conn).ds.Tables[1].Rows[0]["AddressId"];
        Assert.Equal(1, UserProfilebll.UpdateNewAddressBal(user, office, "Office", "10 Hill Rd", "", "", "", "", "411003", "", conn).retVal);
        // Another user's address id changes nothing: both the edit and the delete below report 0
        // rows.
        Assert.Equal(0, UserProfilebll.UpdateNewAddressBal(user, othersAddress, "Office", "", "", "", "", "", "", "", conn).retVal);
        Assert.Equal(0, UserProfilebll.DeleteCustomerAddressbll(user, othersAddress, conn).retVal);

        var profile = UserProfilebll.RetreiveCustomerPrifilebll(user, conn).ds;
        Assert.Equal("Iyer", profile.Tables[0].Rows[0]["LastName"]);
        Assert.Equal("10 Hill Rd", profile.Tables[1].Rows[1]["AddFirst"]);
        Assert.Equal(1, UserProfilebll.DeleteCustomerAddressbll(user, office, conn).retVal);
    }

    [Fact]
    public void PasswordIsChangedOnlyWithTheOldOneAndRecovered()
    {
        int user = SignUp("kiran@x.in");
        // The old password must match, so a wrong one changes 0 rows and pw1 still works next.
        Assert.Equal(0, UserProfilebll.changePasswordBal(user, "wrong", "pw9", conn).retVal);
        Assert.Equal(1, UserProfilebll.changePasswordBal(user, "pw1", "pw9", conn).retVal);
        // Recovery reads the stored password back, so it now shows pw9.
        Assert.Equal("pw9", ManagePasswordbll.RecoverUserPassword("kiran@x.in", conn).ds.Tables[0].Rows[0]["Password"]);
        Assert.Equal(0, ManagePasswordbll.RecoverUserPassword("nobody@x.in", conn).retVal);
    }

    [Fact]
    public void VendorLogsInOnlyAfterActivatingWithItsCode()
    {
        Assert.Equal(1, VendorProfilebll.InsertVendorProfile("shop@x.in", "vp", "Sunil", "Das", "9000", "", "", "Grocer", "A1B2", conn).retVal);
        Assert.Equal(1, VendorProfilebll.verifyVendorEmailIdbll("shop@x.in", conn).retVal);
        // The vendor cannot log in before activation, and a wrong code activates nothing.
        Assert.Equal(0, VendorProfilebll.VerifyVendorProfilebll("shop@x.in", "vp", conn).retVal);
        Assert.Equal(0, VendorProfilebll.ActivateVendorProfilebll("shop@x.in", "ZZZZ", conn).retVal);
        Assert.Equal(1, VendorProfilebll.ActivateVendorProfilebll("shop@x.in", "A1B2", conn).retVal);
        int vendor = StandIn.Id(VendorProfilebll.VerifyVendorProfilebll("shop@x.in", "vp", conn));

        Assert.Equal(1, VendorProfilebll.UpdateVendorProfileBal("Sunil", "Das", "shop@x.in", "9000", "", "", "", "", "", "", "", "", "", "411005", "", vendor, conn));
        Assert.Equal("411005", VendorProfilebll.RetreiveVendorPrifilebll(vendor, conn).ds.Tables[0].Rows[0]["Zip"]);
    }
}
