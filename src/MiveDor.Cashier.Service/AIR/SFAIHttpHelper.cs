/*
 * A client for a local plugin process whose executable lies at SFAIService.SFAIDllPath under the
 * application base directory. InitAI starts the process when none of that name is running. It then
 * polls the init endpoint about once a second until the 15-second deadline passes. IsRunning turns
 * true only on a successful init; killProcess, stop and an init that times out or throws set it
 * false. Most calls go through PostAsync, which posts a JSON body to BaseUrl plus the path. It
 * returns the parsed reply, or null on an empty body or any error, and IsSuccess treats a reply
 * with code 0 as success.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using MiveDor.Cashier.Service.AI;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.AIR
{
    /// <summary>
    /// SFAI识别插件（本机 SFScalePlugin.exe）的HTTP客户端：启动与结束插件进程，
    /// 调用插件的识别、学习、激活、摄像头区域设置等接口。
    /// </summary>
    public class SFAIHttpHelper
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 插件启动后等待其接口可用的最长时间
        /// </summary>
        private const int StartupWaitSeconds = 15;

        /// <summary>
        /// One client serves every call, with a 10-second limit per request. A poll started just
        /// before InitAI's deadline can therefore push the total wait past 15 seconds.
        /// </summary>
        private readonly HttpClient _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>
        /// 插件是否已初始化并在运行
        /// </summary>
        public bool IsRunning { get; private set; }

        private static string BaseUrl => $"http://{globalConst.LOCALHOST}:{globalConst.PORT}";

        private static string PluginPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SFAIService.SFAIDllPath);

        /// <summary>
        /// Process.GetProcessesByName matches names without the extension, so the extension is
        /// stripped here.
        /// </summary>
        private static string ProcessName => Path.GetFileNameWithoutExtension(SFAIService.SFAIDllPath);

        /// <summary>
        /// 插件进程是否在运行
        /// </summary>
        public bool serverIsRuning()
        {
            // Any process with this name counts, including one this class did not start.
            return Process.GetProcessesByName(ProcessName).Any();
        }

        /// <summary>
        /// 结束插件进程
        /// </summary>
        public void killProcess()
        {
            // Kills every matching process and waits up to 3 seconds for each. A failure on one is
            // logged, and the loop goes on to the rest.
            foreach (var process in Process.GetProcessesByName(ProcessName))
            {
                try
                {
                    process.Kill();
                    process.WaitForExit(3000);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "结束SFAI插件进程失败");
                }
            }
            // Cleared even when a kill failed.
            IsRunning = false;
        }

        /// <summary>
        /// 启动插件（未运行时）并初始化识别
        /// </summary>
        public async Task<bool> InitAI()
        {
            try
            {
                // A process that is already running is reused and only receives init again.
                if (!serverIsRuning())
                {
                    if (!File.Exists(PluginPath))
                    {
                        _logger.Warn("未找到SFAI插件：" + PluginPath);
                        // Returns straight from inside the try, so IsRunning keeps its earlier
                        // value.
                        return false;
                    }
                    Process.Start(new ProcessStartInfo(PluginPath)
                    {
                        WorkingDirectory = Path.GetDirectoryName(PluginPath),
                        UseShellExecute = false,
                        CreateNoWindow = true
                    });
                }

                // Uses wall-clock time. With fast failing replies this gives about 15 polls, one
                // second apart.
                var deadline = DateTime.Now.AddSeconds(StartupWaitSeconds);
                while (DateTime.Now < deadline)
                {
                    // While the process is still starting, connection errors come back from
                    // PostAsync as null. The loop waits and retries instead of throwing.
                    var result = await PostAsync("init", new { });
                    if (IsSuccess(result))
                    {
                        IsRunning = true;
                        return true;
                    }
                    await Task.Delay(1000);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "初始化SFAI插件失败");
            }
            // Reached when the deadline passes or an exception is caught.
            IsRunning = false;
            return false;
        }

        /// <summary>
        /// 识别摄像头当前画面，返回前topN个候选
        /// </summary>
        public Task<JObject> recongnize(int topN, bool isEfficient)
        {
            return PostAsync("recognize", new { topN, efficient = isEfficient });
        }

        /// <summary>
        /// 识别指定图片，返回前topN个候选
        /// </summary>
        public Task<JObject> RecognizeObj(int topN, bool isEfficient, string imagePath)
        {
            // A missing path or file sends img as null instead of throwing.
            return PostAsync("recognizeImage", new { topN, efficient = isEfficient, img = ReadImageBase64(imagePath) });
        }

        /// <summary>
        /// 停止插件识别
        /// </summary>
        public void stop()
        {
            try
            {
                // Blocks for at most 3 seconds, and the reply is not checked. IsRunning is cleared
                // whether or not the plugin answered.
                _httpClient.PostAsync(BaseUrl + "/stop", Json(new { })).Wait(3000);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "停止SFAI插件识别失败");
            }
            IsRunning = false;
        }

        /// <summary>
        /// 用激活码激活插件，由插件判定是否激活成功
        /// </summary>
        public async Task<bool> activation(string deviceSn, string shopCode, string userCode, string activateCode)
        {
            return IsSuccess(await PostAsync("activate", new { deviceSn, shopCode, userCode, activateCode }));
        }

        /// <summary>
        /// 插件是否已激活
        /// </summary>
        public async Task<bool> isActive()
        {
            var result = await PostAsync("isActive", new { });
            // Needs code 0 and active set to true. A missing active field counts as inactive.
            return IsSuccess(result) && result["active"]?.Value<bool>() == true;
        }

        /// <summary>
        /// 清除指定商品的学习数据
        /// </summary>
        public Task cleanLearnData(string code)
        {
            // The reply is not inspected, so the caller cannot tell whether it failed. The same
            // holds for learn.
            return PostAsync("clearLearn", new { code });
        }

        /// <summary>
        /// 用图片学习指定商品
        /// </summary>
        public Task learn(string code, string imgPath)
        {
            return PostAsync("learn", new { code, img = ReadImageBase64(imgPath) });
        }

        /// <summary>
        /// 把一次识别结果确认为新商品
        /// </summary>
        public async Task<bool> confirmNew(string requestId, string code, string name)
        {
            return IsSuccess(await PostAsync("confirmNew", new { requestId, code, name }));
        }

        /// <summary>
        /// 获取摄像头当前画面（img为base64图片）
        /// </summary>
        public Task<JObject> GetPicture()
        {
            return PostAsync("picture", new { });
        }

        /// <summary>
        /// 设置识别区域
        /// </summary>
        public async Task<bool> SetPositionAndSize(double x, double y, double w, double h)
        {
            return IsSuccess(await PostAsync("setArea", new { x, y, w, h }));
        }

        /// <summary>
        /// 获取当前使用的摄像头信息
        /// </summary>
        public Task<JObject> getUsedCamearInfo()
        {
            return PostAsync("camera", new { });
        }

        private async Task<JObject> PostAsync(string path, object body)
        {
            try
            {
                var response = await _httpClient.PostAsync(BaseUrl + "/" + path, Json(body));
                var content = await response.Content.ReadAsStringAsync();
                // The HTTP status is not checked, so an error status with a JSON body is parsed
                // like any reply. A non-JSON body throws in Parse and ends as null.
                return string.IsNullOrEmpty(content) ? null : JObject.Parse(content);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"调用SFAI插件接口[{path}]失败");
                return null;
            }
        }

        private static StringContent Json(object body)
        {
            return new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }

        private static bool IsSuccess(JObject result)
        {
            // A null reply or a missing code gives false.
            return result != null && result["code"]?.Value<int>() == 0;
        }

        private static string ReadImageBase64(string imagePath)
        {
            // A null or empty path, or a file that does not exist, gives null instead of an
            // exception.
            return string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath) ? null : Convert.ToBase64String(File.ReadAllBytes(imagePath));
        }
    }
}
