/*
 * Computes a page count by rounding count/pageSize up, so 21 records at 10 per page give 3;
 * non-positive inputs give 0.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using System;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 计算页数
    /// </summary>
    public static class PagingHelper
    {
        public static int ComputePageCount(int count, int pageSize)
        {
            if(count <= 0 || pageSize <= 0)
            {
                return 0;
            }
            return Math.Ceiling(count / (double)pageSize).ToInt();
        }
    }
}
