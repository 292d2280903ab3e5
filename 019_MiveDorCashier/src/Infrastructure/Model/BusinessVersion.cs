namespace MiveDor.Cashier.Infrastructure.Model;

/// <summary>
/// No member is 0, so default(BusinessVersion) matches neither Retail nor Fresh.
/// </summary>
public enum BusinessVersion
{
    Retail = 1,
    Fresh = 2
}
