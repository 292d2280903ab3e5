using MiveDor.Cashier.Model.DbEntity;
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.BusinessOrder
{
    /// <summary>
    ///     订单组
    /// </summary>
    public class GenericOrderBundle<T> : GenericOrderBundleBasic<T>
    {
        /// <summary>
        /// 订单支付方式
        /// </summary>
        public List<GenericOrderPay> Pays { get; set; }
    }

    /// <summary>
    /// Bundle without payments: the order plus per-bundle data of type T.
    /// GenericOrderBundle&lt;T&gt; adds the Pays list.
    /// </summary>
    public class GenericOrderBundleBasic<T>
    {
        /// <summary>
        /// 订单主体
        /// </summary>
        public GenericOrder Order { get; set; }

        /// <summary>
        /// 订单组个性数据
        /// </summary>
        public T OwnData { get; set; }

    }
}
