using Xunit;

namespace MiveDor.Cashier.Tests.Support
{
    /// <summary>
    /// Tests that use process-wide state (static config, the data folder and its databases,
    /// GlobalContainer, the back-end stand-in) run in this collection, one at a time. Its
    /// fixture prepares the program once, the way App does.
    /// </summary>
    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
