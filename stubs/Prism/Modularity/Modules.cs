// Stand-in for Prism (Prism.Core, Prism.Wpf): Prism.Modularity, modules, the module catalog and the
// module manager that registers and initialises the catalog's modules.
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Ioc;

namespace Prism.Modularity
{
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }

    /// <summary>
    /// Names a module class (by default its type name).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
    }

    public interface IModuleInfo
    {
        string ModuleName { get; }

        /// <summary>
        /// The module class's assembly-qualified name.
        /// </summary>
        string ModuleType { get; }

        /// <summary>
        /// Where the module's assembly was found (a file URI), or null.
        /// </summary>
        string Ref { get; }
    }

    public interface IModuleCatalog
    {
        IEnumerable<IModuleInfo> Modules { get; }

        /// <summary>
        /// Fills the catalog (once).
        /// </summary>
        void Initialize();

        IModuleCatalog AddModule(IModuleInfo moduleInfo);
    }

    public interface IModuleManager
    {
        /// <summary>
        /// Registers and initialises every module of the catalog not yet initialised.
        /// </summary>
        void Run();
    }

    internal sealed class ModuleInfo : IModuleInfo
    {
        public ModuleInfo(string moduleName, Type moduleType, string reference)
        {
            ModuleName = moduleName;
            LoadedType = moduleType;
            ModuleType = moduleType.AssemblyQualifiedName;
            Ref = reference;
        }

        public string ModuleName { get; }

        public string ModuleType { get; }

        public string Ref { get; }

        public Type LoadedType { get; }
    }

    /// <summary>
    /// A catalog of the modules added to it; subclasses find more when initialised.
    /// </summary>
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<IModuleInfo> _modules = new List<IModuleInfo>();
        private bool _loaded;

        public IEnumerable<IModuleInfo> Modules => _modules.ToArray();

        public IModuleCatalog AddModule(IModuleInfo moduleInfo)
        {
            _modules.Add(moduleInfo);
            return this;
        }

        public void Initialize()
        {
            if (_loaded)
            {
                return;
            }

            _loaded = true;
            InnerLoad();
        }

        /// <summary>
        /// Adds the modules this catalog finds by itself.
        /// </summary>
        protected virtual void InnerLoad()
        {
        }
    }

    internal sealed class ModuleManager : IModuleManager
    {
        private readonly IModuleCatalog _catalog;
        private readonly IContainerExtension _container;
        private readonly HashSet<string> _initialized = new HashSet<string>();

        public ModuleManager(IModuleCatalog catalog, IContainerExtension container)
        {
            _catalog = catalog;
            _container = container;
        }

        public void Run()
        {
            _catalog.Initialize();
            foreach (var info in _catalog.Modules.Where(m => !_initialized.Contains(m.ModuleName)).ToList())
            {
                try
                {
                    var type = (info as ModuleInfo)?.LoadedType ?? Type.GetType(info.ModuleType, true);
                    var module = (IModule)_container.Resolve(type);
                    module.RegisterTypes(_container);
                    module.OnInitialized(_container);
                }
                catch (Exception exception)
                {
                    throw new InvalidOperationException($"The module '{info.ModuleName}' from {info.Ref} failed to initialise.", exception);
                }

                _initialized.Add(info.ModuleName);
            }
        }
    }
}
