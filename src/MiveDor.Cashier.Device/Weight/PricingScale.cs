/*
 * Base class for pricing scales behind the peripheral interfaces; it tracks whether the port is
 * open and routes opening, closing and weight reads through that flag. Open and Close call the
 * subclass hooks OpenCustom and CloseCustom only when the state actually changes, and GetWeight
 * returns WeightData.Error instead of reading while the port is closed. Subclasses wrap their
 * device calls in OpenSafe, CloseSafe and OperateOnOpen. Zero and tare throw ServiceException
 * unless a subclass overrides them.
 */
using System;
using NLog;
using MiveDor.Cashier.Device.Peripheral;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Device.Transport.Peripheral;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;

namespace MiveDor.Cashier.Device.Weight
{
	public abstract class PricingScale : AccessablePeripharal,IPricingScale,IOpenable,IPricingScaleFunction
	{
		/// <summary>
		/// Written only by Open and Close; subclasses see it through IsOpen.
		/// </summary>
		private bool _isOpen;
		private static readonly Logger s_logger = NLog.LogManager.GetCurrentClassLogger();


		//加锁预防多线程竞争访问出错
		private static readonly object s_locker = new object();

		/// <summary>
		/// 打开端口
		/// </summary>
		/// <param name="portParam">端口参数</param>
		/// <returns></returns>
		protected abstract bool OpenCustom(PortParam portParam);

		/// <summary>
		/// 关闭端口
		/// </summary>
		protected abstract void CloseCustom();

		/// <summary>
		/// 设备类型
		/// </summary>
		public override PeripheralType PeripheralType { get { return PeripheralType.PricingScale; } }

		/// <summary>
		/// 端口是否已打开
		/// </summary>
		public bool IsOpen
		{
			get { return _isOpen; }
		}

		public bool Open(PortParam portParam)
		{
			if (IsOpen)
			{
				return IsOpen;
			}
			// The flag takes the hook's result, so a failed open leaves the scale closed and a
			// later Open tries again.
			_isOpen = this.OpenCustom(portParam);
			return _isOpen;
		}

		public void Close()
		{
			if (! IsOpen)
			{
				return;
			}
			// The hook runs before the flag is cleared, so a subclass's CloseSafe still sees
			// IsOpen as true and performs the close.
			this.CloseCustom();
			_isOpen = false;
		}

		/// <summary>
		/// 秤体清零（公斤数清0，保留皮重）
		/// </summary>
		public virtual void SetZero()
		{
			throw new ServiceException("当前秤不支持清零功能");
		}

		/// <summary>
		/// 秤体去皮(去皮重)
		/// </summary>
		/// <returns></returns>
		public virtual void Tare()
		{
			throw new ServiceException("当前秤不支持去皮功能");
		}


		/// <summary>
		/// 获取秤重(毛重)
		/// </summary>
		/// <returns></returns>
		public virtual WeightData GetWeight()
		{
			if (! IsOpen)
			{
				s_logger.Info("端口未打开，返回空重量");
				// Returns without calling GetWeightInternal, so subclasses never read from a
				// closed port through this path.
				return WeightData.Error;
			}
			return GetWeightInternal();
		}

		protected abstract WeightData GetWeightInternal();

		/// <summary>
		/// 打开端口
		/// 并重写操作保证线程安全
		/// </summary>
		/// <param name="openAction"></param>
		protected bool OpenSafe(Func<bool> openAction)
		{
			// The lock is static, so opens on every PricingScale instance of any subclass run one
			// at a time; a scale that is already open returns true without running the delegate.
			lock(s_locker)
			{
				if (IsOpen)
				{
					return true;
				}
				return openAction.Invoke();
			}
		}


		/// <summary>
		/// 关闭端口
		/// 并重写操作保证线程安全
		/// </summary>
		/// <param name="closeAction"></param>
		protected void CloseSafe(Action closeAction)
		{
			// Runs the delegate only while the port is open and the delegate is non-null; Close
			// clears the flag after this returns.
			if(IsOpen&&closeAction!=null)
			{
				closeAction.Invoke();
			}
		}

		/// <summary>
		/// 操作设备
		/// 并重写操作保证线程安全
		/// </summary>
		/// <param name="action"></param>
		protected void OperateOnOpen(Action action)
		{
			// Does nothing when the port is closed or the action is null, so device commands on a
			// closed scale are skipped without an error.
			if (IsOpen && action != null)
			{
				action.Invoke();
			}
		}

        /// <summary>
        /// 打开锡格计价秤的钱箱
        /// </summary>
        public virtual void OpenCashBox()
        {

        }
	}
}
