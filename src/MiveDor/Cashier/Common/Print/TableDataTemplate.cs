/*
 * Groups table data for a ticket: a single header list with rows keyed by an int, and a
 * multi-header form mapping int keys to ColumnPara headers and RowPara lists.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Common.Print
{
    public class TableDataTemplate
    {
        /// <summary>
        /// 列的列表头
        /// </summary>
        public List<ColumnTemplate> TableHeader
        {
            get; set;
        }

        /// <summary>
        /// 列的列表数据
        /// </summary>
        public Dictionary<int, List<ColumnTemplate>> TableDatas
        {
            get; set;
        }

        public Dictionary<int, ColumnPara> MultiHeaders
        {
            get; set;
        }

        public Dictionary<int, List<RowPara>> MultiTableDatas
        {
            get; set;
        }
    }
}
