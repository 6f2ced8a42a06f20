// Adds a category and a sub-category, then prints what the category lookups return.
// Usage: dotnet run --project example -- "CONNECTION STRING"
using System;
using System.Data;
using System.Data.SqlClient;
using GroceryStorebll;

SqlConnection conn = new SqlConnection(args[0]);
int catId = Convert.ToInt32(manageCategorybll.addCategorybal("Vegetables", true, conn).ds.Tables[0].Rows[0][0]);
manageCategorybll.addSubCategorybal(catId, "Leafy greens", true, conn);
foreach (DataRow row in manageCategorybll.findproductCategorybal(1, conn).ds.Tables[0].Rows)
    Console.WriteLine("category " + row["CatId"] + ": " + row["CatName"]);
foreach (DataRow row in manageCategorybll.findSubproductCategorybal(catId, conn).ds.Tables[0].Rows)
    Console.WriteLine("  sub-category " + row["SubCatId"] + ": " + row["SubCatName"]);
