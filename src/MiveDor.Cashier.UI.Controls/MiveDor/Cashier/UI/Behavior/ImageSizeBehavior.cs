/*
 * Publishes an Image's rendered size. On every SizeChanged it copies ActualHeight and ActualWidth
 * into the ImageHeight and ImageWidth dependency properties so other bindings can use them. Both
 * stay 0.0 until the image's first size change.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace MiveDor.Cashier.UI.Behavior
{
    public class ImageSizeBehavior : Microsoft.Xaml.Behaviors.Behavior<Image>
    {
        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(ImageSizeBehavior), new PropertyMetadata(0.0));
        public double ImageHeight
        {
            get => (double)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(double), typeof(ImageSizeBehavior), new PropertyMetadata(0.0));
        public double ImageWidth
        {
            get => (double)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SizeChanged += Image_SizeChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Unsubscribing keeps a detached image from calling back into this behavior.
            AssociatedObject.SizeChanged -= Image_SizeChanged;
        }

        private void Image_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // ActualHeight and ActualWidth already hold the new size when SizeChanged is raised.
            ImageHeight = AssociatedObject.ActualHeight;
            ImageWidth = AssociatedObject.ActualWidth;
        }
    }
}
