/*
 * Runs a merge payment from the context's payment lines. It puts the first member-payment line at
 * the front, then adds every line whose type is neither the excluded type argument nor member
 * payment, in the order they appear. A member line is charged through IMemberPay against the
 * current whole order, and each other line goes to IMergeOfflinePay, which records it on
 * MorePayViewModel. If the member charge fails, a toast shows its message and the method stops
 * before any offline line or the success callback runs.
 */
using Prism.Ioc;
using Prism.Logging;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.Pay.Item;
using MiveDor.Cashier.Client.ViewModels.Pay.Home;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Interfaces.MergePay;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Merge
{
    public class MergePay : IExecuteMergePay
    {
        private readonly PayCommandManager _commandManager;
        private readonly MorePayViewModel _morePayViewModel;
        private readonly IMergeOfflinePay _mergeOfflinePay;
        private readonly Mask.NavManager _navManager;
        private readonly IMemberPay _memberPay;

        #region construct
        public MergePay(PayCommandManager commandManager, MorePayViewModel morePayViewModel, IMergeOfflinePay mergeOfflinePay,
            Mask.NavManager navManager, IMemberPay memberPay)
        {
            _commandManager = commandManager;
            _morePayViewModel = morePayViewModel;

            _mergeOfflinePay = mergeOfflinePay;
            _navManager = navManager;
            _memberPay = memberPay;
        }
        #endregion

        /// <summary>
        /// 执行合并支付
        /// </summary>
        public async void ExecuteMergePayAsync(MergePayContext mergePayContext, MiveDorPaymentMethod type, Action  successCallback)
        {
            var miveDorPosPayModes = mergePayContext.MiveDorPosPayModes;
            var selectedMemberInfo = mergePayContext.MemberInfo;
            if (miveDorPosPayModes == null)
                return;

            // 将会员支付记录加到最前面
            var temp= new List<MiveDorPosPayMode>();
            // Only the first member-payment line is used. Any further member lines are dropped,
            // because the filter below excludes member payment.
            var memberModel = miveDorPosPayModes.FirstOrDefault(p => p.MiveDorPayType == MiveDorPaymentMethod.MemberPayment);
            if (memberModel!=null)
            {
                temp.Add(memberModel);
            }
            // Lines whose type equals the type argument are skipped entirely. For example, with
            // type QRCode, a QR code line is neither charged nor recorded here.
            temp.AddRange(miveDorPosPayModes.Where(p => p.MiveDorPayType != type && p.MiveDorPayType != MiveDorPaymentMethod.MemberPayment));
            foreach (var item in temp)
            {

                if (item.MiveDorPayType == MiveDorPaymentMethod.MemberPayment)
                {
                    // 会员支付
                    var entire = OrderViewModel.Instance.CurrentEntireOrder;

                    // The member charge is awaited before any offline line is processed, so a
                    // failure leaves no offline records appended.
                    var (memberResult, memberMessage) = await _memberPay.MemberPayAsync(entire, item.MergeReceivableMoney);
                    if (memberResult == false)
                    {
                        Toast.Show(memberMessage, MessageBoxImage.None);
                        return;
                    }
                }
                else
                {
                    _mergeOfflinePay.ProcessPayment(item);
                }
            }
            // Reached only after every line in the list was handled without a member failure.
            successCallback?.Invoke();
        }
    }
}
