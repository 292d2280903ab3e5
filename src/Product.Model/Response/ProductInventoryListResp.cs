/*
 * Holds the inventory-management query reply. ProductInventoryListResp extends ApiResponse, and on
 * the first read of ActualData it turns the Data payload into a ReturnData that holds the
 * ProductInventoryDto rows. Each row carries the server fields plus editable values used by the
 * screen. AfterInventory and AfterPurchasePrice notify bindings and then call the Changed
 * callback, so an owner that assigns Changed hears of each real edit; PurchasePrice notifies
 * bindings only. IsChecked, ProductId and the profit/loss figures are plain properties that
 * callers set themselves.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Prism.Mvvm;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Http;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Product.Model.Response
{
    /// <summary>
    /// 库存管理查询返回
    /// </summary>
    public class ProductInventoryListResp : ApiResponse
    {
        /// <summary>
        /// Count is a non-nullable int, so a null or missing count reads as 0.
        /// </summary>
        [JsonProperty("count", NullValueHandling = NullValueHandling.Ignore)]
        public int Count { get; set; }

        private ReturnData _actualData;

        public ReturnData ActualData
        {
            // Lazy conversion: when Data is null it returns null without calling ToDynamicObject.
            // Because ??= stores only a non-null result, a null result is computed again on every
            // read.
            get { return _actualData??=Data?.ToDynamicObject<ReturnData>(); }
            // Assigning a value replaces the cached result, and later reads return it without
            // converting Data again.
            set { _actualData = value; }
        }

    }
    
    public class ReturnData
    {
        [JsonProperty("productInventoryDtoList", NullValueHandling = NullValueHandling.Ignore)]
        public List<ProductInventoryDto> ProductInventoryDtoList { get; set; }
    }
    /// <summary>
    /// 库存管理查询
    /// </summary>
    public partial class ProductInventoryDto : INotifyPropertyChanged
    {
        /// <summary>
        /// IsChecked, ProductId, ProfitLossCount and ProfitLossAmount raise no change notification,
        /// so bound views will not refresh when they alone change.
        /// </summary>
        public bool IsChecked { get; set; }

        public long ProductId { get; set; }

        private decimal _afterInventory;

        public decimal AfterInventory
        {
            get { return _afterInventory; }
            set
            {
                // The equality guard makes repeated assignment harmless. Setting 5 when the value
                // is already 5 does nothing, while setting 6 runs OnPropertyChanged and then
                // Changed once each.
                if (value != _afterInventory)
                {
                    _afterInventory = value;
                    OnPropertyChanged();
                    // The null-conditional call lets a row work with no listener attached. The
                    // listener runs after the property notification, so it sees the new value.
                    Changed?.Invoke(this);
                }
            }
        }

        private string _afterPurchasePrice;

        public string AfterPurchasePrice
        {
            get { return _afterPurchasePrice; }
            set
            {
                // String comparison here is by value, so re-entering the same text raises nothing,
                // but a change from null to an empty string counts as a change.
                if (value != _afterPurchasePrice)
                {
                    _afterPurchasePrice = value;
                    OnPropertyChanged();
                    Changed?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// Changed is a public field, and Json.NET would otherwise try to include it, so JsonIgnore
        /// keeps the delegate out of serialized rows.
        /// </summary>
        [JsonIgnore]
        public Action<ProductInventoryDto> Changed;

        private string _purchasePrice;

        public string PurchasePrice
        {
            get { return _purchasePrice; }
            set
            {
                // Unlike the two After properties, this setter never calls Changed, so an edit
                // here alone does not reach the listener.
                if (value != _purchasePrice)
                {
                    _purchasePrice = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// ProfitLossCount and ProfitLossAmount have no JSON mapping attribute and are not computed
        /// here; callers fill them in.
        /// </summary>
        public decimal ProfitLossCount { get; set; }

        public decimal ProfitLossAmount { get; set; }
        /// <summary>
        /// 成本单价
        /// </summary>
        [JsonProperty("avgPurchasePrice", NullValueHandling = NullValueHandling.Ignore)]
        public decimal AvgPurchasePrice { get; set; }

        /// <summary>
        /// 商品编码
        /// </summary>
        [JsonProperty("barCode", NullValueHandling = NullValueHandling.Ignore)]
        public string BarCode { get; set; }

        [JsonProperty("coverImageAddress", NullValueHandling = NullValueHandling.Ignore)]
        public string CoverImageAddress { get; set; }

        /// <summary>
        /// 商品主键
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long Id { get; set; }
        /// <summary>
        /// 库存数量
        /// </summary>
        [JsonProperty("invNum", NullValueHandling = NullValueHandling.Ignore)]
        public decimal InvNum { get; set; }

        /// <summary>
        /// 最近一次进价
        /// </summary>
        [JsonProperty("lastPurchasePrice", NullValueHandling = NullValueHandling.Ignore)]
        public decimal LastPurchasePrice { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        [JsonProperty("pName", NullValueHandling = NullValueHandling.Ignore)]
        public string PName { get; set; }

        /// <summary>
        /// 商品类型（0标品，1非标品）
        /// </summary>
        [JsonProperty("pType", NullValueHandling = NullValueHandling.Ignore)]
        public int PType { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        [JsonProperty("puName", NullValueHandling = NullValueHandling.Ignore)]
        public string PuName { get; set; }

        /// <summary>
        /// 规格Id
        /// </summary>
        [JsonProperty("specId", NullValueHandling = NullValueHandling.Ignore)]
        public long SpecId { get; set; }

        /// <summary>
        ///称重方式(0.称重；1.计数)
        /// </summary>
        [JsonProperty("weightWay", NullValueHandling = NullValueHandling.Ignore)]
        public int WeightWay { get; set; }


    }
}
