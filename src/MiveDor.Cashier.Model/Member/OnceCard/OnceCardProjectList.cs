/*
 * Plain record for one service inside a limited-use card, without change notifications. Some
 * setters build display text from other fields at the moment they run, so assignment order
 * matters: set itemName before buyNumber, and buyNumber before surplusNumber. The static
 * ExchangedCountAction is shared by all instances and fires on every tmpNumber write.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Model;
using System;

namespace MiveDor.Cashier.Model.Member.OnceCard
{
    /// <summary>
    /// 限次卡列表
    /// </summary>
    public class OnceCardProjectList
    {
        /// <summary>
        /// 限次卡数量改变调用
        /// </summary>
        public static Action ExchangedCountAction;

        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }

        public string itemName { get; set; }

        private int _buyNumber;
        /// <summary>
        /// 可兑次数
        /// </summary>
        public int buyNumber
        {
            get
            {
                return _buyNumber;
            }
            set
            {
                // There is no unchanged check. Every write rebuilds buyNumberStr from the current
                // itemName, so for an item named Wash, 3 gives Wash X 3次 and 0 gives Wash X 不限次数.
                _buyNumber = value;
                if (value == 0)
                {
                    buyNumberStr = itemName + " X 不限次数";
                }
                else
                {
                    buyNumberStr = itemName + " X " + value.ToStringEx() + "次";
                }
            }
        }
        /// <summary>
        /// 显示 
        /// </summary>
        public string buyNumberStr
        {
            get;
            set;
        }
        /// <summary>
        /// 期效天数   0长期
        /// </summary>
        public int duration { get; set; }
        public string id { get; set; }
        public string itemNo { get; set; }
        public string memo { get; set; }
        private decimal _salePrice;
        public decimal salePrice
        {
            get
            {
                return _salePrice;
            }
            set
            {
                // Rounded half-to-even to two places on every write, with no change check.
                _salePrice = Math.Round(value, 2);
            }
        }
        /// <summary>
        /// 显示用 剩余次数
        /// </summary>
        public string StrsurplusNumber { get; set; }
        private string _surplusNumber;
        /// <summary>
        /// 剩余次数
        /// </summary>
        public string surplusNumber
        {
            get
            {
                return _surplusNumber;
            }
            set
            {
                _surplusNumber = value;
                // The unlimited text appears only when the remaining count converts to 0 through
                // ToIntEx and buyNumber is also 0. Otherwise the raw string is embedded as is, so
                // 5 gives 剩余5次.
                if (_surplusNumber.ToIntEx() == 0 && buyNumber == 0)
                {
                    StrsurplusNumber = "不限次数";
                }
                else
                {
                    StrsurplusNumber = "剩余" + _surplusNumber + "次";
                }
            }
        }
        public int tenantId { get; set; }
        /// <summary>
        /// 使用过的次数
        /// </summary>
        public int useNumber { get; set; }

        private int _tmpNumber;
        /// <summary>
        /// 临时数量
        /// </summary>
        public int tmpNumber
        {
            get
            {
                return _tmpNumber;
            }
            set
            {
                // The shared callback fires on every write, even when the value is unchanged.
                _tmpNumber = value;
                ExchangedCountAction?.Invoke();
            }
        }
    }
}
