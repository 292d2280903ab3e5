/*
 * Returned by Match. MatchId is the SDK's identify ID as text, which Mark parses back to a long,
 * and MatchedProducts is empty rather than null on failure.
 */
using MiveDor.Cashier.Model.Product;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.Hub.Ai.Model
{
    public class AiMatchResult: EvdarenApiResult
    {
        /// <summary>
        /// 由AI自动生成的，匹配编号。在后续操作中，要使用到它！
        /// </summary>
        public string MatchId { get; set; }
        /// <summary>
        /// 匹配到的商品
        /// </summary>
        public List<AiProduct> MatchedProducts { get; set; }
    }
}
