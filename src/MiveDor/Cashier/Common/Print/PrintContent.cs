using System.Text;

namespace MiveDor.Cashier.Common.Print
{
    /// <summary>
    /// One output element. Which of Content or BitmapFile is used depends on Format.
    /// </summary>
    public class PrintContent
    {
        /// <summary>
        /// 输出的格式 文本Text 或者 图片 Image
        /// </summary>
        public Enums.RowFormat Format { get; set; }

        /// <summary>
        /// Format = Text时，输出文字
        /// </summary>
        public StringBuilder Content { get; set; }

        /// <summary>
        /// Format = RowFormat.Image时，输出纯图片类型
        /// </summary>
        public string BitmapFile { get; set; }
        /// <summary>
        /// RowFormat = RowFormat2,设置当前元素文本相对元素的位置
        /// </summary>
        public Enums.AlignStyle AlignStyle { get; set; }
        /// <summary>
        /// RowFormat = RowFormat2,设置当前元素文字字体的样式
        /// </summary>
        public Common.Enums.FontStyle FontStyle { get; set; }
    }


    public class RowPara
    {
        /// <summary>
        /// The lowercase name is kept as it is. Renaming it may break serialized data or
        /// reflection.
        /// </summary>
        public Common.Enums.DataType type { get; set; }
        /// <summary>
        /// 新增文本元素标志（将当前打印请求元素替换为一个新建空行元素）
        /// </summary>
        public bool IsEmplty { get; set; }
        public object RowData { get; set; }

        public int RowIndex { get; set; }

        /// <summary>
        /// 设置当前元素文本相对元素的位置
        /// </summary>
        public Enums.AlignStyle AlignStyle { get; set; }

        /// <summary>
        /// 设置当前元素文字字体的样式
        /// </summary>
        public Common.Enums.FontStyle FontStyle { get; set; }

        /// <summary>
        /// 当前元素的分隔/间隔样式线条
        /// </summary>
        public Common.Enums.LineStyle LineStyle { get; set; }

        /// <summary>
        /// 当前元素所占的最大长度（汉字占2个长度，英文占1个长度）
        /// </summary>
        public int Width { get; set; }
    }


    public class RowTemplate
    {
        /// <summary>
        /// 布局百分比
        /// </summary>
        public int Percent { get; set; } = 100;
        /// <summary>
        /// 当前行的控件类型
        /// </summary>
        public Common.Enums.ControlType ControlType { get; set; }

        /// <summary>
        /// 当前行的对应键
        /// </summary>
        public Common.Enums.TicketKeyType Key { get; set; }

        /// <summary>
        /// 当前行的对应值
        /// </summary>
        public object Content { get; set; }

        /// <summary>
        /// 设置当前元素文本相对元素的位置(左中右)
        /// </summary> 
        public Common.Enums.AlignStyle AlignStyle { get; set; }

        /// <summary>
        /// 设置当前元素文字字体的样式（floatS浮尾小、largeS大、normalN正常、smallS小）
        /// </summary>
        public Common.Enums.FontStyle FontStyle { get; set; }

        /// <summary>
        /// 当前元素的分隔/间隔样式线条
        /// </summary>
        public Common.Enums.LineStyle LineStyle { get; set; }

        /// <summary>
        /// 元素前缀
        /// </summary>
        public string Prefix { get; set; }

        /// <summary>
        /// 元素中间缀
        /// </summary>
        public string Middle { get; set; }

        /// <summary>
        /// 元素后缀
        /// </summary>
        public string Suffix { get; set; }

        /// <summary>
        /// RowFormat3、RowFormat4、RowFormat7、RowFormat8时需要赋值 （列表表格）
        /// </summary>
        public int Percent2 { get; set; }  //=4表示四个值传递进来。 

    }
}
