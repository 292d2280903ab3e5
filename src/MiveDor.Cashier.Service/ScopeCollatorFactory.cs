/*
 * Picks the collator for a promotion's product scope: All, Category, Product or Brand. Each call
 * returns a new collator, which supplies the order items a promotion item may touch and the order
 * in which promotion items are tried.
 */
using System;
using Microsoft.SqlServer.Server;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;

namespace MiveDor.Cashier.Service
{
  

    public static class ScopeCollatorFactory
    {
        /// <summary>
        /// 创建scope收集器
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        public static IScopeCollator Create(ProductScope scope)
        {
            switch (scope)
            {
                case ProductScope.All:
                    return new GlobalScopeCollator();
                case ProductScope.Category:
                    return new CategoryScopeCollator();
                case ProductScope.Product:
                    return new ProductScopeCollator();
                case ProductScope.Brand:
                    return new BrandScopeCollator();
                default:
                    // Any other scope value throws NotImplementedException naming the scope.
                    throw new NotImplementedException($"暂不支持该促销范围[{scope}]");
            }
            
        }
    }
}
