-- Schema of the product database data/db/product.db. ProductDatabaseService runs this script
-- (resource Product.Infrastructure.Resources.init.product_init.sql) when the file is missing. One
-- table a class mapper of Product.Core.DapperMapper, one column a mapped property of its entity (the
-- key first), and the tables the given SQL names besides.

CREATE TABLE pos_product (
    Id INTEGER PRIMARY KEY,
    TenantId INTEGER,
    StoreId INTEGER,
    PName TEXT,
    ShortName TEXT,
    English TEXT,
    BarCode TEXT,
    SubNo TEXT,
    MnemonicCode TEXT,
    SpecRelationNo TEXT,
    SteelyardCode TEXT,
    CategoryId INTEGER,
    CategoryPath TEXT,
    BrandId TEXT,
    UnitId TEXT,
    SupplierId INTEGER,
    CoverImageAddress TEXT,
    PType INTEGER,
    WeightWay INTEGER,
    ShowNumber INTEGER,
    PStatus INTEGER,
    PointValue DECIMAL,
    LyRate DECIMAL,
    PurchaseTax DECIMAL,
    SaleTax DECIMAL,
    SlaveProductType TEXT,
    Memo TEXT,
    PinYinCode TEXT,
    CreateUser TEXT,
    CreateDate DATETIME,
    ModifyUser TEXT,
    ModifyDate DATETIME,
    Version INTEGER,
    Source INTEGER
);

CREATE TABLE pos_product_brand (
    Id INTEGER PRIMARY KEY,
    TenantId INTEGER,
    StoreId INTEGER,
    PbName TEXT,
    PbCode TEXT,
    MnemonicCode TEXT,
    BuiltIn INTEGER,
    ReturnRate INTEGER,
    PbNumber INTEGER,
    Memo TEXT,
    DataStatus INTEGER,
    CreateUser TEXT,
    CreateDate DATETIME,
    ModifyUser TEXT,
    ModifyDate DATETIME,
    Version INTEGER,
    Source INTEGER
);

CREATE TABLE pos_product_category (
    Id INTEGER PRIMARY KEY,
    StoreId INTEGER,
    ParentId INTEGER,
    CategoryPath TEXT,
    PcType INTEGER,
    BuiltIn INTEGER,
    PcName TEXT,
    PcNo TEXT,
    PcLevel INTEGER,
    ReturnRate INTEGER,
    English TEXT,
    ShowNumber INTEGER,
    Memo TEXT,
    Logo TEXT,
    DataStatus INTEGER,
    -- Not mapped by the entity: the given SQL of ProductCategoryService lists the top level with
    -- deleteFlag=0, so rows written through the mapper default to not deleted.
    DeleteFlag INTEGER DEFAULT 0,
    TenantId INTEGER,
    CreateUser TEXT,
    CreateDate DATETIME,
    ModifyUser TEXT,
    ModifyDate DATETIME,
    Version INTEGER,
    Source INTEGER
);

CREATE TABLE pos_product_code (
    Id INTEGER PRIMARY KEY,
    StoreId INTEGER,
    ProductId INTEGER,
    SpecId INTEGER,
    BarCode TEXT,
    Memo TEXT,
    DataStatus INTEGER,
    TenantId INTEGER,
    CreateUser TEXT,
    CreateDate DATETIME,
    ModifyUser TEXT,
    ModifyDate DATETIME,
    Version INTEGER,
    Source INTEGER
);

CREATE TABLE pos_product_contact (
    Id INTEGER PRIMARY KEY,
    StoreId INTEGER,
    MasterId INTEGER,
    MasterSpecId INTEGER,
    MasterType INTEGER,
    SlaveId INTEGER,
    SlaveSpecId INTEGER,
    SlaveType INTEGER,
    SlaveNum DECIMAL,
    Memo TEXT,
    DataStatus INTEGER,
    Type INTEGER,
    TenantId INTEGER,
    CreateUser TEXT,
    CreateDate DATETIME,
    ModifyUser TEXT,
    ModifyDate DATETIME,
    Version INTEGER,
    Source INTEGER
);

CREATE TABLE pos_product_extra (
    Id INTEGER PRIMARY KEY,
    StoreId INTEGER,
    ProductId INTEGER,
    SpecId INTEGER,
    Expire INTEGER,
    ExpireDays INTEGER,
    ProductionDate DATETIME,
    EarlyWarning BOOLEAN,
    AllowDecimal BOOLEAN,
    BatchFlag BOOLEAN,
    ProductArea TEXT,
    PNumber TEXT,
    GoodsSpec TEXT,
    GoodsUnitId INTEGER,
    OverSellFlag TEXT,
    BarcodeLabel TEXT,
    DataStatus INTEGER,
    ExpireType TEXT,
    TimePriceFlag INTEGER,
    PackageType INTEGER,
    SpecType INTEGER,
    GoodsWeight TEXT,
    GoodsWeightUnitId TEXT,
    TenantId INTEGER,
    CreateUser TEXT,
    CreateDate DATETIME,
    ModifyUser TEXT,
    ModifyDate DATETIME,
    Version INTEGER,
    Source INTEGER
);

CREATE TABLE pos_product_image (
    Id INTEGER PRIMARY KEY,
    StoreId INTEGER,
    BrandGroupId INTEGER,
    ProductId INTEGER,
    SpecId INTEGER,
    StorageAddress TEXT,
    ImageType INTEGER,
    Memo TEXT,
    DataStatus INTEGER,
    TenantId INTEGER,
    CreateUser TEXT,
    CreateDate DATETIME,
    ModifyUser TEXT,
    ModifyDate DATETIME,
    Version INTEGER,
    Source INTEGER
);

CREATE TABLE pos_product_spec (
    Id INTEGER PRIMARY KEY,
    TenantId INTEGER,
    CreateUser TEXT,
    CreateDate DATETIME,
    ModifyUser TEXT,
    ModifyDate DATETIME,
    Version INTEGER,
    Ext1 TEXT,
    Ext2 TEXT,
    Ext3 TEXT,
    ProductId INTEGER,
    SpecName TEXT,
    PsStatus INTEGER
);

CREATE TABLE pos_product_store_relation (
    Id INTEGER PRIMARY KEY,
    StoreId INTEGER,
    StoreScope INTEGER,
    ProductId INTEGER,
    SpecId INTEGER,
    StoreProductKey TEXT,
    PurPrice DECIMAL,
    SalePrice DECIMAL,
    VipPrice DECIMAL,
    PostPrice DECIMAL,
    BatchPrice DECIMAL,
    OtherPrice DECIMAL,
    MallSalePrice DECIMAL,
    MallVipPrice DECIMAL,
    ProfitRate DECIMAL,
    SpStatus INTEGER,
    AbandonedTime DATETIME,
    NeedAdjust INTEGER,
    Batch INTEGER,
    LyRate DECIMAL,
    ShowNumber INTEGER,
    TenantId INTEGER,
    CreateUser TEXT,
    CreateDate DATETIME,
    ModifyUser TEXT,
    ModifyDate DATETIME,
    Version INTEGER,
    Source INTEGER
);

CREATE TABLE pos_product_unit (
    Id INTEGER PRIMARY KEY,
    StoreId INTEGER,
    PuName TEXT,
    Type INTEGER,
    BuiltIn TEXT,
    Memo TEXT,
    DataStatus INTEGER,
    TenantId INTEGER,
    CreateUser TEXT,
    CreateDate DATETIME,
    ModifyUser TEXT,
    ModifyDate DATETIME,
    Version INTEGER,
    Source INTEGER
);

CREATE TABLE pos_product_inscale (
    Id INTEGER PRIMARY KEY,
    BalanceId INTEGER,
    HotKey TEXT,
    ProductBarCode TEXT,
    InBalanceCode TEXT,
    ProdtceName TEXT,
    ProductUnit TEXT,
    ProductUnitId INTEGER,
    SalePrice DECIMAL,
    VipPrice DECIMAL,
    ProductCatorgryId TEXT,
    ProductId TEXT,
    ValidDays DECIMAL,
    WeightWay INTEGER,
    DeleteFlag BOOLEAN,
    CoverImageAddress TEXT
);

CREATE TABLE product_category_relation (
    Id INTEGER PRIMARY KEY,
    StoreId INTEGER,
    TenantId INTEGER,
    CategoryId INTEGER,
    SpecId INTEGER,
    ProductId INTEGER,
    CreateUser TEXT,
    CreateDate DATETIME,
    ModifyUser TEXT,
    ModifyDate DATETIME,
    Version INTEGER,
    DataStatus INTEGER
);

CREATE TABLE pos_product_inventory (
    ProductSpecId INTEGER PRIMARY KEY,
    DataVersion INTEGER,
    TenantId INTEGER,
    StoreId INTEGER,
    ProductId INTEGER,
    InvQuantity DECIMAL,
    AvgPurchasePrice DECIMAL,
    LastPurchasePrice DECIMAL,
    DataStatus INTEGER
);

-- Read and written by the given SQL of ProductAIService and ProductMainService.
CREATE TABLE pos_product_ai (
    specId INTEGER,
    learn INTEGER
);

-- Read and written by the given SQL of ProductOrderService; the insert leaves id and createDate to
-- the database, and the held orders are listed newest first by createDate.
CREATE TABLE pos_product_OrderList (
    id INTEGER PRIMARY KEY,
    businessType INTEGER,
    Value TEXT,
    createDate DATETIME DEFAULT CURRENT_TIMESTAMP
);

-- The pos_product_dic entity (DictionaryService), also read and written by the given SQL of
-- ProductAIService.
CREATE TABLE pos_product_dic (
    id INTEGER PRIMARY KEY,
    "Key" TEXT,
    Value TEXT
);
