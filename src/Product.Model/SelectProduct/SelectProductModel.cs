using System.Windows.Media;

namespace Product.Model.SelectProduct
{
    /// <summary>
    /// 选择商品实体
    /// </summary>
    public class SelectProductModel
    {
        /// <summary>
        /// LedgerNav产品编码
        /// </summary>
        public string subNo { set; get; }

        /// <summary>
        /// 规格名称
        /// </summary>
        public string specName { set; get; }

        /// <summary>
        /// 规格Id
        /// </summary>
        public long specId { set; get; }

        /// <summary>
        /// LedgerNav商品列表的主键
        /// </summary>
        public string id { set; get; }

        /// <summary>
        /// 数据库ID
        /// </summary>
        public long balanceId { set; get; }

        public string hotKey { set; get; }
        public string productBarCode { set; get; }

        /// <summary>
        /// 拼音缩写
        /// </summary>
        public string mnemonicCode { set; get; }

        /// <summary>
        /// 电子秤码
        /// </summary>
        public string steelyardCode { set; get; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string prodtceName { set; get; }

        /// <summary>
        /// 商品销售单位
        /// </summary>
        public string productUnit { set; get; }

        /// <summary>
        /// 商品销售单位Id
        /// </summary>
        public long productUnitId { set; get; }


        /// <summary>
        /// Prices are decimals here, whereas StockListInfo holds Price as a string, so convert when
        /// copying between them.
        /// </summary>
        public decimal salePrice { set; get; }
        public decimal vipPrice { set; get; }

        /// <summary>
        /// 商品类目Id
        /// </summary>
        public string productCatorgryId { set; get; }

        /// <summary>
        /// 类目路径
        /// </summary>
        public string CategoryPath { get; set; }

        /// <summary>
        /// 类目名称
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int index { set; get; }

        /// <summary>
        /// 称重方式
        /// </summary>
        public int weightWay { set; get; }

        /// <summary>
        /// 是否有有效期
        /// </summary>
        public bool Expire { set; get; }

        /// <summary>
        /// validDays and expireDays are separate values, and nothing in this class ties either one
        /// to Expire.
        /// </summary>
        public int validDays { get; set; }

        public int expireDays { set; get; }

        /// <summary>
        /// 保质期描述
        /// </summary>
        public string ExpireDescription { set; get; }

        /// <summary>
        /// These dates are plain strings in whatever form the source supplies, so comparing them as
        /// strings is not a date comparison.
        /// </summary>
        public string launchDate { set; get; }
        public string productArea { set; get; }
        public string createDate { set; get; }
        /// <summary>
        /// productId is a number, distinct from id, which is a string key, and from balanceId.
        /// </summary>
        public long productId { set; get; }

        /// <summary>
        /// 品牌ID
        /// </summary>
        public long BrandId { set; get; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string BrandName { set; get; }
        /// <summary>
        /// 供应商ID
        /// </summary>
        public long SupplierId { set; get; }
        /// <summary>
        /// 供应商编号
        /// </summary>
        public string SupplierCode { set; get; }
        /// <summary>
        /// 供应商
        /// </summary>
        public string SupplierName { set; get; }

        /// <summary>
        /// 采购规格
        /// </summary>
        public decimal PurchaseSpec { set; get; }

        /// <summary>
        /// 标签编号
        /// </summary>
        public string labelNo { set; get; }

        /// <summary>
        /// 商品封面地址
        /// </summary>
        public string coverImageAddress { set; get; }

        /// <summary>
        /// 商品封面图片
        /// </summary>
        public ImageSource GoodsBitmapImage { get; set; }


        /// <summary>
        /// 规格库存数量
        /// </summary>
        public string inventoryNum { get; set; }
    }
}
