/*
 * Holds process-wide static product settings: a fast-record flag defaulting to true, a goods show
 * type defaulting to "0", and a settable callback delegate.
 */
using System;

namespace MiveDor.Cashier.Common.Share
{
    public class ProductSetting
    {
        public static bool IsFastRecord { get; set; } = true;
        /// <summary>
        /// 商品显示配置（0、全部商品 1、常售商品）
        /// </summary>
        public static string GoodsShowType { get; set; } = "0";


        /// <summary>
        /// 是否快速录入（只有【新增商品】,【编辑商品】生效
        /// </summary>
        public static Action<bool> UpdateIsFastRecord { get; set; }
    }


}
