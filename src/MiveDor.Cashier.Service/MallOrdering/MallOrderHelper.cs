/*
 * Maps a mall order status, given either as the enum or as its raw integer, onto the coarser
 * operate status the cashier works with. The integer overload only casts and hands off to the enum
 * switch.
 */
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Service.MallOrdering
{
    public static class MallOrderHelper
    {
        public static MallOrderOperateStatus ConvertToMallOrderOperateStatus(MallOrderStatus orderStatus)
        {
            switch (orderStatus)
            {
                case MallOrderStatus.Created:
                    return MallOrderOperateStatus.WaitForReceive;
                case MallOrderStatus.Accepted:
                    return MallOrderOperateStatus.WaitShip;
                // Exported, Delivering and WAIT_TAKE all collapse into the single WaitTake state.
                case MallOrderStatus.Exported:
                case MallOrderStatus.Delivering:
                case MallOrderStatus.WAIT_TAKE:
                    return MallOrderOperateStatus.WaitTake;
                case MallOrderStatus.Delivered:
                    return MallOrderOperateStatus.Delivered;
                case MallOrderStatus.Received:
                case MallOrderStatus.Evaluated:
                    return MallOrderOperateStatus.Received;
                case MallOrderStatus.CANCELED:
                    return MallOrderOperateStatus.Cancelled;
                // Any status not listed here falls back to WaitForReceive, the same result as
                // Created.
                default:
                    return MallOrderOperateStatus.WaitForReceive;
            }
        }

        public static MallOrderOperateStatus ConvertToMallOrderOperateStatus(int orderStatus)
        {
            // The cast does not check that the value is a defined member, so an unknown integer
            // reaches the default branch.
            return ConvertToMallOrderOperateStatus((MallOrderStatus)orderStatus);
        }
    }
}
