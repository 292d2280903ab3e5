// Stand-in for the SaaS back end (login, activation, data download, members and the other services
// the program calls over HTTP): a small HTTP/1.1 server on 127.0.0.1, on a free port (or on the
// address and port given), that answers the endpoints registered with Map from the data it holds
// (Data). Each connection carries one request and is closed after the answer.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SaasBackEnd
{
    public sealed partial class BackEndServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();
        private readonly ConcurrentDictionary<string, Func<BackEndRequest, BackEndResponse>> _routes =
            new ConcurrentDictionary<string, Func<BackEndRequest, BackEndResponse>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Starts the server with every endpoint group registered (see BackEndServer.Endpoints.cs),
        /// on the port given (0: a free one).
        /// </summary>
        public BackEndServer(BackEndData data = null, int port = 0)
            : this(data, IPAddress.Loopback, port)
        {
        }

        /// <summary>
        /// Starts the server on the address and port given (port 0: a free one).
        /// </summary>
        public BackEndServer(BackEndData data, IPAddress address, int port)
        {
            Data = data ?? new BackEndData();
            RegisterEndpoints();
            _listener = new TcpListener(address, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            Task.Run(AcceptLoop);
        }

        /// <summary>
        /// The data the server answers from; tests fill it and read what the program sent.
        /// </summary>
        public BackEndData Data { get; }

        public int Port { get; }

        /// <summary>
        /// "http://address:port/", e.g. "http://127.0.0.1:5000/"
        /// </summary>
        public string BaseAddress => "http://" + ((IPEndPoint)_listener.LocalEndpoint).Address + ":" + Port + "/";

        /// <summary>
        /// Every request received, in order.
        /// </summary>
        public ConcurrentQueue<BackEndRequest> Received { get; } = new ConcurrentQueue<BackEndRequest>();

        /// <summary>
        /// Requests of paths no endpoint serves (answered 404).
        /// </summary>
        public ConcurrentQueue<BackEndRequest> Unserved { get; } = new ConcurrentQueue<BackEndRequest>();

        /// <summary>
        /// Serves a path (any method; compared without case, leading slash optional). A later Map
        /// of the same path replaces the earlier one. A path ending in "/*" serves every path under
        /// it that no other Map serves (the longest such prefix first).
        /// </summary>
        public void Map(string path, Func<BackEndRequest, BackEndResponse> handler)
        {
            _routes[NormalizePath(path)] = handler;
        }

        /// <summary>
        /// The requests received for a path.
        /// </summary>
        public IList<BackEndRequest> ReceivedAt(string path)
        {
            var normalized = NormalizePath(path);
            return Received.Where(r => string.Equals(r.Path, normalized, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        public void Dispose()
        {
            _stop.Cancel();
            _listener.Stop();
        }

        private async Task AcceptLoop()
        {
            while (!_stop.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync(_stop.Token);
                }
                catch (Exception) when (_stop.IsCancellationRequested)
                {
                    return;
                }
                catch (SocketException)
                {
                    continue;
                }

                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    var request = ReadRequest(stream);
                    if (request == null)
                    {
                        return;
                    }

                    Received.Enqueue(request);
                    var response = Answer(request);
                    WriteResponse(stream, response);
                }
                catch (IOException)
                {
                    // the client went away
                }
            }
        }

        private BackEndResponse Answer(BackEndRequest request)
        {
            if (!_routes.TryGetValue(request.Path, out var handler))
            {
                handler = _routes.Where(r => r.Key.EndsWith("/*") && request.Path.StartsWith(r.Key.Substring(0, r.Key.Length - 1), StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(r => r.Key.Length)
                    .Select(r => r.Value)
                    .FirstOrDefault();
            }

            if (handler == null)
            {
                Unserved.Enqueue(request);
                return BackEndResponse.Json(new System.Text.Json.Nodes.JsonObject
                {
                    ["code"] = 404,
                    ["msg"] = "no endpoint " + request.Path
                }, HttpStatusCode.NotFound);
            }

            try
            {
                lock (Data)
                {
                    return handler(request);
                }
            }
            catch (Exception ex)
            {
                return BackEndResponse.Json(new System.Text.Json.Nodes.JsonObject
                {
                    ["code"] = 500,
                    ["msg"] = ex.Message
                }, HttpStatusCode.InternalServerError);
            }
        }

        private static BackEndRequest ReadRequest(NetworkStream stream)
        {
            var head = ReadHead(stream);
            if (head == null)
            {
                return null;
            }

            var lines = head.Split("\r\n");
            var requestLine = lines[0].Split(' ');
            var method = requestLine[0];
            var target = requestLine.Length > 1 ? requestLine[1] : "/";
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var line in lines.Skip(1).Where(l => l.Length > 0))
            {
                var colon = line.IndexOf(':');
                if (colon > 0)
                {
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }

            if (headers.TryGetValue("Expect", out var expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
            {
                var continueBytes = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(continueBytes, 0, continueBytes.Length);
            }

            byte[] body;
            if (headers.TryGetValue("Transfer-Encoding", out var encoding) && encoding.Contains("chunked", StringComparison.OrdinalIgnoreCase))
            {
                body = ReadChunked(stream);
            }
            else
            {
                var length = headers.TryGetValue("Content-Length", out var lengthText) ? int.Parse(lengthText) : 0;
                body = ReadExactly(stream, length);
            }

            if (headers.TryGetValue("Content-Encoding", out var contentEncoding) && contentEncoding.Contains("gzip", StringComparison.OrdinalIgnoreCase))
            {
                // the program's HttpHelper sends the gzip bytes as Base64 text
                if (body.Length > 1 && !(body[0] == 0x1f && body[1] == 0x8b))
                {
                    body = Convert.FromBase64String(Encoding.ASCII.GetString(body));
                }

                using (var gzip = new System.IO.Compression.GZipStream(new MemoryStream(body), System.IO.Compression.CompressionMode.Decompress))
                using (var plain = new MemoryStream())
                {
                    gzip.CopyTo(plain);
                    body = plain.ToArray();
                }
            }

            var questionMark = target.IndexOf('?');
            var path = questionMark < 0 ? target : target.Substring(0, questionMark);
            var query = questionMark < 0 ? new Dictionary<string, string>() : ParseQuery(target.Substring(questionMark + 1));
            return new BackEndRequest(method, NormalizePath(Uri.UnescapeDataString(path)), query, headers, Encoding.UTF8.GetString(body));
        }

        private static string ReadHead(NetworkStream stream)
        {
            var bytes = new List<byte>();
            while (true)
            {
                var b = stream.ReadByte();
                if (b < 0)
                {
                    return bytes.Count == 0 ? null : throw new IOException("connection closed in the request head");
                }

                bytes.Add((byte)b);
                var n = bytes.Count;
                if (n >= 4 && bytes[n - 4] == '\r' && bytes[n - 3] == '\n' && bytes[n - 2] == '\r' && bytes[n - 1] == '\n')
                {
                    return Encoding.ASCII.GetString(bytes.ToArray(), 0, n - 4);
                }
            }
        }

        private static byte[] ReadExactly(Stream stream, int length)
        {
            var buffer = new byte[length];
            stream.ReadExactly(buffer, 0, length);
            return buffer;
        }

        private static byte[] ReadChunked(NetworkStream stream)
        {
            using (var body = new MemoryStream())
            {
                while (true)
                {
                    var sizeLine = ReadLine(stream);
                    var size = Convert.ToInt32(sizeLine.Split(';')[0].Trim(), 16);
                    if (size == 0)
                    {
                        while (ReadLine(stream).Length > 0)
                        {
                        }

                        return body.ToArray();
                    }

                    var chunk = ReadExactly(stream, size);
                    body.Write(chunk, 0, chunk.Length);
                    ReadLine(stream);
                }
            }
        }

        private static string ReadLine(NetworkStream stream)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                if (b == '\n')
                {
                    break;
                }

                if (b != '\r')
                {
                    bytes.Add((byte)b);
                }
            }

            return Encoding.ASCII.GetString(bytes.ToArray());
        }

        private static void WriteResponse(NetworkStream stream, BackEndResponse response)
        {
            var body = Encoding.UTF8.GetBytes(response.Body ?? string.Empty);
            var head = $"HTTP/1.1 {(int)response.Status} {response.Status}\r\n" +
                       (response.Headers.ContainsKey("Content-Type") ? "" : "Content-Type: application/json; charset=utf-8\r\n") +
                       string.Concat(response.Headers.Select(h => $"{h.Key}: {h.Value}\r\n")) +
                       $"Content-Length: {body.Length}\r\n" +
                       "Connection: close\r\n\r\n";
            var headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        internal static Dictionary<string, string> ParseQuery(string text)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(text) || text.TrimStart().StartsWith("{"))
            {
                return result;
            }

            foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var eq = pair.IndexOf('=');
                var key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                var value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                result[key] = value;
            }

            return result;
        }

        private static string NormalizePath(string path)
        {
            var segments = (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
            return "/" + string.Join("/", segments);
        }
    }
}
