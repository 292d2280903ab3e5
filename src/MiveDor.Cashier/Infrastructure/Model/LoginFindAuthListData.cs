/*
 * Login permission result: a list of resource strings plus a SpecialAuth object. Its two discount
 * rates are strings, so callers must parse them before doing arithmetic.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Infrastructure.Model
{
    public class LoginFindAuthListData
    {
        public List<string> resource_list { get; set; }
        /// <summary>
        /// 单品折
        /// 会值 discount
        /// </summary>
        public SpecialAuth function_list { get; set; }
    }
    public class SpecialAuth
    {
        /// <summary>
        /// 单品折万
        /// </summary>
        public string singleProductDiscountRate { get; set; }
        /// <summary>
        /// 充值折万
        /// </summary>
        public string rechargeDiscountRate { get; set; }
    }
}
