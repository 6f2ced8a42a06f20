/*
 * Reads products and vendor offers filtered by category path, price, pincode, brand or name, and
 * lists orders for a vendor or a customer. It also writes vendor offers and product edits. Queries
 * are built from shared SQL prefixes that end mid-clause, so each method appends only its own
 * condition and binds its values in @p order. Rows of an Excel sheet can be fed one by one into
 * any caller-supplied statement.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using ExcelDataReader;
using Utility;

namespace GroceryStoredal
{
    public static class ManageProductdll
    {
        // Offers on visible products, with their product and vendor; callers add the conditions.
        const string Offers = "SELECT o.*, p.Brand, p.ImageUrl, v.Zip FROM VendorProduct o JOIN Product p ON p.ProductId = o.ProductId JOIN Vendor v ON v.VendorId = o.VendorId WHERE p.Visible = 1 AND ";
        const string InPath = "p.CatId = @p0 AND p.SubCatId = @p1 AND p.ChildCatId = @p2";
        /// <summary>
        /// Ends with "WHERE o.", so the caller appends a CustomerOrder column test. The result has
        /// one row per order line, and ProductName is null where no Product row matches.
        /// </summary>
        const string Orders = "SELECT o.OrderId, o.CustomerId, o.VendorId, o.OrderDate, o.OrderStatus, o.PaymentStatus, o.NetPayment, l.ProductId, p.ProductName, l.SellingPrice, l.Quantity FROM CustomerOrder o JOIN OrderLine l ON l.OrderId = o.OrderId LEFT JOIN Product p ON p.ProductId = l.ProductId WHERE o.";

        /// <summary>
        /// Runs CommandText once per row of the sheet named tablename, the row's cells bound as
        /// @p0, @p1, ...; the first row is skipped when isHDR is "Yes". Returns the rows written,
        /// or -1 when a row failed.
        /// </summary>
        public static int UploadProductExceldal(string FilePath, string Extension, string isHDR, string CommandText, string tablename, SqlConnection conn)
        {
            // ExcelDataReader needs these legacy code-page encodings to read .xls files outside
            // .NET Framework.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            int written = 0;
            // The extension picks the reader: "xls" or ".xls" in any case uses the binary reader,
            // and anything else uses the Open XML reader.
            using (FileStream file = File.OpenRead(FilePath))
            using (IExcelDataReader reader = Extension.TrimStart('.').Equals("xls", StringComparison.OrdinalIgnoreCase) ? ExcelReaderFactory.CreateBinaryReader(file) : ExcelReaderFactory.CreateOpenXmlReader(file))
                do
                {
                    // A continue inside the do-while jumps to the NextResult test, so sheets with
                    // other names are passed over; with no matching sheet the method returns 0.
                    if (reader.Name != tablename)
                        continue;
                    // skip is true only for the first Read, and only when isHDR is exactly "Yes";
                    // the increment clears it, so a sheet holding a header and three rows runs
                    // three statements.
                    for (bool skip = isHDR == "Yes"; reader.Read(); skip = false)
                    {
                        if (skip)
                            continue;
                        object[] cells = new object[reader.FieldCount];
                        for (int i = 0; i < cells.Length; i++)
                            cells[i] = reader.GetValue(i);
                        // Empty cells come back null and are bound as DBNull.Value by SqlRunner.
                        ProcStatus prs = SqlRunner.Execute(conn, CommandText, cells);
                        // Rows already executed stay in the database when a later row fails.
                        if (prs.retVal < 0)
                            return -1;
                        written += prs.retVal;
                    }
                } while (reader.NextResult());
            return written;
        }

        public static ProcStatus loadProductByCategorydal(int CatId, int SubCatId, int SubSubCatId, SqlConnection conn)
        {
            return SqlRunner.Query(conn, Offers + InPath, CatId, SubCatId, SubSubCatId);
        }

        public static ProcStatus loadProductByPricedal(int CatId, int start, int end, SqlConnection conn)
        {
            // BETWEEN includes both ends: start 10 and end 50 match prices 10 through 50, while a
            // start above the end matches nothing.
            return SqlRunner.Query(conn, Offers + "p.CatId = @p0 AND o.SellingPrice BETWEEN @p1 AND @p2", CatId, start, end);
        }

        public static ProcStatus loadProductByBrandNamedal(int CatId, int subCatId, int subsubCatId, string pin, int max, int min, string brand, SqlConnection conn)
        {
            // max binds @p4 and min binds @p5, so the range reads from min to max. The offer must
            // also be in the path, come from a vendor with that Zip, and be of that exact brand.
            return SqlRunner.Query(conn, Offers + InPath + " AND v.Zip = @p3 AND o.SellingPrice BETWEEN @p5 AND @p4 AND p.Brand = @p6", CatId, subCatId, subsubCatId, pin, max, min, brand);
        }

        public static ProcStatus loadProductByPincodeDal(int CatId, int SubCatId, int SubSubCatId, string pincode, int mini, int maxi, SqlConnection conn)
        {
            return SqlRunner.Query(conn, Offers + InPath + " AND v.Zip = @p3 AND o.SellingPrice BETWEEN @p4 AND @p5", CatId, SubCatId, SubSubCatId, pincode, mini, maxi);
        }

        public static ProcStatus searchproductdll(string tosearch, string Pincode, SqlConnection conn)
        {
            // The term is wrapped in %, so it matches anywhere in the name; an empty term matches
            // every visible product in that pincode.
            return SqlRunner.Query(conn, Offers + "p.ProductName LIKE @p0 AND v.Zip = @p1", "%" + tosearch + "%", Pincode);
        }

        public static ProcStatus RetrieveAllProductdal(int adminId, string Pid, string SPId, string SSPId, SqlConnection conn)
        {
            // adminId goes last as @p3 because InPath fixes @p0 to @p2; the ids arrive as strings
            // and are compared by the server.
            return SqlRunner.Query(conn, "SELECT * FROM Product p WHERE p.AdminId = @p3 AND " + InPath, Pid, SPId, SSPId, adminId);
        }

        public static ProcStatus RetrieveAllVendorProductdal(int vendorId, int Pid, int SPId, int SSPId, SqlConnection conn)
        {
            // The vendor test sits in the LEFT JOIN, so every product in the path is listed, with
            // OfferId, Discount and SellingPrice null where this vendor has no offer.
            return SqlRunner.Query(conn, "SELECT p.*, o.OfferId, o.Discount, o.SellingPrice FROM Product p LEFT JOIN VendorProduct o ON o.ProductId = p.ProductId AND o.VendorId = @p3 WHERE " + InPath, Pid, SPId, SSPId, vendorId);
        }

        public static ProcStatus showordertoVendordal(int vendorId, SqlConnection conn)
        {
            return SqlRunner.Query(conn, Orders + "VendorId = @p0", vendorId);
        }

        public static ProcStatus showordertoCustomerdal(int custid, SqlConnection conn)
        {
            return SqlRunner.Query(conn, Orders + "CustomerId = @p0", custid);
        }

        public static ProcStatus addProductByVendordal(int vendorId, int ProductId, string Productname, string Mrp, string discount, string sellingprice, string gId, SqlConnection conn)
        {
            return SqlRunner.Execute(conn, "INSERT INTO VendorProduct (VendorId, ProductId, ProductName, MRP, Discount, SellingPrice, GId) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                vendorId, ProductId, Productname, Mrp, discount, sellingprice, gId);
        }

        /// <summary>
        /// ProStatus is the product's visibility; adminId is stored as the admin who changed it.
        /// </summary>
        public static ProcStatus UpdateAllProductdal(int adminId, int P_Id, string ProName, string Prodesc, string Brand, string Model, string MRP, string VariName, string VarUnit, string VarValue, string Url1, string url2, string ProStatus, string FeatTitle, string FeatDesc, SqlConnection conn)
        {
            return SqlRunner.Execute(conn, "UPDATE Product SET UpdatedBy = @p0, ProductName = @p2, ProductDesc = @p3, Brand = @p4, Model = @p5, MRP = @p6, VariantName = @p7, VariantUnit = @p8, VariantValue = @p9, ImageUrl = @p10, ImageUrl2 = @p11, Visible = @p12, FeatureTitle = @p13, FeatureDesc = @p14 WHERE ProductId = @p1",
                adminId, P_Id, ProName, Prodesc, Brand, Model, MRP, VariName, VarUnit, VarValue, Url1, url2, ProStatus, FeatTitle, FeatDesc);
        }

        public static ProcStatus ManageVendorProductdal(int vendorId, SqlConnection conn)
        {
            // Unlike Offers, this has no Visible test, so hidden products appear in the vendor's
            // own list.
            return SqlRunner.Query(conn, "SELECT o.*, p.Brand, p.ImageUrl FROM VendorProduct o JOIN Product p ON p.ProductId = o.ProductId WHERE o.VendorId = @p0", vendorId);
        }

        public static ProcStatus UpdateVendorProductdal(int vendorid, int Pid, string sellingprice, string discount, string commnt, SqlConnection conn)
        {
            // The offer is found by the vendor and product pair; retVal is 0 when that vendor has
            // no offer for the product.
            return SqlRunner.Execute(conn, "UPDATE VendorProduct SET SellingPrice = @p2, Discount = @p3, Comment = @p4 WHERE VendorId = @p0 AND ProductId = @p1", vendorid, Pid, sellingprice, discount, commnt);
        }
    }
}
