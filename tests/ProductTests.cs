/*
 * Adds catalogue products and vendor offers through the business layer and checks the browse,
 * search and edit calls by the sum of the selling prices each returns. Product files every item
 * under 801 and 803 with a chosen subcategory and visibility. Vendor inserts a vendor with a zip
 * straight into the database.
 */
using System;
using System.Data.SqlClient;
using GroceryStorebll;
using Xunit;

namespace GroceryStore.Tests;

public class ProductTests
{
    readonly SqlConnection conn = StandIn.Connect();

    int Product(int sub, string name, string brand, bool visible)
    {
        return GstoreBal.InsertNewrProductbll(801, sub, 803, name, "", "a.jpg", brand, "", "500", "", "", "", "Weight", "1", "kg", visible, "", 5, conn);
    }

    int Vendor(string zip)
    {
        return Convert.ToInt32(StandIn.Owner("INSERT INTO Vendor (Zip, IsActive) VALUES ('" + zip + "', 1); SELECT SCOPE_IDENTITY()"));
    }

    // The sum of the selling prices tells which offers came back.
    object Sum(Utility.ProcStatus prs)
    {
        return prs.ds.Tables[0].Compute("SUM(SellingPrice)", "");
    }

    [Fact]
    public void CatalogueProductIsAddedListedAndEdited()
    {
        int id = Product(811, "Cashews", "Nutty", true);
        // Product's last argument is 5; querying with 5 finds the product, and querying with 6
        // finds nothing.
        Assert.Equal(id, StandIn.Id(ManageProductbll.RetrieveAllProductBal(5, "801", "811", "803", conn)));
        Assert.Equal(0, ManageProductbll.RetrieveAllProductBal(6, "801", "811", "803", conn).retVal);
        Assert.Equal(1, ManageProductbll.UpdateAllProductbal(9, id, "Cashews", "W320", "Nutty", "", "640", "Weight", "kg", "1", "a.jpg", "b.jpg", "0", "", "", conn).retVal);
        Assert.Equal("b.jpg", StandIn.Owner("SELECT ImageUrl2 FROM Product WHERE UpdatedBy = 9 AND ProductId = " + id));
    }

    [Fact]
    public void PincodeIsFoundOnlyWhereServed()
    {
        StandIn.Owner("INSERT INTO Pincode (Pincode, AreaName) VALUES ('411001', 'Camp')");
        Assert.Equal(1, GstoreBal.FindPincodebal("411001", conn).retVal);
        Assert.Equal(0, GstoreBal.FindPincodebal("999999", conn).retVal);
    }

    [Fact]
    public void EachBrowseReturnsExactlyItsOwnOffers()
    {
        int pune = Vendor("411001"), blr = Vendor("560001");
        int alphonso = Product(802, "Alphonso mango", "Ratna", true), kesar = Product(802, "Kesar mango", "Gir", true);
        // The sixth argument is the selling price that Sum adds. The offers are: pune Alphonso
        // 100, Kesar 300, Hidden 50 (not visible), pulp 200 (subcategory 812) and blr Alphonso
        // 150.
        Assert.Equal(1, ManageProductbll.addProductByVendor(pune, alphonso, "", "500", "400", "100", "g1", conn).retVal);
        ManageProductbll.addProductByVendor(pune, kesar, "", "500", "200", "300", "g1", conn);
        ManageProductbll.addProductByVendor(pune, Product(802, "Hidden", "Gir", false), "", "500", "450", "50", "g1", conn);
        ManageProductbll.addProductByVendor(pune, Product(812, "Mango pulp", "Gir", true), "", "500", "300", "200", "g1", conn);
        ManageProductbll.addProductByVendor(blr, alphonso, "", "500", "350", "150", "g2", conn);

        // 100 + 300 + 150 is every visible subcategory 802 offer from both vendors.
        Assert.Equal(550.0, Sum(ManageProductbll.loadProductByCategorybal(801, 802, 803, conn)));
        // Across subcategories, only 150 and 200 lie within 120 to 250, giving 350.
        Assert.Equal(350.0, Sum(ManageProductbll.loadProductByPricebal(801, 120, 250, conn)));
        // Only pune's visible 802 offers count: 100 + 300.
        Assert.Equal(400.0, Sum(ManageProductbll.loadProductByPincodebal(801, 802, 803, "411001", 0, 1000, conn)));
        // Gir under 802 in 411001 leaves only Kesar, at 300, because Hidden is not visible.
        Assert.Equal(300.0, Sum(ManageProductbll.loadProductByBrandnamebal(801, 802, 803, "411001", 1000, 0, "Gir", conn)));
        Assert.Equal(150.0, Sum(ManageProductbll.searchProductbll("Alphonso", "560001", conn)));
        // Kesar is offered only under 411001, so a 560001 search finds no row.
        Assert.Equal(0, ManageProductbll.searchProductbll("Kesar", "560001", conn).retVal);

        Assert.Equal(3, ManageProductbll.RetrieveAllVendorProductBal(blr, 801, 802, 803, conn).retVal);
        Assert.Equal(150.0, Sum(ManageProductbll.RetrieveAllVendorProductBal(blr, 801, 802, 803, conn)));
        Assert.Equal(4, ManageProductbll.ManageVendorProduct(pune, conn).retVal);
        Assert.Equal(1, ManageProductbll.UpdateVendorProduct(pune, alphonso, "90", "410", "sale", conn).retVal);
        // Pune's Alphonso now sells at 90, so the sum drops from 400 to 90 + 300 = 390.
        Assert.Equal(390.0, Sum(ManageProductbll.loadProductByPincodebal(801, 802, 803, "411001", 0, 1000, conn)));
    }

    [Fact]
    public void WorkbookRowsBelowTheHeaderAreImported()
    {
        // Two data rows sit under the header; a statement that fails gives -1.
        Assert.Equal(2, ManageProductbll.UploadProductExcelbal("products.xlsx", ".xlsx", "Yes", "INSERT INTO Product (ProductName, Brand, MRP, AdminId) VALUES (@p0, @p1, @p2, 77)", "Products", conn));
        Assert.Equal(85.5, StandIn.Owner("SELECT MRP FROM Product WHERE AdminId = 77 AND Brand = 'Tetley'"));
        Assert.Equal(-1, ManageProductbll.UploadProductExcelbal("products.xlsx", ".xlsx", "Yes", "INSERT INTO Nowhere VALUES (@p0)", "Products", conn));
    }
}
