/*
 * Draws selectable tag chips in wrapping rows straight from OnRender. Init turns each TagModel
 * into a FormattedText, padding names in delete mode, and recounts Count. OnRender lays the texts
 * out, stores each chip's rectangle in pairs and draws it as checked, unchecked or deletable.
 * OnMouseUp hit-tests against pairs to toggle a tag within MaxCount or, in delete mode, to confirm
 * and remove it. Init runs when TagModels is assigned or IsDelected changes, and pairs is filled
 * only by a render, so a click before the first render finds no chip.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using System.Globalization;
using System.Windows.Media.Imaging;

namespace Product.Controls.Controls
{
    /// <summary>
    /// 选择标签
    /// </summary>
    public class TagSelected: UserControl
    {
        /// <summary>
        /// Chip rectangles from the last render, keyed by displayed text, which OnMouseUp hit-tests
        /// against. Two tags with the same name share one key, and the first chip's rectangle is
        /// kept.
        /// </summary>
        Dictionary<string, Rect> pairs = new();
        /// <summary>
        /// Texts built by Init in TagModels order; OnRender lays them out in that same order.
        /// </summary>
        List<FormattedText> tags = new List<FormattedText>();
        /// <summary>
        /// Mark drawn in a checked chip's corner badge, built once per instance. The IconFont
        /// lookup runs during construction, so the control cannot be created without that
        /// application resource.
        /// </summary>
        private FormattedText formatted = new FormattedText(
            "\ue61e",
            CultureInfo.CurrentCulture,
            FlowDirection.LeftToRight,
            new Typeface((FontFamily)Application.Current.FindResource("IconFont"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
            12,
            new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF")));

        /// <summary>
        /// 间距
        /// </summary>
        private readonly double Spacing = 16;

        public TagSelected()
        {
            // Aliased edges keep the 1 px chip borders sharp instead of spreading them across two
            // pixel rows.
            RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
        }

        /// <summary>
        /// 选中命令
        /// </summary>
        public static readonly DependencyProperty SelectedCommandProperty = DependencyProperty.Register(
             "SelectedCommand",
             typeof(ICommand),
             typeof(TagSelected),
             new PropertyMetadata(null)
         );

        public ICommand SelectedCommand
        {
            get
            {
                return (ICommand)GetValue(SelectedCommandProperty);

            }
            set
            {
                SetValue(SelectedCommandProperty, value);

            }
        }

        /// <summary>
        /// 移除命令
        /// </summary>
        public static readonly DependencyProperty RemoveCommandProperty = DependencyProperty.Register(
                  "RemoveCommand",
                  typeof(ICommand),
                  typeof(TagSelected),
                  new PropertyMetadata(null)
              );

        public ICommand RemoveCommand
        {
            get
            {
                return (ICommand)GetValue(RemoveCommandProperty);

            }
            set
            {
                SetValue(RemoveCommandProperty, value);

            }
        }
        /// <summary>
        /// 删除命令
        /// </summary>
        public static readonly DependencyProperty DeletedCommandProperty = DependencyProperty.Register(
                 "DeletedCommand",
                 typeof(ICommand),
                 typeof(TagSelected),
                 new PropertyMetadata(null)
             );

        public ICommand DeletedCommand
        {
            get
            {
                return (ICommand)GetValue(DeletedCommandProperty);

            }
            set
            {
                SetValue(DeletedCommandProperty, value);

            }
        }

        public static readonly DependencyProperty ToastCommandProperty = DependencyProperty.Register(
                 "ToastCommand",
                 typeof(ICommand),
                 typeof(TagSelected),
                 new PropertyMetadata(null)
             );
        /// <summary>
        /// 提示
        /// </summary>
        public ICommand ToastCommand
        {
            get
            {
                return (ICommand)GetValue(ToastCommandProperty);

            }
            set
            {
                SetValue(ToastCommandProperty, value);

            }
        }

        /// <summary>
        /// Upper bound on checked tags, enforced only by clicks in OnMouseUp. Init just counts
        /// whatever is already checked, so a collection that arrives with more checked tags keeps
        /// them.
        /// </summary>
        public static readonly DependencyProperty MaxCountProperty = DependencyProperty.Register(
               "MaxCount",
               typeof(int),
               typeof(TagSelected),
               new PropertyMetadata(5)
           );

        public int MaxCount
        {
            get
            {
                return (int)GetValue(MaxCountProperty);
            }
            set
            {
                SetValue(MaxCountProperty, value);
            }
        }

        /// <summary>
        /// The callback fires only when a new collection is assigned, not when items are added or
        /// removed in place. That is why the delete path in OnMouseUp calls Init itself after
        /// removing an item.
        /// </summary>
        public static readonly DependencyProperty TagModelsProperty = DependencyProperty.Register(
             "TagModels",
             typeof(ObservableCollection<TagModel>),
             typeof(TagSelected), new PropertyMetadata(OnTarSelected)
         );

        public ObservableCollection<TagModel> TagModels
        {
            get
            {
                return (ObservableCollection<TagModel>)GetValue(TagModelsProperty);

            }
            set
            {
                SetValue(TagModelsProperty, value);

            }
        }

        /// <summary>
        /// Switching delete mode rebuilds the texts, since the padding appended to each name
        /// differs between the two modes.
        /// </summary>
        public static readonly DependencyProperty IsDelectedProperty = DependencyProperty.Register(
             "IsDelected",
             typeof(bool),
             typeof(TagSelected), new PropertyMetadata(false, OnIsDelected)
         );

        private static void OnIsDelected(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tagSelected = (TagSelected)d;
            tagSelected.Init();
        }

        public bool IsDelected
        {
            get
            {
                return (bool)GetValue(IsDelectedProperty);

            }
            set
            {
                SetValue(IsDelectedProperty, value);

            }
        }

        /// <summary>
        /// Number of checked tags, recomputed by Init and after each toggle or delete; OnMouseUp
        /// compares it with MaxCount.
        /// </summary>
        public static readonly DependencyProperty CountProperty = DependencyProperty.Register(
             "Count",
             typeof(int),
             typeof(TagSelected),
             new PropertyMetadata(0)
         );

        public int Count
        {
            get
            {
                return (int)GetValue(CountProperty);
            }
            set
            {
                SetValue(CountProperty, value);
            }
        }

        private static void OnTarSelected(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tagSelected = (TagSelected)d;
            tagSelected.Init();

        }

        protected override void OnRender(DrawingContext drawingContext)
        {

            // The transparent fill over the whole area makes empty space hit-testable, so
            // OnMouseUp is raised for clicks between chips too.
            drawingContext.DrawRectangle(System.Windows.Media.Brushes.Transparent, null, new Rect(0, 0, ActualWidth, ActualHeight));

            // pairs is rebuilt on every render, so hit-testing matches what was last drawn. The
            // layout cursor starts at x 0, y 5.
            pairs.Clear();
            var width = 0.0;
            var height = 5.0;
            foreach (var tag in tags)
            {
                // Maps the drawn text back to its model, comparing the padded name in delete mode.
                // Texts whose model is no longer in TagModels are skipped and get no rectangle.
                var current = TagModels?.FirstOrDefault(t => IsDelected ? t.Name + " \u00A0\u00A0" == tag.Text : t.Name == tag.Text);
                if (current == null)
                    continue;
                Pen pen = new Pen(CovertorBrush("#157CF6"), 1);
                Pen unChecked = new Pen(CovertorBrush("#D0D9E8"), 1);

                Rect backgroundRect;
                Point fixedPoint;

                // Each chip is the text width plus 28 wide (12 before the text, with room after it
                // for the badge or delete image) and 40 high, and rows step 40 + Spacing = 56.
                // Example with ActualWidth 300 and texts 100 wide: chips land at x 0 and x 144,
                // leaving the cursor at 288. The third wraps because 288 + 128 + 16 > 300, and
                // goes to x 0, y 61.
                if (width + tag.Width + 28 + Spacing > ActualWidth)
                {
                    width = 0;
                    height += 40 + Spacing;
                    fixedPoint = new Point(width + 12, height + tag.Height / 2 + 1);
                    backgroundRect = new Rect(width, height, tag.Width + 28, 40);
                    width += tag.Width + 28 + Spacing;
                }
                else
                {
                    fixedPoint = new Point(width + 12, height + (tag.Height / 2) + 1);
                    backgroundRect = new Rect(width, height, tag.Width + 28, 40);
                    width += tag.Width + 28 + Spacing;
                }
                // Only the first chip with a given text is recorded, so a duplicate name cannot be
                // clicked separately.
                if (!pairs.ContainsKey(tag.Text))
                    pairs.Add(tag.Text, backgroundRect);
                // Delete mode always uses the unchecked look plus the delete image, whatever
                // IsChecked holds.
                if (current.IsChecked && !IsDelected)
                {
                    tag.SetForegroundBrush(CovertorBrush("#157CF6"));
                    drawingContext.DrawRoundedRectangle(CovertorBrush("#ECF8FF"), pen, backgroundRect, 4, 4);
                    drawingContext.DrawText(tag, fixedPoint);

                    // The badge is a quad from (Right, Top+20) up to (Right, Top+4), then to
                    // (Right-4, Top) and across to (Right-20, Top): a corner triangle with its tip
                    // cut off. The 4 px circle drawn next rounds that tip, and the mark glyph sits
                    // 12 px in from the right edge.
                    var bottomRight = new Point(backgroundRect.Right, backgroundRect.Top + 20);
                    var bottomLeft = new Point(backgroundRect.Right - 20, backgroundRect.Top);
                    var startPoint = new Point(backgroundRect.Right - 4, backgroundRect.Top);
                    var endPoint = new Point(backgroundRect.Right, backgroundRect.Top + 4);

                    PathFigure pathFigure = new PathFigure();
                    pathFigure.StartPoint = bottomRight;

                    pathFigure.Segments.Add(new LineSegment(endPoint, isStroked: true));
                    pathFigure.Segments.Add(new LineSegment(startPoint, isStroked: true));
                    pathFigure.Segments.Add(new LineSegment(bottomLeft, isStroked: true));
                    pathFigure.Segments.Add(new LineSegment(bottomRight, isStroked: true));

                    PathGeometry pathGeometry = new PathGeometry();
                    pathGeometry.Figures.Add(pathFigure);
                    drawingContext.DrawGeometry(CovertorBrush("#157CF6"), null, pathGeometry);
                    //圆
                    drawingContext.DrawEllipse(CovertorBrush("#157CF6"), null, new Point(backgroundRect.Right - 4, backgroundRect.Top + 4), 4, 4);
                    //符号
                    drawingContext.DrawText(formatted, new Point(backgroundRect.Right - 12, backgroundRect.Top));
                }
                else
                {
                    // The brush is reset here because each FormattedText keeps the foreground last
                    // set on it, which may be the checked color from an earlier render.
                    tag.SetForegroundBrush(CovertorBrush("#333333"));
                    drawingContext.DrawText(tag, fixedPoint);
                    drawingContext.DrawRoundedRectangle(null, unChecked, backgroundRect, 4, 4);
                }
                if (IsDelected)
                {
                    ImageSource imageSource = BuilditmapImage("pack://application:,,,/MiveDor.Cashier.UI;component/Images/Product/Delect.png");
                    // The 25 px image sits 30 px in from the right edge and is centered vertically
                    // at Top + (40 - 25) / 2 = Top + 7.5.
                    drawingContext.DrawImage(imageSource, new Rect(backgroundRect.X + backgroundRect.Width - 30, backgroundRect.Y + (backgroundRect.Height - 25) / 2, 25, 25)); // 绘制图片  
                }
            }


            // Sets the control's own Height to the last row's top plus 50 (a 40 px chip plus a 10
            // px margin), so the parent gives room for every row; this requests a new layout pass.
            // With nothing drawn, height stays 5 and Height becomes 55.
            Height = height + 50;
        }
        /// <summary>
        /// 转换图片
        /// </summary>
        /// <exception cref="System.Exception"></exception>
        private static BitmapImage BuilditmapImage(string uri)
        {
            // Null or empty input yields null without touching the file system.
            if (System.String.IsNullOrEmpty(uri)) return null;
            BitmapImage bitmapImage = null;
            try
            {
                // Rooted file paths are read fully into memory before decoding. Anything else,
                // such as a pack URI, is handed to BitmapImage as a URI.
                if (Path.IsPathRooted(uri))
                {
                    byte[] bytes = ReadFileBytes(uri);
                    bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = new MemoryStream(bytes);
                    bitmapImage.EndInit();
                }
                else
                {
                    bitmapImage = new BitmapImage(new Uri(uri));
                }
            }
            catch (System.Exception)
            {
                // Any failure, such as a missing file or a bad URI, surfaces as this one exception
                // type and message.
                throw new System.Exception("Tag 控件异常");
            }
            return bitmapImage;
        }

        private static byte[] ReadFileBytes(string fileName)
        {
            // Opens the file read-only and reads Length bytes into one buffer; the stream is
            // closed on return.
            using (FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                int lenght = (int)stream.Length;
                byte[] bytes = new byte[lenght];
                stream.Read(bytes, 0, lenght);
                return bytes;
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {

            // Runs for any mouse button. Only the first rectangle containing the pointer is acted
            // on, because every path that finds a hit breaks out of the loop.
            foreach (var pair in pairs)
            {
                if (pair.Value.Contains(Mouse.GetPosition(this)))
                {
                    // Uses the same matching as OnRender, so in delete mode the padded key finds
                    // its model.
                    TagModel tagModel = TagModels.FirstOrDefault(t => IsDelected ? t.Name + " \u00A0\u00A0" == pair.Key : t.Name == pair.Key);
                    if (IsDelected)
                    {
                        var result = ShowTip("确认删除", "确认删除标签", tagModel.Name, "吗？", "确认删除", "取消");
                        // Only an explicit true from the dialog deletes; false or null leaves the
                        // tag in place.
                        if (result == true)
                        {
                            // DeletedCommand receives the model while it is still in TagModels.
                            // Removing it from the same collection does not run the TagModels
                            // callback, so Init is called to rebuild the texts and Count.
                            DeletedCommand?.Execute(tagModel);
                            TagModels.Remove(tagModel);
                            Init();
                            Count = TagModels.Count(t => t.IsChecked);
                        }
                        break;
                    }
                    // Reads as (below MaxCount and unchecked) or checked: a checked tag can always
                    // be cleared, and an unchecked one only while Count < MaxCount. Example with
                    // MaxCount 5 and Count 5: clicking an unchecked tag goes to ToastCommand with
                    // 5.
                    if (MaxCount > Count && tagModel.IsChecked == false || tagModel.IsChecked)
                    {
                        // Commands run before IsChecked flips, so handlers see the tag's state
                        // from before the click.
                        if (tagModel.IsChecked)
                            RemoveCommand?.Execute(tagModel);
                        else
                            SelectedCommand?.Execute(tagModel);

                        tagModel.IsChecked = !tagModel.IsChecked;
                        Count = TagModels.Count(t => t.IsChecked);
                        // The texts are unchanged, so a redraw is enough and Init is not needed.
                        InvalidateVisual();
                    }
                    else
                    {
                        // The current checked count is passed as the command parameter.
                        ToastCommand?.Execute(Count);
                    }
                    break;
                }
            }



        }

        /// <summary>
        /// Enumerates TagModels when it is set; without it no tags are built. It also recounts
        /// checked tags and requests a redraw.
        /// </summary>
        private void Init()
        {
            // Old texts are dropped first. With no collection, Count becomes 0 and the redraw
            // leaves an empty area.
            tags.Clear();
            if (TagModels == null)
            {
                Count = 0;
                InvalidateVisual();
                return;
            }
            foreach (var item in TagModels)
            {
                var text = item.Name;
                // The padding reserves room after the name for the delete image that OnRender
                // places inside the chip. It must match the suffix used for matching in OnRender
                // and OnMouseUp.
                if (IsDelected)
                    text += " \u00A0\u00A0";
                // Size 18 in the IconFont family sets the measured text width that OnRender's
                // layout is built on.
                FormattedText tag = new FormattedText(
                text,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface((FontFamily)Application.Current.FindResource("IconFont"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                18,
                CovertorBrush("#333333"));

                tags.Add(tag);
            }
            Count = TagModels.Count(t => t.IsChecked);
            InvalidateVisual();
        }

        /// <summary>
        /// 显示提示框
        /// </summary>
        /// <param name="customTitle">标题</param>
        private bool? ShowTip(string customTitle, string tipText1, string tipText2, string tipText3, string confirmText, string cancelText = "")
        {
            var message = new ShowMessageDialog();
            message.CustomTitle = customTitle;
            message.TipText1 = tipText1;
            message.TipText2 = tipText2;
            message.TipText3 = tipText3;
            message.TipTxt3TextVisVisibility = Visibility.Visible;
            message.ConfirmText = confirmText;
            // The cancel text is set only when non-empty; otherwise the dialog keeps its own
            // default.
            if (!string.IsNullOrEmpty(cancelText))
            {
                message.CancelText = cancelText;
            }
            // Returns the dialog's modal result, which the delete path treats as confirmed only
            // when true.
            return message.ShowDialog();
        }

        private SolidColorBrush CovertorBrush(string value)
        {
            // Returns a new brush for each call, parsed from a hex color string; ConvertFromString
            // throws on text it cannot parse.
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(value));
        }
    }
}
