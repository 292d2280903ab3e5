using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model.Sync;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// This has the same download metadata as other entities, but the path points at an upload
    /// list.
    /// </summary>
    [DownloadDataMeta(DataCode = "SystemSetting", DataName = "系统配置", ApiPath = "system/setting/incremental/upload/list")]
    public class SystemSetting : DownloadItem
    {
        public string tenantId { get; set; }

        public string memo { get; set; }

        public string markId { get; set; }

        public string parentId { get; set; }

        /// <summary>
        /// 0：所有  1：前台配置  2：后台菜单
        /// </summary>
        public int sysType { get; set; }

        public string baseName { get; set; }

        /// <summary>
        /// base 配置的键
        /// </summary>
        public string baseKey { get; set; }

        /// <summary>
        /// The value is stored as text, so callers must parse it according to what baseKey denotes.
        /// </summary>
        public string baseValue { get; set; }

        public int showNumber { get; set; }

        /// <summary>
        /// 0: 公用   1： 用户显示和操作区   2：秤功能   3： 前端销售  4： 前端退款  5：整单优惠
        ///                  6：余额管理    7： 积     8：挂单功能    9：会员管理   10：会员信息 11: 基础信息
        ///                  12：桌台管理   13：快速管理( 前台首界面）  14：管理设置   15：促销管理  16：在线支付
        ///                  17：信用管理  18 ：外联设备 19: 前台常用功能
        /// </summary>
        public int markType { get; set; }

        /// <summary>
        /// This casing differs from the other fields, which matters if names are matched
        /// case-sensitively during serialization.
        /// </summary>
        public bool DeleteFlag { get; set; }

        public string createuser { get; set; }

        public string createDate { get; set; }

        public string modifyuser { get; set; }
    }
}
