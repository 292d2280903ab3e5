/*
 * Code-behind for the product detail view: it loads its XAML and, on each render pass, scrolls the
 * named scroll viewer back to the top.
 */
using Prism.Events;
using Product.Controls.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
#pragma warning disable 1591

namespace Product.Detail.Views
{
	/// <summary>
	/// ProductDetailView
	/// </summary>
	public partial class ProductDetailView : UserControl, IComponentConnector
	{
		public ProductDetailView()
		{
			this.InitializeComponent();
		}

        private void btnViewCode_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The null check covers a render before the XAML field is connected, and resetting on each
        /// render makes the content show from its top.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (this.scroll != null)
            {
                scroll.ScrollToTop();
            }
        }
	}
}
