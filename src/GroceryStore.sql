-- GroceryStore's schema: run once on a new database.
CREATE TABLE ProductCategory (
    CatId INT IDENTITY(1,1) PRIMARY KEY,
    CatName VARCHAR(100),
    CatType VARCHAR(50),
    IsActive BIT,
    UpdatedBy INT
);
CREATE TABLE SubProductCategory (
    SubCatId INT IDENTITY(1,1) PRIMARY KEY,
    CatId INT,
    SubCatName VARCHAR(100),
    CatType VARCHAR(50),
    IsActive BIT,
    UpdatedBy INT
);
CREATE TABLE ChildProductCategory (
    ChildCatId INT IDENTITY(1,1) PRIMARY KEY,
    CatId INT,
    SubCatId INT,
    ChildCatName VARCHAR(100),
    CatType VARCHAR(50),
    IsActive BIT,
    UpdatedBy INT
);
CREATE TABLE VariantValue (
    VarValueId INT IDENTITY(1,1) PRIMARY KEY,
    VariantId INT,
    VarValue VARCHAR(100)
);
