using System.Collections.Generic;

namespace Product.Model.Request
{
    /// <summary>
    /// 批量商户信息
    /// </summary>
    public class InvBatchInfoReq
    {
        /// <summary>
        /// ProductSpecId
        /// </summary>
        public List<long> productSpecIdList;
    }
    /// <summary>
    /// Public field rather than a property; Newtonsoft.Json serializes it all the same.
    /// </summary>
    public class InvAuthorityInfoReq
    {
        /// <summary>
        /// ProductSpecId
        /// </summary>
        public long productSpecId;
    }
}
