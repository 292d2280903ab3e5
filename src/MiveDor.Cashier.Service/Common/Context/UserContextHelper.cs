/*
 * Gives service code the logged-in user's context: tenant- and store-prefixed keys, automatic
 * filling of common entity columns, an online-mode guard, and resolution of stored file paths to
 * remote or cached URLs. Values come from ShareData and Global, so callers must run after those
 * are set. GetAbsoluteUriLocalOrRemote and GetRemoteFileCacheWaiting join paths the same way. They
 * differ in the MediaCacheService call they make and in what they return for an empty url.
 */
using NLog;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Cache;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using System;
using System.Reflection;

namespace MiveDor.Cashier.Service.Common.Context
{
    public static class UserContextHelper
    {
        private const string TenantIdKey = "TenantId";
        private const string StoreIdKey = "StoreId";
        private const string IdKey = "Id";
        private const string CreateUserIdKey = "CreateUserId";
        private const string CreateUserKey = "CreateUser";
        private const string CreateDateKey = "CreateDate";

        private static readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Joins the tenant id and the key with a colon; for example, tenant 5 and "cart" give
        /// "5:cart". GetStoreKey does the same with the store id.
        /// </summary>
        public static string GetTenantKey(string rawKey)
        {
            return $"{ShareData.TenantId}{":"}{rawKey}";
        }

        public static string GetStoreKey(string rawKey)
        {
            return $"{ShareData.StoreId}{":"}{rawKey}";
        }
        /// <summary>
        /// Walks the public writable instance properties of the entity's runtime type and matches
        /// their names case-insensitively. TenantId, StoreId, CreateUserId, CreateUser and
        /// CreateDate are always overwritten when their type fits. Properties of other types, such
        /// as int, are left alone. A null entity throws on GetType.
        /// </summary>
        public static void SetEntityCommonProperties<T>(this T entity)
        {
            foreach (var item in entity.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!item.CanWrite)
                {
                    continue;
                }
                string name = item.Name;
                if (name.Equals(TenantIdKey, StringComparison.OrdinalIgnoreCase))
                {
                    if (item.PropertyType == typeof(Int64))
                    {
                        item.SetValue(entity, ShareData.TenantId);
                    }
                    else if (item.PropertyType == typeof(string))
                    {
                        item.SetValue(entity, ShareData.TenantId.ToString());
                    }
                }
                else if (name.Equals(StoreIdKey, StringComparison.OrdinalIgnoreCase))
                {
                    if (item.PropertyType == typeof(Int64))
                    {
                        item.SetValue(entity, ShareData.StoreId);
                    }
                    else if (item.PropertyType == typeof(string))
                    {
                        item.SetValue(entity, ShareData.StoreId.ToString());
                    }
                }
                else if (name.Equals(IdKey, StringComparison.OrdinalIgnoreCase))
                {
                    // Id is filled from IdWorker only when it is 0 or an empty string. An existing
                    // key survives repeated calls, while the other columns are refreshed.
                    if (item.PropertyType == typeof(Int64) && (Int64)item.GetValue(entity, null) == 0)
                    {
                        item.SetValue(entity, IdWorker.Instance.nextId());
                    }
                    else if (item.PropertyType == typeof(string) && ((string)item.GetValue(entity, null)).IsNullOrEmpty())
                    {
                        item.SetValue(entity, IdWorker.Instance.nextId().ToString());
                    }
                }
                else if (name.Equals(CreateUserIdKey, StringComparison.OrdinalIgnoreCase))
                {
                    if (item.PropertyType == typeof(Int64))
                    {
                        item.SetValue(entity, ShareData.UserId);
                    }
                }
                else if (name.Equals(CreateUserKey, StringComparison.OrdinalIgnoreCase))
                {
                    if (item.PropertyType == typeof(string))
                    {
                        item.SetValue(entity, ShareData.UserName);
                    }
                }
                else if (name.Equals(CreateDateKey, StringComparison.OrdinalIgnoreCase))
                {
                    if (item.PropertyType == typeof(DateTime))
                    {
                        item.SetValue(entity, DateTime.Now);
                    }
                    else if (item.PropertyType == typeof(string))
                    {
                        item.SetValue(entity, DateTime.Now.ToDateTimeString());
                    }
                }
            }
        }

        /// <summary>
        /// Throws only when a user is logged in and the app is offline. With no user info, the call
        /// passes.
        /// </summary>
        public static void RequireOnlineLoginMode()
        {
            if (Global.UserInfo != null && !GlobalData.Instance.IsOnline)
            {
                _logger.Info(ErrorCode.OpMustOnlineModel);
                throw new ServiceException(ErrorCode.OpMustOnlineModel);
            }
        }
        /// <param name="url">传空，返回传递的值；传入http，返回http的值【PC端网络请求】；
        ///                   传入图片相对路径，如果开启了本地缓存，返回缓存地址 pack【WPF的UI元素】；
        ///                   传入图片相对路径，如果开启了本地缓存，返回缓存地址 file【WinForm打印标签的功能】              
        /// </param>

        public static string GetAbsoluteUriLocalOrRemote(string url, string defaultUrl = "", string path = "")
        {
            // An empty url returns defaultUrl directly, without going through the cache service.
            if (url.IsNullOrEmpty())
            {
                return defaultUrl;
            }
            string absoluteUri;
            // Absolute http and https URLs pass through unchanged. Anything else is treated as a
            // path relative to the user's ossUrl, which requires Global.UserInfo and its
            // systemData to be set.
            if (url.StartsWith("http://") || url.StartsWith("https://"))//以http开头，直接返回
            {
                absoluteUri = url;
            }
            else//拼接，同时返回
            {
                // Trimming the trailing slashes of the base and the leading slashes of the path
                // joins them with exactly one slash, whatever each side had before.
                absoluteUri = $"{Global.UserInfo.systemData.ossUrl.TrimEnd('/')}/{url.TrimStart('/')}";
            }

            // The resolved URL and path go to MediaCacheService, and its result is returned
            // unchanged.
            return Singleton<MediaCacheService>.Instance.GetCacheOrRemote(absoluteUri, path);
        }
        /// <summary>
        /// 返回UI元素的加载路径
        /// </summary>
        /// <param name="rawUrl"></param>
        /// <returns></returns>
        public static string GetProductImageAbsoluteUriWithDefault(string rawUrl)
        {
            // Falls back to the UI assembly's bundled default product icon when rawUrl is empty.
            return GetAbsoluteUriLocalOrRemote(rawUrl, "pack://application:,,,/MiveDor.Cashier.UI;component/Images/Default/pIcon.png");
        }
        //获取缺省，路径为""
        public static string GetRemoteFileCacheWaiting(string url, string path = "")
        {
            // Unlike GetAbsoluteUriLocalOrRemote, an empty url gives an empty string. Resolution
            // then works the same way but ends in GetCacheWaiting.
            if (url.IsNullOrEmpty())
            {
                return "";
            }
            string absoluteUri;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                absoluteUri = url;
            }
            else
            {
                absoluteUri = $"{Global.UserInfo.systemData.ossUrl.TrimEnd('/')}/{url.TrimStart('/')}";
            }
            return Singleton<MediaCacheService>.Instance.GetCacheWaiting(absoluteUri, path);
        }
    }
}
