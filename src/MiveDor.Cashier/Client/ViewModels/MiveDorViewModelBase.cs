/*
 * Abstract base for the cashier's view models, combining bindable state, view lookup and
 * authenticated calls to the server. Each settable property raises change notification only when
 * the new value differs from the stored one. Shared view models and views are resolved from the
 * global container, and a view can also be found among a region's active views. The HTTP helpers
 * send JSON or query strings with the current login token, read the reply as HttpReturnData<T> and
 * turn code 200 into a (true, "", data) tuple.
 */
using Prism.Regions;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Service.Common.Context;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerService;
using MiveDor.Cashier.UI;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.UI.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 基础页面
    /// </summary>
    public abstract class MiveDorViewModelBase : LibViewModelBase
    {
        private BarCodeConfig _CurBarCodeConfig;
        /// <summary>
        /// 当前品项的条码信息
        /// </summary>
        public BarCodeConfig CurBarCodeConfig
        {
            get { return _CurBarCodeConfig; }
            set
            {
                // The static Equals(object, object) handles null on either side, so clearing the
                // value to null from null raises no notification, and the UI is refreshed only on
                // a real change.
                if (Equals(_CurBarCodeConfig, value))
                    return;

                _CurBarCodeConfig = value;
                OnPropertyChanged(nameof(CurBarCodeConfig));
            }
        }

        public MainWindowViewModel PosMainView
        {
            get
            {
                // Resolved from the container on every read rather than kept in a field, so this
                // base class stores no reference to the main window's view model.
                return GlobalContainer.Resolve<MainWindowViewModel>();
            }
        }

        public ShellViewModel PosShellViewModel
        {
            get
            {
                // Resolved on every read, like PosMainView.
                return GlobalContainer.Resolve<ShellViewModel>();
            }
        }

        /// <summary>
        /// 当前呈现的界面内容
        /// </summary>
        private FrameworkElement _Element;

        public FrameworkElement Element
        {
            get
            {
                return _Element;
            }

            set
            {
                if (Equals(_Element, value))
                    return;

                _Element = value;

                OnPropertyChanged(nameof(Element));
            }
        }

        private FrameworkElement _PrevoiusSubContent;

        public FrameworkElement PrevoiusSubContent
        {
            get { return _PrevoiusSubContent; }
            set
            {
                if (Equals(_PrevoiusSubContent, value))
                    return;

                _PrevoiusSubContent = value;
                OnPropertyChanged(nameof(PrevoiusSubContent));
            }
        }


       
        private BarCodeBalanceViewModel _barCodeBalanceViewModel;
        /// <summary>
        /// 保存耍餐条码加载的balance界面
        /// </summary>
        public BarCodeBalanceViewModel barCodeBalanceViewModel
        {
            get { return _barCodeBalanceViewModel; }
            set
            {
                if (Equals(_barCodeBalanceViewModel, value))
                    return;

                _barCodeBalanceViewModel = value;
                OnPropertyChanged(nameof(barCodeBalanceViewModel));
            }
        }

        /// <summary>
        /// 缓存对象
        /// </summary>
        public DataBag CacheData => Pos.Instance.Data;

        /// <summary>
        /// 手工输入付款状态
        /// </summary>
        public ManualVeritifacteViewModel payMentStateViewModel;

        /// <summary>
        /// 区域管理
        /// </summary>
        protected readonly IRegionManager regionManager;

        /// <summary>
        /// 区域管理；构造时未给出时用主界面的区域管理
        /// </summary>
        public IRegionManager RegionManager => regionManager ?? GlobalContainer.Resolve<IRegionManager>();

        #region 构造函数
        /// <summary>
        /// The region manager may be null. RegionManager then falls back to the container, but
        /// GetView reads only this field and returns null.
        /// </summary>
        public MiveDorViewModelBase(IRegionManager regionManager = null)
        {
            // 初始化值
            this.regionManager = regionManager;
        }


        /// <summary>
        /// 返回当前界面
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="regionName"></param>
        /// <returns></returns>
        protected T GetView<T>(string regionName) where T : class
        {
            // No injected region manager means no lookup; the container fallback in RegionManager
            // is not used here.
            if (regionManager == null)
            {
                return null;
            }
            // The region is checked by name first, so the Regions indexer is only reached for a
            // region that is registered.
            if (!regionManager.Regions.ContainsRegionWithName(regionName))
            {
                return null;
            }
            // Picks the first active view assignable to T, or null if the region has no such
            // active view.
            var view = regionManager.Regions[regionName].ActiveViews.OfType<T>().FirstOrDefault();
            return view;
        }
        #endregion

        #region 公共的方法
        /// <summary>
        /// 增加商品
        /// </summary>
        /// <param name="obj"></param>
        public virtual void AddSelectedProduct(object obj)
        {
           
        }

        /// <summary>
        /// 初始化后台的命令
        /// </summary>
        public virtual void InitCommand()
        {
          
        }

        /// <summary>
        /// 返回到上一个界面
        /// </summary>
        public virtual void ReturnPreviousView()
        {
          
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        public virtual void RefreshData()
        {
           
        }
        /// <summary>
        /// 返回前的验证
        /// </summary>
        public virtual bool ReturnValidation()
        {
            // By default nothing blocks the return; subclasses override this to veto leaving the
            // view.
            return true;
        }
        /// <summary>
        /// 获得界面的对象
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns></returns>
        public FrameworkElement GetViewByViewName(string viewName)
        {
            // viewName must be a bare class name inside MiveDor.Cashier.Client.Views. An unknown
            // name gives a null Type, which is then passed to Resolve.
            Type serviceType = Type.GetType(@"MiveDor.Cashier.Client.Views." + viewName);
            // The as cast yields null when the resolved object is not a FrameworkElement.
            return (GlobalContainer.ContainerProvider.Resolve(serviceType)) as FrameworkElement;
        }

        #region 文件操作

        #region 控件 复制

        /// <summary>
        /// 显示Toast
        /// </summary>
        /// <param name="tipContent"></param>
        public void ShowToast(string tipContent)
        {
            Toast.Show(tipContent);
        }

        public void CopyId(string id)
        {
            try
            {
                // The clipboard is cleared before copying. Any failure is only logged, so the
                // caller gets no signal that the id was not copied.
                Clipboard.Clear();
                ClipboardHelper.Copy(id);
            }
            catch (Exception ex)
            {
                LogManager.WriteLog($"复制单号{id}到剪切板---{ex}");
            }
        }

        #endregion
        /// <summary>
        /// 加载波特率
        /// </summary>
        public List<int> InitBaunds()
        {
            // A new list is built on each call, so a caller that changes its list does not affect
            // later callers.
            var bauRates = new List<int>() { 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
            return bauRates;
        }
        #endregion

        #endregion

        #region 访问API
        /// <summary>
        /// 通过PostAPI获得数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url"></param>
        /// <param name="content"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public Tuple<bool, string, T> PostRequest<T>(string url, object content, string method = "POST")
        {
            // The content object becomes the JSON body, and the current login token is sent
            // because IsAuthorization is true. The method defaults to POST but any verb string is
            // passed through as ReqMode.
            var resultStr = HttpHelper.HttpWebApiPost(new PostRequestParameter()
            {
                IsAuthorization = true,
                ReqAddress = url,
                ServiceAddress = Consts.ServerAddress,
                ReqEntity = Newtonsoft.Json.JsonConvert.SerializeObject(content),
                AuthorizationPar = Pos.Instance.LoginResultInfo.token,
                ReqMode = method
            });
            // A reply that deserializes to null skips the code check and ends in the logged
            // failure path below.
            var resultHttp = Newtonsoft.Json.JsonConvert.DeserializeObject<HttpReturnData<T>>(resultStr);
            if (resultHttp != null)
            {
                // A non-200 code throws ServiceException carrying the server message, whereas the
                // GetRequest<T> overloads return a false tuple with that message instead.
                if (resultHttp.code != 200)
                {
                    throw new ServiceException("请求接口失败:" + resultHttp.msg);
                }
                return new Tuple<bool, string, T>(true, "", resultHttp.data);
            }
            // Content is written with its ToString form, not the serialized JSON that was sent.
            LogManager.WriteLog($"post请求:地址={url},报文={content}发送异常{resultStr}");
            // The failure tuple carries a fixed message and default(T), so for reference types the
            // data is null.
            return new Tuple<bool, string, T>(false, "错误请求", default(T));
        }


        public Tuple<bool, string, T> GetRequest<T>(string url, Dictionary<string, object> contents)
        {
            // Delegates to the string overload, which builds and encodes the query from the
            // dictionary.
            var resultStr = GetRequest(url, contents);
            var resultHttp = Newtonsoft.Json.JsonConvert.DeserializeObject<HttpReturnData<T>>(resultStr);
            if (resultHttp != null)
            {
                // Code 200 gives (true, "", data); any other code gives (false, server message,
                // default(T)).
                if (resultHttp.code == 200)
                {
                    return new Tuple<bool, string, T>(true, "", resultHttp.data);
                }
                else
                {
                    return new Tuple<bool, string, T>(false, resultHttp.msg, default(T));
                }
            }
            LogManager.WriteLog($"post请求:地址=" + url + " 异常" + resultStr);
            return new Tuple<bool, string, T>(false, "错误请求", default(T));
        }

        /// <summary>
        /// Builds the query as key=value pairs joined by '&amp;'. For example, {a:1, b:"x"} gives
        /// "?a=1&amp;b=x". Keys and values are URL-encoded before they are inserted, so
        /// values holding '&amp;', '=' or spaces stay within their own parameter.
        /// </summary>
        public string GetRequest(string url, Dictionary<string, object> contents)
        {
            var parameterValue = "";
            if (contents != null)
            {
                foreach (var item in contents)
                {
                    // Every pair gets a trailing '&', which is trimmed after the loop. For example
                    // {q:"a b", n:2} gives "q=a%20b&n=2&", then "q=a%20b&n=2". Values are
                    // formatted with ToString before encoding, so a null value becomes an empty
                    // string.
                    parameterValue += $"{Uri.EscapeDataString($"{item.Key}")}={Uri.EscapeDataString($"{item.Value}")}&";
                }
            }
            // With null or empty contents the string stays empty and nothing is trimmed.
            if (!string.IsNullOrEmpty(parameterValue))
            {
                parameterValue = parameterValue.TrimEnd('&');
            }
            // The Trim runs after the '&' trim, so surrounding whitespace does not survive into
            // the query.
            parameterValue = parameterValue.Trim();
            // "?" is always prepended, so an empty dictionary sends a bare "?".
            return HttpHelper.HttpGetRequest(new GetRequestParameter()
            {
                AuthorizationPar = Pos.Instance.LoginResultInfo.token,
                ServiceAddress = Consts.ServerAddress,
                Url = url,
                ParameterValue = "?" + parameterValue,
            });
        }

        public Tuple<bool, string, T> GetRequest<T>(string url, object content)
        {
            // Unlike the dictionary overload, content is inserted as its ToString text with no "?"
            // and no encoding, so the caller must pass a complete query string.
            var resultStr = HttpHelper.HttpGetRequest(new GetRequestParameter()
            {
                AuthorizationPar = Pos.Instance.LoginResultInfo.token,
                ServiceAddress = Consts.ServerAddress,
                Url = url,
                ParameterValue = $"{content}",
            });
            // The reply is handled like in the dictionary overload: code 200 gives (true, "",
            // data), any other code gives (false, server message, default(T)).
            var resultHttp = Newtonsoft.Json.JsonConvert.DeserializeObject<HttpReturnData<T>>(resultStr);
            if (resultHttp != null)
            {
                if (resultHttp.code == 200)
                {
                    return new Tuple<bool, string, T>(true, "", resultHttp.data);
                }
                else
                {
                    return new Tuple<bool, string, T>(false, resultHttp.msg, default(T));
                }
            }
            // A null deserialization result is logged with the address, the content and the raw
            // reply text before the failure tuple is returned.
            LogManager.WriteLog($"post请求:地址={url},报文={content}发送异常{resultStr}");
            return new Tuple<bool, string, T>(false, "错误请求", default(T));
        }
        #endregion

        #region 日志对象
        /// <summary>
        /// 日志对象
        /// </summary>
        protected static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        #endregion
    }
}
