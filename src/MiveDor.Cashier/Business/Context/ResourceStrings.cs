using System.Resources;

namespace MiveDor.Cashier.Business.Context
{
    /// <summary>
    /// The pay context's message and pay-sign texts, called as <c>((string)null).Key()</c>. Their
    /// texts are kept out of the code; each is read by its key from the program's string resources
    /// (MiveDor.Cashier.Business.Context.ResourceStrings), and is null when no such resource is shipped.
    /// </summary>
    public static class ResourceStrings
    {
        private static readonly ResourceManager _resources = new ResourceManager(typeof(ResourceStrings).FullName, typeof(ResourceStrings).Assembly);

        private static string Get(string key)
        {
            try
            {
                return _resources.GetString(key);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }

        public static string ZpcPointsPaysignName(this string _) => Get(nameof(ZpcPointsPaysignName));

        public static string ZpcPointsPayName(this string _) => Get(nameof(ZpcPointsPayName));

        public static string Notallowedtomodifypaymentbyposmachine(this string _) => Get(nameof(Notallowedtomodifypaymentbyposmachine));

        public static string Invalidpayment(this string _) => Get(nameof(Invalidpayment));

        public static string Membershipissuanceeventcannotcontain_005(this string _) => Get(nameof(Membershipissuanceeventcannotcontain_005));

        public static string Unrecognizedpaymentcode(this string _) => Get(nameof(Unrecognizedpaymentcode));
    }
}
