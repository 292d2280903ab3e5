/*
 * Maps a configured barcode scale model to a new device object for that brand and passes it the
 * caller's progress handler. Every listed model gets its own new instance on each call, so callers
 * never share device state between operations. BarcodeScaleModel.None and any value without a case
 * fall to the default branch and throw ArgumentException. Callers that must accept None, such as
 * the install check in BarcodeScaleManager, have to handle it before calling here.
 */
using System;
using MiveDor.Cashier.Device.BarcodeScale;
using MiveDor.Cashier.Model.Common.Event;
using MiveDor.Cashier.Model.Enums.Peripherals;

namespace ZalroNia.BarcodeScale.BarcodeScale
{
    /// <summary>
    /// Has no instance state; its one member is static, so callers use it as
    /// BarcodeScaleFactory.GetScale.
    /// </summary>
    public class BarcodeScaleFactory
    {
        /// <summary>
        /// 获取秤实例
        /// </summary>
        /// <param name="type"></param>
        /// <param name="progressingEventHandler"></param>
        /// <returns></returns>
        public static BarcodeScaleBase GetScale(BarCodeScaleModel type, ProgressingEventHandler progressingEventHandler = null)
        {
            // Left unassigned until a case runs; each non-returning case sets it before the break,
            // so it is always set by the time it is used after the switch.
            BarcodeScaleBase barcodeScale;
            switch (type)
            {

                case (BarCodeScaleModel.Aclas_LS6X):
                    barcodeScale = new Aclas_LS6X_BarcodeScale();
                    break;

                case (BarCodeScaleModel.OnePlusOne):
                    barcodeScale = new OnePlusOne_BarcodeScale();
                    break;

                case (BarCodeScaleModel.TOLEDO):
                    barcodeScale = new TOLEDO_BarcodeScale();
                    break;
                    
                case (BarCodeScaleModel.TOLEDO_RL00):
                    barcodeScale = new TOLEDO_RL00();
                    break;

                case (BarCodeScaleModel.TOLEDO_bCom_S):
                    barcodeScale = new TOLEDO_bCom_S_BarcodeScale();
                    break;

                case (BarCodeScaleModel.TOLEDO_bPlus):
                    barcodeScale = new TOLEDO_bPlus_BarcodeScale();
                    break;


                case BarCodeScaleModel.TOLEDO_bCom:
                    barcodeScale = new TOLEDO_bCom_BarcodeScale();
                    break;

                case (BarCodeScaleModel.DaHua_TM):
                    barcodeScale = new DaHua_TM_BarcodeScale();
                    break;

                case (BarCodeScaleModel.HuiHong_1800):
                    // Unlike the other cases, this one returns straight from the switch and skips
                    // the handler assignment below.
                    return new HuiHong_1800_BarcodeScale();
                           
                case (BarCodeScaleModel.HuiHong_1811):
                    barcodeScale = new HuiHong_1811_BarcodeScale();
                    break;
                    
                case (BarCodeScaleModel.RongTa_RLS1XXX):
                    barcodeScale = new RongTa_RLS1XXX_BarcodeScale();
                    break;

                case (BarCodeScaleModel.SiGang_SM):
                    barcodeScale = new SiGang_SM_BarcodeScale();
                    break;

                case (BarCodeScaleModel.DiBao):
                    barcodeScale = new DiBao_BarcodeScale();
                    break;
                case (BarCodeScaleModel.Balance):
                    barcodeScale = new Balance_BarcodeScale();
                    break;
                case (BarCodeScaleModel.BalanceSmart):
                    // BalanceSmart and TaiHang are created with their full namespace-qualified
                    // type names; the other cases use the short names.
                    barcodeScale = new MiveDor.Cashier.Device.BarcodeScale.ScaleModel.BalanceSmartBarcodeScale();
                    break;
                case (BarCodeScaleModel.YouSheng):
                    barcodeScale = new YouSheng_BarcodeScale();
                    break;
                case (BarCodeScaleModel.HuiHongHR00_15):
                    barcodeScale = new HuiHongHR00_15();
                    break;

                case (BarCodeScaleModel.YiHengELS_30P):
                    barcodeScale = new YiHengELS_30P();
                    break;
                case (BarCodeScaleModel.TaiHang):
                    barcodeScale = new MiveDor.Cashier.Device.BarcodeScale.ScaleModel.TaiHangBarcodeScale();
                    break;
                // Reached by BarCodeScaleModel.None and by any enum value added without a matching
                // case here.
                default:
                    throw new ArgumentException("无效条码秤品牌");
            }
            // Attaches the optional handler, which may be null, to the scale so the device's own
            // progress reports go to whoever requested the scale.
            barcodeScale.ProgressingHandler = progressingEventHandler;
            return barcodeScale;
        }
    }
}
