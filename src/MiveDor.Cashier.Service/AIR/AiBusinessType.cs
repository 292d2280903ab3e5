/*
 * Lists the kinds of AI request: default, recognize, learn, get picture and get camera. Each value
 * carries a Description label.
 */
using System.ComponentModel;

namespace MiveDor.Cashier.Service.AIR
{
    public enum AiBusinessType
    {
        [Description("Ai默认值")]
        Default =0,
        [Description("Ai识别")]
        Recognize =1,
        [Description("Ai学习")]
        Learn =2,
        [Description("Ai获取图片")]
        GetPic=3,
        [Description("Ai获取相机")]
        GetCamear=4,
    }
}
