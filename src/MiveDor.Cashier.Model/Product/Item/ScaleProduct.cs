using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using System;

namespace MiveDor.Cashier.Model.Product.Item
{
    /// <summary>
    /// 计价商品
    /// </summary>
    public class ScaleProduct
    {
        /// <summary>
        /// 条码标识码
        /// </summary>
        public string PluCode { get; set; }

        /// <summary>
        /// 热键码(条码称无此字段)
        /// </summary>
        public string HotKey { get; set; }

        /// <summary>
        /// 磅秤打印条码
        /// </summary>
        public string BarCode { get; set; }
        /// <summary>
        /// 品名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 计价方式
        /// </summary>
        public int WeightWay { get; set; }

        /// <summary>
        /// 计价方式枚举
        /// </summary>
        public WeightWay WeightWayEnum { get { return (WeightWay)WeightWay; } }

        /// <summary>
        /// 单位名
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal UnitPrice { get; set; }

        /// <summary>
        /// 原价
        /// </summary>
        public decimal OriginalPrice { get; set; }

        /// <summary>
        /// 会员价
        /// </summary>
        public decimal VipPrice { get; set; }

        /// <summary>
        /// 最终会员价
        /// </summary>
        public decimal FinalVipPrice => this.VipPrice.GetCheaperPriceNotZero(this.UnitPrice);

        /// <summary>
        /// 有效天数
        /// </summary>
        public int ValidDays { get; set; }

        /// <summary>
        /// 不支持负数
        /// </summary>
        public int NotNegativeValidDays
        {
            get
            {
                // Zero and negative day counts both become 0. For example, -3 gives 0 and 7 stays
                // 7.
                return ValidDays > 0 ? ValidDays : 0;
            }
        }


        /// <summary>
        /// 打头核对
        /// </summary>
        public int ForeBargain { get; set; }

        /// <summary>
        /// 打尾核对
        /// </summary>
        public int ForeDiscount { get; set; }


        /// <summary>
        /// 秤专用码
        /// 如果为空用pluCode,否则用barCode
        /// </summary>
        public string RightPluCode
        {
            get
            {
                // PluCode is used whenever it has text. Only a null or empty PluCode falls back to
                // BarCode, which may itself be null. For example, an empty PluCode with BarCode
                // set returns BarCode.
                return string.IsNullOrEmpty(PluCode) ? BarCode : PluCode;
            }
        }

        /// <summary>
        /// 规格Id
        /// </summary>
        public long SpecId { get; set; }

        /// <summary>
        /// 商品Id
        /// </summary>
        public long ProductId { get; set; }

        /// <summary>
        /// 日期(日期打印到标签上)
        /// </summary>
        public string labelNo { get; set; }


        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime ModifyDate { get; set; }
        public string MnemonicCode { get; set; }
    }
}
