/*
 * Prints like PosDriverPrint and differs only in opening the cash drawer. It calls the
 * all-in-one's native OpenCashDrawerEx_stdcall, logs its return value and logs any exception
 * instead of rethrowing it.
 */
using MiveDor.Cashier.DLL;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;

namespace MiveDor.Cashier.Print
{
    /// <summary>
    /// 中科英泰一体机：内置打印机经驱动打印，钱箱由一体机驱动打开
    /// </summary>
    public class ZkytDriverPrint : PosDriverPrint
    {
        public override void OpenCashBox()
        {
            try
            {
                S_Logger.Info("中科英泰一体机开钱箱");
                var result = Pos_ad_dll_zkyt.OpenCashDrawerEx_stdcall();
                S_Logger.Info($"中科英泰一体机开钱箱返回：{result}");
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.Handle(ex, "中科英泰一体机开钱箱出错");
            }
        }
    }
}
