/*
 * Plain data for one payment method: every scalar, including ids, timestamps and the pm* settings,
 * is a string, and payDetails holds PayDetailsItem rows. There is no notification or validation,
 * and payDetails stays null until it is assigned.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model
{
    public class PayModel
    {
        public string id
        {
            get;
            set;
        }
        public string tenantId
        {
            get;
            set;
        }
        public string createUser
        {
            get;
            set;
        }
        public string createDate
        {
            get;
            set;
        }
        public string modifyUser
        {
            get;
            set;
        }
        public string modifyDate
        {
            get;
            set;
        }
        /// <summary>
        /// PayDetailsItem rows carry their own masterId string; nothing here checks that it matches
        /// this object's id or masterId.
        /// </summary>
        public string masterId
        {
            get;
            set;
        }
        public string storeId
        {
            get;
            set;
        }
        /// <summary>
        /// pmSign and the pm* settings after it are free strings; which values mean what is decided
        /// by the code that reads them, not here.
        /// </summary>
        public string pmSign
        {
            get;
            set;
        }
        public string pmName
        {
            get;
            set;
        }
        /// <summary>
        /// 收银总额的判断根据
        /// </summary>
        public string pmReception
        {
            get;
            set;
        }
        /// <summary>
        /// 统计付款列表值总额判断根据
        /// </summary>
        public string pmBackstage
        {
            get;
            set;
        }
        /// <summary>
        /// y净收款的判断根据
        /// </summary>
        public string pmNetReceipts
        {
            get;
            set;
        }
        /// <summary>
        /// 会员积分和赠送相关按钮的判断根据
        /// </summary>
        public string pmIntegral
        {
            get;
            set;
        }
        /// <summary>
        /// 会员充值相关按钮的判断根据
        /// </summary>
        public string pmRecharge
        {
            get;
            set;
        }
        /// <summary>
        /// 付款明细
        /// </summary>
        public List<PayDetailsItem> payDetails { get; set; }
    }
}
