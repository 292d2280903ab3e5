/*
 * Reads and writes barcode scale records in pos_electronic_balance and the product-to-scale rows
 * in pos_product_InBalance. Each method builds SQL with interpolated values and runs it through a
 * typed EntityBaseDAL or DbHelper. The update methods change a scale's connection or sync status
 * and add missing weighable products. The query methods return the current tenant's scales, the
 * products assigned to a scale and their hot keys. Several product queries keep only salable
 * products with weightWay 1 or 2, then run the list through SetFinalSalePriceWithSpecial before
 * returning it.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using NLog;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Model.Sys.BarcodeScale;
using MiveDor.Cashier.Service.Common.Context;
using MiveDor.Cashier.Service.Common.Db;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.Sys;

namespace MiveDor.Cashier.Service.Peripheral.BarcodeScales
{
    public class BarcodeScaleService
    {
        #region c-tor

        /// <summary>
        /// Every service instance creates its own helper services and DALs, one DAL per table it
        /// writes or reads.
        /// </summary>
        private readonly DictionaryService _dictionaryService = new DictionaryService();
        private readonly EntityBaseDAL<pos_product_InBalance> _scaleProductDal = new EntityBaseDAL<pos_product_InBalance>();
        private readonly EntityBaseDAL<pos_electronic_balance> _scaleDal = new EntityBaseDAL<pos_electronic_balance>();
        private readonly ProductService _productService = new ProductService();

        private static readonly Logger s_logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region 更新

        public int UpdateConnectStatus(long balanceId, int rootConnectStatus, List<BalanceAddress> addresses)
        {
            // Assert runs before any SQL, so a null or empty address list never reaches the
            // database.
            Assert.NotNullAndEmpty(addresses, "待更新的条码秤IP地址列表不能为空");
            // The address list is stored as JSON in ipAddress and passed as a parameter;
            // GetBarcodeScaleGroups reads the same JSON back into BalanceAddress objects.
            var sql = $@"
UPDATE pos_electronic_balance
SET connStatus={rootConnectStatus}, ipAddress=@ipAddress
WHERE balanceId={balanceId};";
            // Returns the affected row count, which is 0 when no scale has this balanceId.
            return _scaleDal.ExecuteNonQuery(sql, new { ipAddress = JsonConvert.SerializeObject(addresses) });
        }

        public int UpdateSyncStatus(long balanceId, int syncStatus)
        {
            // Only sendStatus changes; connStatus and ipAddress are left as they are.
            var sql = $@"
UPDATE pos_electronic_balance
SET sendStatus={syncStatus}
WHERE balanceId={balanceId};";
            return _scaleDal.ExecuteNonQuery(sql);
        }

        public int AddMissingProducts(long balanceId)
        {
            // The LEFT JOIN with "b.productId is NULL" keeps only products that have no row yet
            // for this scale. productId is cast to TEXT because the link table stores it as text
            // (see GetFinalSalePrice). Example: products 101, 102 and 103 are salable and
            // weighable, and scale 5 already has 101. Rows for 102 and 103 are inserted and 2 is
            // returned. Running it again inserts 0.
            var sql = $@"INSERT INTO pos_product_InBalance (balanceId, productId)
SELECT {balanceId}, p.productId FROM pos_product_info p 
    LEFT JOIN pos_product_InBalance b ON b.productId=cast(p.productId as TEXT) AND b.balanceId={balanceId}
WHERE {SqlConditions.GetProductSalableStatusCond("p")} 
    AND p.weightWay IN (1,2)  
    AND b.productId is NULL;";
            return _scaleProductDal.ExecuteNonQuery(sql);
        }

        #endregion

        #region 查询

        public BarcodeScaleSetting GetBarcodeScaleSettingWithDefault()
        {
            // When the "AutoWeighing" config yields null, a default-constructed setting is
            // returned, so callers never get null.
            return _dictionaryService.GetConfigModel<BarcodeScaleSetting>("AutoWeighing") ?? new BarcodeScaleSetting();
        }

        public List<BarCodeBalanceModel> GetBarcodeScaleGroups()
        {
            // ipAddress is aliased to strIpAddress so the raw JSON text lands there; listAddress
            // is filled from it below. Only scales of ShareData.TenantId are returned.
            var barcodes = DbHelper.SelectList<BarCodeBalanceModel>($@"select
                        pe.id,
                        pe.balanceId,
                        pe.balanceName,
                        pe.balanceBrandId,
                        pe.balanceBrandName,
                        pe.connStatus,
                        pe.ipAddress as strIpAddress,
                        pe.port,
                        pe.sendStatus,
                        pe.tenantId,
                        pe.storeId
                        from pos_electronic_balance pe
                        where tenantId={ShareData.TenantId}");
            foreach (var item in barcodes)
            {
                // Rows with a null or empty address string keep listAddress unset.
                if (item.strIpAddress.IsNotNullAndEmpty())
                {
                    try
                    {
                        item.listAddress = JsonConvert.DeserializeObject<List<BalanceAddress>>(item.strIpAddress);
                    }
                    catch (System.Exception ex)
                    {
                        // Malformed JSON is passed to the handler instead of aborting the loop, so
                        // the other scales are still returned; this item's listAddress stays
                        // unset.
                        ExceptionHandler.Handle(ex, "反序列化条码秤的IP地址出错");
                    }
                }
            }
            return barcodes;
        }

        public List<ScaleProduct> GetScaleProductsWithSpecial(long balanceId)
        {
            // The INNER JOIN drops link rows whose product no longer exists. ValidDays becomes -1
            // when the product does not expire. UnitPrice and OriginalPrice both read p.salePrice
            // before the list is adjusted.
            var products = DbHelper.SelectList<ScaleProduct>(
                $@"
SELECT b.hotKey AS HotKey,
       b.inBalanceCode AS PluCode,
       b.productId,
       p.barCode,
       p.productName AS [Name],
       p.unitName AS UnitName,
       p.salePrice AS UnitPrice,
       p.weightWay,
       CASE WHEN p.expire = 1 THEN expireDays ELSE -1 END AS ValidDays,
       p.labelNo,
       p.id AS SpecId,
       p.modifyDate AS ModifyDate,
       p.salePrice AS OriginalPrice,
       p.mnemonicCode,
       p.vipPrice
FROM pos_product_InBalance b
         INNER JOIN pos_product_info p ON p.productId = b.productId
WHERE {SqlConditions.GetProductSalableStatusCond("p")} 
    AND p.weightWay IN (1,2) 
    AND b.balanceId={balanceId}");

            products.SetFinalSalePriceWithSpecial();
            return products;
        }
        public List<ScaleProduct> GetScaleProductsWithSpecialNew(long balanceId)
        {
            // Returns only the link table's own columns, with no product join, salable filter or
            // price adjustment. Rows are returned even when the product is not salable or
            // weighable.
            return DbHelper.SelectList<ScaleProduct>(
               $@"
                SELECT hotKey AS HotKey,
                   inBalanceCode AS PluCode,
                   productId
                   FROM pos_product_InBalance
                   WHERE balanceId={balanceId}");
        }

        public List<pos_product_InBalance> GetBalanceProducts(long balanceId)
        {
            // The aliases map product columns onto the entity's display fields, using the entity's
            // own property names as spelled.
            var sql = $@"
SELECT b.id,
       b.balanceId,
       b.hotKey,
       b.inBalanceCode,
       b.productId,
       p.barCode AS productBarCode,
       p.productName AS prodtceName,
       p.unitId AS productUnitId,
       p.unitName AS productUnit,
       p.salePrice,
       p.vipPrice,
       p.categoryId AS productCatorgryId,
       p.weightWay,
       CASE WHEN p.expire = 1 THEN expireDays ELSE -1 END AS ValidDays,
       p.labelNo,
       p.id as SpecId
FROM pos_product_InBalance b
         INNER JOIN pos_product_info p ON p.productId = b.productId
WHERE {SqlConditions.GetProductSalableStatusCond("p")} 
    AND p.weightWay IN (1,2) 
    AND b.balanceId={balanceId};";

            var items = _scaleProductDal.GetListBySql(sql);
            items.SetFinalSalePriceWithSpecial();
            return items;
        }

        public List<pos_product_InBalance> GetBalanceProductIdsNew(long balanceId)
        {
            // Builds new link entities from the scale's rows plus product details fetched through
            // ProductService, instead of a SQL join.
            var spi = new List<pos_product_InBalance>();
            var sqlpb = $@"
                SELECT b.id,
                       b.balanceId,
                       b.hotKey,
                       b.inBalanceCode,
                       b.productId
                       FROM pos_product_InBalance b
                WHERE b.balanceId={balanceId};";

            var items = _scaleProductDal.GetListBySql(sqlpb);
            if (items.Any())
            {
                // Example: rows with productId "7" and "9" give "7,9,", and Trim(',') turns it
                // into "7,9" for the lookup.
                var strids = string.Empty;
                foreach (var bp in items)
                {
                    strids += bp.productId + ",";
                }
                // If every productId is null or empty, the trimmed string is empty, no products
                // are fetched, and an empty list results.
                if (!string.IsNullOrEmpty(strids.Trim(',')))
                {
                    var products = _productService.GetProductsByProductIds(strids.Trim(','));
                    if (products != null && products.Any())
                    {
                        foreach (var bp in items)
                        {
                            var spiobj = new pos_product_InBalance();
                            spiobj.id = bp.id;
                            spiobj.balanceId = bp.balanceId;
                            spiobj.hotKey = bp.hotKey;
                            spiobj.productId = bp.productId;

                            // Product Id is compared as a string because the link table stores
                            // productId as text. Rows whose product is not returned are left out
                            // of the result.
                            var pinfo = products.Find(f => f.Id.ToString() == bp.productId);
                            if (pinfo != null)
                            {
                                // inBalanceCode comes from the product's SteelyardCode, not from
                                // the stored link row.
                                spiobj.inBalanceCode = pinfo.SteelyardCode;
                                spiobj.productBarCode = pinfo.BarCode;
                                spiobj.prodtceName = pinfo.pName;
                                spiobj.productUnitId = pinfo.UnitId;
                                spiobj.productUnit = pinfo.puName;
                                spiobj.salePrice = pinfo.SalePrice;
                                spiobj.vipPrice = pinfo.VipPrice;
                                spiobj.productCatorgryId = pinfo.CategoryId.ToString();
                                spiobj.weightWay = (int)pinfo.WeightWay;
                                spiobj.validDays = pinfo.ExpireDays;
                                spiobj.labelNo = pinfo.BarcodeLabel;
                                spiobj.SpecId = pinfo.SpecId;
                                spi.Add(spiobj);
                            }
                        }
                    }
                }
            }
            // Runs even when spi is empty.
            spi.SetFinalSalePriceWithSpecial();
            return spi;
        }

        public List<KeyValueItem> GetScaleProductHotKeysByProductIds(long balanceId, IEnumerable<long> productIds)
        {
            // A null or empty id set returns an empty list without querying.
            if (productIds.IsNullOrEmpty())
            {
                return new List<KeyValueItem>();
            }

            // key is the productId and value is the hotKey. Products with a null or empty hot key
            // are excluded, so the result can be shorter than productIds.
            return DbHelper.SelectList<KeyValueItem>($@"
SELECT productId AS [key], hotKey AS [value]
FROM pos_product_InBalance
WHERE balanceId = {balanceId}
  AND productId IN ({productIds.ToCommaSeparatedString("")})
  AND hotKey IS NOT NULL
  AND hotKey<>''");
        }

        public decimal GetFinalSalePrice(PosProductModelDto product)
        {
            // A null product yields 0 rather than an exception.
            if (product == null) return decimal.Zero;

            // The product is wrapped in a one-element list so the list-based
            // SetFinalSalePriceWithSpecial can be reused. The adjusted salePrice of that single
            // element is returned.
            var list = new List<pos_product_InBalance>()
            {
                new pos_product_InBalance
                {
                    productId = product.id.ToString(),
                    SpecId = product.specId,
                    salePrice = product.salePrice
                }
            };

            list.SetFinalSalePriceWithSpecial();
            return list.First().salePrice;
        }

        #endregion

        public pos_electronic_balance GetBarcodeBalanceById(long balanceId)
        {
            var sql = $@"select * from pos_electronic_balance where balanceId={balanceId}";
            // Uses a fresh DAL instance rather than _scaleDal and returns whatever GetBySql yields
            // for this balanceId.
            return new EntityBaseDAL<pos_electronic_balance>().GetBySql(sql);
        }
    }
}
