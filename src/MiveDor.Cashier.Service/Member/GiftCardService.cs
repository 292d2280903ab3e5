/*
 * Holds a data-access object for gift card order item rows and nothing else.
 */
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Service.Member
{
    public class GiftCardService
    {
        private readonly EntityBaseDAL<GiftCardOrderItem> _giftCardOrderItemDal =
            new EntityBaseDAL<GiftCardOrderItem>();
    }
}
