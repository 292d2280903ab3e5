/*
 * Sends signed, token-authorised POST requests to the cloud goods service to read template lists
 * and price changes, delete products, change product status, change prices and query stock. After
 * a successful delete, status change or price change, it mirrors the change into the local product
 * tables. It also runs local SQL lookups for product details, component products, tags and
 * barcodes. Each cloud call builds the same parameter dictionary with a fresh trace number and the
 * current user's id and token, so Global.UserInfo and PosInfo must be filled in first.
 */
using Dapper;
using Mapster;
using Newtonsoft.Json;
using Product.Core.Enums;
using Product.Core.Interfaces;
using Product.Core.Models.Request;
using Product.Data.Helper;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Security;
using Product.Model;
using Product.Model.Product;
using Product.Model.Request;
using Product.Model.Response;
using Product.Service.Http;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Dtos.Product;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Product.Service
{
    /// <summary>
    /// 商品信息业务处理类
    /// </summary>
    public class ProductDetailInfoService : SignUtil, IProductDetailInfoService
    {
        /// <summary>
        /// Sends the cloud requests; each method passes it a full URL, the JSON body and the
        /// Authorization header.
        /// </summary>
        private readonly HttpRequest _httpRequest;
        /// <summary>
        /// Local database helper used by the SQL lookups and by the local status and price updates.
        /// </summary>
        private readonly DBHelper _db;
        private readonly ILogger _logger;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="httpRequest"></param>
        /// <param name="db"></param>
        /// <param name="logger"></param>
        public ProductDetailInfoService(HttpRequest httpRequest, DBHelper db, ILogger logger)
        {
            // The three dependencies are stored as given and used by every method.
            _httpRequest = httpRequest;
            _db = db;
            _logger = logger;
        }
        /// <summary>
        /// 云端获取用户模板样式列表
        /// </summary>
        public async Task<List<string>> UserListAsync()
        {
            // The parameters go through UnifySignTool.UnifyAddSign and the returned value is
            // serialized as the request body. trace_no is a new GUID in "N" format (32 hex digits,
            // no hyphens), so no two requests share one.
            var body = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>()
            {
                { "api_ver",$"{ApplicationConfig.GoodsApiVer}" },
                { "sign_type",$"{(int)SignTypeName.签名并加密}"},
                { "terminal_no",$"{PosInfo.TerminalNo}"},
                { "trace_no",$"{Guid.NewGuid().ToString("N")}"},
                { "user_id",$"{Global.UserInfo.userId}"},
            }));
            // The login token is sent as the whole Authorization value, with no scheme prefix.
            Dictionary<string, string> Headers = new Dictionary<string, string>()
            { { "Authorization", $"{Global.UserInfo.loginToken}" } };

            var result = await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, ApplicationConfig.Urls.UserList), body, Headers);
            // Only the presence of Data is checked, not Success, and null is returned when the
            // response or its Data is missing.
            if (result != null && !string.IsNullOrEmpty(result.Data))
            {
                // The pattern \\ matches one backslash, so every backslash in Data is removed
                // before the string is parsed as a JSON array.
                return JsonConvert.DeserializeObject<List<string>>(Regex.Replace(result.Data, @"\\", ""));
            }
            return null;
        }
        /// <summary>
        /// Fetches price-change records for the request model and returns null when no data comes
        /// back.
        /// </summary>
        public async Task<ProductPriceChangeModel> PriceChangeListAsync(OpenPriceChangeReq model)
        {
            var body = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>()
            {
                { "api_ver",$"{ApplicationConfig.GoodsApiVer}" },
                { "data",model.ToJson()},
                { "sign_type",$"{(int)SignTypeName.签名并加密}"},
                { "terminal_no",$"{PosInfo.TerminalNo}"},
                { "trace_no",$"{Guid.NewGuid().ToString("N")}"},
                { "user_id",$"{Global.UserInfo.userId}"},
            }));
            Dictionary<string, string> Headers = new Dictionary<string, string>()
            { { "Authorization", $"{Global.UserInfo.loginToken}" } };

            var result = await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, ApplicationConfig.Urls.PriceChangeList), body, Headers);
            if (result != null && !string.IsNullOrEmpty(result.Data))
            {
                // Backslashes are stripped as in UserListAsync before the JSON object is
                // deserialized.
                return JsonConvert.DeserializeObject<ProductPriceChangeModel>(Regex.Replace(result.Data, @"\\", ""));
            }
            return null;
        }


        /// <summary>
        /// 批量删除云端库商品信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ProductResBase<ProductDeleteResultModel>> DeleteProductsAsync(OpenProductIdsReq model)
        {
            // The request is serialized to JSON, then its CRLF line breaks are removed and it is
            // trimmed before it is placed in the data field.
            var dataJson = model.ToJson().Replace("\r\n", "");

            ProductResBase<ProductDeleteResultModel> result = new ProductResBase<ProductDeleteResultModel>();
            var body = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                { "api_ver",$"{ApplicationConfig.GoodsApiVer}" },
                { "data",dataJson.Trim()},
                { "sign_type",$"{(int)SignTypeName.签名并加密}"},
                { "terminal_no",$"{PosInfo.TerminalNo}"},
                { "trace_no",$"{Guid.NewGuid().ToString("N")}"},
                { "user_id",$"{Global.UserInfo.userId}"},
            }));
            Dictionary<string, string> Headers = new Dictionary<string, string>()
            { { "Authorization", $"{Global.UserInfo.loginToken}" } };

            var goodsResult = await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, ApplicationConfig.Urls.DeleteProducts), body, Headers);
            // On success the local status change is made and Data stays null. Only the failure
            // branch fills Data.
            if (goodsResult != null && goodsResult.Success)
            {
                // Local rows for these ids are marked deleted, and their barcodes are marked as
                // well (see UpdateProductBatchStatus).
                UpdateProductBatchStatus(model.productIds, ProductStatusType.已删除);
                result.Success = goodsResult.Success;
                result.Message = goodsResult.Message;
            }
            else
            {
                // This branch is reached when the request failed or returned null. A null
                // goodsResult gives a failure result with no data.
                if (goodsResult?.Data != null)
                {
                    // Data is parsed as a delete-result model, presumably listing products the
                    // cloud did not delete.
                    ProductDeleteResultModel data = JsonConvert.DeserializeObject<ProductDeleteResultModel>(goodsResult.Data);
                    result.Data = data;
                }
                result.Success = goodsResult?.Success ?? false;
                result.Message = goodsResult?.Message;
            }
            return result;
        }
        /// <summary>
        /// 商品上架/下架/删除
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ProductResBase> UndercarriageProductAsync(OpenBatchUpdateStatusReq model)
        {
            // Sends the status change in model.pStatus for model.productIds to the batch-status
            // endpoint.
            var body = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                { "api_ver",$"{ApplicationConfig.GoodsApiVer}" },
                { "data",model.ToJson()},
                { "sign_type",$"{(int)SignTypeName.签名并加密}"},
                { "terminal_no",$"{PosInfo.TerminalNo}"},
                { "trace_no",$"{Guid.NewGuid().ToString("N")}"},
                { "user_id",$"{Global.UserInfo.userId}"},
            }));
            Dictionary<string, string> Headers = new Dictionary<string, string>()
            { { "Authorization", $"{Global.UserInfo.loginToken}" } };
            var goodsResult = await _httpRequest.RequestAsync<ProductResBase>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, ApplicationConfig.Urls.BatchUpdateStatus), body, Headers);
            // The local status changes only when the cloud reports success. The raw response,
            // which may be null, goes back to the caller either way.
            if (goodsResult != null && goodsResult.Success)
            {
                // The status sent to the cloud is applied locally too. Which table changes depends
                // on the status; see UpdateProductBatchStatus.
                UpdateProductBatchStatus(model.productIds, model.pStatus);
            }
            return goodsResult;
        }

        /// <summary>
        /// 修改商品价格
        /// </summary>
        /// <param name="updateProductPriceReq"></param>
        /// <returns></returns>
        public async Task<bool> UpdateProductInfoPrice(UpdateProductPriceReq updateProductPriceReq)
        {
            var body = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                { "api_ver",$"{ApplicationConfig.GoodsApiVer}" },
                { "data",updateProductPriceReq.ToJson()},
                { "sign_type",$"{(int)SignTypeName.签名并加密}"},
                { "terminal_no",$"{PosInfo.TerminalNo}"},
                { "trace_no",$"{Guid.NewGuid().ToString("N")}"},
                { "user_id",$"{Global.UserInfo.userId}"},
            }));
            Dictionary<string, string> Headers = new Dictionary<string, string>()
            { { "Authorization", $"{Global.UserInfo.loginToken}" } };
            var db = await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, ApplicationConfig.Urls.UpdatePrice), body, Headers);
            // A null response counts as failure. The local price is written
            // only after the cloud reports success.
            if (db != null && db.Success)
            {

                // Writes the new prices to the local store relation. That method catches its own
                // errors, so a local failure does not change the true returned here.
                UpateProductPrice(updateProductPriceReq);

            }
            return db != null && db.Success;
        }

        /// <summary>
        /// 库存查询
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ProductResBase<string>> QueryStockQuantity(OpenQueryQuantityReq model)
        {
            // This endpoint takes GoodsV3FunApiVer as api_ver, while the other cloud calls here
            // use GoodsApiVer.
            var body = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>()
            {
                { "api_ver",$"{ApplicationConfig.GoodsV3FunApiVer}"},
                { "data",model.ToJson()},
                { "sign_type",$"{(int)SignTypeName.签名并加密}"},
                { "terminal_no",$"{PosInfo.TerminalNo}"},
                { "trace_no",$"{Guid.NewGuid().ToString("N")}"},
                { "user_id",$"{Global.UserInfo.userId}"},
            }));
            Dictionary<string, string> Headers = new Dictionary<string, string>()
            { { "Authorization", $"{Global.UserInfo.loginToken}" } };

            // The response is returned unchanged, possibly null, with no local update.
            return await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, ApplicationConfig.Urls.InventoryQueryQuantity), body, Headers);
        }
        /// <summary>
        /// 查询商品详细数据
        /// </summary>
        /// <param name="ProductId"></param>
        /// <param name="specId"></param>
        /// <returns></returns>
        public ProductDetailInfo GetProductDetailInfo(string ProductId, string specId)
        {
            // An empty product id returns null without a query. An empty specId still runs the
            // query.
            if (string.IsNullOrEmpty(ProductId))
            {
                return null;
            }
            Stopwatch stopwatch = Stopwatch.StartNew();

            // Reads one product spec for the store relation with category, brand, unit, extra data
            // and inventory. Those joins are left joins, so their columns may be null.
            string sql = $@"select p.pStatus,p.slaveProductType, p.id,p.pName,p.coverImageAddress,p.pType,p.weightWay,p.steelyardCode,p.supplierId,pc.PcName,pc.id as PcId,psr.salePrice,pe.timePriceFlag,psr.spStatus,
                psr.purPrice,psr.vipPrice,psr.profitRate,pb.pbName,pu.puName,pe.goodsSpec,p.barCode,pe.pNumber,pe.batchFlag,pe.BarcodeLabel,pe.expireDays,
                pe.expire,pe.productArea,pe.goodsWeight,p.mnemonicCode,psr.storeId,psr.specId,pu.Id as puId,pe.overSellFlag,ppi.avgPurchasePrice,ppi.LastPurchasePrice,ppi.invQuantity 
                from pos_product p 
                join pos_product_store_relation psr on psr.productId = p.id
                left join pos_product_category pc on p.categoryId = pc.id 
                left join pos_product_extra pe on p.id = pe.productId 
                left join pos_product_brand pb on p.brandId = pb.id 
                left join pos_product_unit pu on pu.id = p.unitId 
                left join pos_product_inventory ppi on psr.specId = ppi.productSpecId 
                where p.id =@ProductId and psr.specId=@specId";
            // The logged SQL holds only placeholders, not the id values.
            _logger.Info("商品详情查询sql:" + sql);

            // The inner join on the store relation means a product with no row for this specId
            // gives null, and null is then returned.
            var result = _db.SelectOne<ProductDetailInfo>(sql, new { ProductId, specId });
            if (result == null)
            {
                return null;
            }

            //按售价模式设置进价：上次进价或平均进价
            if (Global.InventoryCache != null && Global.InventoryCache.SalePriceMode == 1)
            {
                // SalePriceMode 1 uses the last purchase price as PurPrice. Any other mode, or no
                // InventoryCache, uses the average purchase price.
                result.PurPrice = result.LastPurchasePrice;
            }
            else
            {
                result.PurPrice = result.AvgPurchasePrice;
            }

            // 停止计时并记录日志
            stopwatch.Stop();
            // The time is logged only when a row was found, because a null result returns earlier.
            _logger.Info($"商品查询sql耗时：{stopwatch.ElapsedMilliseconds}ms");


            return result;
        }
        /// <summary>
        /// 获取子商品信息
        /// </summary>
        /// <param name="partentProductId"></param>
        /// <param name="specId"></param>
        /// <returns></returns>
        public List<ProductInfoDto> GetChildProductInfo(string partentProductId, string specId)
        {
            // An empty parent id returns null and runs no query.
            if (string.IsNullOrEmpty(partentProductId))
            {
                return null;
            }
            Stopwatch stopwatch = Stopwatch.StartNew();

            // Store and tenant ids come from the logged-in user and are placed in the SQL text.
            // Contact rows with dataStatus 99 are left out in both subqueries.
            string sql = $@"SELECT psr.productId, psr.salePrice, p.id, p.pName, p.coverImageAddress, p.barCode, p.pType, p.weightWay,p.steelyardCode, p.mnemonicCode, p.supplierId, p.storeId, pu.puName,ppc.slaveId,ppc.slaveNum  
                    FROM (SELECT id, productId, salePrice FROM pos_product_store_relation WHERE productId IN (SELECT slaveId
                           FROM pos_product_contact
                           WHERE masterId = @partentProductId and masterSpecId=@specId and storeId={Global.UserInfo.user_info.storeId} and tenantId={Global.UserInfo.user_info.tenantId} and dataStatus!=99)
                        ) psr 
                    JOIN pos_product p ON psr.productId = p.id 
                    LEFT JOIN pos_product_unit pu ON p.unitId = pu.id
                    LEFT JOIN (SELECT slaveId,slaveNum  FROM pos_product_contact WHERE masterId = @partentProductId and masterSpecId=@specId and storeId={Global.UserInfo.user_info.storeId} and tenantId={Global.UserInfo.user_info.tenantId} and dataStatus!=99 GROUP BY slaveId,slaveNum ) ppc ON psr.productId = ppc.slaveId";
            _logger.Info("组合商品-成分商品查询sql:" + sql);
            // The join to ppc is grouped by slaveId and slaveNum. A component with two distinct
            // slaveNum values for this parent therefore gives two rows, one for each quantity.
            var data = _db.SelectList<ProductInfoDto>(sql, new { partentProductId, specId });
            // 停止计时并记录日志
            stopwatch.Stop();
            _logger.Info($"组合商品-成分商品查询sql耗时：{stopwatch.ElapsedMilliseconds}ms");
            return data;

        }
        /// <summary>
        /// 根据组合商品规格id查询成分商品列表
        /// </summary>
        /// <param name="parentSpecIds"></param>
        /// <returns></returns>
        public List<PosProductContactDto> GetContactedProductsBySpecIds(IEnumerable<long> parentSpecIds)
        {
            // Null or empty input returns null, not an empty list, so callers must check for null.
            if (parentSpecIds == null || !parentSpecIds.Any())
            {
                return null;
            }

            Stopwatch stopwatch = Stopwatch.StartNew();

            // Every contact row whose masterSpecId is in the given set is read, with no
            // dataStatus, store or tenant filter.
            string sql = $@"select * from pos_product_contact WHERE masterSpecId in ( {parentSpecIds.ToCommaSeparatedString()})";

            _logger.Info("组合商品-成分商品查询sql:" + sql);

            var list = _db.SelectList<PosProductContact>(sql);

            stopwatch.Stop();

            _logger.Info($"组合商品-成分商品查询sql耗时：{stopwatch.ElapsedMilliseconds}ms");

            // Mapster maps each PosProductContact to a PosProductContactDto by matching member
            // names.
            return list.Adapt<List<PosProductContactDto>>();
        }
        /// <summary>
        /// 获取商品标签
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="specId"></param>
        /// <returns></returns>
        public List<string> GetTagsById(string productId, string specId)
        {
            // An empty product id returns null.
            if (string.IsNullOrEmpty(productId))
            {
                return null;
            }
            Stopwatch stopwatch = Stopwatch.StartNew();
            // pcType=1 sits in the LEFT JOIN condition, but the WHERE test on ppc.dataStatus drops
            // rows with no matching category. Only categories with pcType 1 and dataStatus 0 or 1
            // are therefore returned.
            string sql = $@"SELECT ppc.pcName FROM product_category_relation ppca LEFT JOIN pos_product_category ppc ON ppc.id=ppca.categoryId AND ppc.pcType=1 WHERE ppca.productId = @productId and ppca.specId=@specId AND ppc.dataStatus in (0,1) and ppca.dataStatus!=99";
            _logger.Info("获取标签sql:" + sql);
            var data = _db.SelectList<string>(sql, new { productId, specId });
            // 停止计时并记录日志
            stopwatch.Stop();
            _logger.Info($"获取标签sql耗时：{stopwatch.ElapsedMilliseconds}ms");
            return data;
        }

        /// <summary>
        /// Returns the barcodes of one spec whose dataStatus is 1. The id is formatted straight
        /// into the SQL.
        /// </summary>
        public List<string> SelectBarCode(long spedId)
        {
            string sql = string.Format(@"SELECT ppc.barCode FROM pos_product_code ppc WHERE specId = {0} AND dataStatus=1;", spedId);

            return _db.SelectList<string>(sql);
        }

        /// <summary>
        /// 批量更新本地库商品状态
        /// </summary>
        /// <param name="productIds"></param>
        /// <param name="statusValue"></param>
        public void UpdateProductBatchStatus(List<long> productIds, ProductStatusType statusValue)
        {
            // Declared outside the try so the catch can log the last SQL that was built.
            string sql = string.Empty;

            try
            {
                string brearProductIds = string.Empty;
                // Builds the id list, e.g. [3, 5] gives "3,5," and TrimEnd turns it into "3,5".
                foreach (var item in productIds)
                {
                    brearProductIds += item.ToString() + ",";
                }
                // This default updates pos_product.pStatus. It stays in place for 已上架, 已下架, 上架失败,
                // 已停售 and any status the switch does not name.
                sql = string.Format(@"update pos_product set pStatus={0} where id in ({1})", (int)statusValue, brearProductIds.TrimEnd(','));

                switch (statusValue)
                {

                    // These two statuses change spStatus on the store relation rows instead of
                    // pos_product.
                    case ProductStatusType.上架中:
                    case ProductStatusType.下架中:
                        sql = string.Format(@"update pos_product_store_relation set spStatus={0} where productId in ({1})", (int)statusValue, brearProductIds.TrimEnd(','));
                        break;
                    case ProductStatusType.已删除:
                        sql = string.Format(@"update pos_product set pStatus={0} where id in ({1})", (int)statusValue, brearProductIds.TrimEnd(','));
                        // Deleting also sets the product's barcodes to dataStatus 99. That runs
                        // before the product update, so if it throws, the product update is
                        // skipped and the logged SQL is the product statement.
                        string codeSql = $@"update pos_product_code set dataStatus =99 where productId in ({brearProductIds.TrimEnd(',')})";
                        _db.ExecuteNonQuery(codeSql);
                        break;
                    case ProductStatusType.已上架:
                        break;
                    case ProductStatusType.已下架:
                        break;
                    case ProductStatusType.上架失败:
                        break;
                    case ProductStatusType.已停售:
                        break;

                }
                _db.ExecuteNonQuery(sql);


            }
            catch (Exception)
            {
                _logger.Error(@"更新本地库商品状态失败，sql：" + sql);
            }

        }

        public void UpateProductPrice(UpdateProductPriceReq updateProductPriceReq)
        {
            string sql = string.Empty;

            try
            {
                // Margin as a percentage of the sale price: sale 10, purchase 8 gives (10 - 8) /
                // 10 * 100 = 20. A sale price of 0 makes this division throw, and the catch below
                // logs it, so no row is updated.
                decimal profitRate = (updateProductPriceReq.SalePrice - updateProductPriceReq.PurPrice) / updateProductPriceReq.SalePrice * 100;

                // Updates every store relation row of the product, for all of its specs, since
                // only productId is matched.
                sql = string.Format(@"UPDATE pos_product_store_relation SET 
purPrice = {0}, 
salePrice={1},
vipPrice ={2},
profitRate ={3}
WHERE productId = {4}", updateProductPriceReq.PurPrice, updateProductPriceReq.SalePrice, updateProductPriceReq.VipPrice, profitRate, updateProductPriceReq.ProductId);
                _db.ExecuteNonQuery(sql);

            }
            catch (Exception)
            {
                _logger.Error(@"更新本地库商品价格状态失败，sql：" + sql);
            }

        }
    }
}
