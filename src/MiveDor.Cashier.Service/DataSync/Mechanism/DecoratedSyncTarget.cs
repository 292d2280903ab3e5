/*
 * Wraps another sync target, forwarding TargetObject reads and writes unchanged, and appends ":"
 * plus a suffix to its sync target string. For example, "1001" with suffix "promo" becomes
 * "1001:promo", giving one target separate sync points.
 */
namespace MiveDor.Cashier.Service.DataSync.Mechanism
{
    public class DecoratedSyncTarget : ISyncTarget
	{
		private readonly ISyncTarget _sourceTarget;
		private readonly string _suffix;

		public DecoratedSyncTarget(ISyncTarget sourceTarget, string suffix)
		{
			_sourceTarget = sourceTarget;
			_suffix = suffix;
		}
		
		/// <summary>
		/// 被包装的目标对象，若是元组，则需要 .Item1
		/// </summary>
		public object TargetObject
		{
			get => _sourceTarget.TargetObject;
			set => _sourceTarget.TargetObject = value;
		}

		/// <summary>
		/// 获取数据同步点实体需要的数据同步目标字段
		/// </summary>
		/// <returns></returns>
		public string GetSyncTarget()
		{
			return _sourceTarget.GetSyncTarget() + ":" + _suffix;
		}
	}
}
