/*
 * Request that sets one status, pStatus, on every product listed in productIds.
 */
using Product.Core.Enums;
using System.Collections.Generic;

namespace Product.Core.Models.Request
{
    public class OpenBatchUpdateStatusReq
    {
        public ProductStatusType pStatus;
        public List<long> productIds;
    }
}
