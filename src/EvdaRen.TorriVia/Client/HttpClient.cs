/*
 * Wraps a local HTTP service that speaks JSON, giving one public method per endpoint, each with a
 * fixed verb and path. Every public method hands its verb, path and optional body to
 * CreateRequest. CreateRequest joins the path to the readonly base URL, sends the body as UTF-8
 * JSON, reads the whole response and deserializes it into the reply type. Any exception on that
 * path, from network, HTTP status or JSON, is caught in the public method and returned as an
 * ErrUnknown reply. The error code sits directly on PublicReply results and under Status for every
 * other reply type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using NLog;
using EvdaRen.TorriVia.Model;
using EvdaRen.TorriVia.Util;

namespace EvdaRen.TorriVia.Client
{
    /// <summary>
    /// Http客户端
    /// </summary>
    public class HttpClient
    {
        /// <summary>
        /// NLog logger named after this class; it only writes the Debug entries in CreateRequest,
        /// and only when Debug is enabled for it.
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Milliseconds, so 30000 means 30 seconds; assigned to HttpWebRequest.Timeout, which
        /// bounds the wait for the request stream and for the response.
        /// </summary>
        private const int HttpTimeOut = 30 * 1000;

        /// <summary>
        /// Scheme, host and port with no trailing slash; every path passed to CreateRequest begins
        /// with "/", and the two are joined by plain string concatenation.
        /// </summary>
        readonly string baseURL;

        public HttpClient(string host, string port)
        {
            this.baseURL = "http://" + host + ":" + port;
        }

        public HttpClient(string baseURL)
        {
            // Used exactly as given; a value ending in "/" would produce "//grpc/..." after
            // concatenation with the paths below.
            this.baseURL = baseURL;
        }

        /// <summary>
        /// 读取流
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private byte[] ReadStream(Stream stream)
        {
            // Collects bytes across reads because the total response length is not known in
            // advance; the list grows as needed and is copied to an array at the end.
            var list = new List<byte>();
            byte[] buf = new byte[1024];
            // Asks for at most 1000 bytes per call; Read may return fewer, and returns 0 only at
            // end of stream, which is the loop's exit condition.
            int length = stream.Read(buf, 0, 1000);
            while (length > 0)
            {
                // Copies only the first length bytes, since the tail of buf can still hold bytes
                // from an earlier, longer read. A 2500-byte body might arrive as reads of 1000,
                // 1000 and 500, then 0, giving a 2500-byte array.
                for (int i = 0; i < length; i++)
                {
                    list.Add(buf[i]);
                }
                length = stream.Read(buf, 0, 1000);
            }
            // An empty response body gives a zero-length array here.
            return list.ToArray();
        }

        /// <summary>
        /// 创建请求
        /// </summary>
        /// <typeparam name="T">请求类型</typeparam>
        /// <typeparam name="F">响应类型</typeparam>
        /// <param name="method">请求方式</param>
        /// <param name="url">请求路径</param>
        /// <param name="body">请求体</param>
        /// <returns></returns>
        private F CreateRequest<T, F>(string method, string url, T body)
        {
            // The path is appended to baseURL with no encoding or validation, so callers pass only
            // the fixed literals below.
            var request = (HttpWebRequest)WebRequest.Create(baseURL + url);
            request.Method = method;
            // The header is set for every call, including GETs that carry no body.
            request.ContentType = "application/json";
            request.Timeout = HttpTimeOut;

            // Created only when Debug logging is on; the elapsed-time entry further down reads it
            // under the same IsDebugEnabled check.
            Stopwatch stopwatch = null;
            // A fresh id per call, used only to pair the "sent" and "response" log entries of one
            // request when several are interleaved in the log.
            string requestId = GenerateRequestId();
            if (_logger.IsDebugEnabled)
            {
                // The logged copy is compact JSON, while the bytes actually sent are indented, so
                // the log and the wire differ in whitespace but not in content.
                string tmpJson = (body != null ? JsonConvert.SerializeObject(body) : "");
                _logger.Debug("晨星AiHttp[" + requestId + "]--发送请求："+ method + " " + url + " body:" + tmpJson);
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            // Every GET call in this class passes null, so no request stream is opened for them;
            // POSTs with a null body, such as Init, also send no body.
            if (body != null)
            {
                // The body has to be written and the stream closed before GetResponse is called
                // below; the using block closes it.
                using (Stream stream = request.GetRequestStream())
                {
                    // Serialized with Json.NET default settings, not ConverterJSON.Settings, which
                    // is used only for reading the reply.
                    byte[] body_bytes = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body, Formatting.Indented));
                    stream.Write(body_bytes, 0, body_bytes.Length);
                }
            }


            // A non-success HTTP status, a timeout or a refused connection makes GetResponse throw
            // rather than return. Each public method catches that and turns it into an ErrUnknown
            // reply. The response is disposed once its body has been read.
            byte[] resBytes;
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var responseStream = response.GetResponseStream())
            {
                // The whole body is read into memory before decoding, so the response can be
                // disposed before deserialization starts.
                resBytes = ReadStream(responseStream);
            }
            // Decoded as UTF-8 whatever charset the response header names.
            var resData = Encoding.UTF8.GetString(resBytes);

            if (_logger.IsDebugEnabled)
            {
                // Logs the full response text along with the elapsed time, so large replies such
                // as camera images produce large log entries.
                _logger.Debug(string.Format("晨星AiHttp[{0}]--请求耗时：{1}ms，响应：{2}", requestId, stopwatch.ElapsedMilliseconds, resData));
            }
            // A malformed body throws here and reaches the caller's catch as an ErrUnknown reply;
            // a body of literal "null" deserializes to null and is returned as null rather than as
            // an error reply.
            return JsonConvert.DeserializeObject<F>(resData, ConverterJSON.Settings);
        }


        #region 兼容3.0接口

        /// <summary>
        /// 初始化SDK</br>
        /// 调用DeviceInfo和PluSync方法进行初始化</br>
        /// SDK每次启动只需要初始化一次</br>
        /// </summary>
        /// <returns></returns>
        public PublicReply Init()
        {
            // Sends POST with no body. Any exception, including one from GetResponse or
            // deserialization, is turned into a reply whose Msg holds ex.ToString(), which
            // includes the stack trace and inner exceptions.
            try
            {
                return CreateRequest<object, PublicReply>("POST", "/grpc/init", null);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// 设置性能模式
        /// </summary>
        /// <param name="body"><see cref="SetPerformanceModeRequest"/>性能模式，默认均衡模式</param>
        /// <returns></returns>
        public PublicReply SetPerformanceMode(SetPerformanceModeRequest body)
        {
            // Same path as GetPerformanceMode; the server tells them apart by verb, POST to set
            // and GET to read.
            try
            {
                return CreateRequest<SetPerformanceModeRequest, PublicReply>("POST", "/grpc/performance/mode", body);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// 性能模式
        /// </summary>
        /// <returns></returns>
        public GetPerformanceModeReply GetPerformanceMode()
        {
            // Reply types other than PublicReply carry the error in a nested Status, so on failure
            // every other field of the reply stays at its default.
            try
            {
                return CreateRequest<object, GetPerformanceModeReply>("GET", "/grpc/performance/mode", null);
            }
            catch (Exception ex)
            {
                return new GetPerformanceModeReply
                {
                    Status = new PublicReply
                    {
                        Code = ReplyCodeType.ErrUnknown,
                        Msg = ex.ToString()
                    }
                };
            }
        }

        /// <summary>
        /// 外接识别开始学习模式
        /// </summary>
        /// <returns></returns>
        public StudyModeMatchingReply StudyModeMatching()
        {
            // POST with a null body: the request carries no content even though ContentType says
            // JSON.
            try
            {
                return CreateRequest<object, StudyModeMatchingReply>("POST", "/grpc/study/mode/matching", null);
            }
            catch (Exception ex)
            {
                return new StudyModeMatchingReply
                {
                    Status = new PublicReply
                    {
                        Code = ReplyCodeType.ErrUnknown,
                        Msg = ex.ToString()
                    }
                };
            }
        }

        /// <summary>
        /// 结束Ai
        /// </summary>
        /// <returns></returns>
        public PublicReply UnInit()
        {
            // Same failure mapping as Init; a service that is already gone shows up as ErrUnknown,
            // not as a distinct code.
            try
            {
                return CreateRequest<object, PublicReply>("POST", "/grpc/uninit", null);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// 查询版本
        /// </summary>
        /// <returns></returns>
        public GetVersionReply GetVersion()
        {
            try
            {
                // The version is read from the service, so this call fails with ErrUnknown when
                // the service cannot be reached.
                return CreateRequest<object, GetVersionReply>("GET", "/grpc/version", null);
            }
            catch (Exception ex)
            {
                return new GetVersionReply
                {
                    Status = new PublicReply
                    {
                        Code = ReplyCodeType.ErrUnknown,
                        Msg = ex.ToString()
                    }
                };
            }
        }

        /// <summary>
        /// 获取摄像头图片
        /// </summary>
        /// <returns></returns>
        public GetCameraStreamReply GetCameraImage()
        {
            try
            {
                // The whole image reply is read into memory and, with Debug on, logged in full.
                return CreateRequest<object, GetCameraStreamReply>("GET", "/grpc/camera/image", null);
            }
            catch (Exception ex)
            {
                return new GetCameraStreamReply
                {
                    Status = new PublicReply
                    {
                        Code = ReplyCodeType.ErrUnknown,
                        Msg = ex.ToString()
                    }
                };
            }
        }

        /// <summary>
        /// 打开摄像头
        /// </summary>
        /// <param name="body">打开参数</param>
        /// <returns></returns>
        public PublicReply OpenCamera(OpenCameraRequest body)
        {
            try
            {
                // The request object is serialized as the POST body; a null body sends no content.
                return CreateRequest<OpenCameraRequest, PublicReply>("POST", "/grpc/camera/open", body);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// 获取授权信息
        /// </summary>
        /// <returns></returns>
        public GetDeviceInfoReply GetDeviceInfo()
        {
            try
            {
                // GET with no body; on failure, Status holds ErrUnknown and the rest of the reply
                // is empty.
                return CreateRequest<object, GetDeviceInfoReply>("GET", "/grpc/device/info", null);
            }
            catch (Exception ex)
            {
                return new GetDeviceInfoReply
                {
                    Status = new PublicReply
                    {
                        Code = ReplyCodeType.ErrUnknown,
                        Msg = ex.ToString()
                    }
                };
            }
        }

        /// <summary>
        /// 开始数据同步</br>
        /// 商品资料写入自己数据库后调用本方法更新Ai库
        /// </summary>
        /// <param name="body">同步请求参数</param>
        /// <returns></returns>
        public PublicReply PluSync(PluSyncRequest body)
        {
            try
            {
                // POST; the reply reports only a status code and message, with no data payload.
                return CreateRequest<PluSyncRequest, PublicReply>("POST", "/grpc/plu/sync", body);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// 激活方式3.0
        /// </summary>
        /// <param name="body">激活请求参数</param>
        /// <returns></returns>
        public PublicReply Activate(ActivateRequest body)
        {
            try
            {
                // Any transport or parse failure is returned as ErrUnknown; activation codes such
                // as ErrActivate come only from a reply the service itself sends.
                return CreateRequest<ActivateRequest, PublicReply>("POST", "/grpc/activate", body);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// 删除优化模式下商品优化数据
        /// </summary>
        /// <param name="body">商品ids</param>
        /// <returns></returns>
        public PublicReply RemovePluStudyData(RemovePluStudyDataRequest body)
        {
            try
            {
                // Path "/grpc/delete/plu/study/data"; DeletePluData below posts to the separate
                // path "/grpc/delete/plu/data".
                return CreateRequest<RemovePluStudyDataRequest, PublicReply>("POST", "/grpc/delete/plu/study/data", body);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// 获取学习模式商品集
        /// </summary>
        /// <returns></returns>
        public GetStudyDataReply GetStudyData()
        {
            try
            {
                // Same path as SetStudyData; GET reads the study data, POST replaces or merges it.
                return CreateRequest<object, GetStudyDataReply>("GET", "/grpc/study/data", null);
            }
            catch (Exception ex)
            {
                return new GetStudyDataReply
                {
                    Status = new PublicReply
                    {
                        Code = ReplyCodeType.ErrUnknown,
                        Msg = ex.ToString()
                    }
                };
            }
        }

        /// <summary>
        /// 设置学习模式商品集
        /// </summary>
        /// <param name="body">需要设置的商品集合</param>
        /// <returns></returns>
        public PublicReply SetStudyData(SetStudyDataRequest body)
        {
            try
            {
                // The body is sent indented; the server distinguishes this call from GetStudyData
                // only by the POST verb.
                return CreateRequest<SetStudyDataRequest, PublicReply>("POST", "/grpc/study/data", body);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// SDK状态标记接口
        /// </summary>
        /// <param name="body">标记参数</param>
        /// <returns></returns>
        public PublicReply StudyModeMark(StudyModeMarkRequest body)
        {
            try
            {
                // POST to "/grpc/study/mode/mark"; AiMark posts to a different path,
                // "/grpc/ai/mark".
                return CreateRequest<StudyModeMarkRequest, PublicReply>("POST", "/grpc/study/mode/mark", body);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// 开关输出优化
        /// </summary>
        /// <param name="body">开关类型</param>
        /// <returns></returns>
        public PublicReply SwitchOutputOpt(SwitchOutputOptRequest body)
        {
            try
            {
                // Only the body tells the service whether to switch output optimization on or off;
                // this method sends it as given.
                return CreateRequest<SwitchOutputOptRequest, PublicReply>("POST", "/grpc/switch/output/optimization", body);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// 标记学习数据
        /// </summary>
        /// <param name="body"><see cref="AiMarkRequest"/>标记参数</param>
        /// <returns></returns>
        public PublicReply AiMark(AiMarkRequest body)
        {
            try
            {
                // Follows the same pattern as the other POSTs: serialize the body, send it, parse
                // a PublicReply.
                return CreateRequest<AiMarkRequest, PublicReply>("POST", "/grpc/ai/mark", body);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// 矫正学习数据
        /// </summary>
        /// <param name="body">矫正参数</param>
        /// <returns></returns>
        public PublicReply CorrectStudyData(CorrectStudyDataRequest body)
        {
            try
            {
                // POST with the correction body; on any exception, Code is ErrUnknown and Msg
                // holds the exception text.
                return CreateRequest<CorrectStudyDataRequest, PublicReply>("POST", "/grpc/correct/study/data", body);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// 查询摄像头列表
        /// </summary>
        /// <returns></returns>
        public GetCameraListReply GetCameraList()
        {
            try
            {
                // GET; on failure, the camera list in the reply stays at its default value.
                return CreateRequest<object, GetCameraListReply>("GET", "/grpc/camera/list", null);
            }
            catch (Exception ex)
            {
                return new GetCameraListReply
                {
                    Status = new PublicReply
                    {
                        Code = ReplyCodeType.ErrUnknown,
                        Msg = ex.ToString()
                    }
                };
            }
        }

        /// <summary>
        /// 移除优化过的学习模式数据
        /// </summary>
        /// <param name="body">商品学习数据ids</param>
        /// <returns></returns>
        public PublicReply DeletePluData(DeletePluDataRequest body)
        {
            try
            {
                // POST to "/grpc/delete/plu/data"; a transport failure here leaves the caller
                // unable to tell whether the service applied the delete.
                return CreateRequest<DeletePluDataRequest, PublicReply>("POST", "/grpc/delete/plu/data", body);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// 更新店铺名称
        /// </summary>
        /// <param name="body">店铺名称</param>
        /// <returns></returns>
        public PublicReply EditShopInfo(EditShopInfoRequest body)
        {
            try
            {
                // POST with the shop info body; same failure mapping as the other PublicReply
                // methods.
                return CreateRequest<EditShopInfoRequest, PublicReply>("POST", "/grpc/edit/shop/info", body);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// 老内存 图标匹配</br>
        /// 图标匹配新方法为AiMatching
        /// </summary>
        /// <param name="body">打印请求参数</param>
        /// <returns></returns>
        public PluMatchReply PluMatch(PluMatchRequest body)
        {
            try
            {
                // POST to "/grpc/plu/match"; the reply type nests its status, so failure is
                // reported through Status.
                return CreateRequest<PluMatchRequest, PluMatchReply>("POST", "/grpc/plu/match", body);
            }
            catch (Exception ex)
            {
                return new PluMatchReply
                {
                    Status = new PublicReply
                    {
                        Code = ReplyCodeType.ErrUnknown,
                        Msg = ex.ToString()
                    }
                };
            }
        }

        /// <summary>
        /// 展示实时视频框
        /// </summary>
        /// <returns></returns>
        public PublicReply ShowCameraAreaView()
        {
            try
            {
                // Uses GET with no body even though the call asks the service to show a view
                // rather than return data.
                return CreateRequest<object, PublicReply>("GET", "/grpc/show/camera/area", null);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// 临时修改商品状态
        /// </summary>
        /// <param name="body">商品状态回传</param>
        /// <returns></returns>
        public PublicReply UpdatePluStatus(UpdatePluStatusRequest body)
        {
            try
            {
                // POST with the status body; the reply reports only success or an error code.
                return CreateRequest<UpdatePluStatusRequest, PublicReply>("POST", "/grpc/update/plu/status", body);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        /// <summary>
        /// AI内存 商品识别</br>
        /// 返回商品完整信息</br>
        /// 使用AI内存图标匹配方法需额外激活，详见激活码管理工具
        /// </summary>
        /// <param name="body">商品识别请求参数</param>
        /// <returns></returns>
        public AiMatchingReply AiMatching(AiMatchingRequest body)
        {
            try
            {
                // Request and reply are both typed; on failure, only Status is filled and the
                // match results stay at their defaults.
                return CreateRequest<AiMatchingRequest, AiMatchingReply>("POST", "/grpc/ai/matching", body);
            }
            catch (Exception ex)
            {
                return new AiMatchingReply
                {
                    Status = new PublicReply
                    {
                        Code = ReplyCodeType.ErrUnknown,
                        Msg = ex.ToString()
                    }
                };
            }
        }

        /// <summary>
        /// 查询设置识别区域参数
        /// </summary>
        /// <returns></returns>
        public GetCameraAreaReply GetCameraArea()
        {
            try
            {
                // Same path as SetCameraArea; GET reads the area, POST writes it.
                return CreateRequest<object, GetCameraAreaReply>("GET", "/grpc/camera/area", null);
            }
            catch (Exception ex)
            {
                return new GetCameraAreaReply
                {
                    Status = new PublicReply
                    {
                        Code = ReplyCodeType.ErrUnknown,
                        Msg = ex.ToString()
                    }
                };
            }
        }

        /// <summary>
        /// 设置识别区域
        /// </summary>
        /// <param name="body">设置识别类型参数</param>
        /// <returns></returns>
        public PublicReply SetCameraArea(SetCameraAreaRequest body)
        {
            try
            {
                // POST with the area body; on any failure, Code is ErrUnknown.
                return CreateRequest<SetCameraAreaRequest, PublicReply>("POST", "/grpc/camera/area", body);
            }
            catch (Exception ex)
            {
                return new PublicReply
                {
                    Code = ReplyCodeType.ErrUnknown,
                    Msg = ex.ToString()
                };
            }
        }

        #endregion

        #region 通用

        private string GenerateRequestId()
        {
            // The "N" format gives 32 hex digits with no hyphens, which keeps the id compact
            // inside the bracketed log prefix.
            return Guid.NewGuid().ToString("N");
        }

        #endregion
    }
}
