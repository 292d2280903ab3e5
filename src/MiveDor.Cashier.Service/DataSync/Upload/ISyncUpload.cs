using System.Collections.Generic;

namespace MiveDor.Cashier.Service.DataSync.Upload
{
    /// <summary>
    /// 数据上传接口
    /// </summary>
    public interface ISyncUpload<T> where T : class, new()
    {
        /// <summary>
        /// 获取带上传的数据
        /// </summary>
        /// <returns></returns>
        List<T> GetUploadPendings();

        /// <summary>
        /// 设置上传成功
        /// </summary>
        /// <param name="model"></param>
        void SetUploadSuccess(T model);

        /// <summary>
        /// 设置上传失败
        /// </summary>
        /// <param name="model"></param>
        /// <param name="errorMessage"></param>
        void SetUploadFailed(T model, string errorMessage);
    }
}
