namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// Value 11 is never used; do not assign it by counting entries.
    /// </summary>
    public enum EnumDownType
    {
        DownloadStore =0,//门店
        DownloadWarehouse = 1,//仓库
        DownloadProductCategory = 2,//商品分类
        DownloadProductBrand = 3,//品牌
        DownloadProductUnit = 4,//单位
        DownloadSupplier = 5,//供应商
        DownloadProductBinding = 6,//商品绑定关系
        DownloadProductCode = 7,//商品条码扫码销售
        DownloadProductIncremental = 8,//商品资料（增量）
        DownloadPromotion = 9,//商品促销
        DownloadMemberLevel = 10,//会员等级
        DownloadWorker = 12,//员工数据(账号)
        DownloadWorkerRole = 13,//员工运行
        DownloadPayments = 14,//支付设置
        DownloadSystemSetting = 15,//系统设置
        DownloadViceScreen = 16,//副屏
        DownActivity = 17,//营销活动
        DownMemberPointRule = 18,//积分规则

        // Names the MQTT incremental-download handler switches on; same codes as above.
        UpdateStore = DownloadStore,//门店
        UpdateWare = DownloadWarehouse,//仓库
        UpdateProActivity = DownloadPromotion,//促销活动
        UpdateMemberGrade = DownloadMemberLevel,//会员等级
        UpdateUserMappingRole = DownloadWorkerRole,//门店用户角色关系
        UploadPayMethod = DownloadPayments,//支付设置
        UpdateSetting = DownloadSystemSetting,//系统设置
        UplaodVice = DownloadViceScreen,//副屏广告
        DownLoadActivity = DownActivity,//营销活动
        DownLoadPointRule = DownMemberPointRule//积分规则
    }
}
