/*
 * Request body for a batch stock cancellation. It carries a waste type and memo, plus one WasteVo
 * per line naming the product, spec, inventory batch number and quantity written off.
 */
using System.Collections.Generic;

namespace Product.Model.Stock
{
    public class BatchWarehouseCancelPara
    {
        public string wasteType { get; set; }

        public string wasteMemo { get; set; }

        public List<WasteVo> wasteList { get; set; }
    }

    public class WasteVo
    {
        public decimal breakageQuantity { get; set; }

        public string invBatchNo { get; set; }

        public long productId { get; set; }

        public long productSpecId { get; set; }
    }
}
