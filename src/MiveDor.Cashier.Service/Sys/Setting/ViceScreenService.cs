/*
 * Keeps the logged-in merchant's secondary-screen ads in step between the advertising server and a
 * local table. GetAdvertisementsAsync and UploadAdvertisementsAsync post signed requests, retry
 * empty replies, and parse the reply. They turn items with a numeric PreQuantity into
 * PosViceScreenAd rows and pass them to ProcessViceAdvertisingList. That method merges (AddStatus
 * "0" or empty) or replaces ("1") the merchant's rows by deleting and re-inserting them, then
 * DownloadAdvertisements caches every image URL. Merchant number, terminal number and token all
 * come from Global.UserInfo.
 */
using NLog;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Cache;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.ViceAdvertisingResponse;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.Sys.Setting
{
    public class ViceScreenService:BaseService
    {
        private static readonly Logger s_logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Static, so every instance shares one data access object.
        /// </summary>
        static readonly EntityBaseDAL<PosViceScreenAd> _dal = new EntityBaseDAL<PosViceScreenAd>();
        /// <summary>
        /// 获取本地广告数据
        /// </summary>
        /// <returns></returns>
        public List<PosViceScreenAd> GetViceAdvertisingLocal() 
        {
            try
            {
                List<PosViceScreenAd> resViceScreenAds = new List<PosViceScreenAd>();
                // The merchant number is quoted with single quotes doubled. A null merchant number
                // yields an empty literal.
                string whereClause = "merchantNo = '" + Global.UserInfo.merchantNo?.Replace("'", "''") + "'";
                resViceScreenAds = _dal.GetListByWhere(whereClause);
                return resViceScreenAds;
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(e, "获取本地数据库出错");
                // A read failure is reported and treated as having no local ads, so a later merge
                // sees an empty local list.
                return new List<PosViceScreenAd>();
            }
        }

        /// <summary>
        /// 根据新添加的广告类型 添加进数据库
        /// </summary>
        /// <param name="resViceScreenAds"></param>
        /// <param name="addStatus">0 增量  1覆盖</param>
        public void ProcessViceAdvertisingList(List<PosViceScreenAd> resViceScreenAds, string addStatus)
        {
            try
            {
                // Null input changes nothing and skips the download.
                if (resViceScreenAds == null)
                {
                    return;
                }
                List<PosViceScreenAd> posViceScreenAdsLocal = GetViceAdvertisingLocal();
                Dictionary<string, PosViceScreenAd> dict = new Dictionary<string, PosViceScreenAd>();
                foreach (PosViceScreenAd item in resViceScreenAds)
                {
                    // Lookup by adId. If the server repeats an adId, the later item wins.
                    dict[item.adId] = item;
                }
                // An empty AddStatus counts as incremental, the same as "0".
                if (addStatus == "0" || addStatus.IsNullOrEmpty())
                {
                    //遍历集合并替换操作项<0 - 增量>
                    for (int i = posViceScreenAdsLocal.Count - 1; i >= 0; i--)//遍历本地集合
                    {
                        // The loop runs backwards so RemoveAt does not skip the next element.
                        PosViceScreenAd viceScreenAdLocal = posViceScreenAdsLocal[i];
                        //如果接口返回的数据包含了本地集合当中正在轮播的广告 则剩余数量等于预设数量减去已播放数量 播放数量为0
                        if (dict.TryGetValue(viceScreenAdLocal.adId, out PosViceScreenAd viceScreenAdNet))
                        {
                            // Content comes from the server, but the count is carried over.
                            // Example: local preQuantity 10 with playQuantity 3 becomes
                            // preQuantity 7 and playQuantity 0. The server's preQuantity is
                            // ignored for ads already held locally.
                            posViceScreenAdsLocal[i] = new PosViceScreenAd
                            {
                                adId = viceScreenAdNet.adId,
                                title = viceScreenAdNet.title,
                                OperateType = viceScreenAdNet.OperateType,
                                images = viceScreenAdNet.images,
                                mediaType = viceScreenAdNet.mediaType,
                                remainTime = viceScreenAdNet.remainTime,
                                merchantNo = Global.UserInfo.merchantNo,
                                preQuantity = posViceScreenAdsLocal[i].preQuantity - posViceScreenAdsLocal[i].playQuantity,
                                playQuantity = 0
                            };
                        }
                        else
                        {
                            // Local ads the server no longer returns are dropped.
                            posViceScreenAdsLocal.RemoveAt(i);  //接口返回的数据中不包含本地集合中正在轮播的广告，则移除该广告
                        }
                    }
                    //遍历接口返回的集合并添加到本地集合
                    foreach (PosViceScreenAd viceScreenAdNet in resViceScreenAds)
                    {
                        // Server ads not yet held locally are added as sent, with the server's
                        // preQuantity and playQuantity 0.
                        bool containsId = false;
                        foreach (PosViceScreenAd item in posViceScreenAdsLocal)
                        {
                            if (item.adId == viceScreenAdNet.adId)
                            {
                                containsId = true;
                                break;
                            }
                        }
                        if (!containsId)
                        {
                            posViceScreenAdsLocal.Add(viceScreenAdNet);
                        }
                    }

                    string whereClause = " merchantNo = '" + Global.UserInfo.merchantNo?.Replace("'", "''") + "'";
                    // The merchant's rows are deleted first, then the merged list is written in
                    // their place.
                    _dal.DeleteByWhere(whereClause); //删除本地广告集合
                    _dal.BatchInsert(posViceScreenAdsLocal); //批量写入广告集合
                }
                // "1" makes the table exactly the server list. Any other AddStatus leaves the
                // table as it is, but the download below still runs.
                if (addStatus == "1")
                {
                    string whereClause = "merchantNo = '" + Global.UserInfo.merchantNo?.Replace("'", "''") + "'";
                    _dal.DeleteByWhere(whereClause); //删除本地广告集合
                    _dal.BatchInsert(resViceScreenAds); //批量写入广告集合
                }
                // Runs for every AddStatus once the table is written.
                DownloadAdvertisements();//从此方法获取到的广告全为可用广告~所以这时 更新本地数据 下载资源  等到需要轮播的时候从本地读取 从广告域名下载的资源不需要授权码
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "更新本地广告列表出错");
            }
        }
        /// <summary>
        /// 获取广告列表
        /// </summary>
        public async Task GetAdvertisementsAsync()
        {
            // Without a terminal number, no request is sent.
            if (Global.UserInfo.terminalNo.IsNullOrEmpty())
            {
                return;
            }
            // With maxAttempts 1, at most two requests are made. If both replies are empty, the
            // second is logged, the code waits 1000 ms and then gives up.
            const int maxAttempts = 1; // 最大尝试次数
            int attemptCount = 0;//当前尝试的次数
            List<PosViceScreenAd> posViceScreenAds = new List<PosViceScreenAd>();//接口获取的广告集合
            string response = await SendQueryListRequestAsync();
            while (string.IsNullOrEmpty(response) && attemptCount < maxAttempts)
            {
                attemptCount++;
                response = await SendQueryListRequestAsync();
                if (string.IsNullOrEmpty(response))
                {
                    s_logger.Info($"请求失败，重试{attemptCount}次...");
                    await Task.Delay(1000); // 等待若干毫秒后重试
                }
            }
            if (string.IsNullOrEmpty(response))
            {
                s_logger.Info($"超过{maxAttempts}尝试次数");
                return;
            }
            // A reply that does not parse gives null, which is logged and ends the call.
            ViceAdvertisingResponse viceAdvertisingResponse = response.GetObject<ViceAdvertisingResponse>();
            if (viceAdvertisingResponse == null)
            {
                s_logger.Info("解析失败");
                return;
            }
            // Ads are processed only when both ReturnCode and ResultCode are "01".
            if (viceAdvertisingResponse.ReturnCode == "01" && viceAdvertisingResponse.ResultCode == "01")
            {
                foreach (AdItem item in viceAdvertisingResponse.AdList)
                {
                    // Items whose PreQuantity is not an integer are skipped.
                    if (int.TryParse(item.PreQuantity, out int preQuantity))
                    {
                        posViceScreenAds.Add(new PosViceScreenAd
                        {
                            playQuantity = 0,
                            adId = item.AdId,
                            OperateType = item.OperateType,
                            images = item.AdLinkUrl,
                            preQuantity = preQuantity,
                            mediaType = item.AdType,
                            remainTime = item.RemainSecond,
                            title = item.AdTitle,
                            merchantNo = Global.UserInfo.merchantNo
                        });
                    }
                }
                ProcessViceAdvertisingList(posViceScreenAds, viceAdvertisingResponse.AddStatus);//根据新添加的广告类型 添加进数据库
            }
        }
        /// <summary>
        /// (更新广告已播放数量)
        /// </summary>
        /// <returns></returns>
        public async Task UploadAdvertisementsAsync(List<PosViceScreenAd> upLoadAD)
        {
            if (Global.UserInfo.terminalNo.IsNullOrEmpty())
            {
                return;
            }
            List<PosViceScreenAd> posViceScreenAds = new List<PosViceScreenAd>();//接口获取的广告集合
            const int maxAttempts = 2; // 最大尝试次数
            int attemptCount = 0;//当前尝试的次数
            string response = await SendUploadRequestAsync(upLoadAD);
            while (string.IsNullOrEmpty(response) && attemptCount < maxAttempts)
            {
                attemptCount++;
                response = await SendUploadRequestAsync(upLoadAD);
                if (string.IsNullOrEmpty(response))
                {
                    s_logger.Info($"请求失败，重试{attemptCount}次...");
                    await Task.Delay(1000); // 等待若干毫秒后重试
                }
            }
            if (string.IsNullOrEmpty(response))
            {
                s_logger.Info($"超过{maxAttempts}尝试次数");
                return;
            }
            ViceAdvertisingResponse viceAdvertisingResponse = response.GetObject<ViceAdvertisingResponse>();
            if (viceAdvertisingResponse == null)
            {
                s_logger.Info("解析失败");
                return;
            }
            if (viceAdvertisingResponse.ReturnCode == "01" && viceAdvertisingResponse.ResultCode == "01")
            {
                foreach (AdItem item in viceAdvertisingResponse.AdList)
                {
                    if (int.TryParse(item.PreQuantity, out int preQuantity))
                    {
                        posViceScreenAds.Add(new PosViceScreenAd
                        {
                            playQuantity = 0,
                            adId = item.AdId,
                            OperateType = item.OperateType,
                            images = item.AdLinkUrl,
                            preQuantity = preQuantity,
                            mediaType = item.AdType,
                            remainTime = item.RemainSecond,
                            title = item.AdTitle,
                            merchantNo = Global.UserInfo.merchantNo
                        });
                    }
                }
                ProcessViceAdvertisingList(posViceScreenAds, viceAdvertisingResponse.AddStatus);//根据新添加的广告类型 添加进数据库
            }
        }
        /// <summary>
        /// 缓存文件(同步操作)
        /// </summary>
        public void DownloadAdvertisements()
        {
            // Reads every stored row, whatever the merchant. images holds comma-separated URLs,
            // and each one is passed to MediaCacheService with an empty second argument.
            List<PosViceScreenAd> posViceScreenAds = _dal.GetAll();
            for (int i = posViceScreenAds.Count - 1; i >= 0; i--)
            {
                foreach (string url in posViceScreenAds[i].images.Split(','))
                {
                    Singleton<MediaCacheService>.Instance.GetCacheOrRemote(url, "");
                }
            }
        }
        /// <summary>
        /// 更新广告数据
        /// </summary>
        /// <param name="viceScreenAd"></param>
        public void SaveAdvertisingData(PosViceScreenAd viceScreenAd)
        {
            try
            {
                // Update failures are reported, not thrown.
                _dal.UpdateById(viceScreenAd);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "更新广告播放次数出错");
            }
        }
        /// <summary>
        /// 获取广告列表
        /// </summary>
        /// <returns></returns>
        private async Task<string> SendQueryListRequestAsync()
        {
            // trace_no is a new GUID written as 32 hex digits without hyphens. key_sign is
            // computed over the five entries before it is added, so the signature does not cover
            // itself.
            Dictionary<string, string> parameters = new Dictionary<string, string> { { "version_no", "100" }, { "trace_no", Guid.NewGuid().ToString("N") }, { "merchant_no", Global.UserInfo.merchantNo }, { "terminal_no", Global.UserInfo.terminalNo }, { "device_model", "SAAS" } };
            parameters.Add("key_sign", KeySign(parameters, ""));
            // The whole dictionary becomes the JSON body, and the login token goes in the
            // Authorization header.
            string params1 = Newtonsoft.Json.JsonConvert.SerializeObject(parameters);
            Dictionary<string, string> header = new Dictionary<string, string>
            {
                { "Authorization", Global.UserInfo.loginToken }
            };
            return await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.AdvertisingAddress, "adsense/ad/device/queryList"), params1, header);
        }
        /// <summary>
        /// 更新广告列表
        /// </summary>
        /// <param name="upLoadAD">已经播放过的广告.</param>
        /// <returns></returns>
        private async Task<string> SendUploadRequestAsync(List<PosViceScreenAd> upLoadAD)
        {
            // Only adId, mediaType and playQuantity are copied, so the other fields are sent with
            // default values.
            List<PosViceScreenAd> viceScreenAds = new List<PosViceScreenAd>();
            foreach (PosViceScreenAd item in upLoadAD)
            {
                viceScreenAds.Add(
                    new PosViceScreenAd
                    {
                        adId = item.adId,
                        mediaType = item.mediaType,
                        playQuantity = item.playQuantity,
                    }
                );
            }
            // upload_list holds the list's JSON text with CRLFs removed and the ends trimmed. It
            // is carried as a string inside the outer JSON and is covered by key_sign.
            Dictionary<string, string> parameters = new Dictionary<string, string> { { "version_no", "100" }, { "trace_no", Guid.NewGuid().ToString("N") }, { "merchant_no", Global.UserInfo.merchantNo }, { "terminal_no", Global.UserInfo.terminalNo }, { "device_model", "SAAS" },{"upload_list",viceScreenAds.ToJson().Replace("\r\n","").Trim()} };
            parameters.Add("key_sign", KeySign(parameters, ""));
            string params1 = Newtonsoft.Json.JsonConvert.SerializeObject(parameters);
            Dictionary<string, string> header = new Dictionary<string, string>
            {
                { "Authorization", Global.UserInfo.loginToken }
            };
            return await MiveDorHttpClient.SendAsync(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.AdvertisingAddress, "adsense/ad/device/uploadAllQuantity"), params1, header);
        }
    }
}
