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
                case MallOrderStatus.Created:
                    return MallOrderOperateStatus.WaitForReceive;
                case MallOrderStatus.Accepted:
                    return MallOrderOperateStatus.WaitDelivery;
                case MallOrderStatus.Exported:
                case MallOrderStatus.Delivering:
                case MallOrderStatus.WaitForTakingGoods:
                    return MallOrderOperateStatus.WaitForTakingGoods;
                case MallOrderStatus.Delivered:
                    return MallOrderOperateStatus.Delivered;
                case MallOrderStatus.Received:
                case MallOrderStatus.Evaluated:
                    return MallOrderOperateStatus.Received;
                case MallOrderStatus.Cancelled:
                    return MallOrderOperateStatus.Cancelled;
                default:
                    return MallOrderOperateStatus.WaitForReceive;
            }
        }

        public static MallOrderOperateStatus ConvertToMallOrderOperateStatus(int orderStatus)
        {
            return ConvertToMallOrderOperateStatus((MallOrderStatus)orderStatus);
        }
    }
}
