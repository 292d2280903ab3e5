using System.Collections.Generic;
using System.Threading.Tasks;
using Product.Infrastructure.Enums;
using Product.Model.Pack;
using Product.Model.Request.PackReq;
using Product.Model.Response;
using Product.Model.Response.PackReq;
using Product.Model.Response.PackRes;

/// <summary>
/// Local pack and combine records are paged through an out total, while the region methods call
/// remote services and return wrapped results.
/// </summary>
public interface IProductPackService
{
    /// <summary>
    /// totalCount is the full row count before paging, so the caller can size its pager.
    /// </summary>
    List<PackProductInfo> GetProductPack(out int totalCount, int pageSize, int pageIndex);
    int AddPackInfo(PackProductInfo packProductInfo);
    /// <summary>
    /// Old master and slave spec ids are passed in so the relation stored under the previous pair
    /// can be found when either spec changes.
    /// </summary>
    int EditPackInfo(PackProductInfo packProductInfo,long oldMasterSpecId,long oldSlaveSpecId,bool IsUpdateSlaveNum=false);
    int DeletePackInfo(PackProductInfo packProductInfo);
    /// <summary>
    /// The three lists are passed side by side for the same pack records.
    /// </summary>
    int BatchDeletePack(List<string> packIds, List<long> masterSpecIds, List<long> slaveSpecIds);

    /// <summary>
    /// 为了加快速度，直接进行批量插入处理(sqlite)
    /// </summary>
    /// <param name="datas">插入的数据</param>
    void BatchInsert<T>(IList<T> datas) where T : class;

    /// <summary>
    /// 获取所有的组合数据
    /// </summary>
    /// <param name="totalCount"></param>
    /// <param name="pageSize"></param>
    /// <param name="pageIndex"></param>
    /// <returns></returns>
    List<MultiSpecProductInfo> GetAllMultiSpecInfos(out int totalCount,int pageSize, int pageIndex);

    /// <summary>
    /// 获取当前组合数量
    /// </summary>
    /// <returns></returns>
    int GetProductMultiSpecCount();

    /// <summary>
    /// 添加组合商品
    /// </summary>
    /// <param name="info"></param>
    /// <param name="concatIds"></param>
    int AddMultiSpecInfo(MultiSpecProductInfo info,List<SpecCreateOrUpdateResp> concatIds);

    /// <summary>
    /// 编辑组合商品
    /// </summary>
    /// <param name="multiSpecProductInfo"></param>
    /// <param name="concatIds"></param>
    /// <param name="oldMasterSpecId"></param>
    /// <param name="oldSlaveSpecId"></param>
    int EditMultiSpecInfo(MultiSpecProductInfo multiSpecProductInfo,List<SpecCreateOrUpdateResp> concatIds,  long oldMasterSpecId, string oldSlaveSpecId);

    /// <summary>
    /// 删除组合信息
    /// </summary>
    /// <returns></returns>
    int DeleteMultiSpec(MultiSpecProductInfo multiSpecProductInfo);

    /// <summary>
    /// 批量删除组合信息
    /// </summary>
    /// <returns></returns>
    int BatchDeleteMultiSpec(List<string> multiSpecProductIds, List<long> masterSpecIds, List<string> slaveSpecIds);
    #region 包装
    /// <summary>
    /// 开启商品自动拆装
    /// </summary>
    /// <param name="model">开启商品自动拆装请求</param>
    /// <returns></returns>
    Task<ProductResBase<string>> AutoUnpackSwitch(OpenProductAutoPackSwitchReq model);
    /// <summary>
    /// 拆装商品多商品规格列表
    /// </summary>
    /// <param name="model">商品信息列表</param>
    /// <returns></returns>
    Task<ProductResBase<List<PackageRecordListResp>>> ListOfPackingList(ProductRelationListReq model);
    /// <summary>
    /// 商品组合多规格商品列表
    /// </summary>
    /// <param name="model">商品信息请求</param>
    /// <returns></returns>
    Task<ProductResBase<List<SpecRecordListResp>>> MultiSpecificationList(ProductRelationListReq model);
    /// <summary>
    /// 添加拆装
    /// </summary>
    /// <param name="model">新增商品词拆装的组合关系</param>
    /// <returns></returns>
    Task<ProductResBase<string>> AddProductPack(AddProductPackReq model);
    /// <summary> 
    /// 手动拆装 
    /// </summary>
    /// <param name="model">手动拆装商品请求对象</param>
    /// <returns></returns>
    Task<ProductResBase<string>> ManualUnpacking(OpenProductPackReq model);
    /// <summary>
    /// 删除拆装
    /// </summary>
    /// <param name="model">删除合约</param>
    /// <returns></returns>
    Task<ProductResBase<string>> DeletePacking(DeleteContractReq model);
    /// <summary>
    /// 拆箱售卖商品
    /// </summary>
    /// <param name="model">拆箱售卖请求</param>
    /// <returns></returns>
    Task<ProductResBase<OpenProductUnPackResp>> UnboxingAndSellingGoods(OpenProductUnPackToSaleReq model);
    #endregion 包装

    #region 组合
    /// <summary>
    /// 删除组合
    /// </summary>
    /// <param name="model">删除组合关系请求</param>
    /// <returns></returns>
    Task<ProductResBase<string>> DeleteMultiSpec(DeleteSpecReq model);
    /// <summary>
    /// 组合合柜
    /// </summary>
    /// <returns></returns>
    Task<ProductResBase<string>> ContainerConsolidation(OpenProductPackReq model);
    /// <summary>  
    /// 新增或更新组合多规格商品
    /// </summary>
    /// <param name="model">商品信息请求</param>
    /// <returns></returns>
    Task<ProductStockResBase<SpecCreateOrUpdateResp>> MultiSpecCreateOrUpdate(SpecCreateOrUpdateReq model);
    #endregion 组合
}
