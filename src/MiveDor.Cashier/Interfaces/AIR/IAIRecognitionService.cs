/*
 * Defines an AI recognition component: asynchronous initialization by type, clearing learned data
 * by code, and producing item images as ImageSource.
 */
using System.Threading.Tasks;
using System.Windows.Media;

namespace MiveDor.Cashier.Interfaces.AIR
{
    /// <summary>
    /// AI识别服务
    /// </summary>
    public interface IAIRecognitionService
    {
        /// <summary>
        /// 初始化AI识别组件
        /// </summary>
        Task<bool> InitializeAsync(string AiType);

        void ClearLearnData(string code);

        Task<ImageSource> LearnWithOutImage(string name, long id);

        Task<ImageSource> GetPrcture(string imgUrl = "");
    }
}
