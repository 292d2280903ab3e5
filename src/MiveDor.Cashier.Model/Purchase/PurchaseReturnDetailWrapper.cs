/*
 * Wraps a purchase return detail in a data property. The detail holds a list of row items, and
 * each row is a bindable item whose Number setter notifies only when the value changes.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.Purchase
{
    public class PurchaseReturnDetailWrapper
    {
        /// <summary>
        /// This is null until it is assigned, so check it before reaching the list, which starts
        /// out empty rather than null.
        /// </summary>
        public PurchaseReturnDetail data { get; set; }
    }

    /// <summary>
    /// 采购退货单明细
    /// </summary>
    public class PurchaseReturnDetail
    {
        //列表
        public List<PurchaseReturnDetailListItem> PurchaseReturnDetailList = new List<PurchaseReturnDetailListItem>();
    }

    /// <summary>
    /// 采购退货单的一行商品，绑定到界面
    /// </summary>
    public class PurchaseReturnDetailListItem : NotifyPropertyChanged
    {
        private int _number;

        /// <summary>
        /// 行号
        /// </summary>
        public int Number
        {
            get { return _number; }
            set
            {
                if (_number == value)
                    return;
                _number = value;
                OnPropertyChanged();
            }
        }
    }
}
