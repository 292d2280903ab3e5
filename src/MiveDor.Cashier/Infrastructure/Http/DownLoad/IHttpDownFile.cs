namespace MiveDor.Cashier.Infrastructure.Http.DownLoad;

public interface IHttpDownFile
{
    /// <summary>
    ///     下载文件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="path"></param>
    void DownLoadFile(string url, string path);
}
