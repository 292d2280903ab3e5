/*
 * Session state kept after login: cashier, role, store, tenant and device identity, the access
 * token, service URLs and messaging credentials. IsOnlineMode starts true, so a new instance
 * counts as online until changed. LastLoginTimeOffline stays null until a time is stored. The
 * other members are plain auto-properties with no checks, so unset ids read 0 and unset text reads
 * null.
 */
using System;
using System.Runtime.CompilerServices;

namespace MiveDor.Cashier.Infrastructure.Model
{
    public class LoginResultModel
    {/// <summary>
     /// 判断是在线模式还是离线模式
     /// </summary>
        public bool IsOnlineMode { get; set; } = true;
        public bool isAdmin { get; set; }

        public string loginName { get; set; }

        public string posNo { get; set; }

        public int roleType { get; set; }

        public long roleId { get; set; }

        public string storeCode { get; set; }

        public long storeId { get; set; }

        public string storeName { get; set; }

        public int storeType { get; set; }

        public string tenantCode { get; set; }

        public long tenantId { get; set; }

        public string tenantName { get; set; }
        public string shortName { get; set; }
        public long agentId { get; set; }

        public string token { get; set; }

        public long userId { get; set; }

        public string userName { get; set; }
        /// <summary>
        /// The three URLs are kept exactly as assigned; nothing here checks their format or a
        /// trailing slash.
        /// </summary>
        public string apiUrl { get; set; }
        public string homeUrl { get; set; }
        public string ossUrl { get; set; }

       
        /// <summary>
        /// 未登录在线模式为null；离线模式为最后成功登录时间；如果在线模式登录过，也会保存最后一次时间
        /// </summary>
        public DateTime? LastLoginTimeOffline { get; set; }

        public string storePhone { get; set; }
        public long warehouseId { get; set; }
        public string mqttClientId { get; set; }
        public string mqttUser { get; set; }
        public string mqttPassword { get; set; }
        public long posId { get; set; }
        public string ip { get; set; }
        public string ProductComparePageUrl { get; set; }

    }
}
