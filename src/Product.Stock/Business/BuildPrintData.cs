/*
 * Builds the key/value lists that a ticket print template fills in for four stock documents: waste
 * reports, stock-in receipts, stock-out receipts and inventory checks. Each public builder returns
 * null for a null document. Otherwise it returns a fresh list of VariableValueTemplate entries
 * keyed by TicketKeyType names, starting with the logged-in store's name from Global.UserInfo and
 * the current time, then the document's number, time, type text, remark and operator. A private
 * helper per document turns its line items into (name, quantity with unit, ￥ line total) tuples
 * stored under OrderProducts, and the totals follow. Several sales-ticket keys carry stock fields;
 * for example, the document time goes under PayTime and its type text under PayChannelName.
 */
using Product.Infrastructure.Extensions;
using Product.Model.Stock;
using Product.Stock.Model;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Print;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Product.Stock.Business
{
    /// <summary>
    /// Holds only static methods and no fields, so the builders keep no state between calls; the
    /// only shared inputs are Global.UserInfo and the system clock.
    /// </summary>
    public class BuildPrintData
    {
        /// <summary>
        /// 报损打印模版
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static List<VariableValueTemplate> BuildPrint_Waste(InvWasteDetailModel response)
        {
            // A null document makes the method return null rather than an empty list, and no
            // entries are built.
            if (response == null)
            {
                return null;
            }
            List<VariableValueTemplate> result = new List<VariableValueTemplate>();
            // The store name is read through null-conditional access, so it is null when no user
            // or user_info is loaded, and the entry is still added with that null value.
            VariableValueTemplate variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.StoreFullName.ToString(),
                Value = Global.UserInfo?.user_info?.storeName
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.OrderNo.ToString(),
                Value = response.WasteNo
            };
            result.Add(variableValue);

            // Print time is the local clock when the list is built, not the waste time; HH gives a
            // 24-hour clock, so 9:05:02 pm prints as 21:05:02.
            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PrintTime.ToString(),
                Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
            result.Add(variableValue);

            // The waste time fills the PayTime slot and, next, the waste type text fills
            // PayChannelName, reusing keys that sales tickets also use.
            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PayTime.ToString(),
                Value = response.WasteTime
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PayChannelName.ToString(),
                Value = response.WasteTypeConvert
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.Remark.ToString(),
                Value = response.WasteReason
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.OrderOperationName.ToString(),
                Value = response.CreateUser
            };
            result.Add(variableValue);

            // Unlike the text entries, Value here is the tuple list from GetProductList_Waste,
            // which is empty rather than null when there are no lines.
            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.List,
                Key = TicketKeyType.OrderProducts.ToString(),
                Value = GetProductList_Waste(response)
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.List,
                Key = TicketKeyType.TotalProductKind.ToString(),
                Value = response.WasteSpecies.ToString()
            };
            result.Add(variableValue);

            // The format 0.## keeps at most two decimals and drops trailing zeros, using the
            // current culture's decimal separator: 12.50 prints 12.5, 3.456 prints 3.46, 7 prints
            // 7.
            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.List,
                Key = TicketKeyType.TotalProductCount.ToString(),
                Value = response.Total.ToString("0.##")
            };
            result.Add(variableValue);

            // The ￥ sign is prefixed as a literal rather than coming from culture currency
            // formatting, so a total of 45.5 prints ￥45.5 and 0 prints ￥0.
            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.List,
                Key = TicketKeyType.TotalProductPrice.ToString(),
                Value = ("￥" + response.TotalPrice.ToString("0.##"))
            };
            result.Add(variableValue);

            return result;

        }
        /// <summary>
        /// Each waste line becomes (product name, quantity with unit appended, ￥ line total); the
        /// caller has already rejected a null response, so only WasteList itself is tested, and
        /// when that test fails the list comes back empty.
        /// </summary>
        private static List<Tuple<string, string, string>> GetProductList_Waste(InvWasteDetailModel response)
        {
            List<Tuple<string, string, string>> printProducts = new List<Tuple<string, string, string>>();
            // Declared once and reassigned per line; each Add stores the newly created tuple, so
            // earlier rows are not changed.
            Tuple<string, string, string> printProductTuble = null;

            if (response.WasteList.IsNotNullAndEmpty())
            {
                foreach (var product in response.WasteList)
                {
                    // Quantity keeps up to three decimals while the price keeps two, with no space
                    // before the unit: quantity 2.5000 with unit kg and total 18.75 give (name,
                    // "2.5kg", "￥18.75").
                    printProductTuble = Tuple.Create(product.ProductName, product.WasteQuantity.ToDecimal(0, NumberStyles.Currency).ToString("0.###") + product.UnitName, "￥" + product.WasteTotalPrice.ToString("0.##"));
                    printProducts.Add(printProductTuble);
                }
            }
            return printProducts;
        }

        /// <summary>
        /// 入库打印模版
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static List<VariableValueTemplate> BuildPrint_In(InStockDetailModel response)
        {
            // Same null rule as the waste builder: null input returns null before any entry is
            // built.
            if (response == null)
            {
                return null;
            }
            List<VariableValueTemplate> result = new List<VariableValueTemplate>();
            VariableValueTemplate variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.StoreFullName.ToString(),
                Value = Global.UserInfo?.user_info?.storeName
            };
            result.Add(variableValue);

            // The receipt number fills OrderNo, then the creation time fills PayTime and the
            // business type text fills PayChannelName.
            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.OrderNo.ToString(),
                Value = response.ReceiptNo
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PrintTime.ToString(),
                Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PayTime.ToString(),
                Value = response.CreateTime
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PayChannelName.ToString(),
                Value = response.BusinessTypeConvert
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.Remark.ToString(),
                Value = response.Remark
            };
            result.Add(variableValue);
            // Supplier and PONo are added only when their strings are non-empty, so the list holds
            // 11 to 13 entries and those keys are absent rather than blank.
            if (!string.IsNullOrEmpty(response.SupplierName))
            {
                variableValue = new VariableValueTemplate()
                {
                    DataType = DataType.Text,
                    Key = TicketKeyType.Supplier.ToString(),
                    Value = response.SupplierName
                };
                result.Add(variableValue);
            }

            if (!string.IsNullOrEmpty(response.BusinessNo))
            {
                variableValue = new VariableValueTemplate()
                {
                    DataType = DataType.Text,
                    Key = TicketKeyType.PONo.ToString(),
                    Value = response.BusinessNo
                };
                result.Add(variableValue);
            }

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.OrderOperationName.ToString(),
                Value = response.CreateUser
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.List,
                Key = TicketKeyType.OrderProducts.ToString(),
                Value = GetProductList_In(response)
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.List,
                Key = TicketKeyType.TotalProductKind.ToString(),
                Value = response.ProductCategoryNum.ToString()
            };
            result.Add(variableValue);

            // Stock-in totals pass through ToDecimal before formatting and print with at most two
            // decimals, so 100.00 prints 100 and 1.234 prints 1.23.
            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.List,
                Key = TicketKeyType.TotalProductCount.ToString(),
                Value = response.Total.ToDecimal(0, NumberStyles.Currency).ToString("0.##")
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.List,
                Key = TicketKeyType.TotalProductPrice.ToString(),
                Value = ("￥" + response.TotalPrice.ToDecimal(0, NumberStyles.Currency).ToString("0.##"))
            };
            result.Add(variableValue);


            return result;

        }

        /// <summary>
        /// Turns ReceiptList into (product name, actual quantity plus unit, ￥ product total) rows.
        /// Quantity keeps two decimals here, unlike waste and check lines, which keep three. A
        /// ReceiptList that fails IsNotNullAndEmpty gives an empty list.
        /// </summary>
        private static List<Tuple<string, string, string>> GetProductList_In(InStockDetailModel response)
        {
            List<Tuple<string, string, string>> printProducts = new List<Tuple<string, string, string>>();
            Tuple<string, string, string> printProductTuble = null;

            if (response.ReceiptList.IsNotNullAndEmpty())
            {
                foreach (var product in response.ReceiptList)
                {
                    // For example, ActualInvNum 10.000 with unit box and ProductTotalPrice 59.9
                    // give (name, "10box", "￥59.9").
                    printProductTuble = Tuple.Create(product.ProductName, product.ActualInvNum.ToDecimal(0, NumberStyles.Currency).ToString("0.##") + product.UnitName, "￥" + product.ProductTotalPrice.ToDecimal(0, NumberStyles.Currency).ToString("0.##"));
                    printProducts.Add(printProductTuble);
                }
            }
            return printProducts;
        }



        /// <summary>
        /// 出库打印模版
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static List<VariableValueTemplate> BuildPrint_Out(InStockDetailModel response)
        {
            if (response == null)
            {
                return null;
            }
            // Stock-out takes the same InStockDetailModel and maps its fields to the same keys as
            // stock-in, except that Supplier is never added.
            List<VariableValueTemplate> result = new List<VariableValueTemplate>();
            VariableValueTemplate variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.StoreFullName.ToString(),
                Value = Global.UserInfo?.user_info?.storeName
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.OrderNo.ToString(),
                Value = response.ReceiptNo
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PrintTime.ToString(),
                Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PayTime.ToString(),
                Value = response.CreateTime
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PayChannelName.ToString(),
                Value = response.BusinessTypeConvert
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.Remark.ToString(),
                Value = response.Remark
            };
            result.Add(variableValue);

            // PONo is added here without the emptiness test used for stock-in, so an empty or null
            // BusinessNo still yields the entry and the list always has 12 entries.
            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PONo.ToString(),
                Value = response.BusinessNo
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.OrderOperationName.ToString(),
                Value = response.CreateUser
            };
            result.Add(variableValue);

            // Rows come from GetProductList_Out, whose body matches GetProductList_In, so stock-in
            // and stock-out tickets format their lines the same way.
            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.List,
                Key = TicketKeyType.OrderProducts.ToString(),
                Value = GetProductList_Out(response)
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.List,
                Key = TicketKeyType.TotalProductKind.ToString(),
                Value = response.ProductCategoryNum.ToString()
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.List,
                Key = TicketKeyType.TotalProductCount.ToString(),
                Value = response.Total.ToDecimal(0, NumberStyles.Currency).ToString("0.##")
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.List,
                Key = TicketKeyType.TotalProductPrice.ToString(),
                Value = ("￥" + response.TotalPrice.ToDecimal(0, NumberStyles.Currency).ToString("0.##"))
            };
            result.Add(variableValue);


            return result;

        }

        /// <summary>
        /// Same row shape and two-decimal quantity as GetProductList_In: (product name,
        /// ActualInvNum plus unit, ￥ ProductTotalPrice), or an empty list when ReceiptList fails
        /// the test.
        /// </summary>
        private static List<Tuple<string, string, string>> GetProductList_Out(InStockDetailModel response)
        {
            List<Tuple<string, string, string>> printProducts = new List<Tuple<string, string, string>>();
            Tuple<string, string, string> printProductTuble = null;

            if (response.ReceiptList.IsNotNullAndEmpty())
            {
                foreach (var product in response.ReceiptList)
                {
                    // For example, a quantity of 3.456 with unit bag prints as 3.46bag, rounded to
                    // two places.
                    printProductTuble = Tuple.Create(product.ProductName, product.ActualInvNum.ToDecimal(0, NumberStyles.Currency).ToString("0.##") + product.UnitName, "￥" + product.ProductTotalPrice.ToDecimal(0, NumberStyles.Currency).ToString("0.##"));
                    printProducts.Add(printProductTuble);
                }
            }
            return printProducts;
        }


        /// <summary>
        /// 盘点打印模版
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static List<VariableValueTemplate> BuildPrint_Check(InvCheckListResp response)
        {
            // Casting to object forces a reference comparison, so any == overload on
            // InvCheckListResp is bypassed for this null check.
            if ((object)response == null)
            {
                return null;
            }
            List<VariableValueTemplate> result = new List<VariableValueTemplate>();
            VariableValueTemplate variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.StoreFullName.ToString(),
                Value = Global.UserInfo?.user_info?.storeName
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.OrderNo.ToString(),
                Value = response.CheckNo
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PrintTime.ToString(),
                Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
            result.Add(variableValue);

            // The check's operate time fills PayTime and its type text fills PayChannelName,
            // following the other builders; the reason then fills Remark.
            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PayTime.ToString(),
                Value = response.OperateTime
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PayChannelName.ToString(),
                Value = response.CheckTypeConvert
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.Remark.ToString(),
                Value = response.Reason
            };
            result.Add(variableValue);


            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.Text,
                Key = TicketKeyType.OrderOperationName.ToString(),
                Value = response.CreateUser
            };
            result.Add(variableValue);

            // Only CheckList is passed to the helper, which runs its own null-or-empty test on the
            // list.
            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.List,
                Key = TicketKeyType.OrderProducts.ToString(),
                Value = GetProductList_Check(response.CheckList)
            };
            result.Add(variableValue);

            // No TotalProductKind entry is added for checks, so this ticket carries 10 entries,
            // against 11 for waste.
            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.List,
                Key = TicketKeyType.TotalProductCount.ToString(),
                Value = response.Total.ToDecimal(0, NumberStyles.Currency).ToString("0.##")
            };
            result.Add(variableValue);

            variableValue = new VariableValueTemplate()
            {
                DataType = DataType.List,
                Key = TicketKeyType.TotalProductPrice.ToString(),
                Value = ("￥" + response.TotalPrice.ToDecimal(0, NumberStyles.Currency).ToString("0.##"))
            };
            result.Add(variableValue);

            return result;

        }

        /// <summary>
        /// Maps each checked line to (product name, checked quantity plus unit, ￥ checked amount),
        /// returning an empty list when the input fails IsNotNullAndEmpty.
        /// </summary>
        private static List<Tuple<string, string, string>> GetProductList_Check(List<InvCheckListVo> response)
        {
            List<Tuple<string, string, string>> printProducts = new List<Tuple<string, string, string>>();
            Tuple<string, string, string> printProductTuble = null;

            if (response.IsNotNullAndEmpty())
            {
                foreach (var product in response)
                {
                    // Quantity keeps three decimals, as on waste tickets: CheckUpNum 1.125 with
                    // unit L and CheckUpAmount 4.5 give (name, "1.125L", "￥4.5").
                    printProductTuble = Tuple.Create(product.ProductName, product.CheckUpNum.ToDecimal(0, NumberStyles.Currency).ToString("0.###") + product.UnitName, "￥" + product.CheckUpAmount.ToDecimal(0, NumberStyles.Currency).ToString("0.##"));
                    printProducts.Add(printProductTuble);
                }
            }
            return printProducts;
        }



    }
}
