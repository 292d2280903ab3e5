/*
 * Holds the state a coupon-selection view binds to: the member being served, that member's
 * coupons, the coupons already used, the coupon picked, a flag for coupons entered by hand, and
 * the whole order. Each property stores its value and raises a change notification under its own
 * name only when the new value differs, so bindings refresh only on real changes. The class runs
 * no logic of its own, and callers fill and read these properties.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Member;
using MemberModel = MiveDor.Cashier.Model.MemberModel;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class CouponSelectViewModel : MiveDorViewModelBase
    {
        private QueryMemberModel _currentMember;
        public QueryMemberModel CurrentMember
        {
            get { return _currentMember; }
            set
            {
                if (Equals(_currentMember, value)) return;
                _currentMember = value;
                OnPropertyChanged(nameof(CurrentMember));
            }
        }

        private MemberModel.MemberCouponItem _selectedCoupon;
        public MemberModel.MemberCouponItem SelectedCoupon
        {
            get { return _selectedCoupon; }
            set
            {
                if (Equals(_selectedCoupon, value)) return;
                _selectedCoupon = value;
                OnPropertyChanged(nameof(SelectedCoupon));
            }
        }

        private List<MemberModel.MemberCouponItem> _usedcoupons;
        public List<MemberModel.MemberCouponItem> UsedCoupons
        {
            get { return _usedcoupons; }
            set
            {
                // List<T> does not override Equals, so this compares list objects, not their
                // contents. Adding items to the same list raises no notification, and only
                // assigning a different list refreshes bindings.
                if (Equals(_usedcoupons, value)) return;
                _usedcoupons = value;
                OnPropertyChanged(nameof(UsedCoupons));
            }
        }

        private List<MemberModel.MemberCouponItem> _memberCoupons;
        public List<MemberModel.MemberCouponItem> MemberCoupons
        {
            get { return _memberCoupons; }
            set
            {
                // Like UsedCoupons, this notifies only when a different list instance is assigned.
                if (Equals(_memberCoupons, value)) return;
                _memberCoupons = value;
                OnPropertyChanged(nameof(MemberCoupons));
            }
        }

        private bool _useinputcoupons;
        public bool UseInputCoupons
        {
            get { return _useinputcoupons; }
            set
            {
                if (_useinputcoupons == value) return;
                _useinputcoupons = value;
                OnPropertyChanged(nameof(UseInputCoupons));
            }
        }

        private EntireOrder _currentEntireOrder;
        public EntireOrder CurrentEntireOrder
        {
            get { return _currentEntireOrder; }
            set
            {
                if (Equals(_currentEntireOrder, value)) return;
                _currentEntireOrder = value;
                OnPropertyChanged(nameof(CurrentEntireOrder));
            }
        }

        public CouponSelectViewModel() : base()
        {

        }
    }
}
