/*
 * Uploads files to Aliyun OSS with temporary STS credentials. GetOssResultAsync fetches
 * credentials for a bucket from a common API, authorised by the logged-in user's token, and keeps
 * them per bucket until they are within 30 seconds of expiry. Image uploads check extension and
 * existence, store the file under a random product/ key in the default bucket, and return either
 * the name or a full address. Log uploads use the second bucket under a dated key and then tag the
 * object. ActiveMode "1" switches to test settings, and failures are logged and returned as an
 * empty string.
 */
using Aliyun.OSS;
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Common.Share
{
    public class OssHelper
    {
        public const string OSS_BASE_URL = "https://oss-cashier.vendor.example/"; // OSS基础URL，用于构建完整的OSS对象URL  
        private const string Apicommon = "https://api-common.vendor-api.example/";
        private const string BucketAdress = "https://img-cashier.vendor.example/product/";
        private const string Bucket = "mivedor-img-cashier";
        private const string MiveDorOssCashier = "mivedor-oss-cashier";
        private const string Apicommon_Test = "http://192.168.10.18:7002/";
        /// <summary>
        /// Address prefix and bucket used instead of the production ones when ActiveMode is "1".
        /// </summary>
        private const string BucketAdress_Test = "http://sollano-common-test.oss-cn-hangzhou.aliyuncs.com/product/";
        private const string Bucket_Test = "sollano-common-test";
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        private const int TIMEOUT = 10000;
        /// <summary>
        /// Sent as the businessTag query parameter when requesting credentials.
        /// </summary>
        private const string BusinessTag = "middle-platform-cashier";
        /// <summary>
        /// Region endpoint given to every OssClient created here.
        /// </summary>
        private static string Endpoint = "oss-cn-hangzhou.aliyuncs.com";
        private static readonly object _cacheLock = new object();
        /// <summary>
        /// Credentials keyed by bucket name; each successful fetch replaces the entry whole.
        /// </summary>
        private static ConcurrentDictionary<string, OSSResult> _cacheDic = new ConcurrentDictionary<string, OSSResult>();
        // 支持的图片扩展名集合  
        private static readonly HashSet<string> _imageExtensions = new HashSet<string>
        {
            ".jpg",
            ".jpeg",
            ".png",
            ".gif",
            ".bmp",
            ".tiff",
            ".webp"
        };
        /// <summary>
        /// An "Api-Common" entry in appSettings overrides the built-in host; a missing or empty
        /// entry falls back to it.
        /// </summary>
        private static string GetApiCommon()
        {
            string host = System.Configuration.ConfigurationManager.AppSettings["Api-Common"];
            if (string.IsNullOrEmpty(host))
            {
                return Apicommon;
            }
            else
            {
                return host;
            }
        }

        private static string GetBucketAdress()
        {
            string activeMode = ConfigUtils.GetConfig("ActiveMode");
            if ("1".Equals(activeMode))
            {
                return BucketAdress_Test;
            }
            else
            {
                return BucketAdress;
            }
        }

        /// <summary>
        /// Test mode returns the test bucket whatever the type. Otherwise type 2 selects the second
        /// bucket and every other value selects the first, so GetBucket(2) in production gives
        /// MiveDorOssCashier.
        /// </summary>
        private static string GetBucket(int type = 1)
        {
            string activeMode = ConfigUtils.GetConfig("ActiveMode");
            if ("1".Equals(activeMode))
            {
                return Bucket_Test;
            }
            else
            {
                if (type == 1)
                {
                    return Bucket;
                }
                else if (type == 2)
                {  // 新增对 type=2 的 case  
                    return MiveDorOssCashier;
                }
                else
                {
                    return Bucket;
                }
            }
        }
        /// <summary>
        /// Whole seconds since 1970, measured from local DateTime.Now, so the local UTC offset is
        /// included; it only serves to vary image object names.
        /// </summary>
        private static string GetTimeStamp()
        {
            TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(ts.TotalSeconds).ToString();
        }
        /// <summary>
        /// The extension match ignores case, so "A.PNG" passes; a name with no extension yields ""
        /// and fails.
        /// </summary>
        private static bool IsImage(string fileName)
        {
            string extensionName = Path.GetExtension(fileName).ToLowerInvariant();
            return _imageExtensions.Contains(extensionName);
        }

        /// <summary>  
        /// 异步上传图片文件（仅当文件是图片时上传）  
        /// </summary>  
        /// <param name="fileName">文件完整路径</param>  
        /// <returns>返回OSS对象名，失败返回空字符串</returns>  
        public static async Task<string> UploadImageAsync(string fileName)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    return string.Empty;
                }
                // 检查是否为图片文件  
                if (!IsImage(fileName))
                {
                    _logger.Info("文件不是图片文件，不进行上传");
                    return string.Empty;
                }

                if (!File.Exists(fileName))
                {
                    return string.Empty;
                }
                // Images always use the default bucket, type 1.
                OSSResult ossResult = await GetOssResultAsync(GetBucket());
                if (ossResult == null)
                {
                    return string.Empty;
                }
                string timestamp = GetTimeStamp();
                string type = Path.GetExtension(fileName);
                // The name is the 32-character lowercase MD5 of a dashless GUID plus the
                // timestamp, followed by the original extension with its case kept, e.g. a .PNG
                // file keeps ".PNG".
                string objectName = Md5Helper.Md5(string.Format("{0:N}{1}", Guid.NewGuid(), timestamp), false) + type;
                string accessKeyId = ossResult.accessKeyId;
                string accessKeySecret = ossResult.accessKeySecret;
                string stsToken = ossResult.securityToken;
                // 对象键以 "product/" 开头
                var key = "product/" + objectName;
                var ossClient = new OssClient(Endpoint, accessKeyId, accessKeySecret, stsToken);
                try
                {
                    // The object is stored under product/ plus the name, yet only the bare name is
                    // returned; UploadImageFullPathAsync adds the address prefix, which carries
                    // the same product/ segment.
                    var result = ossClient.PutObject(GetBucket(), key, fileName);
                    _logger.Info("Put object succeeded, ETag: {0} ", result.ETag);
                    return objectName;
                }
                catch (Exception ex)
                {
                    // Upload errors are logged by message only and reported as an empty name.
                    _logger.Error("Put object failed, {0}", ex.Message);
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "OSS图片上传失败");
                return string.Empty;
            }
        }
        /// <summary>  
        /// 异步上传图片文件（仅当文件是图片时上传）  
        /// </summary>  
        /// <param name="fileName">文件完整路径</param>  
        /// <returns>返回完整的OSS对象URL，失败返回空字符串</returns>  
        public static async Task<string> UploadImageFullPathAsync(string fileName)
        {
            string fileUrlName = await UploadImageAsync(fileName);
            // An empty result from a failed upload is passed through without a prefix.
            if (!string.IsNullOrEmpty(fileUrlName))
            {
                fileUrlName = GetBucketAdress() + fileUrlName;
            }
            return fileUrlName;
        }

        private static OSSResult GetOssResultCache(string bucket)
        {
            OSSResult cachedResult;
            // A missing entry or one near expiry gives null, which makes GetOssResultAsync fetch
            // fresh credentials.
            if (!_cacheDic.TryGetValue(bucket, out cachedResult) || IsCacheExpired(cachedResult))
            {
                return null;
            }
            return cachedResult;
        }

        private static bool IsCacheExpired(OSSResult cachedResult)
        {
            // DateTime.Parse converts an expiration string that carries Z or an offset to local
            // time, matching DateTime.Now. A string that cannot be parsed throws, and both upload
            // methods catch that and return an empty string.
            DateTime expire = DateTime.Parse(cachedResult.expiration);
            DateTime target = DateTime.Now.AddSeconds(30);
            // Credentials count as expired 30 seconds early: with expiry 12:00:00, a check at
            // 11:59:40 compares against 12:00:10 and refetches.
            return target > expire;
        }


        private static async Task<OSSResult> GetOssResultAsync(string bucket)
        {

            OSSResult cacheResult = GetOssResultCache(bucket);
            if (cacheResult != null)
            {
                return cacheResult;
            }
            string endpoint = GetApiCommon();
            string url = UrlHelper.CreateUrl(endpoint, "api/sts/ossTempCertificate") + "?bucket=" + bucket +
                         "&businessTag=" + BusinessTag;
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Origin", "vendor.example");
            // The Authorization header is the login token from the global user info.
            header.Add("Authorization", Global.Global.UserInfo.loginToken);
            string result = await MiveDorHttpClient.SendAsync(HttpMethod.Get, url, null, header);
            // An empty reply, unparsable JSON, success false or missing Data each logs a message
            // and returns null, so nothing is cached.
            if (string.IsNullOrWhiteSpace(result))
            {
                _logger.Info("获取oss签名为空");
                return null;
            }
            OssSign resp = null;
            try
            {
                resp = JsonConvert.DeserializeObject<OssSign>(result);
            }
            catch (Exception e)
            {
                _logger.Error<Exception>("oss签名解析异常", e);
                resp = null;
            }

            if (resp == null)
            {
                _logger.Info("oss签名解析为空");
                return null;
            }

            if (!resp.Success)
            {
                _logger.Info("获取oss签名失败,原因：" + resp.Message);
                return null;
            }
            if (resp.Data == null)
            {
                _logger.Info("获取oss签名失败,原因：Data为null");
                return null;
            }
            try
            {
                // Only credentials from a successful reply reach the cache; a cache failure is
                // logged, but the fresh credentials are still returned.
                _cacheDic[bucket] = resp.Data;
            }
            catch (Exception e)
            {
                _logger.Error(e, "更新缓存失败");
            }
            return resp.Data;
        }

        public static async Task<string> UploadLogToOssAsync(string filePath)
        {
            try
            {
                // 验证参数  
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    return string.Empty;
                }
                if (!File.Exists(filePath))
                {
                    _logger.Info("文件不存在: {0}", filePath);
                    return string.Empty;
                }

                // 获取 OSS 临时凭证  
                var bucket = GetBucket(2);
                // Log files use GetBucket(2), which is the second bucket in production or the test
                // bucket in test mode.
                OSSResult ossResult = await GetOssResultAsync(bucket);
                if (ossResult == null)
                {
                    _logger.Error("获取 OSS 凭证失败");
                    return string.Empty;
                }

                // 构建 OSS 对象名（路径）  
                string fileName = Path.GetFileName(filePath);
                string ossObjectKey = string.Empty;
                if (!string.IsNullOrEmpty(Global.Global.UserInfo?.user_info?.posNo))
                {
                    // The key is windows/log/, then the local date as yyyyMMdd with invariant
                    // digits, then the file name.
                    ossObjectKey = $"windows/log/{DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture)}/{fileName}";
                }
                else
                {
                    ossObjectKey = $"windows/log/{DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture)}/{fileName}";   
                }

                // 创建 OSS 客户端并上传  
                var client = new OssClient(Endpoint, ossResult.accessKeyId,
                    ossResult.accessKeySecret, ossResult.securityToken);
                // The upload runs before tagging; an error here skips tagging and falls to the
                // outer catches, which return an empty string.
                var result = client.PutObject(bucket, ossObjectKey, filePath);

                try
                {
                    // The file_type tag is set after the object exists; a tagging error is only
                    // logged, and the key is still returned as a success.
                    List<Tag> tagList = new List<Tag>() {
                            new Tag() { Key = "file_type", Value = "data_oss_temp_file_7days" } };
                    var tagSetting = new SetObjectTaggingRequest(bucket,
                    ossObjectKey, tagList);
                    client.SetObjectTagging(tagSetting);
                }
                catch (Aliyun.OSS.Common.OssException e)
                {
                    _logger.Error(e, "oss推送标签失败");
                }
                catch (Exception e)
                {
                    _logger.Error(e, "oss推送标签失败");
                }
                _logger.Info("{0}上传OSS成功, ETag: {1}", filePath, result.ETag);
                // 返回OSS对象键
                return ossObjectKey;
            }
            catch (Aliyun.OSS.Common.OssException ossEx)
            {
                _logger.Error(ossEx, $"{filePath}上传OSS失败:{ossEx.Message}");
                return string.Empty;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"{filePath}上传OSS失败:{ex.Message}");
                return string.Empty;
            }
        } 
    }


    /// <summary>
    /// Shape of the credential reply as read by Newtonsoft.Json; Data has no JsonProperty, so it
    /// binds by its name, which Newtonsoft matches without regard to case.
    /// </summary>
    public class OssSign
    {
        [JsonProperty("success")]
        public bool Success { get; set; }
        [JsonProperty("trace_no")]
        public string TradeNo { get; set; }
        /// <summary>
        /// 返回信息
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }
        public OSSResult Data { get; set; }
        [JsonProperty("key_sign")]
        public string KeySign { get; set; }
    }


    /// <summary>
    /// The lowercase property names bind straight to the credential fields; expiration stays a
    /// string until IsCacheExpired parses it.
    /// </summary>
    public class OSSResult
    {
        public string accessKeyId { get; set; }
        public string accessKeySecret { get; set; }
        public string expiration { get; set; }
        public string securityToken { get; set; }
    }
}
