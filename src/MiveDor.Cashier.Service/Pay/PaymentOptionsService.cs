/*
 * Maps a cashier payment mode to the numeric pay type tag. Card gives 1, CrCard 2, 回车 3, CoinPurse
 * 4, NFC_minapp 6 and 付款码支付 10. Any other MiveDorPayType, including members added to the enum
 * later, falls to the default tag 5, and 7 to 9 are never returned.
 */
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;

namespace MiveDor.Cashier.Service.Pay
{
    public class PaymentOptionsService
    {
        public int GetPayTypeTag(MiveDorPosPayMode miveDorPosPayMode)
        {
            int payTypeTag;
            switch (miveDorPosPayMode.MiveDorPayType)
            {
                case MiveDorPaymentMethod.Card:
                    //快捷支付--目前是直接跳转的网页上面
                    payTypeTag = 1;
                    break;
                case MiveDorPaymentMethod.CrCard:
                    //信用卡支付
                    payTypeTag = 2;
                    break;
                case MiveDorPaymentMethod.回车:
                    //快捷支付后花
                    payTypeTag = 3;
                    break;
                case MiveDorPaymentMethod.CoinPurse:
                    //零钱支付
                    payTypeTag = 4;
                    break;
                case MiveDorPaymentMethod.NFC_minapp:
                    //NFC
                    payTypeTag = 6;
                    break;
                    case MiveDorPaymentMethod.付款码支付:
                    //付款码支付
                    payTypeTag = 10;
                    break;
                // Tag 5 is not tied to any listed method; it covers everything the cases above do
                // not name.
                default:
                    payTypeTag = 5;
                    break;
            }
            return payTypeTag;
        }
    }
}
