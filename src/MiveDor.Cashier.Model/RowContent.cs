/*
 * Plain settable data for one configurable ticket row, pairing a content key and value with
 * display text and formatting choices; no logic or validation runs here.
 */
using Newtonsoft.Json;

namespace MiveDor.Cashier.Model
{
    using MiveDor.Cashier.Common.Enums;

    /// <summary>
    /// 小票内容行
    /// </summary>
    public class RowContent
    {
        public bool IsChecked { get; set; }

        public PayTicketContentType ContentKey { get; set; }

        public object ContentValue { get; set; }

        public string ShowContent { get; set; }

        public RowFormat RowFormat { get; set; }

        public FontStyle FontSyle { get; set; }

        public AlignStyle AlignStyle { get; set; }

        public QRCodeSizeMode QRCodeSizeMode { get; set; }

        public DataType DataType { get; set; }
    }
}
