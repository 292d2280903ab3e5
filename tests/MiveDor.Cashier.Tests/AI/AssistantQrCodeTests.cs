/*
 * Checks that each AIService.GetAICode call after a login opens a new chat session whose link
 * starts with the server's chat path for the store, and that once the login token is gone the call
 * returns null.
 */
using System;
using System.Threading.Tasks;
using MiveDor.Cashier.Service;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.AI
{
    /// <summary>
    /// Job 17: the AI assistant's QR code (AIViewModel.Refash through AIService.GetAICode) against
    /// the back-end stand-in.
    /// </summary>
    [Collection("Program")]
    public class AssistantQrCodeTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();

        public void Dispose()
        {
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task Each_refresh_opens_a_new_chat_session_of_the_store_and_a_lapsed_login_gets_none()
        {
            var session = await BackEnd.Login(_server);
            var first = await new AIService().GetAICode();
            var second = await new AIService().GetAICode();
            // Dropping the token on the server side ends the session without a logout, before the
            // last call.
            _server.Data.Tokens.Remove(session.loginToken);

            Assert.StartsWith(_server.BaseAddress + "chat?storeId=" + BackEnd.StoreId, first);
            Assert.NotEqual(first, second);
            Assert.Equal(2, _server.Data.ChatSessions.Count);
            Assert.Null(await new AIService().GetAICode());
        }
    }
}
