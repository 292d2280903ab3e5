/*
 * Picking task types: sort by order (0) or by product (1).
 */
namespace MiveDor.Cashier.Model.Enums.PickEnum
{
    public enum PickingTaskTypeEnum
    {
        SortByStoreOrCustomer = 0, // 按单
        SortByProduct = 1          // 按商品
    }
}
