/*
 * Compile-time vendor constants for display: name, website, phone and an introduction.
 */
namespace MiveDor.Cashier.Infrastructure.Global;

public static class CompanyInfo
{
    public const string CompanyName = "示例科技";

    public const string CompanyWebsite = "www.vendor.example";
    public const string CompanyPhone = "400-000-0000";

    /// <summary>
    /// Verbatim literal, so the embedded line break is part of the value.
    /// </summary>
    public const string CompanyIntro = @"示例科技是国内最早从事聚合支付技术研发和应用的高新技术企业之一,
也是国内领先的商户数字化经营运营商，为数十个行业提供数字化支付、数字化经营、数字化营销等解决方案";
}
