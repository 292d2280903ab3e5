using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Service.MallOrdering
{
    public static class MallOrderHelper
    {
        /// <summary>
        /// Several shop states fold into one handling state. Unknown values, including undefined
        /// ints, fall back to WaitForReceive.
        /// </summary>
        public static MallOrderOperateStatus ConvertToMallOrderOperateStatus(MallOrderStatus orderStatus)
        {
            switch (orderStatus)
            {
                case MallOrderStatus.ORDERED:
                    return MallOrderOperateStatus.WaitConfirm;
                case MallOrderStatus.CONFIRMED:
                    return MallOrderOperateStatus.WaitShip;
                case MallOrderStatus.WAIT_SHIP:
                case MallOrderStatus.SHIPPED:
                case MallOrderStatus.WAIT_TAKE:
                    return MallOrderOperateStatus.WaitTake;
                case MallOrderStatus.RETURNED:
                    return MallOrderOperateStatus.WaitReceiving;
                case MallOrderStatus.TAKEN:
                case MallOrderStatus.REJECTED:
                    return MallOrderOperateStatus.Completed;
                case MallOrderStatus.CANCELED:
                    return MallOrderOperateStatus.Rejected;
                default:
                    return MallOrderOperateStatus.WaitConfirm;
            }
        }

        public static MallOrderOperateStatus ConvertToMallOrderOperateStatus(int orderStatus)
        {
            return ConvertToMallOrderOperateStatus((MallOrderStatus)orderStatus);
        }
    }
}
