using System.Collections.Generic;

namespace Product.Model
{
    /// <summary>
    /// 商品添加编辑时需要的模型
    /// </summary>
    public class ProductAddAndEditModel
    {
        #region Properties

        /// <summary>
        /// 条码集合
        /// </summary>
        public List<string> barCodeList { get; set; }

        /// <summary>
        /// 分类
        /// </summary>
        public long categoryId { get; set; }

        /// <summary>
        /// 主图链接
        /// </summary>
        public string coverImageAddress { get; set; }

        /// <summary>
        /// 初始库存
        /// </summary>
        public decimal invNum { get; set; }

        /// <summary>
        /// 助记码
        /// </summary>
        public string mnemonicCode { get; set; }

        /// <summary>
        /// 是否允许超卖
        /// </summary>
        public int overSellFlag { get; set; }

        /// <summary>
        /// 商品名称	
        /// </summary>
        public string pName { get; set; }

        /// <summary>
        /// 商品状态
        /// </summary>
        public int pStatus { get; set; }

        /// <summary>
        /// 商品Id
        /// </summary>
        public long productId { get; set; }

        /// <summary>
        /// 商品规格Id
        /// </summary>
        public long productSpecId { get; set; }

        /// <summary>
        /// 商品组合
        /// </summary>
        public List<ProductSlaveVo> productConcatList { get; set; }

        /// <summary>
        /// 商品类型
        /// </summary>
        public string productTypeEnum { get; set; }

        /// <summary>
        /// 进货价
        /// </summary>
        public decimal purPrice { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal salePrice { get; set; }

        /// <summary>
        /// 包装商品类型
        /// </summary>
        public string slaveProductTypeEnum { get; set; }

        /// <summary>
        /// 电子秤编码
        /// </summary>
        public string steelyardCode { get; set; }

        /// <summary>
        /// 商品标签列表
        /// </summary>
        public List<ProductTagVo> tagList { get; set; }

        /// <summary>
        /// 是否用于时价 0：否  1：是
        /// </summary>
        public int timePriceFlag { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public long unitId { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string unitName { get; set; }

        /// <summary>
        /// 会员价
        /// </summary>
        public decimal vipPrice { get; set; }

        /// <summary>
        /// 称重模式 0：只称量 1：称量再计价
        /// </summary>
        public string weightWay { get; set; }

        #endregion
    }
}
