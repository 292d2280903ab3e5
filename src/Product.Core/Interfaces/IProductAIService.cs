namespace Product.Core.Interfaces
{
    /// <summary>
    /// 商品AI修图服务接口
    /// </summary>
    public interface IProductAIService
    {
        /// <summary>
        /// 添加或更新AI修图学习记录
        /// </summary>
        /// <param name="specid">商品规格ID</param>
        /// <param name="learn">学习状态</param>
        void AddOrUpdateAILearning(long specid, int learn);


        /// <summary>
        /// Overload without a learning state; which state it records is up to the implementation.
        /// </summary>
        void AddOrUpdateAILearning(long specid);

        /// <summary>
        /// 检查是否为首次启用AI智能出图
        /// </summary>
        /// <returns>是否为首次启用AI智能出图</returns>
        bool IsFirstGuideAI();
    }
}
