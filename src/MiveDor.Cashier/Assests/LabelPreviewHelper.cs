/*
 * Renders a whole LabelTemplateModel into a WPF canvas for preview. LabelPreview chooses a display
 * size, either by mapping the template onto the ruler or by fitting it into the canvas's current
 * size. It then clears and resizes the canvas, draws the background, and converts older-format
 * coordinates in place. After that it adds one LabelElement per template item and marks the
 * template as format 2. If the canvas's visual parent is a FrameworkElement and maxWidth is
 * positive, the canvas is scaled down to fit and the parent is sized to match.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Assests
{
    /// <summary>
    /// 标签预览助手
    /// </summary>
    public static class LabelPreviewHelper
    {
        /// <summary>
        /// The ruler mapping uses 370 pixels for 100 mm, i.e. 3.7 px per mm.
        /// </summary>
        public const int RulerLengthPixel = 370;
        public const int RulerLengthMm = 100;
        /// <summary>
        /// 标签预览
        /// </summary>
        public static void LabelPreview(Canvas canvas, LabelTemplateModel template, int maxWidth, bool autoResizeToRulerArea=true)
        {
            // The template size is treated as paper size in millimetres by ComputeLabelShowArea
            // and AddLabelElementToCanvas.
            var width = template.Width;
            var height = template.Height;


            int actualWidth;
            int actualHeight;
            if (autoResizeToRulerArea)
            {
                ComputeLabelShowArea(width, height, out actualWidth, out actualHeight);
            }
            else
            {
                //使用容器大小
                double scaleWidth, scaleHeight;
                // ActualWidth and ActualHeight are 0 before the canvas has been laid out; in that
                // case FitToContainerSize returns the template size unchanged.
                FitToContainerSize(canvas.ActualWidth, canvas.ActualHeight, width, height, out scaleWidth, out scaleHeight);
                actualWidth = scaleWidth.ToInt();
                actualHeight = scaleHeight.ToInt();
            }

            // Each call rebuilds the canvas from scratch, so repeated previews do not stack
            // elements.
            canvas.Children.Clear();

            //等比缩放
            canvas.Width = actualWidth;
            canvas.Height = actualHeight;
            // Pixels per template dot; without a DotWidth it is 0, which gives images no custom
            // size.
            var scaling = template.DotWidth>0 ? actualWidth * 1.0 / template.DotWidth : 0;

            AddBackgroundInternal(canvas, template.ImgPath, actualWidth, actualHeight);

            foreach (var item in template.LabelContents)
            {
                // Coordinates are rewritten on the template items themselves. This must happen
                // before SetFormatLatest, so a later preview of the same model does not scale them
                // a second time.
                ConvertToNewCoordinateOnDemand(template, item, actualWidth, actualHeight);
                AddLabelElementToCanvas(canvas,(LabelType)template.LabelType, item, true, actualHeight,height, scaling);
            }

            SetFormatLatest(template);

            //概率出现attach和detach事件,外部判断后重新设置MaxWidth
            var viewContainer = VisualTreeHelper.GetParent(canvas);
            // The scale stays 1 when the canvas already fits within maxWidth.
            double innerScale = 1.0;
            if (viewContainer != null)
            {
                var element = viewContainer as FrameworkElement;
                if (element != null)
                {
                    if (maxWidth > 0)
                    {
                        if (actualWidth > maxWidth)
                        {
                            // For example, maxWidth 300 and actualWidth 400 give 0.75. A
                            // ScaleTransform changes only rendering, not layout, which is why the
                            // parent is sized to the scaled dimensions explicitly.
                            innerScale = maxWidth * 1.0 / actualWidth;
                            canvas.RenderTransform = new ScaleTransform(innerScale, innerScale);
                        }
                        else
                        {
                            // This clears a scale left over from an earlier preview.
                            canvas.RenderTransform = null;
                        }

                        element.Width = canvas.Width * innerScale;
                        element.Height = canvas.Height * innerScale;
                    }
                }

            }


        }

        /// <summary>
        /// The longer side is mapped onto the ruler. For example, 80×50 has ratio 1.6, so width =
        /// 80/100 × 370 = 296 and height = 50/80 × 296 = 185. Tall or square paper maps its height
        /// instead, and width = ratio × height.
        /// </summary>
        public static void ComputeLabelShowArea(int paperWidth, int paperHeight, out int width, out int height)
        {
            var ratio = paperWidth * 1.0 / paperHeight;
            if (ratio > 1)
            {
                width = (paperWidth * 1.0 / LabelPreviewHelper.RulerLengthMm * LabelPreviewHelper.RulerLengthPixel).ToInt();
                height = (paperHeight * 1.0 / paperWidth * width).ToInt();
            }
            else
            {
                height = (paperHeight * 1.0 / LabelPreviewHelper.RulerLengthMm * LabelPreviewHelper.RulerLengthPixel).ToInt();
                width = (ratio * height).ToInt();
            }
        }

        public static void FitToContainerSize(double containerWidth, double containerHeight, double contentWidth, double contentHeight, out double actualWidth, out double actualHeight)
        {
            if (containerWidth <= 0 || containerHeight <= 0)
            {
                actualWidth = contentWidth;
                actualHeight = contentHeight;
                return;
            }
            var accwh = containerWidth / containerHeight;
            var contentwh = contentWidth / contentHeight;
            // A container wider in proportion than the content is limited by height. For example,
            // a 400×200 container (ratio 2.0) with 80×50 content (ratio 1.6) gives height 200 and
            // width 200/50 × 80 = 320.
            if (accwh > contentwh)//高度受限
            {
                actualHeight = containerHeight - 0;
                actualWidth = actualHeight / contentHeight * contentWidth;
            }
            else//宽度受限
            {
                actualWidth = containerWidth - 0;
                actualHeight = actualWidth / contentWidth * contentHeight;
            }
        }

        /// <summary>
        /// 标签背景图片
        /// </summary>
        public static void AddBackgroundInternal(Canvas canvas, string path, int width, int height)
        {
            // A missing or empty path clears any earlier background instead of keeping it.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                canvas.Background = null;
                return;
            }

            // The bitmap is converted at the display size, so the background fills the canvas
            // exactly.
            var imgSource = CommonMethods.BitmapToBitmapSource(new System.Drawing.Bitmap(path), width, height);
            canvas.Background = new ImageBrush()
            {
                ImageSource = imgSource
            };

        }

        /// <summary>
        /// 如果转换过了，就不再转换
        /// </summary>
        public static void ConvertToNewCoordinateOnDemand(LabelTemplateModel labelTemplate, LabelTemplateElement item,int canvasWidth,int canvasHeight)
        {
            // Before format 2, item positions are in template dots and are scaled to canvas
            // pixels. For example, X 400 of DotWidth 800 on a 296 px canvas gives 148. A zero dot
            // size leaves that axis unchanged.
            if (labelTemplate.FormatVersion < 2)
            {
                var x = item.X;
                var y = item.Y;
                if (labelTemplate.DotWidth > 0)
                {
                    x = ((item.X * 1.0 / labelTemplate.DotWidth) * canvasWidth).ToInt();
                }
                if (labelTemplate.DotHeight > 0)
                {
                    y = ((item.Y * 1.0 / labelTemplate.DotHeight) * canvasHeight).ToInt();
                }
                item.X = x;
                item.Y = y;
            }
        }

        /// <summary>
        /// 添加单个标签元素到画布
        /// </summary>
        /// <param name="realCanvasHeight">等比例放大后画布的高度</param>
        /// <param name="paperHeight">纸张真实高度,单位mm</param>
        /// <param name="scaling">设计视图比纸张大小的比例</param>
        public static LabelElement AddLabelElementToCanvas(Canvas canvas, Common.Enums.LabelType labelType, LabelTemplateElement templateElement, bool isLoadHistory, double realCanvasHeight, int paperHeight, double scaling)
        {
            // With isLoadHistory true, line elements open in view mode showing their stored
            // content instead of an input box.
            var labelElement = new LabelElement(labelType, templateElement, isLoadHistory, paperHeight,realCanvasHeight,scaling)
            {
                parent = canvas,
                Focusable = true
            };

            canvas.Children.Add(labelElement);
           
            // Item coordinates are already in canvas pixels, so they are used as they are.
            Canvas.SetLeft(labelElement, templateElement.X);
            Canvas.SetTop(labelElement, templateElement.Y);

            return labelElement;
        }

        /// <summary>
        ///  兼容字典表存储的大小
        /// </summary>
        public static void SetFormatLatest(LabelTemplateModel template)
        {
            // Marks the coordinates as canvas pixels so ConvertToNewCoordinateOnDemand leaves them
            // alone on later previews.
            template.FormatVersion = 2;
        }

    }

}
