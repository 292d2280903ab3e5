/*
 * Maps product data into display and pricing models, rewriting prices and unit names of weighed
 * goods to a configured weight unit. ToPosProductModel uses the show mode and the shared
 * ProductShowInfo to decide whether prices are converted and which of two configured units
 * applies. DisplayPricesBasedOnUnits converts each price through PriceHelper, and
 * ToPosProductModels applies the mapping across a list. ConvertLabelPrintmodelToPricedProduct
 * works in the other direction, recovering a base price from a label's price when the weight-unit
 * check is on.
 */
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Product;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.Common.Context
{
    public static class ContextualEntityCovnerter
    {
        /// <summary>
        /// Returns null for null input. Otherwise it copies spec and category data and sets
        /// OriginalPrice. The label price goes through RecoverKgPrice, with the label's weight way
        /// and unit, only when IsCheckWeightUnit is set.
        /// </summary>
        public static PricedProduct ConvertLabelPrintmodelToPricedProduct(LabelPrintmodel labelPrintmodel)
        {
            if (labelPrintmodel != null)
            {
                //已知需要称重的单位必然是公斤 PriceHelper.RecoverKgPrice
                return new PricedProduct
                {
                    SpecId = labelPrintmodel.SpecId,
                    CategoryId = labelPrintmodel.CategoryId,
                    CategoryPath = labelPrintmodel.CategoryPath,
                    OriginalPrice = ShareData.ProductShowInfo.IsCheckWeightUnit ? PriceHelper.RecoverKgPrice(labelPrintmodel.weightWay, labelPrintmodel.Price, labelPrintmodel.Unit) : labelPrintmodel.Price
                };
            }
            return null;
        }
        public static Dtos.Product.PosProductModelDto ToPosProductModel(ProductInfoDto info, bool showSpec, Dtos.Enums.EnumShowMode showMode)
        {

            if (info == null)
            {
                return null;
            }
            // isJinPrice turns on unit conversion of the sale and VIP prices and the unit name.
            // isJinWeight selects weightUnit over showWeightUnit. Show modes other than the four
            // checked below leave both flags false, so the model carries the raw prices and
            // puName.
            bool isJinPrice = false;
            bool isJinWeight = false;
            if (ShareData.ProductShowInfo != null)
            {
                // Stock modes always use weightUnit, and convert only Optional-weight products
                // when IsCheckWeightUnit is set. Shopping modes use showWeightUnit and
                // IsCheckShowWeightUnit instead. Example: StockList with an Optional product and
                // IsCheckWeightUnit true sets both isJinWeight and isJinPrice, so puName and every
                // sale and VIP price use weightUnit.
                if ((showMode == Dtos.Enums.EnumShowMode.StockList || showMode == Dtos.Enums.EnumShowMode.StockInit))
                {
                    isJinWeight = true;
                    isJinPrice = (info.WeightWay == Dtos.Enums.WeightWay.Optional) && ShareData.ProductShowInfo != null ? ShareData.ProductShowInfo.IsCheckWeightUnit : false;
                }
                else if (showMode == Dtos.Enums.EnumShowMode.ShoppingList || showMode == Dtos.Enums.EnumShowMode.ShoppingWindowUpdate)
                {
                    isJinPrice = (info.WeightWay == Dtos.Enums.WeightWay.Optional) && ShareData.ProductShowInfo != null ? ShareData.ProductShowInfo.IsCheckShowWeightUnit : false;
                }
            }
            if (info != null)
            {
                // unitNameOld always keeps the product's own unit name, even when puName shows the
                // weight unit. Only salePrice and the five VIP prices are converted; purPrice,
                // postPrice, minPrice and maxPrice are copied unchanged. isSellOut is true when
                // stock is zero or below and overSellFlag is exactly "0".
                return new PosProductModelDto
                {
                    id = info.ProductId,
                    name = info.pName,
                    barCode = info.BarCode,
                    subNo = info.SubNo,
                    mnemonicCode = info.MnemonicCode,

                    specId = info.SpecId,
                    specName = info.SpecName,
                    ptype = info.pType, //1:商品;2:原料 3:自编码
                    slaveProductType = info.slaveProductType,
                    unitId = info.UnitId,
                    puName = isJinPrice ? (isJinWeight ? ShareData.ProductShowInfo.weightUnit.UniName : ShareData.ProductShowInfo.showWeightUnit.UniName) : info.puName,//unit
                    unitNameOld = info.puName,//unit

                    brandId = info.BrandId,
                    brandName = info.BrandName,
                    supplierId = info.SupplierId,
                    SupplierCode = info.SupplierCode,
                    supplierName = info.SupplierName,
                    categoryId = info.CategoryId,
                    categoryName = info.CategoryName,
                    categoryNo = info.CategoryNo,
                    categoryPath = info.CategoryPath,

                    Managertype = (int)info.ManagerType,
                    weightWay = (int)info.WeightWay,
                    stockFlag = info.StockFlag.ToBoolInt(),
                    quickInventoryFlag = info.QuickInventoryFlag.ToBoolInt(),
                    Pstatus = info.pStatus.ToString(), // 1:在售[默认] 2:停售 3:草稿
                    TimePriceFlag = info.TimePriceFlag,

                    pointFlag = info.PointFlag.ToBoolInt(),
                    pointValue = info.PointValue,
                    steelyardCode = info.SteelyardCode,

                    productArea = info.ProductArea,
                    Expire = info.Expire,
                    expireDays = info.ExpireDays,
                    purchaseSpec = info.PurchaseSpec,
                    storageAddress = info.CoverImageAddress,//在线就当作图片地址,离线就是本地地址,图片加载器会根据是否是http自动加载
                    salePrice = isJinPrice ? DisplayPricesBasedOnUnits(info.WeightWay, info.SalePrice, isJinWeight) : info.SalePrice,
                    vipPrice = isJinPrice ? DisplayPricesBasedOnUnits(info.WeightWay, info.VipPrice, isJinWeight) : info.VipPrice,
                    vipPrice2 = isJinPrice ? DisplayPricesBasedOnUnits(info.WeightWay, info.VipPrice2, isJinWeight) : info.VipPrice2,
                    vipPrice3 = isJinPrice ? DisplayPricesBasedOnUnits(info.WeightWay, info.VipPrice3, isJinWeight) : info.VipPrice3,
                    vipPrice4 = isJinPrice ? DisplayPricesBasedOnUnits(info.WeightWay, info.VipPrice4, isJinWeight) : info.VipPrice4,
                    vipPrice5 = isJinPrice ? DisplayPricesBasedOnUnits(info.WeightWay, info.VipPrice5, isJinWeight) : info.VipPrice5,
                    IsJinPrice = isJinPrice,
                    purPrice = info.PurPrice,
                    postPrice = info.PostPrice,
                    minPrice = info.MinPrice,
                    maxPrice = info.MaxPrice,
                    createUser = info.CreateUser,
                    createDate = info.CreateDate.ToDateTimeString(),

                    showName = ProductHelper.GetShowName(info.pName, info.SpecName, showSpec),

                    allowDecimal = info.AllowDecimal,
                    overSellFlag = info.overSellFlag,
                    stockQuantity = info.invQuantity,
                    isSellOut = info.invQuantity <= 0 && info.overSellFlag == "0",
                    packageType = info.packageType,
                    specType = info.specType,
                    MasterOverSellFlag = info.MasterOverSellFlag,
                    MasterSpecId = info.MasterSpecId,
                    MasterId = info.MasterId,
                    MasterInvQuantity = info.MasterInvQuantity,
                    MasterPuName = info.MasterPuName,
                };
            }

            return null;
        }

        /// <summary>
        /// isLabelMode picks weightUnit instead of showWeightUnit, matching the isJinWeight choice
        /// in ToPosProductModel. Without a shared ProductShowInfo the price is returned unchanged.
        /// </summary>
        public static decimal DisplayPricesBasedOnUnits(Dtos.Enums.WeightWay weightWay, decimal sourcePrice, bool isLabelMode)
        {
            if (ShareData.ProductShowInfo != null)
            {
                var unitName = ShareData.ProductShowInfo.showWeightUnit.UniName;
                if (isLabelMode)
                {
                    unitName = ShareData.ProductShowInfo.weightUnit.UniName;
                }
                return PriceHelper.ComputeUnitPrice(weightWay, sourcePrice, unitName);
            }
            return sourcePrice;
        }
        /// <summary>
        /// Maps each element in order through ToPosProductModel, using the same showSpec and
        /// showMode for all of them.
        /// </summary>
        public static List<PosProductModelDto> ToPosProductModels(List<ProductInfoDto> infos, bool showSpec, Dtos.Enums.EnumShowMode showMode, bool useJinWeight = false)
        {
            return infos.Select(o => ToPosProductModel(o, showSpec, showMode)).ToList();
        }

    }
}
