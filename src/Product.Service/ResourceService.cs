/*
 * Reads resources embedded in a named module's assembly. GetResourceAssembly finds that assembly,
 * and GetFileList and ReadTextResource both go through it; only those two members return data,
 * while the other read methods throw NotSupportedException.
 */
using Product.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Product.Service
{
  public class ResourceService : IResourceService
  {
    public List<string> GetFileList(string moduleName, string catalogue)
    {
      // Contains matches the catalogue text anywhere in a resource name, not only as a folder
      // prefix, so "img" matches both "Mod.img.a.png" and "Mod.bigimg.b.png".
      return ResourceService.GetResourceAssembly(moduleName).GetManifestResourceNames().Where<string>(o => o.Contains(catalogue)).ToList<string>();
    }

    public byte[] ReadBinaryFile(string moduleName, string filePath)
    {
      throw new NotSupportedException();
    }

    public byte[] ReadBinaryResource(string moduleName, string resourceName)
    {
      throw new NotSupportedException();
    }

    public string ReadTextFile(string moduleName, string filePath)
    {
      throw new NotSupportedException();
    }

    public string ReadTextResource(string moduleName, string resourceName)
    {
      // Manifest resource names carry the module name as a prefix, so module "Pos" and resource
      // "Views.a.txt" are looked up as "Pos.Views.a.txt".
      using (Stream manifestResourceStream = ResourceService.GetResourceAssembly(moduleName).GetManifestResourceStream(moduleName + "." + resourceName))
      {
        using (StreamReader streamReader = new StreamReader(manifestResourceStream))
          return streamReader.ReadToEnd();
      }
    }

    /// <summary>
    /// 模块资源所在的程序集：已加载的程序集中含有以“模块名.”开头的资源的那个；都没有时加载Modules目录下的模块dll
    /// </summary>
    private static Assembly GetResourceAssembly(string moduleName)
    {
      string prefix = moduleName + ".";
      // Dynamic assemblies are skipped before their resource names are queried, and the first
      // loaded assembly holding any resource with the prefix wins.
      Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(o => !o.IsDynamic && o.GetManifestResourceNames().Any(n => n.StartsWith(prefix)));
      // The fallback path is relative, so it resolves against the process's current directory.
      return assembly ?? Assembly.LoadFrom("Modules/" + moduleName + ".dll");
    }
  }
}
