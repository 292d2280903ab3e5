/*
 * Carries one piece of content for the batcher, together with the order ids it covers, which the
 * batcher counts distinctly.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Client.Business.MqttEvent
{
    //多次订单取消，触发打印，用来集中处理请求
    //一个请求带一份内容（Items）和它涉及的订单id（Ids）


    public sealed class BatchRequest<TItem>
    {
        private TItem items;
        private List<long> ids;

        public TItem Items { get => items; set => items = value; }
        public List<long> Ids { get => ids; set => ids = value; }
    }
}
