/*
 * Carries four independent boolean switches, memberPassword, memberPhone, memberName and isEnable,
 * with no logic.
 */
namespace MiveDor.Cashier.Model
{
    public class MemberInfoCanBeNullConfig
    {
        public bool memberPassword { get; set; }
        public bool memberPhone { get; set; }
        public bool memberName { get; set; }
        public bool isEnable { get; set; }
    }
}
