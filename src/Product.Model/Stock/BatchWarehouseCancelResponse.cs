/*
 * Response to a batch cancellation. It adds an InvWasteListResp record to the common
 * ProductResBase fields, holding the waste number, reason, type, creator, time, totals and its
 * line items.
 */
using System.Collections.Generic;
using Product.Model.Response;

namespace Product.Model.Stock
{
    public class BatchWarehouseCancelResponse :  ProductResBase
    {

        public InvWasteListResp InvWasteListResp { get; set; }
    }


    public class InvWasteListResp
    {
        public string createUser { get; set; }

        public long id { get; set; }

        /// <summary>
        /// The totals come back as strings, unlike the decimal quantities sent in each WasteVo.
        /// </summary>
        public string total { get; set; }

        public string totalPrice { get; set; }

        public List<InvWasteListVo> wasteList { get; set; }

        public string wasteNo { get; set; }

        public string wasteReason { get; set; }

        public string wasteSpecies { get; set; }

        public string wasteTime { get; set; }

        public string wasteTypeConvert { get; set; }

    }
}
