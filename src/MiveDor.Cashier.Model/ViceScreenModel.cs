/*
 * Bindable state holding order totals (receivable, paid, original and discount amounts), an item
 * quantity, and details of a member. Amount fields are kept as already formatted text, while the
 * quantity is a decimal. Every setter returns early on an equal value; otherwise it stores the
 * value and passes the matching ModelPropertyNames key to OnPropertyChanged.
 */
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    public class ViceScreenModel : BaseModel
    {
        /// <summary>
        /// The four money strings start as "0.00", so a fresh instance shows zero amounts; the
        /// member fields start as null and totalQuantity as 0.
        /// </summary>
        private string _totalRecivableAmount = "0.00";
        private string _RecivableAmount = "0.00";
        private string _totalOriAmount = "0.00";
        private decimal _totalQuantity;
        private string _totalDiscountAmount = "0.00";
        private string _memberName;
        private string _levelName;
        private string _days;
        private string _totalBalanceAmount;
        private string _totalBalancePoint;
        private string _phone;
        private string _pointAmount;
        private bool _isPlusMember;

        /// <summary>
        /// 应收金额
        /// </summary>
        public string totalRecivableAmount
        {
            get { return _totalRecivableAmount; }
            set
            {
                // Text is compared ordinally, so changing "0.00" to "0.0" or "0" counts as a
                // change and triggers OnPropertyChanged although the amount is the same. Callers
                // that format consistently avoid these extra calls.
                if (string.Equals(_totalRecivableAmount, value, System.StringComparison.Ordinal))
                    return;
                _totalRecivableAmount = value;
                OnPropertyChanged(ModelPropertyNames.totalRecivableAmount);
            }
        }

        /// <summary>
        ///实收金额
        /// </summary>
        public string RecivableAmount
        {
            get { return _RecivableAmount; }
            set
            {
                if (string.Equals(_RecivableAmount, value, System.StringComparison.Ordinal))
                    return;
                _RecivableAmount = value;
                OnPropertyChanged(ModelPropertyNames.RecivableAmount);
            }
        }

        /// <summary>
        /// 总原价
        /// </summary>
        public string totalOriAmount
        {
            get { return _totalOriAmount; }
            set
            {
                if (string.Equals(_totalOriAmount, value, System.StringComparison.Ordinal))
                    return;
                _totalOriAmount = value;
                OnPropertyChanged(ModelPropertyNames.totalOriAmount);
            }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal totalQuantity
        {
            get { return _totalQuantity; }
            set
            {
                // totalQuantity is compared numerically instead, so 2m followed by 2.0m is no
                // change: the field keeps 2m and nothing is raised.
                if (decimal.Equals(_totalQuantity, value))
                    return;
                _totalQuantity = value;
                OnPropertyChanged(ModelPropertyNames.totalQuantity);

            }
        }

        /// <summary>
        /// 总折扣
        /// </summary>
        public string totalDiscountAmount
        {
            get
            {
                return _totalDiscountAmount;
            }
            set
            {
                if (string.Equals(_totalDiscountAmount, value, System.StringComparison.Ordinal)) return;
                _totalDiscountAmount = value;
                OnPropertyChanged(ModelPropertyNames.totalDiscountAmount);
            }
        }
        /// <summary>
        /// 会员名字
        /// </summary>
        public string memberName
        {
            get
            {
                return _memberName;
            }
            set
            {
                // Clearing a member by assigning null differs from assigning "", since ordinal
                // equality treats them as distinct; switching between the two triggers a call each
                // time.
                if (string.Equals(_memberName, value, System.StringComparison.Ordinal)) return;
                _memberName = value;
                OnPropertyChanged(ModelPropertyNames.memberName);
            }
        }
        /// <summary>
        /// 会员等级
        /// </summary>
        public string levelName
        {
            get
            {
                return _levelName;
            }
            set
            {
                if (string.Equals(_levelName, value, System.StringComparison.Ordinal)) return;
                _levelName = value;
                OnPropertyChanged(ModelPropertyNames.levelName);
            }
        }
        /// <summary>
        /// 会员天数
        /// </summary>
        public string days
        {
            get
            {
                return _days;
            }
            set
            {
                // days is text too, so "7" and "07" count as different values.
                if (string.Equals(_days, value, System.StringComparison.Ordinal)) return;
                _days = value;
                OnPropertyChanged(ModelPropertyNames.days);
            }
        }
        /// <summary>
        /// 会员总金额
        /// </summary>
        public string totalBalanceAmount
        {
            get
            {
                return _totalBalanceAmount;
            }
            set
            {
                // Balance and points are stored as text with no parsing, so a value like "abc" is
                // accepted as readily as "12.50".
                if (string.Equals(_totalBalanceAmount, value, System.StringComparison.Ordinal)) return;
                _totalBalanceAmount = value;
                OnPropertyChanged(ModelPropertyNames.totalBalanceAmount);
            }
        }
        /// <summary>
        /// 会员积分
        /// </summary>
        public string totalBalancePoint
        {
            get
            {
                return _totalBalancePoint;
            }
            set
            {
                if (string.Equals(_totalBalancePoint, value, System.StringComparison.Ordinal)) return;
                _totalBalancePoint = value;
                OnPropertyChanged(ModelPropertyNames.totalBalancePoint);
            }
        }
        /// <summary>
        /// 会员手机号
        /// </summary>
        public string phone
        {
            get
            {
                return _phone;
            }
            set
            {
                if (string.Equals(_phone, value, System.StringComparison.Ordinal)) return;
                _phone = value;
                OnPropertyChanged(ModelPropertyNames.phone);
            }
        }
        /// <summary>
        /// 积分换算金额
        /// </summary>
        public string pointAmount
        {
            get
            {
                return _pointAmount;
            }
            set
            {
                // pointAmount is not derived from totalBalancePoint here; the two are set
                // independently and can disagree.
                if (string.Equals(_pointAmount, value, System.StringComparison.Ordinal)) return;
                _pointAmount = value;
                OnPropertyChanged(ModelPropertyNames.pointAmount);
            }
        }
        /// <summary>
        /// 是否会员
        /// </summary>
        public bool isPlusMember
        {
            get
            {
                return _isPlusMember;
            }
            set
            {
                // isPlusMember starts false and is independent of memberName, so a named member
                // can read as false until this flag is set.
                if (_isPlusMember == value) return;
                _isPlusMember = value;
                OnPropertyChanged(ModelPropertyNames.isPlusMember);
            }
        }



    }
}
