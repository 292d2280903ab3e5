/*
 * Carries a list of product ids and a delete-confirmation flag.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Product.Model.Request
{
    public class OpenProductIdsReq
    {
        public bool deleteConfirmFlag;

        public List<long> productIds;
    }
}
