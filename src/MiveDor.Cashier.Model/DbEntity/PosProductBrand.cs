/*
 * Describes a tenant's product brand with its name, code and sort number; DeleteFlag marks a brand
 * as deleted while keeping the record.
 */
namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 商品品牌（pos_product_brand）
    /// </summary>
    public class PosProductBrand
    {
        public long ID { get; set; }

        public long TenantId { get; set; }

        //品牌名称
        public string PbName { get; set; }

        //品牌编码
        public string PbCode { get; set; }

        //排序号
        public int PbNumber { get; set; }

        public bool DeleteFlag { get; set; }
    }
}
