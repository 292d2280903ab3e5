/*
 * Stock-count arithmetic on decimals, returning new-minus-old differences.
 */
namespace MiveDor.Cashier.Common.Share
{
    public class StockCalculateUtil
    {
        /// <summary>
        /// 盘盈盘亏-盘盈盘亏数量
        /// </summary> 
        public static decimal ProfitLossCount(decimal currentStock, decimal afterHoursStock)
        {
            // Counted minus current: stock 10 counted as 12 gives 2, and counted as 7 gives -3.
            return afterHoursStock - currentStock;
        }
        /// <summary>
        /// 盘盈盘亏-盈亏金额
        /// </summary> 
        public static decimal ProfitLossAmount(decimal afterPurchasePrice, decimal afterInventory, decimal price, decimal InvNum)
        {
            return afterPurchasePrice * afterInventory - price * InvNum;
        }
    }
}
