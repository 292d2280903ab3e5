/*
 * Keeps a local SQLite table, pos_product_inventory, in step with stock held by a remote inventory
 * service, and exposes that service's inventory, receipt, waste, expiry and supplier queries.
 * Local writes go through DBHelper, either as single statements or, for batches, on one connection
 * and transaction so a batch commits or rolls back as a whole. Remote calls build a parameter
 * dictionary, sign it, serialize it to JSON and post it with the login token as the Authorization
 * header. Many of them return a string Data field that is stripped of backslashes and then
 * deserialized. The two Notify handlers and AutoUnpackToSale join both sides: they fetch from the
 * server, write the result locally, and in the Notify cases publish an event. Every remote call
 * reads Global.UserInfo and PosInfo when it runs, so a user must be logged in first.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Prism.Events;

using Newtonsoft.Json;
using Product.Data.Helper;
using Product.Infrastructure.Utils;
using Product.Model.Request;
using Product.Model.Request.PackReq;
using Product.Model.Response;
using Product.Model.Response.PackReq;
using Product.Service.Http;

using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Dtos.Product;
using NLog;
using Product.Infrastructure.Enums;
using Product.Infrastructure.Extensions;
using Product.Core.Interfaces;
using Product.Infrastructure.Security;
using Mapster;

namespace Product.Service
{
    /// <summary>
    /// 商品库存接口
    /// </summary>
    public class ProductStockService : SignUtil, IProductStockService
    {
        /// <summary>
        /// Typed client: RequestAsync deserializes the response envelope into the given type.
        /// GetInventorystatistics, QueryInventoryList and UnboxingAndSellingGoods use the static
        /// SendAsync client and parse the raw body instead.
        /// </summary>
        private readonly HttpRequest _httpRequest;

        /// <summary>
        /// Runs single statements itself (ExecuteNonQuery, SelectList) and also hands out raw
        /// connections through CreteConnection for the methods that need an explicit transaction.
        /// </summary>
        private readonly DBHelper _db;

        private readonly ILogger _logger;
        /// <summary>
        /// Used only to publish UpdataInventoryInfoEvent after pushed stock has been written to the
        /// local table.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// All four dependencies are stored as passed; none is checked for null, so a missing one
        /// surfaces only when a method that uses it runs.
        /// </summary>
        public ProductStockService(HttpRequest httpRequest, ILogger logger, DBHelper db, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _httpRequest = httpRequest;
            _logger = logger;
            _db = db;
        }
        /// <summary>
        /// Inserts one inventory row for the current store. The store id comes from
        /// Global.UserInfo.user_info, which must be set. Only ProductName is passed as a bound
        /// parameter; the ids are written into the SQL text.
        /// </summary>
        public void AddStock(ProductStockDto productStock)
        {
            var sql = $" INSERT INTO pos_product_inventory (" +
                       $"   storeId,    storeName,   productId,specId,   productName,  invQuantity,  avgPurchasePrice, lastPurchasePrice,   dataStatus) " +
                       $"VALUES ( "+
                        $" {Global.UserInfo.user_info.storeId},  '示例门店3',  {productStock.Id}, {productStock.SpecId}, @ProductName,100.0000,20.50,18.75, 1 );";
            _db.ExecuteNonQuery(sql, new { productStock.ProductName });
        }
        /// <summary>
        /// 获取所有商品库存信息
        /// </summary>
        /// <returns></returns>
        public List<ProductStockDto> GetAllStocks()
        {
            // Maps every row of the table, for every store, onto ProductStockDto by column name;
            // an empty table gives an empty list.
            var sql = "select * from pos_product_inventory ";
            return _db.SelectList<ProductStockDto>(sql, null);
        }
        /// <summary>
        /// 加/减 商品库存
        /// </summary>
        /// <param name="specId">规格id</param>
        /// <param name="quantity">数量</param>
        /// <returns></returns>
        public int AddOrReduceStock(long specId, int quantity)
        {
            // Relative change: a positive quantity adds and a negative one subtracts, e.g.
            // invQuantity 10 with quantity -3 becomes 7. The return value is the affected row
            // count, so 0 means no row has that specId. This method and UpdateStock match on the
            // specId column, whereas BatchSync, UpdateCoverBatchSync and UpdateInvQuatity match on
            // productSpecId.
            var sql = $"update pos_product_inventory set invQuantity= invQuantity + {quantity} where specId='{specId}' ";
            return _db.ExecuteNonQuery(sql, null);
        }
        /// <summary>
        /// 更新商品库存
        /// </summary>
        /// <param name="specId">规格id</param>
        /// <param name="quantity">数量</param>
        /// <returns></returns>
        public int UpdateStock(long specId, int quantity)
        {
            // Absolute overwrite of the quantity, unlike AddOrReduceStock; returns the affected
            // row count.
            var sql = $"update pos_product_inventory set invQuantity={quantity} where specId='{specId}' ";
            return _db.ExecuteNonQuery(sql, null);
        }
        /// <summary>
        /// 商品盘点同步
        /// </summary>
        /// <param name="specId"></param>
        /// <returns></returns>
        public bool SingleSync(long specId)
        {
            return false;
        }
        /// <summary>
        /// 基于字典批量加商品库存
        /// </summary>
        /// <param name="dics">
        /// key--->ProductSpecId
        /// val--->库存数量
        /// </param>
        /// <param name="batchSize">批次size</param>
        /// <returns></returns>
        public int UpdateAddBatchSync(Dictionary<long, decimal> dics, int batchSize = 100)
        {
            // Income maps to the "+" operator in BatchSync, so each dictionary value is added to
            // the current quantity of its spec.
            return BatchSync(dics, MiveDorSaleOrderType.Income, batchSize);
        }
        /// <summary>
        /// 基于字典批量减商品库存
        /// </summary>
        /// <param name="dics">
        /// key--->ProductSpecId
        /// val--->库存数量
        /// </param>
        /// <param name="batchSize">批次size</param>
        /// <returns></returns>
        public int UpdateReduceBatchSync(Dictionary<long, decimal> dics, int batchSize = 100)
        {
            // Expend maps to the "-" operator in BatchSync, so each dictionary value is subtracted
            // from the current quantity of its spec.
            return BatchSync(dics, MiveDorSaleOrderType.Expend, batchSize);
        }
        /// <summary>
        /// Applies every entry of dics (spec id to quantity) in slices of batchSize, building one
        /// CASE-based UPDATE per slice. All slices share one transaction, so the result is all or
        /// nothing. Returns the summed affected rows, or 0 after any failure.
        /// </summary>
        public int BatchSync(Dictionary<long, decimal> dics,MiveDorSaleOrderType saleOrderType, int batchSize = 100)
        {
            // Used as the loop bound, so dics must not change while this method runs, or the
            // index-based slices go out of step.
            var total = dics.Count;
            var successCnt = 0;
            // Starting value only; the switch below always assigns it, and it is also used in the
            // error log.
            string invOperator = "+";
            switch (saleOrderType)
            {
                case MiveDorSaleOrderType.Expend://-
                    invOperator = "-";
                    break;
                case MiveDorSaleOrderType.Income://+
                    invOperator = "+";
                    break;
                // Any sale order type other than Expend or Income overwrites the quantity with the
                // dictionary value instead of adjusting it.
                default:
                    invOperator = "=";//直接更新库存
                    break;
            }

            // One connection and transaction for all slices, so a failure in a later slice also
            // undoes the slices that already ran.
            using (var conn = _db.CreteConnection())
            {
                conn.Open();
                using (var transaction = conn.BeginTransaction())
                {
                    try
                    {
                        var keys = dics.Keys.ToList();
                        //控制批次数量
                        for (int i = 0; i < total; i += batchSize)
                        {
                            // Picks the entries whose enumeration index lies in [i, i +
                            // batchSize). With 250 entries and batchSize 100 the loop runs for i =
                            // 0, 100 and 200, giving slices of 100, 100 and 50 entries. The whole
                            // dictionary is scanned once per slice.
                            var currentSlice = dics.Where((kv, index) => index >= i && index < i + batchSize).ToDictionary(kv => kv.Key, kv => kv.Value);
                            //更新当前批次
                            var sql = $@"UPDATE pos_product_inventory SET invQuantity = CASE productSpecId ";
                            foreach (var item in currentSlice)
                            {
                                // For a slice {11: 3, 12: 5} with "-", the text grows to "... CASE
                                // productSpecId WHEN 11 THEN invQuantity - 3 WHEN 12 THEN
                                // invQuantity - 5 ". With "=" it becomes "WHEN 11 THEN 3 ...".
                                sql += invOperator == "="
                                    ? $"WHEN {item.Key} THEN {item.Value} "
                                    : $"WHEN {item.Key} THEN invQuantity {invOperator} {item.Value} ";
                            }

                            // The IN list limits the update to the slice's specs. A CASE with no
                            // ELSE yields NULL for any unmatched row, so without this WHERE every
                            // other row's quantity would be set to NULL.
                            sql += $"END WHERE productSpecId IN ({string.Join(",", currentSlice.Keys)})";
                            using (var cmd = new SQLiteCommand(sql, conn, transaction))
                            {
                                // Counts matched rows, not entries: a spec that has no local row
                                // adds nothing, so the total can be below dics.Count. With an
                                // empty dictionary the loop never runs and the result is 0.
                                successCnt += cmd.ExecuteNonQuery();
                                // The SQL is logged only when the debug flag is on, and only after
                                // the statement has run successfully.
                                if (ApplicationConfig.Debug.IsPrintSql)
                                {
                                    _logger.Info("加减库存sql: " + sql);
                                }
                            }
                        }

                        // Commits only after every slice has run; nothing is visible to other
                        // connections before this point.
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The rollback discards every slice, so 0 is returned even if earlier
                        // slices had already added to successCnt. The exception is logged and not
                        // rethrown.
                        transaction.Rollback();
                        _logger.Error($"批量操作库存类型: {invOperator}，错误: {ex.Message}");
                        return 0;
                    }
                }

            }

            return successCnt;
        }
        /// <summary>
        /// 基于实体批量更新库存
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public int UpdateCoverBatchSync(List<InventoryInfoReq> datas)
        {
            // An empty list does nothing and opens no connection.
            if (datas.Count == 0)
                return 0;

            _logger.Info($"开始批量插入pos_product_inventory，共{datas.Count}条记录");

            // Upserts each server record. It first updates by the full key (ProductId,
            // ProductSpecId, StoreId, TenantId) and inserts when no row matched. All of this runs
            // in one transaction.
            using (var sqliteConn = _db.CreteConnection())
            {
                // 使用同步的 Open 和事务
                sqliteConn.Open();
                using (var transaction = sqliteConn.BeginTransaction())
                {
                    try
                    {
                        foreach (var item in datas)
                        {
                            // SQLite column names are case-insensitive, so AvgPurchasePrice here
                            // and avgPurchasePrice in the INSERT name the same column.
                            string replaceSql = @"UPDATE pos_product_inventory
                                SET AvgPurchasePrice = @AvgPurchasePrice,InvQuantity = @InvQuantity,LastPurchasePrice = @LastPurchasePrice
                                WHERE ProductId = @ProductId AND ProductSpecId = @ProductSpecId AND StoreId = @StoreId AND TenantId = @TenantId ";

                            // Dapper binds each @name to the anonymous object's property of the
                            // same name. The transaction must be passed, or the command would run
                            // outside the open transaction.
                            var rows = sqliteConn.Execute(replaceSql, new
                            {
                                item.AvgPurchasePrice,
                                item.InvQuantity,
                                item.LastPurchasePrice,
                                item.ProductId,
                                item.ProductSpecId,
                                item.StoreId,
                                item.TenantId
                            }, transaction);
                            // A zero count means no local row has this key yet, so a new row is
                            // inserted with the same values. Existing rows are overwritten, not
                            // added to.
                            if (rows == 0)
                            {
                                string sql = @"
                            INSERT INTO pos_product_inventory (dataVersion,avgPurchasePrice, invQuantity, LastPurchasePrice, ProductId, ProductSpecId, StoreId, TenantId,dataStatus)
                            VALUES (@dataVersion, @avgPurchasePrice, @invQuantity, @LastPurchasePrice, @ProductId, @ProductSpecId, @StoreId, @TenantId, @dataStatus)";
                                // New rows start with dataVersion "0" and dataStatus 0; the other
                                // values come from the server record.
                                sqliteConn.Execute(sql, new
                                {
                                    dataVersion = "0",
                                    avgPurchasePrice = item.AvgPurchasePrice,
                                    invQuantity = item.InvQuantity,
                                    item.LastPurchasePrice,
                                    item.ProductId,
                                    item.ProductSpecId,
                                    item.StoreId,
                                    item.TenantId,
                                    dataStatus = 0
                                }, transaction);
                            }
                        }
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // A failure on any item rolls back every update and insert in this call.
                        // The exception is logged and not rethrown, so callers cannot tell failure
                        // from success.
                        transaction.Rollback();
                        _logger.Error(ex,"批量更新pos_product_inventory失败");
                    }
                    finally
                    {
                        // Runs before the using blocks dispose the transaction and the connection;
                        // closing an already closed connection is harmless.
                        sqliteConn.Close();
                    }
                }
            }
            // Returns 0 on every path, whether the writes committed or rolled back.
            return 0;
        }
        /// <summary>
        /// 自动拆箱更新本地库存信息
        /// </summary>
        /// <param name="infoDto"></param>
        /// <returns></returns>
        public int UpdateInvQuatity(PackProductInfoDto infoDto)
        {
            //拆箱
            string sql = $@"UPDATE pos_product_inventory 
                    SET invQuantity = invQuantity + CASE 
                        WHEN productSpecId = {infoDto.SlaveProductSpecId} THEN {infoDto.SlaveProductAddNum}
                        WHEN productSpecId = {infoDto.MasterSpecId} THEN -{infoDto.MasterReduceNum}
                    END 
                    WHERE productSpecId IN ({infoDto.SlaveProductSpecId}, {infoDto.MasterSpecId})";
            // One UPDATE adjusts both sides of an unpack: SlaveProductAddNum is added to the slave
            // spec and MasterReduceNum is taken from the master spec. With slave 501 +6 and master
            // 500 -1, row 501 goes from 4 to 10 and row 500 from 3 to 2, and 2 is returned. The IN
            // list keeps the CASE from writing NULL into other rows. If both ids are equal, the
            // first WHEN wins.
            var rowCnt = _db.ExecuteNonQuery(sql, null); //拆箱
            return rowCnt;
        }
        /// <summary>
        /// 检查当前商品是否是多规格商品
        /// </summary>
        /// <param name="specId"></param>
        /// <returns></returns>
        public bool IsMultiSpec(long specId)
        { // specId 是否多规格
            return false;
        }
        public bool IsExistBox(long specId)
        { // specId是否存在箱规
            return false;
        }
        /// <summary>
        /// 拆箱
        /// </summary>
        /// <param name="masterSpecId">主规格id</param>
        /// <param name="slaveSpecId">从规格id</param>
        /// <param name="masterQuantity">减少主规格的库存</param>
        /// <param name="slaveQuantity">增加从规格数量</param>
        public void UnPack(long masterSpecId, long slaveSpecId, int masterQuantity, int slaveQuantity)
        {
        }
        /// <summary>
        /// 组装
        /// </summary>
        /// <param name="slaveSpecId">从商品id（汽水）</param>
        /// <param name="masterSpecId">主商品id（纸箱子）</param>
        /// <param name="slaveQuantity">从商品数量-从商品需要消耗的数量（3瓶/汽水）</param>
        /// <param name="masterQuantity">从商品数量-主商品获得的数量（1一箱汽水数量   1箱）</param>
        public void ComposePack(long slaveSpecId, long masterSpecId, int slaveQuantity, int masterQuantity)
        {
        }
        /// <summary>
        /// 根据 指定 商品
        /// </summary>
        public async Task<InventoryInfoResultModel> GetBatchInventory(InvBatchInfoReq model)
        {
            // Returned unchanged, with default Code, Success and Message, when the HTTP call gives
            // null.
            InventoryInfoResultModel data = new InventoryInfoResultModel();
            // Fields common to the UnifyAddSign requests in this class: the request model as JSON
            // under "data", the terminal number, and a fresh GUID in "N" form (32 hex digits, no
            // hyphens) as trace_no, so no two requests share a trace id. The signed dictionary is
            // then serialized as the body.
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo },
                {"trace_no",  Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            // The raw login token is sent as the Authorization value, without a scheme prefix.
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            // The envelope's Data is a JSON string, not an object, so it is parsed in a second
            // step below.
            var result = await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/inventory/common/getBatchInventory"), jsonData, headers);
            if (result == null) return data;
            data.Code = result.Code;
            data.Success = result.Success;
            data.Message = result.Message;
            // A null result has already returned the empty model above, so this check only
            // guards Data.
            if (result != null && !string.IsNullOrEmpty(result.Data))
            {
                // Removes every backslash so escaped quotes parse as JSON, e.g. [{\"a\":1}]
                // becomes [{"a":1}]. A backslash that belongs to a value is removed as well. Data
                // is parsed whether or not Success is true.
                var res = Regex.Replace(result.Data, @"\\", "");
                data.InventoryInfoReq = JsonConvert.DeserializeObject<List<InventoryInfoReq>>(res);
            }
            return data;
        }
        /// <summary>
        /// 获取单据业务类型
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ProductStockResBase<InvOperateDictResultModel>> GetOperateDict(InvOperateDictReq model)
        {
            // Unlike the UnifyAddSign requests, this one uses sign_type "4", sends pos_no instead
            // of terminal_no, and is signed here with the POS token.
            Dictionary<string, string> param = new Dictionary<string, string> {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "4" },
                {"pos_no", PosInfo.PosNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() },
            };
            // KeySign, inherited from SignUtil, runs over the dictionary before key_sign is added,
            // so the signature does not cover itself.
            param.Add("key_sign", KeySign(param, PosInfo.PosToken));
            string jsonData = JsonConvert.SerializeObject(param);
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            // The typed response is returned as is, and can be null if the request fails.
            return await _httpRequest.RequestAsync<ProductStockResBase<InvOperateDictResultModel>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/inventory/common/operateDict"), jsonData, headers);
        }
        /// <summary>
        /// 获取业务对应的单据类型
        /// </summary>
        /// <param name="bType"></param>
        /// <returns></returns>
        public async Task<List<InvOperateDictResultModel>> GetStockType(WarehouseBussnissType bType)
        {
            InvOperateDictReq invOperateDictReq = new InvOperateDictReq();
            // Each business type fills a different subset of request fields. Noticket and Ui set
            // InvFlag and BusinessMode, while Iowa and Salein set only BusinessType. Any other
            // value sends the request with default fields.
            switch (bType)
            {
                case WarehouseBussnissType.Noticket: //未开发票的入库单
                    invOperateDictReq.InvFlag = 2;
                    invOperateDictReq.BusinessMode = 2;
                    break;
                case WarehouseBussnissType.Ui: //未开发票的退货
                    invOperateDictReq.InvFlag = 1;
                    invOperateDictReq.BusinessMode = 2;
                    break;
               case WarehouseBussnissType.Iowa://销售出库退货单
                   invOperateDictReq.BusinessType = 7;
                   break;
               case WarehouseBussnissType.Salein://销售入库
                    invOperateDictReq.BusinessType = 15;
                   break;
            }
            var keyinrespone = await GetOperateDict(invOperateDictReq);
            //商品录入的对应的单据类型
            if (keyinrespone != null)
            {
                // Returns the list from the response, which may itself be null; a null response
                // gives null instead of an empty list.
                return keyinrespone.DataList;
            }
            return null;
        }
        /// <summary>
        /// 获取单个商品的库存管理设置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ProductStockResBase<InvAuthorityInfoResultModel>> GetSingleProductStock(InvAuthorityInfoReq model)
        {
            // Same signed body as GetBatchInventory, posted to the authority getSingle endpoint;
            // the typed response is passed through unchanged.
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            return  await _httpRequest.RequestAsync<ProductStockResBase<InvAuthorityInfoResultModel>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/inventory/authority/getSingle"), jsonData, headers);
        }
        /// <summary>
        /// 设置单个商品的库存管理设置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ProductResBase<string>> SetSingleProductStock(InvAuthoritySettingReq model)
        {
            // Same signed body, posted to the authority setSingle endpoint; the envelope comes
            // back with Data left as a raw string.
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            return await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/inventory/authority/setSingle"), jsonData, headers);
        }

        /// <summary>
        /// 处理mq消息推送，获取库存，更新本地数据库
        /// </summary>
        /// <param name="productSpecIds"></param>
        /// <param name="storeId"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        public async Task NotifyStockUpdateAsync(List<long> productSpecIds, long storeId, long tenantId)
        {
            // Handles a pushed stock change: it re-reads authoritative stock for the listed specs,
            // writes it locally and notifies subscribers. Any exception is logged here, so none
            // reaches the caller of the push.
            try
            {
                _logger.Info("收到mq消息推送，准备更新库存信息");
                // Logs a warning and stops when the extension reports the list as not usable. No
                // request is sent for an empty push.
                if (!productSpecIds.IsNotNullAndEmpty())
                {
                    _logger.Warn("mq推送没有商品规格信息");
                    return;
                }
                //判断门店是否一致
                if (storeId == ((LoginConfirmResultData)Global.UserInfo)?.user_info?.storeId)
                {
                    // ConfigureAwait(false) lets the rest of this method, including Publish, run
                    // on a thread-pool thread. Subscribers that touch UI must marshal to the UI
                    // thread or subscribe with a matching thread option.
                    var res = await GetBatchInventory(new InvBatchInfoReq { productSpecIdList = productSpecIds }).ConfigureAwait(false);
                    if (res != null && res.InventoryInfoReq != null && res.InventoryInfoReq.Any())
                    {
                        // The local upsert runs before Publish, so a subscriber that reads the
                        // table sees the new quantities. Its failures are only logged inside
                        // UpdateCoverBatchSync, so Publish still runs after a rolled-back write.
                        UpdateCoverBatchSync(res.InventoryInfoReq);
                        _eventAggregator.GetEvent<UpdataInventoryInfoEvent>().Publish(res.InventoryInfoReq);
                    }
                }
                else
                {
                    _logger.Warn($"【门店不匹配】mq推送门店号与当前设备不一致,当前storeId={storeId},推送门店id={((LoginConfirmResultData)Global.UserInfo)?.user_info?.storeId}");
                }
            }
            catch (Exception ex)
            {
                // Covers the HTTP call, the store lookup and the event publish; the error is
                // logged with the exception and then swallowed.
                _logger.Error(ex,"iot更新库存信息失败，" + ex.Message);
            }
        }
        /// <summary>
        /// 获取供应商列表
        /// </summary>
        public async Task<List<InvSupplierVo>> GetSupplier()
        {
            // Starts as an empty list, so a null or unsuccessful response gives an empty list
            // rather than null.
            List<InvSupplierVo> result = new List<InvSupplierVo>();
            // The request is sent with no search value, and this call uses api_ver "140" where
            // most requests in this class use "131".
            InvSupplierListReq req = new InvSupplierListReq { SearchValue = null };
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "140" },
                {"data", req.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            var supplierRes = await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/inventory/supplier/list"), jsonData, headers);
            // Unlike GetBatchInventory, Data is parsed only when the envelope reports Success.
            if (supplierRes != null && supplierRes.Success)
            {
                var res = Regex.Replace(supplierRes.Data, @"\\", "");
                result = JsonConvert.DeserializeObject<List<InvSupplierVo>>(res);
            }
            return result;
        }
        /// <summary>
        /// 即将过期列表
        /// </summary>
        public async Task<ExpireListResultModel> GetExpireList(ExpireListReq model)
        {
            // Defaults are returned when the HTTP call gives null.
            ExpireListResultModel data = new ExpireListResultModel();
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            var result = await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/product/expire/list"), jsonData, headers);
            if (result == null) return data;

            // Data is parsed into a whole new model, replacing the default one, so every field
            // comes from the server payload.
            if (result != null && !string.IsNullOrEmpty(result.Data))
            {
                var res = Regex.Replace(result.Data, @"\\", "");
                // The envelope fields set below overwrite whatever Code, Success and Message the
                // payload itself carried.
                data = JsonConvert.DeserializeObject<ExpireListResultModel>(res);
            }
            // These lines run only when result is not null; a null result has already returned
            // the empty model above.
            data.Code = result.Code;
            data.Success = result.Success;
            data.Message = result.Message;
            return data; 
        }
        /// <summary>
        /// 保质期商品查询
        /// </summary>
        public async Task<ProductResBase<string>> SelectProductProductionTime(SelectProductProductionTimeReq model)
        {
            // Pass-through request: the signed body is posted and the raw envelope is returned,
            // with Data still an unparsed string.
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            return await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/product/expire/selectProductProductionTime"), jsonData, headers);
        }
        /// <summary>
        /// 保质期商品修改
        /// </summary>
        public async Task<ProductResBase<string>> UpdateProductProductionTime(UpdateProductProductionTimeReq model)
        {
            // Pass-through like SelectProductProductionTime, posted to the update endpoint.
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            return await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/product/expire/updateProductProductionTime"), jsonData, headers);
        }
        /// <summary>
        /// 保质期查询接口iot推送
        /// </summary>
        public async Task NotifyInventoryExpireAsync(List<long> productSpecIds, long storeId, long tenantId)
        {
            // Follows the same path as NotifyStockUpdateAsync, with three differences: the store
            // check reads user_info directly, a mismatch is dropped without a log entry, and the
            // await keeps the captured context. Errors are logged and swallowed.
            try
            {
                _logger.Info($"收到mq消息推送，库存商品保质期信息");
                if (!productSpecIds.IsNotNullAndEmpty())
                {
                    _logger.Info("mq推送没有商品规格信息");
                    return;
                }
                // Global.UserInfo.user_info is dereferenced without null checks; if either is null
                // the NullReferenceException ends in the catch below.
                if (storeId == Global.UserInfo.user_info.storeId)
                {
                    _logger.Info($"mq推送终端号或门店号与当前设备一致，同步库存");
                    // With no ConfigureAwait, the rest of the method, including Publish, resumes
                    // on the captured context, which on a UI thread is the UI thread.
                    var res = await GetBatchInventory(new InvBatchInfoReq { productSpecIdList = productSpecIds });
                    if (res != null && res.InventoryInfoReq != null && res.InventoryInfoReq.Any())
                    {
                        UpdateCoverBatchSync(res.InventoryInfoReq);
                        //如果有库存信息，更新页面 库存提醒 数据
                        _eventAggregator.GetEvent<UpdataInventoryInfoEvent>().Publish(res.InventoryInfoReq);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex,"iot更新库存信息失败，" + ex.Message);
            }
        }
        /// <summary>
        /// 库存预警商品查询
        /// </summary>
        public async Task<InvReplenishWarningResesultModel> GetReplenishList(InvReplenishListReq model)
        {
            // Same parse-then-overwrite pattern as GetExpireList: the payload replaces the model
            // and the envelope supplies Code, Success and Message.
            InvReplenishWarningResesultModel data = new InvReplenishWarningResesultModel();
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            var result = await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/inventory/replenish/list"), jsonData, headers);
            if (result == null) return data;

            if (result != null && !string.IsNullOrEmpty(result.Data))
            {
                var res = Regex.Replace(result.Data, @"\\", "");
                data = JsonConvert.DeserializeObject<InvReplenishWarningResesultModel>(res);
            }
            // A null result has already returned the empty model above, as in GetExpireList.
            data.Code = result.Code;
            data.Success = result.Success;
            data.Message = result.Message;
            return data;
        }
        /// <summary>
        /// 查询当前商家库存配置
        /// </summary>
        public async Task<ProductResBase<string>> GetWarning()
        {
            // Has no "data" entry, unlike the other UnifyAddSign requests; the fields that are
            // present are signed and sent.
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            return await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/inventory/common/getWarning"), jsonData, headers);
        }
        /// <summary>
        /// 库存预警商品忽略
        /// </summary>
        public async Task<ProductResBase<string>> Setignore(InvReplenishIgnoreReq model)
        {
            // Pass-through request: it posts the signed ignore request and returns the raw
            // envelope.
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            return await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/inventory/replenish/ignore"), jsonData, headers);
        }
        /// <summary>
        /// 盘点单列表查询
        /// </summary>
        public async Task<InvCheckListResultModel> GetInventoryCheckList(InvCheckListReq model)
        {
            // For the list endpoints (check, receipt, waste), the model stays the same object and
            // only ListDatas is filled from Data. Code is never copied from the envelope.
            InvCheckListResultModel data = new InvCheckListResultModel();
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            var result = await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/inventory/check/list"), jsonData, headers);
            if (result == null) return data;

            // Data is parsed only when Success is true and Data is non-null; otherwise ListDatas
            // keeps its default.
            if (result != null && result.Success && result.Data != null)
            {
                var res = Regex.Replace(result.Data, @"\\", "");
                data.ListDatas = JsonConvert.DeserializeObject<List<InvCheckListData>>(res);
            }
            
            // When Success is false, ListDatas keeps the default from the new model; a null result
            // has already returned the new model above.
            data.Success = result.Success;
            data.Message = result.Message;
            return data;
        }
        /// <summary>
        /// 盘点单详情
        /// </summary>
        public async Task<InvCheckDetailListResultModel> GetInventoryCheckDetail(InvDetailReq model)
        {
            // For the detail endpoints, the payload replaces the whole model, and then only
            // Success and Message are copied from the envelope. Code keeps whatever the payload
            // held.
            InvCheckDetailListResultModel data = new InvCheckDetailListResultModel();
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            var result = await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/inventory/check/detail"), jsonData, headers);
            if (result == null) return data;

            if (result != null && result.Success && result.Data != null)
            {
                var res = Regex.Replace(result.Data, @"\\", "");
                data = JsonConvert.DeserializeObject<InvCheckDetailListResultModel>(res);
            }
            
            data.Success = result.Success;
            data.Message = result.Message;
            return data;
        }
        /// <summary>
        /// 收货单列表
        /// </summary>
        public async Task<ReceiptListResultModel> GetInventoryReceiptList(ReceiptListReq model)
        {
            // Same list pattern as GetInventoryCheckList: ListDatas is filled only on success, and
            // Code is not copied.
            ReceiptListResultModel data = new ReceiptListResultModel();
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            // Receipts use /open/receipt/..., not the /open/inventory/... prefix used by the check
            // and waste endpoints.
            var result = await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/receipt/list"), jsonData, headers);
            if (result == null) return data;

            if (result != null && result.Success && result.Data != null)
            {
                var res = Regex.Replace(result.Data, @"\\", "");
                data.ListDatas = JsonConvert.DeserializeObject<List<ReceiptListData>>(res);
            }
            
            data.Success = result.Success;
            data.Message = result.Message;
            return data;
        }
        /// <summary>
        /// 收货单详情
        /// </summary>
        public async Task<ReceiptListDetailResultModel> GetInventoryReceiptDetail(InvDetailReq model)
        {
            // Same detail pattern as GetInventoryCheckDetail: the payload replaces the model, and
            // then Success and Message come from the envelope.
            ReceiptListDetailResultModel data = new ReceiptListDetailResultModel();
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            var result = await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/receipt/detail"), jsonData, headers);
            if (result == null) return data;

            if (result != null && result.Success && result.Data != null)
            {
                var res = Regex.Replace(result.Data, @"\\", "");
                data = JsonConvert.DeserializeObject<ReceiptListDetailResultModel>(res);
            }
            
            data.Success = result.Success;
            data.Message = result.Message;
            return data;
        }
        /// <summary>
        /// 报损列表
        /// </summary>
        public async Task<InvWasteListResultModel> GetInventoryWasteList(InvWasteListReq model)
        {
            // Same list pattern as GetInventoryCheckList, posted to the waste list endpoint.
            InvWasteListResultModel data = new InvWasteListResultModel();
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            var result = await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/inventory/waste/list"), jsonData, headers);
            if (result == null) return data;

            if (result != null && result.Success && result.Data != null)
            {
                var res = Regex.Replace(result.Data, @"\\", "");
                data.ListDatas = JsonConvert.DeserializeObject<List<InvWasteListData>>(res);
            }
            
            data.Success = result.Success;
            data.Message = result.Message;
            return data;
        }
        /// <summary>
        /// 报损详情
        /// </summary>
        public async Task<InvWasteListDetailResultModel> GeInventoryWasteDetail(InvDetailReq model)
        {
            // Same detail pattern as GetInventoryCheckDetail, posted to the waste detail endpoint.
            InvWasteListDetailResultModel data = new InvWasteListDetailResultModel();
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            var result = await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/inventory/waste/detail"), jsonData, headers);
            if (result == null) return data;

            if (result != null && result.Success && result.Data != null)
            {
                var res = Regex.Replace(result.Data, @"\\", "");
                data = JsonConvert.DeserializeObject<InvWasteListDetailResultModel>(res);
            }
            
            data.Success = result.Success;
            data.Message = result.Message;
            return data;
        }
        /// <summary>
        /// 商品库存 - 待办盘点统计
        /// </summary>
        public async Task<ProductInventoryStatisticsResponse> GetInventorystatistics()
        {
            // The request sends an empty JSON object as data; the body is still signed and posted
            // like the others.
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", "{}" },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            // The static client returns the raw body. The whole body, not a Data field, is parsed
            // by GetObject into the response type, with no backslash stripping.
            string res = await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/inventory/check/statistics"), jsonData, headers);
            return res.GetObject<ProductInventoryStatisticsResponse>();
        }
        /// <summary>
        /// 开单使用 - 商品库存查询
        /// </summary>
        public async Task<ProductInventoryListResp> QueryInventoryList(ConditionType type, int pageIndex, int pageSize = 1000)
        {
            // The enum is sent as its integer value, and pageIndex goes out unchanged as PageNum;
            // paging semantics are the server's.
            ProductInventoryListReq req = new ProductInventoryListReq();
            req.Type = (int)type;
            req.PageNum = pageIndex;
            req.PageSize = pageSize;
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", req.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            // The raw body is parsed directly into ProductInventoryListResp, as in
            // GetInventorystatistics.
            string res = await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/product/inventory/list"), jsonData, headers);
            return res.GetObject<ProductInventoryListResp>();
        }
        /// <summary>
        /// 拆箱接口
        /// </summary>
        /// <returns></returns> 
        private async Task<SellingGoodsModel> UnboxingAndSellingGoods(OpenProductUnPackToSaleReq model)
        {
            // Private helper called only by AutoUnpackToSale; it posts the signed unpack request
            // and parses the raw body into SellingGoodsModel.
            string jsonData = JsonConvert.SerializeObject(UnifySignTool.UnifyAddSign(new Dictionary<string, string>
            {
                {"api_ver", "131" },
                {"data", model.ToJson() },
                {"sign_type", "2" },
                {"terminal_no", PosInfo.TerminalNo  },
                {"trace_no", Guid.NewGuid().ToString("N") },
                {"user_id", Global.UserInfo.userId.ToString() }
            }));
            var headers = new Dictionary<string, string>() {
                { "Authorization",  Global.UserInfo.loginToken }
            };
            string res = await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, $"/open/product/contact/unpackToSale"), jsonData, headers);
            return res.GetObject<SellingGoodsModel>();
        }
        /// <summary>
        /// 自动拆箱（销售商品）
        /// </summary>
        public async Task<PackProductInfoDto> AutoUnpackToSale(string needNum, string slaveProductId, string slaveProductSpecId)
        {
            // Returned on every path: with all six pack fields on success, or with ServiceMsg set
            // on failure. On success ServiceMsg is left unset, so callers can test it to tell the
            // outcomes apart.
            PackProductInfoDto info = new PackProductInfoDto();
            try
            {
                // The three arguments are strings and are sent unconverted; their format is up to
                // the caller and the server.
                OpenProductUnPackToSaleReq req = new OpenProductUnPackToSaleReq();
                req.NeedNum = needNum;
                req.SlaveProductId = slaveProductId;
                req.SlaveProductSpecId = slaveProductSpecId;
                var result = await UnboxingAndSellingGoods(req);
                // A response without ActualData counts as failure, even if the call itself
                // returned.
                if (result != null && result.ActualData != null)
                {
                    info.MasterId = result.ActualData.MasterId;
                    info.MasterSpecId = result.ActualData.MasterSpecId;
                    info.MasterReduceNum = result.ActualData.MasterReduceNum;
                    info.SlaveProductId = result.ActualData.SlaveProductId;
                    info.SlaveProductSpecId = result.ActualData.SlaveProductSpecId;
                    info.SlaveProductAddNum = result.ActualData.SlaveProductAddNum;
                    // Mirrors the server-side unpack in the local table: the master spec is
                    // reduced and the slave spec increased in one statement.
                    var rowCnt = UpdateInvQuatity(info);
                    // Logs only when no local row changed, e.g. when neither spec has a row in the
                    // table. The returned info still carries the server's values in that case.
                    if (rowCnt <= 0)
                    {
                        _logger.Info($"自动拆箱（销售商品）成功后更新db库存数量成功行数{rowCnt}");
                    }
                }
                else
                {
                    // Uses the server's message when there is one, otherwise a fixed failure text.
                    // result can be null here, hence the null-conditional access.
                    info.ServiceMsg = string.IsNullOrEmpty(result?.Message) ? "自动拆箱失败" : result?.Message;
                }
            }
            catch (Exception ex)
            {
                // An exception from the request or from UpdateInvQuatity ends here. Any fields
                // already copied into info stay set, so callers should check ServiceMsg rather
                // than the ids.
                info.ServiceMsg = "自动拆箱失败";
                _logger.Error("自动拆箱（销售商品）失败：" + ex.Message);
            }
            return info;
        }
    }
}
