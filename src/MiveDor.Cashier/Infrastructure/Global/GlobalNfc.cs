/*
 * Static settings for the NFC payment integration: identifiers, timeout and polling limits, local
 * paths for the NFC folder and the native API library, the member-card template, and a mutable
 * NfcStatus shared across the app.
 */
using System.IO;


namespace MiveDor.Cashier.Infrastructure.Global
{
    public class GlobalNfc
    {
        /// <summary>
        /// NFC专用appid
        /// </summary>
        /// <remarks>
        /// 由蚂蚁收银台提供
        /// </remarks>
        public const string NfcAppid = "YOUR_NFC_APP_ID";
        public const string NfcAppVersion = "1.1.0.0";

        public const string ALI_NFC_SERVERCODE = "BPaaSCashier";//机具服务码，由蚂蚁那里配置好

        public const int MessageSuccess = 1000;//交互成功
        public const int ResultSuccess = 1000;//业务成功
        /// <summary>
        /// TimeOut is in milliseconds; at one poll per second, MaxPollingCount 30 spans the same 30
        /// seconds.
        /// </summary>
        public const int TimeOut = 30000;//超时时间 30秒
        public const int MaxPollingCount = 30;//最大轮询次数 每秒一次，轮询30次，30秒不操作则超时

        /// <summary>
        /// Resolved under the application base directory each time it is read.
        /// </summary>
        public static string NfcDirectory => Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "nfc");

        /// <summary>
        /// The constructor does nothing, because every member is static or const.
        /// </summary>
        public GlobalNfc()
        {
        }

        /// <summary>
        /// 终端会员码信息 提供给蚂蚁查询会员信息使用
        /// </summary>
        public static MemberCardTemplateModel MemberCardTemplateModel { set; get; } = new MemberCardTemplateModel()
        {
            appId = "YOUR_MEMBER_CARD_APP_ID",
            provider_id = "YOUR_PROVIDER_ID",
            template_id = "YOUR_TEMPLATE_ID"
        };
        /// <summary>
        /// bpass_api.dll的存放位置
        /// </summary>
        public static string NfcDllPath = @"C:\opt\ant-abcp\bpaas_api.dll";
        public static string NfcDownloadUrl = "http://downloads.example/tools/abcp.exe";
        public static string NFCcashier = "nfccashier";

        /// <summary>
        /// Starts as Error; as a public mutable field, it holds whatever value code last assigned.
        /// </summary>
        public static NfcStatus NfcStatus = NfcStatus.Error;

    }
}
