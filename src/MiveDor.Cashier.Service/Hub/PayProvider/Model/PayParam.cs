/*
 * Carries one payment request from the cashier to a channel: the payment code, the merchant trade
 * number, the amount, the order items, and the shop, cashier and till identifiers. Subject and
 * both fen amounts are computed from other properties on every read, so they always reflect the
 * values set at that moment. PosId is also what PayApiBase.AddTerminalSmart uses to derive the
 * local terminal number.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Service.Hub.PayProvider.Model
{
    public class PayParam
    {
        /// <summary>
        /// 付款码
        /// </summary>
        public string AuthCode { get; set; }

        /// <summary>
        /// 商户支付唯一号
        /// </summary>
        public string MerchantTradeNo { get; set; }

        /// <summary>
        /// Holds only the caller's own subject text; the public Subject getter adds the prefix.
        /// </summary>
        private string _subject;

        /// <summary>
        /// 主题，格式：门店号_收银员号_收银台号_主题
        /// </summary>
        public string Subject
        {
            get
            {
                // Prefixes the subject with the shop, cashier and till numbers joined by
                // underscores. For example, ShopNo "S01", UserNo "U7", PosNo "P2" and subject
                // "Lunch" give "S01_U7_P2_Lunch". A null part becomes empty, so a missing PosNo
                // gives "S01_U7__Lunch".
                return ShopNo + "_" + UserNo + "_" + PosNo + "_" + _subject;
            }
            set
            {
                _subject = value;
            }
        }

        public OnlinePaymentMethodType PaymentMethod { get; set; }

        /// <summary>
        /// 金额，元
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 金额，分
        /// </summary>
        public int AmountInFen
        {
            // Recomputed from Amount through DecimalUtils.Yuan2FenInt on every read, with no
            // stored copy.
            get { return DecimalUtils.Yuan2FenInt(Amount); }
        }

        /// <summary>
        /// 金额，分，文本
        /// </summary>
        public string AmountInFenString
        {
            // The same value as AmountInFen, as decimal text for request fields that take strings.
            get { return AmountInFen.ToString(); }
        }

        public string Ip { get; set; }

        public string DeviceId { get; set; }
        
        /// <summary>
        /// 支付超时时间，单位：秒，默认60秒
        /// </summary>
        public int Timeout { get; set; } = 60;

        public List<PosOrderItem> OrderItems { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>
        public TradeOrderType OrderType { get; set; }

        /// <summary>
        /// 订单时间
        /// </summary>
        public DateTime OrderTime { get; set; }

        /// <summary>
        /// 门店号
        /// </summary>
        public string ShopNo { get; set; }

        /// <summary>
        /// 收银员号
        /// </summary>
        public string UserNo { get; set; }

        /// <summary>
        /// 收银台号
        /// </summary>
        public string PosNo { get; set; }

        /// <summary>
        /// 收银台id
        /// </summary>
        public long PosId { get; set; }

        /// <summary>
        /// 交易发起地经度
        /// </summary>
        public decimal Longitude { get; set; }

        /// <summary>
        /// 交易发起地纬度
        /// </summary>
        public decimal Latitude { get; set; }
    }
}
