/*
 * Holds member statistics plus record metadata: counts are doubles, the current balance is a
 * decimal, ids are longs and audit fields are strings. Every property uses the same guarded
 * setter, which returns when the incoming value equals the stored one and otherwise stores it,
 * then passes its own name to OnPropertyChanged from BaseModel, so only real changes are
 * announced. The equality test is chosen per type: exact == for numbers, decimal.Equals for the
 * balance and ordinal comparison for text. These choices decide which assignments count as
 * changes.
 */
namespace MiveDor.Cashier.Model
{
    using MiveDor.Cashier.Infrastructure.Model;

    /// <summary>
    ///     会员统计模型.
    /// </summary>
    public class MemberStaticModel : BaseModel
    {
        /// <summary>
        /// Counts are stored as double, so a whole number such as 37 is held as 37.0 and compared
        /// exactly by the setters.
        /// </summary>
        private double _headcount;

        private double _monthNew;

        private double _storedValueCount;

        private double _activeMemberThisMonth;

        /// <summary>
        /// addedToday/todayNew and addedYesterday/yesterdayNew each have their own field; assigning
        /// one never changes or announces the other, so both must be set if both are shown.
        /// </summary>
        private double _addedToday;

        private double _addedYesterday;

        /// <summary>
        /// The four birthday counts are independent; nothing here checks that today's count fits
        /// inside this week's or this month's.
        /// </summary>
        private double _birthdayNextWeek;

        private double _birthdayThisMonth;

        private double _birthdayThisWeek;

        private double _birthdayToday;

        private string _createDate;

        private string _createUser;

        private decimal _currentBalance;

        private long _id;

        private string _memo;

        private string _modifyDate;

        private string _modifyUser;

        private long _tenantId;

        private double _todayNew;

        private double _yesterdayNew;

        /// <summary>
        ///     今日合计会员数-连锁内所有会员数
        /// </summary>
        public double headcount
        {
            get { return _headcount; }
            set
            {
                // Exact double comparison has two edge cases: 0.0 and -0.0 compare equal, so
                // switching between them is silent, while NaN never equals itself, so assigning
                // NaN raises a notification every time.
                if (_headcount == value)
                    return;
                _headcount = value;
                // Storing before notifying lets a handler read headcount and get the new value.
                OnPropertyChanged(nameof(headcount));
            }
        }

        /// <summary>
        ///     本月新增会员数
        /// </summary>
        public double monthNew
        {
            get { return _monthNew; }
            set
            {
                // monthNew is independent of headcount; the model does not derive one from the
                // other or check that the monthly figure fits inside the total.
                if (_monthNew == value)
                    return;
                _monthNew = value;
                OnPropertyChanged(nameof(monthNew));
            }
        }

        /// <summary>
        ///     其实现在也没有什么储值。储值数量-应该是会员余额小于0的数量
        /// </summary>
        public double storedValueCount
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
        ///     活跃会员数-本月销售记录次数大于或等于 2 的会员数 本月活跃会员数
        /// </summary>
        public double activeMemberThisMonth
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
        ///     今日新增会员数
        /// </summary>
        public double addedToday
        {
            get { return _addedToday; }
            set
            {
                if (_addedToday == value)
                    return;
                _addedToday = value;
                OnPropertyChanged(nameof(addedToday));
            }
        }

        /// <summary>
        ///     昨日新增会员数
        /// </summary>
        public double addedYesterday
        {
            get { return _addedYesterday; }
            set
            {
                if (_addedYesterday == value)
                    return;
                _addedYesterday = value;
                OnPropertyChanged(nameof(addedYesterday));
            }
        }

        /// <summary>
        ///     下周生日会员数
        /// </summary>
        public double birthdayNextWeek
        {
            get { return _birthdayNextWeek; }
            set
            {
                if (_birthdayNextWeek == value)
                    return;
                _birthdayNextWeek = value;
                OnPropertyChanged(nameof(birthdayNextWeek));

            }
        }

        /// <summary>
        ///     本月生日会员数
        /// </summary>
        public double birthdayThisMonth
        {
            get { return _birthdayThisMonth; }
            set
            {
                if (_birthdayThisMonth == value)
                    return;
                _birthdayThisMonth = value;
                OnPropertyChanged(nameof(birthdayThisMonth));
            }
        }

        /// <summary>
        ///     本周生日会员数
        /// </summary>
        public double birthdayThisWeek
        {
            get { return _birthdayThisWeek; }
            set
            {
                if (_birthdayThisWeek == value)
                    return;
                _birthdayThisWeek = value;
                OnPropertyChanged(nameof(birthdayThisWeek));
            }
        }

        /// <summary>
        ///     今日生日会员数
        /// </summary>
        public double birthdayToday
        {
            get { return _birthdayToday; }
            set
            {
                if (_birthdayToday == value)
                    return;
                _birthdayToday = value;
                OnPropertyChanged(nameof(birthdayToday));
            }
        }

        public string createDate
        {
            get { return _createDate; }
            set
            {
                // Ordinal comparison is case-sensitive and treats two nulls as equal but null and
                // empty as different: changing "abc" to "ABC" raises, null to null does not, and
                // null to empty does.
                if (string.Equals(_createDate, value, System.StringComparison.Ordinal))
                    return;
                _createDate = value;
                OnPropertyChanged(nameof(createDate));
            }
        }

        public string createUser
        {
            get { return _createUser; }
            set
            {
                if (string.Equals(_createUser, value, System.StringComparison.Ordinal))
                    return;
                _createUser = value;
                OnPropertyChanged(nameof(createUser));
            }
        }

        /// <summary>
        ///     当前余额-储值会员余额
        /// </summary>
        public decimal currentBalance
        {
            get { return _currentBalance; }
            set
            {
                // decimal.Equals ignores trailing zeros: with 100.5 stored, assigning 100.50
                // returns here and the stored value keeps its original scale.
                if (decimal.Equals(_currentBalance, value))
                    return;
                _currentBalance = value;
                OnPropertyChanged(nameof(currentBalance));
            }
        }

        public long id
        {
            get { return _id; }
            set
            {
                // Ids compare exactly, so setting the same id again, for example when a payload is
                // re-applied, raises nothing.
                if (_id == value)
                    return;
                _id = value;
                OnPropertyChanged(nameof(id));
            }
        }

        public string memo
        {
            get { return _memo; }
            set
            {
                // memo uses the same ordinal guard as the other text fields, so only an exact
                // character-by-character change is announced.
                if (string.Equals(_memo, value, System.StringComparison.Ordinal))
                    return;
                _memo = value;
                OnPropertyChanged(nameof(memo));
            }
        }

        public string modifyDate
        {
            get { return _modifyDate; }
            set
            {
                if (string.Equals(_modifyDate, value, System.StringComparison.Ordinal))
                    return;
                _modifyDate = value;
                OnPropertyChanged(nameof(modifyDate));
            }
        }

        public string modifyUser
        {
            get { return _modifyUser; }
            set
            {
                if (string.Equals(_modifyUser, value, System.StringComparison.Ordinal))
                    return;
                _modifyUser = value;
                OnPropertyChanged(nameof(modifyUser));
            }
        }

        public long tenantId
        {
            get { return _tenantId; }
            set
            {
                // tenantId follows the same guard as id; a default instance holds 0 until it is
                // set.
                if (_tenantId == value)
                    return;
                _tenantId = value;
                OnPropertyChanged(nameof(tenantId));
            }
        }

        /// <summary>
        ///     今日新会员-今日增长会员数 今日新会员
        /// </summary>
        public double todayNew
        {
            get { return _todayNew; }
            set
            {
                // Like every other counter, todayNew starts at 0, so assigning 0 to a fresh
                // instance is silent.
                if (_todayNew == value)
                    return;
                _todayNew = value;
                OnPropertyChanged(nameof(todayNew));
            }
        }

        /// <summary>
        ///     昨日新会员-昨日增长会员数 昨日新会员
        /// </summary>
        public double yesterdayNew
        {
            get { return _yesterdayNew; }
            set
            {
                if (_yesterdayNew == value)
                    return;
                _yesterdayNew = value;
                OnPropertyChanged(nameof(yesterdayNew));
            }
        }
    }
}
