using Android.Views;
using SongServerStandIn;
using StandIn;
using Xunit;

// The host and the app's service are static: one app, one data folder, one song server per run.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zaldevex.Tests;

/// <summary>
/// Starts the app from its launcher on the Android stand-in, against a song server serving a copy of
/// the sample data, and acts on the screen by the designer's id names.
/// </summary>
static class App
{
    /// <summary>
    /// A fresh folder for each run, so files and data left by an earlier run never reach this one.
    /// </summary>
    static readonly string Root = Path.Combine(Path.GetTempPath(), "zaldevex-tests-" + Guid.NewGuid().ToString("N"));
    static SongServer _server;

    /// <summary>The served data folder (a copy the tests may change).</summary>
    public static string Data => Server.DataFolder;

    public static SongServer Server
    {
        get
        {
            // The first use copies the sample data and starts the server. The variable is set
            // here, so it must happen before the app reads its data address.
            if (_server == null)
            {
                var data = Path.Combine(Root, "data");
                // The tests rewrite served files, so they work on this copy and never on the
                // sample catalog.
                CopyFolder(SongServer.DefaultDataFolder(), data);
                _server = SongServer.Start(data);
                Environment.SetEnvironmentVariable("ZALDEVEX_DATA_URL", _server.BaseAddress);
            }
            return _server;
        }
    }

    /// <summary>Starts the app at its splash screen and waits until it is idle.</summary>
    public static void Start()
    {
        // Touches Server so that the song server runs and ZALDEVEX_DATA_URL is set before the app
        // launches.
        _ = Server;
        Host.FilesDir = Path.Combine(Root, "files");
        Host.Online = true;
        Host.Start(typeof(ZaldevexApp).Assembly);
    }

    /// <summary>
    /// A missing view fails the test with its id, not with a null reference later on.
    /// </summary>
    public static View View(string id) => Host.FindView(id) ?? throw new Xunit.Sdk.XunitException($"{id} is not shown");

    public static T View<T>(string id) where T : View => (T)View(id);

    public static void Tap(string id) => Host.Tap(View(id));

    public static void TapText(string text) => Host.Tap(Host.FindByText(text) ?? throw new Xunit.Sdk.XunitException($"\"{text}\" is not shown"));

    public static void Menu(string id) => Host.SelectMenuItem(Host.Id(id));

    static void CopyFolder(string from, string to)
    {
        // Only files are walked, so empty folders are not copied. Files already present are
        // overwritten.
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target, true);
        }
    }
}
