/*
 * Paged request for a download call that adds the date to download for.
 */
using System;

namespace MiveDor.Cashier.Service.ServerApi.Model.Download
{
    public class ApiDownloadRequest : ApiPage
    {
        /// <summary>
        ///     下载日期
        /// </summary>
        public DateTime date { get; set; }
    }
}
