/*
 * Holds static hooks that outside code assigns to supply promotions and the DataBag. BarCodeConfig
 * calls DataLoader on every read and returns null if the loader is unset or returns null.
 */
using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Model.Promotion;
using System;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.Common.Context
{
    public static class ServiceConfig
    {
        /// <summary>
        /// 外部加载促销活动的方法
        /// </summary>
        public static Func<List<PromotionScheme>> PromotionLoader { get; set; }
        public static Func<DataBag> DataLoader { get; set; }
        public static BarCodeConfig BarCodeConfig
        {
            get
            {
                return DataLoader?.Invoke()?.BarCodeConfig;
            }
        }
    }
}
