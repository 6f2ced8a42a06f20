/*
 * Walks a category, its subcategory and its child category through add, find, edit and delete in
 * the business layer, and loads one variant's values. Each level is addressed by the ids of the
 * levels above it, and deletion goes child first.
 */
using System.Data.SqlClient;
using GroceryStorebll;
using Xunit;

namespace GroceryStore.Tests;

public class CategoryTests
{
    readonly SqlConnection conn = StandIn.Connect();

    [Fact]
    public void ThreeLevelsAreAddedFoundEditedAndDeleted()
    {
        int cat = StandIn.Id(manageCategorybll.addCategorybal("Fruit", true, conn));
        int sub = StandIn.Id(manageCategorybll.addSubCategorybal(cat, "Citrus", true, conn));
        int child = StandIn.Id(manageCategorybll.addSubSubCategorybal(cat, sub, "Lemons", true, conn));
        // The database is shared with other tests, so the Fruit row is picked out by name and must
        // appear exactly once.
        Assert.Single(manageCategorybll.findproductCategorybal(7, conn).ds.Tables[0].Select("CatName = 'Fruit'"));
        Assert.Equal("Citrus", manageCategorybll.findSubproductCategorybal(cat, conn).ds.Tables[0].Rows[0]["SubCatName"]);
        Assert.Equal("Lemons", manageCategorybll.findChildCategorybal(cat, sub, conn).ds.Tables[0].Rows[0]["ChildCatName"]);

        Assert.Equal(1, manageCategorybll.UpdateCategorybal(cat, "Fresh fruit", "food", false, conn).retVal);
        // The first argument is stored as UpdatedBy and is read back as 3 in the next line.
        Assert.Equal(1, manageCategorybll.UpdateSubCategorybal(3, cat, sub, "Sour", "food", true, conn).retVal);
        Assert.Equal(3, manageCategorybll.findSubproductCategoryEditbal(cat, sub, conn).ds.Tables[0].Rows[0]["UpdatedBy"]);
        Assert.Equal(1, manageCategorybll.UpdateSubSubCategorybal(4, cat, sub, child, "Limes", "food", false, conn).retVal);
        Assert.Equal("Limes", manageCategorybll.findSubSubCategorybal(cat, sub, child, conn).ds.Tables[0].Rows[0]["ChildCatName"]);

        Assert.Equal(1, manageCategorybll.DeleteSubSubCategorybal(1, cat, sub, child, conn).retVal);
        Assert.Equal(1, manageCategorybll.DeleteSubCategorybal(1, cat, sub, conn).retVal);
        Assert.Equal(1, manageCategorybll.DeleteCategorybal(cat, 1, conn).retVal);
        // Once the subcategory is deleted, finding it gives 0 rows.
        Assert.Equal(0, manageCategorybll.findSubproductCategoryEditbal(cat, sub, conn).retVal);
    }

    [Fact]
    public void VariantValuesOfOneVariantAreLoaded()
    {
        // Values for two variants are inserted, so the lookup for 41 must return 500 g first and
        // not the value for 42.
        StandIn.Owner("INSERT INTO VariantValue (VariantId, VarValue) VALUES (41, '500 g'); INSERT INTO VariantValue (VariantId, VarValue) VALUES (42, '1 l')");
        Assert.Equal("500 g", manageCategorybll.loadvariantvaluebal(41, conn).ds.Tables[0].Rows[0]["VarValue"]);
    }
}
