using System;

namespace MiveDor.Cashier.Infrastructure.Invocation
{
    /// <summary>
    /// 工作队列中的一项工作
    /// </summary>
    public class ActionWorkItem
    {
        /// <summary>
        /// 工作项id，仅用于日志
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 要执行的动作
        /// </summary>
        public Action Action { get; set; }
    }
}
