using System;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
using MiveDor.Cashier.Service.Store;
using MiveDor.Cashier.Service.Sys;
using ProductDb = Product.Data.Helper.DBHelper;

namespace MiveDor.Cashier.Tests.Support
{
    /// <summary>
    /// The till of the sale tests: products put in product.db as the product download leaves them,
    /// the store's warehouse in pos.db, a shift, and a new order begun the way
    /// OrderViewModel.EnsureOrderStarted begins one (OrderBuilder.BuildEntireOrder with the current
    /// warehouse, the device, the shift). Use it from tests of the "Program" collection after a login.
    /// </summary>
    public static class Checkout
    {
        public const long WarehouseId = 4001;

        /// <summary>
        /// The shift orders are taken in: the logged-in cashier's open shift (PrepareStore).
        /// </summary>
        public static PosShiftLog Shift => ShiftViewModel.PosShiftLog;

        /// <summary>
        /// Puts the logged-in store's warehouse and pay modes in pos.db (as the downloads do) and
        /// loads the till (LoadTill).
        /// </summary>
        public static void PrepareStore()
        {
            var warehouses = new EntityBaseDAL<PosWarehouseList>();
            warehouses.DeleteAll();
            warehouses.Insert(new PosWarehouseList
            {
                ID = WarehouseId,
                StoreID = BackEnd.StoreId.ToString(),
                Wcode = "W01",
                Wname = "门店仓",
                Wstatus = "1",
                TenantID = "2001"
            });
            // the logged-in cashier among the store's workers (the worker download), and the
            // shift Pos.LoadData opens for the login (ShiftViewModel.EnsureShift)
            var workers = new EntityBaseDAL<PosWorker>();
            workers.DeleteByIds(new[] { ShareData.UserId });
            workers.Insert(new PosWorker { ID = ShareData.UserId, StoreId = BackEnd.StoreId, Uno = "u" + ShareData.UserId, Uname = BackEnd.UserName, Ustatus = "1", TenantId = "2001" });
            ShiftViewModel.EnsureShift(new LoginResultModel
            {
                userId = ShareData.UserId,
                userName = BackEnd.UserName,
                storeId = BackEnd.StoreId,
                storeCode = "S3001",
                posNo = "POS0001",
                tenantId = 2001
            });
            PutPayModes();
            LoadTill();
        }

        /// <summary>
        /// What Pos.LoadData loads from pos.db after login (pay modes, settings, member levels,
        /// promotions, activities, the product display settings) and hands to the sell screen's
        /// pricer (OrderViewModel.ConfigPricerData).
        /// </summary>
        public static void LoadTill()
        {
            Pos.Instance.LoadServerSideData();
            ShareData.ProductShowInfo = new ProductSettingService().GetProductShowInfo();
            OrderViewModel.Instance.ConfigPricerData();
        }

        /// <summary>
        /// A new, empty order as OrderViewModel.EnsureOrderStarted builds it (the current warehouse,
        /// this device, the shift).
        /// </summary>
        public static EntireOrder NewOrder(SaleOrderType orderType = SaleOrderType.Sale)
        {
            return OrderBuilder.BuildEntireOrder(new StoreService().GetCurrentWarehouse(), ShareData.DeviceInfo,
                Shift, null, orderType);
        }

        /// <summary>
        /// A new order set on the pricer.
        /// </summary>
        public static EntireOrder BeginOrder(OrderPricer pricer, SaleOrderType orderType = SaleOrderType.Sale)
        {
            var entireOrder = NewOrder(orderType);
            pricer.SetOrder(entireOrder);
            return entireOrder;
        }

        /// <summary>
        /// The store's pay modes in pos.db (as the pay master download leaves them): cash "02",
        /// scan pay "01", member card "03", fraction trim "06".
        /// </summary>
        public static void PutPayModes()
        {
            var payModes = new EntityBaseDAL<PosPayMode>();
            payModes.DeleteAll();
            payModes.Insert(new PosPayMode { ID = 1, Pmname = "现金", Pmsign = "02", Pmreception = true, Sort = 1 });
            payModes.Insert(new PosPayMode { ID = 2, Pmname = "扫码支付", Pmsign = "01", Pmreception = true, Sort = 2 });
            payModes.Insert(new PosPayMode { ID = 3, Pmname = "会员卡", Pmsign = "03", Pmreception = true, Sort = 3 });
            payModes.Insert(new PosPayMode { ID = 6, Pmname = "抹零", Pmsign = "06", Pmreception = true, Sort = 6 });
        }

        /// <summary>
        /// Empties the product tables of product.db.
        /// </summary>
        public static void ClearProducts()
        {
            var db = GlobalContainer.Resolve<ProductDb>();
            foreach (var table in new[] { "pos_product", "pos_product_store_relation", "pos_product_spec", "pos_product_unit", "pos_product_extra", "pos_product_code", "pos_product_inventory" })
            {
                db.ExecuteNonQuery("DELETE FROM " + table);
            }
        }

        /// <summary>
        /// A salable product of the logged-in store with one spec (specId), in product.db.
        /// weightWay: 0 counted, 1 weighed.
        /// </summary>
        public static void PutProduct(long productId, long specId, string barcode, string name, decimal salePrice,
            string unit = "个", int weightWay = 0, string pinyin = null, string subNo = null, string specName = null,
            decimal vipPrice = 0, long categoryId = 0)
        {
            var db = GlobalContainer.Resolve<ProductDb>();
            var unitId = unit.GetHashCode() & 0xFFFF;
            db.ExecuteNonQuery("INSERT OR REPLACE INTO pos_product_unit (Id, StoreId, PuName, DataStatus) VALUES (@unitId, @storeId, @unit, 1)",
                new { unitId, storeId = BackEnd.StoreId, unit });
            db.ExecuteNonQuery(@"INSERT OR REPLACE INTO pos_product (Id, TenantId, StoreId, PName, BarCode, SubNo, MnemonicCode, PinYinCode,
                    CategoryId, UnitId, PType, WeightWay, PStatus, CreateDate)
                VALUES (@productId, 2001, @storeId, @name, @barcode, @subNo, @pinyin, @pinyin, @categoryId, @unitId, 1, @weightWay, 1, @now)",
                new { productId, storeId = BackEnd.StoreId, name, barcode, subNo, pinyin, categoryId, unitId = unitId.ToString(), weightWay, now = DateTime.Now });
            db.ExecuteNonQuery("INSERT OR REPLACE INTO pos_product_spec (Id, TenantId, ProductId, SpecName, PsStatus) VALUES (@specId, 2001, @productId, @specName, 1)",
                new { specId, productId, specName });
            db.ExecuteNonQuery(@"INSERT OR REPLACE INTO pos_product_store_relation (Id, StoreId, ProductId, SpecId, SalePrice, VipPrice, SpStatus, ShowNumber, TenantId, CreateDate)
                VALUES (@specId, @storeId, @productId, @specId, @salePrice, @vipPrice, 1, 0, 2001, @now)",
                new { specId, storeId = BackEnd.StoreId, productId, salePrice, vipPrice, now = DateTime.Now });
            db.ExecuteNonQuery("INSERT OR REPLACE INTO pos_product_extra (Id, StoreId, ProductId, SpecId, AllowDecimal, OverSellFlag, DataStatus, PackageType, SpecType) VALUES (@specId, @storeId, @productId, @specId, 1, '1', 1, 0, 0)",
                new { specId, storeId = BackEnd.StoreId, productId });
        }
    }
}
