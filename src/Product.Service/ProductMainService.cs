/*
 * Builds SQLite product-list queries by joining SQL text fragments chosen from a
 * ProductMainSearchParam, and runs them through the shared DBHelper. There are three paging entry
 * points. SearchProductsPaging assembles its whole statement inline, filters by the logged-in
 * tenant and store, and uses a zero-based page index. SearchProductsPageing and
 * SearchAIProductsPageing call private builders that return a FROM/JOIN block, a WHERE clause and
 * a field list. They then add sorting, a one-based LIMIT/OFFSET and, when search text is given, a
 * match-score column. Each entry point runs a data query and a separate count query and logs the
 * elapsed time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Dapper;
using Product.Core.Interfaces;
using Product.Data.Helper;
using Product.Infrastructure.Extensions;
using Product.Model.Product;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using Product.Data.Sql;

namespace Product.Service
{
    /// <summary>
    /// Holds only injected, read-only collaborators and keeps no state between queries. Each method
    /// builds its SQL from its arguments plus the Global user and inventory caches, so calls can
    /// come in any order.
    /// </summary>
    public class ProductMainService : IProductMainService
    {
        /// <summary>
        /// Runs every SQL string this class builds, either as a single typed row (SelectOne) or as
        /// a list (SelectList).
        /// </summary>
        private readonly DBHelper _db;
        private readonly NLog.ILogger _logger;

        /// <summary>
        /// Used only by GetProductIdFromMultiCode, which hands it a WHERE fragment rather than a
        /// full statement.
        /// </summary>
        private readonly EntityBaseDAL<PosProductCode> _productCodeDal;

        public ProductMainService(NLog.ILogger logger,
            DBHelper db, 
            EntityBaseDAL<PosProductCode> productCodeDal)
        {

            this._logger = logger;
            _productCodeDal = productCodeDal;
            _db = db;
        }

        /// <summary>
        /// 分页查询商品列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="searchParam">查询条件</param>
        /// <param name="totalCount">出参-总数</param>
        /// <returns></returns>
        public List<ProductListInfo> SearchProductsPaging(int pageSize, int pageIndex , ProductMainSearchParam searchParam, out int totalCount)
        {
            // The timer spans both queries and the barcode lookup for each returned row, so the
            // logged time grows with the page size.
            var sw = Stopwatch.StartNew();
            totalCount = 0;
            //标签关联
            var aa = " LEFT JOIN product_category_relation pcr ON pp.id = pcr.productId AND pcr.dataStatus=1  ";
            // The label join is interpolated into both the count SQL and the data SQL. A null
            // value interpolates as nothing. sel2 is added only under the same LabelId check, so
            // pcr is never referenced without its join.
            if (string.IsNullOrEmpty(searchParam.LabelId))
            {
                aa = null;
            }
            //查询数量sql
            var sqlCount = "SELECT COUNT(*) AS totalcount " +
                $"FROM pos_product_store_relation ppsr " +
                $"INNER JOIN pos_product pp ON ppsr.productId = pp.id " +
                $" LEFT JOIN pos_product_category p_category " +
                $" ON pp.categoryId = p_category.id " +
                "AND p_category.dataStatus = '1' " +

                $"LEFT JOIN pos_product_unit ppu ON pp.unitId=ppu.id {aa} " +
                $"WHERE ppsr.tenantId={Global.UserInfo.user_info.tenantId} AND ppsr.storeId={Global.UserInfo.user_info.storeId} AND pp.barCode <>'999999' and pp.barCode <>'999998' AND pp.pStatus=1 AND ";

            //查询启用禁用
            var sql1 = " ppsr.spStatus ";
            // The base WHERE ends with a trailing AND, so this fragment must always supply a
            // predicate. The 1=1 fallback keeps the SQL valid when neither Enable nor Disable is
            // requested.
            if (searchParam.ProductStatus == ProductStatus.Enable)
            {
                sql1 += " =1   ";
            }
            else if (searchParam.ProductStatus == ProductStatus.Disable)
            {
                sql1 += " =0   ";
            }
            else
            {
                sql1 = " 1=1 ";
            }

            //全部查询
            string sel = null;
            //一级分类
            if (searchParam.CategoryLevel == 1 && searchParam.TypeId == 0)
            {
                //默认查询全部
            }
            else
            {
                // For a level other than 1, the filter is on the product's own category. For level
                // 1, it is on the parent of that category. For example, level 1 with TypeId 5
                // emits p_category.parentId=5 and matches products in any child of 5. Level 2 with
                // TypeId 12 emits pp.categoryId=12. Level 1 with TypeId 0 adds no filter.
                if (searchParam.CategoryLevel != 1)
                {
                    //二级分类查询
                    sel = $" AND pp.categoryId={searchParam.TypeId.ToString()} ";
                }
                else
                {
                    //一级分类查询
                    sel = $" AND p_category.parentId={searchParam.TypeId.ToString()} ";
                }
            }


            //普通商品
            string sel1 = null;
            // Dafult requires pType 0 and weightWay 0, Market requires weightWay 2, Tagging
            // requires weightWay 1, and Quantities requires pType 2. Any other value leaves sel1
            // null, so no type filter is added.
            if (searchParam.PrudouctDefultType == PrudouctDefultType.Dafult)
            {
                sel1 = " AND  pp.pType = 0 AND pp.weightWay =0 ";
            }
            //称重商品
            else if (searchParam.PrudouctDefultType == PrudouctDefultType.Market)
            {
                sel1 = " AND  pp.weightWay =2 ";
            }
            else if (searchParam.PrudouctDefultType == PrudouctDefultType.Tagging)
            {
                sel1 = " AND  pp.weightWay =1 ";
            }
            //数量商品
            else if (searchParam.PrudouctDefultType == PrudouctDefultType.Quantities)
            {
                sel1 = " AND  pp.pType = 2 ";
            }

            //标签条件查询
            string sel2 = null;
            //标签id
            if (!string.IsNullOrEmpty(searchParam.LabelId))
            {
                // LabelId arrives as text but is emitted through ToLong, so it appears unquoted in
                // the SQL as a number.
                sel2 = $" AND  pcr.categoryId={searchParam.LabelId.ToLong()} ";
            }

            //模糊查询 SearchText
            string sel3 = null;
            if (!string.IsNullOrEmpty(searchParam.SearchText))
            {
                // Doubling single quotes keeps the text inside the SQL string literal. For
                // example, O'Neil becomes O''Neil. The text is then matched as a substring of the
                // name, barcode, mnemonic code or pinyin code.
                var likeText = searchParam.SearchText.Replace("'", "''");
                sel3 = $" AND (pp.pName LIKE '%{likeText}%' OR pp.barCode LIKE '%{likeText}%' OR pp.mnemonicCode LIKE '%{likeText}%' OR pp.pinyinCode LIKE '%{likeText}%' )";
            }

            //排序 DESC
            string sel5 = null;
            // Sort is a nullable flag: true sorts ascending, false sorts descending, and null
            // falls back to the newest store relation first. SortName picks the column: 0 is
            // salePrice, 1 is vipPrice and 2 is purPrice.
            if (searchParam.Sort != null)
            {
                sel5 = " ORDER BY ppsr.";
                switch (searchParam.SortName)
                {
                    case 0:
                        sel5 += "salePrice ";
                        break;
                    case 1:
                        sel5 += "vipPrice ";
                        break;
                    case 2:
                        sel5 += "purPrice ";
                        break;
                    default:
                        break;
                }
                if (searchParam.Sort == true)
                {
                    sel5 += "ASC ";
                }
                else {
                    sel5 += "DESC ";
                }
              
            }
            else
            {
                sel5 = " ORDER BY ppsr.createDate DESC ";
            }
            

            //分页
            var sel4 = $"LIMIT {pageSize} OFFSET {pageIndex * pageSize}";
            // The count uses the same filter fragments in the same order as the data query, so
            // totalCount describes exactly the filtered set. Only the data query gets ORDER BY and
            // LIMIT.
            sqlCount += sql1 + sel + sel1 + sel2 + sel3;
            var count = _db.SelectOne<ProductListCount>(sqlCount);
            totalCount = count.TotalCount;

            // This query adds a left join to pos_product_extra only to read timePriceFlag. The ==
            // in that join is SQLite's equality operator, the same as =.
            var sql = "SELECT ppsr.ProductId,ppsr.purPrice,ppsr.salePrice ,ppsr.vipPrice,ppsr.profitRate,pp.pName,pp.barCode," +
                "pp.CategoryPath,pp.CoverImageAddress,ppu.PuName,pp.PType,pp.WeightWay,pp.PStatus,pp.MnemonicCode,ppsr.specId ,ppe.timePriceFlag ,pp.slaveProductType " +
                "FROM pos_product_store_relation ppsr " +
                "LEFT JOIN pos_product_extra ppe ON ppe.productId==ppsr.productId " +
                $"INNER JOIN pos_product pp ON ppsr.productId = pp.id " +
                $"LEFT JOIN pos_product_category p_category  ON pp.categoryId = p_category.id AND p_category.dataStatus = '1' " +
                $"LEFT JOIN pos_product_unit ppu ON pp.unitId=ppu.id {aa} " +
                $"WHERE ppsr.tenantId={Global.UserInfo.user_info.tenantId} AND ppsr.storeId={Global.UserInfo.user_info.storeId} AND pp.barCode <>'999999' and pp.barCode <>'999998' AND  pp.pStatus=1 AND ";

            // The page index is zero-based here. With pageSize 20 and pageIndex 2, the OFFSET is
            // 40 and the page returns rows 41 to 60.
            sql += sql1 + sel + sel1 + sel2 + sel3 + sel5 + sel4;
            List<ProductListInfo> productSkuInfoList2 = new List<ProductListInfo>();
            productSkuInfoList2 = _db.SelectList<ProductListInfo>(sql);
            if (productSkuInfoList2 != null)
            {
                foreach (var item in productSkuInfoList2)
                {
                    // Each product gets its active alternate barcodes through one extra query per
                    // row.
                    item.CodeString = SelectBarCode(item.ProductId);
                }
            }
            // 停止sw
            sw.Stop();
            _logger.Info($"商品查询sql耗时：{sw.ElapsedMilliseconds}ms");
            return productSkuInfoList2;

        }

        /// <summary>
        /// 查询商品编码集合
        /// </summary>
        /// <param name="id">商品ID</param>
        /// <returns></returns>
        public List<string> SelectBarCode(long id)
        {
            // id is a long, so it is interpolated as a plain number. Only codes whose dataStatus
            // is 1 are returned.
            string sql = $"SELECT ppc.barCode FROM pos_product_code ppc WHERE productId = {id} AND dataStatus=1;";
            return _db.SelectList<string>(sql);
        }



        /// <summary>
        /// Unlike SearchProductsPaging, the page index here is one-based: pageIndex 1 with pageSize
        /// 20 gives OFFSET 0. A pageSize of -1 drops the LIMIT and returns every match. The WHERE
        /// clause comes from BuildSearchCondition, which excludes pStatus 99 instead of requiring
        /// pStatus 1.
        /// </summary>
        public List<ProductListInfo> SearchProductsPageing(int pageSize, int pageIndex, ProductMainSearchParam searchParam, out int totalCount)
        {
            totalCount = 0;
            var sw = Stopwatch.StartNew();

            // Tables and conditions come back as separate strings so that the same pair can feed
            // both the data query and the count query.
            var (tables, conditions) = BuildSearchCondition(searchParam);

            var fields = BuildQueryFields();
            //排序

            var sortSql = "";

            if (searchParam.Sort != null)
            {
                switch (searchParam.SortName)
                {
                    case 0:
                        sortSql = "ps.salePrice " + (searchParam.Sort == true ? "ASC " : "DESC ");
                        ; break;
                    case 1:
                        sortSql = "ps.vipPrice " + (searchParam.Sort == true ? "ASC " : "DESC ");
                        ; break;
                    case 2:
                        // SortName 2 sorts by inventory purchase price. lastPurchasePrice is used
                        // only when the inventory cache exists and its SalePriceMode is 1; in
                        // every other case avgPurchasePrice is used.
                        var avgPurchasePriceName = Global.InventoryCache != null && Global.InventoryCache.SalePriceMode == 1 ? "lastPurchasePrice" : "avgPurchasePrice";
                        sortSql = $"ppi.{avgPurchasePriceName} " + (searchParam.Sort == true ? "ASC " : "DESC ");
                        ; break;
                    default:
                        break;
                }
            }
            else
            {
                // The default order is newest product first, using the product's own createDate
                // rather than the store relation's.
                sortSql = "p.createDate DESC ";
            }

            var limitStr = "";
            // -1 is the only value that disables paging.
            if (pageSize != -1)
            {
                limitStr = $"LIMIT {pageSize} OFFSET {(pageIndex - 1) * pageSize}";

            }
            var sql = "";
            var sqlcount = "";
            if (searchParam.SearchText.IsNotNullAndEmpty())
            {
                // With search text, matchingScore becomes the first sort key and any chosen sort
                // follows as a tiebreaker. For example, with Sort null this yields "matchingScore
                // asc ,p.createDate DESC ". If sortSql was empty, it yields "matchingScore asc "
                // alone.
                sortSql = sortSql.IsNullOrEmpty() ? "" : "," + sortSql;
                sortSql = "matchingScore asc " + sortSql;

                //增加相似度字段
              
                var searchText = SqlHelper.Escape(searchParam.SearchText);
                // The score ranks matches: 0 when the name or mnemonic code equals the text, 1
                // when the mnemonic code starts with it, and 2 when the name starts with it.
                // Everything else scores 99. SQLite's like(X, Y) means Y LIKE X, so for the text
                // "app", the name "apple" scores 2 unless its mnemonic code also starts with app.
                sql = @$"
                SELECT 
	                case 
		                when (p.pName='{searchText}' OR p.mnemonicCode='{searchText}') THEN 0
		                when like('{searchText}%', p.mnemonicCode) then 1
		                when like('{searchText}%', p.pName) then 2
		                ELSE 99 end as matchingScore,
	               {fields} {tables} {conditions} order by {sortSql} {limitStr}";
                // COUNT(*) without GROUP BY folds everything into one row, so the score column and
                // the ORDER BY do not change totalcount.
                sqlcount = @$"
                SELECT 
	                case 
		                when (p.pName='{searchText}' OR p.mnemonicCode='{searchText}') THEN 0
		                when like('{searchText}%', p.mnemonicCode) then 1
		                when like('{searchText}%', p.pName) then 2
		                ELSE 99 end as matchingScore,
	               COUNT(*) AS totalcount {tables} {conditions} order by {sortSql}";
            }
            else
            {
                sql = $"SELECT  {fields} {tables} {conditions} order by {sortSql} {limitStr}";
                sqlcount = $"SELECT  COUNT(*) AS totalcount {tables} {conditions} order by {sortSql}";
            }

            // Only the data query is logged, and only when the debug flag is on.
            if(ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("构建商品查询sql:"+sql);
            }

            // Here the data query runs before the count. A missing count row leaves totalCount at
            // 0.
            List<ProductListInfo> productSkuInfoList2 = _db.SelectList<ProductListInfo>(sql);
            var count = _db.SelectOne<ProductListCount>(sqlcount);
            if (count != null)
            {
                totalCount = count.TotalCount;
            }
            if (productSkuInfoList2 != null)
            {
                foreach (var item in productSkuInfoList2)
                {
                    item.CodeString = SelectBarCode(item.ProductId);
                }
            }

            sw.Stop();
            _logger.Info($"商品查询sql耗时：{sw.ElapsedMilliseconds}ms");

            return productSkuInfoList2;

        }

        /// <summary>
        /// 构建商品查询条件
        /// </summary>
        /// <param name="searchParam"></param>
        private (string tables, string conditions) BuildSearchCondition(ProductMainSearchParam searchParam)
        {
            // The tables are collected in a list so that Distinct can drop a repeated join
            // fragment before they are joined.
            var tables = new List<string>();
            var conditions = new List<string>();

            // BuildTables adds the label-relation join only when the label id converts to a
            // non-zero number.
            var sqlpType = BuildTables(searchParam.LabelId.ToLong());
            tables.Add(sqlpType);

            // 基础状态查询
            conditions.Add("p.pStatus <> 99");
            // Both builders exclude pStatus 99 and the same two barcode values that
            // SearchProductsPaging excludes.
            conditions.Add("p.barCode NOT IN ('999999', '999998')");

            // 商品启用状态
            if (searchParam.ProductStatus == ProductStatus.Enable)
                conditions.Add("ps.spStatus = 1");
            else if (searchParam.ProductStatus == ProductStatus.Disable)
                conditions.Add("ps.spStatus = 0");


            // 商品类型过滤 Dafult = 1,Tagging = 2,Market = 3,Quantities=4
            if (searchParam.PrudouctDefultType == PrudouctDefultType.Dafult)
                conditions.Add("p.weightWay IN (0) AND p.pType IN (0)");
            else if (searchParam.PrudouctDefultType == PrudouctDefultType.Market)
                conditions.Add("p.weightWay IN (2)");
            else if (searchParam.PrudouctDefultType == PrudouctDefultType.Tagging)
                conditions.Add("p.weightWay IN (1)");
            else if (searchParam.PrudouctDefultType == PrudouctDefultType.Quantities)
                conditions.Add("p.pType IN (2)");


            // 标签过滤
            if (!string.IsNullOrEmpty(searchParam.LabelId))
                conditions.Add($"pc_relation.categoryId = {searchParam.LabelId.ToLong()}");

            //sql添加分类条件
            if ( !(searchParam.CategoryLevel == 1 && searchParam.TypeId == 0))
            {
                if (searchParam.CategoryLevel != 1)
                {
                    SqlHelper.CovnertLeftLikeToComparision( "p_category.categoryId", searchParam.TypeId.ToString());
                    // The emitted category filter is the same as in SearchProductsPaging, but it
                    // is written against the p alias.
                    conditions.Add($"p.categoryId = {searchParam.TypeId.ToString()}");
                }
                else
                {
                    conditions.Add($"p_category.parentId = {searchParam.TypeId.ToString()}");
                }
            }

            // 搜索过滤
            if (searchParam.SearchText.IsNotNullAndEmpty())
            {
                // The trimmed text is escaped before interpolation. pinyinCode is matched only as
                // a prefix; the other columns match anywhere in the value. For example, "abc"
                // matches the pinyin "abcd" but not "xabc". The EXISTS clause also matches a
                // product through any of its alternate barcodes.
                var searchText = searchParam.SearchText.Trim();
                if (!string.IsNullOrEmpty(searchParam.SearchText))
                {
                    var escapeSearchText = SqlHelper.Escape(searchText);

                    conditions.Add(@$"(p.pName like '%{escapeSearchText}%' or 
                                          p.shortName like '%{escapeSearchText}%' or 
                                          p.english like '%{escapeSearchText}%' or 
                                          p.barCode like '%{escapeSearchText}%' or 
                                          p.subNo like '%{escapeSearchText}%' or 
                                          p.pinyinCode like '{escapeSearchText}%' or 
                                          p.mnemonicCode like '%{escapeSearchText}%' or
                                          EXISTS (
                                                SELECT 1 
                                                FROM pos_product_code p_code 
                                                WHERE p_code .productId = p.id 
                                                  AND p_code .barCode LIKE '%{escapeSearchText}%' )
                                        )");
                }
            }

            // 构建并返回SQL条件字符串
            var tablesSql = string.Join(" \n", tables.Distinct());
            // conditions always holds at least the two base predicates, so a WHERE clause is
            // always returned, with its parts joined by AND.
            return (tablesSql, conditions.Any() ? "WHERE " + string.Join(" AND ", conditions) : "");
        }
        /// <summary>
        /// 商品sql需要的字段
        /// </summary>
        /// <returns></returns>
        private string BuildQueryFields()
        {
            // The list shape is fixed, and each column is appended with a trailing comma.
            var fieldsBuilder = new StringBuilder();
            fieldsBuilder.Append("ps.specId,");
            fieldsBuilder.Append("ps.tenantId,");
            fieldsBuilder.Append("ps.storeId,");

            // 1. 核心标识字段
            fieldsBuilder.Append("p.pType,");
            fieldsBuilder.Append("p.barCode,");
            fieldsBuilder.Append("p.subNo,");
            fieldsBuilder.Append("p.pName,");
            fieldsBuilder.Append("p.mnemonicCode,");
            fieldsBuilder.Append("p.slaveProductType,");
            fieldsBuilder.Append("ps.productId,");
            fieldsBuilder.Append("p_spec.specName,");
                                                                      // 2. 品牌信息
            fieldsBuilder.Append("p.unitId,");
            fieldsBuilder.Append("p_unit.puName,");
            fieldsBuilder.Append("p_b.id,");
            fieldsBuilder.Append("p_b.pbName,");
            fieldsBuilder.Append("p.supplierId,");

            // 4. 分类信息

            fieldsBuilder.Append("p_category.id as categoryId,");
            fieldsBuilder.Append("p_category.pcName,");
            fieldsBuilder.Append("p_category.pcNo,");
            fieldsBuilder.Append("p_category.categoryPath,");

            // 5. 计量属性
                 
            fieldsBuilder.Append("p.weightWay,");
            fieldsBuilder.Append("p.pStatus,");

            fieldsBuilder.Append("p_ext.timePriceFlag,");
            fieldsBuilder.Append("p.pointValue,");
            fieldsBuilder.Append("p.steelyardCode,");

            // 6. 生产信息
            fieldsBuilder.Append("p_ext.productArea,");
            fieldsBuilder.Append("p_ext.productionDate,");
            fieldsBuilder.Append("p_ext.expire,");
            fieldsBuilder.Append("p_ext.expireDays,");

            // 7. 媒体信息
            fieldsBuilder.Append("p.coverImageAddress,");

            // 8. 价格信息
            fieldsBuilder.Append("ps.salePrice,");
            fieldsBuilder.Append("ps.vipPrice,");
            fieldsBuilder.Append("ps.purPrice,");
            fieldsBuilder.Append("ps.postPrice,");
            fieldsBuilder.Append("ps.profitRate,");

            // 9. 系统字段
            fieldsBuilder.Append("ps.createUser,");
            fieldsBuilder.Append("ps.createDate,");
            fieldsBuilder.Append("ps.modifyDate,");

            // 10. 动态属性字段
            fieldsBuilder.Append("p_ext.allowDecimal,");
            fieldsBuilder.Append("p_ext.barcodeLabel,");
            fieldsBuilder.Append("p_ext.packageType,");
            fieldsBuilder.Append("p_ext.specType,");

            // These columns come from the inventory join in BuildTables, which the SortName 2 sort
            // also depends on.
            fieldsBuilder.Append("ppi.avgPurchasePrice,");
            fieldsBuilder.Append("ppi.LastPurchasePrice,");
            fieldsBuilder.Append("ppi.invQuantity,");
            // Each Append ends with a comma, so the final comma is cut to leave a valid select
            // list.
            var fields = fieldsBuilder.ToString();

            // 去掉最后的逗号
            if (fields.EndsWith(","))
                fields = fields.Substring(0, fields.Length - 1);

            return fields;
        }


        /// <summary>
        /// Returns 0 both for empty input and when no active code row matches. Quotes are doubled
        /// so that the code stays inside its string literal.
        /// </summary>
        public long GetProductIdFromMultiCode(string code)
        {
            if (code.IsNullOrEmpty())
                return 0;

            var sql = $"barcode='{code.Replace("'", "''")}' and dataStatus=1";
            var productCode = _productCodeDal.GetByWhere(sql);
            return productCode?.ProductId ?? 0;
        }

        /// <summary>
        /// 获取商品可售卖状态 的 条件
        /// </summary>
        /// <returns></returns>
        public string GetProductSalableStatusCond(string tableAlias = "")
        {
            // With the alias "p" this returns "p.pStatus in (1,4)". With an empty alias, the
            // column is left unqualified for single-table queries.
            if (!tableAlias.IsNullOrEmpty())
                return $"{tableAlias}.pStatus in (1,4)";

            return $"pStatus in (1,4)";
        }

        /// <summary>
        /// The store relation is the root table, and the inner join keeps only products that have
        /// one. Category rows join when their dataStatus is either the enabled or the disabled enum
        /// value. Brand, unit and extra rows join only when enabled, spec rows only when psStatus
        /// is '1', and inventory rows when their dataStatus is not 99. The enum values are
        /// interpolated as quoted text.
        /// </summary>
        private string BuildTables( long pcType = 0)
        {
            var tablesBuilder = new StringBuilder();
            tablesBuilder.Append(" FROM pos_product_store_relation ps");
            tablesBuilder.Append(" INNER JOIN pos_product p ON ps.productId = p.id");
            tablesBuilder.Append(" LEFT JOIN pos_product_category p_category " +
                                  " ON p.categoryId = p_category.id AND (p_category.dataStatus = " +
                                  $"'{(int)ProductStatus.Enable}'" +
                                  " OR p_category.dataStatus = " +
                                  $"'{(int)ProductStatus.Disable}'" +
                                  " )");
            tablesBuilder.Append(" LEFT JOIN pos_product_brand p_b" +
                                  " ON p.brandId = p_b.id AND " +
                                  $" p_b.dataStatus = '{(int)ProductStatus.Enable}'");
            tablesBuilder.Append(" LEFT JOIN pos_product_unit p_unit " +
                                  " ON p.unitId = p_unit.id AND " +
                                  $" p_unit.dataStatus = '{(int)ProductStatus.Enable}'");
            tablesBuilder.Append(" LEFT JOIN pos_product_extra p_ext " +
                                  " ON p.id = p_ext.productId AND " +
                                  $" p_ext.dataStatus = '{(int)ProductStatus.Enable}'");
            tablesBuilder.Append(" LEFT JOIN pos_product_spec p_spec " +
                                  " ON p.id = p_spec.productId AND " +
                                  " p_spec.psStatus = '1'");
            tablesBuilder.Append(" LEFT JOIN pos_product_inventory ppi " +
                                  " ON ps.specId = ppi.productSpecId AND " +
                                  " ppi.dataStatus!= 99");
            // The label-relation join is added only for a non-zero label id, matching the
            // pc_relation condition added by the caller.
            if (pcType != 0)
            {
                tablesBuilder.Append(" LEFT JOIN product_category_relation pc_relation " +
                                  " ON p.id = pc_relation.productId AND " +
                                  $" pc_relation.dataStatus = '{(int)ProductStatus.Enable}'");
            }
            return tablesBuilder.ToString();



        }


        /// <summary>
        /// AI商品查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="searchParam"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<ProductListInfo> SearchAIProductsPageing(int pageSize, int pageIndex, ProductMainSearchParam searchParam, out int totalCount)
        {
            // Follows SearchProductsPageing with one-based paging, -1 for no limit and the same
            // match scoring. It differs by using the AI field, table and condition builders, by
            // offering only the learn sort, and by not attaching alternate barcodes.
            totalCount = 0;
            var sw = Stopwatch.StartNew();

            var (tables, conditions) = BuildAISearchCondition(searchParam);

            var fields = BuildAIQueryFields();
            //排序

            var sortSql = "";

            if (searchParam.Sort != null)
            {
                // Only SortName 0 maps to a column here: pc_ai.learn, ascending when Sort is true.
                switch (searchParam.SortName)
                {
                    case 0:
                        if (searchParam.Sort == true)
                        {
                            sortSql = "pc_ai.learn ASC ";
                        }
                        else
                        {
                            sortSql = "pc_ai.learn DESC ";
                        }
                        
                        ; break;
                 
                    default:
                        break;
                }
                
            }
            else
            {
                sortSql = "p.createDate DESC ";
            }

            var limitStr = "";
            if (pageSize != -1)
            {
                // One-based paging: pageIndex 3 with pageSize 10 gives OFFSET 20.
                limitStr = $"LIMIT {pageSize} OFFSET {(pageIndex - 1) * pageSize}";

            }
            var sql = "";
            var sqlcount = "";
            if (searchParam.SearchText.IsNotNullAndEmpty())
            {
                sortSql = sortSql.IsNullOrEmpty() ? "" : "," + sortSql;
                sortSql = "matchingScore asc " + sortSql;

                //增加相似度字段

                var searchText = SqlHelper.Escape(searchParam.SearchText);
                // The scoring is the same as in SearchProductsPageing: 0 for an exact name or
                // mnemonic match, 1 for a mnemonic prefix, 2 for a name prefix and 99 otherwise.
                sql = @$"
                SELECT 
	                case 
		                when (p.pName='{searchText}' OR p.mnemonicCode='{searchText}') THEN 0
		                when like('{searchText}%', p.mnemonicCode) then 1
		                when like('{searchText}%', p.pName) then 2
		                ELSE 99 end as matchingScore,
	               {fields} {tables} {conditions} order by {sortSql} {limitStr}";
                sqlcount = @$"
                SELECT 
	                case 
		                when (p.pName='{searchText}' OR p.mnemonicCode='{searchText}') THEN 0
		                when like('{searchText}%', p.mnemonicCode) then 1
		                when like('{searchText}%', p.pName) then 2
		                ELSE 99 end as matchingScore,
	               COUNT(*) AS totalcount {tables} {conditions} order by {sortSql}";
            }
            else
            {
                sql = $"SELECT  {fields} {tables} {conditions} order by {sortSql} {limitStr}";
                sqlcount = $"SELECT  COUNT(*) AS totalcount {tables} {conditions} order by {sortSql}";
            }

            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("构建商品查询sql:" + sql);
            }

            // The rows are returned as queried, without the per-product barcode lookup.
            List<ProductListInfo> productSkuInfoList2 = _db.SelectList<ProductListInfo>(sql);
            var count = _db.SelectOne<ProductListCount>(sqlcount);
            if (count != null)
            {
                totalCount = count.TotalCount;
            }

            sw.Stop();
            _logger.Info($"商品查询sql耗时：{sw.ElapsedMilliseconds}ms");

            return productSkuInfoList2;

        }
        /// <summary>
        /// 商品sql需要的字段
        /// </summary>
        /// <returns></returns>
        private string BuildAIQueryFields()
        {
            // This is a narrow select list. pc_ai.learn is only available because BuildAITables
            // joins pos_product_ai.
            var fieldsBuilder = new StringBuilder();
            fieldsBuilder.Append("ps.specId,");

            fieldsBuilder.Append("p.pName,");
            fieldsBuilder.Append("ps.productId,");
            fieldsBuilder.Append("p.coverImageAddress,");
            fieldsBuilder.Append("pc_ai.learn,");
            fieldsBuilder.Append("p.barCode,");
            fieldsBuilder.Append("p.steelyardCode,");
                                                                   // 去掉最后的逗号
            var fields = fieldsBuilder.ToString();
            if (fields.EndsWith(","))
                fields = fields.Substring(0, fields.Length - 1);

            return fields;
        }
        /// <summary>
        /// 构建AI商品查询条件
        /// </summary>
        /// <param name="searchParam"></param>
        private (string tables, string conditions) BuildAISearchCondition(ProductMainSearchParam searchParam)
        {
            var tables = new List<string>();
            var conditions = new List<string>();

            

            var sqlpType = BuildAITables();
            tables.Add(sqlpType);
            // The label join is added here rather than inside the table builder, and it is keyed
            // on the same non-empty LabelId check as the pc_relation condition below.
            if (!string.IsNullOrEmpty(searchParam.LabelId))
                tables.Add(" LEFT JOIN product_category_relation pc_relation " +
                           " ON p.id = pc_relation.productId AND " +
                           $" pc_relation.dataStatus = '{(int)ProductStatus.Enable}'");

            // 基础状态查询
            conditions.Add("p.pStatus <> 99");
            conditions.Add("p.barCode NOT IN ('999999', '999998')");

            // 商品启用状态
            if (searchParam.ProductStatus == ProductStatus.Enable)
                conditions.Add("ps.spStatus = 1");
            else if (searchParam.ProductStatus == ProductStatus.Disable)
                conditions.Add("ps.spStatus = 0");


            // 商品类型过滤 Dafult = 1,Tagging = 2,Market = 3,Quantities=4
            if (searchParam.PrudouctDefultType == PrudouctDefultType.Dafult)
                conditions.Add("p.weightWay IN (0) AND p.pType IN (0)");
            else if (searchParam.PrudouctDefultType == PrudouctDefultType.Market)
                conditions.Add("p.weightWay IN (2)");
            else if (searchParam.PrudouctDefultType == PrudouctDefultType.Tagging)
                conditions.Add("p.weightWay IN (1)");
            else if (searchParam.PrudouctDefultType == PrudouctDefultType.Quantities)
                conditions.Add("p.pType IN (2)");


            // 标签过滤
            if (!string.IsNullOrEmpty(searchParam.LabelId))
                conditions.Add($"pc_relation.categoryId = {searchParam.LabelId.ToLong()}");

            //sql添加分类条件
            if (!(searchParam.CategoryLevel == 1 && searchParam.TypeId == 0))
            {
                if (searchParam.CategoryLevel != 1)
                {
                    SqlHelper.CovnertLeftLikeToComparision("p_category.categoryId", searchParam.TypeId.ToString());
                    conditions.Add($"p.categoryId = {searchParam.TypeId.ToString()}");
                }
                else
                {
                    conditions.Add($"p_category.parentId = {searchParam.TypeId.ToString()}");
                }
            }

            // 搜索过滤
            if (searchParam.SearchText.IsNotNullAndEmpty())
            {
                var searchText = searchParam.SearchText.Trim();
                if (!string.IsNullOrEmpty(searchParam.SearchText))
                {
                    var escapeSearchText = SqlHelper.Escape(searchText);

                    // The search matches the same product columns as BuildSearchCondition but
                    // omits the alternate-barcode EXISTS clause.
                    conditions.Add(@$"(p.pName like '%{escapeSearchText}%' or 
                                          p.shortName like '%{escapeSearchText}%' or 
                                          p.english like '%{escapeSearchText}%' or 
                                          p.barCode like '%{escapeSearchText}%' or 
                                          p.subNo like '%{escapeSearchText}%' or 
                                          p.pinyinCode like '{escapeSearchText}%' or 
                                          p.mnemonicCode like '%{escapeSearchText}%')");
                }
            }

            // 构建并返回SQL条件字符串
            var tablesSql = string.Join(" \n", tables.Distinct());
            return (tablesSql, conditions.Any() ? "WHERE " + string.Join(" AND ", conditions) : "");
        }
        /// <summary>
        /// AI rows join by specId. The ps.spStatus check sits in the ON clause, so a store row that
        /// is not enabled is still returned, with null pc_ai columns, rather than being dropped.
        /// Only the category join is added besides the AI join.
        /// </summary>
        private string BuildAITables()
        {
            var tablesBuilder = new StringBuilder();
            tablesBuilder.Append(" FROM pos_product_store_relation ps");
            tablesBuilder.Append(" INNER JOIN pos_product p ON ps.productId = p.id");
            tablesBuilder.Append(" LEFT JOIN pos_product_ai pc_ai " +
                                  " ON ps.specId = pc_ai.specId AND " +
                                  $" ps.spStatus = '{(int)ProductStatus.Enable}'");
            tablesBuilder.Append(" LEFT JOIN pos_product_category p_category " +
                                  " ON p.categoryId = p_category.id AND (p_category.dataStatus = " +
                                  $"'{(int)ProductStatus.Enable}'" +
                                  " OR p_category.dataStatus = " +
                                  $"'{(int)ProductStatus.Disable}'" +
                                  " )");
            return tablesBuilder.ToString();
        }
    }
}
