/*
 * Describes per-type upload handling: fetch pending items past a last end id, upload each, then
 * record success, failure or an error message.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.SaleOrder.Upload
{
    public interface IUploadHandler<T>
    {
        List<T> GetPendings(long lastEndId);
        void Upload(T item);
        void SetSuccess(T item);
        void SetFailed(T item, string errorMessage);
        /// <summary>
        /// The flag chooses whether this error also raises the count that GetTryCount reports.
        /// </summary>
        void SetErrorMessageOnly(T item, string errorMessage, bool increaseTryCount);
        string GetReadableId(T item);

        long GetId(T item);
        int GetTryCount(T item);
    }
}
