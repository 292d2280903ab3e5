using System;
using System.Linq;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.SaleOrder.Upload;
using MiveDor.Cashier.Service.ServerApi.Member;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Member
{
    /// <summary>
    /// Job 9, recharge: the recharge screen (MemberRechargeViewModel, opened by
    /// MorePayViewModel.MemberRecharge for the member of the order) takes an amount, saves the
    /// recharge, has it paid through the post-pay handling (PostPayManager, RechargePostPayHandler)
    /// and the uploader hands it to the back end (RechargeUploadHandler).
    /// </summary>
    [Collection("Program")]
    public class RechargeTests : IDisposable
    {
        private const long MemberId = 9301;

        private readonly BackEndServer _server = BackEnd.Start();
        private readonly EntityBaseDAL<pos_member_recharge_flow> _recharges = new EntityBaseDAL<pos_member_recharge_flow>();

        public RechargeTests()
        {
            _server.Data.Members.Add(MemberRows.Member(MemberId, "13900003001"));
            BackEnd.Login(_server).GetAwaiter().GetResult();
            Checkout.PrepareStore();
            _recharges.DeleteAll();
        }

        public void Dispose()
        {
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void A_cash_recharge_is_paid_shown_with_the_new_balance_and_uploaded_once()
        {
            var screen = OpenRecharge();
            screen.RechargeAmount = 50m;
            screen.CashRechargeCommand.Execute();

            var recharge = _recharges.GetAll().Single();
            Assert.Equal((MemberId, 50m, "1", 1, "02"), (recharge.memberId, recharge.rechargeAmount, recharge.tradeStatus, recharge.valid, recharge.payMethodSign));
            Assert.Equal(150m, screen.Member.balanceAmount);
            Assert.Equal(new[] { recharge.rechargeNo }, screen.RechargeFlows.Select(o => o.rechargeNo));

            var handler = new RechargeUploadHandler();
            foreach (var pending in handler.GetPendings(0))
            {
                SaleOrderUploader.ProcessOneUploadSafely(handler, pending);
            }

            Assert.Equal(recharge.rechargeNo, (string)_server.Data.MemberOperations.Single()["orderNo"]);
            Assert.Equal(150m, new MemberApi().GetMemberById(MemberId).balanceAmount);
            Assert.Empty(handler.GetPendings(0));
        }

        [Fact]
        public void A_recharge_waiting_for_its_scan_pay_is_not_uploaded_until_paid()
        {
            var screen = OpenRecharge();
            screen.RechargeAmount = 30m;
            var waiting = screen.CreateRecharge("01");

            Assert.Equal("0", _recharges.GetById(waiting.id).tradeStatus);
            Assert.Empty(new RechargeUploadHandler().GetPendings(0));

            // the channel's answer: paid
            screen.OnRechargePaid(waiting, "CH3001");

            var paid = _recharges.GetById(waiting.id);
            Assert.Equal(("1", "CH3001"), (paid.tradeStatus, paid.ChannelPayNo));
            Assert.Equal(new[] { waiting.id }, new RechargeUploadHandler().GetPendings(0).Select(o => o.id));
        }

        /// <summary>
        /// The recharge screen as MorePayViewModel.MemberRecharge opens it for the order's member:
        /// the one instance of the container (App registers it as a singleton; the container cannot
        /// build a view model here without WPF, so the instance is handed to it).
        /// </summary>
        private static MemberRechargeViewModel OpenRecharge()
        {
            var memberInfo = new MemberInfoViewModel { MemberInfo = new MemberApi().GetMemberById(MemberId) };
            var screen = new MemberRechargeViewModel();
            GlobalContainer.ContainerRegistry.RegisterInstance(typeof(MemberRechargeViewModel), screen);
            screen.OnInitialized(memberInfo);
            screen.InitData();
            return screen;
        }
    }
}
