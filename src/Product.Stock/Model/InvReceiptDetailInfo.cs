/*
 * One receipt line whose CoverImageAddress setter derives GoodsBitmapImage through
 * ResourceUtil.BuildOssmapImageUrl. The class declares the PropertyChanged event itself.
 */
using System;
using System.ComponentModel;
using PropertyChanged;
using MiveDor.Cashier.Common.Util;

namespace Product.Stock.Model;

/// <summary>
/// One line of a stock-in or stock-out receipt.
/// </summary>
public class InvReceiptDetailInfo : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Backing field for CoverImageAddress, which lets the setter compare the old value with the
    /// new one.
    /// </summary>
    private string coverImageAddress;

    public string Id { get; set; }

    #region "商品信息"

    public string ProductBarCode { get; set; }

    public string ProductName { get; set; }

    public string UnitName { get; set; }

    public string CoverImageAddress
    {
        get => coverImageAddress;
        set
        {
            // An ordinal-equal assignment returns early, so setting the same address again does
            // not rebuild the image URL.
            if (string.Equals(coverImageAddress, value, StringComparison.Ordinal))
            {
                return;
            }

            this.coverImageAddress = value;
            // Built after the field is stored. A value written straight into GoodsBitmapImage is
            // overwritten on the next address change.
            this.GoodsBitmapImage = ResourceUtil.BuildOssmapImageUrl(coverImageAddress);
        }
    }

    /// <summary>
    /// Derived from CoverImageAddress.
    /// </summary>
    public string GoodsBitmapImage { get; set; }
    #endregion

    //批次号
    public string BatchNo { get; set; }

    public string BatchNoText { get; set; }

    public string ProductProductionTime { get; set; }

    public string SupplierName { get; set; }

    /// <summary>
    /// A string, while the prices below are decimals.
    /// </summary>
    public string ActualInvNum { get; set; }

    public decimal ProductPurchasePrice { get; set; }

    public decimal ProductTotalPrice { get; set; }
}
