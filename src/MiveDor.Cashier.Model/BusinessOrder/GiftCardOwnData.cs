/*
 * Holds the gift-card items kept as a bundle's OwnData; the list starts null, since nothing here
 * initializes it.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.MemberModel;

namespace MiveDor.Cashier.Model.BusinessOrder
{
    public class GiftCardOwnData
    {
        /// <summary>
        /// 订单组 子项 礼品卡
        /// </summary>
        public List<GiftCardOrderItem> OrderItems { get; set; }
    }
}
