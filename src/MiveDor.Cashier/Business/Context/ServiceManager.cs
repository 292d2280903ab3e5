/*
 * Holds, in one lazily created instance, the services that must start with the application and
 * stop with it. RegisterAllServices fills the list once, skipping the AI manager when the AI
 * setting is off or missing. StartAll and StopAll then go through the list in registration order.
 * Each call is wrapped so one failing service is handed to ExceptionHandler and the rest still
 * run. Calling RegisterAllServices twice adds every service again.
 */
using NLog;
using MiveDor.Cashier.Business.Job;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Service.ElectronicPriceTag;
using MiveDor.Cashier.Service.Hub.Ai;
using MiveDor.Cashier.Service.Peripheral.OSD;
using MiveDor.Cashier.Service.Sys.Setting;
using System;
using System.Collections.Generic;

namespace MiveDor.Cashier.Business.Context
{
    /// <summary>
    /// 服务生命周期管理器
    /// 统一管理所有需要在应用启动/关闭时初始化和释放的服务
    /// </summary>
    public class ServiceManager
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private IList<IServiceManager> _services;
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the instance only once, even across threads.
        /// </summary>
        private static readonly Lazy<ServiceManager> _instance = new Lazy<ServiceManager>(() => new ServiceManager());
        public static ServiceManager Instance => _instance.Value;
        private ServiceManager()
        {
            _services = new List<IServiceManager>();
        }

        public ServiceManager RegisterAllServices()
        {
            // The AI check runs once, during registration. A null setting counts as disabled, and
            // turning AI on later does not add the manager to this list.
            Register(() => new PosSettingService().GetAiSetting(false)?.Enabled ?? false, AiManager.Instance);
            //硬件设备
            Register(Singleton<OsdDeviceManager>.Instance);
            Register(new DataCleaner());
            // 电子价签
            Register(Singleton<PriceTagManager>.Instance);
            return this;
        }

        /// <summary>
        /// checkFunc is invoked at once, not when services start.
        /// </summary>
        private void Register(Func<bool> checkFunc, IServiceManager serviceManager)
        {
            if (checkFunc())
            {
                _services.Add(serviceManager);
            }
        }

        private void Register(IServiceManager serviceManager)
        {
            Register(() => true, serviceManager);
        }

        public void StartAll()
        {
            foreach (var service in _services)
            {
                try
                {
                    _logger.Info("【" + service.GetType().Name + "】正在启动哦...");
                    service.Start(null);
                }
                catch (Exception ex)
                {
                    // The log line names the service by type, while this message formats the
                    // service object itself.
                    ExceptionHandler.Handle(ex, string.Format("服务管理器 启动【{0}】 出错", service));
                }
            }
        }

        /// <summary>
        /// Stops services in the same order they started, not in reverse.
        /// </summary>
        public void StopAll()
        {
            foreach (var service in _services)
            {
                try
                {
                    _logger.Info("【" + service.GetType().Name + "】正在关闭哦...");
                    service.Stop(null);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, string.Format("服务管理器 停止【{0}】 出错", service));
                }
            }
        }
    }
}
