/*
 * A WPF canvas that draws one element of a label template on a design or preview surface: an
 * image, a barcode, a text line, or an editable line of text. The constructor copies font settings
 * from the LabelTemplateElement, then builds its children by element type, and applies the
 * element's rotation last. Editable line elements switch between a TextBox input mode and a
 * TextBlock view mode. A double-click enters input mode; Enter or losing focus returns to view
 * mode. The isContentInputable flag records which mode is active, and lblContent holds the
 * view-mode TextBlock. The public setters for font, size, weight, angle and barcode height change
 * both the visuals and the bound template element.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Helper.Graphic;
using MiveDor.Cashier.Infrastructure.Text;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Print.LabelPrinter;
using MiveDor.Cashier.Assests;
using MiveDor.Cashier.UI.Util;
namespace MiveDor.Cashier.Assests
{
    /// <summary>
    /// 标签元素
    /// </summary>
    public partial class LabelElement : Canvas
    {
        /// <summary>
        /// 删除该标签元素的方法，由外部注入
        /// </summary>
        public static Action<LabelElement> RemoveThisAction = null;

        /// <summary>
        /// 父画布
        /// </summary>
        public Canvas parent { get; set; }

        /// <summary>
        /// 标签内容文本
        /// </summary>
        public string Text
        {
            get
            {
                // In input mode the first child is the TextBox. Otherwise the text comes from the
                // view TextBlock, or is empty when there is neither.
                var child = Children[0] as TextBox;
                return child?.Text ?? lblContent?.Text ?? string.Empty;
            }
        }

        /// <summary>
        /// 是否选中(选中后显示虚线边框)
        /// </summary>
        public bool IsChecked
        {
            get => bChecked;

            set
            {
                // Selection shows only through the dashed rectangle's visibility, so the flag and
                // the border change together.
                bChecked = value;
                rectBorder.Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }

        // ReSharper disable once InconsistentNaming
        private readonly System.Windows.Media.Brush brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#8EA8DB"));


        /// <summary>
        /// The TextBlock shown in view mode for text and line elements. It is null for images and
        /// barcodes, and cleared while a line element is being edited; the font setters do nothing
        /// while it is null.
        /// </summary>
        private TextBlock lblContent;
        private bool bChecked;

        /// <summary>
        /// 虚线边框
        /// </summary>
        public Rectangle rectBorder;

        /// <summary>
        /// The model element that edits are written back to, so the template reflects font, size,
        /// weight, angle and barcode-height changes.
        /// </summary>
        private LabelTemplateElement labelTemplateElement;

        public LabelTemplateElement LabelTemplateElement
        {
            get => labelTemplateElement;
            set => labelTemplateElement = value;
        }

        private string fontName;
        private double fontSize;
        private string fontWeight;
        private RotateTransform transform;
        /// <summary>
        /// Barcode height in millimetres, as passed to SetBarCodeHeight and converted to pixels in
        /// UpdateBarCodeImage.
        /// </summary>
        private int barCodeHeight;


        private string barCodeContent;

        /// <summary>
        /// True while the TextBox input is shown. It stops double-clicks from reopening input and
        /// stops repeated switches back to view mode.
        /// </summary>
        private bool isContentInputable;
        private readonly int paperHeightInMm;
        private readonly double realCanvasHeight;

        public string FontName { get => fontName; set => fontName = value; }
        public double FontSize { get => fontSize; set => fontSize = value; }
        public string strFontWeight { get => fontWeight; set => fontWeight = value; }
        public RotateTransform rotateTransform { get => transform; set => transform = value; }
        public int BarCodeHeight { get => barCodeHeight; set => barCodeHeight = value; }
        public string BarCodeContent { get => barCodeContent; set => barCodeContent = value; }

        static readonly Logger logger = LogManager.GetCurrentClassLogger();
        public LabelElement()
        {

        }
        /// <param name="paperHegihtInMm">实际纸张高度,单位mm</param>
        /// <param name="scaling">实际设计画布与模板宽高比</param>
        public LabelElement(Common.Enums.LabelType labelType, LabelTemplateElement templateElement, bool isLoad, int paperHegihtInMm, double canvasHeight, double scaling)
        {
            // A default font name is used when the template element has none.
            FontName = templateElement.FontName.IsNotNullAndEmpty() ? templateElement.FontName : "微软雅黑";
            FontSize = templateElement.Fontsize;
            LabelTemplateElement = templateElement;
            strFontWeight = templateElement.FontWeight;
            paperHeightInMm = paperHegihtInMm;
            realCanvasHeight = canvasHeight;
            this.labelType = labelType;
            this.scaling = scaling;
            // Element types not matched here get no children, only the rotation below.
            switch (templateElement.type)
            {
                case ElementType.FigureElement:
                    SetImgStyle(templateElement);
                    break;
                case ElementType.BarCode:
                    SetBarCodeStyle(templateElement, paperHegihtInMm, canvasHeight);
                    break;
                case ElementType.TextElement:
                    {
                        string content = string.Empty;
                        if (EnumLabelTemplateElement.ImgUrl == templateElement.Key)
                        {
                            content = templateElement.Text;
                            SetLabelContentStyle(content);
                        }
                        else
                        {
                            // Title and content are joined with one space, e.g. Text "Price:" and
                            // Content "12.50" give "Price: 12.50". Online labels always show both.
                            // Other label types show both only when IsTitleContentLineSeparate is
                            // true for the key, and otherwise show the title alone.
                            if (LabelContentHelper.IsTitleContentLineSeparate(this.labelType, templateElement.Key))
                            {

                                content = $"{templateElement.Text} {templateElement.Content}";
                            }
                            else
                            {
                                if (this.labelType == LabelType.Online)
                                {
                                    content = $"{templateElement.Text} {templateElement.Content}";
                                }
                                else
                                {
                                    content = templateElement.Text;
                                }

                            }
                            SetLabelContentStyle(content);
                        }

                        break;
                    }
                case ElementType.LineElement:
                    SetCustomStyle(templateElement, isLoad);
                    break;
            }

            // The rotation turns about the element's top-left corner, since no centre is set. It
            // is kept in a field so RoateTransform can change the angle later without replacing
            // the transform.
            rotateTransform = new RotateTransform()
            {
                Angle = templateElement.Angle,
            };
            this.RenderTransform = rotateTransform;
        }

        void SetImgStyle(LabelTemplateElement templateElement)
        {
            // When the image file is missing, no background and no border are added, so the
            // element stays empty.
            if (!File.Exists(templateElement.Content))
            {
                return;
            }

            // Template sizes are multiplied by scaling, e.g. 200 × 0.5 gives 100. With scaling 0
            // (no DotWidth) both are 0, so the image keeps its own size.
            var w = ConvertCoordinate(templateElement.Width);
            var h = ConvertCoordinate(templateElement.Height);
            var isCustomSize = w > 0 && h > 0;
            // The source bitmap is disposed when this block ends, after it has been converted for
            // the background brush.
            using (var imgTemp = new System.Drawing.Bitmap(templateElement.Content))
            {


                if (isCustomSize)
                {
                    var genBitmap = ImageUtil.ResizeBitmap(imgTemp, w, h);
                    Background = new ImageBrush(CommonMethods.BitmapToBitmapSource(genBitmap));
                    Width = w;
                    Height = h;
                }
                else
                {
                    Background = new ImageBrush(CommonMethods.BitmapToBitmapSource(imgTemp));
                    Width = imgTemp.Width;
                    Height = imgTemp.Height;
                }
            }

            // The border copies the current Width and Height, so it is added only after the image
            // size has been set.
            AddBorder();

        }

        double scaling;
        /// <summary>
        /// Maps a template coordinate or size onto the design canvas by multiplying it by scaling
        /// and converting the result with ToInt.
        /// </summary>
        int ConvertCoordinate(int coord)
        {
            return (coord * scaling).ToInt();
        }

        /// <param name="paperHegihtInMm">打印机纸张的高度,单位mm</param>
        /// <param name="canvasHeight">画布的高度,单位像素</param>
        void SetBarCodeStyle(LabelTemplateElement templateElement, int paperHegihtInMm, double canvasHeight)
        {

            // The Image is added first so it is Children[0], which SetBarCodeHeight depends on.
            // The border is added after it so it sits on top. Both start at size 0 until
            // UpdateBarCodeImage sizes them.
            BarCodeHeight = templateElement.BarCodeHeight;
            BarCodeContent = templateElement.Content;
            var image = new System.Windows.Controls.Image
            {
                Height = 0,
                Width = 0
            };
            Children.Add(image);
            AddBorder();

            UpdateBarCodeImage(image, rectBorder, templateElement.BarCodeHeight, paperHegihtInMm, canvasHeight);
        }

        /// <summary>
        /// 设置字体样式
        /// </summary>
        void SetLabelContentStyle(string content)
        {
            // The 1,1 offset leaves a one-pixel margin on every side, which UpdateContentLayout
            // accounts for by adding 2 to the size.
            lblContent = SetLabelContentStyle(content, 1, 1);//用=原来的左上角坐标，减去当前标签元素在Canvas里的左上角坐标
            SetFontWeight(strFontWeight);
        }

        /// <summary>
        /// 设置字体样式
        /// </summary>
        TextBlock SetLabelContentStyle(string content, double xPositionOffset, double yPositionOffset)
        {
            // This display block wraps text that is too wide. Its SizeChanged handler keeps the
            // canvas the size of the text.
            TextBlock txtLabelContent = new TextBlock()
            {
                Text = content ?? string.Empty,
                FontSize = FontSize,
                Foreground = brush,
                TextWrapping = TextWrapping.Wrap,//超过宽度折行
            };
            SetFontFamily(txtLabelContent);
            // SetFontWeight works on lblContent, which is still null here because the field is
            // assigned only after this method returns, so this call does nothing; the caller
            // applies the weight once lblContent is set.
            SetFontWeight(strFontWeight);
            txtLabelContent.SizeChanged += UpdateContentLayout;

            Children.Add(txtLabelContent);
            // remember this is in a Canvas
            SetLeft(txtLabelContent, xPositionOffset);
            SetTop(txtLabelContent, yPositionOffset);
            return txtLabelContent;
        }

        /// <summary>
        /// Same as SetFontFamily but for the input TextBox. An empty FontName leaves the inherited
        /// font family in place.
        /// </summary>
        private void SetTxtContentFontFamily(Control txtLabelContent)
        {
            if (FontName.IsNotNullAndEmpty())
            {
                txtLabelContent.FontFamily = new FontFamily(FontName);
            }
        }

        private void SetFontFamily(TextBlock txtLabelContent)
        {
            if (FontName.IsNotNullAndEmpty())
            {
                txtLabelContent.FontFamily = new FontFamily(FontName);
            }
        }

        /// <summary>
        /// 设置成文本展示模式
        /// </summary>
        public void EnterViewMode()
        {
            // Acts only while a TextBox is the first child, i.e. in input mode; otherwise the call
            // does nothing.
            if (!(Children[0] is TextBox textBox)) return;
            SwitchCustomToViewMode(textBox);
        }

        /// <summary>
        /// 设置成输入模式(双击自定义标题时触发)
        /// </summary>
        void SetCustomStyle(LabelTemplateElement templateElement, bool isLoad = false)
        {
            // When a saved template is loaded, the stored Content is shown as text. A newly placed
            // element starts with an empty input box.
            if (isLoad)
            {
                SetLineElementViewStyle(templateElement?.Content ?? string.Empty);
            }
            else
            {
                SetLineElementInputStyle();
            }
             
            // The click handler is attached in both cases, so any line element can be reopened for
            // editing by double-clicking it.
            MouseLeftButtonDown += OpenDesignInput;
        }
        void CreateContentLabel()
        {
            // The shown text is read before the children are cleared, so the input box opens with
            // what was displayed.
            var textBlock = lblContent;
            var textContent = textBlock?.Text ?? string.Empty;
            Children.Clear();
            lblContent = null;

            SetLineElementInputStyle(textContent);
        }

        /// <summary>
        /// 设置成输入模式(双击自定义标题时触发)
        /// </summary>
        void SetLineElementInputStyle(string textContent = "")
        {
            var inputContentBox = new TextBox
            {
                BorderThickness = new Thickness(1),
                BorderBrush = brush,
                Focusable = true,
                Text = textContent,
                FontSize = FontSize
            };
            SetTxtContentFontFamily(inputContentBox);
            // The minimum size keeps an empty input box visible and clickable.
            inputContentBox.MinWidth = 40;
            inputContentBox.MinHeight = 10;
            //width随内容宽度变化而变化
            inputContentBox.SizeChanged += InputContentBox_SizeChanged;
            inputContentBox.KeyDown += InputContentBox_KeyDown;

            Children.Add(inputContentBox);
            inputContentBox.Focus();
            inputContentBox.LostFocus += SwitchInputToViewMode;//内容box失去焦点，就切换成首先的文本展示模式
            // The caret is put at the end of any existing text rather than selecting all of it.
            if (inputContentBox.Text.IsNotNullAndEmpty())
            {
                inputContentBox.Select(inputContentBox.Text.Length, 0);
            }

            isContentInputable = true;

        }

        void SwitchInputToViewMode(object sender, RoutedEventArgs e)
        {
            // Focus moving to another child of this element does not end editing.
            if (IsKeyboardFocusWithin)
            {
                return;
            }

            if (logger.IsDebugEnabled)
            {
                logger.Debug(Strings.DebugSwitchInputToViewMode);
            }

            if (!(sender is TextBox textBox)) return;

            if (isContentInputable == false) return;//表明目前已经是展示模式了

            //begin与end切换时，防止文本为空回调两次导致RemoveElementEvent
            if (string.IsNullOrEmpty(textBox.Text))
            {
                // An empty entry removes the element through the injected RemoveThisAction. If no
                // action is set, the element is left with no children.
                Children.Remove(textBox);
                RemoveThisAction?.Invoke(this);
                return;
            }

            SwitchCustomToViewMode(textBox);
        }
        /// <summary>
        /// 设置成展示模式
        /// </summary>
        void SetLineElementViewStyle(string textContent)
        {
            // Unlike the text-element block, this one does not wrap. The weight is applied after
            // lblContent is assigned, so SetFontWeight can reach it.
            lblContent = new TextBlock()
            {
                Text = textContent ?? string.Empty,
                FontSize = FontSize,
                Foreground = brush

            };
            SetFontFamily(lblContent);

            lblContent.SizeChanged += UpdateContentLayout;
            Children.Add(lblContent);
            SetLeft(lblContent, 1);
            SetTop(lblContent, 1);
            SetFontWeight(strFontWeight);
            isContentInputable = false;
        }
        LabelType labelType;
        /// <summary>
        /// This starts at the default date, so the first click always gives a large gap and never
        /// counts as a double-click.
        /// </summary>
        DateTime lastMouseUpTime;
        /// <summary>
        /// 双击进入输入模式
        /// </summary>
        void OpenDesignInput(object sender, MouseButtonEventArgs e)
        {
            if (isContentInputable)
            {
                if (logger.IsDebugEnabled)
                {
                    logger.Debug(Strings.DebugOpenDesignInput);
                }
                return;
            }

            DateTime now = DateTime.Now;
            double time_space = (now - lastMouseUpTime).TotalMilliseconds;

            if (logger.IsDebugEnabled)
            {
                logger.Debug(string.Format(Strings.DebugDoubleClickTime, time_space));
            }

            // Two clicks within 500 ms count as a double-click, e.g. clicks 300 ms apart open
            // input mode. The time is updated on every click, so a third click is measured from
            // the second.
            if (time_space <= 500)
            {
                CreateContentLabel();
            }
            lastMouseUpTime = now;
        }

        /// <summary>
        /// 标签元素的大小随展示文本变化(文本在1,1处，四周各留1像素给边框)
        /// </summary>
        void UpdateContentLayout(object sender, SizeChangedEventArgs e)
        {
            // Adding 2 covers the one-pixel offset on each side, e.g. text measuring 80×20 gives
            // an 82×22 element.
            Width = e.NewSize.Width + 2;
            Height = e.NewSize.Height + 2;
        }

        /// <summary>
        /// 标签元素的大小随输入框变化
        /// </summary>
        void InputContentBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The input box sits at the canvas origin with no margin, so the element takes its
            // size exactly.
            Width = e.NewSize.Width;
            Height = e.NewSize.Height;
        }

        void InputContentBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                SwitchCustomToViewMode(sender as TextBox);
            }
        }
        /// <summary>
        /// 将标签元素的编辑样式切换到文本显示模式
        /// </summary>
        public void SwitchCustomToViewMode(TextBox textBox)
        {
            // The guard makes repeated calls harmless, from Enter, LostFocus or EnterViewMode.
            // Clearing the children removes the TextBox before the view TextBlock is built.
            if (isContentInputable == false) return;
            string content = textBox.Text;
            Children.Clear();
            SetLineElementViewStyle(content);
        }

        /// <summary>
        /// 添加虚线边框
        /// </summary>
        void AddBorder()
        {
            // Two units of dash followed by two units of gap, in stroke-thickness units.
            var dashArray = new List<double>() { 2, 2 };

            // The border takes the element's current size. For barcodes that is 0 here and is
            // corrected in UpdateBarCodeImage. A zero-alpha fill is invisible but still lets the
            // whole rectangle take mouse hits, which the move cursor points to.
            rectBorder = new Rectangle
            {
                Width = Width,
                Height = Height,
                StrokeDashArray = new DoubleCollection(dashArray),
                StrokeThickness = 1,
                Stroke = brush,
                RadiusX = 2,
                RadiusY = 2,
                Visibility = Visibility.Hidden,
                Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00FFFFFF")),
                Cursor = Cursors.SizeAll
            };

            Children.Add(rectBorder);
        }

        /// <summary>
        /// 设置 标签内容元素 的字体
        /// </summary>
        public void SetFontName(string fontName)
        {
            // Without a view TextBlock, nothing changes, not even the FontName field.
            if (lblContent == null)
            {
                return;
            }

            FontName = fontName;
            if (fontName.IsNotNullAndEmpty())
            {
                lblContent.FontFamily = new FontFamily(fontName);
            }
        }

        /// <summary>
        /// 设置 标签内容元素 的文本大小
        /// </summary>
        public void SetFontSize(int fontSize)
        {
            if (lblContent == null)
            {
                return;
            }

            // The size is stored in the field and the template. GetMillimeterToDot returns its
            // input unchanged, so the TextBlock gets the same number.
            FontSize = fontSize;
            
            LabelTemplateElement.Fontsize = fontSize;
            lblContent.FontSize = GetMillimeterToDot(fontSize);
        }

        private double GetMillimeterToDot(double width)
        {
            return width;
        }

        /// <summary>
        /// 改变自定义标签元素的字体样式:粗体或细体
        /// </summary>
        public void SetFontWeight(string fontWeight)
        {
            if (lblContent == null) return;

            // Only the exact, case-sensitive string "Bold" gives bold; any other value, including
            // null, gives normal weight.
            if (fontWeight == "Bold")
            {
                lblContent.FontWeight = FontWeights.Bold;
            }
            else
            {
                lblContent.FontWeight = FontWeights.Normal;
            }

            strFontWeight = fontWeight;
            LabelTemplateElement.FontWeight = fontWeight;
        }

        /// <summary>
        /// 旋转 标签内容元素
        /// </summary>
        public void RoateTransform(int angle)
        {
            // This changes the transform object set in the constructor, so the visible rotation
            // updates immediately.
            rotateTransform.Angle = angle;
            LabelTemplateElement.Angle = angle;
        }

        /// <summary>
        /// 改变条形码的高度
        /// </summary>
        /// <param name="heightInMm">要修改的标签高度</param>
        /// <param name="paperHegihtInMm">打印机纸张的高度</param>
        /// <param name="canvasHeight">等比例缩放后Canvas的高度</param>
        public void SetBarCodeHeight(int heightInMm, int paperHegihtInMm, double canvasHeight)
        {
            BarCodeHeight = heightInMm;
            LabelTemplateElement.BarCodeHeight = heightInMm;

            // Relies on the barcode Image being the first child, as set up in SetBarCodeStyle.
            var child = Children[0] as System.Windows.Controls.Image;
            UpdateBarCodeImage(child, rectBorder, heightInMm, paperHegihtInMm, canvasHeight);
        }


        /// <summary>
        /// 更新条形码图片
        /// </summary>
        void UpdateBarCodeImage(Image image, Rectangle rectBorder, int barCodeHeightInMm, int paperHegihtInMm,
            double canvasHeight)
        {
            //真实高度
            Assert.GreaterThanZero(paperHegihtInMm, Strings.CheckBarCodeHasGreaterHightThanZero);
            // These checks keep the height calculation from dividing by a zero paper height or
            // working with a zero canvas height.
            Assert.GreaterThanZero(canvasHeight.ToInt(), Strings.CheckBarCodeHeight);
            //用户编辑的像素比
            var barcodeHeight = (barCodeHeightInMm * 1.0 / paperHegihtInMm * canvasHeight).ToInt();
            using (var img = BarcodeUtil.GeneratePixelBarcode(BarCodeContent, barcodeHeight, true))
            {
                // Scaling is applied here to the width only; the height already comes from the
                // scaled canvas height.
                var width = (img.Width * scaling).ToInt();
                var height = img.Height;
                var genBitmap = ImageUtil.ResizeBitmap(img, width, height);
                var sourceInContainer = ResourceUtil.BuildImageSource(genBitmap);
                var realWidth = genBitmap.Width;
                var realHeight = genBitmap.Height;

                // The element, the image and the border all take the resized bitmap's size, so the
                // border frames the barcode exactly.
                Width = realWidth;
                Height = realHeight;
                //标签预览界面，已经等比转换好的了，所以宽高直接显示。如果转第二次，就又错位了！
                image.Width = realWidth;
                image.Height = realHeight;

                image.HorizontalAlignment = HorizontalAlignment.Left;

                image.Source = sourceInContainer;

                rectBorder.Width = realWidth;
                rectBorder.Height = realHeight;
            }
            // The image and its border are both pinned to the element's top-left corner so they
            // line up.
            SetTop(image, 0);
            SetLeft(image, 0);
            //拖拽的矩形和自定义文本对齐
            SetLeft(rectBorder, 0);
            SetTop(rectBorder, 0);
        }
    }
}
