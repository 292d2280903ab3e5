using System;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Data.DAL;
using Product.Data.Helper;
using Product.Model.Product;

namespace MiveDor.Cashier.Tests.Support
{
    /// <summary>
    /// The store's products in product.db, written through the program's DAL (EntityBaseDAL on
    /// the product DBHelper) as the product download stores them, for the login session of
    /// BackEnd (tenant 2001, store BackEnd.StoreId). Use it from tests of the "Program"
    /// collection only.
    /// </summary>
    public static class ProductCatalog
    {
        public const long TenantId = 2001;

        private static readonly string[] Tables =
        {
            "pos_product", "pos_product_spec", "pos_product_store_relation", "pos_product_extra", "pos_product_code",
            "pos_product_category", "pos_product_unit", "product_category_relation", "pos_product_inventory",
            "pos_product_contact", "pos_product_ai", "pos_product_dic"
        };

        private static DBHelper Db => GlobalContainer.Resolve<DBHelper>();

        /// <summary>
        /// Empties the product tables.
        /// </summary>
        public static void Clear()
        {
            foreach (var table in Tables)
            {
                Db.ExecuteNonQuery("DELETE FROM " + table);
            }
        }

        /// <summary>
        /// A product with one spec (specId) on sale in the store (spStatus 1), its main barcode
        /// and, when given, its stock row.
        /// </summary>
        public static PosProduct AddProduct(long id, long specId, string name, string barCode, decimal salePrice,
            decimal vipPrice = 0, decimal purPrice = 0, long categoryId = 0, long unitId = 0, string pinYin = null,
            int spStatus = 1, int weightWay = 0, int pType = 0, decimal? stock = null, DateTime? createDate = null)
        {
            var created = createDate ?? DateTime.Now.AddMinutes(-id % 1000);
            var product = new PosProduct
            {
                Id = id,
                TenantId = (int)TenantId,
                StoreId = BackEnd.StoreId,
                PName = name,
                BarCode = barCode,
                MnemonicCode = pinYin,
                PinYinCode = pinYin,
                CategoryId = categoryId,
                CategoryPath = categoryId == 0 ? null : Db.SelectOne<string>("SELECT categoryPath FROM pos_product_category WHERE id=@categoryId", new { categoryId }),
                UnitId = unitId.ToString(),
                PType = pType,
                WeightWay = weightWay,
                PStatus = 1,
                CreateDate = created
            };
            new EntityBaseDAL<PosProduct>(Db).Insert(product);
            new EntityBaseDAL<PosProductSpec>(Db).Insert(new PosProductSpec { Id = specId, TenantId = TenantId, ProductId = id, CreateDate = created });
            new EntityBaseDAL<PosProductStoreRelation>(Db).Insert(new PosProductStoreRelation
            {
                Id = specId + 1,
                TenantId = TenantId,
                StoreId = BackEnd.StoreId,
                ProductId = id,
                SpecId = specId,
                SalePrice = salePrice,
                VipPrice = vipPrice,
                PurPrice = purPrice,
                SpStatus = spStatus,
                CreateDate = created
            });
            new EntityBaseDAL<PosProductExtra>(Db).Insert(new PosProductExtra
            {
                Id = specId + 2,
                TenantId = TenantId,
                StoreId = BackEnd.StoreId,
                ProductId = id,
                SpecId = specId,
                DataStatus = 1,
                TimePriceFlag = "0",
                OverSellFlag = "1",
                CreateDate = created
            });
            if (stock != null)
            {
                new EntityBaseDAL<PosProductInventory>(Db).Insert(new PosProductInventory
                {
                    ProductSpecId = specId,
                    TenantId = TenantId,
                    StoreId = BackEnd.StoreId,
                    ProductId = id,
                    InvQuantity = stock.Value,
                    AvgPurchasePrice = purPrice,
                    LastPurchasePrice = purPrice,
                    DataStatus = 1
                });
            }

            return product;
        }

        /// <summary>
        /// An extra barcode of a product's spec.
        /// </summary>
        public static void AddBarCode(long id, long productId, long specId, string barCode)
        {
            new EntityBaseDAL<PosProductCode>(Db).Insert(new PosProductCode
            {
                Id = id,
                TenantId = TenantId,
                StoreId = BackEnd.StoreId,
                ProductId = productId,
                SpecId = specId,
                BarCode = barCode,
                DataStatus = 1
            });
        }

        /// <summary>
        /// A category (pcType 0) or label (pcType 1); level 1 has its own id as path, level 2 its
        /// own id and its parent's.
        /// </summary>
        public static void AddCategory(long id, string name, long parentId = 0, int pcType = 0, int showNumber = 1)
        {
            new EntityBaseDAL<PosProductCategory>(Db).Insert(new PosProductCategory
            {
                Id = id,
                TenantId = TenantId,
                StoreId = BackEnd.StoreId,
                PcName = name,
                ParentId = parentId,
                PcLevel = parentId == 0 ? 1 : 2,
                CategoryPath = parentId == 0 ? id.ToString() : id + "," + parentId,
                PcType = pcType,
                ShowNumber = showNumber,
                DataStatus = 1
            });
        }

        /// <summary>
        /// A unit (type 1 a weighing unit).
        /// </summary>
        public static void AddUnit(long id, string name, int type = 0)
        {
            new EntityBaseDAL<PosProductUnit>(Db).Insert(new PosProductUnit
            {
                Id = id,
                TenantId = TenantId,
                StoreId = BackEnd.StoreId,
                PuName = name,
                Type = type,
                DataStatus = 1
            });
        }

        /// <summary>
        /// A product put under a category or label.
        /// </summary>
        public static void AddCategoryRelation(long id, long productId, long specId, long categoryId)
        {
            new EntityBaseDAL<PosProductCategoryRelation>(Db).Insert(new PosProductCategoryRelation
            {
                Id = id,
                TenantId = TenantId,
                StoreId = BackEnd.StoreId,
                ProductId = productId,
                SpecId = specId,
                CategoryId = categoryId,
                DataStatus = 1
            });
        }

        /// <summary>
        /// A change the program's own code would make elsewhere (e.g. a status the download brings).
        /// </summary>
        public static void Execute(string sql, object param = null)
        {
            Db.ExecuteNonQuery(sql, param);
        }

        /// <summary>
        /// One column of a product.db row, e.g. Value&lt;int&gt;("SELECT pStatus FROM pos_product WHERE id=1").
        /// </summary>
        public static T Value<T>(string sql, object param = null)
        {
            return Db.SelectOne<T>(sql, param);
        }
    }
}
