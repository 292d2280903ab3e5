using MiveDor.Cashier.Model.Product;

namespace MiveDor.Cashier.Service.Hub.Ai.Model
{
    /// <summary>
    /// For FromMatched marks, pass the MatchId of the AiMatchResult whose product is being
    /// confirmed.
    /// </summary>
    public class AiMarkParam
    {
        /// <summary>
        /// 如果MarkType=FromMatched，这里即匹配时返回的MatchId
        /// </summary>
        public string MatchId { get; set; }
        /// <summary>
        /// 最终被选择中的商品
        /// </summary>
        public AiProduct Product { get; set; }
        /// <summary>
        /// 标记类型
        /// </summary>
        public AiMarkType MarkType { get; set; }
    }
}
