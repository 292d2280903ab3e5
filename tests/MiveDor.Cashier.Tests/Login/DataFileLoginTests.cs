/*
 * Starts a BackEndServer loaded from BackEndDataFile and points the program's back-end calls at
 * it. It copies the two login keys from the UI's shipped config file into ProgramSettings, so
 * login runs with the keys an install carries. Dispose ends the session before disposing the
 * server. The single test logs in a data-file account with the right password and then with a
 * wrong one.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Login
{
    /// <summary>
    /// Job 3 against the back-end stand-in as a user starts it: its data file, and the program's
    /// login keys as its settings file ships them.
    /// </summary>
    [Collection("Program")]
    public class DataFileLoginTests : IDisposable
    {
        private readonly BackEndServer _server = new BackEndServer(BackEndDataFile.Load());

        public DataFileLoginTests()
        {
            BackEnd.PointAt(_server);
            var shipped = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "MiveDor.Cashier.UI.dll.config"));
            foreach (var key in new[] { "LoginRsaPublicKey", "LoginSignPrivateKey" })
            {
                // Single throws unless the shipped config has exactly one add element with this
                // key, so a missing or duplicated key fails the constructor.
                ProgramSettings.Set(key, shipped.Descendants("add").Single(e => (string)e.Attribute("key") == key).Attribute("value").Value);
            }
        }

        public void Dispose()
        {
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task A_data_file_account_logs_in_with_the_shipped_keys_and_a_wrong_password_is_refused()
        {
            var login = await BackEnd.RequestLogin(_server, "cashier02", "123456");
            var wrong = await BackEnd.RequestLogin(_server, "cashier02", "654321");

            Assert.True(login.Success, login.ReturnMsg);
            Assert.Equal("二号店", login.Data.storeName);
            Assert.Equal("TERM0002", login.Data.terminalNo);
            Assert.False(wrong.Success);
            Assert.Equal(LoginEndpoints.WrongPassword, wrong.ReturnMsg);
        }
    }
}
