using MiveDor.Cashier.Infrastructure.Attr;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// Numeric values identify label elements, so renumbering an entry changes what every stored
    /// template resolves to. The LabelShowText text is the caption shown to users.
    /// </summary>
    public enum EnumLabelTemplateElement
    {
        /// <summary>
        /// FreeText is the only element without a caption and sits outside the 0-based numbering,
        /// so code that lists elements by their caption skips it.
        /// </summary>
        FreeText = -1,
        [LabelShowText(Text = "店铺名")]
        StoreName = 0,
        [LabelShowText(Text = "生产日期")]
        ProduceDate = 1,
        [LabelShowText(Text = "品名")]
        Pname = 2,
        [LabelShowText(Text = "保质期")]
        LifeDate = 3,
        [LabelShowText(Text = "条码")]
        PBarCode = 4,
        [LabelShowText(Text = "货号")]
        BarCode = 5,
        [LabelShowText(Text = "产地")]
        Place = 6,
        [LabelShowText(Text = "单位")]
        Unit = 7,
        [LabelShowText(Text = "重量")]
        Weight = 8,
        [LabelShowText(Text = "包装日期")]
        PackageDate = 9,
        [LabelShowText(Text = "上传logo")]
        UploadLogo = 10,
        [LabelShowText(Text = "规格")]
        Spec = 11,
        [LabelShowText(Text = "零售价")]
        Price = 12,
        [LabelShowText(Text = "小计")]
        Amount = 13,

        /// <summary>
        /// Values continue in sequence from Amount; new elements must take numbers above 30 so
        /// existing values stay unchanged.
        /// </summary>
        [LabelShowText(Text = "会员价")]
        VipPrice = 14,
        [LabelShowText(Text = "上市日期")]
        LaunchDate = 15,
        [LabelShowText(Text = "自定义1")]
        Custom1 = 16,
        [LabelShowText(Text = "自定义2")]
        Custom2 = 17,
        [LabelShowText(Text = "自定义3")]
        Custom3 = 18,
        [LabelShowText(Text = "特价")]
        SpecialPrice = 19,
        [LabelShowText(Text = "特价时间")]
        SpecialTime = 20,
        [LabelShowText(Text = "供应商编码")]
        SupplierCode = 21,
        [LabelShowText(Text = "供应商名称")]
        SupplierName = 22,
        [LabelShowText(Text = "类别")]
        CategoryName = 23,
        [LabelShowText(Text = "品牌")]
        BrandName = 24,
        [LabelShowText(Text = "自编码")]
        OwnCoding = 25,
        [LabelShowText(Text = "进货规格")]
        PurchaseSpec = 26,

        [LabelShowText(Text = "要货客户")]
        ProductRequester = 27,
        [LabelShowText(Text = "要货数量")]
        RequestQuantity = 28,
        [LabelShowText(Text = "拣货数量")]
        PickedQuantity = 29,

        /// <summary>
        /// Quantity takes the last number even though it is a basic field, so it has to stay at 30.
        /// </summary>
        [LabelShowText(Text = "数量/重量")]
        Quantity = 30,

        /// <summary>
        /// 二维码：the label printer prints the element's content as a QR code. No caption.
        /// </summary>
        二维码 = 31,

        // Names the label designer and the label printer use for the elements above. The label
        // printer prints the template content itself for the custom and free-text elements, so
        // its four fixed-content names sit on those values; 物料条码标签 only drops the title and
        // ImgUrl only marks a text element, so they share values without changing output.
        Custom = UploadLogo,
        ImgUrl = UploadLogo,
        SepcialText = FreeText,
        商品名称 = Custom1,
        条码 = Custom2,
        规格 = Custom3,
        供应商名称 = FreeText,
        物料条码标签 = Custom1,
        门店名称 = StoreName,
        打印日期 = ProduceDate,
        产品名 = Pname,
        保质期标签 = LifeDate,
        编码标签 = PBarCode,
        自编码标签 = BarCode,
        生产地标签 = Place,
        单位标签 = Unit,
        称重标签 = Weight,
        生产日期标签 = PackageDate,
        SKU规则 = Spec,
        零售价 = Price,
        总金额 = Amount,
        会员价 = VipPrice,
        起售日期标签 = LaunchDate,
        特价 = SpecialPrice,
        特价有效期 = SpecialTime,
        供应商编码 = SupplierCode,
        供应商 = SupplierName,
        商品类目 = CategoryName,
        品牌 = BrandName,
        自编码 = OwnCoding,
        窄标签规格 = PurchaseSpec,
        请货门店 = ProductRequester,
        请货数量 = RequestQuantity,
        拣货数量 = PickedQuantity,
        数量或重量标签商品 = Quantity,
    }
}
