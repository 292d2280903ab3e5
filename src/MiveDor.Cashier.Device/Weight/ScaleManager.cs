namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 累计秤：连续称重时记录本单已计入的称重商品重量(公斤)
    /// <para>秤上的毛重减去累计重量即为本次新放上的商品重量</para>
    /// </summary>
    public class ScaleManager
    {
        private readonly object _locker = new object();

        /// <summary>
        /// 已累计的重量(公斤)
        /// </summary>
        public decimal AccumulatedWeight { get; private set; }

        /// <summary>
        /// 加入一件商品的重量
        /// </summary>
        /// <param name="quantity">商品数量(公斤，按市斤计价时为斤)</param>
        /// <param name="isWeighed">是否称重商品，非称重商品不累计</param>
        /// <param name="isJin">数量是否以市斤计</param>
        public void AccumulatedWeightIncrease(decimal quantity, bool isWeighed, bool isJin)
        {
            if (!isWeighed)
            {
                return;
            }
            lock (_locker)
            {
                AccumulatedWeight += ToKilogram(quantity, isJin);
            }
        }

        /// <summary>
        /// 移除一件商品的重量；累计重量不会小于0
        /// </summary>
        /// <param name="quantity">商品数量(公斤，按市斤计价时为斤)</param>
        /// <param name="isWeighed">是否称重商品，非称重商品不累计</param>
        /// <param name="isJin">数量是否以市斤计</param>
        public void AccumulatedWeightReduction(decimal quantity, bool isWeighed, bool isJin)
        {
            if (!isWeighed)
            {
                return;
            }
            lock (_locker)
            {
                AccumulatedWeight -= ToKilogram(quantity, isJin);
                if (AccumulatedWeight < 0)
                {
                    AccumulatedWeight = 0;
                }
            }
        }

        /// <summary>
        /// One jin is half a kilogram, so 3 jin gives 1.5 kg.
        /// </summary>
        private static decimal ToKilogram(decimal quantity, bool isJin)
        {
            return isJin ? quantity / 2 : quantity;
        }
    }
}
