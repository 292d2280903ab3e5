/*
 * JSON types for adding products in a batch. The request wraps a list of ProductCommonAddBatch
 * items. The response returns Data as a list of lists of dataId/tableName pairs, plus a message, a
 * success flag, a key sign and a trace number.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Product.Model
{
    public class OpenProductCommonAddReq
    {
        [JsonProperty("productCommonAddBatchDtos")]
        public List<ProductCommonAddBatch> ProductCommonAddBatchDtos { get; set; }
    }


    public class ProductCommonAddBatch
    {
        /// <summary>
        /// Guid is not nullable, so each item always carries an id, unlike the nullable category,
        /// price and unit.
        /// </summary>
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("barCode")]
        public string BarCode { get; set; }

        [JsonProperty("categoryId")]
        public long? CategoryId { get; set; }

        [JsonProperty("coverImageAddress")]
        public string CoverImageAddress { get; set; }

        [JsonProperty("pName")]
        public string PName { get; set; }

        [JsonProperty("salePrice")]
        public decimal? SalePrice { get; set; }

        [JsonProperty("unitId")]
        public long? UnitId { get; set; }
    }

    public class BatchAddProductResponse
    {
        [JsonProperty("data")]
        public List<List<ProductAddDataResp>> Data { get; set; }

        [JsonProperty("key_sign")]
        public string KeySign { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// Nullable, so a response without success parses as null rather than false.
        /// </summary>
        [JsonProperty("success")]
        public bool? Success { get; set; }

        [JsonProperty("trace_no")]
        public string TraceNo { get; set; }
    }

    public class ProductAddDataResp
    {
        [JsonProperty("dataId")]
        public string DataId { get; set; }

        [JsonProperty("tableName")]
        public string TableName { get; set; }
    }


}
