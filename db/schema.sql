-- The POS tables that the sale report page and its classes query, with only the columns they use.
CREATE TABLE IF NOT EXISTS productlevel (
    ProductLevelID INT NOT NULL PRIMARY KEY,
    ProductLevelName VARCHAR(100) NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

-- The shops each staff role may see.
CREATE TABLE IF NOT EXISTS productlevelaccess (
    StaffRoleID INT NOT NULL,
    ProductLevelID INT NOT NULL,
    PRIMARY KEY (StaffRoleID, ProductLevelID)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS productgroup (
    ProductGroupID INT NOT NULL PRIMARY KEY,
    ProductGroupCode VARCHAR(20) NOT NULL,
    ProductGroupName VARCHAR(100) NOT NULL,
    ProductLevelID INT NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS productdept (
    ProductDeptID INT NOT NULL PRIMARY KEY,
    ProductDeptCode VARCHAR(20) NOT NULL,
    ProductDeptName VARCHAR(100) NOT NULL,
    ProductGroupID INT NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS products (
    ProductID INT NOT NULL PRIMARY KEY,
    ProductDeptID INT NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS ordertransaction (
    TransactionID INT NOT NULL,
    ComputerID INT NOT NULL,
    ShopID INT NOT NULL,
    SaleDate DATE NOT NULL,
    ReceiptID INT NOT NULL DEFAULT 0,
    TransactionStatusID INT NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0,
    PRIMARY KEY (TransactionID, ComputerID)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS orderdetail (
    OrderDetailID INT NOT NULL,
    TransactionID INT NOT NULL,
    ComputerID INT NOT NULL,
    ProductID INT NOT NULL,
    ProductSetType INT NOT NULL DEFAULT 0,
    Amount DECIMAL(18,4) NOT NULL,
    PRIMARY KEY (OrderDetailID, TransactionID, ComputerID)
) DEFAULT CHARSET=utf8mb4;

-- FoodID is the product of an order line or the comment of a comment line.
CREATE TABLE IF NOT EXISTS orderdiscountdetail (
    OrderDetailID INT NOT NULL,
    TransactionID INT NOT NULL,
    ComputerID INT NOT NULL,
    FoodID INT NOT NULL,
    SalePrice DECIMAL(18,4) NOT NULL,
    TotalRetailPrice DECIMAL(18,4) NOT NULL,
    PRIMARY KEY (OrderDetailID, TransactionID, ComputerID, FoodID)
) DEFAULT CHARSET=utf8mb4;

-- A comment line on an order line, CommentID being a product.
CREATE TABLE IF NOT EXISTS ordercommentdetail (
    OrderDetailID INT NOT NULL,
    TransactionID INT NOT NULL,
    ComputerID INT NOT NULL,
    CommentID INT NOT NULL,
    Amount DECIMAL(18,4) NOT NULL,
    PRIMARY KEY (OrderDetailID, TransactionID, ComputerID, CommentID)
) DEFAULT CHARSET=utf8mb4;
