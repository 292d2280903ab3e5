/*
 * Looks up a member by the code the cashier enters and attaches it to the shared current order.
 * QueryMemberByUniqueCode resolves the member service from the global container and waits for its
 * result. It returns null on blank input, on a failed or missing response, or when there is no
 * member data. LoginByCode turns that null into a "member not found" toast and otherwise hands the
 * member to OrderViewModel.Instance. FocusOnInput only publishes an event asking the view to
 * refocus its input box.
 */
using System.Threading.Tasks;
using Prism.Events;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Common.Context;
using MiveDor.Cashier.Service.Interface;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 收银页的会员录入：按会员码查询会员并登录到当前订单
    /// </summary>
    public class MemberViewModel : MiveDorViewModelBase
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly IEventAggregator _eventAggregator;

        public MemberViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// 按手机号、卡号或会员码查询会员，查不到或查询失败时为null
        /// </summary>
        public static QueryMemberModel QueryMemberByUniqueCode(string code)
        {
            // Blank or whitespace codes return before any service call is made.
            if (string.IsNullOrWhiteSpace(code))
                return null;

            var memberService = GlobalContainer.Resolve<IMemberService>();
            // The query runs on a pool thread so that waiting here does not block the UI
            // dispatcher the request continues on.
            var response = Task.Run(() => memberService.SearchMember(code.Trim())).GetAwaiter().GetResult();
            if (response == null || !response.Success)
            {
                // Logs the code as entered, untrimmed; when the response is null the message part
                // is empty.
                _logger.Info($"查询会员[{code}]失败：{response?.ReturnMsg}");
                return null;
            }

            var member = response.Data;
            // A successful response with no Data also yields null, so LoginByCode reports both
            // cases the same way.
            if (member != null)
            {
                member.MaskedUniqueNo = MemberDataHelper.MaskMemberIdentityAuto(member);
            }

            return member;
        }

        /// <summary>
        /// 扫到会员码：查询会员并登录到当前订单
        /// </summary>
        public void LoginByCode(string code)
        {
            var member = QueryMemberByUniqueCode(code);
            if (member == null)
            {
                Toast.Show("会员不存在");
                return;
            }

            // With no order open, the order view model holds the member as pending and carries it
            // into the next order it starts.
            OrderViewModel.Instance.ApplyOrderMember(member);
        }

        /// <summary>
        /// 会员输入框重新获得焦点
        /// </summary>
        public void FocusOnInput()
        {
            _eventAggregator.GetEvent<MemberLoginViewFocusEvent>().Publish();
        }
    }
}
