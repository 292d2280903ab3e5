/*
 * Checks a member's balance before paying from it, at two strengths: PreValidate lets any positive
 * balance through, while Validate needs the whole amount covered. On a shortfall both show a
 * prompt built around a MorePayViewModel resolved from the container. A null member returns false
 * without any prompt.
 */
using Prism.Ioc;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.UI.View.Extensions;

namespace MiveDor.Cashier.Client.Business.Validate
{
    /// <summary>
    /// 会员余额支付前的校验：余额不足时提示充值
    /// </summary>
    public class MemberPayValidator : IMemberPayValidate
    {
        private readonly IContainerProvider _containerProvider;

        public MemberPayValidator(IContainerProvider containerProvider)
        {
            _containerProvider = containerProvider;
        }

        /// <summary>
        /// 进入会员支付前：会员有余额才能进入，可以只付一部分
        /// </summary>
        public bool PreValidate(QueryMemberModel member, decimal receivableAmount)
        {
            if (member == null)
                return false;

            // Example: a balance of 30 against 50 receivable passes here, because part can be paid
            // from the balance. A balance of 0 or less does not pass.
            if (member.totalBalanceAmount > 0)
                return true;

            ShowInsufficient($"会员余额不足，当前余额为：{member.totalBalanceAmount}，应收金额：{receivableAmount}");
            return false;
        }

        /// <summary>
        /// 以会员余额支付全部金额前：余额要够
        /// </summary>
        public bool Validate(QueryMemberModel member, decimal amount)
        {
            if (member == null)
                return false;

            // Equal counts as enough: a balance of 50 for an amount of 50 passes, while 49.99
            // fails.
            if (member.totalBalanceAmount >= amount)
                return true;

            ShowInsufficient($"余额不足，当前余额为：{member.totalBalanceAmount}，本次付款金额：{amount}");
            return false;
        }

        private void ShowInsufficient(string message)
        {
            var viewModel = new MemberBalanceInsufficientPromptViewModel(_containerProvider.Resolve<MorePayViewModel>())
            {
                Message = message
            };
            new MemberBalanceInsufficientPromptView { DataContext = viewModel }.ShowDialogTopmostMask();
        }
    }
}
