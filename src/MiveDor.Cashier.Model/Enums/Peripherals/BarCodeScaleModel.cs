using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Model.Enums.Peripherals
{
    /// <summary>
    /// 电子称型号
    /// </summary>
    public enum BarCodeScaleModel
    {
        /// <summary>
        /// Order sets the display sequence, independently of the numeric value. For example,
        /// TOLEDO_bPlus = 2 sorts at 80. The values 1 to 20 are assigned out of order, with 17
        /// unused.
        /// </summary>
        [EnumMeta(Description = "None", Order = 10)]
        None = 0,

        [EnumMeta(Description = "顶尖", Order = 20)]
        Aclas_LS6X = 1,

        [EnumMeta(Description = "大华", Order = 30)]
        DaHua_TM = 3,

        [EnumMeta(Description = "托利多", Order = 40)]
        TOLEDO = 12,

        [EnumMeta(Description = "托利多RL00", Order = 50)]
        TOLEDO_RL00 = 14,

        [EnumMeta(Description = "托利多bCom", Order = 60)]
        TOLEDO_bCom = 7,

        [EnumMeta(Description = "托利多bCom_S", Order = 70)]
        TOLEDO_bCom_S = 13,

        [EnumMeta(Description = "托利多bPlus", Order = 80)]
        TOLEDO_bPlus = 2,

        [EnumMeta(Description = "佰伦斯按键秤", Order = 90)]
        Balance = 10,

        /// <summary>
        /// Order 95 fits this model between 90 and 100 without renumbering the others.
        /// </summary>
        [EnumMeta(Description = "佰伦斯智能秤", Order = 95)]
        BalanceSmart = 19,

        [EnumMeta(Description = "壹佳一", Order = 100)]
        OnePlusOne = 11,

        [EnumMeta(Description = "容大", Order = 110)]
        RongTa_RLS1XXX = 6,

        [EnumMeta(Description = "友声", Order = 120)]
        YouSheng = 15,

        [EnumMeta(Description = "易衡", Order = 130)]
        YiHengELS_30P = 18,

        [EnumMeta(Description = "辉宏1800", Order = 140)]
        HuiHong_1800 = 4,

        [EnumMeta(Description = "辉宏1811", Order = 150)]
        HuiHong_1811 = 5,

        [EnumMeta(Description = "辉宏HR00", Order = 160)]
        HuiHongHR00_15 = 16,

        [EnumMeta(Description = "寺岗", Order = 170)]
        SiGang_SM = 8,

        [EnumMeta(Description = "迪宝", Order = 180)]
        DiBao = 9,

        /// <summary>
        /// Order jumps from 180 to 200, while the value 20 follows 19 on BalanceSmart.
        /// </summary>
        [EnumMeta(Description = "太航FB", Order = 200)]
        TaiHang = 20,

        /// <summary>
        /// DS643: the scale sync uploads a group of these scales in one call with all their IPs
        /// joined by commas. No EnumMeta and no driver in the scale factory, so it is not offered
        /// in the model list.
        /// </summary>
        DS643 = 21
    }

    /// <summary>
    /// 条码称状态
    /// </summary>
    public enum BarcodeScaleStatus
    {
        /// <summary>
        /// The member names are the Chinese status words themselves. Unchecked is 0, online is 1
        /// and offline is 2.
        /// </summary>
        未检测 = 0,
        在线 = 1,
        离线 = 2
    }
}
