using System.ComponentModel;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// Members from wyf onward take implicit values following mivedor = 8, so wyf = 9 and Scrcu =
    /// 21. Inserting or reordering a member shifts every later value.
    /// </summary>
    public enum PayChannelEnum
    {
        None = 0,

        [Description("乐刷支付")]
        leshua = 1,

        [Description("盒子支付")]
        boxPay = 2,

        [Description("工行支付")]
        icbc = 3,

        [Description("全景支付")]
        quanjing = 4,

        [Description("嗨客支付")]
        hicoo = 5,

        [Description("")]
        allinpay = 6,

        [Description("建行龙支付")]
        ccb = 7,

        [Description("晨曦支付")]
        mivedor = 8,

        /// <summary>
        /// The implicit value here is 9, and each later member adds one: xyf 10, hlm 11 … PSBC 17,
        /// direct 18 … Scrcu 21.
        /// </summary>
        [Description("微邮付")]
        wyf,

        [Description("星驿付")]
        xyf,

        [Description("汇来米")]
        hlm,

        [Description("汇旺财")]
        hwc,

        [Description("收银宝")]
        syb,

        [Description("农行云BMP")]
        bmp,

        [Description("翼支付")]
        yzf,

        [Description("嘉联支付")]
        jlzf,

        [Description("邮储支付")]
        PSBC,

        [Description("直连支付")]
        direct,

        [Description("随行付")]
        SuiXing,

        [Description("运通支付")]
        YunTong,

        [Description("四川农信")]
        Scrcu,

    }
}
