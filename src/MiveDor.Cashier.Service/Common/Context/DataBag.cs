/*
 * Holds one snapshot of store configuration and reference data: product, barcode and AI settings,
 * categories, promotions, member levels, payment methods and rounding options.
 * ServiceConfig.DataLoader hands out a DataBag, and ServiceConfig.BarCodeConfig reads its barcode
 * settings from it. Some members start as empty lists or fixed defaults, while others start as
 * null, so readers must null-check those.
 */
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Model.SaleOrder.PlaceOrder;
using MiveDor.Cashier.Model.Sys.Ai;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.Common.Context
{
    public class DataBag
    {
        public ProductConfig ProductConfig { get; set; } = null;

        public ProductShowInfo ProductShowInfo { get; set; } = null;
        public BarCodeConfig BarCodeConfig { get; set; } = null;

        // 商品分类集合信息
        public List<PosProductCategoryDto> AllCategorys = new List<PosProductCategoryDto>();

        //使用深拷贝获取AllCategorys
        public List<PosProductCategoryDto> AllCategoriesCopy
        {
            // Builds a new list on every read and passes each category through AdaptClone. Callers
            // can add or remove entries without touching AllCategorys.
            get
            {
                return AllCategorys.Select(o => o.AdaptClone()).ToList();
            }
        }

        // AI对象识别设置
        public AiSetting AiSetting { get; set; } = null;
        /// <summary>
        /// AI识别配置（Ai开启才记载）- 这个属性添加主要是兼容称盘
        /// </summary>
        public AiSetting AiRecognizeSetting { get; set; } = new AiSetting { Enabled = false, Vendor = AiVendor.Baidu };

        // 价签打印自定义参数设置
        public PriceTagSetting PriceTagSetting { get; set; } = null;

        /// <summary>
        /// Starts empty rather than null, as do AllActivies and the two public list fields.
        /// AllMemberLevels, AllPaymentMethods and AllStores start as null.
        /// </summary>
        public List<PromotionScheme> AllPromotionSchemes { get; set; } = new List<PromotionScheme>();

        // 收银选项参数
        public PlaceOrderConfig OrderConfig { get; set; } = null;

        // 积分兑换规则
        public List<PointExChangedModel> PointExchangeRules = new List<PointExChangedModel>();

        //会员等级集合
        public List<PosMemberLevel> AllMemberLevels { get; set; } = null;
        // 收款方式集合
        public List<PosPayMode> AllPaymentMethods { get; set; } = null;
        // 活动集合
        public List<Activity> AllActivies { get; set; } = new List<Activity>();
        // 允许会员权限卡
        public bool IsPermissionCardEnabled { get; set; } = false;
        public ReceptionHideMemberInfoConfig HideMemberInfoConfig { get; set; } = null;

        // 交班门店列表
        public List<PosStoreInfo> AllStores { get; set; }

        // 允许会员信息为空
        public MemberInfoCanBeNullConfig MemberInfoCanBeNullConfig { get; set; } = null;

        // 是否允许销售累计
        public bool AllowSaleAccumulation { get; set; } = true;

        // 小数尾数去处设置
        public bool IsAmountFractionTrimOnlyCash { get; set; } = true;// 只现金收款

        /// <summary>
        /// Not initialized, so it holds the enum's default value until set.
        /// </summary>
        public ServerRoundingType ServerRoundingType { get; set; }

        public ChannelPayConfig MobilePayConfig { get; set; } = null;

        public bool IsNormalPriceAmountEnabled { get; set; } = false;

        public PurchaseSetting PurchaseSetting { get; set; } = null;
    }
}
