using System.ComponentModel;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// Only DayMember has an explicit value. The others count up by position: WeekMember 1,
    /// MothMember 2 … FiftyYearMember 8. Inserting a member shifts all later values.
    /// </summary>
    public enum PlusMemberType
    {
        /// <summary>
        /// 日卡
        /// </summary>
        [Description("日卡")]
        DayMember = 0,

        /// <summary>
        /// 周卡
        /// </summary>
        [Description("周卡")]
        WeekMember,

        /// <summary>
        /// 月度卡
        /// </summary>
        [Description("月度卡")]
        MothMember,

        /// <summary>
        /// 季度卡
        /// </summary>
        [Description("季度卡")]
        QuarterMember,

        /// <summary>
        /// 半年卡
        /// </summary>
        [Description("半年卡")]
        HalfYearMember,

        /// <summary>
        /// 一年卡
        /// </summary>
        [Description("一年卡")]
        OneYearMember,

        /// <summary>
        /// 两年卡
        /// </summary>
        [Description("两年卡")]
        TwoYearMember,

        /// <summary>
        /// 三年卡
        /// </summary>
        [Description("三年卡")]
        ThreeYearMember,

        /// <summary>
        /// 五十年卡
        /// </summary>
        [Description("五十年卡")]
        FiftyYearMember,

        // Short names the PLUS purchase ticket uses for the same cards.
        Day = DayMember,
        Week = WeekMember,
        Month = MothMember,
        Quarter = QuarterMember,
        HalfYear = HalfYearMember,
        Year = OneYearMember,
        TwoYear = TwoYearMember,
        ThreeYear = ThreeYearMember,
        FiftyYear = FiftyYearMember,
    }
}
