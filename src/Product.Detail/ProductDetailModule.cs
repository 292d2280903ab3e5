/*
 * Prism module that registers the product detail and price history views for region navigation
 * and, once initialized, resolves the event aggregator and region manager from the container into
 * its fields.
 */
using Prism.Ioc;
using Prism.Modularity;

using Prism.Events;
using System.Windows;
using Product.Model;
using MiveDor.Cashier.Common;
using Product.Detail.Views;
using Prism.Regions;

namespace Product.Detail
{
    public partial class ProductDetailModule : IModule
    {
        IEventAggregator eventAggregator;
        IRegionManager regionManager;

        /// <summary>
        /// The detail and price history screens, under the names the navigation calls use.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<ProductDetailView>();
            containerRegistry.RegisterForNavigation<ProductPriceHistoryInfoView>();
        }

        /// <summary>
        /// Prism calls this after RegisterTypes, so the container can already resolve these shared
        /// services here.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            this.eventAggregator = containerProvider.Resolve<IEventAggregator>();
            this.regionManager = containerProvider.Resolve<IRegionManager>();
        }
    }

}
