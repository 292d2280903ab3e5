/*
 * Wraps a list of per-product stock entries with the shared response status fields.
 */
using System.Collections.Generic;

namespace Product.Model.Response
{
    /// <summary>
    /// 获取库存信息
    /// </summary>
    public class InventoryInfoResultModel:ProductResBase
    {
        public List<InventoryInfoReq> InventoryInfoReq { get; set; }
    }
}
