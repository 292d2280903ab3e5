/*
 * Fetches one page of download data from the server for a given page index and last-sync time,
 * deserialised as ApiPagedResponse of the caller's item type. Both methods build the query the
 * same way through ApiRequester.GetDownloadRequestParam. DownloadProducts always uses a fixed
 * product path. IncrementalDownload takes its path from a DownloadDataMetaAttribute, so the same
 * call can serve different data sets.
 */
using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Http;
using System;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.ServerApi
{
    /// <summary>
    /// 用于向服务器发送下载请求。
    /// </summary>
    public class DownloadApi
    {
        /// <summary>
        /// 从网络同步下载商品分页数据
        /// </summary>
        public ApiPagedResponse<T> DownloadProducts<T>(int pageIndex, DateTime lastSync)
        {
            const string url = "product/incremental/download/list";
            IDictionary<string, string> param = ApiRequester.GetDownloadRequestParam(pageIndex, lastSync);
            return ApiRequester.Get<ApiPagedResponse<T>>(url, param);
        }

        /// <summary>
        /// 增量下载
        /// </summary>
        public ApiPagedResponse<T> IncrementalDownload<T>(int pageIndex, DateTime lastSync, DownloadDataMetaAttribute downloadAtribute)
        {
            IDictionary<string, string> param = ApiRequester.GetDownloadRequestParam(pageIndex, lastSync);
            // downloadAtribute must not be null, since its ApiPath is read directly.
            return ApiRequester.Get<ApiPagedResponse<T>>(downloadAtribute.ApiPath, param);
        }
    }
}
