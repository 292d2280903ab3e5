using Mapster;
using MiveDor.Cashier.Model.Common.Converter;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using System;
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.Pay
{
    /// <summary>
    /// 支付方式传递和使用的实体
    /// </summary>
    public class MiveDorPosPayMode : PosPayMode, ICloneable
    {
        /// <summary>
        /// 参加混合支付的金额
        /// </summary>
        public decimal MergeReceivableMoney { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public MiveDorPaymentMethod MiveDorPayType
        {
            get
            {
                // Computed from Pmsign on every read and has no setter. To change the method,
                // change Pmsign.
                return Pmsign.ConvertToPaymentMethod();
            }
        }

        public QueryMemberModel MemberInfo { get; set; }

        public  object Clone()
        {
            // Mapster's Adapt builds a new MiveDorPosPayMode from this one's properties. The
            // read-only MiveDorPayType is not copied and is recomputed from Pmsign on the copy.
            return this.Adapt<MiveDorPosPayMode>();
        }

    }

    /// <summary>
    ///混合支付统一结果上下文
    /// </summary>
    public class MergePayContext
    {
        public System.Collections.ObjectModel.ObservableCollection<Item.PayResultItem> PayItems { get; set; }

        public IList<MiveDorPosPayMode> MiveDorPosPayModes { get; set; }

        /// <summary>
        /// 核销会员
        /// </summary>
        public QueryMemberModel MemberInfo { get; set; }

        /// <summary>
        /// 本次交易的应收总金额
        /// </summary>
        public decimal TotalReceivableMoney { get; set; }

        /// <summary>
        /// 支付找零
        /// </summary>
        public decimal changeAmount { get; set; }
    }
}
