/*
 * Represents one editable line in a batch stock-cancel list. Quantity and purchase price are
 * entered as text and bound through Prism's BindableBase. Changing either value recomputes
 * PurPriceSubtotal. Choosing a batch sets FirstInOut, which marks whether the line falls back to
 * the first-in-first-out label.
 */
using System;
using Prism.Mvvm;
using Product.Infrastructure.Extensions;

namespace Product.Model.Stock
{
    /// <summary>
    /// Only the properties that call SetProperty or OnPropertyChanged raise notifications. The
    /// plain auto-properties here stay silent when assigned.
    /// </summary>
    public class BatchCancelStockInfo : BindableBase
    {
        public object ProductModelDto { get; set; }

        public long ProductId { get; set; }


        public bool IsSelected { get; set; }

        public bool IsCommon { get; set; }

        /// <summary>
        ///     多规格规格值Id
        /// </summary>
        public long SpcId { get; set; }

        /// <summary>
        ///     商品名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        ///     当前库存
        /// </summary>
        public decimal CurrentStock { get; set; }

        private string inStockNumber;

        /// <summary>
        ///     入库数量
        /// </summary>
        public string InStockNumber
        {
            get { return inStockNumber; }
            set
            {
                // An ordinal no-change check returns early. This skips both the notification and
                // the subtotal recomputation when the same text is set again.
                if (string.Equals(inStockNumber, value, StringComparison.Ordinal)) return;
                inStockNumber = value;
                OnPropertyChanged("InStockNumber");
                // The subtotal is recomputed after the new quantity is stored, so it reads the
                // updated value.
                ComputerSubtotal();
            }
        }

        private string _purchasePrice;

        /// <summary>
        ///     进货价
        /// </summary>
        public string PurchasePrice
        {
            get { return _purchasePrice; }
            set
            {
                // SetProperty does its own equality check, but this early return is what keeps
                // ComputerSubtotal from running on an unchanged price.
                if (string.Equals(_purchasePrice, value, StringComparison.Ordinal)) return;
                SetProperty(ref _purchasePrice, value);
                ComputerSubtotal();
            }
        }

        /// <summary>
        /// Called from both the quantity and price setters, so the subtotal always reflects the
        /// latest pair.
        /// </summary>
        private void ComputerSubtotal()
        {
            // Multiplies the two parsed values and formats the product to four decimals. For
            // example, quantity "2" and price "3.5" give "7.0000".
            PurPriceSubtotal=(InStockNumber.ToDecimal()*PurchasePrice.ToDecimal()).ToString("0.0000");
        }

        /// <summary>
        /// 最近进价
        /// </summary>
        public decimal LastPurchasePrice { get; set; }

        /// <summary>
        /// 加权平均价
        /// </summary>
        public decimal AvgPurchasePrice { get; set; }

        /// <summary>
        ///     0 计件类型 1 计重类型
        /// </summary>
        public int WeightWay { get; set; }

        /// <summary>
        ///     商品价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// Written only by ComputerSubtotal and never raises its own notification.
        /// </summary>
        public string PurPriceSubtotal { get; set; }

        /// <summary>
        ///     生产日期
        /// </summary>
        public string DateOfManufacture { get; set; }

        /// <summary>
        ///     单位
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        ///     条形码
        /// </summary>
        public string BarCode { get; set; }

        /// <summary>
        ///     图像地址
        /// </summary>
        public string CoverImageAddress { get; set; }

        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal invQuantity { get; set; }

        private string _firstInOut;
        public string FirstInOut
        {
            get { return _firstInOut; }
            set
            {
                // Skips notifying when the same label is assigned again.
                if (string.Equals(_firstInOut, value, StringComparison.Ordinal)) return;
                SetProperty(ref _firstInOut, value);
            }
        }

        private QueryBatchList_InventoryBatch _batch;

        /// <summary>
        /// 批次
        /// </summary>
        public QueryBatchList_InventoryBatch Batch
        {
            get { return _batch; }
            set 
            {
                // If the same batch object (or an equal one) is assigned again, the function
                // returns before touching FirstInOut.
                if (Equals(_batch, value)) return;
                SetProperty(ref _batch, value);

                // Clearing the batch, or picking the entry whose batchNo is the first-in-first-out
                // label, sets FirstInOut to that label. Any real batch number sets it to empty.
                if (_batch==null  || _batch.batchNo=="先进先出")
                {
                    FirstInOut = "先进先出";
                }
                else
                {
                    FirstInOut = "";
                }
            }
        }
    }
}
