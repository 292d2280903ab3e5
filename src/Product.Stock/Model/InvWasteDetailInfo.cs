/*
 * Describes one line of a waste record: the product, its image, batch, production date, and the
 * waste price, quantity and total. Setting CoverImageAddress also derives GoodsBitmapImage through
 * ResourceUtil, so the two stay in step only when the image is set through that property.
 */
using System;
using System.ComponentModel;
using PropertyChanged;
using MiveDor.Cashier.Common.Util;

namespace Product.Stock.Model;

public class InvWasteDetailInfo : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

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
            // Ordinal comparison means an unchanged value, including null to null, returns early
            // and does not rebuild GoodsBitmapImage.
            if (string.Equals(coverImageAddress, value, StringComparison.Ordinal))
            {
                return;
            }

            this.coverImageAddress = value;
            this.GoodsBitmapImage = ResourceUtil.BuildOssmapImageUrl (coverImageAddress);
        }
    }

    public string GoodsBitmapImage { get; set; }
    #endregion

    //批次号
    public string BatchNo { get; set; }

    public string BatchNoText { get; set; }

    public string ProductionDate { get; set; }
    
    public string WastePrice { get; set; }

    public string WasteQuantity { get; set; }
    
    public decimal WasteTotalPrice { get; set; }
}
