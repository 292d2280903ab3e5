using Prism.Ioc;
using Prism.Modularity;
using Product.Core.Interfaces;
using Product.Detail.Views;
using Product.Main.Views;

namespace Product.Main
{
    [Module(ModuleName = "ProductMainModule")]
    public partial class ProductMainModule : IModule
    {

        /// <summary>
        /// Nothing is resolved or navigated once the module is loaded, so the body stays empty.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

    }
}
