// Stand-in for the Zaldevex catalog server: https://songs.example/zaldevex/data/... and
// https://www.songbook-data.example/zaldevex/data/... (_songs.dat, _catalog.dat, _app.dat and
// <Artist>/<Artist> - <Title> - <Duration>.sng), which can't be reached here. ASP.NET Core's static
// files serve the files of a data folder on 127.0.0.1 under /zaldevex/data/; the app is pointed at it by
// ZALDEVEX_DATA_URL (see src/Utility/DataAddress.cs).
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace SongServerStandIn
{
    /// <summary>
    /// Serves the files of a data folder at http://127.0.0.1:PORT/zaldevex/data/ (404 for what is absent)
    /// </summary>
    public sealed class SongServer : IDisposable
    {
        /// <summary>
        /// The path under which the catalog server serves its data
        /// </summary>
        public const string DataPath = "/zaldevex/data/";

        readonly WebApplication _app;

        SongServer(string dataFolder, int port)
        {
            DataFolder = Path.GetFullPath(dataFolder ?? DefaultDataFolder());
            if (!Directory.Exists(DataFolder))
                throw new DirectoryNotFoundException($"The data folder {DataFolder} does not exist.");

            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            _app = builder.Build();
            _app.Urls.Add($"http://127.0.0.1:{port}");
            _app.UseStaticFiles(new StaticFileOptions
            {
                FileProvider = new PhysicalFileProvider(DataFolder),
                RequestPath = DataPath.TrimEnd('/'),
                ServeUnknownFileTypes = true,
            });
            _app.Start();
            Port = new Uri(_app.Urls.First()).Port;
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
        /// Cancelled when the server stops
        /// </summary>
        public CancellationToken Stopping => _app.Lifetime.ApplicationStopping;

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
            _app.StopAsync().Wait(TimeSpan.FromSeconds(5));
            ((IDisposable)_app).Dispose();
        }
    }
}
