/*
 * Contract for the product add and edit flow. It reads units, barcodes, related products and
 * category relations, checks whether a barcode exists, and adds products one at a time or in
 * batches. It also saves to the local database and runs the image search and AI image job calls.
 * Lookups are synchronous and most are keyed by a productId and specId pair. The add and image
 * calls return tasks, most of them wrapped in ProductResBase.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Product.Infrastructure.Enums;
using Product.Model;
using Product.Model.Product;
using Product.Model.Request;
using Product.Model.Response;

namespace Product.Core.Interfaces
{
    public interface IProductAdd
    {
        /// <summary>
        /// 获取单位详情列表
        /// </summary>
        /// <param name="type">单位类型：1、称重单位</param>
        /// <returns></returns>
        List<PosProductUnit> GetProductUnits(int type);
        /// <summary>
        /// 获取单位列表总数
        /// </summary>
        /// <returns>单位列表总数</returns>
        int GetProductUnitCount();
        /// <summary>
        /// 获取商品条码列表
        /// </summary>
        /// <param name="productId">商品Id</param>
        /// <param name="specId">商品规格Id</param>
        /// <returns></returns>
        List<PosProductCode> GetProductBarCodes(long productId, long specId);
        /// <summary>
        /// Reports whether the barcode is already stored, so a caller can reject a duplicate before
        /// saving.
        /// </summary>
        bool ExistBarCode(string barCode);
        /// <summary>
        /// Returns ProductInfo entries related to the given product and spec pair.
        /// </summary>
        List<ProductInfo> GetPosProductContacts(long productId, long specId);
        List<PosProductCateReletionInfo> GetProductCategoryRelations(long productId, long specId);

        /// <summary>
        /// 批量添加商品接口
        /// </summary>
        /// <param name="commonAddReq"></param>
        /// <returns></returns>
        Task<ProductResBase<ProductCommonAddBatchResp>> BatchProduct(OpenProductCommonAddReq commonAddReq);

        /// <summary>
        /// 批量新增商品
        /// </summary>
        /// <param name="models"></param>
        /// <param name="productAddBatchDataResps"></param>
        /// <returns></returns>
        int BatchInsert(ObservableCollection<BetchAddProductModel> models, List<productAddBatchDataRespList> productAddBatchDataResps);

        /// <summary>
        /// A single entry point serves both add and edit, with MivedorProductType passed separately
        /// from the model.
        /// </summary>
        Task<ProductResBase<string>> AddOrEditProduct(ProductAddAndEditModel product, MivedorProductType productType);

        /// <summary>
        /// AI修图开始
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        Task<Dictionary<string, string>> GenerateCode(ProductBarCodeRequest product);

        Task<ProductResBase<Model.Response.SearchImgResult>> SearchImg(Model.Request.SearchImgRequest request);
        Task<Model.Response.AiHistoryResult> AiHistory();
        /// <summary>
        /// Submits an AI image job; the AiJobQuery call below looks up a job by its task id string.
        /// </summary>
        Task<ProductResBase<Model.Response.AiCreateImageResult>> AiJobSubmit(Model.Request.AiCreateImageRequest request);
        Task<ProductResBase<Model.Response.AiQueryResult>> AiJobQuery(string taskId);

        /// <summary>
        /// Persists the product together with the service responses and the product type, and
        /// returns a long. productInfo is optional and defaults to null.
        /// </summary>
        long SaveDb(ProductAddAndEditModel product,
            List<ProductResponse> responses, MivedorProductType productType, ProductInfo productInfo = null);
    }
}
