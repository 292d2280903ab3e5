/*
 * Holds a pay-ticket template's content items. A null list is replaced by an empty one, and
 * Contents has no setter, so it is never null.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Common.Print;

namespace MiveDor.Cashier.Print.TicketTemplate
{
    /// <summary>
    /// 结账单模板的内容项(模板内容更换时重建)
    /// </summary>
    public class PayTicketItemContainer
    {
        public PayTicketItemContainer(List<ContentTemplate> contents)
        {
            Contents = contents ?? new List<ContentTemplate>();
        }

        /// <summary>
        /// 模板的全部内容项
        /// </summary>
        public List<ContentTemplate> Contents { get; }
    }
}
