/*
 * Drives the cashier's whole-order price panel, which has three modes: setting a new total ("1"),
 * subtracting a fixed amount ("2") and applying a percentage discount ("3"). Switching a mode on
 * either navigates to a dedicated view under the 中餐版 business version or rewrites the shared
 * input's placeholder and tip texts. Each input setter checks its value against
 * _originReceivableMoney, which OnNavigatedTo rebuilds, and updates DiscountAmount as the user
 * types. InputEnter removes the coupon and runs the chosen mode, which cancels rounding, records
 * the discount on DiscountSharing and OrderViewModel, publishes a PreferentialItem and then leaves
 * through Return.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Client.Business.Order;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels.Pay.Home;
using MiveDor.Cashier.Client.Views.Pay.Home;
using MiveDor.Cashier.Client.Views.Pay.Operate;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.BusinessOrder;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Home;
using MiveDor.Cashier.Model.Enum;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Operate
{
    public class ChangePriceViewModel : MiveDorViewModelBase, INavigationAware
    {
        private string title = "改价";
        private string placeholder = "请输入改价后金额";
        private string postTipContent = "整单减免";
        private string prefixTipContent = "￥";
        /// <summary>
        /// Receivable amount before any order preferential items. OnNavigatedTo sets it to
        /// ReceivableMoney plus the Money of every preferential item, and each input setter uses it
        /// as both base and upper bound.
        /// </summary>
        private decimal _originReceivableMoney;
        private bool isWholeOrderChangePrice;
        private bool isLumpSumRemission;
        private bool isWholeOrderDiscounted;
        private string alterPrice;
        private string reducePrice;
        /// <summary>
        /// The meaning depends on the mode. In price-change mode it is the amount taken off (origin
        /// 100, new price 80 gives 20). In remission and discount modes it is the amount left to
        /// receive (origin 100, remission 30 gives 70; discount 80 gives 80).
        /// </summary>
        private decimal discountAmount;
        private string discount;
        /// <summary>
        /// Backing field for ChangePriceType. SetPageTextInfo changes it, and its default "1"
        /// matches the initial texts in the fields above.
        /// </summary>
        public string changePriceType = "1";

        private DelegateCommand<string> inputEnterCommand;
        private DelegateCommand returnCommand;
        private DelegateCommand<string> inputDiscountCommand;
        private DelegateCommand closeCommand;
        private readonly PayHomeViewModel _payHomeViewModel;
        private readonly NavManager _navManager;
        private MorePayViewModel _morePayViewModel;
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// Receivable captured by InputEnter just before the coupon is deleted.
        /// </summary>
        private decimal _currentRecMoney;

        public bool IsWholeOrderChangePrice
        {
            get => isWholeOrderChangePrice;
            // Only switching to true resets this mode's input and changes the page; switching to
            // false just stores the flag and recalculates DiscountAmount.
            set
            {
                if (isWholeOrderChangePrice == value)
                {
                    return;
                }

                if (value)
                {
                    AlterPrice = string.Empty;

                    if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.中餐版)
                    {
                        SwitchPage<WholeOrderChangePriceView>();
                    }
                    else
                    {
                        SetPageTextInfo("1");
                    }
                }
                SetProperty(ref isWholeOrderChangePrice, value);
                // SetDiscountAmount runs after the flag is stored, so it sees the new mode state.
                SetDiscountAmount();
            }
        }

        public bool IsLumpSumRemission
        {
            get => isLumpSumRemission;
            set
            {
                if (isLumpSumRemission == value)
                {
                    return;
                }

                if (value)
                {
                    ReducePrice = string.Empty;

                    if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.中餐版)
                    {
                        SwitchPage<LumpSumRemissionView>();
                    }
                    else
                    {
                        SetPageTextInfo("2");
                    }
                }


                SetProperty(ref isLumpSumRemission, value);
                // With this flag now true and Discount blank, SetDiscountAmount sets
                // DiscountAmount to the full origin, which is the after-remission total before
                // anything is entered.
                SetDiscountAmount();
            }
        }

        public bool IsWholeOrderDiscounted
        {
            get => isWholeOrderDiscounted;
            set
            {
                if (isWholeOrderDiscounted == value)
                {
                    return;
                }

                if (value)
                {
                    Discount = string.Empty;

                    if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.中餐版)
                    {
                        SwitchPage<WholeOrderDiscountedView>();
                    }
                    else
                    {
                        SetPageTextInfo("3");
                    }
                }


                SetProperty(ref isWholeOrderDiscounted, value);
                SetDiscountAmount();
            }
        }

        public string AlterPrice
        {
            get => alterPrice;
            set
            {
                if (string.Equals(alterPrice, value, StringComparison.Ordinal))
                {
                    return;
                }

                // Values above the origin are dropped, so the field keeps its old text but
                // IsCanConfirm is still raised. With origin 100, "80" gives DiscountAmount 20,
                // "120" changes nothing, and zero or negative input sets DiscountAmount to the
                // whole origin.
                var price = value.ToDecimal(0);
                if (price <= _originReceivableMoney)
                {
                    DiscountAmount = price <= 0 ? _originReceivableMoney : _originReceivableMoney - value.ToDecimal(0);
                    SetProperty(ref alterPrice, value);
                }

                OnPropertyChanged("IsCanConfirm");
            }
        }

        public string ReducePrice
        {
            get => reducePrice;
            set
            {
                if (string.Equals(reducePrice, value, StringComparison.Ordinal))
                {
                    return;
                }

                // Uses the same bound as AlterPrice, but DiscountAmount becomes the amount left
                // after the reduction: origin 100 and "30" give 70.
                var price = value.ToDecimal(0);
                if (price <= _originReceivableMoney)
                {
                    DiscountAmount = price <= 0 ? _originReceivableMoney : _originReceivableMoney - price;
                    SetProperty(ref reducePrice, value);
                }

                OnPropertyChanged("IsCanConfirm");
            }
        }

        public decimal DiscountAmount
        {
            get => discountAmount;
            set
            {
                if (decimal.Equals(discountAmount, value))
                {
                    return;
                }

                SetProperty(ref discountAmount, value);
                OnPropertyChanged("IsCanConfirm");
            }
        }

        public string Discount
        {
            get => discount;
            set
            {
                if (string.Equals(discount, value, StringComparison.Ordinal))
                {
                    return;
                }

                var price = value.ToDecimal(0);

                // Only values from 0 up to but not including 100 are accepted, read as a
                // percentage of the origin. The result is rounded to two places with Math.Round's
                // default banker's rounding, so origin 88.88 and "80" give 71.104, stored as
                // 71.10.
                if (!(price < 0 || price >= 100))
                {
                    DiscountAmount = price >= 0 ? Math.Round((_originReceivableMoney * price) / 100, 2) : _payHomeViewModel.ReceivableMoney;
                    SetProperty(ref discount, value);
                }

                OnPropertyChanged("IsCanConfirm");
            }
        }

        public string Title
        {
            get => title;
            set
            {
                if (string.Equals(title, value, StringComparison.Ordinal))
                {
                    return;
                }

                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string Placeholder
        {
            get => placeholder;
            set
            {
                if (string.Equals(placeholder, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref placeholder, value);
            }
        }

        public string PostTipContent
        {
            get => postTipContent;
            set
            {
                if (string.Equals(postTipContent, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref postTipContent, value);
            }
        }

        public string PrefixTipContent
        {
            get => prefixTipContent;
            set
            {
                if (string.Equals(prefixTipContent, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref prefixTipContent, value);
            }
        }

        public string ChangePriceType
        {
            get => changePriceType;
            set
            {
                if (string.Equals(changePriceType, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref changePriceType, value);
            }
        }

        #region Command

        /// <summary>
        /// Each command is created on first access and cached in its field.
        /// </summary>
        public ICommand InputEnterCommand => inputEnterCommand ?? (inputEnterCommand = new DelegateCommand<string>(InputEnter));
        public ICommand ReturnCommand => returnCommand ?? (returnCommand = new DelegateCommand(Return));
        /// <summary>
        /// Trailing percent signs are stripped, so "80%" and "80" set the same Discount.
        /// </summary>
        public ICommand InputDiscountCommand => inputDiscountCommand ?? (inputDiscountCommand = new DelegateCommand<string>(s => Discount = s.TrimEnd('%')));
        public ICommand CloseCommand => closeCommand ?? (closeCommand = new DelegateCommand(Close));

        #endregion Command

        public ChangePriceViewModel(NavManager navManager, PayHomeViewModel payHomeViewModel, MorePayViewModel morePayViewModel, IEventAggregator eventAggregator) : base()
        {
            _navManager = navManager;
            _payHomeViewModel = payHomeViewModel;
            _morePayViewModel = morePayViewModel;
            _eventAggregator = eventAggregator;
            // _originReceivableMoney is still zero here, so the setter checks this value against
            // zero. OnNavigatedTo sets the real base later.
            AlterPrice = payHomeViewModel.ReceivableMoney.ToString();
        }

        /// <summary>
        /// 页面跳转
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void SwitchPage<T>() where T: class
        {
            // Navigation into the TabHome region happens only for the 中餐版 business version.
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.中餐版)
            {
                _navManager.RequestNavigate<T>("TabHome", null, startRegionManager: false);
            }
        }

        /// <summary>
        /// 设置页面文字
        /// </summary>
        /// <param name="type">
        /// 1改价 2减免 3折扣
        /// </param>
        private void SetPageTextInfo(string type)
        {
            // ChangePriceType tells the view which mode is active. The tip texts follow what
            // DiscountAmount means in each mode: the amount off for "1", the amount left for "2"
            // and "3".
            ChangePriceType = type;
            switch (type)
            {
                case "1":
                    Placeholder = "请输入改价后金额";
                    PostTipContent = "整单减免";
                    PrefixTipContent = "￥";
                    break;
                case "2":
                    Placeholder = "请输入减免金额";
                    PostTipContent = "减后应收";
                    PrefixTipContent = "-￥";
                    break;
                case "3":
                    Placeholder = "如打八折请输入80";
                    PostTipContent = "减后应收";
                    PrefixTipContent = "%";
                    break;
                default:
                    Placeholder = "请输入改价后金额";
                    PostTipContent = "整单减免";
                    PrefixTipContent = "￥";
                    break;
            }

            // Once the new mode's texts are in place, a FocusChanged message is published on
            // FreshChangePriceMessageEvent through the container-resolved event aggregator.
            GlobalContainer.Resolve<IEventAggregator>().GetEvent<FreshChangePriceMessageEvent>().Publish(new MessageBase(MessageOpType.FocusChanged));
        }

        /// <summary>
        /// 确认改价操作
        /// </summary>
        /// <param name="type"></param>
        private void InputEnter(string type)
        {
            // A null or empty type does nothing. Any other type, including an unknown one, still
            // deletes the coupon before the switch falls through.
            if (type.IsNullOrEmpty())
            {
                return;
            }

            _currentRecMoney = _payHomeViewModel.ReceivableMoney;
            _payHomeViewModel.DeleteCoupon();

            switch (type)
            {
                case "1":
                    WholeOrderPriceDdjustment();
                    break;
                case "2":
                    ReductionAmount();
                    break;
                case "3":
                    WholeOrderDiscount();
                    break;
                default:
                    break;
            }
        }

        private void SetDiscountAmount()
        {
            // A non-blank Discount keeps its computed result. Otherwise remission mode starts at
            // the full origin, with nothing subtracted yet, and the other modes start at zero.
            if (!string.IsNullOrWhiteSpace(Discount))
            {
                return;
            }

            if (IsLumpSumRemission)
            {
                DiscountAmount = _originReceivableMoney;
                return;
            }

            DiscountAmount = 0M;
        }

        /// <summary>
        /// 返回
        /// </summary>
        private void Return()
        {
            // Clearing the three inputs runs their setters, which recompute DiscountAmount from
            // the empty text.
            AlterPrice = string.Empty;
            ReducePrice = string.Empty;
            Discount = string.Empty;

            // Under 中餐版 this goes back to PayTypeTabView in the PayHome region; other versions
            // close the mask host instead.
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.中餐版)
            {
                _navManager.RequestNavigate<PayTypeTabView>("PayHome", null, startRegionManager: false);
            }
            else
            {
                Close();
            }

            // In both cases FocusChanged is published on MainMessageEvent.
            GlobalContainer.Resolve<IEventAggregator>().GetEvent<MainMessageEvent>().Publish(new MessageBase(MessageOpType.FocusChanged));
        }

        /// <summary>
        /// 整单改价
        /// </summary>
        private void WholeOrderPriceDdjustment()
        {
            // The checks run in this order: non-empty, parseable, non-negative, and not above
            // PreWholePreferentialReceivableAmount. Each failure shows a toast and leaves the
            // order untouched.
            if (AlterPrice.IsNullOrEmpty())
            {
                ShowToast("请先输入改价金额");
                return;
            }

            if (!decimal.TryParse(AlterPrice, out var value))
            {
                ShowToast("整单改价值输入有误!");
                return;
            }

            if (value < 0)
            {
                ShowToast("整单改价值不能为负!");
                return;
            }

            if (value > OrderViewModel.Instance.PreWholePreferentialReceivableAmount)
            {
                ShowToast("金额不能大于应收金额");
                return;
            }

            // Rounding is cancelled before the amount is computed from ReceivableMoney.
            CancelRound();

            // This is recomputed from the current ReceivableMoney rather than the origin:
            // receivable 100 and AlterPrice "85" give 15. The DiscountObject records the new price
            // (85) as its Amount, while the order discount and the published item carry 15.
            DiscountAmount = _payHomeViewModel.ReceivableMoney - AlterPrice.ToDecimal(0);
            DiscountObject discountObject = new DiscountObject
            {
                Type = ManualWholePreferentialType.改价,
                Amount = value,
                PosWorker = _payHomeViewModel.Accreditor
            };
            DiscountSharing.Instance.AddDiscountByType(discountObject);
            OrderViewModel.Instance.AddOrderDiscount(PreferentialType.整单改价, DiscountAmount.ToDecimal(0));
            _payHomeViewModel.OrderPreferentialVM.UseChangePrice = true;

            PreferentialItem preferentialItem = new PreferentialItem
            {
                Title = "改价优惠",
                Money = DiscountAmount.ToDecimal(0),
                HasCoupon = false,
                IsWholeSale = true
            };

            _eventAggregator.GetEvent<UpdateDistinyEvent>().Publish(preferentialItem);
            Return();
        }

        /// <summary>
        /// 整单减免
        /// </summary>
        private void ReductionAmount()
        {
            // Same validation chain as the price change, with the input read as the amount to take
            // off.
            if (ReducePrice.IsNullOrEmpty())
            {
                ShowToast("请先输入减免金额");
                return;
            }

            if (!decimal.TryParse(ReducePrice, out var value))
            {
                ShowToast("整单减免输入有误!");
                return;
            }

            if (value < 0)
            {
                ShowToast("整单减免输入不能为负!");
                return;
            }

            if (value > OrderViewModel.Instance.PreWholePreferentialReceivableAmount)
            {
                ShowToast("减免金额不能大于应收金额");
                return;
            }

            CancelRound();

            // DiscountAmount holds the after-remission total here, so origin minus it gives back
            // the reduction: origin 100 and input "30" give DiscountAmount 70, so ReducePrice is
            // "30". Assigning through the setter recomputes DiscountAmount from the new text.
            ReducePrice = (_originReceivableMoney - DiscountAmount).ToString();
            // The DiscountObject's Amount is the after-remission total (70 in the example), while
            // the order discount and the published item use the reduction (30).
            DiscountObject discountObject = new DiscountObject()
            {
                Type = ManualWholePreferentialType.整单改价,
                Amount = DiscountAmount.ToDecimal(0),
                PosWorker = _payHomeViewModel.Accreditor
            };
            DiscountSharing.Instance.AddDiscountByType(discountObject);
            OrderViewModel.Instance.AddOrderDiscount(PreferentialType.整单减免,
                ReducePrice.ToDecimal(0));
            _payHomeViewModel.OrderPreferentialVM.UseChangePrice = true;

            PreferentialItem preferentialItem = new PreferentialItem
            {
                Title = "改价优惠",
                Money = ReducePrice.ToDecimal(0),
                HasCoupon = false,
                IsWholeSale = true
            };

            _eventAggregator.GetEvent<UpdateDistinyEvent>().Publish(preferentialItem);
            Return();
        }

        /// <summary>
        /// 整单折扣
        /// </summary>
        private void WholeOrderDiscount()
        {
            // Only emptiness is checked here; the Discount setter already limits the value to 0 up
            // to but not including 100.
            if (Discount.IsNullOrEmpty())
            {
                ShowToast("请先输入折扣");
                return;
            }

            CancelRound();

            // DiscountAmount is the after-discount total, so money is the amount taken off: origin
            // 100 and "80" give DiscountAmount 80 and money 20.
            var money = _originReceivableMoney - DiscountAmount;
            // DiscountRate carries the entered percentage converted with ToInt(0).
            DiscountObject discountObject = new DiscountObject()
            {
                Type = ManualWholePreferentialType.折扣,
                Amount = DiscountAmount,
                PosWorker = _payHomeViewModel.Accreditor,
                DiscountRate = Discount.ToInt(0)
            };
            DiscountSharing.Instance.AddDiscountByType(discountObject);
            OrderViewModel.Instance.AddOrderDiscount(PreferentialType.整单折扣,
                money);
            _payHomeViewModel.OrderPreferentialVM.UseChangePrice = true;

            PreferentialItem preferentialItem = new PreferentialItem
            {
                Title = "改价优惠",
                Money = money,
                HasCoupon = false,
                IsWholeSale = true
            };

            _eventAggregator.GetEvent<UpdateDistinyEvent>().Publish(preferentialItem);
            Return();
        }

        /// <summary>
        /// 取消抹零
        /// </summary>
        private void CancelRound()
        {
            // Each rounding option that is on is run through its own command before any
            // change-price amount is computed or recorded.
            if (_payHomeViewModel.OrderPreferentialVM.UseRoundFen)
            {
                _payHomeViewModel.OrderPreferentialVM.RoundFenCmd.Execute();
            }

            if (_payHomeViewModel.OrderPreferentialVM.UseRoundJiao)
            {
                _payHomeViewModel.OrderPreferentialVM.RoundJiaoCmd.Execute();
            }
        }

        private void Close()
        {
            // Closes whatever is shown in the MaskHost mask.
            _navManager.CloseMask("MaskHost");
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Selecting price-change mode here runs before _originReceivableMoney is recomputed,
            // so its input reset and DiscountAmount update use the previous base. If the flag is
            // already true, nothing happens.
            if (navigationContext.Parameters.GetValue<bool>("ChangePriceIni"))
            {
                IsWholeOrderChangePrice = true;
            }
            _originReceivableMoney=_payHomeViewModel.ReceivableMoney;    
            if (_payHomeViewModel.OrderPreferentialVM.PreferentialItems.Any())
            {
                // Every preferential item's Money is added back, so the base is the amount before
                // order discounts: receivable 90 with items worth 10 gives 100.
                _originReceivableMoney += _payHomeViewModel.OrderPreferentialVM.PreferentialItems.Sum(o => o.Money);
            }
            // With no AlterPrice text, the displayed amount starts at zero.
            if (string.IsNullOrWhiteSpace(AlterPrice))
            {
                DiscountAmount = 0M;
            }

            // IsChangePrice stays true while this view is active, and OnNavigatedFrom clears it.
            _payHomeViewModel.IsChangePrice = true;
            
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.快餐版)
            {
                // Only the 快餐版 business version gets the focus message on arrival.
                _eventAggregator.GetEvent<FreshChangePriceMessageEvent>().Publish(new MessageBase(MessageOpType.FocusChanged));
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance for every navigation to the view.
            // Field values therefore carry over between visits, apart from what OnNavigatedTo and
            // OnNavigatedFrom reset.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Leaving resets the flag and the displayed amount but keeps the mode flags and the
            // entered texts.
            _payHomeViewModel.IsChangePrice = false;
            DiscountAmount = 0M;
        }
    }
}
