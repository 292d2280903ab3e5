/*
 * Response for an incremental product-data query. ActualData converts the inherited Data with
 * ToDynamicObject into BaseDataIncrRes and caches the result. Its list holds, per download data
 * type, the current and latest versions, the increment file name and a result code.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Http;
using System.Collections.Generic;

namespace Product.Model
{
    public class IncrProductResponseData : ApiResponse
    {
        private BaseDataIncrRes _actualData;
        public BaseDataIncrRes ActualData
        {
            get
            {
                // Lazy read: a non-null result is cached. If Data is null or converts to null, the
                // field stays null and the conversion is tried again on the next read.
                return _actualData ?? (_actualData = Data?.ToDynamicObject<BaseDataIncrRes>());
            }
            set
            {
                // Assigning replaces the cached object, so later reads no longer look at Data.
                _actualData = value;
            }
        }
    }
    public class BaseDataIncrRes
    {
        [JsonProperty(PropertyName = "incrDataResult")]
        public List<FileTypeAndVersionAndRes> IncrDataResult { get; set; }
    }
    public class FileTypeAndVersionAndRes
    {
        [JsonProperty(PropertyName = "currVersion")]
        public string CurrVersion { get; set; }

        [JsonProperty(PropertyName = "downloadDataType")]
        public string DownloadDataType { get; set; }

        [JsonProperty(PropertyName = "incrFileName")]
        public string IncrFileName { get; set; }

        [JsonProperty(PropertyName = "latestVersion")]
        public string LatestVersion { get; set; }

        [JsonProperty(PropertyName = "resultCode")]
        public string ResultCode { get; set; }
    }
}
