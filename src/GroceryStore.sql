-- GroceryStore's schema: run once on a new database.
CREATE TABLE ProductCategory (CatId INT IDENTITY(1,1) PRIMARY KEY, CatName VARCHAR(100), CatType VARCHAR(50), IsActive BIT, UpdatedBy INT);
CREATE TABLE SubProductCategory (SubCatId INT IDENTITY(1,1) PRIMARY KEY, CatId INT, SubCatName VARCHAR(100), CatType VARCHAR(50), IsActive BIT, UpdatedBy INT);
CREATE TABLE ChildProductCategory (ChildCatId INT IDENTITY(1,1) PRIMARY KEY, CatId INT, SubCatId INT, ChildCatName VARCHAR(100), CatType VARCHAR(50), IsActive BIT, UpdatedBy INT);
CREATE TABLE VariantValue (VarValueId INT IDENTITY(1,1) PRIMARY KEY, VariantId INT, VarValue VARCHAR(100));
CREATE TABLE AdminProfile (AdminId INT IDENTITY(1,1) PRIMARY KEY, LoginId VARCHAR(100), Password VARCHAR(100));
CREATE TABLE ContactUs (ContactId INT IDENTITY(1,1) PRIMARY KEY, Name VARCHAR(100), Email VARCHAR(100), PhoneNo VARCHAR(20), Feedback VARCHAR(2000), ContactDate DATETIME);
CREATE TABLE InviteFriend (InviteId INT IDENTITY(1,1) PRIMARY KEY, Name VARCHAR(100), Email VARCHAR(100), FriendName VARCHAR(100), FriendEmail VARCHAR(100), PersonalMsg VARCHAR(2000), InviteDate DATETIME);
CREATE TABLE Coupon (CouponId INT IDENTITY(1,1) PRIMARY KEY, AdminId INT, CouponCode VARCHAR(50), CouponDesc VARCHAR(500), Amount INT, UserCount INT, IsCombined BIT, StartDate DATETIME, ExpiryDate DATETIME, IsActive BIT);
CREATE TABLE SubscriptionPlan (PlanId INT IDENTITY(1,1) PRIMARY KEY, PlanName VARCHAR(100), Amount FLOAT, Commission FLOAT, ValidTill DATETIME, IsActive BIT, AdminId INT);
CREATE TABLE VendorSubscription (SubscriptionId INT IDENTITY(1,1) PRIMARY KEY, VendorId INT, PlanId INT, SubscriptionDate DATETIME);
CREATE TABLE BasketOffer (BasketId INT IDENTITY(1,1) PRIMARY KEY, VendorId INT, BasketName VARCHAR(100), TotalPrice FLOAT, BasketDiscount FLOAT, BasketAmount FLOAT);
CREATE TABLE BasketOfferItem (ItemId INT IDENTITY(1,1) PRIMARY KEY, BasketId INT, ProductId INT, SellingPrice FLOAT, Quantity INT, UnitPrice FLOAT);
CREATE TABLE Customer (CustomerId INT IDENTITY(1,1) PRIMARY KEY, Email VARCHAR(100), Password VARCHAR(100), FirstName VARCHAR(50), LastName VARCHAR(50), MobileNo VARCHAR(20), AlterMobileNo VARCHAR(20), AddressType VARCHAR(20), AddFirst VARCHAR(200), AddSecond VARCHAR(200), AddThird VARCHAR(200), City VARCHAR(50), State VARCHAR(50), Zip VARCHAR(10), Country VARCHAR(50), ActivationCode VARCHAR(50));
CREATE TABLE CustomerAddress (AddressId INT IDENTITY(1,1) PRIMARY KEY, CustomerId INT, AddressType VARCHAR(20), AddFirst VARCHAR(200), AddSecond VARCHAR(200), AddThird VARCHAR(200), City VARCHAR(50), State VARCHAR(50), Pincode VARCHAR(10), Country VARCHAR(50));
CREATE TABLE Vendor (VendorId INT IDENTITY(1,1) PRIMARY KEY, Email VARCHAR(100), Password VARCHAR(100), FirstName VARCHAR(50), LastName VARCHAR(50), MobileNo VARCHAR(20), AlterMobileNo VARCHAR(20), FaxNo VARCHAR(20), WebUrl VARCHAR(200), ImageLogo VARCHAR(200), AddFirst VARCHAR(200), AddSecond VARCHAR(200), AddThird VARCHAR(200), City VARCHAR(50), State VARCHAR(50), Zip VARCHAR(10), Country VARCHAR(50), BusinessType VARCHAR(50), ActivationCode VARCHAR(50), IsActive BIT);
