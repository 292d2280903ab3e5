/*
 * Event arguments that carry a single state text.
 */
using System;

namespace MiveDor.Cashier.Model.Common.Event
{
    public class StateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 状态信息
        /// </summary>
        public string StateInfo { get; set; }
    }
}
