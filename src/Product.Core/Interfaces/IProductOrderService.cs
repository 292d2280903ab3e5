using System.Collections.Generic;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;

namespace Product.Core.Interfaces
{
    /// <summary>
    /// Held orders are kept per OrderEnum kind; picking an order up uses its id.
    /// </summary>
    public interface IProductOrderService
    {
        /// <summary>
        /// 挂单
        /// </summary>
        /// <param name="Value"></param>
        void Registration(OrderEnum orderEnum, string Value);
        /// <summary>
        /// 取单
        /// </summary>
        void PickUpOrder(long id);

        /// <summary>
        /// 展示所有单数
        /// </summary>
        List<ProductOrderDto> GetAllOrder(OrderEnum orderEnum);

        /// <summary>
        /// 清单
        /// </summary>
        void ClearUpOrder(OrderEnum orderEnum);

    }
}
