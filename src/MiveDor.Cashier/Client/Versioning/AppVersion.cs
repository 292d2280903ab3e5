/*
 * Hard-coded product and component version strings, internal to this assembly.
 */
namespace MiveDor.Cashier.Client.Versioning
{
    class AppVersion
    {
        internal const string ProductVersion = "6.6.4.0";
        internal const string ComponentVersion = "4.1.0.0";
    }
}
