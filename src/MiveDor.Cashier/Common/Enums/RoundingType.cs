namespace MiveDor.Cashier.Common.Enums;

public enum RoundingType
{
    /// <summary>
    /// RoundedMaLing is 0, so an unset rounding type rounds half up.
    /// </summary>
    RoundedMaLing, // 四舍五入到末尾
    DownwardMaLing, // 向下抹零到末尾
    UpwardMaLing, // 向上抹零到末尾
    DownwardMaLingToYuan, // 向下抹零到元
    MaLingJiao, // 向下抹零到角
    MaLingFen // 向下抹零到分
}
