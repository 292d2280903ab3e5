using System.Collections.Generic;

namespace Product.Core.Interfaces
{
    /// <summary>
    ///     模块资源服务接口
    /// </summary>
    public interface IResourceService
    {
        /// <summary>
        ///     读取文本文件资源
        /// </summary>
        /// <param name="moduleName">模块名称</param>
        /// <param name="resourceName">资源名称</param>
        /// <returns></returns>
        string ReadTextResource(string moduleName, string resourceName);

        /// <summary>
        /// Lists files under a catalogue inside the named module, to be read afterwards with
        /// ReadTextFile or ReadBinaryFile; the catalogue is taken relative to that module rather
        /// than as an absolute path.
        /// </summary>
        List<string> GetFileList(string moduleName, string catalogue);

        /// <summary>
        ///     读取二进制文件资源
        /// </summary>
        /// <param name="moduleName">模块名称</param>
        /// <param name="resourceName">资源名称</param>
        /// <returns></returns>
        byte[] ReadBinaryResource(string moduleName, string resourceName);

        /// <summary>
        ///     读取模块指定目录下文本文件数据
        /// </summary>
        /// <param name="moduleName">模块名称</param>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        string ReadTextFile(string moduleName, string filePath);

        /// <summary>
        ///     读取模块指定目录下二进制文件
        /// </summary>
        /// <param name="moduleName">模块名称</param>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        byte[] ReadBinaryFile(string moduleName, string filePath);
    }
}
