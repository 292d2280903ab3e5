/*
 * Draws a 19×19 check-mark image in the top-right corner of the adorned element, and ShowAdorner
 * and HideAdorner toggle its visibility. The image sits on a Canvas held in a VisualCollection,
 * which WPF reaches through VisualChildrenCount and GetVisualChild.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MiveDor.Cashier.UI.Adorners
{
    public class MemberLevelsAdorner : Adorner
    {
        private VisualCollection _visuals;

        private Canvas _grid;
        private Image _image;

        public MemberLevelsAdorner(UIElement adornedElement) : base(adornedElement)
        {
            // Owning the collection through this adorner makes the Canvas its visual child.
            _visuals = new VisualCollection(this);

            _image = new Image
            {
                Source = new BitmapImage(new Uri("pack://application:,,,/MiveDor.Cashier.UI;component/Images/Common/gouxuan@2x.png", UriKind.RelativeOrAbsolute)),
                Width = 19,
                Height = 19,
            };

            _grid = new Canvas();
            _grid.Children.Add(_image);

            _visuals.Add(_grid);
        }

        public void ShowAdorner()
        {
            _image.Visibility = Visibility.Visible;
        }

        public void HideAdorner()
        {
            _image.Visibility = Visibility.Hidden;
        }

        protected override int VisualChildrenCount => _visuals.Count;

        protected override Visual GetVisualChild(int index)
        {
            return _visuals[index];
        }
        protected override Size MeasureOverride(Size constraint)
        {
            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The Canvas covers the whole adorner area.
            _grid.Arrange(new Rect(finalSize));

            // A left margin of the width minus 20.5 leaves the 19-wide image 1.5 from the right
            // edge, matching the 1.5 top margin. For example, width 100 gives a left margin of
            // 79.5.
            _image.Margin = new Thickness(finalSize.Width - 20.5, 1.5, 0, 0);
            return base.ArrangeOverride(finalSize);
        }
    }
}
