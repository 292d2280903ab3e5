/*
 * Application-wide static state for the cashier: card-swipe status and QR code, double-press
 * timing, activation and expiry flags, and the current user's authorities. Store, tenant, user and
 * POS identifiers are read live from CommonGlobal.UserInfo on each access. It also holds quantity,
 * price and weight input limits, with the weight limits switching on SaleConfig.WeighUnitType,
 * plus a default screen size. Every data member is static, so all callers share one copy, while
 * the PropertyChanged event belongs to an instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PropertyChanged;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Infrastructure.Enums;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Interop.SysHosting;
using MiveDor.Cashier.Infrastructure.Model;
using CommonGlobal = MiveDor.Cashier.Common.Global.Global;

namespace MiveDor.Cashier.Infrastructure.Global
{
    /// <summary>
    /// 通用数据
    /// </summary>
    public class ShareData : INotifyPropertyChanged
    {
        /// <summary>
        /// Declared for INotifyPropertyChanged, although all properties in this class are static.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region 刷卡部分
        /// <summary>
        /// Starts at None; shared and mutable by any caller.
        /// </summary>
        public static AccessStatus AccessStatus = AccessStatus.None;//目前的刷卡状态

        public static string AccessQrCode = ""; //保存刷卡的二维码

        //判断是否双击了扫码键
        public static DateTime CheckStartDateTime = DateTime.MinValue;  //双击开始时间
        /// <summary>
        /// Paired with CheckStartDateTime as the start marker for detecting a double press of the
        /// scan key.
        /// </summary>
        public static int CheckStartTickCount=0;   //双击开始触发计数

        /// <summary>
        /// 软件是否试用过期24天
        /// </summary>
        public static bool AppUsetimeOver24day = false;

        /// <summary>
        /// 软件是否激活
        /// </summary>
        public static bool IsActivation { get; set; }

        /// <summary>
        /// 设备过期时间
        /// </summary>
        public static DateTime DeviceExpireDate { get; set; }

        /// <summary>
        /// 当前用户权限列表
        /// </summary>
        public static List<string> CurUserAuthorities { get; set; }

        /// <summary>
        /// 当前用户特殊权限
        /// </summary>
        public static SpecialAuth CurSpecialAuths { get; set; }

        //交易token，所有接口请求都需要传，支付编排系统动态返回
        public static string Token => CommonGlobal.UserInfo.loginToken;
        //店铺id
        public static long StoreId
        {
            get
            {
                // Reads UserInfo once and returns 0 when UserInfo or user_info is null. Token,
                // TenantId, TenantCode, UserId, UserName and posNo dereference UserInfo directly,
                // so they need a logged-in user.
                var userInfo = CommonGlobal.UserInfo;
                return userInfo?.user_info?.storeId ?? 0;
            }
        }

        //商户id
        public static long TenantId => CommonGlobal.UserInfo.user_info.tenantId;

        /// <summary>
        /// 商户编号
        /// </summary>
        public static string TenantCode => CommonGlobal.UserInfo.user_info.tenantCode;

        //用户id
        public static long UserId => CommonGlobal.UserInfo.userId.ToLong();

        /// <summary>
        /// 用户名 一般是手机号
        /// </summary>
        public static string UserName => CommonGlobal.UserInfo.accountName;

        /// <summary>
        /// 是否已经登录
        /// </summary>
        public static bool HasLogined => CommonGlobal.UserInfo != null && CommonGlobal.UserInfo.userId.ToLong() > 0;


        /// <summary>
        /// Always 0; unlike posNo, it is not read from UserInfo.
        /// </summary>
        public static long posId { get { return 0; } }
        public static string posNo { get => CommonGlobal.UserInfo.user_info.posNo; }  //用来做注册确认的唯一token

        #region 特别环境下的配置
        /// <summary>
        /// 门店的收银机信息
        /// </summary>
        public static PosStoreInfo PosStoreInfo { set; get; }

        /// <summary>
        /// 隐藏会员部分 信息的配置
        /// </summary>
        public static ReceptionHideMemberInfoConfig HideMemberInfoConfig { get; set; }

        /// <summary>
        /// 销售界面右侧商品展示控制
        /// </summary>
        public static ProductShowInfo ProductShowInfo { set; get; }

        
        /// <summary>
        /// 串口配置的数据
        /// </summary>
        public static object SchoolTerminalPara=null;

        #endregion

        #endregion


        /// <summary>
        /// 本地电脑设备信息
        /// </summary>
        public static LocalInfo DeviceInfo { set; get; }

        /// <summary>
        /// 整个站点的获取班次的方法
        /// </summary>
        public static Func<PosShiftLog> ShiftGetter { set; get; }

        #region 屏幕尺寸
        // 重量最大范围
        public static decimal WeightMax
        {
            get
            {
                // With gram units the limit is the whole number 999999; otherwise it is 9999.999.
                // This matches WeightCanDecimal, which allows decimals only when the unit is not
                // "g".
                if(GlobalObject.SaleConfig.WeighUnitType == "g")
                {
                    return 999999;
                }
                return 9999.999M;
            }
        }

        /// <summary>
        /// 重量是否可以输入小数
        /// </summary>
        public static bool WeightCanDecimal => GlobalObject.SaleConfig.WeighUnitType != "g";
        /// <summary>
        /// 单品最大数量
        /// </summary>
        public static int QuantityMax => 999999;
        /// <summary>
        /// 单品数量的价格是小数时的最大值
        /// </summary>
        public static decimal QuantityDecimalMax => 9999.999M;
        /// <summary>
        /// 单品最大价格
        /// </summary>
        public static decimal PriceMax => 999999.99M;


        /// <summary>
        /// Defaults to 1366 × 768; these are public fields that other code can overwrite.
        /// </summary>
        public static double ScreenHeight = 768;
        public static double ScreenWidth = 1366;
        #endregion

        #region 点菜模式 组合商品提示
        public static bool ShowMenuTip;
        #endregion
    }
}
