using PropertyChanged;

namespace MiveDor.Cashier.Model.Sys.Ai
{
    /// <summary>
    /// AI识别的收银设置，以Json保存在本地配置中
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class AIRecognitionSetting
    {
        /// <summary>
        /// 高效模式：识别时不展示识别预览
        /// </summary>
        public bool IsEfficient { get; set; }

        /// <summary>
        /// 触发识别的最小称重重量
        /// </summary>
        public decimal MinimumWeighingWeight { get; set; }
    }
}
