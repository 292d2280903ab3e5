// Stand-in for Prism (Prism.Wpf): Prism.Modularity.DirectoryModuleCatalog, which loads the assemblies
// of a folder and catalogs the module classes they hold. The folder's assemblies also serve as the
// place where the modules' own references are looked for.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Prism.Logging;

namespace Prism.Modularity
{
    public class DirectoryModuleCatalog : ModuleCatalog
    {
        private string _directory;

        /// <summary>
        /// The folder of the module assemblies; a relative path is taken from the application's
        /// base directory.
        /// </summary>
        public string ModulePath { get; set; }

        protected override void InnerLoad()
        {
            _directory = Path.IsPathRooted(ModulePath) ? ModulePath : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ModulePath ?? string.Empty);
            if (!Directory.Exists(_directory))
            {
                throw new DirectoryNotFoundException($"The module folder '{_directory}' does not exist.");
            }

            AppDomain.CurrentDomain.AssemblyResolve += ResolveFromModuleDirectory;
            var stubsName = typeof(IModule).Assembly.GetName().Name;

            foreach (var file in Directory.GetFiles(_directory, "*.dll"))
            {
                AssemblyName assemblyName;
                try
                {
                    assemblyName = AssemblyName.GetAssemblyName(file);
                }
                catch (BadImageFormatException)
                {
                    // A native library: no modules in it.
                    continue;
                }

                var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName.Name);
                if (assembly == null)
                {
                    try
                    {
                        assembly = Assembly.LoadFrom(file);
                    }
                    catch (Exception exception)
                    {
                        PrismTrace.Error($"The assembly '{file}' could not be loaded", exception);
                        continue;
                    }
                }

                // Only assemblies built against the module contract can hold modules.
                if (assembly.GetReferencedAssemblies().All(r => r.Name != stubsName))
                {
                    continue;
                }

                foreach (var type in GetLoadableTypes(assembly).Where(t => t.IsClass && !t.IsAbstract && typeof(IModule).IsAssignableFrom(t)))
                {
                    var name = type.GetCustomAttribute<ModuleAttribute>()?.ModuleName ?? type.Name;
                    AddModule(new ModuleInfo(name, type, new Uri(file).AbsoluteUri));
                }
            }
        }

        private static Type[] GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(t => t != null).ToArray();
            }
        }

        private Assembly ResolveFromModuleDirectory(object sender, ResolveEventArgs args)
        {
            var path = Path.Combine(_directory, new AssemblyName(args.Name).Name + ".dll");
            return File.Exists(path) ? Assembly.LoadFrom(path) : null;
        }
    }
}
