/*
 * Constant view-name strings, each equal to its own field name, for code that refers to views by
 * name.
 */
namespace MiveDor.Cashier.Business.Model
{
    public static class ViewNames
    {
        public const string IntoBackgroundView = "IntoBackgroundView";
        public const string ShiftView = "ShiftView";
        public const string MemberInfoView = "MemberInfoView";
        public const string SelectLabelPrintView = "SelectLabelPrintView";
    }
}
