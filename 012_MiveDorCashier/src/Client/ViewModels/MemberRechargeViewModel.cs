using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Service.Member;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 会员充值：当前会员、本班次该会员的充值记录、充值成功后的处理
    /// </summary>
    public class MemberRechargeViewModel : MiveDorViewModelBase
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly MemberRechargeService _rechargeService = new MemberRechargeService();

        private MemberInfoViewModel _memberInfoViewModel;

        private QueryMemberModel _member;

        /// <summary>
        /// 充值的会员
        /// </summary>
        public QueryMemberModel Member
        {
            get { return _member; }
            set { SetProperty(ref _member, value); }
        }

        private bool _showCashDetailInfo;

        /// <summary>
        /// 是否显示收款明细
        /// </summary>
        public bool ShowCashDetailInfo
        {
            get { return _showCashDetailInfo; }
            set { SetProperty(ref _showCashDetailInfo, value); }
        }

        private ObservableCollection<pos_member_recharge_flow> _rechargeFlows = new ObservableCollection<pos_member_recharge_flow>();

        /// <summary>
        /// 本班次该会员的充值记录
        /// </summary>
        public ObservableCollection<pos_member_recharge_flow> RechargeFlows
        {
            get { return _rechargeFlows; }
            set { SetProperty(ref _rechargeFlows, value); }
        }

        private pos_member_recharge_flow _selectedRechargeFlow;

        /// <summary>
        /// 选中的充值记录
        /// </summary>
        public pos_member_recharge_flow SelectedRechargeFlow
        {
            get { return _selectedRechargeFlow; }
            set { SetProperty(ref _selectedRechargeFlow, value); }
        }

        private DelegateCommand _subTitleBarCloseCommand;

        /// <summary>
        /// 标题栏关闭，由弹框设置
        /// </summary>
        public DelegateCommand SubTitleBarCloseCommand
        {
            get { return _subTitleBarCloseCommand; }
            set { SetProperty(ref _subTitleBarCloseCommand, value); }
        }

        /// <summary>
        /// 打开充值：传入会员信息时以它为准，传入null时沿用当前订单的会员
        /// </summary>
        public void OnInitialized(MemberInfoViewModel memberInfoViewModel)
        {
            if (memberInfoViewModel != null)
            {
                _memberInfoViewModel = memberInfoViewModel;
            }

            Member = _memberInfoViewModel?.MemberInfo ?? OrderViewModel.Instance.CurMemberInfo;
        }

        /// <summary>
        /// 弹框加载时读取数据
        /// </summary>
        public override void InitData()
        {
            ShowCashDetailInfo = true;
            GetMemberRechargeList();
        }

        /// <summary>
        /// 读取本班次该会员的充值记录
        /// </summary>
        public void GetMemberRechargeList()
        {
            if (Member == null || ShiftViewModel.PosShiftLog == null)
            {
                RechargeFlows = new ObservableCollection<pos_member_recharge_flow>();
                return;
            }

            var flows = _rechargeService.GetRechargeFlows(ShiftViewModel.PosShiftLog.ID, Member.id);
            RechargeFlows = new ObservableCollection<pos_member_recharge_flow>(flows.OrderByDescending(o => o.rechargeDate));
        }

        /// <summary>
        /// 清除选中的充值记录
        /// </summary>
        public void ResetRechargeRuleSelection(object parameter)
        {
            SelectedRechargeFlow = null;
        }

        /// <summary>
        /// 充值支付成功：充值单记为成功，会员余额与积分更新并通知
        /// </summary>
        public void HandleRechargeSuccess(RechargeModel recharge, string channelTradeNo, bool isFromVerification)
        {
            _rechargeService.SetRechargePaySuccess(recharge.id, channelTradeNo);
            _logger.Info($"会员[{recharge.memberNo}]充值成功，充值单：{recharge.orderNo}，金额：{recharge.amount}，赠送：{recharge.giveAmount}，来自核销：{isFromVerification}");

            if (Member != null && Member.id == recharge.memberId)
            {
                Member.balanceAmount = recharge.PostBalance;
                Member.totalBalanceAmount = recharge.PostBalance + Member.giftAmount;
                Member.point = recharge.PostPoint;
                RaisePropertyChanged(nameof(Member));
                _memberInfoViewModel?.NotifyMemberAssetsChanged(Member);
            }

            GetMemberRechargeList();
            if (!isFromVerification)
            {
                Toast.Show($"充值成功，充值金额：{recharge.amount}");
            }
        }
    }
}
