using MiveDor.Cashier.Common.Model.Pay;

namespace MiveDor.Cashier.Model.CheckUpdate
{
    /// <summary>
    /// Update-check result. Every field is a plain string, so must_update arrives as the text Y or
    /// N and is compared as a string, not read as a bool.
    /// </summary>
    public class UpdateInfoModel : LcBase
    {
        /// <summary>
        /// app_name : string 找 标准通信URL文档
        /// </summary>
        public string app_name { get; set; }

        /// <summary>
        /// must_update : string A17_App升级-当前版本有更新 该字段的值为：Y、N，为Y时在前端需强制更新
        /// </summary>
        public string must_update { get; set; }

        /// <summary>
        /// update_version : string 找 A16_App升级流程
        /// </summary>
        public string update_version { get; set; }

        /// <summary>
        /// update_note : string 找 标准通信URL文档
        /// </summary>
        public string update_note { get; set; }

        /// <summary>
        /// url : string 查询升级时，此值为下载升级包的URL链接
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// task_id : string 不需要关注
        /// </summary>
        public string task_id { get; set; }
    }
}
