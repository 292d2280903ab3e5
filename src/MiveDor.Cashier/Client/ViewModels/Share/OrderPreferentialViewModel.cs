/*
 * Handles the order-level discount actions on the pay screen: whole-order price change, Jiao and
 * Fen rounding, and coupons, each exposed as a bindable command. Every action works through three
 * shared stores. The receivable amount lives on the PayHomeViewModel resolved from the container,
 * the order discounts live on the OrderViewModel singleton, and the manual discount records live
 * on the DiscountSharing singleton, so the three must be kept in step. Applying a rounding
 * overwrites the receivable with the rounded figure, while cancelling adds the order's recorded
 * discount back to the receivable before deleting it. The UseChangePrice, UseRoundJiao and
 * UseRoundFen flags make each button a toggle, and DeleteCoupon is the shared undo path that also
 * refreshes the discount total shown on the pay screen.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Prism.Commands;
using Prism.Events;
using MiveDor.Cashier.Client.Business;
using MiveDor.Cashier.Client.Business.Order;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views.Pay.Conpon;
using MiveDor.Cashier.Client.Views.Pay.Operate;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.BusinessOrder;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Home;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.UI.View.Extensions;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Client.ViewModels.Pay.Home;

namespace MiveDor.Cashier.Client.ViewModels.Share
{
    /// <summary>
    /// Raises PropertyChanged itself rather than deriving from a Prism base class.
    /// </summary>
    public class OrderPreferentialViewModel : INotifyPropertyChanged
    {
        private readonly IOperationCheck _operationCheck;
        /// <summary>
        /// Amount taken off by Jiao rounding, also written by AutoRoundMoney in either mode. It is
        /// reset to 0 whenever Jiao rounding is cancelled.
        /// </summary>
        private decimal _moLinMoney;

        /// <summary>
        /// Amount taken off by Fen rounding. It is reset to 0 whenever Fen rounding is cancelled.
        /// </summary>
        private decimal _moFenMoney;

        /// <summary>
        /// Starts as an empty collection, so Any, Find and Count work before anything is assigned.
        /// This class never adds entries; it only looks them up by their IsWholeSale, IsRoundJiao
        /// and IsRoundFen flags and removes them in DeleteCoupon.
        /// </summary>
        private ObservableCollection<PreferentialItem> _preferentialItems = new ObservableCollection<PreferentialItem>();
        /// <summary>
        /// The four command fields are assigned once in the constructor, and the private setters
        /// stop outside code from replacing them.
        /// </summary>
        private DelegateCommand _changePriceCmd;

        private DelegateCommand _roundJiaoCmd;

        private DelegateCommand _roundFenCmd;

        private DelegateCommand _showConponsCmd;

        /// <summary>
        /// Shortcut key texts exist only for binding; nothing in this class reads or writes them.
        /// </summary>
        private string _changePriceShortcutKey;

        private string _moJiaoShortcutKey;

        private string _moFenShortcutKey;

        private string _couponShortcutKey;

        /// <summary>
        /// When true, the next press of the matching button cancels instead of applying.
        /// UseChangePrice is never set to true inside this class.
        /// </summary>
        private bool _useChangePrice;

        /// <summary>
        /// The two command handlers keep this flag and UseRoundFen from both being true: Jiao
        /// cancels Fen first, and Fen refuses while Jiao is active.
        /// </summary>
        private bool _useRoundJiao;

        private bool _useRoundFen;

        private readonly NavManager _navManager;
        /// <summary>
        /// The container is used to resolve PayHomeViewModel on every access rather than holding a
        /// reference to it.
        /// </summary>
        private readonly IContainerProvider _containerProvider;
        private readonly IRoundValidate _roundValidate;
        private readonly IEventAggregator _eventAggregator;
        private readonly IRegionManager _regionManager;

        public decimal MoLinMoney
        {
            get
			{
				return this._moLinMoney;
			}
            // The equality check means writing the same value again raises no PropertyChanged
            // event; every setter in the class follows this pattern.
            set
			{
				if (decimal.Equals(this._moLinMoney, value))
				{
					return;
				}
				this._moLinMoney = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(MoLinMoney)));
			}
        }

        public decimal MoFenMoney
        {
            get
			{
				return this._moFenMoney;
			}
            set
			{
				if (decimal.Equals(this._moFenMoney, value))
				{
					return;
				}
				this._moFenMoney = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(MoFenMoney)));
			}
        }

        public ObservableCollection<PreferentialItem> PreferentialItems
        {
            get
			{
				return this._preferentialItems;
			}
            set
			{
				if (object.Equals(this._preferentialItems, value))
				{
					return;
				}
				this._preferentialItems = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(PreferentialItems)));
			}
        }

        public DelegateCommand ChangePriceCmd
        {
            get
			{
				return this._changePriceCmd;
			}
            private set
			{
                if (object.Equals(this._changePriceCmd, value))
                {
                    return;
                }
                this._changePriceCmd = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(ChangePriceCmd)));
            }
        }

        public DelegateCommand RoundJiaoCmd
        {
            get
			{
				return this._roundJiaoCmd;
			}
            private set
			{
				if (object.Equals(this._roundJiaoCmd, value))
				{
					return;
				}
				this._roundJiaoCmd = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(RoundJiaoCmd)));
			}
        }

        public DelegateCommand RoundFenCmd
        {
            get
			{
				return this._roundFenCmd;
			}
            private set
			{
                if (object.Equals(this._roundFenCmd, value))
                {
                    return;
                }
                this._roundFenCmd = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(RoundFenCmd)));
            }
        }

        public DelegateCommand ShowConponsCmd
        {
            get
			{
				return this._showConponsCmd;
			}
			private set
			{
                if (object.Equals(this._showConponsCmd, value))
                {
                    return;
                }
                this._showConponsCmd = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(ShowConponsCmd)));
            }
        }

        public string ChangePriceShortcutKey
        {
            get
			{
				return this._changePriceShortcutKey;
			}
            set
			{
				// Ordinal comparison, so keys that differ only in case count as a change and raise
				// the event.
				if (string.Equals(this._changePriceShortcutKey, value, StringComparison.Ordinal))
				{
					return;
				}
				this._changePriceShortcutKey = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(ChangePriceShortcutKey)));
			}
        }

        public string MoJiaoShortcutKey
        {
            get
			{
				return this._moJiaoShortcutKey;
			}
            set
			{
				if (string.Equals(this._moJiaoShortcutKey, value, StringComparison.Ordinal))
				{
					return;
				}
				this._moJiaoShortcutKey = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(MoJiaoShortcutKey)));
			}
        }

        public string MoFenShortcutKey
        {
            get
			{
				return this._moFenShortcutKey;
			}
            set
			{
				if (string.Equals(this._moFenShortcutKey, value, StringComparison.Ordinal))
				{
					return;
				}
				this._moFenShortcutKey = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(MoFenShortcutKey)));
			}
        }

        public string CouponShortcutKey
        {
            get
			{
				return this._couponShortcutKey;
			}
            set
			{
				if (string.Equals(this._couponShortcutKey, value, StringComparison.Ordinal))
				{
					return;
				}
				this._couponShortcutKey = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(CouponShortcutKey)));
			}
        }

        public bool UseChangePrice
        {
            get
			{
				return this._useChangePrice;
			}
			set
			{
                if (this._useChangePrice == value)
                {
                    return;
                }
                this._useChangePrice = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(UseChangePrice)));
            }
        }

        public bool UseRoundJiao
        {
            get
			{
				return this._useRoundJiao;
			}
            set
			{
                if (this._useRoundJiao == value)
                {
                    return;
                }
                this._useRoundJiao = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(UseRoundJiao)));
            }
        }

        public bool UseRoundFen
        {
            get
			{
				return this._useRoundFen;
			}
            set
			{
				if (this._useRoundFen == value)
				{
					return;
				}
				this._useRoundFen = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(UseRoundFen)));
			}
        }

        /// <summary>
        /// The commands are created here, so all four are non-null for the whole lifetime of the
        /// view model.
        /// </summary>
        public OrderPreferentialViewModel(IContainerProvider containerProvider, IRoundValidate roundValidate, IEventAggregator eventAggregator, IRegionManager regionManager, NavManager navManager, IOperationCheck operationCheck)
        {
            _containerProvider = containerProvider;
            _roundValidate = roundValidate;
            _eventAggregator = eventAggregator;
            _regionManager = regionManager;

            ChangePriceCmd = new DelegateCommand(ExecuteChangePriceCmd);
            RoundJiaoCmd = new DelegateCommand(ExecuteRoundJiaoCmd);
            RoundFenCmd = new DelegateCommand(ExecuteRoundFenCmd);
            ShowConponsCmd = new DelegateCommand(ExecuteShowConponsCmd);

            _navManager = navManager;
            _operationCheck = operationCheck;
        }

        /// <summary>
        /// 执行整单改价
        /// </summary>
        private void ExecuteChangePriceCmd()
        {
            // Closes the fresh-weight right pay view first, as every command in this class does.
            CloseRightPayEvent();
            // Blocks the action only when there is nothing to pay and also nothing to undo. With a
            // receivable of 0 but existing entries, the press still goes through, so an applied
            // discount can be cancelled.
            if (GetReceivableAmount() <= 0 && !PreferentialItems.Any())
            {
                SetChangeTipText("应收金额大于0才能改价");
                return;
            }

            // Second press cancels. CancelOrderPreferential restores the receivable, then
            // DeleteCoupon removes the whole-sale entry and runs CancelOrderPreferential once more
            // for it. If there is no such entry, DeleteCoupon returns at once.
            if (UseChangePrice)
            {
                CancelOrderPreferential();
                DeleteCoupon(PreferentialItems.Find(p => p.IsWholeSale));
            }
            else
            {
                // Retail opens ChangePriceView in the PayHome region; any other business version
                // opens the fresh-weight view in MaskHost.
                if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.Retail)
                {
                    RetailChangePrice();
                }
                else
                {
                    FreshWeightChangePrice();
                }
            }
        }

        /// <summary>
        /// 生鲜秤 整单改价
        /// </summary>
        private void FreshWeightChangePrice()
        {
            // Sends the same ChangePriceIni parameter as RetailChangePrice; only the view type and
            // the region differ.
            var navigationParameters = new NavigationParameters { { "ChangePriceIni", true } };
            _navManager.RequestNavigate<FreshChangePriceMainView>("MaskHost", navigationParameters, false);
        }

        /// <summary>
        /// 零售 整单改价
        /// </summary>
        private void RetailChangePrice()
        {
            var navigationParameters = new NavigationParameters { { "ChangePriceIni", true } };
            _navManager.RequestNavigate<ChangePriceView>("PayHome", navigationParameters, false);
        }

        /// <summary>
        /// Undoes the rebate, reduce and change-price discounts in all three stores and clears the
        /// UseChangePrice flag.
        /// </summary>
        private void CancelOrderPreferential()
        {
            UseChangePrice = false;
            // Removes the DiscountSharing records for the three manual whole-order kinds.
            DiscountSharing.Instance.RemoveDiscountByType(ManualWholePreferentialType.改价优惠);
            DiscountSharing.Instance.RemoveDiscountByType(ManualWholePreferentialType.折扣优惠);
            DiscountSharing.Instance.RemoveDiscountByType(ManualWholePreferentialType.让价优惠);

            var removePosPayTypes = new System.Collections.Generic.List<PreferentialType>
            {
                PreferentialType.OrderRebateDiscount,
                PreferentialType.OrderReduceDiscount,
                PreferentialType.ChangePriceDiscount
            };
            var payPayHomeViewModel = _containerProvider.Resolve<PayHomeViewModel>();
            // Adds back what the order has recorded for these three types; for example, a
            // receivable of 85 with 15 recorded becomes 100. The amount is read while the
            // discounts are still on the order, before the deletes below.
            decimal receivableMoney = GetReceivableAmount() + OrderViewModel.Instance.GetDisCountAmount(removePosPayTypes);
            UpdateReceivableAmount(receivableMoney);

            OrderViewModel.Instance.DeleteDisCount(PreferentialType.OrderRebateDiscount);
            OrderViewModel.Instance.DeleteDisCount(PreferentialType.OrderReduceDiscount);
            OrderViewModel.Instance.DeleteDisCount(PreferentialType.ChangePriceDiscount);
        }

        /// <summary>
        /// 执行抹零抹角
        /// </summary>
        private void ExecuteRoundJiaoCmd()
        {
            CloseRightPayEvent();

            // The receivable is normalised by PriceHelper.RoundAmount before it is validated and
            // rounded.
            var amount = PriceHelper.RoundAmount(GetReceivableAmount());
            //如果之前抹过抹角，本次调用抹角按钮是取消
            if (UseRoundJiao)
            {
                // Cancel path. DeleteCoupon on the Jiao entry restores the receivable from the
                // order's ErasionJiaoDiscount and removes its DiscountSharing record.
                UseRoundJiao = false;
                MoLinMoney = 0;
                DeleteCoupon(PreferentialItems.Find(p => p.IsRoundJiao));
                return;
            }

            //如果之前抹过抹分，本次调用抹角按钮是取消抹分，抹分需要重新计算
            if (UseRoundFen)
            {
                // An active Fen rounding is replaced. It is undone first and the amount is
                // recomputed from the restored receivable, so Jiao rounding applies to the
                // unrounded figure and not on top of the Fen result.
                UseRoundFen = false;
                MoFenMoney = 0;
                DeleteCoupon(PreferentialItems.Find(p => p.IsRoundFen));
                amount = PriceHelper.RoundAmount(GetReceivableAmount());
            }

            //校验是否可以进行抹角
            var jiaoCheck = _roundValidate.RoundValidate(RoundType.Jiao, amount);
            // Item1 says whether rounding is allowed, and Item2 carries the tip text, which is
            // shown without checking for blank.
            if (!jiaoCheck.Item1)//不能抹角
            {
                SetRoundJiaoText(jiaoCheck.Item2);
                return;
            }
            Tuple<decimal, decimal> tuple = Tuple.Create<decimal, decimal>(0, 0);
            // The configured MaLingType picks the half variant. In either case Item1 of the result
            // becomes the new receivable and Item2 is the amount taken off.
            if (GlobalObject.SaleConfig.MaLingType == RoundType.JiaoHalf)
            {
                tuple = MaLing.MaLingJiaoHalf(amount);
            }
            else
            {
                tuple = MaLing.MaLingJiao(amount);
            }

            // MoLinMoney is written before the zero check. A result with nothing to take off
            // leaves it at 0 with the flag still false, and no discount is recorded.
            MoLinMoney = tuple.Item2;
            if (tuple.Item2 == 0)
            {
                return;
            }
            //抹角
            UseRoundJiao = true;
            // The discount is recorded before the receivable changes, so SetOrderRoundAmount logs
            // the receivable as it stood before rounding. RoundType.Jiao is passed even in the
            // half mode, and SetOrderRoundAmount maps both to the same discount type.
            SetOrderRoundAmount(RoundType.Jiao, MoLinMoney);
            UpdateReceivableAmount(tuple.Item1);
        }

        /// <summary>
        /// 执行抹分
        /// </summary>
        private void ExecuteRoundFenCmd()
        {
            CloseRightPayEvent();

            var amount = PriceHelper.RoundAmount(GetReceivableAmount());

            //如果之前抹过抹分，本次调用抹分按钮是取消
            if (UseRoundFen)
            {
                // Cancel path, mirroring the Jiao cancel through DeleteCoupon on the Fen entry.
                UseRoundFen = false;
                MoFenMoney = 0;
                DeleteCoupon(PreferentialItems.Find(p => p.IsRoundFen));
                return;
            }

            //如果之前抹过抹角，本次调用抹分按钮，展示提示，不可以抹分
            if (UseRoundJiao)
            {
                // Fen rounding is refused while Jiao rounding is active; only the Jiao command
                // switches from one mode to the other.
                SetRundFenText("已抹角，无法抹分");
                return;
            }

            //校验是否可以进行抹分
            var fenCheck = _roundValidate.RoundValidate(RoundType.Fen, amount);
            if (!fenCheck.Item1)//不能抹分
            {
                // Unlike the Jiao path, a blank tip is not passed on to the pay screen.
                if (!string.IsNullOrWhiteSpace(fenCheck.Item2))
                {
                    SetRundFenText(fenCheck.Item2);
                }
                return;
            }

            //抹分
            var tuple = MaLing.MaLingFen(amount);

            // There is no zero check here, so the flag, the order discount and the DiscountSharing
            // record are set even when Item2 is 0.
            UseRoundFen = true;
            MoFenMoney = tuple.Item2;
            SetOrderRoundAmount(RoundType.Fen, MoFenMoney);
            UpdateReceivableAmount(tuple.Item1);
        }

        /// <summary>
        /// 执行优惠券
        /// </summary>
        private void ExecuteShowConponsCmd()
        {
            // The offline-function check runs before the pay view is closed or the dialog is
            // created.
            _operationCheck.OfflineFuncCheck();

            CloseRightPayEvent();
            // A new coupon dialog is created on each press. The key-sound message is published
            // only after the dialog call returns.
            var wnd = new ConponsMainView();
            wnd.ShowDialogTopmostMask();
            _eventAggregator.GetEvent<MainMessageEvent>()
                .Publish(new MessageBase(Model.Enum.MessageOpType.KeySound));
        }

        /// <summary>
        /// 优惠券删除 逻辑
        /// </summary>
        public void DeleteCoupon(PreferentialItem couponSingleItem)
        {
            // Null is accepted because callers pass the result of PreferentialItems.Find straight
            // in.
            if (couponSingleItem == null)
            {
                return;
            }

            var payPayHomeViewModel = _containerProvider.Resolve<PayHomeViewModel>();
            // Only the first matching flag is handled, in this order, so each entry is undone as
            // one kind only. An entry with none of the flags and a blank CouponCode is just
            // removed from the list.
            if (couponSingleItem.IsWholeSale)
            {
                UseChangePrice = false;
                CancelOrderPreferential();
            }
            else if (couponSingleItem.IsRoundJiao)
            {
                UseRoundJiao = false;
                MoLinMoney = 0;
                // Adds the order's Jiao discount back to the receivable and deletes it from the
                // order; the DiscountSharing record is removed next.
                ResetOrderRoundAmount(PreferentialType.ErasionJiaoDiscount);
                DiscountSharing.Instance.RemoveDiscountByType(ManualWholePreferentialType.抹角优惠);
            }
            else if (couponSingleItem.IsRoundFen)
            {
                UseRoundFen = false;
                MoFenMoney = 0;
                ResetOrderRoundAmount(PreferentialType.ErasionFenDiscount);
                DiscountSharing.Instance.RemoveDiscountByType(ManualWholePreferentialType.抹分优惠);
            }
            else if (!string.IsNullOrWhiteSpace(couponSingleItem.CouponCode))
            {
                DiscountSharing.Instance.RemoveDiscountByType(ManualWholePreferentialType.优惠券);
                // Uses the same read-then-delete order as elsewhere: a receivable of 90 with a 10
                // coupon discount becomes 100.
                decimal amountMoney = GetReceivableAmount() + OrderViewModel.Instance.GetDisCountAmount(PreferentialType.CouponDiscount);
                UpdateReceivableAmount(amountMoney);
                OrderViewModel.Instance.DeleteDisCount(PreferentialType.CouponDiscount);
                // Detaches the coupon from the current order, so the order no longer carries it.
                OrderViewModel.Instance.CurrentEntireOrder.CouponItem = null;
            }
            // The Contains check makes removing an entry that is already gone a no-op.
            if (PreferentialItems.Contains(couponSingleItem))
            {
                PreferentialItems.Remove(couponSingleItem);
            }
            //清空优惠积分数据
            if (PreferentialItems.Count == 0)
            {
                // With no entries left, the total is zeroed and the discount popup is closed.
                payPayHomeViewModel.DiscountAmount = 0;
                payPayHomeViewModel.DisCountPopIsOpen = false;
                return;
            }
            // Otherwise the total is the sum of the remaining entries; for example, entries of 5
            // and 0.3 give 5.3.
            payPayHomeViewModel.DiscountAmount = PreferentialItems.Sum(x => x.Money);
        }

        public void ResetOrderRoundAmount(PreferentialType type)
        {
            // Undoes one order discount type: a receivable of 99 with 0.5 recorded becomes 99.5,
            // then the discount is deleted from the order. It leaves the flags and DiscountSharing
            // untouched; DeleteCoupon handles those.
            var amount = GetReceivableAmount() + OrderViewModel.Instance.GetDisCountAmount(type);
            UpdateReceivableAmount(amount);
            OrderViewModel.Instance.DeleteDisCount(type);
        }

        /// <summary>
        /// 抹屏幕数字时自动改分抹角
        /// </summary>
        /// <param name="amount"></param>
        public void AutoRoundMoney(decimal amount)
        {
            // Re-applies whichever rounding is active to a new amount. Nothing happens when
            // neither flag is set.
            amount = PriceHelper.RoundAmount(amount);
            //如果使用了抹分或者抹角功能
            if (UseRoundJiao || UseRoundFen)
            {
                var mailingResult = Tuple.Create<decimal, decimal>(0, 0);
                if (GlobalObject.SaleConfig.MaLingType == RoundType.JiaoHalf)
                {
                    // Jiao wins if both flags are set. The configured half variant applies only to
                    // Jiao; Fen always uses MaLingFen.
                    mailingResult = UseRoundJiao ? MaLing.MaLingJiaoHalf(amount) : MaLing.MaLingFen(amount);
                }
                else
                {
                    mailingResult = UseRoundJiao ? MaLing.MaLingJiao(amount) : MaLing.MaLingFen(amount);
                }

                RoundType type = UseRoundJiao ? RoundType.Jiao : RoundType.Fen;
                // If the rounding leaves a receivable of 0, the existing discount and receivable
                // stay as they were.
                if (mailingResult.Item1 == 0)
                {
                    return;
                }

                //先重置之前的临时优惠
                OrderViewModel.Instance.DeleteDisCount(PreferentialType.ErasionJiaoDiscount);
                // Both rounding discounts are dropped from the order without adding them back,
                // because the receivable is overwritten with the new result below.
                OrderViewModel.Instance.DeleteDisCount(PreferentialType.ErasionFenDiscount);
                var mailingAmount = mailingResult.Item2;
                var receivableMoney = mailingResult.Item1;

                // The amount taken off goes into MoLinMoney in both modes; MoFenMoney is not
                // updated here.
                MoLinMoney = mailingAmount;
                // The order discount is recorded before the receivable is replaced, the same order
                // ExecuteRoundJiaoCmd uses.
                SetOrderRoundAmount(type, mailingAmount);
                UpdateReceivableAmount(receivableMoney);
            }
        }

        /// <summary>
        /// 设置抹零金额
        /// </summary>
        /// <param name="roundType"></param>
        /// <param name="money"></param>
        public void SetOrderRoundAmount(RoundType roundType, decimal money)
        {
            var payHomeViewModel = _containerProvider.Resolve<PayHomeViewModel>();
            // Jiao and JiaoHalf map to the Jiao discount type; every other round type maps to Fen.
            var type = roundType == RoundType.Jiao || roundType == RoundType.JiaoHalf ? PreferentialType.ErasionJiaoDiscount : PreferentialType.ErasionFenDiscount;
            OrderViewModel.Instance.AddOrderDiscount(type, money);

            // Only Fen, Jiao and JiaoHalf produce an entry whose title and flags agree. Any other
            // type gets the Jiao title with neither flag set.
            var item = new PreferentialItem
            {
                Title = roundType == RoundType.Fen ? "抹分优惠" : "抹角优惠",
                Money = money,
                HasCoupon = false,
                IsRoundFen = roundType == RoundType.Fen,
                IsRoundJiao = roundType == RoundType.Jiao || roundType == RoundType.JiaoHalf
            };
            payHomeViewModel.OnUpdateDistiny(item);

            var menType = roundType == RoundType.Fen
                ? ManualWholePreferentialType.抹分优惠
                : ManualWholePreferentialType.抹角优惠;
            // Amount is the receivable at call time. Every caller updates the receivable after
            // this call, so the amount logged is the figure before rounding. PosWorker comes from
            // the pay screen's Accreditor.
            var discount = new DiscountObject
            {
                Type = menType,
                Amount = GetReceivableAmount(),
                PosWorker = payHomeViewModel.Accreditor
            };
            DiscountSharing.Instance.AddDiscountByType(discount);
        }

        /// <summary>
        /// 获取当前应收金额
        /// </summary>
        /// <returns></returns>
        private decimal GetReceivableAmount()
        {
            // The receivable lives only on PayHomeViewModel; this class keeps no copy and reads it
            // fresh on every call.
            var payPayHomeViewModel = _containerProvider.Resolve<PayHomeViewModel>();
            return payPayHomeViewModel.ReceivableMoney;
        }

        /// <summary>
        /// 更新当前应收金额
        /// </summary>
        /// <param name="amount"></param>
        private void UpdateReceivableAmount(decimal amount)
        {
            var payPayHomeViewModel = _containerProvider.Resolve<PayHomeViewModel>();
            // Writing here is the only way this class changes what the customer owes.
            payPayHomeViewModel.ReceivableMoney = amount;
        }

        /// <summary>
        /// 设置改价提示文字
        /// </summary>
        /// <param name="text"></param>
        private void SetChangeTipText(string text)
        {
            // Tip texts are forwarded to the pay screen unchanged; the Jiao and Fen variants below
            // work the same way.
            var payPayHomeViewModel = _containerProvider.Resolve<PayHomeViewModel>();
            payPayHomeViewModel.SetChangeTipText(text);
        }

        /// <summary>
        /// 设置抹角提示文字
        /// </summary>
        /// <param name="text"></param>
        private void SetRoundJiaoText(string text)
        {
            var payPayHomeViewModel = _containerProvider.Resolve<PayHomeViewModel>();
            payPayHomeViewModel.SetRoundJiaoText(text);
        }

        /// <summary>
        /// 设置抹分提示文字
        /// </summary>
        /// <param name="text"></param>
        private void SetRundFenText(string text)
        {
            var payPayHomeViewModel = _containerProvider.Resolve<PayHomeViewModel>();
            payPayHomeViewModel.SetRundFenText(text);
        }

        /// <summary>
        /// 关闭支付右方视图事件
        /// </summary>
        private void CloseRightPayEvent()
        {
            // Only the FreshWeight version has a right pay view to close; for other versions this
            // does nothing.
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.FreshWeight)
            {
                _eventAggregator.GetEvent<FreshCloseRightPayViewEvent>().Publish();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the handler to a local first means a subscriber removed between the null
            // check and the call cannot cause a null reference.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler != null)
            {
                propertyChangedEventHandler.Invoke(this, eventArgs);
            }
        }
    }
}
