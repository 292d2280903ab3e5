/*
 * Holds one product entry keyed by balanceId, with hot key, barcode, code, name, unit, prices,
 * category, valid days, label number, spec and cover image; plain data with no logic.
 */
namespace MiveDor.Cashier.Dtos.Product
{
    public class PosProductInBalanceDto
    {
        /// <summary>
        /// Defaults to 1, so a new instance has weightWay 1 unless the caller sets it.
        /// </summary>
        public int weightWay { get; set; } = 1;

        //
        // 摘要:
        //     商品Id
        public long id { get; set; }

        /// <summary>
        /// The product id above is a long, but productId further down is a string; the two are
        /// separate values and nothing here keeps them in step.
        /// </summary>
        public long balanceId { get; set; }

        //
        // 摘要:
        //     快捷键
        public string hotKey { get; set; }

        //
        // 摘要:
        //     商品条形码
        public string productBarCode { get; set; }

        //
        // 摘要:
        //     内码
        public string inBalanceCode { get; set; }

        //
        // 摘要:
        //     商品名称
        public string prodtceName { get; set; }

        //
        // 摘要:
        //     商品单位
        public string productUnit { get; set; }

        //
        // 摘要:
        //     商品单位Id
        public long productUnitId { get; set; }

        //
        // 摘要:
        //     商品零售价
        public decimal salePrice { get; set; }

        //
        // 摘要:
        //     VIP价格
        public decimal vipPrice { get; set; }

        //
        // 摘要:
        //     商品分类Id
        public string productCatorgryId { get; set; }

        //
        // 摘要:
        //     商品id
        public string productId { get; set; }

        //
        // 摘要:
        //     有效期天数
        public int validDays { get; set; }

        /// <summary>
        /// Defaults to false, so a new entry is not flagged for deletion unless set.
        /// </summary>
        public bool deleteFlag { get; set; }

        public string labelNo { get; set; }

        //
        // 摘要:
        //     商品规格
        public long SpecId { get; set; }

        //
        // 摘要:
        //     商品规格图片
        public string coverImageAddress { get; set; }
    }
}
