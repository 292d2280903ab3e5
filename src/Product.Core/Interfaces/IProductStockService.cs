using System.Collections.Generic;
using System.Threading.Tasks;
using Product.Infrastructure.Enums;
using Product.Model.Request;
using Product.Model.Response;
using MiveDor.Cashier.Dtos.Product;

namespace Product.Core.Interfaces
{
    /// <summary>
    /// Quantities are int for single updates but decimal in the batch methods, so weighed stock
    /// works only through the batch path.
    /// </summary>
    public interface IProductStockService
    {
        /// <summary>
        /// 新增库存
        /// </summary>
        /// <param name="productStock"></param>
        void AddStock(ProductStockDto productStock);

        /// <summary>
        /// 获取当前库存数
        /// </summary>
        /// <returns></returns>
        List<ProductStockDto> GetAllStocks();

        /// <summary>
        /// 库存增加或者减少库存
        /// </summary>
        /// <param name="specId"></param>
        /// <param name="quantity"></param>
        int AddOrReduceStock(long specId, int quantity);
        /// <summary>
        /// 更新库存数量
        /// </summary>
        /// <param name="specId"></param>
        /// <param name="quantity"></param>
        int UpdateStock(long specId, int quantity);
        /// <summary>
        /// 库存更新 到redis
        /// </summary>
        /// <param name="specId"></param>
        bool SingleSync(long specId);

        /// <summary>
        /// 批量增加库存
        /// </summary>
        /// <param name="dics"></param>
        /// <param name="batchSize"></param>
        /// <returns></returns>
        int UpdateAddBatchSync(Dictionary<long, decimal> dics, int batchSize = 100);


        /// <summary>
        /// 批量减去库存
        /// </summary>
        /// <param name="dics"></param>
        /// <param name="batchSize"></param>
        /// <returns></returns>
        int UpdateReduceBatchSync(Dictionary<long, decimal> dics, int batchSize = 100);

        /// <summary>
        /// 批量覆盖库存
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        int UpdateCoverBatchSync(List<InventoryInfoReq> datas);


        /// <summary>
        /// 更新包装的总数量
        /// </summary>
        /// <param name="infoDto"></param>
        /// <returns></returns>
        int UpdateInvQuatity(PackProductInfoDto infoDto);

        /// <summary>
        /// 判断是否是组合商品
        /// </summary>
        /// <param name="specId"></param>
        /// <returns></returns>
        bool IsMultiSpec(long specId);


        /// <summary>
        /// 判断是否有包装箱
        /// </summary>
        /// <param name="specId"></param>
        /// <returns></returns>
        bool IsExistBox(long specId);


        /// <summary>
        /// 拆分商品规格
        /// </summary>
        /// <param name="masterSpecId">主规格</param>
        /// <param name="slaveSpecId">子规格</param>
        void UnPack(long masterSpecId,long slaveSpecId, int masterQuantity,int slaveQuantity);
        /// <summary>
        /// 组合商品规格
        /// </summary>
        /// <param name="slaveSpecId"></param>
        /// <param name="masterSpecId"></param>
        /// <param name="slaveQuantity"></param>
        /// <param name="masterQuantity"></param>
        void ComposePack(long slaveSpecId, long masterSpecId, int slaveQuantity, int masterQuantity);


        /// <summary>
        /// 获取多规格库存明细列表
        /// </summary>
        /// <param name="model">商品库存明细条件</param>
        /// <returns></returns>
        Task<InventoryInfoResultModel> GetBatchInventory(InvBatchInfoReq model);
        /// <summary>
        /// 查询单规格商品操作方式列表
        /// </summary>
        /// <param name="model">单规格商品操作方式条件</param>
        /// <returns></returns>
        Task<ProductStockResBase<InvOperateDictResultModel>> GetOperateDict(InvOperateDictReq model);

        /// <summary>
        /// 获取库存明细操作类型
        /// </summary>
        /// <param name="bType"></param>
        /// <returns></returns>
        Task<List<InvOperateDictResultModel>> GetStockType(WarehouseBussnissType bType);
        /// <summary>
        /// 查询单规格商品库存批次信息
        /// </summary>
        /// <param name="model">查询单规格商品库存批次信息请求条件</param>
        /// <returns></returns>

        Task<ProductStockResBase<InvAuthorityInfoResultModel>> GetSingleProductStock(InvAuthorityInfoReq model);
        /// <summary>
        /// 单规格商品库存权限设置保质期预警或库存告警
        /// </summary>
        /// <param name="model">单商品查询条件</param>
        /// <returns></returns>
        Task<ProductResBase<string>> SetSingleProductStock(InvAuthoritySettingReq model);


        /// <summary>
        /// 通知数据库产品库存变化
        /// </summary>
        /// <param name="productSpecIds"></param>
        /// <param name="storeId"></param>
        /// <param name="tenantId"></param>
        Task NotifyStockUpdateAsync(List<long> productSpecIds, long storeId, long tenantId);

        /// <summary>
        /// 供应商信息列表
        /// </summary>
        /// <returns></returns>
        Task<List<InvSupplierVo>> GetSupplier();

        /// <summary>
        /// 获取保质期告警
        /// </summary>
        /// <param name="model">保质期查询条件</param>
        /// <returns></returns>
        Task<ExpireListResultModel> GetExpireList(ExpireListReq model);

        /// <summary> 
        /// 修改商品生产日期
        /// </summary>
        /// <param name="model">修改商品生产日期请求</param>
        /// <returns></returns>
        Task<ProductResBase<string>> SelectProductProductionTime(SelectProductProductionTimeReq model);


        /// <summary>
        /// 保存商品生产日期
        /// </summary> 
        /// <param name="model">保存商品生产日期请求</param>
        /// <returns></returns>
        Task<ProductResBase<string>> UpdateProductProductionTime(UpdateProductProductionTimeReq model);

        /// <summary>
        /// 库存告警列表
        /// </summary>
        /// <param name="model">库存告警查询条件</param>
        /// <returns></returns>
        Task<InvReplenishWarningResesultModel> GetReplenishList(InvReplenishListReq model);

        /// <summary>
        /// 获取告警数量
        /// </summary>
        /// <returns></returns>
        Task<ProductResBase<string>> GetWarning();

        /// <summary>
        /// 忽略告警
        /// </summary>
        /// <param name="model">忽略告警请求</param>
        /// <returns></returns>
        Task<ProductResBase<string>> Setignore(InvReplenishIgnoreReq model);

        /// <summary>
        /// 盘点单列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        Task<InvCheckListResultModel> GetInventoryCheckList(InvCheckListReq model);

        /// <summary>
        /// 盘点单详情列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        Task<InvCheckDetailListResultModel> GetInventoryCheckDetail(InvDetailReq model);
        /// <summary>
        /// 入库单列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        Task<ReceiptListResultModel> GetInventoryReceiptList(ReceiptListReq model);
        /// <summary>
        /// 入库列表详情
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        Task<ReceiptListDetailResultModel> GetInventoryReceiptDetail(InvDetailReq model);
        /// <summary>
        /// 报损单列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        Task<InvWasteListResultModel> GetInventoryWasteList(InvWasteListReq model);
        /// <summary>
        /// 报损详情列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        Task<InvWasteListDetailResultModel> GeInventoryWasteDetail(InvDetailReq model);

        /// <summary>
        /// 盘点统计
        /// </summary>
        Task<ProductInventoryStatisticsResponse> GetInventorystatistics();

        /// <summary>
        /// 查询库存商品
        /// </summary>
        Task<ProductInventoryListResp> QueryInventoryList(ConditionType type, int pageIndex, int pageSize = 60);

        /// <summary>
        /// 转换出售商品
        /// </summary>
        /// <param name="needNum"></param>
        /// <param name="slaveProductId"></param>
        /// <param name="slaveProductSpecId"></param>
        /// <returns></returns>
        Task<PackProductInfoDto> AutoUnpackToSale(string needNum, string slaveProductId, string slaveProductSpecId);
    }
}
