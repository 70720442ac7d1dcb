using Android.Widget;
using StandIn;
using Xunit;

namespace Zaldevex.Tests;

public class LaunchTests
{
    [Fact]
    public void Launch_ShowsTheAppNameAndItsButtons_AndCreatesTheDatabase()
    {
        App.Start();

        Assert.IsType<SplashActivity>(Host.CurrentActivity);
        Assert.Equal("Zaldevex", App.View<TextView>("_lblAppName").Text);
        foreach (var id in new[] { "_btnArtists", "_btnSongLists", "_btnFavoriteSongs", "_btnAbout", "_btnSettings" })
            Assert.NotNull(Host.FindView(id));
        Assert.True(File.Exists(Path.Combine(Host.FilesDir, "zaldevex.dat")));
    }
}
