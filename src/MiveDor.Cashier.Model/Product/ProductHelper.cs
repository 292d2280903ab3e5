/*
 * Static product rules used at the till: barcode format and the two no-barcode codes, sale-status
 * checks that throw ServiceException, new-product age, which stored price becomes the post price,
 * display names, log tags, parent and child product types, and expiry text. The methods hold no
 * state and do not depend on each other beyond shared formatting. The display-name and log-tag
 * helpers all put a non-empty spec name in parentheses after the product name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.Product;

public static class ProductHelper
{
    /// <summary>
    /// 按照线下通则，条码允许的条码规则：字母（任意大小写），数字，下划线，中横线，其他全部非法
    /// </summary>
    public static bool IsValidBarcode(string barcode)
    {
        // (?i) makes the match case-insensitive and + needs at least one character, so an empty
        // barcode is invalid; a null barcode makes Regex.IsMatch throw ArgumentNullException.
        return Regex.IsMatch(barcode, "(?i)^[0-9a-z_-]+$");
    }

    /// <summary>
    /// 门店自定义编号，是否是无码商品
    /// 无码商品不走业务线下商品的上货逻辑
    /// </summary>
    public static bool IsNoBarcodeProduct(PosProductModelDto product)
    {
        // A null product gives false, because the null-conditional reads yield null, which equals
        // neither code.
        return product?.barCode == "999999" || product?.barCode == "999998";
    }

    /// <summary>
    ///商品可销售校验
    /// </summary>
    public static void CheckForSale(PosProductModelDto productModel)
    {
        ValidationUtil.RequireNotNull(productModel, "商品不存在");
        var productStatus = EnumUtil.Parse(productModel.Pstatus,ProductStatus.Deleted);
        var barCode = productModel.barCode;
        var productNAME = productModel.name;
        CheckProductStatusForSale(productStatus, barCode, productNAME);
    }

    /// <summary>
    /// 商品可销售校验
    /// </summary>
    public static void CheckProductStatusForSale(ProductStatus productStatus, string barCode, string productNAME)
    {
        var tag = $"商品[{barCode} {productNAME}]";
        // Only these four statuses throw; any other value falls through without error, and the
        // product counts as sellable.
        switch (productStatus)
        {
            case ProductStatus.Deleted:
                throw new ServiceException($"{tag}已删除");
            case ProductStatus.Eliminated:
                throw new ServiceException($"{tag}已淘汰");
            case ProductStatus.New:
                throw new ServiceException($"{tag}正在审批中");
            case ProductStatus.SaleDisabled:
                throw new ServiceException($"{tag}已停售");
        }
    }

    /// <summary>
    /// 1.新建时间(9点更新静态表数据)。静态表数据的时间一天只更新一次，（例行任务，跑批文件，调用：商品接口）当天修改的商品完成指定时间内，判断新品标记需刷新
    /// 2.是否是新品将会 NewProductDays 指定的规则进行计算
    /// </summary>
    public static bool IsNewProduct(DateTime createDate, int newProductDays)
    {
        // Uses local time and TimeSpan.Days, which drops the partial day, so a product created 3
        // days 23 hours ago counts as 3. A newProductDays of 0 or less always gives false, and a
        // future createDate gives negative Days and counts as new.
        var diffNow = DateTime.Now - createDate;
        return newProductDays > 0 && diffNow.Days <= newProductDays;
    }

    /// <summary>
    /// 底价优先级，为门店拿货提供默认参考价格。
    /// </summary>
    public static decimal DeterminePostPrice(DispatchPriceType dispatchPriceType, RecordsItem productData)
    {
        // CostPrice falls back to purPrice when costPrice is 0, and unlisted enum values use
        // postPrice. The overload below applies the same table to PosProductModelDto, so both must
        // change together.
        return dispatchPriceType switch
        {
            DispatchPriceType.PurchasePrice => productData.purPrice,
            DispatchPriceType.CostPrice => productData.costPrice == 0 ? productData.purPrice : productData.costPrice,
            DispatchPriceType.PostPrice => productData.postPrice,
            DispatchPriceType.SalePrice => productData.salePrice,
            _ => productData.postPrice
        };
    }

    /// <summary>
    /// 底价优先级，为门店拿货提供默认参考价格。
    /// </summary>
    public static decimal DeterminePostPrice(DispatchPriceType dispatchPriceType, PosProductModelDto product)
    {
        return dispatchPriceType switch
        {
            DispatchPriceType.PurchasePrice => product.purPrice,
            DispatchPriceType.CostPrice => product.costPrice == 0 ? product.purPrice : product.costPrice,
            DispatchPriceType.PostPrice => product.postPrice,
            DispatchPriceType.SalePrice => product.salePrice,
            _ => product.postPrice
        };
    }

    /// <summary>
    /// 据配置项获处理得到最终输出的名称
    /// 根据规格名称计算ProductShowName
    /// </summary>
    public static string GetShowName(string productName, string specName, bool showSpec = true)
    {
        // With showSpec false the spec is dropped; otherwise a non-empty spec is appended in
        // parentheses, so ("Apple", "1kg") gives "Apple(1kg)" and a null or empty spec gives the
        // name alone.
        if (!showSpec)
        {
            return productName;
        }

        if (!string.IsNullOrEmpty(specName))
        {
            return $"{productName}({specName})";
        }

        return productName;
    }

    /// <summary>
    /// 根据规格名称计算ProductShowName
    /// 商品名称默认填充规格名称
    /// </summary>
    public static string GetShowNameDefault(string productName, string specName)
    {
        return GetShowName(productName, specName, true);
    }

    /// <summary>
    /// 判断是否多规格商品，如果有多规格，由于无法选择规格，所以采取输入条码提示的方式
    /// </summary>
    public static bool IsMultiSpecProduct(List<PosProductModelDto> list)
    {
        // True when the list passes IsNotNullAndEmpty and every entry has the same id, so several
        // rows under one product id count as multi-spec; a single-entry list also returns true.
        return list.IsNotNullAndEmpty() && list.GroupBy(o => o.id).Count() == 1;
    }

    /// <summary>
    /// 订单项拼装商品名称
    /// </summary>
    public static string GetShowName(this PosOrderItem orderItem)
    {
        // Same format as GetShowName with showSpec true, built from the names stored on the order
        // item.
        if (!orderItem.Specname.IsNullOrEmpty())
        {
            return $"{orderItem.Productname}({orderItem.Specname})";
        }
        return orderItem.Productname;
    }

    #region 日志TAG信息

    public static string GetInfoTag(PosOrderItem orderItem) => GetInfoTagCore(orderItem.Barcode, orderItem.Productname, orderItem.Specname);

    private static string GetInfoTagCore(string barcode, string? productName, string? specName)
    {
        // Parentheses appear only for a non-empty spec name, matching the GetShowName format
        // inside the tag.
        var specNameText = specName.IsNullOrEmpty() ? "" : $"({specName})";
        return $"商品[{barcode} {productName}{specNameText}]";
    }

    /// <summary>
    /// Scale products pass no spec name, so their tag holds just the barcode and name.
    /// </summary>
    public static string GetInfoTag(Item.ScaleProduct scaleProduct) => GetInfoTagCore(scaleProduct.BarCode, scaleProduct.Name, null);

    #endregion 日志TAG信息

    /// <summary>
    /// 判断是否是父类型
    /// 捆绑商品，混售商品
    /// </summary>
    public static bool IsParentType(ProductType productType)
    {
        // Binding and Mixed are the parent types and their two child counterparts are tested by
        // IsChildType, so no type satisfies both checks.
        return productType == ProductType.Binding || productType == ProductType.Mixed;
    }

    /// <summary>
    /// 判断是否是子类型
    /// 捆绑商品的子商品，混售商品的子商品
    /// </summary>
    public static bool IsChildType(ProductType productType)
    {
        return productType == ProductType.BindingChild || productType == ProductType.MixedChild;
    }

    /// <summary>
    /// 获取商品日志TAG信息，用于统一商品日志格式
    /// </summary>
    public static string GetProductLogTag(PosProductModelDto? product)
    {
        // Null gives an empty tag; an empty specName is still printed, which leaves two spaces
        // before specId.
        if (product == null)
        {
            return "";
        }
        return $"商品[{product.barCode} {product.name} {product.specName} specId={product.specId}]";
    }

    /// <summary>
    /// 构建有效期描述,用于界面，列表打印
    /// </summary>
    public static string BuildExpireDescription(int unifiedExpireDays) => unifiedExpireDays == -1 ? "-" : unifiedExpireDays.ToString();

    /// <summary>
    /// 构建有效期描述,用于界面，列表打印
    /// </summary>
    public static string BuildExpireDescription(bool expire,int expireDays) => expire ? expireDays.ToString() : "-";
}
