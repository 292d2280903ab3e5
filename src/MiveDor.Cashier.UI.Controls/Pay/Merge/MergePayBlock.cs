namespace MiveDor.Cashier.UI.Controls.Pay.Merge;

/// <summary>
/// 合并支付中的一块支付方式（保存合并支付进度时按块保存）
/// </summary>
public class MergePayBlock
{
}
