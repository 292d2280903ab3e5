using System.Collections.Generic;

namespace MiveDor.Cashier.Model.Member.OnceCard
{
    /// <summary>
    /// One page of card types from the server; the paging fields arrive as strings, so parse them
    /// before doing arithmetic.
    /// </summary>
    public class PurchaseOnceCardList
    {
        /// <summary>
        /// 返回列表数据
        /// </summary>
        public List<OnceCardBuyListModel> records { get; set; }
        /// <summary>
        /// 总条数
        /// </summary>
        public string total { get; set; }
        /// <summary>
        /// pageSize
        /// </summary>
        public string size { get; set; }
        /// <summary>
        /// 当前页号
        /// </summary>
        public string current { get; set; }
        /// <summary>
        /// 总页数
        /// </summary>
        public string pages { get; set; }
    }




}
