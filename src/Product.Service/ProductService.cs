/*
 * Builds and runs SQL text for the cashier's product catalogue: store product search with paging,
 * sorting and keyword ranking, lookups by barcode, spec id or product id, weighed-goods and scale
 * product lists, and master/slave spec links. It also makes three signed HTTP calls to a remote
 * goods service. Most queries start from pos_product_store_relation (alias ps) joined to
 * pos_product (p). BuildTables supplies those joins and BuildQueryFields the matching column list,
 * so the two must keep the same aliases. BuildSearchCondition turns a ProductSearchParam into join
 * text and a WHERE clause, which the search methods extend with ORDER BY and LIMIT/OFFSET. Tenant
 * and store ids come from Global.UserInfo at call time, and SQL text is logged only when
 * ApplicationConfig.Debug.IsPrintSql is set.
 */
using Product.Core.Interfaces;
using Product.Data.Helper;
using Product.Data.Sql;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Share;
using Product.Model.Product;
using Product.Model.Request;
using Product.Model.Response;
using Product.Infrastructure.Security;
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Dtos.Product;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Mapster;
using Product.Service.Http;

namespace Product.Service
{
    /// <summary>
    /// Product query service that inherits SignUtil and implements IProductService. Its only
    /// instance state is the collaborators set in the constructor; tenant and store filters are
    /// read from Global.UserInfo on each call instead.
    /// </summary>
    public class ProductService : SignUtil, IProductService
    {
        /// <summary>
        /// Runs the raw SQL strings built in this class and maps result columns onto DTO properties
        /// by name.
        /// </summary>
        private readonly DBHelper _db;

        /// <summary>
        /// Data access for pos_product_code rows; GetProductIdFromMultiCode uses it to resolve an
        /// extra barcode to its product id.
        /// </summary>
        private readonly EntityBaseDAL<PosProductCode> _productCodeDal;

        /// <summary>
        /// Data access for the per-scale product rows that InsertScaleProducts writes and
        /// DeleteScaleProducts removes.
        /// </summary>
        private readonly EntityBaseDAL<PosProductInScale> _prodcutInScaleDal;

        /// <summary>
        /// Receives SQL text when the debug print switch is on, and the search timings regardless
        /// of that switch.
        /// </summary>
        private readonly ILogger _logger;

        private readonly HttpRequest _httpRequest;

        /// <summary>
        /// Stores the injected collaborators; the prodcutInBlanceDal argument becomes
        /// _prodcutInScaleDal.
        /// </summary>
        public ProductService(ILogger logger, DBHelper db, EntityBaseDAL<PosProductCode> productCodeDal,
            EntityBaseDAL<PosProductInScale> prodcutInBlanceDal, HttpRequest httpRequest)
        {
            _logger = logger;
            _db = db;
            _productCodeDal = productCodeDal;
            _prodcutInScaleDal = prodcutInBlanceDal;
            _httpRequest = httpRequest;
        }

        #region 商品浏览
        /// <summary>
        /// 根据搜索条件获取统计数量
        /// </summary>
        /// <param name="searchParam"></param>
        /// <returns></returns>
        public int GetSearchCount(ProductSearchParam searchParam)
        {
            //构建left join
            var rightJoins = string.Empty;

            //当存在商品分类筛选条件时
            if (searchParam.CategoryPath.IsNotNullAndEmpty())
            {
                // The category join is added only for a category filter, because the condition
                // appended below refers to p_category. Categories with dataStatus 0 or 1 are
                // joined.
                rightJoins += "LEFT JOIN pos_product_category p_category  ON p.categoryId = p_category.id AND(p_category.dataStatus = '1' OR p_category.dataStatus = '0')";
            }

            // Counts store product rows that are salable (pStatus 1 or 4), have pStatus other than
            // 0, and whose barcode is neither '999999' nor '999998'. Only CategoryPath from
            // searchParam affects this count; the keyword, brand, supplier and other filters of
            // BuildSearchCondition are not applied here.
            string countSql = @"select count(*) FROM pos_product_store_relation ps  
                         INNER JOIN pos_product p ON ps.productId = p.id " + rightJoins + $@"
                         where {GetProductSalableStatusCond("p")} and p.pStatus<>0 
                        and {BuildFilterTempProductSql("p")} ";

            if (searchParam.CategoryPath.IsNotNullAndEmpty())
            {
                // SqlHelper builds the comparison on the category path column;
                // BuildSearchCondition uses the same helper for its category filter.
                var condition = SqlHelper.CovnertLeftLikeToComparision("p_category .categoryPath", searchParam.CategoryPath);
                countSql += $@" and {condition}";
            }

            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("获取当前搜索的行数sql:" + countSql);
            }

            // ExecuteScalar returns the single count(*) value, which ToInt converts.
            return _db.ExecuteScalar(countSql).ToInt();
        }

        /// <summary>
        /// 搜索商品集合
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="searchParam"></param>
        /// <param name="sortType"></param>
        /// <param name="enumShow"></param>
        /// <returns></returns>
        public List<ProductInfoDto> SearchProductsPaging(int pageSize, int pageIndex, ProductSearchParam searchParam,
            ProductSortType sortType, EnumShowMode enumShow)
        {
            // Times building the SQL and running the list query. The elapsed milliseconds are
            // logged at Info level even when SQL printing is off.
            var sw = Stopwatch.StartNew();

            //构建前面的SQL
            var (joins, where) = this.BuildSearchCondition(searchParam);

            // The WHERE from BuildSearchCondition always starts with "WHERE" and holds at least
            // three conditions, so extra conditions can be appended with " and ...".
            if (enumShow == EnumShowMode.LiuShui)
            {
                where += " and barCode <>'666666'";
            }
            //构建显示字段集合
            string showColumns = BuildQueryFields();

            //构建排序
            string orderBy = "";
            // Sort codes are 0 for showNumber then createDate, both descending; 1 and 2 for
            // createDate ascending and descending; 3 and 4 for pinyinCode; 5 and 6 for salePrice.
            // Any other value leaves orderBy empty.
            switch (searchParam.Sort)
            {
                case 0:
                    //按显示序号和创建时间排序
                    orderBy = "ps.showNumber DESC, p.createDate DESC";
                    break;
                case 1:
                    orderBy = "p.createDate ASC ";
                    break;
                case 2:
                    orderBy = "p.createDate DESC ";
                    break;
                case 3:
                    orderBy = "p.pinyinCode ASC ";
                    break;
                case 4:
                    orderBy = "p.pinyinCode DESC ";
                    break;
                case 5:
                    orderBy = "ps.salePrice ASC ";
                    break;
                case 6:
                    orderBy = "ps.salePrice DESC ";
                    break;

            }

            //构建LIMIT
            string limit = "";
            // pageSize -1 means no LIMIT, so every matching row is returned. pageIndex is 1-based:
            // pageSize 20 with pageIndex 3 gives offset 40. pageIndex 0 gives -20, which Math.Max
            // clamps to 0.
            if (pageSize != -1)
            {
                var offset = (pageIndex - 1) * pageSize;
                limit = string.Format("LIMIT {0} OFFSET {1}", pageSize, Math.Max(offset, 0));
            }



            string sql = "";

            // With a keyword in inaccurate mode, rows are ranked by matchingScore ahead of the
            // chosen sort. An exact pName or mnemonicCode match scores 0, a mnemonicCode prefix 1,
            // a pName prefix 2, and anything else 99. For keyword 'ab', a product named 'ab' comes
            // first, then one with mnemonic 'abc', then one named 'abd'. The chosen sort follows
            // after a comma as a tie-breaker, or is left out when empty.
            if (searchParam.Keyword.IsNotNullAndEmpty() && searchParam.KeywordAccuracy == SearchAccuracy.Inaccurate)
            {
                //这种情况下，按匹配度和原始排序
                orderBy = orderBy.IsNullOrEmpty() ? "" : "," + orderBy;
                orderBy = "matchingScore asc " + orderBy;

                // The keyword goes through SqlHelper.Escape before it is placed between quotes.
                // Each like() call takes the pattern 'keyword%' first and the column second.
                var escapeKeyword = SqlHelper.Escape(searchParam.Keyword);

                sql = $@"
                SELECT 
	                case 
		                when (p.pName='{escapeKeyword}' OR p.mnemonicCode='{escapeKeyword}') THEN 0
		                when like('{escapeKeyword}%', p.mnemonicCode) then 1
		                when like('{escapeKeyword}%', p.pName) then 2
		                ELSE 99 end as matchingScore,
	               " + showColumns + $@" {joins} {where} order by {orderBy} {limit}";
            }
            else
                sql = "SELECT  " + showColumns + $@" {joins} {where} order by {orderBy} {limit}";

            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("构建商品查询sql:" + sql);
            }

            // Rows map onto ProductInfoDto by the column names from BuildQueryFields; the ranked
            // branch adds a matchingScore column.
            var list = _db.SelectList<ProductInfoDto>(sql);

            sw.Stop();
            _logger.Info($"商品查询sql耗时：{sw.ElapsedMilliseconds}ms");
            return list;
        }

        /// <summary>
        /// 异步搜索商品集合
        /// </summary>
        /// <param name="isFirst"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="searchParam"></param>
        /// <param name="sortType"></param>
        /// <param name="enumShow"></param>
        /// <returns></returns>
        public async Task<(List<ProductInfoDto> productList, int totalCount)> SearchProductsPagingAsync(
            bool isFirst, int pageSize, int pageIndex, ProductSearchParam searchParam,
            ProductSortType sortType, MiveDor.Cashier.Dtos.Enums.EnumShowMode enumShow)
        {
            // Covers SQL building and the awaited list query, but not the count query that
            // follows.
            var sw = Stopwatch.StartNew();

            // count stays 0 unless isFirst is set. Setting IsQueryProductCode next makes
            // BuildSearchCondition add an EXISTS test on pos_product_code to the inaccurate
            // keyword condition.
            var count = 0;
            //查条码表来支持模糊查询
            searchParam.IsQueryProductCode = true;

            //构建前面的SQL
            var (joins, where) = this.BuildSearchCondition(searchParam);

            // Here the '666666' exclusion is qualified with the p alias.
            if (enumShow == MiveDor.Cashier.Dtos.Enums.EnumShowMode.LiuShui)
            {
                where += " and p.barCode <>'666666'";
            }
            //构建显示字段集合
            string showColumns = BuildQueryFields();

            //构建排序
            string orderBy = "";
            // orderParam holds the bare columns of the chosen sort code. In the ranked-keyword
            // branch, codeSelect adds them to the select list next to the p_code columns. The sort
            // codes match SearchProductsPaging.
            string orderParam = string.Empty;
            switch (searchParam.Sort)
            {
                case 0:
                    //按显示序号和创建时间排序
                    orderParam = "ps.showNumber, p.createDate";
                    orderBy = "ps.showNumber DESC, p.createDate DESC";
                    break;
                case 1:
                    orderParam = "p.createDate";
                    orderBy = "p.createDate ASC ";
                    break;
                case 2:
                    orderParam = "p.createDate";
                    orderBy = "p.createDate DESC ";
                    break;
                case 3:
                    orderParam = "p.pinyinCode";
                    orderBy = "p.pinyinCode ASC ";
                    break;
                case 4:
                    orderParam = "p.pinyinCode";
                    orderBy = "p.pinyinCode DESC ";
                    break;
                case 5:
                    orderParam = "ps.salePrice";
                    orderBy = "ps.salePrice ASC ";
                    break;
                case 6:
                    orderParam = "ps.salePrice";
                    orderBy = "ps.salePrice DESC ";
                    break;
            }

            //构建LIMIT
            string limit = "";
            // Same paging rule as SearchProductsPaging: -1 disables LIMIT, pageIndex is 1-based,
            // and a negative offset is clamped to 0.
            if (pageSize != -1)
            {
                var offset = (pageIndex - 1) * pageSize;
                limit = string.Format("LIMIT {0} OFFSET {1}", pageSize, Math.Max(offset, 0));
            }

            string sql = "";

            if (searchParam.Keyword.IsNotNullAndEmpty() && searchParam.KeywordAccuracy == SearchAccuracy.Inaccurate)
            {
                //这种情况下，按匹配度和原始排序
                var escapeKeyword = SqlHelper.Escape(searchParam.Keyword);
                // Left-joins active pos_product_code rows whose barCode starts with the keyword.
                // pcode_PId and pcode_SpeId are filled when an extra code matches and are null
                // otherwise. The join itself does not drop any product.
                string codeJoin = $" left join pos_product_code p_code ON p.id = p_code.productId AND p_code.dataStatus = '1' AND p_code.barCode LIKE '{escapeKeyword}%' ";
                // The leading comma appends these columns after showColumns.
                string codeSelect = " ,p_code.productId AS pcode_PId,p_code.specId AS pcode_SpeId," + orderParam + " ";
                orderBy = orderBy.IsNullOrEmpty() ? "" : "," + orderBy;
                orderBy = "matchingScore asc " + orderBy;

                // Same matchingScore ranking as SearchProductsPaging. codeSelect sits right after
                // the standard columns, and codeJoin follows the standard joins, ahead of the
                // WHERE.
                sql = $@"SELECT 
                         case 
                          when (p.pName='{escapeKeyword}' OR p.mnemonicCode='{escapeKeyword}') THEN 0
                          when like('{escapeKeyword}%', p.mnemonicCode) then 1
                          when like('{escapeKeyword}%', p.pName) then 2
                          ELSE 99 end as matchingScore,
                    " + showColumns + $@" {codeSelect}{joins} {codeJoin} {where} order by {orderBy} {limit}";
            }
            else
            {
                sql = "SELECT  " + showColumns + $@" {joins} {where} order by {orderBy} {limit}";
            }

            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("构建商品查询sql:" + sql);
            }
            // This query is awaited, so the elapsed time logged below includes its execution.
            List<ProductInfoDto> list = await this._db.SelectListAsync<ProductInfoDto>(sql);

            sw.Stop();
            _logger.Info($"商品查询sql耗时：{sw.ElapsedMilliseconds}ms");

            //是否第一查询
            if (isFirst)
            {
                // The count reuses joins and where without codeJoin, ORDER BY or LIMIT, so it
                // covers all pages. It runs only when isFirst is set; later page requests return
                // 0, so the total from the first request is the one to keep.
                string strCountSql = $"SELECT count(*) {joins} {where} ";
                // Runs synchronously after the awaited list query has finished.
                count = this._db.SelectCount(strCountSql);
                
            }
            else
            {
                count = 0;
            }
            return (list, count);
        }

        /// <summary>
        /// 根据商品Id列表和检索筛选条件，获取商品集合
        /// </summary>
        /// <param name="productIds"></param>
        /// <param name="searchParam"></param>
        /// <returns></returns>
        public List<ProductInfoDto> GetProductsByProductIdAndFilter(IEnumerable<long> productIds, ProductSearchParam searchParam)
        {
            // No query runs for an empty id set; an empty list is returned instead.
            if (productIds.IsNullOrEmpty())
            {
                return new List<ProductInfoDto>();
            }

            // Every BuildSearchCondition filter applies on top of the id list. Ids whose rows fail
            // those filters are missing from the result, for example a spec with ps.spStatus other
            // than 1.
            var (joins, where) = this.BuildSearchCondition(searchParam);
            where += " and barCode <>'666666'";
            // The ids are product-info ids, that is spec ids (the promotion syncer passes spec ids),
            // as in GetProductByIds.
            where += " and ps.specId in (" + productIds.ToCommaSeparatedString() + ")";

            // There is no ORDER BY and no LIMIT, so all matching rows come back in whatever order
            // the database returns.
            var sql = "SELECT " + BuildQueryFields() + " " + joins + " " + where;
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("当前执行sql:" + sql);
            }
            return _db.SelectList<ProductInfoDto>(sql);
        }

      
        /// <summary>
        /// 从允许搜索的商品集合中，根据条码获取商品集合
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public List<ProductInfoDto> GetProductsByBarcode(string barcode)
        {
            // The barcode is bound as the @barcode parameter. Only the main barCode column is
            // matched, not extra codes in pos_product_code. The salable condition comes from
            // SqlConditions rather than this class, and no tenant or store filter is added.
            string querysql = $@"select {BuildQueryFields()} {BuildTables()} where barCode=@barcode and {SqlConditions.GetProductSalableStatusCond("p")} ";

            // Logging happens after the query has run.
            var list = _db.SelectList<ProductInfoDto>(querysql, new { barcode });

            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("当前执行sql:" + querysql);
            }
            return list;
        }


        /// <summary>
        ///虚拟商品
        /// </summary>
        /// <param name="barcodes"></param> 
        /// <returns></returns>
        public List<ProductInfoDto> GetTemporaryProduct(IEnumerable<string> barcodes)
        {
            // Materialises the barcodes once; the list is bound as @barcodelist for the IN clause.
            var barcodelist = barcodes.ToList();

            // Selects only productId, pName, barCode and puName, so the other ProductInfoDto
            // fields are not filled from the query. There is no tenant, store or special-barcode
            // filter; pStatus is limited to 1 or 4, the same values GetProductSalableStatusCond
            // uses.
            string querysql = $@"SELECT ps.productId,pName,p.barCode,p_unit.puName FROM pos_product_store_relation ps
	INNER JOIN pos_product p ON ps.productId = p.id
	LEFT JOIN pos_product_unit p_unit ON p.unitId = p_unit.id 
	AND p_unit.dataStatus = '1' WHERE barCode IN @barcodelist AND p.pStatus IN ( 1, 4 )";

            var list = _db.SelectList<ProductInfoDto>(querysql, new { barcodelist });

            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("当前执行sql:" + querysql);
            }
            return list;
        }
        #endregion

        #region 获取商品条件 商品状态
        /// <summary>
        /// 商品状态或者促销
        /// </summary>
        /// <param name="tableAlias"></param>
        /// <returns></returns>
        public string GetProductSalableStatusCond(string tableAlias = "")
        {
            // With alias "p" the result is "p.pStatus in (1,4)"; without an alias the column is
            // unqualified. GetSearchCount, BuildSearchCondition and the spec lookups use this
            // method, while other queries call SqlConditions.GetProductSalableStatusCond instead.
            if (tableAlias.IsNotNullAndEmpty())
            {
                return tableAlias + ".pStatus in (1,4)";
            }
            return "pStatus in (1,4)";
        }
        #endregion

        #region 从条码中获取productId
        /// <summary>
        /// 从条码中获取productId
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public long GetProductIdFromMultiCode(string code)
        {
            // A null or empty code returns 0, the same value as no match, which is why callers
            // test for a result above 0.
            if (code.IsNullOrEmpty())
            {
                return 0;
            }
            // Looks up a pos_product_code row with this barcode and dataStatus 1. The code is
            // escaped and embedded in the condition. When no row exists, ?. and ?? turn the result
            // into 0.
            return _productCodeDal.GetByWhere("barcode='" + SqlHelper.Escape(code) + "' and dataStatus=1")?.ProductId ?? 0;
        }
        #endregion

        #region 获取商品详情
        /// <summary>
        /// 用specId获取商品信息
        /// </summary>
        /// <param name="specId"></param>
        /// <returns></returns>
        public ProductInfoDto GetProductBySpec(long specId)
        {
            var cols = this.BuildQueryFields();
            var tables = this.BuildTables();

            // For specId 15 the WHERE reads "p.pStatus in (1,4) and ps.specId=15". Only the
            // salable filter applies; there is no tenant, store or spStatus condition.
            string sql = string.Format("select {0} {1} where {2} and {3}.specId={4}", cols, tables, this.GetProductSalableStatusCond("p"), "ps", specId);
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("构建商品查询sql:" + sql);
            }
            // SelectOne maps a single row onto ProductInfoDto.
            return _db.SelectOne<ProductInfoDto>(sql);
        }


        /// <summary>
        /// 获取商品集合
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public List<ProductInfoDto> GetProductByIds(IEnumerable<long> ids)
        {
            string cols = this.BuildQueryFields();
            var tables = this.BuildTables();

            // ids are spec ids, matched against ps.specId; they are joined with commas into the IN
            // list. Only the salable filter applies.
            string sql = "select " + cols + " " + tables + " where " + this.GetProductSalableStatusCond("p") + " and ps.specId in (" + ids.ToCommaSeparatedString() + ")";
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("批量获取商品sql:" + sql);
            }
            return _db.SelectList<ProductInfoDto>(sql);
        }
        #endregion

        #region 获取所有非标商品
        /// <summary>
        /// 获取所有非标商品
        /// </summary>
        /// <returns></returns>
        public List<ProductInfoDto> GetProductInfosByWeightWayCategory()
        {
            // Returns weighed-goods candidates for the current tenant and store. A row qualifies
            // when weightWay is 1 or 2, the product is salable, the barcode is not '999999' or
            // '999998', the barcode is non-empty and does not start with '0', and the category's
            // dataStatus is not 99. Selects p.* plus category, unit, price, expiry and inventory
            // columns.
            var sql = $@"select pc.pcName,pc.pcLevel,pc.parentId,pu.puName,psr.salePrice,psr.vipPrice,psr.specId,pe.expireDays,pi.invQuantity,p.* 
            from pos_product_store_relation psr
            join pos_product p on psr.productId = p.id
            left join pos_product_category pc on p.storeId = pc.storeId and p.categoryId = pc.id
            left join pos_product_unit pu on p.unitId = pu.id
            left join pos_product_extra pe on p.id = pe.productId
            left join pos_product_inventory pi on psr.specId = pi.productSpecId
            where psr.tenantId={Global.UserInfo.user_info.tenantId} AND psr.storeId={Global.UserInfo.user_info.storeId}  and categoryId in (select id from pos_product_category where dataStatus!=99 ) 
            and weightWay in (1,2) and {SqlConditions.GetProductSalableStatusCond("p")}  and {BuildFilterTempProductSql("p")} and p.barCode NOT LIKE '0%' 
            and p.barCode IS NOT NULL AND p.barCode != '' ";
            // Rows are fetched before the SQL is logged.
            var productInfos = _db.SelectList<ProductInfoDto>(sql);
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("查询所有非标商品sql:" + sql);
            }
            return productInfos;
        }


        /// <summary>
        /// 根据productIds获取所有非标商品
        /// </summary>
        /// <returns></returns>
        public List<ProductInfoDto> GetProductsByProductIds(string productIds)
        {
            // productIds is a comma-separated string normalised by ToIdList, so "3, 7" becomes
            // "3,7" and a non-numeric entry throws before any SQL runs. The product join also
            // requires psr.storeId to equal p.storeId. The CASE column keeps expireDays only when
            // it equals 1 and gives -1 otherwise, so 1 stays 1 while 30 or NULL become -1.
            var sql = $@"SELECT p.id,p.barCode,p.pName,p.steelyardCode,p.unitId,pu.puName,psr.salePrice,psr.vipPrice,pe.expireDays, p.categoryId,p.weightWay,
				CASE WHEN pe.expireDays = 1 THEN expireDays ELSE -1 END as expireDays,
				pe.barcodeLabel,psr.specId as SpecId
				from pos_product_store_relation psr 
				join pos_product p on psr.storeId = p.storeId and psr.productId = p.id
				left join pos_product_unit pu on p.unitId = pu.id
				left join pos_product_extra pe on p.id = pe.productId   
				left join pos_product_spec pps on psr.specId = pps.id			 
                where psr.tenantId={Global.UserInfo.user_info.tenantId} AND psr.storeId={Global.UserInfo.user_info.storeId} and p.pStatus in (1,4) AND p.weightWay IN (1,2)  AND p.id in ({ToIdList(productIds)});";
            var productInfos = _db.SelectList<ProductInfoDto>(sql);
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("sql:" + sql);
            }
            return productInfos;
        }
        #endregion

        #region 商品库存
        /// <summary>
        /// 插入电子秤商品
        /// </summary>
        /// <param name="posProductInBalanceDto"></param>
        /// <returns></returns>
        public bool InsertScaleProducts(PosProductInBalanceDto posProductInBalanceDto)
        {
            // Copies each DTO field into the matching entity property, including Id, so the key
            // comes from the caller rather than being generated here.
            PosProductInScale posProductInScale = new PosProductInScale
            {
                Id = posProductInBalanceDto.id,
                BalanceId = posProductInBalanceDto.balanceId,
                HotKey = posProductInBalanceDto.hotKey,
                ProductBarCode = posProductInBalanceDto.productBarCode,
                InBalanceCode = posProductInBalanceDto.inBalanceCode,
                ProdtceName = posProductInBalanceDto.prodtceName,
                ProductUnit = posProductInBalanceDto.productUnit,
                ProductUnitId = posProductInBalanceDto.productUnitId,
                SalePrice = posProductInBalanceDto.salePrice,
                VipPrice = posProductInBalanceDto.vipPrice,
                ProductCatorgryId = posProductInBalanceDto.productCatorgryId,
                ProductId = posProductInBalanceDto.productId,
                ValidDays = posProductInBalanceDto.validDays,
                WeightWay = posProductInBalanceDto.weightWay,
                DeleteFlag = posProductInBalanceDto.deleteFlag,
                CoverImageAddress = posProductInBalanceDto.coverImageAddress
            };
            // The return value is the DAL's insert result.
            return _prodcutInScaleDal.Insert(posProductInScale);
        }

        /// <summary>
        /// 删除电子秤商品
        /// </summary>
        /// <returns></returns>
        public bool DeleteScaleProducts(long balanceId)
        {
            // Passes balanceId as the condition object to the DAL delete and returns its boolean
            // result.
            return _prodcutInScaleDal.DeleteByCondition(new { balanceId });
        }

        /// <summary>
        /// 电子秤打包-电子秤商品条码
        /// </summary>
        /// <returns></returns>
        public List<PosProductInBalanceDto> GetBarcodeScaleProdutsByBalanceId(long balanceId)
        {
            // The inner join to pos_product_inscale means only products assigned to this scale
            // (b.balanceId) appear. Columns are aliased to PosProductInBalanceDto names. ValidDays
            // uses the same CASE as GetProductsByProductIds: expireDays 1 stays 1 and anything
            // else becomes -1. Rows are limited to the current tenant and store, salable status,
            // and weightWay 1 or 2.
            string sql = $@"SELECT b.id,b.balanceId,b.hotKey,b.inBalanceCode,b.productId,
             p.categoryId AS productCatorgryId,p.weightWay,p.barCode AS productBarCode,p.pName AS prodtceName,p.unitId AS productUnitId,p.coverImageAddress,
			 pu.puName AS productUnit,
			 psr.salePrice,psr.vipPrice,psr.specId as SpecId,
			 pe.expireDays,CASE WHEN pe.expireDays = 1 THEN expireDays ELSE -1 END AS ValidDays,pe.barcodeLabel as labelNo
			 from pos_product_store_relation psr
			 join pos_product p on psr.productId = p.id
			 join pos_product_inscale b on p.id = b.productId
			 left join pos_product_unit pu on p.unitId = pu.id
			 left join pos_product_extra pe on p.id = pe.productId   
			 left join pos_product_spec pps on psr.specId = pps.id						 
                where psr.tenantId={Global.UserInfo.user_info.tenantId} AND psr.storeId={Global.UserInfo.user_info.storeId} and {SqlConditions.GetProductSalableStatusCond("p")} 
                AND p.weightWay IN (1,2)  AND b.balanceId={balanceId};";

            // balanceId is a long, so embedding it in the SQL text yields a plain number.
            var pluProdutsInBalance = _db.SelectList<PosProductInBalanceDto>(sql);

            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("sql:" + sql);
            }
            return pluProdutsInBalance;
        }

        /// <summary>
        /// 获取电子秤商品-包含特殊商品
        /// </summary>
        /// <param name="balanceId"></param>
        /// <returns></returns>
        public List<ScaleProductDto> GetScaleProductsWithSpecial(long balanceId)
        {
            //由于M+可能下发相同的Plu编码所以当天Plu编码，商品条码，商品名称品类 都必须作为唯一索引
            string sql = $@"SELECT b.hotKey AS HotKey,b.inBalanceCode AS PluCode,b.productId,
                p.barCode,p.pName AS [Name],p.weightWay,p.mnemonicCode,p.modifyDate AS ModifyDate,
                pu.puName AS UnitName,
                psr.salePrice AS UnitPrice,psr.specId as SpecId,psr.salePrice AS OriginalPrice,psr.vipPrice,
                CASE WHEN pe.expireDays = 1 THEN expireDays ELSE -1 END AS ValidDays,
                pe.barcodeLabel as labelNo 
                from pos_product_store_relation psr
			    join pos_product p on psr.productId = p.id
			    join pos_product_inscale b on p.id = b.productId
			    left join pos_product_unit pu on p.unitId = pu.id
			    left join pos_product_extra pe on p.id = pe.productId   
			    left join pos_product_spec pps on psr.specId = pps.id					
                WHERE psr.tenantId={Global.UserInfo.user_info.tenantId} AND psr.storeId={Global.UserInfo.user_info.storeId} and {SqlConditions.GetProductSalableStatusCond("p")} 
                AND p.weightWay IN (1,2) 
                AND b.balanceId={balanceId}";

            // Columns are aliased to ScaleProductDto names: hotKey becomes HotKey, inBalanceCode
            // becomes PluCode, and salePrice fills both UnitPrice and OriginalPrice. [Name] is
            // bracket-quoted. The joins and filters match GetBarcodeScaleProdutsByBalanceId.
            var productScaleWithSpecial = _db.SelectList<ScaleProductDto>(sql);
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("sql:" + sql);
            }
            return productScaleWithSpecial;
        }


        /// <summary>
        /// 查询商品Spec
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public List<StringIdCountItemDto> GetStringIdCountItemList(string sql)
        {
            // Executes the caller's SQL unchanged. Its column names must match
            // StringIdCountItemDto's properties for the mapping to fill them.
            return _db.SelectList<StringIdCountItemDto>(sql);
        }

        
        /// <summary>
        /// 获取电子秤商品-包含特殊商品
        /// </summary>
        /// <param name="productIds"></param>
        /// <returns></returns>
        public List<ScaleProductDto> GetScaleProductsWithSpecialNew(string productIds)
        {
            //由于M+可能下发相同的Plu编码所以当天Plu编码，商品条码，商品名称品类 都必须作为唯一索引
            string sql = $@"SELECT p.id as ProductId,
                p.barCode,p.pName AS [Name],p.weightWay,p.mnemonicCode,p.modifyDate AS ModifyDate,
                pu.puName AS UnitName,
                psr.salePrice AS UnitPrice,psr.specId as SpecId,psr.salePrice AS OriginalPrice,psr.vipPrice,
                CASE WHEN pe.expireDays = 1 THEN expireDays ELSE -1 END AS ValidDays,
                pe.barcodeLabel as labelNo 
                from pos_product_store_relation psr
			    join pos_product p on psr.productId = p.id
			    left join pos_product_unit pu on p.unitId = pu.id
			    left join pos_product_extra pe on p.id = pe.productId   
			    left join pos_product_spec pps on psr.specId = pps.id				
                WHERE psr.tenantId={Global.UserInfo.user_info.tenantId} AND psr.storeId={Global.UserInfo.user_info.storeId} and {SqlConditions.GetProductSalableStatusCond("p")} 
                AND p.weightWay IN (1,2) 
                AND p.id in({ToIdList(productIds)})";

            // The query above returns the same columns as GetScaleProductsWithSpecial except
            // HotKey and PluCode, because pos_product_inscale is not joined. Products are chosen
            // by the ToIdList-normalised productIds instead of a scale id, and p.id is aliased to
            // ProductId.
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("sql:" + sql);
            }
            return this._db.SelectList<ScaleProductDto>(sql);
        }
        #endregion

        #region 私有方法


        /// <summary>
        /// 获取搜索所有的连接语句和查询条件
        /// </summary>
        /// <param name="searchParam"></param>
        /// <returns></returns>
        private (string joins, string where) BuildSearchCondition(ProductSearchParam searchParam)
        {
            // joins receives only the BuildTables output, so the returned join text is that
            // string.
            List<string> joins = new List<string>();
            List<string> sqlConditions = new List<string>();

            //构建基本查询连接语句
            var tables = this.BuildTables(searchParam.PcType);
            // PcType 1 adds the pc_relation join that the PcType condition further down depends
            // on.
            joins.Add(tables);

            //过滤暂时商品
            sqlConditions.Add("p.pStatus <> 99");
            // These conditions, together with the pStatus 99 exclusion above and the ps.spStatus
            // test below, are always added. The returned WHERE is therefore never empty, which
            // lets callers append " and ..." to it.
            sqlConditions.Add("p.barCode NOT IN ('999999', '999998')");
            sqlConditions.Add("ps.spStatus = 1");

            // WeightOrCount true limits rows to weightWay 1 or 2. False adds the no-op 1=1, which
            // filters the same as leaving it null.
            if (searchParam.WeightOrCount != null)
            {
                sqlConditions.Add(searchParam.WeightOrCount.Value ? "p.weightWay IN (1,2)" : "1=1");
            }

            // IsWeightWay true requires weightWay exactly 1. False does not test weightWay at all;
            // it requires pType 0 instead.
            if (searchParam.IsWeightWay != null)
            {
                if (searchParam.IsWeightWay == true)
                {
                    sqlConditions.Add("p.weightWay = 1 ");
                }
                else
                {
                    sqlConditions.Add("p.pType = 0 ");
                }
            }


            // Only an explicit true adds the salable condition.
            if (searchParam.OnlySalableStatus == true)
            {
                sqlConditions.Add(this.GetProductSalableStatusCond("p"));
            }

            // For PcType 1 the category filter goes through product_category_relation rather than
            // the product's own categoryId; CategoryId is concatenated as it is.
            if (searchParam.PcType == 1)
            {
                sqlConditions.Add("pc_relation.categoryId = " + searchParam.CategoryId);
            }

            // OnlyPurchasable tests p.spStatus (1 or 5), the product table's column, which is
            // separate from the ps.spStatus = 1 condition above.
            if (searchParam.OnlyPurchasable)
            {
                sqlConditions.Add("p.spStatus IN (1,5)");
            }


            // FilterCombination excludes pType 2, the same exclusion GetSelectProductWhere always
            // applies.
            if (searchParam.FilterCombination)
            {
                sqlConditions.Add("p.pType != 2");
            }

            // ToBoolInt writes StockFlag as an integer.
            if (searchParam.StockFlag != null)
            {
                sqlConditions.Add(string.Format("{0}.stockFlag = {1}", "p", searchParam.StockFlag.Value.ToBoolInt()));
            }

            // Normally a non-empty CategoryPath becomes a comparison on p_category.categoryPath.
            // With SecondAll set, it selects by parent instead: ",12," is trimmed to "12" and
            // gives "p_category.parentId = 12". In that branch a null CategoryPath throws on Trim,
            // and a non-numeric path throws in ToIdList.
            if (!searchParam.SecondAll)
            {
                if (!string.IsNullOrEmpty(searchParam.CategoryPath))
                {
                    var condition = SqlHelper.CovnertLeftLikeToComparision("p_category.categoryPath", searchParam.CategoryPath);
                    sqlConditions.Add(condition);
                }
            }
            else
            {
                sqlConditions.Add("p_category.parentId = " + ToIdList(searchParam.CategoryPath.Trim(',')));
            }


            // BrandId and SupplierId filter only when above 0, so 0 or a negative value means no
            // filter.
            if (searchParam.BrandId > 0)
            {
                sqlConditions.Add(string.Format("{0}.id = {1}", "p_b", searchParam.BrandId));
            }

            if (searchParam.SupplierId > 0)
            {
                sqlConditions.Add(string.Format("{0}.supplierId = {1}", "p", searchParam.SupplierId));
            }

            // SpecIds filters on p_spec.id, the spec row joined per product, not on ps.specId.
            if (searchParam.SpecIds?.Any() == true)
            {
                sqlConditions.Add("p_spec.id IN (" + searchParam.SpecIds.ToCommaSeparatedString() + ")");
            }
            // The keyword is trimmed for these conditions and escaped before it is quoted.
            if (searchParam.Keyword.IsNotNullAndEmpty())
            {
                string keyword = searchParam.Keyword.Trim();
                if (!string.IsNullOrEmpty(searchParam.Keyword))
                {
                    var escapeKeyword = SqlHelper.Escape(keyword);
                    // Accurate mode requires an exact match on p.barCode or p.subNo, plus the
                    // product id found through pos_product_code when one exists. For keyword
                    // "690123" with a code row pointing at product 42, the condition is
                    // "(p.barCode='690123' OR p.subNo='690123' OR p.Id=42)". Without a code row
                    // the last term is left out.
                    if (searchParam.KeywordAccuracy == SearchAccuracy.Accuracy)
                    {
                        //是否有匹配的条码
                        var productId = this.GetProductIdFromMultiCode(keyword);
                        string barCodeCondition = "(p.barCode='" + escapeKeyword + "' OR p.subNo='" + escapeKeyword + "'";
                        barCodeCondition += productId > 0 ?
                            $" OR {"p"}.Id={productId})" : ")";
                        sqlConditions.Add(barCodeCondition);

                    }
                    else
                    {

                        // Inaccurate mode matches pinyinCode and pName containing the keyword
                        // anywhere, and barCode only as a prefix. When IsQueryProductCode is set,
                        // a product also matches if any of its pos_product_code barcodes contains
                        // the keyword. The closing parenthesis is added after that optional term.
                        var keywordCondition = @"(p.pinyinCode like '%" + escapeKeyword + @"%' or 
                                          p.barCode like '" + escapeKeyword + @"%' or 
                                          p.pName like '%" + escapeKeyword + @"%' ";
                        if (searchParam.IsQueryProductCode)
                        {
                            keywordCondition += @" or EXISTS(SELECT 1
                                                FROM pos_product_code p_code WHERE p_code .productId = p.id
                                                  AND p_code .barCode LIKE '%" + escapeKeyword + @"%' ) ";
                        }
                        keywordCondition += ")";
                        sqlConditions.Add(keywordCondition);

                    }
                }
            }

            // Returns the join text, and "WHERE " followed by all conditions joined with AND.
            return (string.Join(" \n", joins.Distinct()),
                sqlConditions.Any() ? "WHERE " + string.Join(" AND ", sqlConditions) : "");
        }

        /// <summary>
        /// 构建基础的商品过滤条件
        /// </summary>
        /// <param name="searchParam"></param>
        /// <returns></returns>
        private SqlClause BuildBasicSearchCondition(ProductSearchParam searchParam)
        {
            // Builds a SqlClause filter using unqualified column names such as weightWay,
            // productStatus, categoryPath and brandId; only the salable condition uses the p
            // alias. Each And pairs a guard with a lambda that produces the clause text.
            // productStatus<>0 and the two barcode exclusions are always added.
            return new SqlClause().And(searchParam.WeightOrCount != null, () => searchParam.WeightOrCount == true ? "weightWay in(1,2)" : "1=1")
                .And(searchParam.OnlySalableStatus == true, () => this.GetProductSalableStatusCond("p"))
                .And(searchParam.OnlyPurchasable, () => "productStatus in (1,5)")
                .And("productStatus<>0")
                .And(searchParam.StockFlag != null, () => string.Format("stockFlag={0}", searchParam.StockFlag.Value.ToBoolInt()))
                .And(searchParam.QuickInventoryFlag != null, () => string.Format("quickInventoryFlag={0}", searchParam.QuickInventoryFlag.Value.ToBoolInt()))
                .And(searchParam.CategoryPath.IsNotNullAndEmpty(), () => SqlHelper.CovnertLeftLikeToComparision("categoryPath", searchParam.CategoryPath))
                .And(searchParam.BrandId > 0, () => string.Format("brandId={0}", searchParam.BrandId))
                .And(searchParam.SupplierId > 0, () => string.Format("supplierId={0}", searchParam.SupplierId))
                .And(searchParam.SpecIds.IsNotNullAndEmpty(), () => "id in (" + searchParam.SpecIds.ToCommaSeparatedString() + ")")
                //去掉前面的时价商品
                .And(true, () => "barCode <>'999999'")
                //去掉暂存商品
                .And(true, () => "barCode <>'999998'");

        }
        /// <summary>
        /// 追加分页和排序条件
        /// </summary>
        /// <returns></returns>
        private SqlClause AppendPaingAndSort(SqlClause sqlClause, int pageSize, int pageIndex, ProductSortType sortType)
        {
            // Sort is applied first, then Limit, unless pageSize is -1, which leaves all rows.
            AppendSort(sqlClause, sortType);

            if (pageSize != -1)
            {
                // SqlClause.Limit receives the page index, not an offset.
                sqlClause.Limit(pageSize, pageIndex);
            }
            return sqlClause;
        }

        /// <summary>
        /// 构建排序条件
        /// </summary>
        /// <param name="sqlClause"></param>
        /// <param name="sortType"></param>
        /// <returns></returns>
        private SqlClause AppendSort(SqlClause sqlClause, ProductSortType sortType)
        {
            string orderBy;

            // Each order ends with id ASC, so rows with equal sort keys keep a fixed order across
            // pages. CreateDate and any unlisted sort type both use createDate DESC.
            switch (sortType)
            {
                case ProductSortType.BarCode:
                    orderBy = "barCode ASC, id ASC";
                    break;
                case ProductSortType.Price:
                    orderBy = "salePrice ASC, id ASC";
                    break;
                case ProductSortType.CreateDate:
                default:
                    orderBy = "createDate DESC, id ASC";
                    break;
            }
            sqlClause.OrderBy(orderBy);

            return sqlClause;
        }
        /// <summary>
        /// 将逗号分隔的Id字符串规范为数字列表
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            // Splits on commas, drops empty pieces, trims and parses each piece as long, then
            // rejoins them: " 3, 5,,7" gives "3,5,7". A non-numeric piece throws FormatException
            // and an out-of-range one OverflowException. Null input throws, and an empty string
            // gives "". This is why callers can embed the result directly in SQL as numbers.
            return string.Join(",", ids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(id => long.Parse(id.Trim())));
        }

        /// <summary>
        /// 临时商品过滤条件
        /// </summary>
        /// <param name="tableAlias"></param> 
        /// <returns></returns>
        private string BuildFilterTempProductSql(string tableAlias = "")
        {
            // With alias "p" the result is "p.barCode <>'999999' and p.barCode <>'999998'";
            // without an alias the column is unqualified.
            if (tableAlias.IsNotNullAndEmpty())
            {
                return tableAlias + ".barCode <>'999999' and " + tableAlias + ".barCode <>'999998'";
            }
            return "barCode <>'999999' and barCode <>'999998'";
        }

        /// <summary>
        /// 构建查询字段
        /// </summary>
        /// <returns></returns>
        private string BuildQueryFields()
        {
            // The column list relies on the aliases ps, p, p_spec, p_unit, p_b, p_category, p_ext
            // and ppi, which both BuildTables and BuildTables_MultiSpec define. A column from any
            // other table needs a matching join in both. Some columns are renamed, such as
            // BrandId, BrandName, categoryId, CategoryName and CategoryNo, so they map onto DTO
            // property names.
            StringBuilder showColumnsSb = new StringBuilder();
            showColumnsSb.Append("ps.specId,");
            showColumnsSb.Append("ps.tenantId,");
            showColumnsSb.Append("ps.storeId,");   //sotreId
            showColumnsSb.Append("p.pType,");
            showColumnsSb.Append("p.barCode,");
            showColumnsSb.Append("p.subNo,");
            showColumnsSb.Append("p.pName,");
            showColumnsSb.Append("p.mnemonicCode,");
            showColumnsSb.Append("p.slaveProductType,");// 主/辅品类型 1主商品 2辅商品
            showColumnsSb.Append("ps.productId,");    //productId

            showColumnsSb.Append("p_spec.specName,");
            showColumnsSb.Append("p.unitId,");  //unitId
            showColumnsSb.Append("p_unit.puName,");
            showColumnsSb.Append("p_b.id as BrandId,"); //brandId
            showColumnsSb.Append("p_b.pbName as BrandName,");
            showColumnsSb.Append("p.supplierId,");//brand-供应商
            showColumnsSb.Append("p_category.id as categoryId,");
            showColumnsSb.Append("p_category.pcName as CategoryName,");
            showColumnsSb.Append("p_category.pcNo as CategoryNo,");
            showColumnsSb.Append("p_category.categoryPath,");
            showColumnsSb.Append("p.weightWay,");
            showColumnsSb.Append("p.pStatus,");
            showColumnsSb.Append("p_ext.timePriceFlag,");

            //获取扩展表
            showColumnsSb.Append("p.pointValue,");   //积分
            showColumnsSb.Append("p.steelyardCode,");   //秤条码
            showColumnsSb.Append("p_ext.productArea,");//配送区域
            showColumnsSb.Append("p_ext.productionDate,");
            showColumnsSb.Append("p_ext.expire,");//保质期 -0年--1月--2日
            showColumnsSb.Append("p_ext.expireDays,");
            showColumnsSb.Append("p_ext.overSellFlag,");//超卖标记 0不允许1允许负库存销售2允许负库存销售且警告
            showColumnsSb.Append("p.coverImageAddress,");

            //获取门店商品价格
            showColumnsSb.Append("ps.salePrice,");
            showColumnsSb.Append("ps.vipPrice,");
            showColumnsSb.Append("ps.purPrice,");
            showColumnsSb.Append("ps.postPrice,");
            showColumnsSb.Append("ps.createUser,");
            showColumnsSb.Append("ps.createDate,");
            showColumnsSb.Append("ps.modifyDate,");

            showColumnsSb.Append("p_ext.allowDecimal,");
            showColumnsSb.Append("p_ext.barcodeLabel,");
            showColumnsSb.Append("p_ext.packageType,");
            //多规格信息
            showColumnsSb.Append("p_ext.specType,");
            // The last column has no trailing comma; the EndsWith check below strips one if a
            // later append leaves a comma at the end.
            showColumnsSb.Append("ppi.invQuantity");
            var selectSql = showColumnsSb.ToString();
            if (selectSql.EndsWith(","))
            {
                selectSql = selectSql.Substring(0, selectSql.Length - 1);
            }
            return selectSql;
        }

        /// <summary>
        /// 构建搜索sql连接语句
        /// </summary>
        /// <param name="pcType">针对辅营品类扩展链接（1代表辅营）</param>
        private string BuildTables(int pcType = 0)
        {
            // Only the store relation and the product are inner-joined. Every other table is a
            // left join with its own status filter, so a product with no active category, brand,
            // unit, extra, spec or inventory row still appears, with nulls in those columns.
            StringBuilder fromTablesSb = new StringBuilder();
            fromTablesSb.Append(" FROM pos_product_store_relation ps");
            fromTablesSb.Append(" INNER JOIN pos_product p ON ps.productId = p.id");
            fromTablesSb.Append(" LEFT JOIN pos_product_category p_category  ON p.categoryId = p_category.id AND (p_category.dataStatus = '1' OR p_category.dataStatus = '0' )");
            fromTablesSb.Append(" LEFT JOIN pos_product_brand p_b ON p.brandId = p_b.id AND  p_b.dataStatus = '1'");
            fromTablesSb.Append(" LEFT JOIN pos_product_unit p_unit  ON p.unitId = p_unit.id AND  p_unit.dataStatus = '1'");

            //left join扩展表
            fromTablesSb.Append(" LEFT JOIN pos_product_extra p_ext  ON p.id = p_ext.productId AND  p_ext.dataStatus = '1'");
            fromTablesSb.Append(" LEFT JOIN pos_product_spec p_spec  ON p.id = p_spec.productId AND  p_spec.psStatus = '1'");

            // pcType 1 is required whenever BuildSearchCondition adds the pc_relation.categoryId
            // condition.
            if (pcType == 1)
            {
                fromTablesSb.Append(" LEFT JOIN product_category_relation pc_relation  ON p.id = pc_relation.productId AND  pc_relation.dataStatus = '1'");
            }
            // Inventory is joined per spec through ps.specId, not per product.
            fromTablesSb.Append(" LEFT JOIN pos_product_inventory ppi on ps.specId = ppi.productSpecId AND ppi.dataStatus <> '99'");


            return fromTablesSb.ToString();
        }
        #endregion


        #region 在线云商品库
        /// <summary>
        /// 根据条码查询云商品库信息
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public async Task<CloudGoodsLibraryResponseDto> QueryCloudGoodsInfo(string barcode)
        {
            CloudGoodsLibraryReqDto libraryReq = new CloudGoodsLibraryReqDto();
            libraryReq.BarCode = barcode;
            // The request body is a signed envelope. UnifySignTool.UnifyAddSign receives the API
            // version, the JSON payload as data, the sign type, a fresh trace number, and the user
            // id and terminal number from Global.UserInfo. The trace number is a GUID in "N"
            // format: 32 hex digits without hyphens. The signed dictionary is then serialised to
            // JSON.
            string req = UnifySignTool.UnifyAddSign(new Dictionary<string, string>(){
                    {"api_ver", "131"},
                    {"data", libraryReq.ToJson() },
                    { "sign_type","4"},
                    { "trace_no", Guid.NewGuid().ToString("N")},
                    { "user_id", Global.UserInfo.userId.ToString()},
                    { "terminal_no",Global.UserInfo.terminalNo}}).ToJson();

            // Posts to the goods service address from ApplicationConfig and sends the login token
            // as the Authorization header.
            var strResult = await MiveDorHttpClient.SendAsync(HttpMethod.Post,
                UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/cloud/product/queryCloudGoodsLibrary"), req, new Dictionary<string, string>()
                {
                    {"Authorization",Global.UserInfo.loginToken }
                });
            // A null HTTP result gives a null return. Otherwise the envelope is parsed, and its
            // data field, itself a JSON string, is deserialised into ObjData. Callers must handle
            // both a null return and a null ObjData.
            var retResut = strResult?.GetObject<CloudGoodsLibraryResponseDto>();
            if (retResut != null)
            {
                if (retResut.data != null)
                {
                    retResut.ObjData = JsonConvert.DeserializeObject<QueryCloudGoodsLibDto>(retResut.data);
                }

            }
            return retResut;

        }
        #endregion

        #region 云商品库(根据商品名称查询信息)
        /// <summary>
        /// 根据名称查询云商品库信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<BaseSlideListOpenCloudGoodsLibraryResp> QueryCloudGoodsInfoByName(OpenCloudGoodsLibraryByNameReq request)
        {
            // Starts with an empty response object, so that object is returned when the call
            // yields nothing or carries no data.
            BaseSlideListOpenCloudGoodsLibraryResp result = new BaseSlideListOpenCloudGoodsLibraryResp();
            string req = UnifySignTool.UnifyAddSign(new Dictionary<string, string>(){
                    {"api_ver", "131"},
                    {"data", request.ToJson() },
                    { "sign_type","4"},
                    { "trace_no", Guid.NewGuid().ToString("N")},
                    { "user_id", Global.UserInfo.userId.ToString()},
                    { "terminal_no",Global.UserInfo.terminalNo}}).ToJson();

            var strResult = await MiveDorHttpClient.SendAsync(HttpMethod.Post,
                UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/cloud/product/queryCloudProductByName"), req, new Dictionary<string, string>()
                {
                    {"Authorization",Global.UserInfo.loginToken }
                });
            var retResut = strResult?.GetObject<CloudGoodsLibraryResponseDto>();
            if (retResut != null)
            {
                if (retResut.data != null)
                {
                    // Here the inner data JSON replaces the whole result, instead of being
                    // attached to the envelope as in QueryCloudGoodsInfo.
                    result = JsonConvert.DeserializeObject<BaseSlideListOpenCloudGoodsLibraryResp>(retResut.data);
                }

            }
            return result;

        }
        #endregion

        #region 根据specId查询更新的plu列表信息
        /// <summary>
        /// 获取商品PLU列表信息
        /// </summary>
        /// <param name="specIds"></param>
        /// <returns></returns>
        public async Task<ProductPLUUpdateDto> GetProductPLUinfo(List<long> specIds)
        {
            ProductPluUpdateReq pluUpdateReq = new ProductPluUpdateReq();
            pluUpdateReq.SpecIds = specIds;
            // pluInfoList starts as an empty object and is replaced only by deserialised Data from
            // a successful response.
            ProductPLUUpdateDto pluInfoList = new ProductPLUUpdateDto();
            string req = UnifySignTool.UnifyAddSign(new Dictionary<string, string>(){
                    {"api_ver", "131"},
                    {"data", pluUpdateReq.ToJson() },
                    { "sign_type","4"},
                    { "trace_no", Guid.NewGuid().ToString("N")},
                    { "user_id", Global.UserInfo.userId.ToString()},
                    { "terminal_no",Global.UserInfo.terminalNo}}).ToJson();

            // Uses the same signed envelope and Authorization header as the cloud goods calls.
            var strResult = await MiveDorHttpClient.SendAsync(HttpMethod.Post,
                 UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "open/product/plu/update"), req, new Dictionary<string, string>()
                 {
                    {"Authorization",Global.UserInfo.loginToken }
                 });
            var retResut = strResult?.GetObject<ProductStockResBase<ProductPLUUpdateDto>>();
            // Data is deserialised only when the envelope reports Success and Data is non-empty.
            if (retResut != null && retResut.Success && !string.IsNullOrEmpty(retResut.Data))
            {
                pluInfoList = JsonConvert.DeserializeObject<ProductPLUUpdateDto>(retResut.Data);
            }
            // Message and Success are copied from the envelope. With no response, Success is false
            // and Message is null.
            pluInfoList.Message = retResut?.Message;
            pluInfoList.Success = retResut != null && retResut.Success;
            return pluInfoList;
        }

        #endregion

        #region 商品浏览

        /// <summary>
        /// Returns the SELECT and FROM part shared by the paging, category, id, name and barcode
        /// queries: p.* plus category, unit, price, expiry and inventory columns, including
        /// avgPurchasePrice and LastPurchasePrice. It has no WHERE, so callers append one built
        /// from GetSelectProductWhere. Their conditions may use only the aliases defined here: ps,
        /// p, p_category, p_unit, p_ext and ppi. The category join also matches on storeId.
        /// </summary>
        private string GetSelectProductBaseQuerySql()
        {
            return $@"SELECT p_category.pcName, ps.specId,  p_category.pcLevel,  p_category.parentId,  
           p_unit.puName,ps.salePrice,  ps.vipPrice, 
           p_ext.expireDays,ppi.invQuantity,  ppi.avgPurchasePrice,  ppi.LastPurchasePrice, p.* 
            FROM pos_product_store_relation ps 
            JOIN pos_product p ON ps.productId  = p.id  
            LEFT JOIN pos_product_category p_category ON p.storeId  = p_category.storeId  AND p.categoryId  = p_category.id  
            LEFT JOIN pos_product_unit p_unit ON p.unitId  = p_unit.id  
            LEFT JOIN pos_product_extra p_ext ON p.id  = p_ext.productId  
            LEFT JOIN pos_product_inventory ppi ON ps.specId  = ppi.productSpecId";

        }
        /// <summary>
        /// 综合查询SQL条件 where
        /// </summary>
        /// <returns></returns>
        private string GetSelectProductWhere()
        {
            // Produces the condition body without the WHERE keyword: the current tenant and store,
            // pType other than 2, and ps.spStatus 1.
            StringBuilder builder = new StringBuilder();
            // Tenant and store come from the logged-in user.
            builder.Append($@" {"ps"}.tenantId ={Global.UserInfo.user_info.tenantId} ");
            builder.Append($@"and {"ps"}.storeId ={Global.UserInfo.user_info.storeId} ");
            builder.Append($@" and p.pType<>2 ");
            builder.Append($@" and ps.spStatus=1 ");
            return builder.ToString();
        }

        /// <summary>
        /// 查询商品分页
        /// </summary>
        /// <param name="totalCount">总条数</param>
        /// <param name="pageSize">一页条数</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="pType">前台商品类型</param>
        /// <param name="weightWay">称重方式</param>
        /// <returns></returns>
        public List<SelectProductModelDto> GetProductInfosByPaging(out int totalCount, int pageSize, int pageIndex, string pType = null, string weightWay = null, bool isFilterMasterProduct = false, string masterSpecId = null)
        {
            // totalCount is an out parameter and must be assigned on every path; the count query
            // below sets its real value.
            totalCount = 0;
            string sqlWhere = string.Empty;
            // Optional filters are appended as " and ..." pieces, and each value goes through
            // ToIdList, so pType "0" gives " and p.pType = 0 ". The master spec is excluded only
            // when isFilterMasterProduct is true and masterSpecId is given.
            if (!string.IsNullOrEmpty(pType))
            {
                sqlWhere = " and p.pType = " + ToIdList(pType) + " ";
            }
            if (!string.IsNullOrEmpty(weightWay))
            {
                sqlWhere = sqlWhere + " and p.weightWay = " + ToIdList(weightWay) + " ";
            }
            if (isFilterMasterProduct && !string.IsNullOrEmpty(masterSpecId))
            {
                sqlWhere = sqlWhere + " and ps.specId != " + ToIdList(masterSpecId) + " ";
            }

            // The count uses the same WHERE as the page query but its own joins, under different
            // aliases (pc, pu, pe). sqlWhere refers only to p and ps, which both queries share.
            string countSql = $@"select count(*)
            from pos_product_store_relation ps
            join pos_product p on ps.productId = p.id
            left join pos_product_category pc on p.storeId = pc.storeId and p.categoryId = pc.id
            left join pos_product_unit pu on p.unitId = pu.id
            left join pos_product_extra pe on p.id = pe.productId                
            where {GetSelectProductWhere()}
            and {SqlConditions.GetProductSalableStatusCond("p")}  and {BuildFilterTempProductSql("p")} 
            {sqlWhere} ";
            totalCount = _db.SelectCount(countSql);
            // Newest store products come first by ps.createDate. OFFSET follows the 1-based
            // pageIndex rule: pageSize 10 with pageIndex 2 gives OFFSET 10.
            string sql = $@"{GetSelectProductBaseQuerySql()} 
            where {GetSelectProductWhere()} and {SqlConditions.GetProductSalableStatusCond("p")}  and {BuildFilterTempProductSql("p")} {sqlWhere} 
            order by {"ps"}.createDate DESC 
            LIMIT {pageSize} OFFSET {Math.Max((pageIndex - 1) * pageSize, 0)}";
            var productInfos = _db.SelectList<ProductStockExtendDto>(sql);
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("【商品查找】所有商品sql:" + sql);
            }

            // Mapster's Adapt copies matching properties into SelectProductModelDto. Each cover
            // image path is then rewritten by ProductResourceUtil.BuildOssmapImageUrl.
            var productlist = productInfos.Adapt<List<SelectProductModelDto>>();
            productlist.ForEach(o =>
            {
                o.CoverImageAddress = ProductResourceUtil.BuildOssmapImageUrl(o.CoverImageAddress);
            });
            return productlist;
        }

        /// <summary>
        /// 根据类别查询商品
        /// </summary>
        /// <param name="totalCount"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="level"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<SelectProductModelDto> QueryProductByCategory(out int totalCount, int pageSize, int pageIndex, int level, long id)
        {
            totalCount = 0;
            // For levels other than 1, products must be directly in category id (p.categoryId ==
            // id). For level 1 that condition is replaced by a prefix match on the category path:
            // id 12 gives "p_category.categoryPath LIKE '12%'".
            string sqlWhere = string.Format(" and {0}.categoryId == {1} ", "p", id);
            if (level == 1)//一级分类
            {
                sqlWhere = string.Format("and {0}.categoryPath LIKE '{1}%'", "p_category", id);
            }
            // The count and the page share sqlWhere, so totalCount counts the same filtered rows.
            // The count joins only the tables its conditions need.
            string countSql = $@"select count(*)
            from pos_product_store_relation ps
            join pos_product p on ps.productId = p.id
            left join pos_product_category p_category on p.storeId = p_category.storeId and p.categoryId = p_category.id
            left join pos_product_unit p_unit on p.unitId = p_unit.id     
            left join pos_product_inventory ppi on ps.specId = ppi.productSpecId
            where {GetSelectProductWhere()}
            {sqlWhere} and {SqlConditions.GetProductSalableStatusCond("p")}  and {BuildFilterTempProductSql("p")} ";
            totalCount = _db.SelectCount(countSql);
            // There is no ORDER BY, so the row order across pages is whatever the database
            // returns.
            string sql = $@"{GetSelectProductBaseQuerySql()} 
            where {GetSelectProductWhere()}   
            {sqlWhere} and {SqlConditions.GetProductSalableStatusCond("p")}  and {BuildFilterTempProductSql("p")} 
            LIMIT {pageSize} OFFSET {Math.Max((pageIndex - 1) * pageSize, 0)}";
            var productInfos = _db.SelectList<ProductStockExtendDto>(sql);
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("【分类商品查找】所有商品sql:" + sql);
            }

            // Because of the null-conditional calls, a null row list gives a null return rather
            // than an empty list.
            var productlist = productInfos?.Adapt<List<SelectProductModelDto>>();
            productlist?.ForEach(o =>
            {
                o.CoverImageAddress = ProductResourceUtil.BuildOssmapImageUrl(o.CoverImageAddress);
            });
            return productlist;
        }

        /// <summary>
        /// 根据specId查询商品列表
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public List<SelectProductModelDto> QueryProductByIds(IEnumerable<long> ids)
        {

            // ids are spec ids; all matching rows are returned, with no paging.
            string sql = $@"{GetSelectProductBaseQuerySql()} 
            where  {GetSelectProductWhere()} 
            and {SqlConditions.GetProductSalableStatusCond("p")}  and {BuildFilterTempProductSql("p")} 
            and ps.specId in ({ids.ToCommaSeparatedString()})";
            var productInfos = _db.SelectList<ProductStockExtendDto>(sql);
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("【spedId商品查找】所有商品sql:" + sql);
            }

            var productlist = productInfos.Adapt<List<SelectProductModelDto>>();
            productlist.ForEach(o =>
            {
                o.CoverImageAddress = ProductResourceUtil.BuildOssmapImageUrl(o.CoverImageAddress);
            });
            return productlist;
        }
        /// <summary>
        /// 根据商品名称查询商品
        /// </summary>
        /// <param name="productName"></param>
        /// <returns></returns>
        public List<SelectProductModelDto> QueryProductByName(string productName)
        {
            // productName is bound as @productName and wrapped in '%' with SQL || concatenation.
            // "milk" therefore matches a name, short name, english, barcode, subNo or mnemonicCode
            // that contains it, while pinyinCode must start with it.
            string sql = $@" {GetSelectProductBaseQuerySql()} 
            where {GetSelectProductWhere()}  and {SqlConditions.GetProductSalableStatusCond("p")}  and {BuildFilterTempProductSql("p")}
            and (
			p.pName LIKE '%' || @productName || '%' 
			OR p.shortName LIKE '%' || @productName || '%' 
			OR p.english LIKE '%' || @productName || '%' 
			OR p.barCode LIKE '%' || @productName || '%' 
			OR p.subNo LIKE '%' || @productName || '%' 
			OR p.pinyinCode LIKE @productName || '%' 
			OR p.mnemonicCode LIKE '%' || @productName || '%' 
		)";
            var productInfos = _db.SelectList<ProductStockExtendDto>(sql, new { productName });
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("【商品名称模糊搜索】所有商品sql:" + sql);
            }
            // A null list from the query becomes an empty list.
            if (productInfos == null) return new List<SelectProductModelDto>();
            var productlist = productInfos.Adapt<List<SelectProductModelDto>>();
            productlist.ForEach(o =>
            {
                o.CoverImageAddress = ProductResourceUtil.BuildOssmapImageUrl(o.CoverImageAddress);
            });
            return productlist;
        }

        /// <summary>
        /// 根据条码精准搜索
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public SelectProductModelDto QueryProductByBarCode(string barcode)
        {
            // Exact, parameterised match on the main p.barCode only; null is returned when nothing
            // matches.
            string sql = $@" {GetSelectProductBaseQuerySql()} 
            where {GetSelectProductWhere()} and {SqlConditions.GetProductSalableStatusCond("p")}  and {BuildFilterTempProductSql("p")}
            and p.barCode =@barcode";
            var product = _db.SelectOne<ProductStockExtendDto>(sql, new { barcode });
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("【商品条码精准搜索】商品sql:" + sql);
            }
            if (product == null) return null;
            var productDto = product.Adapt<SelectProductModelDto>();
            productDto.CoverImageAddress = ProductResourceUtil.BuildOssmapImageUrl(productDto.CoverImageAddress);
            return productDto;
        }


        /// <summary>
        /// Returns at most pageSize (default 5) other salable store products whose pName or
        /// shortName contains productName, skipping the given specId. For spec 15 named "milk", it
        /// returns up to five other products containing "milk", never spec 15 itself. There is no
        /// ORDER BY, so which rows fill the limit depends on the database.
        /// </summary>
        public List<SelectProductModelDto> QueryProductByThreeName(string productName, long specId, int pageSize = 5)
        {

            string sql = $@" {GetSelectProductBaseQuerySql()} 
            where {GetSelectProductWhere()}  and {SqlConditions.GetProductSalableStatusCond("p")}  and {BuildFilterTempProductSql("p")}
            and {"ps"}.specId!={specId} 
            and (
			{"p"}.pName LIKE '%' || @productName || '%' 
			OR {"p"}.shortName LIKE '%' || @productName || '%') 
            LIMIT {pageSize}";
            var productInfos = _db.SelectList<ProductStockExtendDto>(sql, new { productName });
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("【商品名称模糊搜索】所有商品sql:" + sql);
            }
            if (productInfos == null) return new List<SelectProductModelDto>();
            var productlist = productInfos.Adapt<List<SelectProductModelDto>>();
            productlist.ForEach(o =>
            {
                o.CoverImageAddress = ProductResourceUtil.BuildOssmapImageUrl(o.CoverImageAddress);
            });
            return productlist;
        }

        /// <summary>
        /// 根据specId查询商品
        /// </summary>
        /// <param name="specIds"></param>
        /// <returns></returns>
        public List<SelectProductModelDto> QueryProductBySpecId(string specIds)
        {
            // Uses the search column set and joins rather than GetSelectProductBaseQuerySql, with
            // only the salable filter and no tenant or store condition. Rows map directly to
            // SelectProductModelDto, without Adapt or the image URL rewrite the other Query
            // methods apply.
            var cols = this.BuildQueryFields();
            var tables = this.BuildTables();

            string sql = "select " + cols + " " + tables + " where " + this.GetProductSalableStatusCond("p") + " and ps.specId in(" + ToIdList(specIds) + ")";
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("构建商品查询sql:" + sql);
            }
            return _db.SelectList<SelectProductModelDto>(sql);
        }

        /// <summary>
        /// Finds the master product of one slave spec. The inner query reads masterSpecId from
        /// active pos_product_contact rows of type 2 linked to the slave spec. The outer query
        /// returns the salable master spec row with the search columns plus the contact id,
        /// masterSpecId and masterId. A null or empty specId returns null without running a query.
        /// </summary>
        public ProductInfoDto QueryMasterProductBySlaveSpecId(string specId)
        {
            if (string.IsNullOrEmpty(specId))
            {
                return null;
            }
            string SlaveSql = $@"select ppc.masterSpecId FROM pos_product_store_relation ps 
                        INNER JOIN pos_product p ON ps.productId = p.id 
                        LEFT JOIN pos_product_contact ppc on ps.specId = ppc.slaveSpecId AND  ppc.type = 2 AND ppc.dataStatus <> 99 
                        where p.pStatus in (1,4) and ps.specId = " + ToIdList(specId);//加载辅商品

            var cols = this.BuildQueryFields();
            // Called without ids, BuildTables_MultiSpec joins ppc on masterSpecId alone, not
            // restricted to the requested slave.
            var tables = this.BuildTables_MultiSpec();

            string sql = "select " + cols + ",ppc.id as ppcId,ppc.masterSpecId,ppc.masterId " + tables + " " +
                $@"where {GetProductSalableStatusCond("p") } " +
                    "and ps.specId in (" + SlaveSql + ")";
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("构建商品查询sql:" + sql);
            }
            return _db.SelectOne<ProductInfoDto>(sql);
        }

        /// <summary>
        /// Batch form for several slave specs, following contact types 1 and 2. The ppc join is
        /// limited to the requested slave ids, so each master row carries the slaveSpecId and
        /// slaveId that link it back. A master linked to two requested slaves can appear once per
        /// link. An empty id list returns null, not an empty list.
        /// </summary>
        public List<ProductInfoDto> QueryMProductBySlaveSpecIds(IEnumerable<long> specIdsList)
        {
            string specIds = specIdsList.ToCommaSeparatedString();
            if (string.IsNullOrEmpty(specIds))
            {
                return null;
            }
            string SlaveSql = $@"select ppc.masterSpecId FROM pos_product_store_relation ps 
                        INNER JOIN pos_product p ON ps.productId = p.id 
                        LEFT JOIN pos_product_contact ppc on ps.specId = ppc.slaveSpecId AND  ppc.type in(1,2) AND ppc.dataStatus <> 99 
                        where p.pStatus in (1,4) and ps.specId in(" + specIds + ") ";//加载辅商品
            var cols = this.BuildQueryFields();
            var tables = this.BuildTables_MultiSpec(specIds);

            string sql = "select " + cols + ",ppc.id as ppcId,ppc.slaveSpecId,ppc.slaveId  " + tables + " " +
                $@"where {GetProductSalableStatusCond("p") } " +
                "and ps.specId in (" + SlaveSql + ")";
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("构建商品查询sql:" + sql);
            }
            return _db.SelectList<ProductInfoDto>(sql);
        }

        /// <summary>
        /// 构建查询包装信息sql连接语句
        /// </summary>
        /// <param name="specIds">关联辅商品ID集合</param>
        private string BuildTables_MultiSpec(string specIds = null)
        {
            // Same joins as BuildTables without the pc_relation option, plus pos_product_contact
            // joined on the row's spec as master. When specIds is given, only contact rows whose
            // slave is in that list are joined. ppi is joined last, as in BuildTables.
            StringBuilder tables_MultiSpecSb = new StringBuilder();
            tables_MultiSpecSb.Append(" FROM pos_product_store_relation ps");
            tables_MultiSpecSb.Append(" INNER JOIN pos_product p ON ps.productId = p.id");
            tables_MultiSpecSb.Append(" LEFT JOIN pos_product_category p_category  ON p.categoryId = p_category.id AND (p_category.dataStatus = '1' OR p_category.dataStatus = '0' )");
            tables_MultiSpecSb.Append(" LEFT JOIN pos_product_brand p_b ON p.brandId = p_b.id AND  p_b.dataStatus = '1'");
            tables_MultiSpecSb.Append(" LEFT JOIN pos_product_unit p_unit  ON p.unitId = p_unit.id AND  p_unit.dataStatus = '1'");
            tables_MultiSpecSb.Append(" LEFT JOIN pos_product_extra p_ext  ON p.id = p_ext.productId AND  p_ext.dataStatus = '1'");
            tables_MultiSpecSb.Append(" LEFT JOIN pos_product_spec p_spec  ON p.id = p_spec.productId AND  p_spec.psStatus = '1'");

            //left join 多规格扩展表
            tables_MultiSpecSb.Append(" LEFT JOIN pos_product_contact ppc on ps.specId = ppc.masterSpecId AND ppc.dataStatus <> 99");
            if (!string.IsNullOrEmpty(specIds))
            {
                tables_MultiSpecSb.Append(" AND ppc.slaveSpecId in(" + specIds + ") ");
            }
            //left join 库存扩展表
            tables_MultiSpecSb.Append(" LEFT JOIN pos_product_inventory ppi on ps.specId = ppi.productSpecId AND ppi.dataStatus <> '99'");
            return tables_MultiSpecSb.ToString();
        }

        /// <summary>
        /// 根据辅商品ID获取主商品包装信息
        /// </summary>
        /// <param name="slaveSpecId"></param>
        /// <returns></returns>
        public ProductInfoDto GetPackInfoBySlaveSpecId(long slaveSpecId, int type)
        {
            // Ids of 0 or below return null without a query. Otherwise the slave spec's masters
            // are looked up through contact types 1 and 2, and the ppc join is narrowed to this
            // slave. The returned master row therefore carries this slave's contact id,
            // slaveSpecId and slaveId.
            if (slaveSpecId <= 0)
            {
                return null;
            }
            //加载辅商品
            string SlaveSql = $@"select ppc.masterSpecId FROM pos_product_store_relation ps 
                        INNER JOIN pos_product p ON ps.productId = p.id 
                        LEFT JOIN pos_product_contact ppc on ps.specId = ppc.slaveSpecId AND  ppc.type in(1,2) AND ppc.dataStatus <> 99 
                        where p.pStatus in (1,4) and ps.specId = {slaveSpecId} ";
            var cols = this.BuildQueryFields();
            var tables = this.BuildTables_MultiSpec(slaveSpecId.ToString());

            string sql = "select " + cols + ",ppc.id as ppcId,ppc.slaveSpecId,ppc.slaveId  " + tables + " " +
                $@"where {GetProductSalableStatusCond("p") } " +
                    "and ps.specId in (" + SlaveSql + ")";
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("构建商品查询sql:" + sql);
            }
            return _db.SelectOne<ProductInfoDto>(sql);
        }
        #endregion







        #region 搜索商品
        /// <summary>
        /// Builds the same SQL as SearchProductsPaging, with the same sort codes, -1 for no limit
        /// and matchingScore ranking for inaccurate keywords. It returns the list query's Task
        /// without awaiting it and without a total count.
        /// </summary>
        public Task<List<ProductInfoDto>> SearchProductsPagingAsync(
            int pageSize, int pageIndex, ProductSearchParam searchParam,
            ProductSortType sortType, MiveDor.Cashier.Dtos.Enums.EnumShowMode enumShow)
        {
            var sw = Stopwatch.StartNew();

            //构建前面的SQL
            var (joins, where) = this.BuildSearchCondition(searchParam);

            if (enumShow == MiveDor.Cashier.Dtos.Enums.EnumShowMode.LiuShui)
            {
                where += " and barCode <>'666666'";
            }
            //构建显示字段集合
            string showColumns = BuildQueryFields();

            //构建排序
            string orderBy = "";
            switch (searchParam.Sort)
            {
                case 0:
                    //按显示序号和创建时间排序
                    orderBy = "ps.showNumber DESC, p.createDate DESC";
                    break;
                case 1:
                    orderBy = "p.createDate ASC ";
                    break;
                case 2:
                    orderBy = "p.createDate DESC ";
                    break;
                case 3:
                    orderBy = "p.pinyinCode ASC ";
                    break;
                case 4:
                    orderBy = "p.pinyinCode DESC ";
                    break;
                case 5:
                    orderBy = "ps.salePrice ASC ";
                    break;
                case 6:
                    orderBy = "ps.salePrice DESC ";
                    break;

            }

            //构建LIMIT
            string limit = "";
            if (pageSize != -1)
            {
                var offset = (pageIndex - 1) * pageSize;
                limit = string.Format("LIMIT {0} OFFSET {1}", pageSize, Math.Max(offset, 0));
            }



            string sql = "";

            if (searchParam.Keyword.IsNotNullAndEmpty() && searchParam.KeywordAccuracy == SearchAccuracy.Inaccurate)
            {
                //这种情况下，按匹配度和原始排序
                orderBy = orderBy.IsNullOrEmpty() ? "" : "," + orderBy;
                orderBy = "matchingScore asc " + orderBy;

                var escapeKeyword = SqlHelper.Escape(searchParam.Keyword);

                sql = $@"
                SELECT 
	                case 
		                when (p.pName='{escapeKeyword}' OR p.mnemonicCode='{escapeKeyword}') THEN 0
		                when like('{escapeKeyword}%', p.mnemonicCode) then 1
		                when like('{escapeKeyword}%', p.pName) then 2
		                ELSE 99 end as matchingScore,
	               " + showColumns + $@" {joins} {where} order by {orderBy} {limit}";
            }
            else
                sql = "SELECT  " + showColumns + $@" {joins} {where} order by {orderBy} {limit}";

            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("[01]构建商品查询sql:" + sql);
            }

            // The task is returned unawaited, so the timer stopped below measures only SQL
            // building and starting the query, not its completion.
            var task = _db.SelectListAsync<ProductInfoDto>(sql);

            sw.Stop();
            _logger.Info($"[01]商品查询sql耗时：{sw.ElapsedMilliseconds}ms");
            return task;
        }
        #endregion














    }
}
