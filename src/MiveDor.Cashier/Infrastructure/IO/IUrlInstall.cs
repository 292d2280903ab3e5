namespace MiveDor.Cashier.Infrastructure.IO;

/// <summary>
/// Describes one install: where it is fetched from, where it goes, and whether it succeeded.
/// </summary>
public interface IUrlInstall
{
    /// <summary>
    ///     是否成功安装.
    /// </summary>
    bool IsInstalled { get; }

    /// <summary>
    ///     安装url.协议://ip:端口/文件路径?参数键=参数值&参数键=参数值.
    /// </summary>
    string InstallUrl { get; }

    /// <summary>
    ///     安装路径.
    /// </summary>
    string InstallPath { get; }
}
