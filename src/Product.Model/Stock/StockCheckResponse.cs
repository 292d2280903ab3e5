/*
 * Adds a typed view of a stock check result to ApiResponse. ActualData converts the inherited Data
 * member into an InvCheckListResp on first read and caches that result. InvCheckListResp holds the
 * check header and its list of InvCheckListVo lines, and every member has an explicit
 * Newtonsoft.Json key. Quantities, amounts and prices are kept as strings, so any arithmetic has
 * to parse them first.
 */
using Newtonsoft.Json;
using Product.Model.Response;
using MiveDor.Cashier.Common.Http;
using System.Collections.Generic;

namespace Product.Model.Stock
{
    public class StockCheckResponse : ApiResponse
    {
        /// <summary>
        /// 具体的响应结果
        /// </summary>
        private InvCheckListResp _actualData;
        /// <summary>
        /// When Data is null the getter returns null without caching, so a later read tries the
        /// conversion again. Once a non-null result is cached, later changes to Data are not
        /// reflected until ActualData is set. Setting it to null makes the next read convert again.
        /// </summary>
        public InvCheckListResp ActualData
        {
            get => this._actualData ?? (this._actualData = this.Data?.ToDynamicObject<InvCheckListResp>());
            set => this._actualData = value;
        }
    }

    /// <summary>
    /// Id is a nullable long, so a JSON null reads as null. Every other member is a string or the
    /// line list, which is null when checkList is absent.
    /// </summary>
    public class InvCheckListResp
    {
        /// <summary>
        /// 盘点商品列表
        /// </summary>
        [JsonProperty("checkList")]
        public List<InvCheckListVo> CheckList { get; set; }

        /// <summary>
        /// 盘点单号
        /// </summary>
        [JsonProperty("checkNo")]
        public string CheckNo { get; set; }

        /// <summary>
        /// 盘点类型
        /// </summary>
        [JsonProperty("checkTypeConvert")]
        public string CheckTypeConvert { get; set; }

        /// <summary>
        /// 操作人名称
        /// </summary>
        [JsonProperty("createUser")]
        public string CreateUser { get; set; }

        /// <summary>
        /// 主键Id
        /// </summary>
        [JsonProperty("id")]
        public long? Id { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        [JsonProperty("operateTime")]
        public string OperateTime { get; set; }

        /// <summary>
        /// 盘点原因
        /// </summary>
        [JsonProperty("reason")]
        public string Reason { get; set; }

        /// <summary>
        /// 盘点总数量（实盘数量） 
        /// </summary>
        [JsonProperty("total")]
        public string Total { get; set; }

        /// <summary>
        /// 盘点总价（实盘总价）
        /// </summary>
        [JsonProperty("totalPrice")]
        public string TotalPrice { get; set; }

    }

    /// <summary>
    /// Each line keeps its before and after values as separate strings, such as
    /// checkQuantity/checkAfterQuantity and avgPurchasePrice/avgPurchasePriceAfter. Nothing here
    /// computes one value from the other.
    /// </summary>
    public class InvCheckListVo
    {
        /// <summary>
        /// 滚动加权平均成本
        /// </summary>
        [JsonProperty("avgPurchasePrice")]
        public string AvgPurchasePrice { get; set; }

        /// <summary>
        /// 滚动加权平均成本
        /// </summary>
        [JsonProperty("avgPurchasePriceAfter")]
        public string AvgPurchasePriceAfter { get; set; }

        /// <summary>
        /// 盘点后数量
        /// </summary>
        [JsonProperty("checkAfterQuantity")]
        public string CheckAfterQuantity { get; set; }

        /// <summary>
        /// 盘点原有数量
        /// </summary>
        [JsonProperty("checkQuantity")]
        public string CheckQuantity { get; set; }

        /// <summary>
        /// 盘亏金额
        /// </summary>
        [JsonProperty("checkUpAmount")]
        public string CheckUpAmount { get; set; }

        /// <summary>
        /// 盘亏数量
        /// </summary>
        [JsonProperty("checkUpNum")]
        public string CheckUpNum { get; set; }

        /// <summary>
        /// 商品封面图片
        /// </summary>
        [JsonProperty("coverImageAddress")]
        public string CoverImageAddress { get; set; }

        /// <summary>
        /// 主键ID 
        /// </summary>
        [JsonProperty("id")]
        public long? Id { get; set; }

        /// <summary>
        /// 商品条码
        /// </summary>
        [JsonProperty("productBarCode")]
        public string ProductBarCode { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        [JsonProperty("productName")]
        public string ProductName { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        [JsonProperty("unitName")]
        public string UnitName { get; set; }

    }
}
