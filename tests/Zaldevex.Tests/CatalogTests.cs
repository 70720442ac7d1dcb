using System.Reflection;
using Android.Views;
using Android.Widget;
using StandIn;
using Xunit;

namespace Zaldevex.Tests;

public class CatalogTests
{
    static string Served(string name) => Path.Combine(App.Data, name);

    /// <summary>
    /// Splits on CRLF and drops empty entries, so a trailing newline adds no blank row; "Only
    /// Song|Test/Artist x|100" becomes { title, artist, duration }.
    /// </summary>
    static string[][] Catalog() =>
        File.ReadAllText(Served("_songs.dat")).Split("\r\n", StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split('|')).ToArray();

    /// <summary>
    /// Depth-first and in tree order, with the root itself checked; a matching view that is not a
    /// TextView throws InvalidCastException.
    /// </summary>
    static List<string> Texts(View root, string id)
    {
        var found = new List<string>();
        if (root.Id == Host.Id(id))
            found.Add(((TextView)root).Text);
        if (root is ViewGroup group)
            for (int i = 0; i < group.ChildCount; i++)
                found.AddRange(Texts(group.GetChildAt(i), id));
        return found;
    }

    /// <summary>
    /// Each child of the list is one row, read as "name|count" from its first _lblArtist and
    /// _lblSongCount so it compares directly with Catalog's counts; a row lacking either label
    /// throws.
    /// </summary>
    static List<string> ArtistRows()
    {
        var list = App.View<ViewGroup>("_listViewArtists");
        return Enumerable.Range(0, list.ChildCount).Select(i => list.GetChildAt(i))
            .Select(r => Texts(r, "_lblArtist")[0] + "|" + Texts(r, "_lblSongCount")[0]).ToList();
    }

    static string Status() => App.View<TextView>("_lblStatusBar").Text;

    // About remembers the last versions it fetched for the whole process: forget them, as at a fresh start.
    internal static void ForgetCheckedVersions()
    {
        // Found by name through reflection: if either field is renamed, GetField returns null and
        // SetValue throws.
        foreach (var name in new[] { "_lastRetrievedAppVersion", "_lastRetrievedCatalogVersion" })
            typeof(AboutActivity).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    [Fact]
    public void Artists_ShowEachWithItsSongCount_SearchFilters_SortByCountDescendingIsKeptOnReopen()
    {
        App.Start();
        var svc = new ZaldevexService(Host.FilesDir);
        var saved = svc.GetArtistSortSpec();
        // Forces name-ascending first so the first list's order is known; the saved spec comes
        // back in finally.
        svc.SetArtistSortSpec(new ArtistSortSpec { SortMode = ArtistSortMode.Name, Ascending = true });
        var counts = Catalog().GroupBy(s => s[1]).Select(g => (Name: g.Key, Count: g.Count())).ToList();
        try
        {
            App.Tap("_btnArtists");
            Assert.Equal(counts.OrderBy(a => a.Name).Select(a => a.Name + "|" + a.Count), ArtistRows());

            // Needs an artist with a space in its name, or First throws; its second word is typed
            // in lower case, so the filter must ignore case, and every remaining row must contain
            // that word.
            var one = counts.First(a => a.Name.Contains(' '));
            Host.Type(App.View("_miSearch"), one.Name.Split(' ')[1].ToLower());
            Assert.Contains(one.Name + "|" + one.Count, ArtistRows());
            Assert.All(ArtistRows(), r => Assert.Contains(one.Name.Split(' ')[1], r));
            // Closes the search so the sort menu acts on the full list.
            Host.Back();

            App.Menu("_miSort");
            App.Tap("_radioSortBySongCount");
            App.Tap("_btnSortDescending");
            // Equal counts are expected in ascending name order.
            var byCount = counts.OrderByDescending(a => a.Count).ThenBy(a => a.Name).Select(a => a.Name + "|" + a.Count).ToList();
            Assert.Equal(byCount, ArtistRows());

            // Reopening the list checks that the sort was saved, not only applied.
            Host.Back();
            App.Tap("_btnArtists");
            Assert.Equal(byCount, ArtistRows());
        }
        finally
        {
            svc.SetArtistSortSpec(saved);
        }
    }

    [Fact]
    public void UpdateSongs_DownloadsTheCatalogAgain_ItsNewSongOpensEvenWithASlashInTheArtist_OfflineItSaysNoInternetAndTheListStays()
    {
        var songs = Served("_songs.dat");
        var original = File.ReadAllText(songs);
        // The slash nests folders on the server: the song file lands under Test/Artist x/Test/,
        // which is why cleanup deletes the Test folder.
        var artist = "Test/Artist " + Guid.NewGuid().ToString("N")[..8];
        try
        {
            App.Start();
            App.Tap("_btnArtists");
            // Written after the list is shown, so only the download can bring the new row in.
            File.WriteAllText(songs, original + "Only Song|" + artist + "|100\r\n");
            var song = Served($"{artist}/{artist} - Only Song - 100.sng");
            Directory.CreateDirectory(Path.GetDirectoryName(song));
            // One part, [Verse]; part labels are shown upper-cased, hence "[VERSE]".
            File.WriteAllText(song, "p: [Verse]\r\nc: G\r\nw: Slash\r\n");

            App.Menu("_miDownloadLatest");
            var rows = ArtistRows();
            Assert.Contains(artist + "|1", rows);
            App.TapText(artist);
            App.TapText("Only Song");
            Assert.Equal(new[] { "[VERSE]" }, Texts(App.View("_layoutParts"), "_lblPartName"));
            Host.Back();
            // Two Backs return to the artist list, where the offline download is tried.
            Host.Back();

            Host.Online = false;
            App.Menu("_miDownloadLatest");
            Assert.Equal("No internet connection detected.", Status());
            // A failed download must leave the list as it was.
            Assert.Equal(rows, ArtistRows());
        }
        finally
        {
            // Restores the catalog and downloads it again, so the app's own copy no longer lists
            // the test artist for later tests.
            File.WriteAllText(songs, original);
            Directory.Delete(Served("Test"), true);
            App.Start();
            App.Tap("_btnArtists");
            App.Menu("_miDownloadLatest");
        }
    }

    [Fact]
    public void AnArtist_OpensJustItsSongs_AndASongOpensTitledWithItsPartsFromTheServer()
    {
        var catalog = Catalog();
        // The artist with the most songs, to make the filtered song list a real check.
        var artist = catalog.GroupBy(s => s[1]).OrderByDescending(g => g.Count()).First();
        App.Start();
        App.Tap("_btnArtists");

        App.TapText(artist.Key);
        Assert.IsType<SongsByArtistActivity>(Host.CurrentActivity);
        Assert.Equal(artist.Key, Host.CurrentActivity.ActionBar.Title);
        var titles = Texts(App.View("_listViewSongs"), "_lblSongTitle");
        Assert.Equal(artist.Select(s => s[0]).OrderBy(t => t), titles.OrderBy(t => t));

        var song = artist.First();
        // Removes the copy kept in the app's files folder under "artist - title - duration.sng",
        // so the parts cannot be read from it.
        File.Delete(Path.Combine(Host.FilesDir, $"{song[1]} - {song[0]} - {song[2]}.sng"));
        App.TapText(song[0]);
        Assert.IsType<SongActivity>(Host.CurrentActivity);
        Assert.Equal(song[0], Host.CurrentActivity.ActionBar.Title);
        Assert.Equal(song[1], Host.CurrentActivity.ActionBar.Subtitle);
        // Expected parts: each "p:" line's text, trimmed and upper-cased, in file order.
        var parts = File.ReadAllLines(Served($"{song[1]}/{song[1]} - {song[0]} - {song[2]}.sng"))
            .Where(l => l.StartsWith("p:")).Select(l => l[2..].Trim().ToUpper());
        Assert.Equal(parts, Texts(App.View("_layoutParts"), "_lblPartName"));
    }

    [Fact]
    public void ASongFileTheServerLacks_ShowsTheServersErrorInTheStatusBar()
    {
        var song = Catalog().Last();
        var file = Served($"{song[1]}/{song[1]} - {song[0]} - {song[2]}.sng");
        // Renamed rather than deleted, so finally can move it back.
        File.Move(file, file + ".away");
        try
        {
            File.Delete(Path.Combine(Host.FilesDir, Path.GetFileName(file)));
            App.Start();
            App.Tap("_btnArtists");
            App.TapText(song[1]);
            App.TapText(song[0]);

            Assert.IsType<SongActivity>(Host.CurrentActivity);
            // The HTTP status text must reach the status bar.
            Assert.Contains("404 (Not Found)", Status());

            // the playback toolbar shows: its speed buttons still work
            string speed = App.View<TextView>("_lblScrollSpeed").Text;
            // The speed label must change on a tap even when the song failed to load.
            App.Tap("_imgSlow");
            Assert.NotEqual(speed, App.View<TextView>("_lblScrollSpeed").Text);
            App.Tap("_imgFast");
        }
        finally
        {
            File.Move(file + ".away", file);
        }
    }

    [Fact]
    public void About_CheckAppVersion_UpToDateAtTheManifestsVersionCode_NewVersionAboveIt_WhichSendsAViewIntent()
    {
        var appFile = Served("_app.dat");
        var original = File.ReadAllText(appFile);
        // The app compares the served code with this manifest value.
        int code = int.Parse(LaunchTests.Manifest("versionCode"));
        try
        {
            App.Start();
            // Round one serves the same code (up to date), round two serves one higher (new
            // version).
            foreach (var (served, upToDate) in new[] { (code, true), (code + 1, false) })
            {
                // Without this, About would reuse the version it fetched in the previous round.
                ForgetCheckedVersions();
                File.WriteAllText(appFile, served + "|2030.01.01");
                App.Tap("_btnAbout");
                App.Tap("_lblCheckAppVersion");
                Assert.Equal(upToDate, Host.FindView("_layoutAppVersionUpToDate") != null);
                Assert.Equal(!upToDate, Host.FindView("_layoutNewAppVersionAvailable") != null);
                // The second round stays on About, so the download link is tapped there; the first
                // goes Back so _btnAbout reopens About.
                if (!upToDate)
                    continue;
                Host.Back();
            }

            App.Tap("_lblDownloadNewVersion");
            var intent = Host.StartedIntents.Last();
            Assert.Equal(Android.Content.Intent.ActionView, intent.Action);
            Assert.Equal("https://www.songbook.example/zaldevex", intent.Data.ToString());
        }
        finally
        {
            File.WriteAllText(appFile, original);
            ForgetCheckedVersions();
        }
    }

    [Fact]
    public void About_CheckCatalog_OffersANewerOne_DownloadShowsItsDate_AndOneTapRunsOneDownload()
    {
        var catalogFile = Served("_catalog.dat");
        var original = File.ReadAllText(catalogFile);
        App.Start();
        var svc = new ZaldevexService(Host.FilesDir);
        var saved = svc.GetCatalogVersion();
        try
        {
            ForgetCheckedVersions();
            // Two above the stored version, so the check offers a new catalog.
            File.WriteAllText(catalogFile, (saved.VersionNumber + 2) + "|2031.02.02");
            App.Tap("_btnAbout");
            App.Tap("_lblCheckCatalogVersion");
            Assert.NotNull(Host.FindView("_layoutNewCatalogAvailable"));

            // the server goes back one version: after the download the checked one is still newer
            File.WriteAllText(catalogFile, (saved.VersionNumber + 1) + "|2031.01.01");
            App.Tap("_lblDownloadNewCatalog");
            // The label shows the date of the catalog actually downloaded, and the stored number
            // is that one's.
            Assert.Equal("Version 2031.01.01", App.View<TextView>("_lblCatalogVersion").Text);
            Assert.Equal(saved.VersionNumber + 1, svc.GetCatalogVersion().VersionNumber);

            App.Tap("_lblDownloadNewCatalog");
            // A second tap must not meet the busy guard, so the first download has ended.
            Assert.DoesNotContain("Hang on - I'm busy!", Host.Toasts);
        }
        finally
        {
            File.WriteAllText(catalogFile, original);
            // Puts back the stored catalog version the download changed.
            svc.SetCatalogVersion(saved);
            ForgetCheckedVersions();
        }
    }
}
