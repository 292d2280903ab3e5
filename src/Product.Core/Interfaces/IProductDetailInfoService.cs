using System.Collections.Generic;
using System.Threading.Tasks;
using Product.Core.Models.Request;
using Product.Model;
using Product.Model.Request;
using Product.Model.Response;
using MiveDor.Cashier.Dtos.Product;

namespace Product.Core.Interfaces
{
    public interface IProductDetailInfoService
    {
        /// <summary>
        /// 商品使用记录用户列表
        /// </summary>
        /// <returns></returns>
        Task<List<string>> UserListAsync();

        /// <summary>
        /// 商品调价详情信息
        /// </summary>
        /// <returns></returns>
        Task<ProductPriceChangeModel> PriceChangeListAsync(OpenPriceChangeReq model);

        /// <summary>
        /// 删除商品
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<ProductResBase<ProductDeleteResultModel>> DeleteProductsAsync(OpenProductIdsReq model);

        /// <summary>
        /// 商品下架
        /// </summary>
        /// <returns></returns>
        Task<ProductResBase> UndercarriageProductAsync(OpenBatchUpdateStatusReq model);

        /// <summary>
        /// 更改商品价格
        /// </summary>
        /// <returns></returns>
        Task<bool> UpdateProductInfoPrice(UpdateProductPriceReq updateProductPriceReq);

        /// <summary>
        /// 查询商品库存
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<ProductResBase<string>> QueryStockQuantity(OpenQueryQuantityReq model);

        /// <summary>
        /// 商品信息详情
        /// </summary>
        /// <returns></returns>
        ProductDetailInfo GetProductDetailInfo(string ProductId, string specId);
        /// <summary>
        /// 获取子商品信息
        /// </summary>
        /// <param name="partentProductId"></param>
        /// <param name="specId"></param>
        /// <returns></returns>

        List<ProductInfoDto> GetChildProductInfo(string partentProductId, string specId);
        /// <summary>
        /// 获取商品标签集合
        /// </summary>
        /// <returns></returns>
        List<string> GetTagsById(string productId, string specId);

        /// <summary>
        /// 获取商品条码集合
        /// </summary>
        /// <returns></returns>
        List<string> SelectBarCode(long spedId);

        /// <summary>
        /// Returns the products linked under the given parent spec ids; an empty input gives
        /// nothing to match.
        /// </summary>
        List<PosProductContactDto> GetContactedProductsBySpecIds(IEnumerable<long> parentSpecIds);
    }
}
