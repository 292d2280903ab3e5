using MiveDor.Cashier.Core.Interface;
using MiveDor.Cashier.Model.Login;

namespace MiveDor.Cashier.Core.Login
{
    public partial class CaptchaLoginService : ILogin
    {
    }
}
