/*
 * Holds six integer member statistics, each behind a private field. Each setter returns early when
 * the new value equals the stored one; otherwise it stores the value and passes the property's
 * name to OnPropertyChanged inherited from BaseModel. Because every setter follows this guard,
 * assigning the same number again produces no extra notification, so a refresh that reloads
 * unchanged totals stays silent.
 */
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    public class MemberStaticBigData : BaseModel
    {
        /// <summary>
        /// The backing fields are written only by their matching setters here, which keeps every
        /// change on the notification path.
        /// </summary>
        private int _activeMemberCount;
        private int _memberCount;
        private int _mlRechargeCount;
        private int _monthOfAddCount;
        private int _rechargeBalanceAmount;
        private int _yearOfAddCount;

        /// <summary>
        ///     活跃会员数
        /// </summary>
        public int activeMemberCount
        {
            get { return _activeMemberCount; }
            set
            {
                // This is an exact int comparison: a refresh that sets 5 after 5 returns here and
                // raises nothing, while 5 then 6 raises once.
                if (_activeMemberCount == value)
                    return;
                _activeMemberCount = value;
                // The field is assigned first, so a listener that reads activeMemberCount during
                // the notification already sees the new value; nameof keeps the string in step if
                // the property is renamed.
                OnPropertyChanged(nameof(activeMemberCount));
            }
        }


        /// <summary>
        ///     会员数
        /// </summary>
        public int memberCount
        {
            get { return _memberCount; }
            set
            {
                if (_memberCount == value)
                    return;
                _memberCount = value;
                OnPropertyChanged(nameof(memberCount));
            }
        }


        /// <summary>
        ///     储值数
        /// </summary>
        public int mlRechargeCount
        {
            get { return _mlRechargeCount; }
            set
            {
                if (_mlRechargeCount == value)
                    return;
                _mlRechargeCount = value;
                OnPropertyChanged(nameof(mlRechargeCount));
            }
        }


        /// <summary>
        ///     本月新增
        /// </summary>
        public int monthOfAddCount
        {
            get { return _monthOfAddCount; }
            set
            {
                if (_monthOfAddCount == value)
                    return;
                _monthOfAddCount = value;
                OnPropertyChanged(nameof(monthOfAddCount));
            }
        }


        /// <summary>
        ///     会员充值余额
        /// </summary>
        public int rechargeBalanceAmount
        {
            get { return _rechargeBalanceAmount; }
            set
            {
                if (_rechargeBalanceAmount == value)
                    return;
                _rechargeBalanceAmount = value;
                OnPropertyChanged(nameof(rechargeBalanceAmount));

            }
        }


        /// <summary>
        ///     今年新增
        /// </summary>
        public int yearOfAddCount
        {
            get { return _yearOfAddCount; }
            set
            {
                if (_yearOfAddCount == value)
                    return;
                _yearOfAddCount = value;
                OnPropertyChanged(nameof(yearOfAddCount));
            }
        }
    }
}
