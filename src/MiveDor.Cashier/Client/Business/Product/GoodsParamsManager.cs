/*
 * Holds a private PosSettingService instance and has no other members.
 */
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.Sys.Setting;

namespace MiveDor.Cashier.Client.Business.Product
{
    public class GoodsParamsManager
    {
        private readonly PosSettingService _posSettingService = new PosSettingService();
    }
}
