/*
 * Changes TuoLiduo_plus font sizing only for FontStyle.Strong, which is halved; other styles keep
 * Trans2FontSize's result.
 */
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Print
{
    /// <summary>
    /// 托力多非标准单据打印（如肉菜市场等），截图后导出TextPrint发给他们开发（TuoLiduo_plus）
    /// </summary>
    public class TuoLiDuo_BigFont : TuoLiduo_plus
    {
        protected override int GetFontSize(FontStyle fontStyle)
        {
            int nFontSize = Trans2FontSize(fontStyle);
            if (fontStyle == FontStyle.Strong)
            {
                // The result is truncated to an int, e.g. 33 becomes 16.5 and then 16.
                nFontSize = (int)(nFontSize * 16d / 32d);
            }
            return nFontSize;
        }
    }
}
