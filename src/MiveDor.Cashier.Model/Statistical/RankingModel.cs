namespace MiveDor.Cashier.Model.Statistical
{
    /// <summary>
    /// 销售排行的一行（显示用）
    /// </summary>
    public class RankingModel
    {
        /// <summary>
        /// 名次
        /// </summary>
        public int Ranking { get; set; }

        /// <summary>
        /// 商品或分类名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 销售金额
        /// </summary>
        public string Amount { get; set; }

        /// <summary>
        /// 销售数量或重量
        /// </summary>
        public string NumberOrWeight { get; set; }

        /// <summary>
        /// 金额占比
        /// </summary>
        public string ProportionOfAmount { get; set; }
    }
}
