using Dapper;
using Mapster;
using NLog;
using Product.Core.Interfaces;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Data.Sql;
using MiveDor.Cashier.Dtos.Common;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Common;
using MiveDor.Cashier.Model.Common.Converter;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.Common.Context;
using MiveDor.Cashier.Service.Common.Db;
using MiveDor.Cashier.Service.ServerApi.Product;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.Product
{
    /// <summary>
    /// Instances hold only the DAL and API fields. The product service is resolved again inside
    /// each method, so calls do not depend on each other's order.
    /// </summary>
    [Obsolete("已废弃，商品模块已独立拆分")]
    public class ProductService
    {

        #region 查询
        #region 原方法

        /// <summary>
        /// 弃用，改为异步
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="searchParam"></param>
        /// <param name="sortType"></param>
        /// <returns></returns>
        [Obsolete("弃用，改为异步")]
        public List<ProductInfoDto> SearchProductsPaging(int pageSize, int pageIndex, ProductSearchParam searchParam, ProductSortType sortType, EnumShowMode enumShow)
        {
            // The resolved service is also handed to SetMasterInfo, so the master lookup goes
            // through the same instance as the search.
            var productService = GetProductService();
            var res = productService.SearchProductsPaging(pageSize, pageIndex, searchParam, sortType, enumShow);
            SetMasterInfo(res, productService);
            return res;
        }
        public async Task<List<ProductInfoDto>> SearchProductsPagingAsync(int pageSize, int pageIndex, ProductSearchParam searchParam, ProductSortType sortType, EnumShowMode enumShow)
        {
            var productService = GetProductService();
            var res = await productService.SearchProductsPagingAsync(pageSize, pageIndex, searchParam, sortType, enumShow);
            SetMasterInfo(res, productService);
            return res;
        }
        public async Task<(List<ProductInfoDto>, int)> SearchProductsPagingAsync(bool isFirst, int pageSize, int pageIndex, ProductSearchParam searchParam, ProductSortType sortType, EnumShowMode enumShow)
        {
            var productService = GetProductService();
            var res = await productService.SearchProductsPagingAsync(isFirst, pageSize, pageIndex, searchParam, sortType, enumShow);
            // Only the list in Item1 is enriched; the count in Item2 comes back unchanged from the
            // service.
            SetMasterInfo(res.Item1, productService);
                
            return res;
        }


        public List<ProductInfoDto> SearchProducts(ProductSearchParam searchParam, ProductSortType sortType)
        {
            // Both page size and index are passed as -1, with a fixed show mode. In this file's
            // own AppendPaingAndSort, a page size of -1 is the value that adds no limit.
            return SearchProductsPaging(-1, -1, searchParam, sortType, EnumShowMode.调拨申请单);
        }

        public List<PosProductModelDto> SearchProductModelsPaging(int pageSize, int pageIndex, ProductSearchParam searchParam, ProductSortType sortType, bool showSpec, EnumShowMode showMode)
        {
            var data = SearchProductsPaging(pageSize, pageIndex, searchParam, sortType, showMode);

            return ContextualEntityCovnerter.ToPosProductModels(data, showSpec, showMode);
        }

        /// <summary>
        /// 第一次返回totalRow
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="searchParam"></param>
        /// <param name="sortType"></param>
        /// <returns></returns>
        public async Task<(List<PosProductModelDto>, int)> SearchProductModelsPagingAsync(bool isFirst, int pageSize, int pageIndex, ProductSearchParam searchParam, ProductSortType sortType, bool showSpec, EnumShowMode showMode)
        {
            var data = await SearchProductsPagingAsync(isFirst, pageSize, pageIndex, searchParam, sortType, showMode);

            // Only the list is converted to view models; the count is carried through as the
            // second tuple element.
            return (ContextualEntityCovnerter.ToPosProductModels(data.Item1, showSpec, showMode), data.Item2);
        }

        public List<PosProductModelDto> SearchProductModels(ProductSearchParam searchParam, ProductSortType sortType, bool showSpec, EnumShowMode showMode, bool useJinWeight)
        {
            var data = SearchProducts(searchParam, sortType);
            return ContextualEntityCovnerter.ToPosProductModels(data, showSpec, showMode, useJinWeight);
        }
        #endregion
        public int GetSearchCount(ProductSearchParam searchParam)
        {
            return GetProductService().GetSearchCount(searchParam);
        }
        private IProductService GetProductService()
        {
            // The service is looked up on every call rather than stored in a field.
            return MiveDor.Cashier.Client.GlobalContainer.Resolve<IProductService>();
        }

        public ProductInfoDto GetProductBySpec(long specId)
        {
            return GetProductService().GetProductBySpec(specId);
        }

        public List<ProductInfoDto> GetProductByIds(IEnumerable<long> ids)
        {
            return GetProductService().GetProductByIds(ids);
        }
        public List<ProductInfoDto> GetProductsBySpecsAndFilter(IEnumerable<long> specIds, ProductSearchParam searchParam)
        {
            return GetProductService().GetProductsByProductIdAndFilter(specIds, searchParam);
        }
        /// <summary>
        /// 根据规格Id获取商品数据模型
        /// </summary>
        /// <param name="specId"></param>
        /// <param name="showMode"></param>
        /// <param name="useJinWeight"></param>
        /// <param name="showSpec"></param>
        /// <returns></returns>
        public PosProductModelDto GetProductModelBySpec(long specId, EnumShowMode showMode, bool useJinWeight, bool showSpec = true)
        {
            return ContextualEntityCovnerter.ToPosProductModel(GetProductBySpec(specId), showSpec, showMode);
        }
        public List<PosProductModelDto> GetProductModelsBySpecs(IEnumerable<long> specIds, EnumShowMode showMode, bool useJinWeight, bool showSpec = true)
        {
            return GetProductByIds(specIds).Select(o => ContextualEntityCovnerter.ToPosProductModel(o, showSpec, showMode)).ToList();
        }

        /// <summary>
        /// 根据条码搜索商品
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public List<ProductInfoDto> GetProductsByBarcode(string barcode)
        {
            var productService = GetProductService();
            var res = productService.GetProductsByBarcode(barcode);
            SetMasterInfo(res, productService);
            return res;
        }

        /// <summary>
        /// 对从数据库查出的商品数据 补充一些关联数据和数据标记
        /// </summary>
        /// <param name="res"></param>
        /// <returns></returns>
        public List<ProductInfoDto> SetMasterInfo(List<ProductInfoDto> res, IProductService productService)
        {

            // A null or empty list is returned as is, and the service is not called.
            if (res != null && res.Any())
            {
                //需要关联查询主商品的从商品specId列表
                var packSlaveSpecIds = res.Where(x => x.specType == (int)ProductSpecType.PackSlave).Select(x => x.SpecId).ToList();
                // A null InventoryCache counts as AutoUnpack switched off, so only PackSlave items
                // are collected.
                if (MiveDor.Cashier.Common.Global.Global.InventoryCache?.AutoUnpack ?? false)
                {
                    //开启混合拆分的情况下包装商品也要ccl查主商品信息
                    packSlaveSpecIds = res.Where(x => x.specType == (int)ProductSpecType.PackSlave || x.packageType == (int)PackageType.Master).Select(x => x.SpecId).ToList();
                }

                if (packSlaveSpecIds.Any())
                {
                    // A single batched query fetches the masters for all collected spec ids.
                    var slaveSpecInfos = productService.QueryMProductBySlaveSpecIds(packSlaveSpecIds);
                    if (slaveSpecInfos != null && slaveSpecInfos.Any())
                    {
                        foreach (var item in slaveSpecInfos)
                        {
                            // Each returned row is matched back to its list item by SlaveSpecId,
                            // and that item is changed in place, so the caller's own objects are
                            // updated.
                            var info = res.Find(f => f.SpecId == item.SlaveSpecId);
                            info.MasterId = item.ProductId;
                            info.MasterSpecId = item.SpecId;
                            info.MasterOverSellFlag = item.overSellFlag;
                            info.MasterInvQuantity = item.invQuantity;
                            info.MasterPuName = item.puName;
                            //负库存是否可以销售需要看从商品和主商品两个地方的超卖选项
                            if (item.invQuantity <= 0 && item.overSellFlag == "0")
                            {
                                // Example: master invQuantity 0 with flag "0" gives "0", while
                                // invQuantity 3, or any flag other than "0", gives "1". The item's
                                // previous flag is overwritten in both cases.
                                info.overSellFlag = "0";
                            }
                            else
                            {
                                info.overSellFlag = "1";
                            }
                        }
                    }
                }


            }
            // The same list instance that came in is returned.
            return res;
        }

        public List<ProductInfoDto> GetTemporaryProduct(IEnumerable<string> barcodes)
        {
            return GetProductService().GetTemporaryProduct(barcodes);
        }

        #region 为东京优惠活动临时条码

        public List<PosProductModelDto> GetProductModelsByBarcode(string barcode, bool showSpec, EnumShowMode showMode, bool useJinWeight)
        {
            return ContextualEntityCovnerter.ToPosProductModels(GetProductsByBarcode(barcode), showSpec, showMode, useJinWeight);
        }

        public List<PosProductModelDto> GetTemporaryProduct(IEnumerable<string> barcodes, bool showSpec, EnumShowMode showMode, bool useJinWeight)
        {
            return ContextualEntityCovnerter.ToPosProductModels(GetTemporaryProduct(barcodes), showSpec, showMode, useJinWeight);
        }

        private readonly EntityBaseDAL<PosProductCode> _productCodeDal = new EntityBaseDAL<PosProductCode>();

        public long GetProductIdFromMultiCode(string code)
        {
            // 0 stands for no match here; BuildSearchCondition only adds a productId condition
            // when the result is greater than 0.
            if (code.IsNullOrEmpty()) return 0;
            // Only code rows that are not deleted are matched, and the code is escaped before it
            // is placed in the where text.
            var whereClause = $"barcode='{SqlHelper.Escape(code)}' and deleteFlag=0";
            var entity = _productCodeDal.GetByWhere(whereClause);
            if (entity == null) return 0;
            return entity.ProductID.ToLong();
        }

        /// <summary>
        /// 新格式的分类树，包括列表和统计数
        /// </summary>
        /// <param name="searchParam"></param>
        /// <returns></returns>
        public List<CategoryProductCountItemDto> GetHierarchicalCategoryProductCounts(ProductSearchParam searchParam)
        {
            // Each result row is one categoryPath, a comma-separated chain of ids read from ids[0]
            // downwards, with the count of products on exactly that path. The descending sort
            // keeps rows that share a leading id next to each other.
            string sql = @"
            SELECT categoryPath as id,count(*) as itemCount FROM pos_product_info
            /**where**/

            GROUP BY categoryPath
            ORDER BY categoryPath DESC";

            // The table chosen here follows the same flag that BuildBasicSearchCondition uses to
            // pick its status column.
            if (!Consts.IsCGsql)
            {
                sql = @"
                SELECT categoryPath as id,count(*) as itemCount FROM pos_product
                /**where**/

                GROUP BY categoryPath
                ORDER BY categoryPath DESC";
            }


            var sqlClause = BuildSearchCondition(searchParam);
            var templateSql = TemplatedSqlBuilder.Build(sql, sqlClause);
            List<StringIdCountItem> resList = new List<StringIdCountItem>();
            if (!Consts.IsCGsql)
            {
                // On this branch the query runs through the product service, and Mapster maps its
                // rows onto StringIdCountItem.
                resList = GetProductService().GetStringIdCountItemList(templateSql).Adapt<List<StringIdCountItem>>();
            }
            else
            {
                resList = DbHelper.SelectList<StringIdCountItem>(templateSql);
            }

            // The dump text is only built when trace logging is enabled.
            if (_logger.IsTraceEnabled)
            {
                StringBuilder logText = new StringBuilder();
                foreach (var line in resList.Select(o => string.Format("{0} {1}", o.Id, o.ItemCount)))
                {
                    logText.AppendLine(line);
                }
                _logger.Trace("GetHierarchicalCategoryProductCounts返回数据：" + logText.ToString());
            }

            Dictionary<long, CategoryProductCountItemDto> dict = new Dictionary<long, CategoryProductCountItemDto>();

            var count = resList.Count;
            // The rows are walked in groups that share a leading id. Example: rows "5,7,9"=3,
            // "5,7"=2, "5"=4 and "3,8"=1 form group 5 and then group 3. Top 5 gets 9 and sub 7
            // gets 5, while row "5" adds to the top only. Category 3 and sub 8 each get 1. Ids
            // below the second level count only toward their top and second-level ancestors.
            for (int i = 0; i < count; i++)
            {
                var item = resList[i];
                //跳过null的分类
                if (item.Id.IsNullOrEmpty()) continue;

                var ids = item.Id.Split(',');

                var subCount = ids.Length;

                List<StringIdCountItem> subItems = new List<StringIdCountItem>() { item };

                //一级分类 必定是最小的 找到连续几条数据可能都在一个一级分类之下
                var topCategoryId = ids[0];
                // The scan moves forward from the next row, skips rows without a path, and stops
                // at the first row whose leading id differs.
                for (int j = i + 1; j < count; j++)
                {
                    if (resList[j].Id.IsNullOrEmpty()) continue;

                    //连续的数据只要不包含该一级分类就退出

                    if (resList[j].Id.Split(',')[0] != topCategoryId) break;

                    subItems.Add(resList[j]);
                }

                // subItems always starts with the current row, so the id found here is the same
                // leading id as topCategoryId.
                var topCategoryIds = GetCategoryIdList(subItems.FirstOrDefault());

                if (topCategoryIds.Length <= 0) continue;

                var topCount = topCategoryIds.Length;

                long topCategoryLongId = topCategoryIds[0].ToLong();
                // A top category already in the dictionary keeps its entry and keeps adding to its
                // count.
                if (!dict.ContainsKey(topCategoryLongId))
                {
                    dict.Add(topCategoryLongId, new CategoryProductCountItemDto()
                    {
                        CategoryId = topCategoryLongId,
                        CategoryPath = topCategoryLongId.ToString(),
                        Level = 0,
                        ParentId = 0,
                        ProductCount = 0
                    });
                }

                foreach (var subItem in subItems)
                {
                    //一级分类的项目数直接加上
                    dict[topCategoryLongId].ProductCount += subItem.ItemCount;

                    var subIds = GetCategoryIdList(subItem);

                    // A row that has only a top-level id adds to the top total and creates no
                    // child.
                    if (subIds.Length <= 1) continue;

                    var subCategoryId = subIds[1].ToLong();

                    if (!dict.ContainsKey(subCategoryId))
                    {
                        dict.Add(subCategoryId, new CategoryProductCountItemDto()
                        {
                            CategoryId = subCategoryId,
                            CategoryPath = string.Format("{0},{1}", topCategoryLongId, subCategoryId),
                            Level = 1,
                            ParentId = topCategoryLongId,
                            ProductCount = 0
                        });
                    }

                    dict[subCategoryId].ProductCount += subItem.ItemCount;
                }

                // This skips the rest of the group. Example: a group of three at i=0 sets i to 2,
                // and the loop's i++ then moves to row 3, the first row of the next group.
                i += subItems.Count - 1;
            }

            //取出分类名称
            var categoryIds = dict.Select(o => o.Key);
            // All names are fetched in one batch. Ids that get no category back keep an empty name
            // and number.
            var categories = MiveDor.Cashier.Client.GlobalContainer.Resolve<IProductCategoryService>().GetCategoriesByIds(categoryIds);
            foreach (var item in categories)
            {
                var id = item.Id.ToLong();
                // Categories returned for ids outside the tree are ignored.
                if (!dict.ContainsKey(id))
                {
                    continue;
                }
                var dto = dict[id];
                dto.CategoryName = item.PcName;
                dto.CategoryNo = item.PcNo;
            }

            // Sorting by the CategoryPath string puts each top before its children. Example: "3",
            // "3,8", "5", "5,7".
            return dict.Select(o => o.Value).Reverse().OrderBy(o => o.CategoryPath).ToList();
        }

        private static string[] GetCategoryIdList(StringIdCountItem countItem)
        {
            // An empty array stands in for a null item or id, so callers can test Length without a
            // null check.
            if (countItem == null || countItem.Id == null) return new string[0];
            return countItem.Id.Split(",");
        }

        /// <summary>
        /// 获取分类树，只返回前两层
        /// </summary>
        /// <param name="searchParam"></param>
        /// <returns></returns>
        public List<TreeViewCategoryModel> GetFirstTwoLevelTreeCategory(ProductSearchParam searchParam)
        {
            var categories = GetHierarchicalCategoryProductCounts(searchParam);

            // Top-level nodes are ordered by CategoryNo, not by path.
            var topLevelCategories = categories.FindAll(o => o.Level == 0).OrderBy(o => o.CategoryNo).ToList();

            var resList = new List<TreeViewCategoryModel>();
            foreach (var item in topLevelCategories)
            {
                var top = item.ToTreeViewCategoryModel();

                // Children are matched by ParentId, keep their order from the path-sorted list,
                // and each is linked back to its top node through parent.
                var subs = categories.FindAll(o => o.ParentId == item.CategoryId);
                if (subs.IsNotNullAndEmpty())
                {
                    var subItems = subs.Select(subItem =>
                    {
                        var i = subItem.ToTreeViewCategoryModel();
                        i.parent = top;
                        return i;
                    });
                    top.children.AddRange(subItems);
                }

                resList.Add(top);
            }

            return resList;
        }

        #endregion

        #endregion
        private readonly ProductApi _productApi = new ProductApi();
        private readonly EntityBaseDAL<PosProductBrand> _brandDal = new EntityBaseDAL<PosProductBrand>();

        

        private readonly EntityBaseDAL<PosSupplier> _supplierDal = new EntityBaseDAL<PosSupplier>();

        /// <summary>
        /// 通过条码获取商品在云端是否存在的情况
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public ProductExistData GetExistsStateByBarcodeCloud(string barcode)
        {
            return _productApi.ExistsByBarcode(barcode);
        }

        public List<PosProductBrand> GetAllProductBrands()
        {
            // The ORDER BY text is appended to the not-deleted condition, which works because
            // GetListByWhere receives it as the tail of the where string.
            return _brandDal.GetListByWhere(SqlConditions.GetNotDeleted() + " Order By Pbnumber");
        }

        public List<PosSupplier> GetAllSuppliers()
        {
            return _supplierDal.GetListByWhere(SqlConditions.GetNotDeleted() + " Order By Sno");
        }

        /// <summary>
        /// One static logger is shared by all instances; GetHierarchicalCategoryProductCounts
        /// writes to it.
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        #region 拆零，拆包功能需要使用
        public List<ProductInfoDto> GetProductInfosByWeightWayCategory()
        {
            return GetProductService().GetProductInfosByWeightWayCategory();
        }

        public List<ProductInfoDto> GetProductsByProductIds(string productIds)
        {
            return GetProductService().GetProductsByProductIds(productIds);
        }



        #endregion

        public bool InsertScaleProducts(PosProductInBalanceDto posProductInBalanceDto)
        {
            return GetProductService().InsertScaleProducts(posProductInBalanceDto);
        }

        public bool DeleteScaleProducts(long balanceId)
        {
            return GetProductService().DeleteScaleProducts(balanceId);
        }

        public List<PosProductInBalanceDto> GetBarcodeScaleProdutsByBalanceId(long balanceId)
        {
            return GetProductService().GetBarcodeScaleProdutsByBalanceId(balanceId);
        }

        public List<ScaleProductDto> GetScaleProductsWithSpecial(long balanceId)
        {
            return GetProductService().GetScaleProductsWithSpecial(balanceId);
        }

        public List<ScaleProductDto> GetScaleProductsWithSpecialNew(string productIds)
        {
            return GetProductService().GetScaleProductsWithSpecialNew(productIds);
        }

        public ProductInfoDto QueryMasterProductBySlaveSpecId(string specId)
        {
            return GetProductService().QueryMasterProductBySlaveSpecId(specId);
        }

        public ProductInfoDto GetPackInvNumBySlaveSpecId(long specId, int type)
        {
            return GetProductService().GetPackInfoBySlaveSpecId(specId, type);
        }


        /// <summary>
        /// 根据规格id获取商品plu信息
        /// </summary>
        /// <param name="specIds"></param>
        /// <returns></returns>
        public async Task<ProductPLUUpdateDto> GetProductPLUinfo(List<long> specIds)
        {
            return await GetProductService().GetProductPLUinfo(specIds);
        }

        /// <summary>
        /// 获取修改时间晚于同步点、或等于同步点且id大于起始id的商品，按修改时间、id升序，最多取batchSize条
        /// </summary>
        /// <param name="modifyDateIncluded">同步点（包含）</param>
        /// <param name="startIdExcluded">起始id（不包含）</param>
        /// <param name="batchSize">最多条数</param>
        /// <param name="searchParam">商品筛选条件</param>
        /// <returns></returns>
        public List<ProductInfoDto> GetProdudtsByModifyDateGreaterOrEqual(DateTime modifyDateIncluded, long startIdExcluded, int batchSize, ProductSearchParam searchParam)
        {
            // This is keyset paging over modifyDate and id. The query text uses the same table
            // switch as the category counts.
            var sql = Consts.IsCGsql ? "SELECT * FROM pos_product_info /**where**/" : "SELECT * FROM pos_product /**where**/";
            // A null searchParam becomes a default one, so only the basic filters apply. Example:
            // if the last batch ended at time T with id 42, passing T and 42 returns the remaining
            // T rows with id above 42, then later dates.
            var sqlClause = BuildSearchCondition(searchParam ?? new ProductSearchParam())
                .And("(modifyDate>@modifyDate OR (modifyDate=@modifyDate AND id>@id))")
                .OrderBy("modifyDate ASC, id ASC")
                .Limit(batchSize, 1);
            // Both values are bound as named parameters, and the date is sent as a string produced
            // by ToDateTimeString.
            return DbHelper.SelectList<ProductInfoDto>(TemplatedSqlBuilder.Build(sql, sqlClause), new
            {
                modifyDate = modifyDateIncluded.ToDateTimeString(),
                id = startIdExcluded
            });
        }

        private SqlClause BuildSearchCondition(ProductSearchParam searchParam)
        {
            // The basic filters come first; a keyword adds one more AND condition to them.
            var sqlClause = BuildBasicSearchCondition(searchParam);
            if (searchParam.Keyword.IsNotNullAndEmpty())
            {
                var keyWord = searchParam.Keyword.Trim();
                // A keyword made only of whitespace adds no condition.
                if (keyWord != "")
                {
                    var escapedKeyword = SqlHelper.Escape(keyWord);
                    // Exact mode matches barcode or subNo, and also the product behind a
                    // multi-code. Example: "ABC" mapping to product 17 gives (barCode='ABC' OR
                    // subNo='ABC' OR productId=17). Otherwise the mode is a contains match on the
                    // keyword column. The multi-code lookup escapes the raw keyword itself.
                    if (searchParam.KeywordAccuracy == SearchAccuracy.Exact)
                    {
                        //要先检查是不是多码
                        long productId = GetProductIdFromMultiCode(keyWord);

                        var r = $"(barCode='{escapedKeyword}' OR subNo='{escapedKeyword}'";
                        r += productId > 0 ? $" OR productId={productId})" : ")";

                        sqlClause.And(r);
                    }
                    else
                    {
                        //根据关键词查询要区分一下查询条件

                        sqlClause.And(searchParam.Keyword.IsNotNullAndEmpty(),
                            () => $"keyword like '%{escapedKeyword}%'");
                    }

                }
            }

            return sqlClause;
        }

        private SqlClause BuildBasicSearchCondition(ProductSearchParam searchParam)
        {
            // The two branches differ only in the status column name, pStatus or productStatus,
            // which fits the table each query picks. A WeightOrCount of false adds 1=1, which
            // leaves the rows unrestricted, and null adds nothing.
            if (!Consts.IsCGsql)
            {
                return new SqlClause()
               .And(searchParam.WeightOrCount.HasValue, () => searchParam.WeightOrCount == true ? "weightWay in(1,2)" : "1=1")

                .And(searchParam.OnlySalableStatus, () => "pStatus in (1,4)")
                .And(searchParam.OnlyPurchasable, () => "pStatus in (1,5)")
                .And("pStatus<>0")
                .And(searchParam.StockFlag.HasValue, () => string.Format("stockFlag={0}", searchParam.StockFlag.Value.ToBoolInt()))
                .And(searchParam.QuickInventoryFlag.HasValue, () => string.Format("quickInventoryFlag={0}", searchParam.QuickInventoryFlag.Value.ToBoolInt()))
                .And(searchParam.CategoryPath.IsNotNullAndEmpty(), () => SqlHelper.CovnertLeftLikeToComparision("categoryPath", searchParam.CategoryPath))
                .And(searchParam.BrandId > 0, () => string.Format("brandId={0}", searchParam.BrandId))
                .And(searchParam.SupplierId > 0, () => string.Format("supplierId={0}", searchParam.SupplierId))
                .And(searchParam.SpecIds.IsNotNullAndEmpty(), () => "id in (" + searchParam.SpecIds.ToCommaSeparatedString() + ")")
                .And(true, () => "barCode <>'999999'")
                .And(true, () => "barCode <>'999998'")
                ;
            }
            else
            {
                return new SqlClause()
                .And(searchParam.WeightOrCount.HasValue, () => searchParam.WeightOrCount == true ? "weightWay in(1,2)" : "1=1")
                .And(searchParam.OnlySalableStatus, () => "productStatus in (1,4)")
               .And(searchParam.OnlyPurchasable, () => "productStatus in (1,5)")
               .And("productStatus<>0")
               .And(searchParam.StockFlag.HasValue, () => string.Format("stockFlag={0}", searchParam.StockFlag.Value.ToBoolInt()))
               .And(searchParam.QuickInventoryFlag.HasValue, () => string.Format("quickInventoryFlag={0}", searchParam.QuickInventoryFlag.Value.ToBoolInt()))
               .And(searchParam.CategoryPath.IsNotNullAndEmpty(), () => SqlHelper.CovnertLeftLikeToComparision("categoryPath", searchParam.CategoryPath))
               .And(searchParam.BrandId > 0, () => string.Format("brandId={0}", searchParam.BrandId))
               .And(searchParam.SupplierId > 0, () => string.Format("supplierId={0}", searchParam.SupplierId))
               .And(searchParam.SpecIds.IsNotNullAndEmpty(), () => "id in (" + searchParam.SpecIds.ToCommaSeparatedString() + ")")
               .And(true, () => "barCode <>'999999'")
               .And(true, () => "barCode <>'999998'")
               ;
            }

        }

        private SqlClause AppendPaingAndSort(SqlClause sqlClause, int pageSize, int pageIndex, ProductSortType sortType)
        {
            // Sorting is always applied; a page limit is added only when pageSize is not -1.
            AppendSort(sqlClause, sortType);
            if (pageSize != -1)
            {
                sqlClause.Limit(pageSize, pageIndex);
            }
            return sqlClause;
        }

        private SqlClause AppendSort(SqlClause sqlClause, ProductSortType sortType)
        {
            var sortStr = "";
            switch (sortType)
            {
                case ProductSortType.BarcodeAsc:
                    // Each sort ends with id ASC, so rows with equal barcode, price or date keep a
                    // fixed order across pages.
                    sortStr = "barCode ASC, id ASC";
                    break;
                case ProductSortType.PriceAsc:
                    sortStr = "salePrice ASC, id ASC";
                    break;
                // Unknown sort values fall through to the default, newest createDate first.
                case ProductSortType.默认:
                default:
                    sortStr = "createDate DESC, id ASC";
                    break;
            }
            sqlClause.OrderBy(sortStr);
            return sqlClause;
        }
    }
}
