// Stand-in for the AI recognition box's local service (the TorriVia service the program starts and
// calls on 127.0.0.1, /grpc/...): a plain stand-in that answers its version and device info and
// takes the products synced to it. Its activation always refuses; like a billing stand-in, only a
// test's own call (ActivatedCdKey) sets it activated. Until then init, matching and marking answer
// "not activated"; once activated and initialised, matching answers from the products synced to it
// and the weight given (the products whose marked samples weigh nearest first), and marking records
// the sample. Register it on a server of its own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public sealed class AiBoxEndpoints
    {
        public const int Success = 1;
        public const int ErrNotInit = 1001;
        public const int ErrParams = 1003;
        public const int ErrNotActivate = 2002;
        public const int ErrActivate = 2003;
        public const int ErrPluNotExist = 5004;
        public const string Version = "4.1.7.4";
        public const string NotActivated = "未激活";
        public const string ActivateRefused = "激活失败";

        /// <summary>
        /// The product codes and names synced to the box (plu/sync), the latest sync, with isSale.
        /// </summary>
        public List<JsonObject> Plus { get; } = new List<JsonObject>();

        /// <summary>
        /// The activation requests the box received (all refused).
        /// </summary>
        public List<JsonObject> Activations { get; } = new List<JsonObject>();

        /// <summary>
        /// The samples marked: code, weight (g) of the recognition marked, markType.
        /// </summary>
        public List<JsonObject> Samples { get; } = new List<JsonObject>();

        /// <summary>
        /// The activation code the box holds; null (not activated) until a test sets it.
        /// </summary>
        public string ActivatedCdKey { get; set; }

        private bool _initialized;

        /// <summary>
        /// The weight (g) of each recognition answered, by its identifyID.
        /// </summary>
        private readonly Dictionary<long, int> _recognitions = new Dictionary<long, int>();

        public static AiBoxEndpoints Register(BackEndServer server)
        {
            var box = new AiBoxEndpoints();
            server.Map("grpc/version", r => Reply(new JsonObject { ["status"] = Status(Success), ["sdkVersion"] = Version }));
            server.Map("grpc/init", r =>
            {
                box._initialized = box.ActivatedCdKey != null;
                return Reply(box._initialized ? Status(Success) : Status(ErrNotActivate, NotActivated));
            });
            server.Map("grpc/uninit", r =>
            {
                box._initialized = false;
                return Reply(Status(Success));
            });
            server.Map("grpc/activate", r =>
            {
                box.Activations.Add(r.Json);
                return Reply(Status(ErrActivate, ActivateRefused));
            });
            server.Map("grpc/device/info", r => Reply(new JsonObject
            {
                ["status"] = Status(Success),
                ["activateInfo"] = box.ActivatedCdKey == null ? null : new JsonObject { ["cdKey"] = box.ActivatedCdKey }
            }));
            server.Map("grpc/plu/sync", r =>
            {
                box.Plus.Clear();
                box.Plus.AddRange((r.Json["pluList"] as JsonArray ?? new JsonArray())
                    .Select(p => new JsonObject
                    {
                        ["code"] = (string)p["plu"]["code"],
                        ["name"] = (string)p["plu"]["name"],
                        ["isSale"] = (bool?)p["isSale"] ?? false
                    }));
                return Reply(Status(Success));
            });
            server.Map("grpc/ai/matching", r => Reply(box.Match(r.Json)));
            server.Map("grpc/ai/mark", r => Reply(box.Mark(r.Json)));
            return box;
        }

        /// <summary>
        /// The products on sale synced to the box, those with a marked sample nearest the weight
        /// first, then the others in the order synced; at most maxNum. Nothing on the scale
        /// (weight 0) matches nothing.
        /// </summary>
        private JsonObject Match(JsonObject request)
        {
            var refused = Refusal();
            if (refused != null)
            {
                return new JsonObject { ["status"] = refused };
            }

            var weight = (int?)request["weight"] ?? 0;
            var maxNum = (int?)request["maxNum"] ?? 0;
            if (maxNum <= 0 || weight < 0)
            {
                return new JsonObject { ["status"] = Status(ErrParams, "参数错误") };
            }

            var identifyId = _recognitions.Count + 1L;
            _recognitions[identifyId] = weight;
            var matched = weight == 0 ? new List<JsonNode>() : Plus
                .Where(p => (bool)p["isSale"])
                .Select((p, index) => new
                {
                    Plu = p,
                    Index = index,
                    Distance = Samples.Where(s => (string)s["code"] == (string)p["code"])
                        .Select(s => (int?)Math.Abs((int)s["weight"] - weight))
                        .Min()
                })
                .OrderBy(p => p.Distance == null)
                .ThenBy(p => p.Distance)
                .ThenBy(p => p.Index)
                .Take(maxNum)
                .Select(p => (JsonNode)new JsonObject { ["code"] = (string)p.Plu["code"], ["name"] = (string)p.Plu["name"] })
                .ToList();
            return new JsonObject
            {
                ["status"] = Status(Success),
                ["identifyID"] = identifyId,
                ["pluList"] = new JsonArray(matched.ToArray())
            };
        }

        /// <summary>
        /// Records which product a recognition (identifyID) was, with the weight it was made at; the
        /// product must be one synced to the box.
        /// </summary>
        private JsonObject Mark(JsonObject request)
        {
            var refused = Refusal();
            if (refused != null)
            {
                return refused;
            }

            var identifyId = (long?)request["identifyID"] ?? 0;
            var code = (string)request["plu"]?["code"];
            if (!_recognitions.TryGetValue(identifyId, out var weight))
            {
                return Status(ErrParams, "识别记录不存在");
            }

            if (!Plus.Any(p => (string)p["code"] == code))
            {
                return Status(ErrPluNotExist, "商品不存在");
            }

            Samples.Add(new JsonObject { ["code"] = code, ["weight"] = weight, ["markType"] = (int?)request["markType"] ?? 0 });
            return Status(Success);
        }

        /// <summary>
        /// Why the box does not recognise now (not activated, not initialised), or null.
        /// </summary>
        private JsonObject Refusal()
        {
            if (ActivatedCdKey == null)
            {
                return Status(ErrNotActivate, NotActivated);
            }

            return _initialized ? null : Status(ErrNotInit, "未初始化");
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
