namespace MiveDor.Cashier.Model.DbEntity
{
    public class AuthorityModel
    {
    }
}
