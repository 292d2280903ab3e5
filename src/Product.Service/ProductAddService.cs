/*
 * Adds and edits products in two stages: the cloud methods post a signed JSON envelope with the
 * login token to the goods service, and once the cloud succeeds, SaveDb or BatchInsert mirror the
 * product into local tables inside one transaction. Local primary keys come from the cloud
 * response as table-name and id pairs. GetDataIds queues each table's ids in returned order, and
 * NextId takes one per inserted row, so rows are keyed in the order the ids were returned.
 * InsertProduct and UpdateProduct both end in SaveRelations, which writes barcodes, category and
 * tag links and bundle children; the query region reads those same tables back.
 */
using Newtonsoft.Json;
using Product.Core.Interfaces;
using Product.Data.Helper;
using Product.Infrastructure.Enums;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Security;
using Product.Model;
using Product.Model.Product;
using Product.Model.Request;
using Product.Model.Response;
using Product.Service.Http;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Product.Service
{
    /// <summary>
    /// 新增、编辑商品：云端接口，以及云端成功后写入本地商品库
    /// </summary>
    public class ProductAddService : IProductAdd
    {
        /// <summary>
        /// Goods-service HTTP client, local database helper and logger, all set once by the
        /// constructor and never replaced.
        /// </summary>
        private readonly HttpRequest _httpRequest;
        private readonly DBHelper _db;
        private readonly ILogger _logger;

        public ProductAddService(HttpRequest httpRequest, DBHelper db, ILogger logger)
        {
            _httpRequest = httpRequest;
            _db = db;
            _logger = logger;
        }

        #region 本地查询

        /// <summary>
        /// 获取单位详情列表，type小于0时返回全部类型
        /// </summary>
        public List<PosProductUnit> GetProductUnits(int type)
        {
            // A negative type leaves the type filter out of the SQL, while the parameter object
            // still carries it; for example, type 2 appends AND type=@type, and -1 returns every
            // active unit.
            var sql = "SELECT * FROM pos_product_unit WHERE dataStatus=1" + (type >= 0 ? " AND type=@type" : "") + " ORDER BY id";
            // A null result from SelectList becomes an empty list, so callers can iterate without
            // a null check; the other list queries below do the same.
            return _db.SelectList<PosProductUnit>(sql, new { type }) ?? new List<PosProductUnit>();
        }

        /// <summary>
        /// 获取单位列表总数
        /// </summary>
        public int GetProductUnitCount()
        {
            // Counts every active unit with no type filter, so it equals GetProductUnits(-1).Count
            // rather than the count for one type.
            return _db.SelectCount("SELECT COUNT(*) FROM pos_product_unit WHERE dataStatus=1");
        }

        /// <summary>
        /// 获取商品规格的有效条码
        /// </summary>
        public List<PosProductCode> GetProductBarCodes(long productId, long specId)
        {
            // Only rows with dataStatus 1 are returned, so barcodes that UpdateProduct marked 99
            // before rewriting no longer appear here.
            var sql = "SELECT * FROM pos_product_code WHERE productId=@productId AND specId=@specId AND dataStatus=1 ORDER BY id";
            return _db.SelectList<PosProductCode>(sql, new { productId, specId }) ?? new List<PosProductCode>();
        }

        /// <summary>
        /// 条码是否已被有效商品使用（主条码或附加条码）
        /// </summary>
        public bool ExistBarCode(string barCode)
        {
            // A null, empty or blank barcode is reported as free without querying the database.
            if (string.IsNullOrWhiteSpace(barCode))
            {
                return false;
            }
            // The main barcode on any product whose pStatus is not 99 is checked first, then the
            // active extra barcodes; because of ||, the second query runs only when the first
            // finds none.
            var sql = @"SELECT COUNT(*) FROM pos_product WHERE barCode=@barCode AND pStatus<>99";
            var codeSql = @"SELECT COUNT(*) FROM pos_product_code WHERE barCode=@barCode AND dataStatus=1";
            return _db.SelectOne<int>(sql, new { barCode }) > 0 || _db.SelectOne<int>(codeSql, new { barCode }) > 0;
        }

        /// <summary>
        /// 获取组合商品的子商品
        /// </summary>
        public List<ProductInfo> GetPosProductContacts(long productId, long specId)
        {
            // The inner join drops links whose child product row is absent, while the left joins
            // leave price and unit null when the child has no store price or unit row; links
            // marked 99 are skipped.
            var sql = @"SELECT p.id AS Id, ppc.slaveSpecId AS SpecId, p.pName AS Name, p.mnemonicCode AS MnemonicCode, p.steelyardCode AS SteelyardCode,
                               ppc.slaveNum AS SlaveNum, p.coverImageAddress AS GoodsBitmapImage, psr.salePrice AS SalePrice, psr.vipPrice AS VipPrice,
                               p.weightWay AS WeightWay, p.pType AS PType, pu.puName AS UnitName
                        FROM pos_product_contact ppc
                        INNER JOIN pos_product p ON p.id = ppc.slaveId
                        LEFT JOIN pos_product_store_relation psr ON psr.productId = ppc.slaveId AND psr.specId = ppc.slaveSpecId
                        LEFT JOIN pos_product_unit pu ON pu.id = p.unitId
                        WHERE ppc.masterId=@productId AND ppc.masterSpecId=@specId AND ppc.dataStatus!=99
                        ORDER BY ppc.id";
            return _db.SelectList<ProductInfo>(sql, new { productId, specId }) ?? new List<ProductInfo>();
        }

        /// <summary>
        /// 获取商品规格的分类与标签关系
        /// </summary>
        public List<PosProductCateReletionInfo> GetProductCategoryRelations(long productId, long specId)
        {
            // Because of the inner join, a link is returned only if its category row exists and is
            // not marked 99; path, type, built-in flag and name come from that category row.
            var sql = @"SELECT pcr.id AS Id, pcr.storeId AS StoreId, pcr.tenantId AS TenantId, pcr.categoryId AS CategoryId, pcr.specId AS SpecId,
                               pcr.productId AS ProductId, pc.categoryPath AS CategoryPath, pc.pcType AS PcType, pc.builtIn AS BuiltIn, pc.pcName AS PcName
                        FROM product_category_relation pcr
                        INNER JOIN pos_product_category pc ON pc.id = pcr.categoryId
                        WHERE pcr.productId=@productId AND pcr.specId=@specId AND pcr.dataStatus!=99 AND pc.dataStatus!=99
                        ORDER BY pcr.id";
            return _db.SelectList<PosProductCateReletionInfo>(sql, new { productId, specId }) ?? new List<PosProductCateReletionInfo>();
        }

        #endregion

        #region 云端接口

        /// <summary>
        /// 批量添加商品接口
        /// </summary>
        public async Task<ProductResBase<ProductCommonAddBatchResp>> BatchProduct(OpenProductCommonAddReq commonAddReq)
        {
            // Returns the wrapped cloud response as is; writing the created products locally is a
            // separate BatchInsert call.
            return await _httpRequest.RequestAsync<ProductResBase<ProductCommonAddBatchResp>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/product/common/addBatch"), BuildBody(commonAddReq), BuildHeaders());
        }

        /// <summary>
        /// 新增（productId为0）或编辑商品，成功时ResponseData为各表写入的主键
        /// </summary>
        public async Task<ProductResBase<string>> AddOrEditProduct(ProductAddAndEditModel product, MivedorProductType productType)
        {
            // A productId above 0 selects the update endpoint, and 0 or below the add endpoint;
            // SaveDb later applies the same test to choose a local update or insert.
            var path = product.productId > 0 ? "/open/product/common/update" : "/open/product/common/add";
            _logger.Info($"{(product.productId > 0 ? "编辑" : "新增")}{productType.GetDescription()}：{product.pName}");
            return await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, path), BuildBody(product), BuildHeaders());
        }

        /// <summary>
        /// 生成商品条码
        /// </summary>
        public async Task<Dictionary<string, string>> GenerateCode(ProductBarCodeRequest product)
        {
            // Unlike the other cloud calls, the wrapper is unpacked here: only a successful
            // response with non-null data is returned.
            var result = await _httpRequest.RequestAsync<ProductResBase<Dictionary<string, string>>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/product/code/generate"), BuildBody(product), BuildHeaders());
            if (result.Success && result.Data != null)
            {
                return result.Data;
            }
            // On failure, the message is logged and an empty dictionary comes back instead of null
            // or an exception.
            _logger.Warn("生成商品条码失败：" + result.Message);
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// 图库搜索商品图片
        /// </summary>
        public async Task<ProductResBase<SearchImgResult>> SearchImg(SearchImgRequest request)
        {
            return await _httpRequest.RequestAsync<ProductResBase<SearchImgResult>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/product/image/search"), BuildBody(request), BuildHeaders());
        }

        /// <summary>
        /// AI绘图历史，失败时为null
        /// </summary>
        public async Task<AiHistoryResult> AiHistory()
        {
            // Passing null to BuildBody sends only the signed envelope, with no data field.
            var result = await _httpRequest.RequestAsync<ProductResBase<AiHistoryResult>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/product/ai/image/history"), BuildBody(null), BuildHeaders());
            // Any unsuccessful response becomes null, and its message is not passed on.
            return result.Success ? result.Data : null;
        }

        /// <summary>
        /// 提交AI绘图任务
        /// </summary>
        public async Task<ProductResBase<AiCreateImageResult>> AiJobSubmit(AiCreateImageRequest request)
        {
            return await _httpRequest.RequestAsync<ProductResBase<AiCreateImageResult>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/product/ai/image/submit"), BuildBody(request), BuildHeaders());
        }

        /// <summary>
        /// 查询AI绘图任务
        /// </summary>
        public async Task<ProductResBase<AiQueryResult>> AiJobQuery(string taskId)
        {
            // The task id is wrapped in an anonymous object, so the data field carries an object
            // with a taskId property rather than a bare string.
            return await _httpRequest.RequestAsync<ProductResBase<AiQueryResult>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/product/ai/image/query"), BuildBody(new { taskId }), BuildHeaders());
        }

        /// <summary>
        /// 签名后的请求体，data为null时不带data
        /// </summary>
        private static string BuildBody(object data)
        {
            // Every request carries the API version, sign type, terminal number, user id and a
            // trace number; the trace number is a new GUID in N format (32 hex digits, no
            // hyphens), so no two calls share one.
            var parameters = new Dictionary<string, string>
            {
                { "api_ver",$"{ApplicationConfig.GoodsApiVer}" },
                { "sign_type",$"{(int)SignTypeName.签名并加密}"},
                { "terminal_no",$"{PosInfo.TerminalNo}"},
                { "trace_no",$"{Guid.NewGuid().ToString("N")}"},
                { "user_id",$"{Global.UserInfo.userId}"},
            };
            // The payload is serialized to its own JSON string and stored as a string value, so
            // the body holds JSON nested inside JSON.
            if (data != null)
            {
                parameters.Add("data", data.ToJson());
            }
            // The dictionary returned by UnifyAddSign, rather than the input parameters, is what
            // gets serialized as the request body.
            return JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(parameters));
        }

        private static Dictionary<string, string> BuildHeaders()
        {
            // The login token is sent as the bare Authorization value with no scheme prefix, and
            // it is read from Global on each call, so a new login applies to the next request.
            return new Dictionary<string, string>() { { "Authorization", $"{Global.UserInfo.loginToken}" } };
        }

        #endregion

        #region 写入本地库

        /// <summary>
        /// 批量新增成功的商品写入本地库，返回写入的商品数
        /// </summary>
        public int BatchInsert(ObservableCollection<BetchAddProductModel> models, List<productAddBatchDataRespList> productAddBatchDataResps)
        {
            // If either list is null, nothing is written and 0 is returned.
            if (models == null || productAddBatchDataResps == null)
            {
                return 0;
            }
            var count = 0;
            try
            {
                // All rows are written in one ExecuteTransaction call; an exception from any of
                // them is logged below and 0 is returned for the whole batch, even if count had
                // already grown.
                _db.ExecuteTransaction(() =>
                {
                    foreach (var resp in productAddBatchDataResps)
                    {
                        // Each response is paired with its source row by comparing the model Id's
                        // string form with resp.id, so Id 15 matches "15"; responses with no
                        // matching row write nothing.
                        var model = models.FirstOrDefault(o => o != null && o.Id.ToString().Equals(resp.id));
                        if (model == null)
                        {
                            continue;
                        }
                        // A batch row becomes an active common product with overselling on;
                        // weightWay COMMON maps to 0 in BuildProductRow, and a blank barcode gives
                        // a null list, so SaveRelations writes no code.
                        var product = new ProductAddAndEditModel
                        {
                            pName = model.Name,
                            barCodeList = string.IsNullOrEmpty(model.BarCode) ? null : new List<string> { model.BarCode },
                            categoryId = model.CategoryId,
                            unitId = model.UnitId,
                            unitName = model.Unit,
                            salePrice = model.Price.ToDecimal(),
                            coverImageAddress = model.GoodsBitmapImage,
                            mnemonicCode = model.PyCode,
                            productTypeEnum = "COMMON",
                            weightWay = "COMMON",
                            pStatus = 1,
                            overSellFlag = 1
                        };
                        // The model's PyCode goes in as the pinyin code; count grows only when the
                        // cloud returned both the product key and the spec key.
                        if (InsertProduct(product, resp.productAddDataRespList, MivedorProductType.Common, model.PyCode))
                        {
                            count++;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "批量新增商品写入本地库出错");
                return 0;
            }
            return count;
        }

        /// <summary>
        /// 新增或编辑成功后写入本地库。新增时各表主键取自云端返回（表名→主键），编辑时沿用原商品与规格Id。
        /// 成功返回商品Id，失败返回0
        /// </summary>
        public long SaveDb(ProductAddAndEditModel product, List<ProductResponse> responses, MivedorProductType productType, ProductInfo productInfo = null)
        {
            try
            {
                // productId stays 0 unless the chosen branch finishes, so 0 means failure whether
                // the insert was skipped or an exception was caught.
                long productId = 0;
                _db.ExecuteTransaction(() =>
                {
                    // An existing id means edit: the local rows are updated in place and the
                    // submitted id is returned.
                    if (product.productId > 0)
                    {
                        UpdateProduct(product, responses, productType);
                        productId = product.productId;
                    }
                    else if (InsertProduct(product, responses, productType, null))
                    {
                        // InsertProduct writes the cloud-assigned id back into product.productId,
                        // so it is read only after that call returns true.
                        productId = product.productId;
                    }
                });
                return productId;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"商品[{product.pName}]写入本地库出错");
                return 0;
            }
        }

        /// <summary>
        /// 新增商品的各表记录；云端没有返回商品或规格主键时不写入
        /// </summary>
        private bool InsertProduct(ProductAddAndEditModel product, List<ProductResponse> responses, MivedorProductType productType, string pinYinCode)
        {
            // The first pos_product and pos_product_spec ids in the response become this product's
            // keys; for example, responses pos_product 101 and pos_product_spec 202 give productId
            // 101 and specId 202.
            var productId = NextId(GetDataIds(responses, "pos_product"));
            var specId = NextId(GetDataIds(responses, "pos_product_spec"));
            // Without both keys nothing is written and false is returned, which BatchInsert and
            // SaveDb both treat as not saved.
            if (productId == null || specId == null)
            {
                _logger.Warn($"商品[{product.pName}]云端未返回商品或规格主键，不写入本地库");
                return false;
            }
            // The ids are written back into the model so that SaveRelations, SaveDb and the caller
            // all see the new keys.
            product.productId = productId.Value;
            product.productSpecId = specId.Value;
            var user = Global.UserInfo;
            // One timestamp is shared by every row written for this product.
            var now = DateTime.Now;
            var row = BuildProductRow(product, productType, pinYinCode);

            // The product row always gets pStatus 1, version 0 and source 0; the submitted pStatus
            // is stored only as spStatus on the store price row.
            _db.ExecuteNonQuery(@"INSERT INTO pos_product (id, tenantId, storeId, pName, barCode, mnemonicCode, steelyardCode, categoryId, categoryPath, unitId,
                                    coverImageAddress, pType, weightWay, pStatus, slaveProductType, pinYinCode, createUser, createDate, version, source)
                                  VALUES (@Id, @TenantId, @StoreId, @PName, @BarCode, @MnemonicCode, @SteelyardCode, @CategoryId, @CategoryPath, @UnitId,
                                    @CoverImageAddress, @PType, @WeightWay, 1, @SlaveProductType, @PinYinCode, @CreateUser, @CreateDate, 0, 0)",
                new
                {
                    Id = product.productId,
                    TenantId = user.user_info.tenantId,
                    StoreId = user.user_info.storeId,
                    row.PName,
                    row.BarCode,
                    row.MnemonicCode,
                    row.SteelyardCode,
                    row.CategoryId,
                    row.CategoryPath,
                    row.UnitId,
                    row.CoverImageAddress,
                    row.PType,
                    row.WeightWay,
                    row.SlaveProductType,
                    row.PinYinCode,
                    CreateUser = user.userId,
                    CreateDate = now
                });

            _db.ExecuteNonQuery(@"INSERT INTO pos_product_spec (id, tenantId, productId, psStatus, createUser, createDate, version)
                                  VALUES (@Id, @TenantId, @ProductId, 1, @CreateUser, @CreateDate, 0)",
                new { Id = product.productSpecId, TenantId = user.user_info.tenantId, ProductId = product.productId, CreateUser = user.userId, CreateDate = now });

            // NextId returns null when the response has no pos_product_store_relation key, and
            // that null is bound as the Id.
            _db.ExecuteNonQuery(@"INSERT INTO pos_product_store_relation (id, storeId, productId, specId, purPrice, salePrice, vipPrice, profitRate, spStatus, tenantId, createUser, createDate, version, source)
                                  VALUES (@Id, @StoreId, @ProductId, @SpecId, @PurPrice, @SalePrice, @VipPrice, @ProfitRate, @SpStatus, @TenantId, @CreateUser, @CreateDate, 0, 0)",
                new
                {
                    Id = NextId(GetDataIds(responses, "pos_product_store_relation")),
                    StoreId = user.user_info.storeId,
                    ProductId = product.productId,
                    SpecId = product.productSpecId,
                    PurPrice = product.purPrice,
                    SalePrice = product.salePrice,
                    VipPrice = product.vipPrice,
                    ProfitRate = GetProfitRate(product),
                    SpStatus = product.pStatus,
                    TenantId = user.user_info.tenantId,
                    CreateUser = user.userId,
                    CreateDate = now
                });

            // The flags are stored as their string form, so 1 is written as "1"; the Id comes from
            // the response the same way as above.
            _db.ExecuteNonQuery(@"INSERT INTO pos_product_extra (id, storeId, productId, specId, overSellFlag, timePriceFlag, dataStatus, tenantId, createUser, createDate, version, source)
                                  VALUES (@Id, @StoreId, @ProductId, @SpecId, @OverSellFlag, @TimePriceFlag, 1, @TenantId, @CreateUser, @CreateDate, 0, 0)",
                new
                {
                    Id = NextId(GetDataIds(responses, "pos_product_extra")),
                    StoreId = user.user_info.storeId,
                    ProductId = product.productId,
                    SpecId = product.productSpecId,
                    OverSellFlag = product.overSellFlag.ToString(),
                    TimePriceFlag = product.timePriceFlag.ToString(),
                    TenantId = user.user_info.tenantId,
                    CreateUser = user.userId,
                    CreateDate = now
                });

            // Zero opening stock writes no inventory row; otherwise, average and last purchase
            // price both start at the purchase price, and an existing row with a conflicting key
            // is replaced.
            if (product.invNum != 0)
            {
                _db.ExecuteNonQuery(@"INSERT OR REPLACE INTO pos_product_inventory (productSpecId, dataVersion, tenantId, storeId, productId, invQuantity, avgPurchasePrice, lastPurchasePrice, dataStatus)
                                      VALUES (@ProductSpecId, 0, @TenantId, @StoreId, @ProductId, @InvQuantity, @PurPrice, @PurPrice, 1)",
                    new { ProductSpecId = product.productSpecId, TenantId = user.user_info.tenantId, StoreId = user.user_info.storeId, ProductId = product.productId, InvQuantity = product.invNum, PurPrice = product.purPrice });
            }

            // Relations are written last because they need the product and spec ids assigned
            // above.
            SaveRelations(product, responses, productType);
            return true;
        }

        /// <summary>
        /// 编辑商品：更新商品、门店价格与扩展信息，条码、分类标签与组合子商品按本次提交重写
        /// </summary>
        private void UpdateProduct(ProductAddAndEditModel product, List<ProductResponse> responses, MivedorProductType productType)
        {
            var user = Global.UserInfo;
            var now = DateTime.Now;
            // Null is passed as the pinyin code, but it has no effect on the stored row, since the
            // update statement does not set pinYinCode.
            var row = BuildProductRow(product, productType, null);

            // Only the listed columns and the modify stamps change; tenant, store, status,
            // creation fields and pinyin code keep their stored values.
            _db.ExecuteNonQuery(@"UPDATE pos_product SET pName=@PName, barCode=@BarCode, mnemonicCode=@MnemonicCode, steelyardCode=@SteelyardCode, categoryId=@CategoryId,
                                    categoryPath=@CategoryPath, unitId=@UnitId, coverImageAddress=@CoverImageAddress, pType=@PType, weightWay=@WeightWay,
                                    slaveProductType=@SlaveProductType, modifyUser=@ModifyUser, modifyDate=@ModifyDate
                                  WHERE id=@Id",
                new
                {
                    Id = product.productId,
                    row.PName,
                    row.BarCode,
                    row.MnemonicCode,
                    row.SteelyardCode,
                    row.CategoryId,
                    row.CategoryPath,
                    row.UnitId,
                    row.CoverImageAddress,
                    row.PType,
                    row.WeightWay,
                    row.SlaveProductType,
                    ModifyUser = user.userId,
                    ModifyDate = now
                });

            // Only this store's price row for the spec is updated; if none exists, nothing is
            // inserted, unlike the extra row below.
            _db.ExecuteNonQuery(@"UPDATE pos_product_store_relation SET purPrice=@PurPrice, salePrice=@SalePrice, vipPrice=@VipPrice, profitRate=@ProfitRate, spStatus=@SpStatus,
                                    modifyUser=@ModifyUser, modifyDate=@ModifyDate
                                  WHERE productId=@ProductId AND specId=@SpecId AND storeId=@StoreId",
                new
                {
                    PurPrice = product.purPrice,
                    SalePrice = product.salePrice,
                    VipPrice = product.vipPrice,
                    ProfitRate = GetProfitRate(product),
                    SpStatus = product.pStatus,
                    ModifyUser = user.userId,
                    ModifyDate = now,
                    ProductId = product.productId,
                    SpecId = product.productSpecId,
                    StoreId = user.user_info.storeId
                });

            // The affected-row count from ExecuteNonQuery shows whether an extra row already
            // existed for this spec.
            var extraCount = _db.ExecuteNonQuery(@"UPDATE pos_product_extra SET overSellFlag=@OverSellFlag, timePriceFlag=@TimePriceFlag, modifyUser=@ModifyUser, modifyDate=@ModifyDate
                                                   WHERE productId=@ProductId AND specId=@SpecId",
                new
                {
                    OverSellFlag = product.overSellFlag.ToString(),
                    TimePriceFlag = product.timePriceFlag.ToString(),
                    ModifyUser = user.userId,
                    ModifyDate = now,
                    ProductId = product.productId,
                    SpecId = product.productSpecId
                });
            // When no extra row matched, one is inserted instead, using the first
            // pos_product_extra id from the response, or null if none was returned.
            if (extraCount <= 0)
            {
                _db.ExecuteNonQuery(@"INSERT INTO pos_product_extra (id, storeId, productId, specId, overSellFlag, timePriceFlag, dataStatus, tenantId, createUser, createDate, version, source)
                                      VALUES (@Id, @StoreId, @ProductId, @SpecId, @OverSellFlag, @TimePriceFlag, 1, @TenantId, @CreateUser, @CreateDate, 0, 0)",
                    new
                    {
                        Id = NextId(GetDataIds(responses, "pos_product_extra")),
                        StoreId = user.user_info.storeId,
                        ProductId = product.productId,
                        SpecId = product.productSpecId,
                        OverSellFlag = product.overSellFlag.ToString(),
                        TimePriceFlag = product.timePriceFlag.ToString(),
                        TenantId = user.user_info.tenantId,
                        CreateUser = user.userId,
                        CreateDate = now
                    });
            }

            // Existing barcodes and category or tag links are soft-deleted with dataStatus 99
            // before SaveRelations writes the submitted set; anything not resubmitted then stays
            // hidden from the queries above, which filter on dataStatus.
            var keys = new { ProductId = product.productId, SpecId = product.productSpecId };
            _db.ExecuteNonQuery("UPDATE pos_product_code SET dataStatus=99 WHERE productId=@ProductId AND specId=@SpecId", keys);
            _db.ExecuteNonQuery("UPDATE product_category_relation SET dataStatus=99 WHERE productId=@ProductId AND specId=@SpecId", keys);
            // Bundle children are cleared only for MakeUp products, the same condition under which
            // SaveRelations writes them back.
            if (productType == MivedorProductType.MakeUp)
            {
                _db.ExecuteNonQuery("UPDATE pos_product_contact SET dataStatus=99 WHERE masterId=@ProductId AND masterSpecId=@SpecId", keys);
            }
            SaveRelations(product, responses, productType);
        }

        /// <summary>
        /// 条码、分类与标签关系、组合子商品
        /// </summary>
        private void SaveRelations(ProductAddAndEditModel product, List<ProductResponse> responses, MivedorProductType productType)
        {
            var user = Global.UserInfo;
            var now = DateTime.Now;

            // Ids are taken in the order of the distinct non-blank barcodes; for example, "A", "",
            // "A", "B" writes A and B with the first two pos_product_code ids, and any barcode
            // beyond the returned ids gets a null id.
            var codeIds = GetDataIds(responses, "pos_product_code");
            foreach (var barCode in (product.barCodeList ?? new List<string>()).Where(o => !string.IsNullOrWhiteSpace(o)).Distinct())
            {
                // INSERT OR REPLACE means a row that conflicts on a unique key is replaced, so the
                // transaction does not fail on it.
                _db.ExecuteNonQuery(@"INSERT OR REPLACE INTO pos_product_code (id, storeId, productId, specId, barCode, dataStatus, tenantId, createUser, createDate, version, source)
                                      VALUES (@Id, @StoreId, @ProductId, @SpecId, @BarCode, 1, @TenantId, @CreateUser, @CreateDate, 0, 0)",
                    new
                    {
                        Id = NextId(codeIds),
                        StoreId = user.user_info.storeId,
                        ProductId = product.productId,
                        SpecId = product.productSpecId,
                        BarCode = barCode,
                        TenantId = user.user_info.tenantId,
                        CreateUser = user.userId,
                        CreateDate = now
                    });
            }

            // 分类在前，标签在后，与云端返回的关系主键顺序一致
            var categoryIds = new List<long>();
            // A categoryId of 0 or less adds no category link; tags follow, and only tags with a
            // positive tagId are included.
            if (product.categoryId > 0)
            {
                categoryIds.Add(product.categoryId);
            }
            categoryIds.AddRange((product.tagList ?? new List<ProductTagVo>()).Where(o => o.tagId.HasValue && o.tagId.Value > 0).Select(o => o.tagId.Value));
            var relationIds = GetDataIds(responses, "product_category_relation");
            // Distinct keeps the first occurrence, so a tag equal to the category, e.g. category 5
            // and tag 5, is written once and uses only one relation id.
            foreach (var categoryId in categoryIds.Distinct())
            {
                _db.ExecuteNonQuery(@"INSERT OR REPLACE INTO product_category_relation (id, storeId, tenantId, categoryId, specId, productId, createUser, createDate, version, dataStatus)
                                      VALUES (@Id, @StoreId, @TenantId, @CategoryId, @SpecId, @ProductId, @CreateUser, @CreateDate, 0, 1)",
                    new
                    {
                        Id = NextId(relationIds),
                        StoreId = user.user_info.storeId,
                        TenantId = user.user_info.tenantId,
                        CategoryId = categoryId,
                        SpecId = product.productSpecId,
                        ProductId = product.productId,
                        CreateUser = user.userId,
                        CreateDate = now
                    });
            }

            // Bundle children are written only for MakeUp products with a child list; each child
            // takes the next pos_product_contact id, and duplicate children are not merged.
            if (productType == MivedorProductType.MakeUp && product.productConcatList != null)
            {
                var contactIds = GetDataIds(responses, "pos_product_contact");
                foreach (var slave in product.productConcatList)
                {
                    _db.ExecuteNonQuery(@"INSERT OR REPLACE INTO pos_product_contact (id, storeId, masterId, masterSpecId, slaveId, slaveSpecId, slaveNum, dataStatus, tenantId, createUser, createDate, version, source)
                                          VALUES (@Id, @StoreId, @MasterId, @MasterSpecId, @SlaveId, @SlaveSpecId, @SlaveNum, 1, @TenantId, @CreateUser, @CreateDate, 0, 0)",
                        new
                        {
                            Id = NextId(contactIds),
                            StoreId = user.user_info.storeId,
                            MasterId = product.productId,
                            MasterSpecId = product.productSpecId,
                            SlaveId = slave.slaveId,
                            SlaveSpecId = slave.slaveSpecId,
                            SlaveNum = slave.slaveNum,
                            TenantId = user.user_info.tenantId,
                            CreateUser = user.userId,
                            CreateDate = now
                        });
                }
            }
        }

        /// <summary>
        /// 商品表的字段：主条码取第一个条码，分类路径取自本地分类，称重方式与组合子商品类型由提交的枚举名换算
        /// </summary>
        private PosProduct BuildProductRow(ProductAddAndEditModel product, MivedorProductType productType, string pinYinCode)
        {
            // The category path is read from the local category table at save time, and only when
            // categoryId is positive; otherwise it is null.
            var categoryPath = product.categoryId > 0
                ? _db.SelectOne<string>("SELECT categoryPath FROM pos_product_category WHERE id=@categoryId", new { product.categoryId })
                : null;
            // The first non-blank barcode becomes the main barcode; weightWay WEIGHING maps to 1,
            // COUNT to 2 and anything else to 0; slave type WEIGHT maps to "11", else null; PType
            // is the enum's integer value.
            return new PosProduct
            {
                PName = product.pName,
                BarCode = product.barCodeList?.FirstOrDefault(o => !string.IsNullOrWhiteSpace(o)),
                MnemonicCode = product.mnemonicCode,
                SteelyardCode = product.steelyardCode,
                CategoryId = product.categoryId,
                CategoryPath = categoryPath,
                UnitId = product.unitId.ToString(),
                CoverImageAddress = product.coverImageAddress,
                PType = (int)productType,
                WeightWay = product.weightWay == "WEIGHING" ? 1 : product.weightWay == "COUNT" ? 2 : 0,
                SlaveProductType = product.slaveProductTypeEnum == "WEIGHT" ? "11" : null,
                PinYinCode = pinYinCode ?? product.mnemonicCode
            };
        }

        /// <summary>
        /// 毛利率（%）：(售价-进价)/售价，售价为0时为0
        /// </summary>
        private static decimal GetProfitRate(ProductAddAndEditModel product)
        {
            // The result is a percentage of the sale price: sale 10 and purchase 7 give
            // (10-7)/10*100 = 30. A zero sale price returns 0 instead of dividing by zero, and a
            // purchase price above the sale price gives a negative rate.
            return product.salePrice == 0 ? 0 : (product.salePrice - product.purPrice) / product.salePrice * 100;
        }

        /// <summary>
        /// 云端返回中某表的主键，按返回顺序
        /// </summary>
        private static Queue<long> GetDataIds(List<ProductResponse> responses, string tableName)
        {
            // Table names match without regard to case, and ids that ToLong turns into 0 or less
            // are dropped, so the queue can be shorter than the matching response rows; a null
            // response list gives an empty queue.
            return new Queue<long>((responses ?? new List<ProductResponse>())
                .Where(o => string.Equals(o.tableName, tableName, StringComparison.OrdinalIgnoreCase))
                .Select(o => o.dataId.ToLong())
                .Where(o => o > 0));
        }

        /// <summary>
        /// 取下一个主键；没有时为null，由本地库分配
        /// </summary>
        private static long? NextId(Queue<long> ids)
        {
            // Each call consumes one id, so each table needs its own queue, and the queue order
            // decides which row receives which key.
            return ids.Count > 0 ? ids.Dequeue() : null;
        }

        #endregion
    }
}
