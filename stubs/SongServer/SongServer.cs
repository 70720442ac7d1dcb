// Stand-in for the Zaldevex catalog server: https://songs.example/zaldevex/data/... and
// https://www.songbook-data.example/zaldevex/data/... (_songs.dat, _catalog.dat, _app.dat and
// <Artist>/<Artist> - <Title> - <Duration>.sng), which can't be reached here. A small HTTP server on
// 127.0.0.1 that serves the files of a data folder under /zaldevex/data/; the app is pointed at it by
// ZALDEVEX_DATA_URL (see src/Utility/Zaldevex/DataAddress.cs).
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;

namespace SongServerStandIn
{
    /// <summary>
    /// Serves the files of a data folder at http://127.0.0.1:PORT/zaldevex/data/ (GET and HEAD; 404 for what is absent)
    /// </summary>
    public sealed class SongServer : IDisposable
    {
        /// <summary>
        /// The path under which the catalog server serves its data
        /// </summary>
        public const string DataPath = "/zaldevex/data/";

        readonly TcpListener _listener;
        readonly CancellationTokenSource _stop = new CancellationTokenSource();
        readonly Task _acceptLoop;

        SongServer(string dataFolder, int port)
        {
            DataFolder = Path.GetFullPath(dataFolder ?? DefaultDataFolder());
            if (!Directory.Exists(DataFolder))
                throw new DirectoryNotFoundException($"The data folder {DataFolder} does not exist.");

            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _acceptLoop = Task.Run(AcceptLoop);
        }

        /// <summary>
        /// Starts serving dataFolder (default: the sample catalog, the data folder beside the program) on port (0: a free port)
        /// </summary>
        public static SongServer Start(string dataFolder = null, int port = 0)
        {
            return new SongServer(dataFolder, port);
        }

        public int Port { get; }

        /// <summary>
        /// The data address to give the app, e.g. http://127.0.0.1:5123/zaldevex/data/
        /// </summary>
        public string BaseAddress => $"http://127.0.0.1:{Port}{DataPath}";

        public string DataFolder { get; }

        /// <summary>
        /// The sample catalog: the data folder beside the program, else the one beside the project's source
        /// </summary>
        public static string DefaultDataFolder()
        {
            var beside = Path.Combine(AppContext.BaseDirectory, "data");
            if (Directory.Exists(beside))
                return beside;

            var source = typeof(SongServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .FirstOrDefault(a => a.Key == "SongServer.SourceData")?.Value;
            return source != null && Directory.Exists(source) ? source : beside;
        }

        public void Dispose()
        {
            if (_stop.IsCancellationRequested)
                return;

            _stop.Cancel();
            _listener.Stop();
            try
            {
                _acceptLoop.Wait(TimeSpan.FromSeconds(5));
            }
            catch (AggregateException)
            {
            }
        }

        async Task AcceptLoop()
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

        // One request per connection: read the head, answer, close.
        async Task Serve(TcpClient client)
        {
            using (client)
            using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(_stop.Token))
            {
                timeout.CancelAfter(TimeSpan.FromSeconds(30));
                try
                {
                    var stream = client.GetStream();
                    var head = await ReadHead(stream, timeout.Token);
                    if (head == null)
                        return;

                    var (status, body, headOnly) = Answer(head);
                    var header = $"HTTP/1.1 {status}\r\n" +
                                 "Content-Type: text/plain; charset=utf-8\r\n" +
                                 $"Content-Length: {body.Length}\r\n" +
                                 "Cache-Control: no-store\r\n" +
                                 "Connection: close\r\n\r\n";
                    await stream.WriteAsync(Encoding.ASCII.GetBytes(header), timeout.Token);
                    if (!headOnly)
                        await stream.WriteAsync(body, timeout.Token);
                    await stream.FlushAsync(timeout.Token);
                    client.Client.Shutdown(SocketShutdown.Send);
                }
                catch (Exception ex) when (ex is IOException || ex is SocketException || ex is OperationCanceledException || ex is ObjectDisposedException)
                {
                    // the client went away, or the server is stopping
                }
            }
        }

        static async Task<string> ReadHead(NetworkStream stream, CancellationToken token)
        {
            var received = new List<byte>();
            var buffer = new byte[4096];
            while (received.Count < 64 * 1024)
            {
                int n = await stream.ReadAsync(buffer, token);
                if (n == 0)
                    return null;

                received.AddRange(buffer.Take(n));
                var text = Encoding.ASCII.GetString(received.ToArray());
                int end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (end >= 0)
                    return text.Substring(0, end);
            }

            return null;
        }

        (string Status, byte[] Body, bool HeadOnly) Answer(string head)
        {
            var requestLine = head.Split("\r\n")[0].Split(' ');
            if (requestLine.Length != 3)
                return ("400 Bad Request", Encoding.ASCII.GetBytes("Bad request\r\n"), false);

            var method = requestLine[0];
            bool headOnly = method == "HEAD";
            if (method != "GET" && !headOnly)
                return ("405 Method Not Allowed", Encoding.ASCII.GetBytes("Only GET and HEAD\r\n"), false);

            var file = FileFor(requestLine[1]);
            if (file == null)
                return ("404 Not Found", Encoding.ASCII.GetBytes("Not found\r\n"), headOnly);

            return ("200 OK", File.ReadAllBytes(file), headOnly);
        }

        // The file a request target names, or null: /zaldevex/data/<segments>, each segment URL-unescaped, inside DataFolder.
        string FileFor(string target)
        {
            if (Uri.TryCreate(target, UriKind.Absolute, out var absolute) && absolute.Scheme.StartsWith("http"))
                target = absolute.AbsolutePath;

            int cut = target.IndexOfAny(new[] { '?', '#' });
            if (cut >= 0)
                target = target.Substring(0, cut);

            if (!target.StartsWith(DataPath, StringComparison.Ordinal))
                return null;

            var segments = target.Substring(DataPath.Length).Split('/').Select(Uri.UnescapeDataString).ToArray();
            if (segments.Any(s => s.Length == 0 || s == "." || s == ".." || s.IndexOfAny(new[] { '/', '\\', '\0' }) >= 0))
                return null;

            var path = Path.GetFullPath(Path.Combine(new[] { DataFolder }.Concat(segments).ToArray()));
            if (!path.StartsWith(Path.TrimEndingDirectorySeparator(DataFolder) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                return null;

            return File.Exists(path) ? path : null;
        }
    }
}
