/*
 * Manages product categories, reading and writing the pos_product_category table through an
 * EntityBaseDAL and mapping rows to PosProductCategoryDto with Mapster. Most queries are scoped to
 * the logged-in tenant, and usually the store, read from Global.Global.UserInfo at call time, so
 * the user must be signed in first. The add, update and sort methods build SQL text: names go
 * through EscapeSql, and ids are forced to long by ToSqlId. The weighing-category lookup runs in
 * two steps: first it gathers category ids from weighed products, then GetCaregoryList loads those
 * categories. Deletion is not done locally but sent as a signed HTTP request to the goods service.
 */
using MiveDor.Cashier.Data.DAL;
using NLog;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Common.Share;
using Product.Core.Interfaces;
using Product.Data;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Security;
using Product.Model;
using Product.Model.Product;
using Product.Model.Response;
using Product.Service.Http;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Mapster;
using Global = MiveDor.Cashier.Common.Global;

namespace Product.Service
{
    /// <summary>
    /// 商品分类
    /// </summary>
    public class ProductCategoryService : SignUtil, IProductCategoryService
    {
        private readonly HttpRequest _httpRequest;
        private readonly ILogger _logger;
        /// <summary>
        /// Appended to WHERE fragments so that lists come back in display order.
        /// </summary>
        private const string CategoryOrder = "ORDER BY showNumber";
        private readonly EntityBaseDAL<PosProductCategory> _catetoryDal;

        public ProductCategoryService(HttpRequest httpRequest, EntityBaseDAL<PosProductCategory> entityBaseDAL, ILogger logger)
        {
            _catetoryDal = entityBaseDAL;
            _httpRequest = httpRequest;
            _logger = logger;
        }

        /// <summary>
        /// 获取分类
        /// </summary>
        /// <returns></returns>
        public List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto> GetCategoriesByIds(IEnumerable<long> categoryIds)
        {
            // Null or empty input returns an empty list without querying.
            if (categoryIds.IsNullOrEmpty())
            {
                return new List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto>();
            }

            // The ids are joined by the ToCommaSeparatedString extension to fill the IN list.
            var res = _catetoryDal.GetListByWhere($"id in ({categoryIds.ToCommaSeparatedString("'")})");
            return res.Adapt<List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto>>();
        }

        public MiveDor.Cashier.Dtos.Product.PosProductCategoryDto GetCategoryById(long categoryId)
        {
            // Mapster's Adapt produces the DTO from the row returned by GetById.
            var item = _catetoryDal.GetById(categoryId);
            return item.Adapt<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto>();
        }

        /// <summary>
        /// 获取一级排序分类
        /// </summary>
        /// <returns></returns>
        public  List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto> GetSortedTopLevelCategories()
        {
            // Only top-level rows (pcLevel 0) that are not flagged deleted are returned.
            var res = _catetoryDal.GetListByWhere($"pcLevel=0 AND deleteFlag=0 {CategoryOrder}");
            return res.Adapt<List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto>>();
        }


        /// <summary>
        /// 获取全部排序分类
        /// </summary>
        /// <returns></returns>
        public  List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto> GetAllSortedCategoryItems()
        {
            // Active rows (dataStatus 1) are loaded in display order.
            var res = _catetoryDal.GetListByWhere($" dataStatus=1 {CategoryOrder}");

            //添加全部分类
            res.Insert(0, new PosProductCategory
            {
                PcName = "全部",
                PcNo = "全部",
                PcLevel = 1,
                PcType = 1,
            });
            // The synthetic "全部" entry at index 0 has no id set and is never saved. It lists
            // first, ahead of all real categories.
            return res.Adapt<List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto>>();
        }

        /// <summary>
        /// 根据类型筛选商品
        /// </summary>
        /// <param name="pcType"></param>
        /// <returns></returns>
        public  List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto> GetAllChildCategoryItemsByTenanId(int pcType)
        {
            // Matches rows with status 0 or 1 for the current tenant and store and the given
            // pcType.
            var sql = $"datastatus in (1,0) AND tenantId={Global.Global.UserInfo.user_info.tenantId} AND storeId={Global.Global.UserInfo.user_info.storeId}  AND pcType={pcType}";


            var res = _catetoryDal.GetListByWhere(sql);

            return res.Adapt<List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto>>();
        }

        /// <summary>
        /// 根据类型筛选商品
        /// </summary>
        /// <param name="pcType"></param>
        /// <returns></returns>
        public  List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto> GetAllParentCategoryItemsByTenanId(int pcType)
        {
            // Unlike the child query, this one is not limited to the current store, and it
            // excludes only status 99.
            var sql = $"datastatus!=99 AND tenantId={Global.Global.UserInfo.user_info.tenantId} AND pcType={pcType}";

            var res = _catetoryDal.GetListByWhere(sql);

            return res.Adapt<List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto>>();
        }

        public  MiveDor.Cashier.Dtos.Product.PosProductCategoryDto GetDefultCategoryItem(int pcType)
        {
            // Returns the first built-in category (BuiltIn == 1) from the current store's list, or
            // null if there is none.
            var list = GetAllCategoryItemsByTenanId(pcType).Where(x => x.BuiltIn == 1).FirstOrDefault();
            if (list != null)
            {
                return list;
            }
            else
            {
                return null;
            }
        }


        public  MiveDor.Cashier.Dtos.Product.PosProductCategoryDto GetNameCategoryItem(string nameType)
        {
            // Always searches pcType 0 and compares names exactly, including case.
            var list = GetAllCategoryItemsByTenanId(0).Where(x => x.PcName == nameType).FirstOrDefault();
            if (list != null)
            {
                return list;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据类型筛选商品
        /// </summary>
        /// <param name="pcType"></param>
        /// <returns></returns>
        public List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto> GetAllCategoryItemsByTenanId(int pcType)
        {
            List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto> categoryItems = new List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto>();
            // Currently returns exactly the child query's result, copied into a new list.
            categoryItems.AddRange(GetAllChildCategoryItemsByTenanId(pcType));
            return categoryItems;
        }

        public List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto> GetCategoryListByWeightWay()
        {
            List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto> rs = new List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto>();
            // Finds the distinct categories of the store's products whose weightWay is 1 or 2 and
            // whose pStatus is 1 or 4, together with each category's path.
            var sql = $@"select p.categoryId AS id,ppc.categoryPath from  pos_product_store_relation psr	
	            join pos_product p on psr.storeId = p.storeId  
                left join pos_product_category ppc on ppc.id = p.categoryId
                where psr.tenantId={Global.Global.UserInfo.user_info.tenantId} AND psr.storeId={Global.Global.UserInfo.user_info.storeId} and p.weightWay in(1,2) and p.pStatus in (1,4) 
							GROUP BY p.categoryId,ppc.categoryPath;";
            var categorys = _catetoryDal.GetList(sql).Adapt<List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto>>();
            if (categorys != null && categorys.Any())
            {
                // Ids are collected as a comma-terminated string. For example, id 12 with path
                // "3,12" gives "12,3,".
                string caregoryids = string.Empty;
                foreach (var item in categorys)
                {
                    // Ids are matched whole, between commas, so each id is added once.
                    if (!("," + caregoryids).Contains("," + item.Id + ","))
                    {
                        caregoryids += item.Id + ",";
                    }
                    // A path without a comma adds nothing more. Otherwise, only the text before
                    // the first comma is added. For "3,12" that is "3".
                    if (item.CategoryPath != null && item.CategoryPath.Contains(","))
                    {
                        var pcode = item.CategoryPath;
                        int index = pcode.IndexOf(',');
                        if (index != -1)
                        {
                            string firstPart = pcode.Substring(0, index); // 从开头到第一个逗号之前的部分
                            // The leading comma makes the match exact, so an existing "13," does
                            // not block "3".
                            if (!("," + caregoryids).Contains("," + firstPart + ","))
                            {
                                caregoryids += firstPart + ",";
                            }
                        }
                    }
                }
                // Trimming removes the trailing comma, so "12,3," becomes the IN list "12,3".
                if (!string.IsNullOrEmpty(caregoryids.Trim(',')))
                {
                    rs = GetCaregoryList(caregoryids.Trim(','));
                }
            }
            return rs;
        }



        private List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto> GetCaregoryList(string cgStr)
        {
            // Only pcType 0 categories that are not at status 99 and belong to the current tenant
            // and store are kept, sorted by name in descending order.
            var sql = $@"select pc.* from  pos_product_store_relation psr								
                join pos_product_category pc on psr.storeId = pc.storeId  			
                where psr.tenantId={Global.Global.UserInfo.user_info.tenantId} AND psr.storeId={Global.Global.UserInfo.user_info.storeId} and pc.dataStatus!=99 and 
                pc.id in ({cgStr}) and pcType=0 
                group by pc.pcName, pc.id 
                order by pcName desc;";

            return _catetoryDal.GetList(sql).Adapt<List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto>>();
        }

        /// <summary>
        /// 新增分类
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="showNumber"></param>
        /// <param name="categoryPath"></param>
        /// <param name="parentId"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public void AddCategory(string id, string name, long? showNumber, string categoryPath, string parentId = "0", int level = 1)
        {
            // A null showNumber is written as SQL NULL.
            var showNumberSql = showNumber?.ToString(CultureInfo.InvariantCulture) ?? "NULL";
            // pcType, builtIn, dataStatus 1, source 2, createUser, createDate and version are all
            // fixed literals. id and parentId must parse as long, and a non-numeric string throws
            // before any SQL runs.
            var sql = "INSERT INTO pos_product_category (id, tenantId, storeId, parentId, categoryPath, pcType, builtIn, pcName, pcLevel, showNumber,  createUser, createDate,   dataStatus, source, version)VALUES "
+ $"({ToSqlId(id)},{Global.Global.UserInfo.user_info.tenantId},{Global.Global.UserInfo.user_info.storeId},{ToSqlId(parentId)},'{EscapeSql(categoryPath)}' ,'0','0','{EscapeSql(name)}',{level},{showNumberSql},'123456','2024-09-27 14:30:11',1,2,'1534') ";

            _catetoryDal.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 更新分类
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="showNumber"></param>
        /// <param name="status">用于修改状态</param>
        /// <returns></returns>
        public void UpdateCategory(string id, string name, long? showNumber, int status = 1)
        {
            // A null showNumber assigns the column to itself, so the stored order stays unchanged.
            var showNumberSql = showNumber?.ToString(CultureInfo.InvariantCulture) ?? "showNumber";
            // status defaults to 1, so a call without it also sets the row to status 1.
            var sql = @$"UPDATE pos_product_category SET pcName = '{EscapeSql(name)}',dataStatus={status},showNumber ={showNumberSql} WHERE id = {ToSqlId(id)};";

            _catetoryDal.ExecuteNonQuery(sql);
        }


        /// <summary>
        /// 更新排序
        /// </summary>
        /// <param name="sortDto"></param>
        /// <returns></returns>
        public void UpdateSort(List<MiveDor.Cashier.Dtos.Product.ProductCategorySortDto> sortDto)
        {
            var sql = "";
            foreach (var item in sortDto)
            {
                // All updates are joined with semicolons and sent in a single ExecuteNonQuery
                // call. A null Logo escapes to null and is written as an empty string.
                sql += @$"UPDATE pos_product_category SET showNumber={item.ShowNumber} ,dataStatus={item.DataStatus} ,logo='{EscapeSql(item.Logo)}' WHERE id={ToSqlId(item.Id)} ; ";
            }

            _catetoryDal.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 分类删除请求
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public async Task<ProductResBase<string>> DelectedCategoryRequest(ProductCategoryDelReq ids)
        {
            // The ids travel as JSON in "data". trace_no is a fresh 32-character hex GUID, so each
            // request has a unique trace.
            var req = new Dictionary<string, string>
            {
                { "api_ver",  "130"},
                { "data", ids.ToJson() },
                { "trace_no", System.Guid.NewGuid().ToString("N") },
                { "sign_type", "4" },
                { "terminal_no",  MiveDor.Cashier.Common.Config.PosInfo.TerminalNo },
                { "user_id",  Global.Global.UserInfo.userId.ToString()}
            };
            // The signature is added over the finished dictionary. Any field changed after this
            // line would not be covered by it.
            req = UnifySignTool.UnifyAddSign(req);
            var headers = new Dictionary<string, string>
            {
                {"Authorization", Global.Global.UserInfo.loginToken}
            };

            // The signed dictionary is posted as JSON, with the login token in the Authorization
            // header.
            return await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(MiveDor.Cashier.Common.Config.ApplicationConfig.GoodsAddress,
                 "/open/product/category/deleteTag"), Newtonsoft.Json.JsonConvert.SerializeObject(req), headers);
        }

        private static string EscapeSql(string value)
        {
            // Doubles single quotes for quoted SQL literals. For example, it's becomes it''s. Null
            // stays null.
            return value?.Replace("'", "''");
        }

        private static long ToSqlId(object value)
        {
            // Invariant culture parsing: "42" gives 42, a null object gives 0, and text that is
            // not a number throws.
            return Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

    }


}
