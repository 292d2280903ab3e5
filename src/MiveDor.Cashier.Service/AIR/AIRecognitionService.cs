/*
 * Wraps SFAIHttpHelper behind IAIRecognitionService and decides, using the AI type stored by
 * InitializeAsync, whether each request reaches the helper. Only the "SFAI" type is routed to the
 * helper for recognition; the other types accepted at initialization make recognition log a
 * warning and return null. Recognition results come back as JObject values, and images arrive as
 * base64 text that is decoded into WPF BitmapImage objects. LearnWithOutImage chains a
 * recognition, a confirmation through LearnNewAsync and an image decode. Most methods catch their
 * own failures and return null or false instead of throwing.
 */
using Mapster;
using NLog;
using Newtonsoft.Json.Linq;
using MiveDor.Cashier.Service;
using MiveDor.Cashier.Interfaces.AIR;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Common.Util;

namespace MiveDor.Cashier.Service.AIR
{
    /// <summary>
    /// AI识别服务实现
    /// </summary>
    public class AIRecognitionService : IAIRecognitionService
    {
        private readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Starts as "SFAI", so recognition goes to the helper even if InitializeAsync was never
        /// called.
        /// </summary>
        private string _aiType = "SFAI";
        private readonly SFAIHttpHelper _sFAIHelper;

        public bool GetAiStatus
        {
            get { return _sFAIHelper.IsRunning; }
        }

        public event EventHandler<JObject> OnRecognitionCompleted;

        public AIRecognitionService(SFAIHttpHelper sFAIHelper)
        {
            _sFAIHelper = sFAIHelper;
        }

        /// <summary>
        /// 初始化AI识别组件
        /// </summary>
        /// <returns></returns>
        public async Task<bool> InitializeAsync(string AiType)
        {
            // Stored before the switch, so an unsupported type is still kept and later recognition
            // calls will log a warning and return null.
            _aiType = AiType;
            switch (AiType)
            {
                case "SFAI":
                    return await _sFAIHelper.InitAI();
                case "牛魔AI":
                    return true;
                case "未来AI":
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// 拆包识别 dll 图片调不通 走http 
        /// </summary>
        /// <param name="imagePath"></param>
        /// <returns></returns>
        public async Task<JObject> RecognizeObjAsync(string imagePath)
        {
            JObject result = null;
            try
            {
                // Returns before the deletion step, so an invalid path leaves nothing to delete.
                if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
                {
                    _logger.Warn("无效的图片路径: {ImagePath}", imagePath);
                    return null;
                }
                if(_aiType =="SFAI")
                {
                    result = await _sFAIHelper.RecognizeObj(20, false, imagePath);
                }
                else
                {
                    _logger.Warn("不支持的 AI 类型: {AiType}", _aiType);
                }
                
                // The photo is deleted whatever the recognition returned, including when the type
                // is unsupported and the result is null.
                try
                {
                    FileHelper.DeleteFile(imagePath);
                    _logger.Info("识别成功，已删除照片: {ImagePath}", imagePath);
                }
                catch (IOException ex)
                {
                    // Only IO and permission errors are handled here; any other deletion exception
                    // reaches the outer catch and the method returns null.
                    _logger.Error("删除照片失败: ImagePath={ImagePath}, Error={Error}", imagePath, ex.Message);
                }
                catch (UnauthorizedAccessException ex)
                {
                    _logger.Error("无权限删除照片: ImagePath={ImagePath}, Error={Error}", imagePath, ex.Message);
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.Error("识别失败: AiType={AiType}, ImagePath={ImagePath}, Error={Error}, StackTrace={StackTrace}",
                    _aiType, imagePath, ex.Message, ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 异步执行识别逻辑
        /// </summary>
        public async Task<JObject> RecognizeAsync(bool IsEfficient)
        {
            try
            {
                JObject result =null;
                // Unlike RecognizeObjAsync, this works from the helper's current input rather than
                // an image file, and takes the caller's efficiency flag.
                if (_aiType == "SFAI")
                {
                    result = await _sFAIHelper.recongnize(20, IsEfficient);
                }
                else
                {
                    _logger.Warn("不支持的 AI 类型: {AiType}", _aiType);
                    return null;
                }

                if (result!=null)
                {
                    return result;
                }
                else
                {
                    _logger.Info("识别失败 {0}", result.ToJson());
                    return result;
                }
            }
            catch (Exception ex)
            {
                _logger.Info("识别失败 {0}",ex);
                return null;
            }
        }

        /// <summary>
        /// 引擎对象获取
        /// </summary>
        /// <returns></returns>
        public string GetAIType()
        {
            return _aiType;
        }

        /// <summary>
        /// 停止服务
        /// </summary>
        public void Stop()
        {
            _sFAIHelper.stop();
        }

        /// <summary>
        /// 激活
        /// </summary>
        /// <param name="activate"></param>
        /// <returns></returns>
        public async Task<bool> ActivateAsync(string activate)
        {
            return await _sFAIHelper.activation("SN-5MNF43", "SN-5MNF43", "SN-5MNF43", activate);
        }

        /// <summary>
        /// 激活状态
        /// </summary>
        /// <returns></returns>
        public async Task<bool> IsActivated()
        {
            return await _sFAIHelper.isActive();
        }

        /// <summary>
        /// 清空自学习集图片
        /// </summary>
        /// <param name="code"></param>
        public async void ClearLearnData(string code)
        {
            await _sFAIHelper.cleanLearnData(code);
        }
        /// <summary>
        /// 无返回
        /// </summary>
        /// <param name="code"></param>
        /// <param name="imgPath"></param>
        public async void Learn(string code,string imgPath)
        {
            await _sFAIHelper.learn(code, imgPath);
        }

        /// <summary>
        /// 自学习
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<ImageSource> LearnWithOutImage(string name,long id)
        {
            string imgUrl = null;
            // The request id stays empty if the result lacks one, but the confirmation below is
            // still attempted whenever a result exists.
            JObject result = await _sFAIHelper.recongnize(20, true);
            string requestId = "";
            if (result != null && result.ContainsKey("requestId"))
            {
                requestId = result.GetValue("requestId").ToString();
            }
            // Short-circuits: with no result, LearnNewAsync is not called and learning counts as
            // failed.
            bool isNewsuccess = result != null && await LearnNewAsync(requestId,name, id);
            if (result != null && result.ContainsKey("img"))
            {
                imgUrl = result["img"].ToString();
            }
        
            // The "img" field holds base64 image data; decoding it can throw FormatException,
            // which this method does not catch.
            var imgBytes = imgUrl != null ? System.Convert.FromBase64String(imgUrl) : null;
            if (result != null && imgUrl!=null && isNewsuccess)
            {
                using (MemoryStream memoryStream = new MemoryStream(imgBytes))
                {
                    System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(memoryStream);
                    using (var ms1 = new System.IO.MemoryStream())
                    {
                        bitmap.Save(ms1, System.Drawing.Imaging.ImageFormat.Png);
                        memoryStream.Seek(0, SeekOrigin.Begin);
                        BitmapImage bitmapImage = new BitmapImage();
                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = memoryStream;
                        // OnLoad makes EndInit read the whole stream, so the returned image stays
                        // usable after memoryStream is disposed.
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.EndInit();                        
                        return bitmapImage;
                    }
                }
            }
            else
            {
                // Shown for every failure here: no result, no image field, or a rejected
                // confirmation.
                MiveDor.Cashier.Common.Toast.Toast.Show("学习失败", MessageBoxImage.None);
                return null;
            }
        }



        /// <summary>
        /// 获取实时图像
        /// </summary>
        /// <returns></returns>
        public async Task<ImageSource> GetPrcture(string imgUrl = "")
        {
            try{

                // An empty argument means the current frame is fetched from the helper; a missing
                // or empty "img" field returns null.
                if (string.IsNullOrEmpty(imgUrl))
                {
                    var imageData = await _sFAIHelper.GetPicture();
                    var url = imageData?["img"]?.ToString();
                    if (url == null || string.IsNullOrEmpty(url))
                    {
                        return null;
                    }
                    imgUrl = url;
                }
                    
               
                var imgBytes = System.Convert.FromBase64String(imgUrl);

                BitmapImage imageSource = null;

                // Built on the UI thread and frozen so the image can be handed to other threads;
                // OnLoad lets the stream be disposed straight after EndInit.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    using (MemoryStream memoryStream = new MemoryStream(imgBytes))
                    {
                        imageSource = new BitmapImage();
                        imageSource.BeginInit();
                        imageSource.StreamSource = memoryStream;
                        imageSource.CacheOption = BitmapCacheOption.OnLoad;
                        imageSource.EndInit();
                        imageSource.Freeze();
                    }
                });

                return imageSource;
            }
            catch (FormatException)
            {
                return null;
            }
            catch (Exception ex)
            {
                _logger.Info("获取图片失败: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 设置视频位置
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        public async Task<bool> SetPicture(int x,int y,double w, double h, double bitmapWidth,double bitmapHeight)
        {
            // Any negative origin or non-positive size falls back to the full bitmap area, e.g. x
            // = -1 gives (0, 0, bitmapWidth, bitmapHeight).
            if (x < 0 || y < 0 || w <= 0 || h <= 0)
            {
                return await _sFAIHelper.SetPositionAndSize(0, 0, bitmapWidth, bitmapHeight);
            }
            return await _sFAIHelper.SetPositionAndSize(x, y, w, h);
        }

        /// <summary>
        /// 获取摄像头使用情况
        /// </summary>
        /// <returns></returns>
        public async Task<JObject> getUsedCamearInfo()
        {            
            return await _sFAIHelper.getUsedCamearInfo();
        }

       
        /// <summary>
        /// 迭代自学习识别数据
        /// </summary>
        public Task<bool> LearnNewAsync(string requestId, string name, long id)
        {
            // The third type accepted by InitializeAsync reaches the default case here and yields
            // false.
            switch (_aiType)
            {
                case "SFAI":
                    return _sFAIHelper.confirmNew(requestId, id.ToString(), name);
                case "牛魔AI":
                    return Task.FromResult(true);
                default:
                    return Task.FromResult(false);
            }
        }
    }
}
