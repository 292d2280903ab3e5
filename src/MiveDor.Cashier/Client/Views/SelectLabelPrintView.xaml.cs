/*
 * Product search window for label printing, bound to a PayMentViewModel resolved from
 * GlobalContainer. Search passes the text box content to SearchReal, and Escape or the close
 * button closes the window. Each row's print button publishes a one-label request on the Prism
 * event aggregator as a PritingProductsEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Prism.Events;
using Product.Core.Events;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Dtos.LabelPrint;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.UI.Controls;
using Prism.Commands;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// SelectLabelPrintView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectLabelPrintView
    {
        public SelectLabelPrintView()
        {
            InitializeComponent();
            DataContext = GlobalContainer.Resolve<PayMentViewModel>();
            // Points the view model's SubTitleBarCloseCommand at this window's CloseMe. A close
            // raised through the view model then closes this window. This uses a second Resolve
            // call rather than the DataContext.
            GlobalContainer.Resolve<PayMentViewModel>().SubTitleBarCloseCommand = new DelegateCommand(() => { CloseMe(); });
        }
        private void CloseMe()
        {
            Close();
        }

        private void TelnenexWateTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Marking the key as handled stops Escape from reaching other handlers before the
                // window closes.
                e.Handled = true;
                CloseMe();
            }
        }
        private void PosTextButton_Click(object sender, RoutedEventArgs e)
        {
            // The result of SearchReal is discarded, so the click does not wait for the search.
            _ = GlobalContainer.Resolve<PayMentViewModel>().SearchReal(searchText.Text);
        }

        /// <summary>
        /// 按标签类型的默认模板打印所选商品的一张标签
        /// </summary>
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            // The clicked element's DataContext is the product row; any other context ends the
            // handler.
            if (!((sender as FrameworkElement)?.DataContext is PosProductModelDto product))
                return;

            var label = new LabelPrintDto
            {
                name = product.name,
                PBarCode = product.barCode,
                CategoryName = product.categoryName,
                BrandName = product.brandName,
                Spec = product.specName,
                Unit = product.puName,
                Place = product.productArea,
                Price = product.salePrice,
                VipPrice = product.vipPrice,
                PrintCountString = "1"
            };
            // The event payload pairs the list of labels with LabelType.Label, cast to int.
            GlobalContainer.Resolve<IEventAggregator>().GetEvent<PritingProductsEvent>()
                .Publish(new Tuple<List<LabelPrintDto>, int>(new List<LabelPrintDto> { label }, (int)LabelType.Label));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CloseMe();
        }
    }
}
