using MiveDor.Cashier.Common.Global;

namespace MiveDor.Cashier.Service.Hub.Ai.Model
{
    /// <summary>
    /// Weight is in kilograms, so a 350 g item is sent as 0.35; Forcibly stays false unless set.
    /// </summary>
    public class AiMatchParam
    {
        /// <summary>
        /// 最大匹配数量
        /// </summary>
        public int MaxMatch { get; set; }
        /// <summary>
        /// 重量，单位为：千克
        /// </summary>
        public decimal Weight { get; set; }
        /// <summary>
        /// 重量传感器的稳定状态
        /// </summary>
        public WeightStatus WeightStatus { get; set; }
        /// <summary>
        /// 若设置为true，则强制匹配
        /// </summary>
        public bool Forcibly { get; set; } = false;
    }

    
}
