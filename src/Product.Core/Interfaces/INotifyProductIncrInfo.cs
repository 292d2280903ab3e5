/*
 * Contract that takes a list of incremental product change DTOs and processes them asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MiveDor.Cashier.Dtos.Norify;

namespace Product.Core.Interfaces
{
    public interface INotifyProductIncrInfo
    {
        Task NotifyProductUpdateAsync(List<IotNotifyProductIncrInfoDto> incrInfos);
    }
}
