/*
 * Request body kinds, each carrying its MIME type string in an EnumMeta Name.
 */
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Infrastructure.Http;

public enum HttpContentType
{
    /// <summary>
    /// Json is 0, so a default-initialized HttpContentType means JSON.
    /// </summary>
    [EnumMeta(Name = "application/json;charset=utf-8")]
    Json = 0,

    /// <summary>
    ///     表单内容（有key和value）queryString.
    /// </summary>
    [EnumMeta(Name = "application/x-www-form-urlencoded")]
    FormUrlEncoded,

    /// <summary>
    ///     表单提交 有文件传输时用这种.
    /// </summary>
    [EnumMeta(Name = "multipart/form-data")]
    FormData,

    /// <summary>
    /// The text types state a UTF-8 charset in their MIME string.
    /// </summary>
    [EnumMeta(Name = "text/csv;charset=utf-8")]
    Csv,

    [EnumMeta(Name = "text/plain;charset=utf-8")]
    PlainText
}
