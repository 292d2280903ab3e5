// Stand-in for Prism (Prism.Unity): the application base class that the program's App derives from.
// OnStartup sets up the view model locator, the Unity container with the framework's services, the
// application's registrations and module catalog, then the shell window and the modules.
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        private IContainerExtension _containerExtension;
        private IModuleCatalog _moduleCatalog;

        /// <summary>
        /// The container, set once OnStartup has begun the start-up.
        /// </summary>
        public IContainerProvider Container => _containerExtension;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            ConfigureViewModelLocator();
            Initialize();
            OnInitialized();
        }

        /// <summary>
        /// View models found by ViewModelLocationProvider are built by the container.
        /// </summary>
        protected virtual void ConfigureViewModelLocator()
        {
            ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) => Container.Resolve(type));
        }

        protected virtual void Initialize()
        {
            _containerExtension = CreateContainerExtension();
            _moduleCatalog = CreateModuleCatalog();
            RegisterRequiredTypes(_containerExtension);
            RegisterTypes(_containerExtension);
            ConfigureModuleCatalog(_moduleCatalog);

            var shell = CreateShell();
            if (shell != null)
            {
                ViewModelLocator.AutoWireIfNeeded(shell);
                RegionManager.SetRegionManager(shell, _containerExtension.Resolve<IRegionManager>());
                RegionManager.UpdateRegions();
                InitializeShell(shell);
            }

            InitializeModules();
        }

        protected virtual IContainerExtension CreateContainerExtension()
        {
            return new UnityContainerExtension();
        }

        protected virtual IModuleCatalog CreateModuleCatalog()
        {
            return new ModuleCatalog();
        }

        /// <summary>
        /// The framework's services. The event aggregator is built here, on the UI thread, so
        /// that UIThread subscriptions are posted to the dispatcher.
        /// </summary>
        protected virtual void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance(_moduleCatalog);
            containerRegistry.RegisterInstance<IEventAggregator>(new EventAggregator());
            containerRegistry.RegisterInstance<IRegionManager>(new RegionManager(_containerExtension));
            containerRegistry.RegisterInstance<IDialogService>(new DialogService(_containerExtension));
            containerRegistry.RegisterInstance<IModuleManager>(new ModuleManager(_moduleCatalog, _containerExtension));
        }

        /// <summary>
        /// The application's own registrations.
        /// </summary>
        protected virtual void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }

        /// <summary>
        /// The main window; an application without one returns null.
        /// </summary>
        protected virtual Window CreateShell()
        {
            return null;
        }

        protected virtual void InitializeShell(Window shell)
        {
            MainWindow = shell;
        }

        protected virtual void InitializeModules()
        {
            _containerExtension.Resolve<IModuleManager>().Run();
        }

        /// <summary>
        /// Shows the main window once everything is set up.
        /// </summary>
        protected virtual void OnInitialized()
        {
            MainWindow?.Show();
        }
    }
}
