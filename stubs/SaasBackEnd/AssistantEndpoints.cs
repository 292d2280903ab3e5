// Stand-in for the SaaS back end's AI assistant (chat/getQrcodeUrl): the address of a new chat
// session for the logged-in account's store, which the till shows as a QR code; each call opens a
// new session (BackEndData.ChatSessions).
using System;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class AssistantEndpoints
    {
        public static void Register(BackEndServer server)
        {
            var data = server.Data;
            server.Map("chat/getQrcodeUrl", r => MemberEndpoints.Authorized(data, r, () =>
            {
                var account = data.AccountByToken(r.Header("Authorization"));
                var session = Guid.NewGuid().ToString("N");
                data.ChatSessions[session] = account;
                return BackEndResponse.Ok(server.BaseAddress + "chat?storeId=" + account.StoreId + "&session=" + session);
            }));
        }
    }
}
