/*
 * Sends product data to the commodity batch API that PriceTagManager uses for the Uerp brand, and
 * also tests the connection to it. Both public methods reload TagSetting for the logged-in store
 * from PosSettingService and give up when no brand is set. They serialize a JSON body once and
 * sign it with a lowercase SHA-256 of UID, Seed, the API path and that body. The result goes out
 * as uid and checksum headers in a POST to Address plus the path. BatchUpdateData sends each
 * product as a row of strings whose positions match a separate list of column names. It returns
 * the parsed code, success flag and error text as a PriceTagResult.
 */
using NLog;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Service.Sys.Setting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace MiveDor.Cashier.Service.ElectronicPriceTag
{
    /// <summary>
    /// 电子价签批量接口
    /// </summary>
    public class PriceTagApiService
    {
        /// <summary>
        /// The setting is read through this service on every call, so any value assigned to
        /// TagSetting beforehand is replaced.
        /// </summary>
        private readonly PosSettingService _settingService = new PosSettingService();
        // 更新JSON数据
        string update_url = "/api/open/commodities/batch_update";
        // 查询数据
        string get_url = "/api/open/commodities/batch_get";
        public List<string> external_key_list = new List<string>();

        /// <summary>
        /// Rebuilt at the start of every BatchUpdateData call, after which it holds one string
        /// array per product.
        /// </summary>
        public ArrayList batch_list = new ArrayList();
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 电子价签的设置
        /// </summary>
        public PriceTagSetting TagSetting { get; set; }
        /// <summary>
        /// 批量测试连接电子价签
        /// </summary>
        /// <returns></returns>
        public bool TestElectronicPriceTag()
        {
            // executeFlag is never changed, so the method returns true only when the response code
            // is 200. Any other code is logged together with the raw response and gives false.
            bool executeFlag = true;

            // Reads the store id through Global.UserInfo.user_info, so user info must be loaded
            // before this runs.
            TagSetting = _settingService.GetPriceTagSetting(Global.UserInfo.user_info.storeId, true);
            if(TagSetting == null || TagSetting.TagBrand == Model.Enums.PriceTagBrand.None)
            {
                return false;
            }

            external_key_list.Add("00001");
            // The serialized string is used both in the checksum and as the request body, so the
            // signed text and the sent text are identical.
            string reqBody = JsonConvert.SerializeObject(new
            {
                external_keys = external_key_list
            });

            // The checksum input is UID, Seed, path and body joined with no separator, and the hex
            // digest is lowercased before use.
            string targetStr = TagSetting.UID + TagSetting.Seed + get_url + reqBody;
            System.Text.UTF8Encoding textEncoding = new System.Text.UTF8Encoding();
            byte[] strByteArray = textEncoding.GetBytes(targetStr);
            String code = SHA256Util.SHA256EncryptString(textEncoding.GetString(strByteArray)).ToLower();

            SortedDictionary<string, string> dic = new SortedDictionary<string, string>
            {
                {"uid",TagSetting.UID},
                {"checksum",code}
            };

            string url = TagSetting.Address + get_url;
            string responseStr = HttpRequestUtil.SendRequest("POST",url,body:reqBody,contentType:HttpContentType.Json.GetName(),headers:dic);

            // JObject.Parse throws on a non-JSON reply, and that exception escapes this method. A
            // missing code field casts to null and counts as failure.
            string resStatus = (string)JObject.Parse(responseStr)["code"];
            if (resStatus != "200")
            {
                _logger.Info("电子价签测试连接返回错误code：" + resStatus + " 请求返回数据：" + responseStr);
                return false;
            }

            return executeFlag;
        }
        /// <summary>
        /// 批量更新商品信息（商品详情）
        /// </summary>
        /// <param name="products">最多100条</param>
        public PriceTagResult BatchUpdateData(List<ExtProduct> products)
        {
            // A default result has success false and a null code and result. It is returned
            // unchanged for a null or empty list and when no brand is configured.
            PriceTagResult result = new PriceTagResult();
            if (products.IsNullOrEmpty())
            {
                return result;
            }

            // The stopwatch spans the settings load, body building and HTTP call. It is only
            // reported at debug level.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            TagSetting = _settingService.GetPriceTagSetting(Global.UserInfo.user_info.storeId, true);
            if (TagSetting == null || TagSetting.TagBrand == Model.Enums.PriceTagBrand.None)
            {
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug("未设置电子价签，忽略本次操作");
                }
                return result;
            }
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug($"当前的传秤市斤显示开关状态:{TagSetting.IsCheckWeightUnit},该配置的重量单位为:{TagSetting.weightUnit}");
            }

            batch_list = new ArrayList();



            HttpContentType contentType = HttpContentType.Json;


            // 全量传
            string[] structure = new string[] { "labels",
                                                "code",//条码
                                                "name",//名称
                                                "price",//零售价
                                                "unit",//转换后的电子称单位
                                                "member_price",//会员价
                                                "special_offer",//促销
                                                "model",//规格型号
                                                "production",//产地
                                                "intro",//简介
                                                "note",//备注
                                                "tracking_code",//溯源码
                                                "user_price",//促销价
                                                "ext01",//促销开始时间
                                                "ext02",//促销结束时间
                                                "ext03",
                                                "storage_method",//商品属性
                                                "best_time",
                                                "storage_time",
                                                "ext04",//客丰称独用
                                                "tag",//类目
                                                "branch_no",//所属门店
                                                "id"
                                                };


            foreach (ExtProduct productItem in products)
            {

                // Sale and VIP prices go through weight conversion using the store's
                // IsCheckWeightUnit switch, so the comparisons below use converted values.
                bool isCheckWeightUnit = TagSetting.IsCheckWeightUnit;
                WeightWay weightWay = productItem.WeightWay;
                //会员价
                decimal vipPrice = PriceHelper.ComputeKiloOrHalfPrice(weightWay, productItem.VipPrice, isCheckWeightUnit);
                //零售价
                decimal salePrice = PriceHelper.ComputeKiloOrHalfPrice(weightWay, productItem.SalePrice, isCheckWeightUnit);
                string showPriceType = "";
                decimal specialPrice =0;
                string startDate = "";
                string endDate = "";
                // Only a product with a special price sets the labels column to promote and fills
                // in the special price and both dates; otherwise these stay empty and 0. The
                // (DateTime) casts throw InvalidOperationException if either time is null. The end
                // time is sent exactly as recorded.
                if (productItem.HasSpecialPrice)
                {
                    showPriceType = "promote";
                    specialPrice = PriceHelper.ComputeKiloOrHalfPrice(weightWay, productItem.SpecialPrice, isCheckWeightUnit);
                    startDate = ((DateTime)productItem.SpecialStartTime).ToString("yyyy-MM-dd HH:mm:ss");

                    endDate = ((DateTime)productItem.SpecialEndTime).ToString("yyyy-MM-dd HH:mm:ss");
                }

                // The configured weight unit replaces the product's unit only for WeightWay.Weight
                // products, and only when IsCheckWeightUnit is on.
                string unitName = isCheckWeightUnit && weightWay == WeightWay.Weight ? TagSetting.weightUnit : productItem.puName;
                // promotePrice fills member_price with the VIP price, and salesPrice fills
                // special_offer with the special price. GetPriceString turns each into text or
                // into an empty string. Without a special price, the check is made with 0.
                string promotePrice = GetPriceString(vipPrice, salePrice);
                string salesPrice = GetPriceString(specialPrice, salePrice);

                //所属门店

                string branch_no = TagSetting.XiaoFeiBranchNo.IsNotNullAndEmpty() ? TagSetting.XiaoFeiBranchNo : "2722";

                // Each row has 23 entries in the same order as structure, because the receiver
                // pairs values with names by index. Adding, removing or moving a column needs the
                // same change both here and in structure. Unused columns are sent as empty
                // strings, the ?? guards keep nulls out, and branch_no falls back to a fixed
                // number when XiaoFeiBranchNo is empty.
                string[] itemArr = new string[] {showPriceType ?? ""   ,
                                                    productItem.BarCode ?? "" ,
                                                    productItem.pName??"",
                                                    $"{salePrice}",
                                                    unitName ?? "",
                                                    promotePrice ?? "",
                                                    salesPrice ?? "",
                                                    productItem.SpecName ??"" ,
                                                    productItem.ProductArea ?? "" ,
                                                    "" ,
                                                    "" ,
                                                    "" ,
                                                    "" ,
                                                    startDate ?? "" ,
                                                    endDate ?? "" ,
                                                    "" ,
                                                    "" ,
                                                    "" ,
                                                    "" ,
                                                    "" ,
                                                    "" ,
                                                    branch_no,
                                                    $"{productItem.Id}"};


                batch_list.Add(itemArr);
            }

            // All rows go out in a single request; the list is not split here.
            string reqBody = JsonConvert.SerializeObject(new TagRequestItem { structure = structure, batch_list = batch_list });

            string targetStr = TagSetting.UID + TagSetting.Seed + update_url + reqBody;
            // Same checksum scheme as the connection test, but over update_url and this body.
            string code = SHA256Util.SHA256EncryptString(targetStr).ToLower();
            SortedDictionary<string,string> dic = new SortedDictionary<string,string>
            {
                {
                    "uid",
                    TagSetting.UID
                },
                {
                    "checksum",
                    code
                }
            };
            string url = TagSetting.Address + update_url;

            string responseStr = HttpRequestUtil.SendRequest("POST",url,body:reqBody,contentType:contentType.GetName(),headers:dic);
            // The (bool) cast requires the response to carry a success value. The code stays a
            // string, so it is compared with 200 as text.
            JObject post_jo = JObject.Parse(responseStr);
            result.code = (string)post_jo["code"];
            result.success = (bool)post_jo["success"];
            sw.Stop();
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug($"批量修改电子价签信息成功，耗时：{sw.ElapsedMilliseconds}ms");
            }


            // On success the result text stays null. Otherwise the vendor's result field is copied
            // so that the caller can show it.
            if (result.success && result.code == "200")
            {
                return result;
            }
            else
            {
                result.result = (string)post_jo["result"];
            }
            return result;
        }

        /// <summary>
        /// 生成价签的默认价格字符串。
        /// </summary>
        /// <param name="vipPrice"></param>
        /// <param name="salePrice"></param>
        /// <returns></returns>
        private static string GetPriceString(decimal vipPrice, decimal salePrice)
        {
            // Returns the first price as text when PriceHelper.IsPreferentialPriceValid accepts it
            // against the sale price, and otherwise an empty string, which leaves the column
            // blank. decimal's ToString keeps the scale, so 8.50m becomes 8.50 under a culture
            // that uses a point.
            return PriceHelper.IsPreferentialPriceValid(vipPrice, salePrice) ? vipPrice + "" : "";
        }
    }
}
