/*
 * Holds four long member counts and a decimal profit amount. Each has a setter that skips
 * unchanged values and otherwise stores the value before passing the property name to
 * OnPropertyChanged from BaseModel.
 */
namespace MiveDor.Cashier.Model
{
    using MiveDor.Cashier.Infrastructure.Model;

    /// <summary>
    /// 接收服务器端传递过来的会员统计数据
    /// </summary>
    public class MemberStaticData : BaseModel
    {
        /// <summary>
        /// Fields start at zero, and the setters' guard means assigning 0 to a fresh instance
        /// raises no notification.
        /// </summary>
        private long _headcount;

        private long _monthNew;

        private long _storedValueCount;

        private long _activeMemberThisMonth;

        private decimal _profitAmount;
        /// <summary>
        /// 会员人数
        /// </summary>
        public long headcount
        {
            get { return _headcount; }
            set
            {
                // long values compare exactly, so only a real change in the count reaches the
                // notification.
                if (_headcount == value)
                    return;
                _headcount = value;
                OnPropertyChanged(nameof(headcount));
            }
        }

        /// <summary>
        /// 本月成为新会员人数
        /// </summary>
        public long monthNew
        {
            get { return _monthNew; }
            set
            {
                if (_monthNew == value)
                    return;
                _monthNew = value;
                OnPropertyChanged(nameof(monthNew));
            }
        }

        /// <summary>
        /// 储值会员人数
        /// </summary>
        public long storedValueCount
        {
            get { return _storedValueCount; }
            set
            {
                if (_storedValueCount == value)
                    return;
                _storedValueCount = value;
                OnPropertyChanged(nameof(storedValueCount));
            }
        }

        /// <summary>
        /// 本月活跃会员数
        /// </summary>
        public long activeMemberThisMonth
        {
            get { return _activeMemberThisMonth; }
            set
            {
                if (_activeMemberThisMonth == value)
                    return;
                _activeMemberThisMonth = value;
                OnPropertyChanged(nameof(activeMemberThisMonth));
            }
        }

        /// <summary>
        /// 会员利润
        /// </summary>
        public decimal profitAmount
        {
            get { return _profitAmount; }
            set
            {
                // decimal.Equals ignores scale: with 12.5 stored, assigning 12.50 returns here,
                // raises nothing and keeps the old 12.5 representation, while 12.51 would be
                // stored and announced.
                if (decimal.Equals(_profitAmount, value))
                    return;
                _profitAmount = value;
                OnPropertyChanged(nameof(profitAmount));
            }
        }
    }

}
