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
      return ((IEnumerable<string>) Assembly.LoadFrom("Modules/" + moduleName + ".dll").GetManifestResourceNames()).Where<string>((Func<string, bool>) (o => o.Contains(catalogue))).ToList<string>();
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
      using (Stream manifestResourceStream = Assembly.LoadFrom("Modules/" + moduleName + ".dll").GetManifestResourceStream(moduleName + "." + resourceName))
      {
        using (StreamReader streamReader = new StreamReader(manifestResourceStream))
          return streamReader.ReadToEnd();
      }
    }
  }
}
