// Stand-in for HandyControl (HandyControl.Services.IDialogService): TemporaryGoodsViewModel (part
// 012) names it in a using alias and calls nothing on it, so it declares no member.
namespace HandyControl.Services
{
    public interface IDialogService
    {
    }
}
