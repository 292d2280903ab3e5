namespace MiveDor.Cashier.Infrastructure.Model;

/// <summary>
/// No member is 0, so default(BusinessVersion) matches neither Retail nor Fresh.
/// </summary>
public enum BusinessVersion
{
    Retail = 1,
    Fresh = 2,
    SelfWeight = 3,
    Support = 4,
    Pull = 5,
    Restaurant = 6,
    售后版 = 7,
    新零售 = 8,
    中餐版 = 9,
    快餐版 = 10,
    Version3_0 = 11,
    Quick = 12,
    SmartQuick = 13,
    UnLimit = 14,
    // 其它写法，与上面同值
    Supermarket = Retail,
    SuperMarket = Retail,
    Normal = Retail,
    Standard = Retail,
    生鲜版 = Fresh,
    鲜生版 = Fresh,
    FreshWeight = Fresh,

    // Other names the service code (022) uses for the members above.
    GroceryVersion = Retail,
}
