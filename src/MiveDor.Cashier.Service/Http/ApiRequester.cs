/*
 * Static helpers that send requests to the backend API and return typed responses. Every public
 * send method calls Request. Request builds the URL against the configured server address unless
 * an absolute http/https URL is given. It puts parameters in the query string for GET or in the
 * body otherwise, adds the login token header when a user is logged in, and sends through
 * HttpRequestUtil with TLS 1.2. The raw reply then goes through ResolveResponse, which rejects
 * empty or non-JSON text and throws ServiceException for any code other than 200.
 * ResolveResponseLegacy and GetDownloadRequestParam serve callers that parse replies or build
 * paged download parameters themselves.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Service.ServerApi.Model;
using MiveDor.Cashier.Service.ServerService;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace MiveDor.Cashier.Service.Http
{
    public static class ApiRequester
    {
        /// <summary>
        /// api请求头中token字段key
        /// </summary>
        public const string KeyToken = "Authorization";

        /// <summary>
        /// api请求成功的状态码
        /// </summary>
        public const int CodeSuccess = 200;

        /// <summary>
        /// Written to only when a reply cannot be parsed in CheckResponseApiJson.
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Key whose presence in a parsed reply marks it as an API response in
        /// CheckResponseApiJson.
        /// </summary>
        const string FieldCode = "code";
        /// <summary>
        /// pageNum and pageSize are the paging keys that GetDownloadRequestParam puts into download
        /// requests.
        /// </summary>
        public const string FieldPageNum = "pageNum";
        public const string FieldPageSize = "pageSize";

        /// <summary>
        /// 请求库存下载分页请求大小
        /// </summary>
        public const int DownloadPageSize = 2000;

        /// <summary>
        /// 请求库存时间参数字段
        /// </summary>
        public const string FieldLastSync = "date";

        /// <summary>
        /// post，请求参数都是json
        /// </summary>
        /// <param name="apiPath"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public static T PostJson<T>(string apiPath, object body)
            where T : ApiResponse
        {
            // A call with two arguments binds to this overload rather than the one with an
            // optional timeout, because C# prefers a candidate that needs no default values; both
            // timeouts stay at -1.
            return Request<T>(HttpMethod.Post, apiPath, null, body);
        }
        /// <summary>
        /// post，请求参数都是json
        /// </summary>
        /// <param name="apiPath"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public static T PostJson<T>(string apiPath, object body,int timeoutSeconds = -1)
            where T : ApiResponse
        {
            // One value sets both the overall HTTP timeout and the read/write timeout, in seconds;
            // -1 is passed unchanged to HttpRequestUtil.
            return Request<T>(HttpMethod.Post, apiPath, null, body, readWriteTimeoutInSeconds: timeoutSeconds, httpTimeoutInSeconds: timeoutSeconds);
        }

        public static T PutJson<T>(string apiPath, object body)
            where T : ApiResponse
        {
            // PUT with the body serialized to JSON under Request's default Json content type.
            return Request<T>(HttpMethod.Put, apiPath, null, body);
        }

        /// <summary>
        /// Get
        /// </summary>
        /// <param name="apiPath"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static T Get<T>(string apiPath, IDictionary<string, string> parameters)
            where T : ApiResponse
        {
            // Request puts GET parameters into the query string and sends no body.
            return Request<T>(HttpMethod.Get, apiPath, parameters, contentType: HttpContentType.FormUrlEncoded);
        }

        public static T Get<T>(string apiPath, IDictionary<string, object> parameters, int timeout = -1)
            where T : ApiResponse
        {
            // Object values are converted to strings first, and timeout is passed positionally as
            // both httpTimeoutInSeconds and readWriteTimeoutInSeconds.
            return Request<T>(HttpMethod.Get, apiPath, parameters.ToStringDictionary(), null, HttpContentType.FormUrlEncoded, timeout, timeout);
        }

        public static T Get<T>(string apiPath)
            where T : ApiResponse
        {
            // With no parameters this is a bare GET with neither query string nor body.
            return Request<T>(HttpMethod.Get, apiPath, null, contentType: HttpContentType.FormUrlEncoded);
        }

        /// <summary>
        /// post，请求参数类型contentType是：x-www-form-urlencoded
        /// </summary>
        /// <param name="apiPath"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static T PostFormUrlEncoded<T>(string apiPath, IDictionary<string, object> parameters)
            where T : ApiResponse
        {
            // Because body is null, Request writes these converted parameters into the body as a
            // key=value string.
            return Request<T>(HttpMethod.Post, apiPath, parameters.ToStringDictionary(), contentType: HttpContentType.FormUrlEncoded);
        }

        /// <summary>
        /// post
        /// </summary>
        /// <param name="apiPath"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static T Post<T>(string apiPath, IDictionary<string, string> parameters)
            where T : ApiResponse
        {
            // The body is built from key=value pairs, so it is declared as form-encoded.
            return Request<T>(HttpMethod.Post, apiPath, parameters, contentType: HttpContentType.FormUrlEncoded);
        }

        /// <summary>
        /// delete
        /// </summary>
        /// <param name="apiPath"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public static T PostDelete<T>(string apiPath, object body) where T : ApiResponse
        {
            // Sends HTTP DELETE, not POST, with the body serialized to JSON.
            return Request<T>(HttpMethod.Delete, apiPath, null, body);
        }

        public static T Post<T>(string apiPath)
            where T : ApiResponse
        {
            // With no parameters and no body, the POST goes out with a null body and the default
            // Json content type.
            return Request<T>(HttpMethod.Post, apiPath, null);
        }

        /// <summary>
        /// 以与网关交互的方式请求接口
        /// </summary>
        static T Request<T>(
            HttpMethod httpMethod,
            string apiPath,
            IDictionary<string, string> parameters,
            object body = null,
            HttpContentType contentType = HttpContentType.Json,
            int httpTimeoutInSeconds = -1,
            int readWriteTimeoutInSeconds = -1)
            where T : ApiResponse
        {
            // An empty path throws before any URL is built.
            apiPath.RequireNotEmpty("api路径不能为空");

            string url = apiPath.StartsWith("http://")
                || apiPath.StartsWith("https://") ? apiPath : BuildBackendUrl(apiPath);

            IDictionary<string, string> queryString = null;
            string requestBody = null;
            // A GET never carries a body, so body is ignored and parameters go to the query
            // string. For other methods body takes precedence over parameters, and if both are
            // null the request has no body.
            if (httpMethod == HttpMethod.Get)
            {
                queryString = parameters;
            }
            else if (body != null)
            {
                requestBody = JsonConvert.SerializeObject(body);
            }else if (parameters != null)
            {
                requestBody = parameters.ToHttpKeyValueString();
            }

            IDictionary<string, string> requestHeaders = null;
            // Without a login no headers are sent at all, so calls made before login carry no
            // token.
            if (Global.IsLogin)
            {
                requestHeaders = new Dictionary<string, string>
                {
                    {KeyToken,Global.UserInfo.loginToken }
                };
            }

            // The method name comes from HttpMethod.ToString(), for example "POST", and the
            // content type string comes from the enum's GetName extension.
            var responseJson = HttpRequestUtil.SendRequest(httpMethod.ToString(), url, queryString, requestBody, contentType.GetName(), requestHeaders,
                httpTimeout: httpTimeoutInSeconds, readWriteTimeout: readWriteTimeoutInSeconds,
                securityProtocol: SecurityProtocolType.Tls12);

            return ResolveResponse<T>(responseJson);
        }

        /// <summary>
        /// 生成后台服务器接口的路径
        /// </summary>
        public static string BuildBackendUrl(string apiPath)
        {
            return BuildUrl(Consts.ServerAddress, apiPath);
        }

        public static string BuildUrl(string url, string apiPath)
        {
            return url.TrimEnd('/') + "/" + apiPath.TrimStart('/');
        }

        /// <summary>
        /// 解析后台结果，并且返回 data 数据
        /// </summary>
        /// <param name="responseJson"></param>
        /// <returns></returns>
        public static T ResolveResponse<T>(string responseJson)
            where T : ApiResponse
        {
            // The shape is checked before deserializing, so an empty or non-JSON reply fails with
            // a specific message before reaching the code check.
            CheckResponseApiJson(responseJson);

            var responseObject = JsonConvert.DeserializeObject<T>(responseJson);
            // Any code but 200 becomes a ServiceException carrying the server code mapped to a
            // local one, together with the server's msg.
            if (responseObject.code != CodeSuccess)
                throw new ServiceException(ServerApiCodes.MapToLocal(responseObject.code), responseObject.msg);

            return responseObject;
        }

        /// <summary>
        /// 检查响应Api的json格式是否符合，不符合抛出异常
        /// </summary>
        /// <param name="responseJson"></param>
        public static void CheckResponseApiJson(string responseJson)
        {
            // Null and empty replies both count as no response.
            if (string.IsNullOrEmpty(responseJson))
                throw new ServiceException("服务请求错误：未收到响应");

            bool isApiJson = false;
            try
            {
                // Only a parse failure leads to the throw below; text that parses as an object but
                // has no code field returns without error.
                isApiJson = JObject.Parse(responseJson).ContainsKey(FieldCode);
            }
            catch (Exception e)
            {
                _logger.Error(e, "反序列化请求响应失败，可能格式错误");

                // isApiJson is still false whenever this catch runs, so a parse failure always
                // ends, after logging, in a WebException with UnknownError status.
                if (!isApiJson)
                    throw new WebException($"返回数据格式错误：非JSON格式", WebExceptionStatus.UnknownError);
            }
        }

        /// <summary>
        /// （旧）解析后台结果，并且返回 data 数据
        /// </summary>
        /// <param name="responseJson"></param>
        /// <returns></returns>
        public static HttpReturnData<T> ResolveResponseLegacy<T>(string responseJson) where T: new()
        {
            // Unlike ResolveResponse, there is no JSON shape check, and the ServiceException
            // carries only msg, not a mapped code.
            if (string.IsNullOrEmpty(responseJson))
                throw new ServiceException("服务请求错误：未收到响应");

            var responseObject = JsonConvert.DeserializeObject<HttpReturnData<T>>(responseJson);
            if (responseObject.code != CodeSuccess)
                throw new ServiceException(responseObject.msg);

            return responseObject;
        }

        /// <summary>
        /// 文件下载参数
        /// </summary>
        public static IDictionary<string, string> GetDownloadRequestParam(int pageIndex, DateTime lastSync)
        {
            // For pageIndex 3 this yields pageSize "2000", pageNum "3" and date set to lastSync
            // formatted by ToDateTimeString.
            return new Dictionary<string, string>
            {
                {FieldPageSize, DownloadPageSize.ToString()},
                {FieldPageNum, pageIndex.ToString()},
                {FieldLastSync, lastSync.ToDateTimeString()}
            };
        }
    }
}
