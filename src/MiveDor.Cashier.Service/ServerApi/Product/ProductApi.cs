/*
 * Makes two product calls to the server: a barcode lookup that unwraps the returned data, and a
 * paged unified product list that is returned as the whole paged response.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerApi.Model.Product;
using MiveDor.Cashier.Service.ServerService;

namespace MiveDor.Cashier.Service.ServerApi.Product
{
    /// <summary>
    /// 商品接口：云端条码查重、门店统一商品列表
    /// </summary>
    public class ProductApi
    {
        /// <summary>
        /// 查询条码在云端是否已有商品
        /// </summary>
        public ProductExistData ExistsByBarcode(string barcode)
        {
            // Empty barcodes are rejected before any request is made.
            Assert.NotNullAndEmpty(barcode, "条码不能为空");
            var response = ApiRequester.Get<HttpReturnData<ProductExistData>>(NetUrl.ProductExistsByBarcode,
                new Dictionary<string, string> { { "barCode", barcode } });
            // Null if there is no response or no data, so callers must handle null rather than
            // expect a false flag.
            return response?.data;
        }

        /// <summary>
        /// 分页获取门店的统一商品列表
        /// </summary>
        public ApiPagedResponse<ClientGetProductInfoModel> GetUnifiedProducts(UnifiedProductListApiParam param)
        {
            return ApiRequester.PostJson<ApiPagedResponse<ClientGetProductInfoModel>>(NetUrl.UnifiedProductList, param);
        }
    }
}
