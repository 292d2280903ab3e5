using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MiveDor.Cashier.Common.Dictionary
{
    /// <summary>
    /// 数据库配置表 备注:设备配置 除此表以外其他配置都放在ProductConfiguration表里
    /// </summary>
    public static class ProductDictionary
    {

        #region 人脸识别相关
        /// <summary>
        /// AI 设置
        /// </summary>
        public const string AiSetting = "AiSetting";
        /// <summary>
        /// CameraSetting展示配置
        /// </summary>
        public const string CameraSetting = "CameraSetting";
        /// <summary>
        /// Like every key in this class, the string value is what gets matched, so changing it
        /// detaches anything already stored under the old text.
        /// </summary>
        public const string SelectImg = "SelectImg";
        /// <summary>
        /// 是否首次引导AI
        /// </summary>
        public const string IsFirstGuideAi = "IsFirstGuideAi";
        #endregion

    }

}
