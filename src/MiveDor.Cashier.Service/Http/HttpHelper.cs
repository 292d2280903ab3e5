/*
 * Synchronous HTTP senders built on HttpWebRequest: a POST that writes a body and can gzip it, a
 * no-content variant that appends the entity to the URL path, and a GET, plus a typed Get that
 * unwraps the data field. Each sender returns "" when the app is offline and otherwise follows the
 * same sequence. It invokes the inherited BeforeSend callback, logs the send under a generated
 * request id, and applies 15-second timeouts and app-info headers. Then it reads the reply and
 * passes it to CheckResponse, which logs it and throws on a bad shape or a failing code. In
 * finally, each attempt is recorded in NetworkAccessCounter with its timing and error flag.
 * WebExceptions are logged and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.IO.Compression;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Service.ServerService;

namespace MiveDor.Cashier.Service.Http
{
    /// <summary>
    /// 请求HTTP接口帮助类
    /// </summary>
    public class HttpHelper : HttpRequestUtilBase
    {
        private static readonly NLog.Logger s_logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 通过客户端发送 Http_Web_API POST请求
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="forceExceptionWhileFailed"></param>
        /// <param name="gzip"></param>
        /// <returns></returns>
        public static string HttpWebApiPost(PostRequestParameter parameter, bool forceExceptionWhileFailed = true, bool gzip = false)
        {
            if (!GlobalData.Instance.IsOnline)
            {
                return "";
            }
            var address = parameter.GetUrl;

            BeforeSend?.Invoke("POST", address);

            StreamWriter requestStream = null;
            HttpWebResponse httpResponse = null;

            string requestId = GenerateRequestId();
            var startTime = DateTime.Now;
            var isError = true;
            Stopwatch responseTime = new Stopwatch();
            try
            {
                if (parameter == null)
                {
                    return string.Empty;
                }

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);

                // The helper takes the request by ref and returns an address, so both can be
                // replaced; the code after this uses the returned address.
                address = UrlHelper.SetRequestUrl(ref request, address);

                request.Method = parameter.ReqMode;
                request.ContentType = parameter.ReqContentType;
                request.Accept = "application/json";
                // The system proxy is bypassed unless the debug configuration allows it.
                if (!ApplicationConfig.Debug.AllowHttpProxy) request.Proxy = null;
                // 15 * 1000 = 15000 ms for the response wait and again for stream reads and
                // writes.
                request.Timeout = 15 * 1000;
                request.ReadWriteTimeout = 15 * 1000;
                AddAppInfoToHeader(request);

                LogSend(requestId, parameter.ReqMode, address, parameter.ReqEntity);

                // The auth header is added only when requested and when a header name is set; the
                // name defaults to "Authorization" in PostRequestParameter.
                if (parameter.IsAuthorization && parameter.Header.IsNotNullAndEmpty())
                {
                    request.Headers.Add(parameter.Header, parameter.AuthorizationPar);
                }

                responseTime.Start();
                // With gzip, CompressionUtil returns the compressed entity as a string, and that
                // string is sent as its UTF-8 bytes under a Content-Encoding: gzip header.
                if (gzip)
                {
                    request.Headers.Add("Content-Encoding", "gzip");
                    using (var gzipOutputStream = request.GetRequestStream())
                    {
                        string gzipRequest = CompressionUtil.GzipCompress(parameter.ReqEntity, Encoding.UTF8);
                        byte[] sendData = Encoding.UTF8.GetBytes(gzipRequest);
                        gzipOutputStream.Write(sendData, 0, sendData.Length);
                    }
                }
                else
                {
                    // The writer stays open until finally closes it, after the response has been
                    // read.
                    requestStream = new StreamWriter(request.GetRequestStream());
                    requestStream.Write(parameter.ReqEntity);
                    requestStream.Flush();
                }

                // GetResponse throws WebException for non-success HTTP statuses, which is caught
                // below.
                httpResponse = (HttpWebResponse)request.GetResponse();
                Stream responseStream = httpResponse.GetResponseStream();
                // The response's Content-Encoding value is used as the charset name, with UTF-8
                // when it is absent.
                string encoding = httpResponse.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8";
                }
                using (StreamReader reader = new StreamReader(responseStream, Encoding.GetEncoding(encoding)))
                {
                    string retString = reader.ReadToEnd();
                    responseTime.Stop();

                    // isError is cleared once the body has been read and before CheckResponse. A
                    // failing API code therefore throws ServiceException, which passes the
                    // WebException catch, but the attempt is still recorded as a successful
                    // access.
                    isError = false;

                    CheckResponse(requestId, retString, forceExceptionWhileFailed, parameter.ReqAddress, responseTime.ElapsedMilliseconds);
                    return retString;
                }
            }
            catch (WebException exception)
            {
                responseTime.Stop();

                LogWebError(requestId, address, exception);

                // The rethrow keeps the original stack trace; finally still records the attempt
                // and closes the streams.
                throw;
            }
            finally
            {
                // An exception other than WebException can leave the stopwatch running, so it is
                // stopped before the elapsed time is read.
                if (responseTime.IsRunning)
                    responseTime.Stop();
                NetworkAccessCounter.Instance.AddRecord(new HttpRequestInfo
                {
                    Domain = parameter.GetUrl,
                    StartTime = startTime,
                    TotalMs = responseTime.ElapsedMilliseconds,
                    AccessErr = isError
                });

                requestStream?.Close();
                httpResponse?.Close();
            }
        }


        /// <summary>
        /// The GZipStream must be disposed before ToArray so that its remaining compressed data is
        /// written to the memory stream.
        /// </summary>
        private byte[] Compress(byte[] source)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (var gs = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress))
                {
                    gs.Write(source, 0, source.Length);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 验证返回结果是否正常
        /// 检查CODE
        /// </summary>
        /// <param name="responseJson"></param>
        /// <param name="forceExceptionWhileFailed">True:返回Code!=200进行异常抛出;False:只验证Code保持是否按照系统规则</param>
        private static void CheckResponse(string requestId, string responseJson, bool forceExceptionWhileFailed, string urlPath, long elapsedMilliseconds)
        {
            // The raw reply is logged before any check, so even malformed replies appear in the
            // log.
            LogResponse(requestId, urlPath, responseJson, elapsedMilliseconds);

            // This throws for empty or unparseable text, so the Parse below only sees JSON that
            // has already parsed once.
            ApiRequester.CheckResponseApiJson(responseJson);

            var jsonObj = JObject.Parse(responseJson);

            var code = jsonObj["code"].ToInt(0);
            // A reply with no code field never throws here. With {"code":401,"msg":"x"} and
            // forceExceptionWhileFailed true, this throws ServiceException(MapToLocal(401), "x").
            // With the flag false it returns, and the caller must inspect the string itself.
            if (jsonObj["code"] != null && code != 200 && forceExceptionWhileFailed)
            {
                var msg = jsonObj.Property("msg") != null ? (string)jsonObj["msg"] : @"请求错误";
                throw new ServiceException(ServerApiCodes.MapToLocal(code), msg);
            }
        }

        /// <summary>
        /// 通过客户端发送 Http_Web_API POST请求 不需要返回Content
        /// </summary>
        /// <param name="parameter">请求参数</param>
        /// <returns></returns>
        public static string HttpWebApiPostNoContent(PostRequestParameter parameter)
        {
            if (!GlobalData.Instance.IsOnline)
            {
                return "";
            }

            BeforeSend?.Invoke(parameter.ReqMode, parameter.GetUrl);

            HttpWebRequest request = null;
            HttpWebResponse httpResponse = null;
            string requestId = GenerateRequestId();
            var startTime = DateTime.Now;
            var isError = true;
            Stopwatch responseTime = new Stopwatch();
            try
            {
                if (parameter == null)
                {
                    return string.Empty;
                }
                // The stopwatch starts before the request is created, so the recorded time
                // includes setup and logging.
                responseTime.Start();
                string address = parameter.GetUrl + "/" + parameter.ReqEntity;

                request = (HttpWebRequest)WebRequest.Create(address);

                address = UrlHelper.SetRequestUrl(ref request, address);

                LogSend(requestId, parameter.ReqMode, address);

                request.Method = parameter.ReqMode;
                request.ContentType = parameter.ReqContentType;
                if (!ApplicationConfig.Debug.AllowHttpProxy) request.Proxy = null;

                request.Timeout = 15 * 1000;
                request.ReadWriteTimeout = 15 * 1000;
                AddAppInfoToHeader(request);

                LogManager.WriteLog("get请求：url=" + parameter.GetUrl);

                // The header name here is always "Authorization"; parameter.Header is not
                // consulted.
                if (parameter.IsAuthorization)
                {
                    request.Headers.Add("Authorization", parameter.AuthorizationPar);
                }

                httpResponse = (HttpWebResponse)request.GetResponse();
                Stream responseStream = httpResponse.GetResponseStream();
                string encoding = httpResponse.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8"; //默认编码
                }
                using (StreamReader reader = new StreamReader(responseStream, Encoding.GetEncoding(encoding)))
                {
                    string retString = reader.ReadToEnd();
                    isError = false;
                    responseTime.Stop();
                    // Failing codes always throw here; this variant offers no way to turn that
                    // off.
                    CheckResponse(requestId, retString, true, parameter.ReqAddress, responseTime.ElapsedMilliseconds);
                    return retString;
                }
            }
            catch (WebException exception)
            {
                responseTime.Stop();

                // The logged address is GetUrl without the appended entity.
                LogWebError(requestId, parameter.GetUrl, exception);

                throw;
            }
            finally
            {
                if (responseTime.IsRunning)
                    responseTime.Stop();
                NetworkAccessCounter.Instance.AddRecord(new HttpRequestInfo
                {
                    Domain = parameter.GetUrl,
                    StartTime = startTime,
                    TotalMs = responseTime.ElapsedMilliseconds,
                    AccessErr = isError
                });

                httpResponse?.Close();
            }
        }


        /// <summary>
        /// HTTP GET请求方式
        /// </summary>
        /// <param name="getRequestParameter">Get请求参数</param>
        /// <returns></returns>
        public static string HttpGetRequest(GetRequestParameter getRequestParameter)
        {
            if (!GlobalData.Instance.IsOnline)
            {
                return "";
            }
            // ParameterValue is appended directly, so it must carry its own leading "?"; Get<T>
            // below adds it.
            string address = BuildUrl(getRequestParameter.ServiceAddress, getRequestParameter.Url) + getRequestParameter.ParameterValue;

            BeforeSend?.Invoke("GET", address);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);

            address = UrlHelper.SetRequestUrl(ref request, address);
            var requestId = GenerateRequestId();
            LogSend(requestId, "GET", address);

            var isError = true;
            var startTime = DateTime.Now;
            Stopwatch responseTime = new Stopwatch();
            responseTime.Start();
            request.Method = "GET";
            if (!ApplicationConfig.Debug.AllowHttpProxy) request.Proxy = null;
            request.Timeout = 15 * 1000;
            request.ReadWriteTimeout = 15 * 1000;
            if (getRequestParameter.IsAuthorization)
            {
                request.Headers.Add("Authorization", getRequestParameter.AuthorizationPar);
            }
            AddAppInfoToHeader(request);

            LogManager.WriteLog("get请求：url=" + address);

            HttpWebResponse response = null;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
                // The body is always decoded as UTF-8, regardless of the response's
                // Content-Encoding.
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    string retString = reader.ReadToEnd();
                    responseTime.Stop();

                    isError = false;
                    CheckResponse(requestId, retString, true, getRequestParameter.Url, responseTime.ElapsedMilliseconds);

                    return retString;
                }
            }
            catch (WebException exception)
            {
                // The stopwatch is left running here and is stopped in finally before its elapsed
                // time is recorded.
                LogWebError(requestId, address, exception);

                throw;
            }
            finally
            {
                if (responseTime.IsRunning)
                    responseTime.Stop();
                // The domain recorded is the full address, including the query string, whereas the
                // POST senders record GetUrl.
                NetworkAccessCounter.Instance.AddRecord(new HttpRequestInfo
                {
                    Domain = address,
                    StartTime = startTime,
                    TotalMs = responseTime.ElapsedMilliseconds,
                    AccessErr = isError
                });

                response?.Close();
            }
        }

       
        /// <summary>
        /// 向后台请求数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="urlPath"></param>
        /// <param name="paramsters"></param>
        /// <returns></returns>
        public static T Get<T>(string urlPath, IDictionary<string, string> paramsters)
        {
            // Parameters are joined into one key=value string, and "?" is prepended only when that
            // string is non-empty, so an empty set yields the bare path.
            var par = paramsters.ToHttpKeyValueString();
            if (par.IsNotNullAndEmpty())
            {
                par = "?" + par;
            }
            // Returns only data; an offline "" deserializes to null, so default is returned.
            var result = JsonConvert.DeserializeObject<HttpReturnData<T>>(
                HttpGetRequest(new GetRequestParameter
                {
                    AuthorizationPar = ShareData.Token,
                    ServiceAddress = Consts.ServerAddress,
                    Url = urlPath,
                    ParameterValue = par
                }));
            // A non-200 code has already thrown inside HttpGetRequest, so data is only read from
            // replies that passed CheckResponse.
            return result == null ? default(T) : result.data;
        }
    }
}
