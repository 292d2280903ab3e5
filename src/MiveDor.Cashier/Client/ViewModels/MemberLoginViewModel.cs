/*
 * Provides a member-login view model that adds nothing to its base.
 */
namespace MiveDor.Cashier.Client.ViewModels
{
    public class MemberLoginViewModel : MiveDorViewModelBase
    {
        public MemberLoginViewModel() : base()
        {

        }
    }
}
