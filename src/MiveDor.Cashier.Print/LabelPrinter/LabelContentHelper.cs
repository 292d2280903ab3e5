/*
 * Turns a label template and a list of items into the PrintData that the printer classes consume.
 * BuildPrintData copies the template's page layout and the printer's settings, adds the local DPI,
 * and calls BuildPrintContents. That method yields one content group per item, holding one
 * positioned element per template entry, with text, barcode or QR data filled from the item by
 * element key. For label types where IsTitleContentLineSeparate is true, an element keeps its
 * title in data and carries the item value in PairedValue instead of one joined string. The
 * remaining helpers format amounts and expiry days and supply a sample item.
 */
namespace MiveDor.Cashier.Print.LabelPrinter
{
    using NLog;
    using MiveDor.Cashier.Common.Enums;
    using MiveDor.Cashier.Common.Extens;
    using MiveDor.Cashier.Dtos.Enums;
    using MiveDor.Cashier.Infrastructure.Extensions;
    using MiveDor.Cashier.Infrastructure.Helper;
    using MiveDor.Cashier.Model;
    using MiveDor.Cashier.Model.Common.Extensions;
    using MiveDor.Cashier.Print;
    using System;
    using System.Collections.Generic;

    public static class LabelContentHelper
    {
        private const string PAIRED_VALUE_KEY_SUFFIX = "_value";
        private static readonly Logger s_logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Walks the items in order and, for each item, every template element in order. The result
        /// has one LabelPrintContentObject per item, and an empty list when there are no items.
        /// Each element starts as title plus MiddleText. The switch then replaces or extends that
        /// text, or moves the value aside for pairing. Any element whose data ends up null or empty
        /// is left out of its group.
        /// </summary>
        private static List<LabelPrintContentObject> BuildPrintContents(LabelTemplateModel labelTempalte, List<LabelPrintmodel> printItems, string storeName)
        {
            List<LabelPrintContentObject> onjectList = new List<LabelPrintContentObject>();
            List<LabelTemplateElement> labelContents = labelTempalte.LabelContents;
            // Cast once per call, because both the initial data and the pairing decision depend on
            // this label type.
            LabelType labelType = (LabelType)labelTempalte.LabelType;
            foreach (LabelPrintmodel model in printItems)
            {
                List<LabelPrintContent> contents = new List<LabelPrintContent>();
                // The copy count from PrintCount is stored on the group and again on each element.
                LabelPrintContentObject contentObject = new LabelPrintContentObject
                {
                    sheets = model.PrintCount
                };
                foreach (LabelTemplateElement element in labelContents)
                {
                    string title;
                    // The quantity-or-weight element takes its title from the item, not the
                    // template: "重量" when weightWay is 称重计费, otherwise "数量". Every other element
                    // uses the template's Text.
                    if (element.Key == EnumLabelTemplateElement.数量或重量标签商品)
                    {
                        title = (model.weightWay == WeightWay.称重计费) ? "重量" : "数量";
                    }
                    else
                    {
                        title = element.Text;
                    }
                    // Style, geometry and copy count are copied from the template and the item.
                    // Bold is chosen only when FontWeight is exactly "加粗". Data starts as title
                    // plus MiddleText, except on 物料条码 labels or for the 物料条码标签 element. There it
                    // starts empty, so only a value set below can make the element print.
                    LabelPrintContent content = new LabelPrintContent {
                        fontSize = element.Fontsize,
                        FontName = element.FontName,
                        fontSizeStyle = (element.FontWeight == "加粗") ? FontStyle.BOLD : FontStyle.NA,
                        sheets = model.PrintCount,
                        x = element.X,
                        y = element.Y,
                        roateAngle = element.Angle,
                        logoPath = element.ImgPath,
                        barCodeHeight = element.BarCodeHeight,
                        contentWidth = element.Width,
                        contentHeight = element.Height,
                        key = element.Key.ToString(),
                        alignStyle = element.AlignStyle,
                        data = (labelType != LabelType.物料条码 && (element.Key != EnumLabelTemplateElement.物料条码标签)) ? (title + element.MiddleText) : ""
                    };
                    // The result depends only on the label type, so within one template either
                    // every element with a non-empty pairedValue is paired or none is.
                    bool isNewLine = IsTitleContentLineSeparate(labelType, element.Key);
                    string pairedValue = null;
                    switch (element.Key)
                    {
                        // These four print the template's fixed Content, which replaces the title
                        // and MiddleText entirely.
                        case EnumLabelTemplateElement.商品名称:
                        case EnumLabelTemplateElement.条码:
                        case EnumLabelTemplateElement.规格:
                        case EnumLabelTemplateElement.供应商名称:
                            content.data = element.Content;
                            content.dataType = DataType.TEXT;
                            break;

                        // This is the pattern for most text cases. With separate lines, the value
                        // goes to pairedValue and data keeps the title for now. Otherwise the
                        // value is appended inline; for example, Text "T:", MiddleText " " and
                        // storeName "S1" give data "T: S1".
                        case EnumLabelTemplateElement.门店名称:
                            if (isNewLine)
                            {
                                pairedValue = storeName;
                            }
                            else
                            {
                                content.data = content.data + storeName;
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.打印日期:
                            if (isNewLine)
                            {
                                // The date is read from the clock while building, once per element
                                // and item, not at print time.
                                pairedValue = DateTimeExtensions.ToDateString(DateTime.Now);
                            }
                            else
                            {
                                content.data = content.data + DateTimeExtensions.ToDateString(DateTime.Now);
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        // The product name is always appended inline, even on label types that
                        // pair, so it never gets a PairedValue.
                        case EnumLabelTemplateElement.产品名:
                            content.data = content.data + model.name;
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.保质期标签:
                            if (isNewLine)
                            {
                                pairedValue = model.LifeDate;
                            }
                            else
                            {
                                content.data = content.data + model.LifeDate;
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        // The title is dropped, and the barcode data is PBarCode alone. An empty
                        // PBarCode removes the element at the final check.
                        case EnumLabelTemplateElement.编码标签:
                            content.data = model.PBarCode;
                            content.dataType = DataType.BARCODE;
                            break;

                        // Uses the same PBarCode value, but appends it to the title as plain text
                        // instead of encoding it as a barcode.
                        case EnumLabelTemplateElement.自编码标签:
                            content.data = content.data + model.PBarCode;
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.生产地标签:
                            if (isNewLine)
                            {
                                pairedValue = model.Place;
                            }
                            else
                            {
                                content.data = content.data + model.Place;
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.单位标签:
                            if (isNewLine)
                            {
                                pairedValue = model.Unit;
                            }
                            else
                            {
                                content.data = content.data + model.Unit;
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        // Weight and total amount fill pairedValue; with inline titles they are also
                        // appended to the title as text.
                        case EnumLabelTemplateElement.称重标签:
                            // In the paired layout, the data type is left to the pairing step
                            // below, which sets TEXT only when WeightText is non-empty.
                            pairedValue = model.WeightText;
                            if (!isNewLine) content.SetTypeAndAppend(DataType.TEXT, model.WeightText);
                            break;

                        case EnumLabelTemplateElement.生产日期标签:
                            if (isNewLine)
                            {
                                pairedValue = model.PackageDate;
                            }
                            else
                            {
                                content.data = content.data + model.PackageDate;
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        // Like the fixed text cases, the QR code encodes the template's Content,
                        // not any item field.
                        case EnumLabelTemplateElement.二维码:
                            content.data = element.Content;
                            content.dataType = DataType.QRCODE;
                            break;

                        case EnumLabelTemplateElement.SKU规则:
                            if (isNewLine)
                            {
                                pairedValue = model.Spec;
                            }
                            else
                            {
                                content.data = content.data + model.Spec;
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.零售价:
                            if (isNewLine)
                            {
                                // Prices become fixed two-decimal text; for example, 7.8 becomes
                                // "7.80".
                                pairedValue = GetAmountText(model.Price);
                            }
                            else
                            {
                                content.data = content.data + GetAmountText(model.Price);
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.总金额:
                            // The amount text is computed once and then used either as the paired
                            // value or appended inline.
                            pairedValue = GetAmountText(model.Amount);
                            if (!isNewLine) content.SetTypeAndAppend(DataType.TEXT, pairedValue);
                            break;

                        case EnumLabelTemplateElement.会员价:
                            if (isNewLine)
                            {
                                // A VipPrice of zero or below yields an empty string. Inline, only
                                // the title prints; in the paired layout, pairing is skipped and
                                // no data type is set in this case.
                                pairedValue = (model.VipPrice > 0M) ? GetAmountText(model.VipPrice) : "";
                            }
                            else
                            {
                                content.data = content.data + ((model.VipPrice > 0M) ? GetAmountText(model.VipPrice) : "");
                                content.dataType = DataType.TEXT;
                            }
                            break;

                        case EnumLabelTemplateElement.起售日期标签:
                            if (isNewLine)
                            {
                                // LaunchDate goes through Convert.ToDateTime before formatting. A
                                // value it cannot convert throws and stops building the whole
                                // list.
                                pairedValue = DateTimeExtensions.ToDateString(Convert.ToDateTime(model.LaunchDate));
                            }
                            else
                            {
                                content.data = content.data + DateTimeExtensions.ToDateString(Convert.ToDateTime(model.LaunchDate));
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.特价:
                        {
                            // Follows the same rule as the member price: only a positive
                            // SpecialPrice produces text.
                            string amountText = (model.SpecialPrice > 0M) ? GetAmountText(model.SpecialPrice) : "";
                            if (isNewLine)
                            {
                                pairedValue = amountText;
                            }
                            else
                            {
                                content.data = content.data + amountText;
                                content.dataType = DataType.TEXT;
                            }
                            break;
                        }
                        case EnumLabelTemplateElement.特价有效期:
                            if (isNewLine)
                            {
                                pairedValue = model.SpecialTime;
                            }
                            else
                            {
                                content.data = content.data + model.SpecialTime;
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.供应商编码:
                            if (isNewLine)
                            {
                                pairedValue = model.SupplierCode;
                            }
                            else
                            {
                                content.data = content.data + model.SupplierCode;
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.供应商:
                            if (isNewLine)
                            {
                                pairedValue = model.SupplierName;
                            }
                            else
                            {
                                content.data = content.data + model.SupplierName;
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.商品类目:
                            if (isNewLine)
                            {
                                pairedValue = model.CategoryName;
                            }
                            else
                            {
                                content.data = content.data + model.CategoryName;
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.品牌:
                            if (isNewLine)
                            {
                                pairedValue = model.BrandName;
                            }
                            else
                            {
                                content.data = content.data + model.BrandName;
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.自编码:
                            if (isNewLine)
                            {
                                pairedValue = model.OwnCoding;
                            }
                            else
                            {
                                content.data = content.data + model.OwnCoding;
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.窄标签规格:
                            if (isNewLine)
                            {
                                pairedValue = model.PurchaseSpec.ToString();
                            }
                            else
                            {
                                content.data = content.data + model.PurchaseSpec.ToString();
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.请货门店:
                            if (isNewLine)
                            {
                                pairedValue = model.RequesterName.ToString();
                            }
                            else
                            {
                                content.data = content.data + model.RequesterName.ToString();
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.请货数量:
                            if (isNewLine)
                            {
                                // Requested and picked quantities are formatted with
                                // KeepSignificantString, not with the fixed two decimals used for
                                // prices.
                                pairedValue = model.RequestQuantity.KeepSignificantString();
                            }
                            else
                            {
                                content.data = content.data + model.RequestQuantity.KeepSignificantString();
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.拣货数量:
                            if (isNewLine)
                            {
                                pairedValue = model.PickingQuantity.KeepSignificantString();
                            }
                            else
                            {
                                content.data = content.data + model.PickingQuantity.KeepSignificantString();
                            }
                            content.dataType = DataType.TEXT;
                            break;

                        case EnumLabelTemplateElement.数量或重量标签商品:
                        {
                            // For 称重计费 items the unit is appended to the quantity text; for
                            // example, "1.5" with Unit "kg" gives "1.5kg". Other items show the
                            // number alone, which matches the title chosen above.
                            string weightText = model.Quantity.KeepSignificantString();
                            string quantityText = (model.weightWay == WeightWay.称重计费) ? (weightText + model.Unit) : weightText;
                            if (isNewLine)
                            {
                                pairedValue = quantityText;
                            }
                            else
                            {
                                content.data = content.data + quantityText;
                            }
                            content.dataType = DataType.TEXT;
                            break;
                        }
                        default:
                            // Keys without a case here, 物料条码标签 among them, only log a warning and
                            // keep the data set when the element was created.
                            s_logger.Warn($"未处理的标签元素[{element.Key}]，程序可能存在疏漏，请检查！");
                            break;
                    }
                    // Pairing replaces data with the bare title, without MiddleText, and forces
                    // TEXT. An empty or null value skips this step and leaves data as title plus
                    // MiddleText.
                    if (isNewLine && !String.IsNullOrEmpty(pairedValue))
                    {
                        content.IsPaired = true;
                        content.dataType = DataType.TEXT;
                        content.data = title;
                        content.PairedValue = pairedValue;
                    }
                    // Elements whose data is null or empty are dropped from the group, such as a
                    // barcode with no PBarCode or an element on a 物料条码 label whose value is empty.
                    if (!string.IsNullOrEmpty(content.data))
                    {
                        contents.Add(content);
                    }
                }
                contentObject.contents = contents;
                // A group is added even when all of its elements were dropped, so the list keeps
                // one entry per item.
                onjectList.Add(contentObject);
            }
            return onjectList;
        }

        /// <summary>
        /// Returns true for 用料包 and 门店称重物料标签 labels and false for all others; elementType does not
        /// affect the result.
        /// </summary>
        public static bool IsTitleContentLineSeparate(LabelType labelType, EnumLabelTemplateElement elementType)
        {
            if (labelType == LabelType.用料包 || labelType == LabelType.门店称重物料标签)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Formats as fixed-point with two decimals, using the current culture's decimal separator.
        /// </summary>
        private static string GetAmountText(decimal price)
        {
            return price.ToString("f2");
        }

        /// <summary>
        /// 准备数据
        /// </summary>
        public static LabelPrintmodel GetDemoLabelPrintModel()
        {
            string today = DateTime.Now.ToDateString();
            string tenDayBefore = DateTime.Now.AddDays(10).ToDateString();
            // Builds a sample item with fixed values for previews. Price comes from the current
            // time formatted as H.mm and then passed through ToDecimal, so at 14:07 the text is
            // "14.07". SpecialTime runs from today to ten days later.
            LabelPrintmodel data = new LabelPrintmodel
            {
                name = "纯牛奶",
                Spec = "250ml",
                Unit = "盒",
                LaunchDate = today,
                LifeDate = "30天",
                PBarCode = "6971258741295",
                OwnCoding = "123456789",
                Place = "深圳",
                PrintCountString = "1",
                ProduceDate = today,

                Price = $"{DateTime.Now:H.mm}".ToDecimal(0),
                VipPrice = 7.89M,
                SpecialPrice = 1.23M,
                SpecialTime = $"{today}至{tenDayBefore}",
                Amount = 10.92M,
                PackageDate = today,
                WeightText = "1.23kg",
                BrandName = "臻品",
                CategoryId = 0,
                CategoryName = "食品",
                SupplierCode = "9527",
                SupplierName = "默认货商",
                PurchaseSpec = 24,

                RequesterName = "罗湖店",
                RequestQuantity = 500.00M,
                PickingQuantity = 499.00M,

                Quantity = 499.00M
            };
            return data;
        }

        public static PrintData BuildPrintData(LabelTemplateModel labelTempalte,
            LabelPrinterModel printerSetting, List<LabelPrintmodel> printItems, string storeName)
        {
            // Item1 and Item2 of GetDPI become localDpiX and localDpiY.
            var dpi = CommonMethods.GetDPI();
            // Layout comes from the template, while port, DPI and font capabilities come from the
            // printer settings; PortName takes the setting's driverName. Contents are built
            // eagerly here, so any exception from BuildPrintContents surfaces from this call.
            var printData = new PrintData
            {
                columnSpace = labelTempalte.ColumnSpace,
                rowSpace = labelTempalte.RowSpace,
                rowCount = labelTempalte.RowCount,
                Rows = labelTempalte.Rows,
                leftSpace = labelTempalte.LeftSpace,
                TopSpace = labelTempalte.TopSpace,
                width = labelTempalte.Width,
                height = labelTempalte.Height,
                CavasWidth = labelTempalte.DotWidth,
                CavasHeight = labelTempalte.DotHeight,
                printDpi = printerSetting.dpi,
            
                PortType = printerSetting.PortType,
                PortName = printerSetting.driverName,
                localDpiX = dpi.Item1,
                localDpiY = dpi.Item2,
                printContents = BuildPrintContents(labelTempalte, printItems, storeName),

                IsChineseFontBuiltin = printerSetting.IsChineseFontBuiltin,
                PrintingFont = printerSetting.PrintingFont,
                SupportBmpInstruction = printerSetting.SupportBmpInstruction,
                PaperMedia = labelTempalte.PaperMedia,
                PrintDirection = labelTempalte.PrintDirection,
                MarkOffset = labelTempalte.MarkOffset,

                ContentDirection = labelTempalte.ContentDirection
            };
            return printData;
        }

        public static string BuildExpireDayInfo(bool hasExpiration, int expireDays)
        {
            // No expiration, or a day count of zero or less, gives an empty string. Otherwise the
            // result is the day count followed by 天; for example, 30 gives "30天".
            if (!hasExpiration || expireDays <= 0)
            {
                return "";
            }
            return $"{expireDays}天";
        }
    }

    /// <summary>
    /// One positioned element on a label. Normally data is the full printed text, barcode or QR
    /// payload. When IsPaired is true, data holds only the title and PairedValue holds the item
    /// value.
    /// </summary>
    public class LabelPrintContent
    {
        public string key { get; set; }

        public string data { get; set; }

        public int x { get; set; }

        public int XOffset { get; set; }

        public int y { get; set; }

        public int sheets { get; set; }

        public DataType dataType { get; set; }

        public int barCodeHeight { get; set; }

        public string logoPath { get; set; }

        public int roateAngle { get; set; }

        public int fontSize { get; set; }

        public string FontName { get; set; }

        public AlignStyle alignStyle { get; set; }

        public FontStyle fontSizeStyle { get; set; }

        public int contentWidth { get; set; }

        public int contentHeight { get; set; }

        public bool IsPaired { get; set; }
        public string PairedValue { get; set; }

        /// <summary>
        /// Sets the type and appends to the existing data. String concatenation treats a null data
        /// as empty, so both "" and null followed by "1.23kg" give "1.23kg".
        /// </summary>
        public void SetTypeAndAppend(DataType dataType, string data)
        {
            this.dataType = dataType;
            this.data += data;
        }
    }

    /// <summary>
    /// Holds all printable elements for one item, with the number of copies taken from that item's
    /// PrintCount.
    /// </summary>
    public class LabelPrintContentObject
    {
        public int sheets { get; set; }

        public List<LabelPrintContent> contents { get; set; }
    }
}
