/*
 * Turns one non-member line of a merge payment into a pay detail for that line's merge receivable
 * amount, marks it as part of a merge, and passes it to the shared MorePayViewModel. That view
 * model appends it and finishes the payment once the order is fully paid. A QR code line keeps the
 * QRCode payment method, and every other type is recorded as General.
 */
using Prism.Ioc;
using Prism.Logging;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Interfaces.MergePay;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Merge
{
    public class MergeOfflinePay : IMergeOfflinePay
    {
        private readonly MorePayViewModel _morePayViewModel;

        public MergeOfflinePay(MorePayViewModel morePayViewModel)
        {
            _morePayViewModel = morePayViewModel;
        }

        /// <summary>
        /// 处理单个线下支付方式，生成支付记录并加入支付列表
        /// </summary>
        public void ProcessPayment(MiveDorPosPayMode item)
        {
            // A null line is ignored, so no record is added and the view model is not called.
            if (item == null)
                return;

            var payDetail = OrderBuilder.BuildGeneralPayDetail(item, item.MergeReceivableMoney);
            payDetail.IsMergePay = true;


            if (item.MiveDorPayType == MiveDorPaymentMethod.QRCode)
            {
                payDetail.PaymentMethod = MiveDorPaymentMethod.QRCode;
            }
            else
            {
                payDetail.PaymentMethod = MiveDorPaymentMethod.General;
            }
          
            _morePayViewModel.AppendPayAndFinishIfFullyPaid(payDetail, true);
        }
    }
}
