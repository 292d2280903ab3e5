/*
 * Holds one product row for the cashier screen as bindable state: identity, display text, tip
 * flags, several kinds of price, stock and sale flags, AI-search origin and a second group of
 * Master values. Every property follows one pattern. Its setter compares the incoming value with
 * the backing field and returns with no effect when they are equal; otherwise it stores the value
 * and calls the inherited OnPropertyChanged with the name from nameof. No setter reads or changes
 * any other property, so nothing here derives prices, stock or flags, and callers may set values
 * in any order.
 */
using System.Windows.Media.Imaging;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model.Product;

/// <summary>
/// OnPropertyChanged comes from BaseModel, and every setter passes nameof(Property), so the
/// notified name stays in step with the identifier on rename, including the lowercase names puName,
/// overSellFlag, isSellOut and stockQuantity.
/// </summary>
public class PosProductItemsModel : BaseModel
{
    /// <summary>
    /// Backing fields start at the C# defaults (false, null, 0, 0m), and the getters return those
    /// until a setter runs; no change call is made for these initial values.
    /// </summary>
    private bool _isNewProduct;

    public bool IsNewProduct
    {
        get => _isNewProduct;
        set
        {
            // Equal-value guard: assigning the value already held makes no OnPropertyChanged call,
            // so repeated writes of the same state stay silent.
            if (_isNewProduct == value)
            {
                return;
            }

            _isNewProduct = value;
            OnPropertyChanged(nameof(IsNewProduct));
        }
    }

    private string _newInfo;

    public string NewInfo
    {
        get => _newInfo;
        set
        {
            // string.Equals(a, b) is an ordinal, case-sensitive comparison that treats two nulls
            // as equal. Null to null is therefore skipped, while null to an empty string, or "abc"
            // to "ABC", counts as a change and is stored.
            if (string.Equals(_newInfo, value))
            {
                return;
            }

            _newInfo = value;
            OnPropertyChanged(nameof(NewInfo));
        }
    }

    /// <summary>
    /// The barcode is not validated here; any string, including null or empty, is stored.
    /// </summary>
    private string _barCode;

    public string BarCode
    {
        get => _barCode;
        set
        {
            if (string.Equals(_barCode, value))
            {
                return;
            }

            _barCode = value;
            OnPropertyChanged(nameof(BarCode));
        }
    }

    private string _showName;

    public string ShowName
    {
        get => _showName;
        set
        {
            if (string.Equals(_showName, value))
            {
                return;
            }

            _showName = value;
            OnPropertyChanged(nameof(ShowName));
        }
    }

    private bool _showWeightTip;

    public bool ShowWeightTip
    {
        get => _showWeightTip;
        set
        {
            if (_showWeightTip == value)
            {
                return;
            }

            _showWeightTip = value;
            OnPropertyChanged(nameof(ShowWeightTip));
        }
    }

    private string _tipDesc1;

    public string TipDesc1
    {
        get => _tipDesc1;
        set
        {
            if (string.Equals(_tipDesc1, value))
            {
                return;
            }

            _tipDesc1 = value;
            OnPropertyChanged(nameof(TipDesc1));
        }
    }

    private string _tipDesc2;

    public string TipDesc2
    {
        get => _tipDesc2;
        set
        {
            if (string.Equals(_tipDesc2, value))
            {
                return;
            }

            _tipDesc2 = value;
            OnPropertyChanged(nameof(TipDesc2));
        }
    }

    private decimal _purchasePrice;

    public decimal PurchasePrice
    {
        get => _purchasePrice;
        set
        {
            // decimal.Equals compares numeric value and ignores scale. With 1.5m held, assigning
            // 1.50m returns here, so the field keeps 1.5m and any text built from it shows that
            // scale.
            if (decimal.Equals(_purchasePrice, value))
            {
                return;
            }

            _purchasePrice = value;
            OnPropertyChanged(nameof(PurchasePrice));
        }
    }

    private decimal _costPrice;

    public decimal CostPrice
    {
        get => _costPrice;
        set
        {
            if (decimal.Equals(_costPrice, value))
            {
                return;
            }

            _costPrice = value;
            OnPropertyChanged(nameof(CostPrice));
        }
    }

    private decimal _postPrice;

    public decimal PostPrice
    {
        get => _postPrice;
        set
        {
            if (decimal.Equals(_postPrice, value))
            {
                return;
            }

            _postPrice = value;
            OnPropertyChanged(nameof(PostPrice));
        }
    }

    private decimal _salePrice;

    public decimal SalePrice
    {
        get => _salePrice;
        set
        {
            if (decimal.Equals(_salePrice, value))
            {
                return;
            }

            _salePrice = value;
            OnPropertyChanged(nameof(SalePrice));
        }
    }

    /// <summary>
    /// SalePrice and VipPrice are stored side by side with no ordering enforced, so a VipPrice
    /// above SalePrice is accepted as it is.
    /// </summary>
    private decimal _vipPrice;

    public decimal VipPrice
    {
        get => _vipPrice;
        set
        {
            if (decimal.Equals(_vipPrice, value))
            {
                return;
            }

            _vipPrice = value;
            OnPropertyChanged(nameof(VipPrice));
        }
    }

    private string _puName;

    public string puName
    {
        get => _puName;
        set
        {
            if (string.Equals(_puName, value))
            {
                return;
            }

            _puName = value;
            OnPropertyChanged(nameof(puName));
        }
    }

    private long _productId;

    public long ProductId
    {
        get => _productId;
        set
        {
            if (_productId == value)
            {
                return;
            }

            _productId = value;
            OnPropertyChanged(nameof(ProductId));
        }
    }

    private string _specId;

    /// <summary>
    /// SpecId is a string, while ProductId, CategoryId and MasterSpecId are long, so comparing
    /// SpecId with MasterSpecId needs a conversion on one side.
    /// </summary>
    public string SpecId
    {
        get => _specId;
        set
        {
            if (string.Equals(_specId, value))
            {
                return;
            }

            _specId = value;
            OnPropertyChanged(nameof(SpecId));
        }
    }

    private BitmapImage _posBitmapImage;

    public BitmapImage PosBitmapImage
    {
        get => _posBitmapImage;
        set
        {
            // object.Equals(a, b) is true when both are null or when a.Equals(b) holds; a
            // BitmapImage that fails that test replaces the stored one and is notified.
            if (Equals(_posBitmapImage, value))
            {
                return;
            }

            _posBitmapImage = value;
            OnPropertyChanged(nameof(PosBitmapImage));
        }
    }

    private long _categoryId;

    public long CategoryId
    {
        get => _categoryId;
        set
        {
            if (_categoryId == value)
            {
                return;
            }

            _categoryId = value;
            OnPropertyChanged(nameof(CategoryId));
        }
    }

    private string _storageAddress;

    public string StorageAddress
    {
        get => _storageAddress;
        set
        {
            if (string.Equals(_storageAddress, value))
            {
                return;
            }

            _storageAddress = value;
            OnPropertyChanged(nameof(StorageAddress));
        }
    }

    private string _pstatus;

    public string Pstatus
    {
        get => _pstatus;
        set
        {
            if (string.Equals(_pstatus, value))
            {
                return;
            }

            _pstatus = value;
            OnPropertyChanged(nameof(Pstatus));
        }
    }

    /// <summary>
    /// IsFromAiSearch and AiMatchId are independent: setting the flag to false does not clear
    /// AiMatchId, so the old id stays until it is set separately.
    /// </summary>
    private bool _isFromAiSearch;

    public bool IsFromAiSearch
    {
        get => _isFromAiSearch;
        set
        {
            if (_isFromAiSearch == value)
            {
                return;
            }

            _isFromAiSearch = value;
            OnPropertyChanged(nameof(IsFromAiSearch));
        }
    }

    private string _aiMatchId;

    public string AiMatchId
    {
        get => _aiMatchId;
        set
        {
            if (string.Equals(_aiMatchId, value))
            {
                return;
            }

            _aiMatchId = value;
            OnPropertyChanged(nameof(AiMatchId));
        }
    }

    private OrderItemAddSource _addSource;

    public OrderItemAddSource AddSource
    {
        get => _addSource;
        set
        {
            // The field holds the enum's zero value until AddSource is first assigned.
            if (_addSource == value)
            {
                return;
            }

            _addSource = value;
            OnPropertyChanged(nameof(AddSource));
        }
    }

    private decimal _quantity;

    /// <summary>
    /// Quantity is stored exactly as given, with no rounding or range check; zero or a negative
    /// value is accepted and notified like any other.
    /// </summary>
    public decimal Quantity
    {
        get => _quantity;
        set
        {
            if (decimal.Equals(_quantity, value))
            {
                return;
            }

            _quantity = value;
            OnPropertyChanged(nameof(Quantity));
        }
    }

    private string _overSellFlag;

    /// <summary>
    /// The flag is a string rather than a bool and is compared ordinally, so values that differ
    /// only in case or whitespace count as different.
    /// </summary>
    public string overSellFlag
    {
        get => _overSellFlag;
        set
        {
            if (string.Equals(_overSellFlag, value))
            {
                return;
            }

            _overSellFlag = value;
            OnPropertyChanged(nameof(overSellFlag));
        }
    }

    private bool _isSellOut;

    /// <summary>
    /// isSellOut is not computed from stockQuantity; setting stockQuantity to 0 leaves isSellOut
    /// unchanged unless the caller also sets it.
    /// </summary>
    public bool isSellOut
    {
        get => _isSellOut;
        set
        {
            if (_isSellOut == value)
            {
                return;
            }

            _isSellOut = value;
            OnPropertyChanged(nameof(isSellOut));
        }
    }

    private decimal _stockQuantity;

    public decimal stockQuantity
    {
        get => _stockQuantity;
        set
        {
            if (decimal.Equals(_stockQuantity, value))
            {
                return;
            }

            _stockQuantity = value;
            OnPropertyChanged(nameof(stockQuantity));
        }
    }

    private bool _moreProduct;

    public bool MoreProduct
    {
        get => _moreProduct;
        set
        {
            if (_moreProduct == value)
            {
                return;
            }

            _moreProduct = value;
            OnPropertyChanged(nameof(MoreProduct));
        }
    }

    /// <summary>
    /// MasterInvQuantity, MasterId, MasterSpecId, MasterOverSellFlag and MasterPuName form a second
    /// group beside stockQuantity, ProductId, SpecId, overSellFlag and puName; nothing here copies
    /// values between the two groups.
    /// </summary>
    private decimal _masterInvQuantity;

    public decimal MasterInvQuantity
    {
        get => _masterInvQuantity;
        set
        {
            if (decimal.Equals(_masterInvQuantity, value))
            {
                return;
            }

            _masterInvQuantity = value;
            OnPropertyChanged(nameof(MasterInvQuantity));
        }
    }

    private long _masterId;

    public long MasterId
    {
        get => _masterId;
        set
        {
            if (_masterId == value)
            {
                return;
            }

            _masterId = value;
            OnPropertyChanged(nameof(MasterId));
        }
    }

    private long _masterSpecId;

    public long MasterSpecId
    {
        get => _masterSpecId;
        set
        {
            if (_masterSpecId == value)
            {
                return;
            }

            _masterSpecId = value;
            OnPropertyChanged(nameof(MasterSpecId));
        }
    }

    private string _masterOverSellFlag;

    public string MasterOverSellFlag
    {
        get => _masterOverSellFlag;
        set
        {
            if (string.Equals(_masterOverSellFlag, value))
            {
                return;
            }

            _masterOverSellFlag = value;
            OnPropertyChanged(nameof(MasterOverSellFlag));
        }
    }

    private string _masterPuName;

    public string MasterPuName
    {
        get => _masterPuName;
        set
        {
            if (string.Equals(_masterPuName, value))
            {
                return;
            }

            _masterPuName = value;
            OnPropertyChanged(nameof(MasterPuName));
        }
    }
}
