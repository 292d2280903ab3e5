using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Product.Model.Request;
using Product.Model.Response;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Dtos.Product;

namespace Product.Core.Interfaces
{
    /// <summary>
    /// 商品获取数据服务
    /// </summary>
    public interface IProductService
    {
       
        /// <summary>
        /// 获取搜索的总条数
        /// </summary>
        /// <param name="searchParam"></param>
        /// <returns></returns>
        int GetSearchCount(ProductSearchParam searchParam);

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="searchParam"></param>
        /// <param name="sortType"></param>
        /// <param name="enumShow"></param>
        /// <returns></returns>
        [Obsolete("弃用，改为异步")]
        List<ProductInfoDto> SearchProductsPaging(int pageSize, int pageIndex, ProductSearchParam searchParam, ProductSortType sortType, EnumShowMode enumShow);

        /// <summary>
        /// 分页查询（异步）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="searchParam"></param>
        /// <param name="sortType"></param>
        /// <param name="enumShow"></param>
        /// <returns></returns>
        Task<List<ProductInfoDto>> SearchProductsPagingAsync(int pageSize, int pageIndex, ProductSearchParam searchParam, ProductSortType sortType, EnumShowMode enumShow);
       
        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="isFirst">是否第一次查询，初始化数据</param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="searchParam"></param>
        /// <param name="sortType"></param>
        /// <param name="enumShow">仅在商品地图时可选</param>
        /// <returns></returns>
        Task<(List<ProductInfoDto> productList, int totalCount)> SearchProductsPagingAsync(
            bool isFirst, int pageSize, int pageIndex, ProductSearchParam searchParam, ProductSortType sortType, EnumShowMode enumShow);

        /// <summary>
        /// 根据产品Id、查询参数筛选支行状态产品－－产品地图查询数据优化后不再使用
        /// </summary>
        /// <param name="productIds"></param>
        /// <param name="searchParam"></param>
        /// <returns></returns>
        List<ProductInfoDto> GetProductsByProductIdAndFilter(IEnumerable<long> productIds,ProductSearchParam searchParam);

        /// <summary>
        /// 根据条码获取产品信息
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        List<ProductInfoDto> GetProductsByBarcode(string barcode);

      

        /// <summary>
        /// 获取临时的商品
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        List<ProductInfoDto> GetTemporaryProduct(IEnumerable<string> barcode);
       
  
        /// <summary>
        /// 根据规格Id获取产品信息
        /// </summary>
        /// <param name="specId"></param>
        /// <returns></returns>
        ProductInfoDto GetProductBySpec(long specId);
        /// <summary>
        /// 根据产品Id获取信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        List<ProductInfoDto> GetProductByIds(IEnumerable<long> ids);

        /// <summary>
        /// 获取称重商品的集合
        /// </summary>
        /// <returns></returns>
        List<ProductInfoDto> GetProductInfosByWeightWayCategory();

        /// <summary>
        /// 根据产品Id 获取商品信息
        /// </summary>
        /// <param name="productIds"></param>
        /// <returns></returns>
        List<ProductInfoDto> GetProductsByProductIds(string productIds);

        /// <summary>
        /// 插入称重商品信息
        /// </summary>
        /// <param name="posProductInBalanceDto"></param>
        bool InsertScaleProducts(PosProductInBalanceDto posProductInBalanceDto);

        /// <summary>
        /// 通过balanceid 删除宜热称软件商品信息
        /// </summary>
        /// <param name="balanceId"></param>
        bool DeleteScaleProducts(long balanceId);
        /// <summary>
        /// 获取需要打印的商品信息
        /// </summary>
        /// <param name="balanceId"></param>
        /// <returns></returns>
        List<PosProductInBalanceDto> GetBarcodeScaleProdutsByBalanceId(long balanceId);

        /// <summary>
        /// 获取称重商品
        /// </summary>
        /// <returns></returns>
        List<ScaleProductDto> GetScaleProductsWithSpecial(long balanceId);

        /// <summary>
        /// 获取已暂存的AI商品IdCount数据(临时AI商品)
        /// </summary>
        /// <returns></returns>
        List<StringIdCountItemDto> GetStringIdCountItemList(string sql);


        /// <summary>
        /// 获取点击商品地图称重商品显示
        /// </summary>
        /// <returns></returns>
        List<ScaleProductDto> GetScaleProductsWithSpecialNew(string productIds);

        /// <summary>
        /// 获取云海冰商品库信息
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        Task<CloudGoodsLibraryResponseDto> QueryCloudGoodsInfo(string barcode);

        /// <summary>
        /// 通知获取秤商品信息
        /// </summary>
        /// <returns></returns>
        Task<ProductPLUUpdateDto> GetProductPLUinfo(List<long> specIds);

        /// <summary>
        /// 获取云海冰商品库信息通过name
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        Task<BaseSlideListOpenCloudGoodsLibraryResp> QueryCloudGoodsInfoByName(OpenCloudGoodsLibraryByNameReq request);

        /// <summary>
        /// 查询归档后的商品以及子商品列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        List<SelectProductModelDto> GetProductInfosByPaging(out int totalCount, int pageSize, int pageIndex, string pType = null, string weightWay = null, bool isFilterMasterProduct = false, string masterSpecId = null);


        /// <summary>
        /// 根据类目获取商品
        /// </summary>
        /// <param name="level"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        List<SelectProductModelDto> QueryProductByCategory(out int totalCount, int pageSize, int pageIndex, int level, long id);

        /// <summary>
        /// 根据名字查询相关商品
        /// </summary>
        /// <param name="productName"></param>
        /// <returns></returns>
        List<SelectProductModelDto> QueryProductByName(string productName);


        /// <summary>
        /// 根据Id查询相关商品
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        List<SelectProductModelDto> QueryProductByIds(IEnumerable<long> ids);

        /// <summary>
        /// 根据条码查询相关商品
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        SelectProductModelDto QueryProductByBarCode(string barcode);

        /// <summary>
        /// 组商品子商品查询展示
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="specId"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        List<SelectProductModelDto> QueryProductByThreeName(string productName, long specId, int pageSize = 5);

        /// <summary>
        /// 商品联想下拉数据查询 ，增加商品组查询字段
        /// </summary>
        /// <param name="specIds"></param>
        /// <returns></returns>
        List<SelectProductModelDto> QueryProductBySpecId(string specIds);

        /// <summary>
        /// 根据子规格查询主规格商品信息
        /// </summary>
        /// <param name="specId"></param>
        /// <returns></returns>
        ProductInfoDto QueryMasterProductBySlaveSpecId(string specId);
        /// <summary>
        /// 根据多个子规格查询多个主规格商品信息
        /// </summary>
        /// <param name="specIdsList"></param>
        /// <returns></returns>
        List<ProductInfoDto> QueryMProductBySlaveSpecIds(IEnumerable<long> specIdsList);

        /// <summary>
        /// 根据子规格规格查询主规格信息
        /// </summary>
        /// <param name="slaveSpecId">子规格Id</param>
        /// <param name="type">0 包装箱 1条码盒</param>
        /// <returns></returns>
        ProductInfoDto GetPackInfoBySlaveSpecId(long slaveSpecId, int type);
    }
}
