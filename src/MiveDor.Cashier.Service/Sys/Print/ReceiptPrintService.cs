/*
 * Holds the list of printer brands the cashier offers, and stores the configured printers as one
 * JSON list under the "usingPriters" key through DictionaryService. SavePrinter and DeletePrinter
 * each load the whole list with GetPrinters, change it in memory, and pass it to SaveInternal,
 * which renumbers Index and writes the list back. SavePrinter with isCurrentlyUsing clears IsUsing
 * on the other printers of the same Usage before marking the given one. Deleting the in-use
 * printer promotes the first remaining printer of that Usage. Both methods return the saved list
 * and output the printer now in use for that Usage, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Print;

namespace MiveDor.Cashier.Service.Sys.Print
{
    public class ReceiptPrintService
    {
        /// <summary>
        /// Used both to read and to write the stored printer list.
        /// </summary>
        private readonly DictionaryService _dictionaryService = new DictionaryService();

        /// <summary>
        /// Builds a new list on every call, so callers may change it freely. BrandId is an
        /// identifier, not a position: the big-font entry uses 20221213 and sits between 7 and 8.
        /// Several brands share PrinterBrand.Posprn with "PosDriverPrint". PortType is set only on
        /// brands 1 and 11.
        /// </summary>
        public List<PrinterBrandObject> GetSupportedBrands()
        {
            return new List<PrinterBrandObject>
            {
                new PrinterBrandObject
            {
                BrandId = 1,
                BrandName="通用打印机",
                PrintMethodName = "CommonUsbPrint",
                PrinterBrand = PrinterBrand.Posprn,
                PortType = PortType.Usb
            },
            new PrinterBrandObject
            {
                BrandId = 2,
                BrandName = "佳傅",
                PrintMethodName = "PosDriverPrint",
                PrinterBrand = PrinterBrand.Posprn
            },
            new PrinterBrandObject
            {
                BrandId = 3,
                BrandName = "龙飞",
                PrintMethodName = "PosDriverPrint",
                PrinterBrand = PrinterBrand.Posprn
            },
            new PrinterBrandObject
            {
                BrandId = 4,
                BrandName = "耐克斯",
                PrintMethodName = "PosDriverPrint",
                PrinterBrand = PrinterBrand.Posprn
            },
            new PrinterBrandObject
            {
                BrandId = 5,
                BrandName = "ESPON-TM-T58",
                PrintMethodName = "PosDriverPrint",
                PrinterBrand = PrinterBrand.Posprn
            },
            new PrinterBrandObject
            {
                BrandId = 6,
                BrandName = "中科英泰",
                PrintMethodName = "ZkytDriverPrint",
                PrinterBrand = PrinterBrand.Zkyt
            },

            new PrinterBrandObject
            {
                BrandId = 7,
                BrandName="托利多",
                PrintMethodName = "TuoLiduo_plus",
                PrinterBrand = PrinterBrand.Tuoliduo_plus,
            },

            new PrinterBrandObject
            {
                BrandId = 20221213,
                BrandName="托利多大字款",
                PrintMethodName = "TuoLiDuo_BigFont",
                PrinterBrand = PrinterBrand.TuoLiDuo_BigFont
            },

            new PrinterBrandObject
            {
                BrandId = 8,
                BrandName = "容大",
                PrintMethodName = "PosDriverPrint",
                PrinterBrand = PrinterBrand.Posprn
            },

             new PrinterBrandObject
             {
                 BrandId = 9,
                 BrandName = "芯烨",
                 PrintMethodName = "PosDriverPrint",
                 PrinterBrand = PrinterBrand.Posprn
             },

             new PrinterBrandObject
             {
                 BrandId =10,
                 BrandName = "商盛",
                 PrintMethodName = "PosDriverPrint",
                 PrinterBrand = PrinterBrand.Posprn
             },

            new PrinterBrandObject
            {
                BrandId = 11,
                BrandName="壹佳一",
                PrintMethodName = "OnePlusOnePrinter",
                PrinterBrand = PrinterBrand.OnePlusOne,
                PortType = PortType.Usb
            }
            };
        }

        /// <summary>
        /// Inserts the printer, or replaces the stored one with the same Id. Example: stored A
        /// (same Usage, IsUsing) and B; saving B with isCurrentlyUsing true sets A.IsUsing false
        /// and A.ConnStatus 0, then B.ConnStatus 1 and B.IsUsing true, puts B in its old slot, and
        /// outputs B.
        /// </summary>
        public List<PrinterObject> SavePrinter(PrinterObject printer, bool isCurrentlyUsing, out PrinterObject usingPrinter)
        {
            // A null printer fails here, before anything is loaded.
            Assert.NotNull(printer, "打印机信息参数不能为空");

            List<PrinterObject> printers = GetPrinters();

            //如果打印机是当前使用的打印机
            if (isCurrentlyUsing)
            {
                //遍历同类型的打印机
                List<PrinterObject> usingItems = printers.FindAll(o => o.Usage == printer.Usage && o.IsUsing);
                if (usingItems != null)
                {
                    foreach (PrinterObject usingItem in usingItems)
                    {
                        //设置成不使用
                        usingItem.IsUsing = false;
                        //连接状态设置为未连接
                        usingItem.ConnStatus = 0;
                    }
                }
                //连接状态设置要已连接
                printer.ConnStatus = 1;
                // When isCurrentlyUsing is false, the printer keeps the IsUsing and ConnStatus it
                // was passed with.
                printer.IsUsing = true;
            }
            

            //新加则添加，已存在则替换
            PrinterObject p = printers.Find(o => o.Id == printer.Id);
            if (p == null)
            {
                printers.Add(printer);
            }
            else
            {
                // The new object goes into the old one's slot, so its position and later Index
                // stay the same.
                printers[printers.IndexOf(p)] = printer;
            }

            //查找当前使用的打印机
            usingPrinter = printers.Find(o => o.Usage == printer.Usage && o.IsUsing);

            // usingPrinter refers to an object in this list, so it also receives the renumbered
            // Index.
            return SaveInternal(printers);
        }
        /// <summary>
        /// 实际保存打印机
        /// </summary>
        /// <param name="printers"></param>
        /// <returns></returns>
        private List<PrinterObject> SaveInternal(List<PrinterObject> printers)
        {
            //重新排序序号
            SortIndex(printers);

            // The key must match the one GetPrinters reads, or saved printers will not be found.
            _dictionaryService.SaveConfigJson("usingPriters", printers);
            return printers;
        }

        private static void SortIndex(List<PrinterObject> printers)
        {
            int index = 1;
            // Index runs from 1 in list order. Three printers get 1, 2 and 3, and a deletion
            // closes the gap.
            printers.ForEach(o => o.Index = index++);
        }

        /// <summary>
        /// 删除打印机
        /// </summary>
        /// <param name="printer"></param>
        /// <param name="usingPrinter">返回保存后当前正在使用的打印机</param>
        /// <returns></returns>
        public List<PrinterObject> DeletePrinter(PrinterObject printer, out PrinterObject usingPrinter)
        {
            Assert.NotNull(printer, "打印机信息参数不能为空");

            List<PrinterObject> printers = GetPrinters();
            // Matches by Id, so the caller's object need not be the stored instance. Every entry
            // with that Id is removed.
            printers.RemoveAll(o => o.Id == printer.Id);

            // The choice uses the IsUsing flag of the passed object, not that of the removed
            // stored entry.
            if (printer.IsUsing)
            {
                //查找可以当前使用的打印机
                usingPrinter = printers.FirstOrDefault(o => o.Usage == printer.Usage);
                if (usingPrinter != null)
                {
                    // Only IsUsing is set and ConnStatus is left as stored. If no printer of that
                    // Usage remains, usingPrinter stays null.
                    usingPrinter.IsUsing = true;
                }
            }
            else
            {
                // Otherwise reports the printer already in use for that Usage, or null.
                usingPrinter = printers.Find(o => o.IsUsing && o.Usage == printer.Usage);
            }


            return SaveInternal(printers);
        }

        public List<PrinterObject> GetPrinters()
        {
            // With nothing stored, an empty list is returned, so callers can add without a null
            // check.
            return _dictionaryService.GetConfigModel<List<PrinterObject>>("usingPriters") ?? new List<PrinterObject>();
        }
    }
}
