namespace MiveDor.Cashier.UI.Controls.AttachProperties
{
    /// <summary>
    /// 按钮附加属性的所有者；Click 与 CommandParm 两个附加属性在 CommandAttachProperties 中注册和读写
    /// </summary>
    public class ButtonAttachProperties
    {
    }
}
