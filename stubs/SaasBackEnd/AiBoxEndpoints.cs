// Stand-in for the AI recognition box's local service (the TorriVia service the program starts and
// calls on 127.0.0.1, /grpc/...): a plain stand-in that answers its version and device info and
// takes the products synced to it. The box is never activated: activation always refuses, and
// init, matching and marking answer "not activated". Register it on a server of its own.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public sealed class AiBoxEndpoints
    {
        public const int Success = 1;
        public const int ErrNotActivate = 2002;
        public const int ErrActivate = 2003;
        public const string Version = "4.1.7.4";
        public const string NotActivated = "未激活";
        public const string ActivateRefused = "激活失败";

        /// <summary>
        /// The product codes and names synced to the box (plu/sync), the latest sync.
        /// </summary>
        public List<JsonObject> Plus { get; } = new List<JsonObject>();

        /// <summary>
        /// The activation requests the box received (all refused).
        /// </summary>
        public List<JsonObject> Activations { get; } = new List<JsonObject>();

        public static AiBoxEndpoints Register(BackEndServer server)
        {
            var box = new AiBoxEndpoints();
            server.Map("grpc/version", r => Reply(new JsonObject { ["status"] = Status(Success), ["sdkVersion"] = Version }));
            server.Map("grpc/init", r => Reply(Status(ErrNotActivate, NotActivated)));
            server.Map("grpc/uninit", r => Reply(Status(Success)));
            server.Map("grpc/activate", r =>
            {
                box.Activations.Add(r.Json);
                return Reply(Status(ErrActivate, ActivateRefused));
            });
            server.Map("grpc/device/info", r => Reply(new JsonObject { ["status"] = Status(Success) }));
            server.Map("grpc/plu/sync", r =>
            {
                box.Plus.Clear();
                box.Plus.AddRange((r.Json["pluList"] as JsonArray ?? new JsonArray())
                    .Select(p => (JsonObject)p["plu"].DeepClone()));
                return Reply(Status(Success));
            });
            server.Map("grpc/ai/matching", r => Reply(new JsonObject { ["status"] = Status(ErrNotActivate, NotActivated) }));
            server.Map("grpc/ai/mark", r => Reply(Status(ErrNotActivate, NotActivated)));
            return box;
        }

        private static JsonObject Status(int code, string msg = "")
        {
            return new JsonObject { ["code"] = code, ["msg"] = msg };
        }

        private static BackEndResponse Reply(JsonObject body)
        {
            return BackEndResponse.Json(body);
        }
    }
}
