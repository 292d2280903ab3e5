namespace Product.Model.Stock
{
    /// <summary>
    /// Supplier details. The province, city and county codes are strings, so any leading zeros are
    /// kept.
    /// </summary>
    public class SupplierDetailInfo
    {
        /// <summary>
        ///  地址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        ///  市级地区code
        /// </summary>
        public string cityCode { get; set; }

        /// <summary>
        ///  联系人
        /// </summary>
        public string contacts { get; set; }

        /// <summary>
        ///  区级地区code
        /// </summary>
        public string countyCode { get; set; }

        /// <summary>
        ///  联系电话
        /// </summary>
        public string phone { get; set; }

        /// <summary>
        ///  省级地区code
        /// </summary>
        public string provinceCode { get; set; }

        /// <summary>
        ///  供货商名称
        /// </summary>
        public string supplierName { get; set; }

    }
}
