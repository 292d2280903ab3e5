using System.Collections.Generic;
using PropertyChanged;

namespace MiveDor.Cashier.Dtos.Product
{
    /// <summary>
    /// 商品分类
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class PosProductCategoryDto
    {
        /// <summary>
        /// 分类Id
        /// </summary>
        public string Id { get; set; }

        public long StoreId { get; set; }

        /// <summary>
        /// 上级分类Id，0为一级分类
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 分类路径
        /// </summary>
        public string CategoryPath { get; set; }

        /// <summary>
        /// 品类类型，1代表辅营
        /// </summary>
        public int PcType { get; set; }

        /// <summary>
        /// 是否内置
        /// </summary>
        public int BuiltIn { get; set; }

        /// <summary>
        /// 分类名称
        /// </summary>
        public string PcName { get; set; }

        /// <summary>
        /// 分类编号
        /// </summary>
        public string PcNo { get; set; }

        /// <summary>
        /// 分类层级，1为一级分类
        /// </summary>
        public int PcLevel { get; set; }

        public int ReturnRate { get; set; }

        /// <summary>
        /// 显示序号
        /// </summary>
        public int ShowNumber { get; set; }

        public string Memo { get; set; }

        public string Logo { get; set; }

        /// <summary>
        /// 数据状态，1为启用
        /// </summary>
        public int DataStatus { get; set; }

        /// <summary>
        /// 分类类型：普通或AI识别
        /// </summary>
        public ProductEnumType ProductEnumType { get; set; }

        /// <summary>
        /// 下级分类（界面展开时填充，不映射列）
        /// </summary>
        public List<PosProductCategoryDto> ChildNodes { get; set; }

        /// <summary>
        /// 界面上是否选中
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// 界面上是否展开显示下级分类
        /// </summary>
        public bool IsDisplayChild { get; set; }
    }
}
