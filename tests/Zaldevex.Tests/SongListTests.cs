/*
 * UI tests that drive the song lists and favorites screens through the App and Host helpers,
 * tapping views by id or text and reading list rows back as text. They run against the app's
 * stored data, not a fresh database. Each test makes its list names unique, and tests that change
 * settings, sort specs or favorites read the old values through ZaldevexService first and put them
 * back afterwards. CreateList and OpenNewList chain taps in the order the screens need: open the
 * lists screen, open the dialog, type, then confirm.
 */
using Android.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using StandIn;
using Xunit;

namespace Zaldevex.Tests;

// The song lists and favorites screens (issue 6), driven as a user does. Lists get unique names; the
// settings, sort specs and favorites a test changes are put back.
public class SongListTests
{
    /// <summary>
    /// Appends the first six hex digits of a new Guid, so names do not collide with lists made by
    /// other tests or earlier runs.
    /// </summary>
    static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N")[..6];

    /// <summary>
    /// A new service on the app's files directory each time it is read; tests use it to read and
    /// restore stored values outside the UI.
    /// </summary>
    static ZaldevexService Svc => new ZaldevexService(Host.FilesDir);

    /// <summary>The text of label in each row of the list (null where a row lacks it or hides it).</summary>
    static List<string> Rows(string list, string label = "_lblSongTitle")
    {
        // Reads the list's current child views in display order. A null stands in for a row
        // without the label, so indexes from two calls with different labels refer to the same
        // rows.
        var view = (ViewGroup)App.View(list);
        return Enumerable.Range(0, view.ChildCount)
            .Select(i => view.GetChildAt(i).FindViewById<TextView>(Host.Id(label)))
            .Select(t => t != null && t.Visibility == ViewStates.Visible ? t.Text : null).ToList();
    }

    /// <summary>
    /// The mode screens change the action bar title, which is how the tests tell which mode is
    /// active.
    /// </summary>
    static string Title => Host.CurrentActivity.ActionBar.Title;

    /// <summary>
    /// Expects the song lists screen to be showing. A refused name leaves the dialog open, so
    /// callers that expect a refusal must dismiss it.
    /// </summary>
    static void CreateList(string name)
    {
        App.Tap("_fabAddSongList");
        Host.Type(App.View("_editListName"), name);
        App.Tap("_btnCreateRename");
    }

    /// <summary>Starts the app and opens a new list holding those songs (added through Add Songs).</summary>
    static string OpenNewList(params string[] titles)
    {
        // The same _fabAddSongList id opens the create dialog on the lists screen and Add Songs
        // inside a list. Each tapped title is selected, and OK adds them and returns to the list.
        string name = Unique("List");
        App.Start();
        App.Tap("_btnSongLists");
        CreateList(name);
        App.TapText(name);
        App.Tap("_fabAddSongList");
        foreach (var title in titles)
            App.TapText(title);
        App.Tap("_fabOK");
        Assert.IsType<SongsInSongListActivity>(Host.CurrentActivity);
        return name;
    }

    [Fact]
    public void CreateLists_BlankNameKeepsCreateDisabled_SameNameInOtherCaseOrSpacingToasts_ListsSortedByKeptSpec()
    {
        // The spec is read before anything changes and written back in finally, so a failed
        // assertion still restores it.
        var kept = Svc.GetSongListSortSpec();
        try
        {
            string alpha = Unique("SL Alpha"), beta = alpha.Replace("Alpha", "Beta");
            App.Start();
            App.Tap("_btnSongLists");

            App.Tap("_fabAddSongList");
            Host.Type(App.View("_editListName"), "   ");
            // Create stays disabled while the name is only spaces.
            Assert.False(App.View("_btnCreateRename").Enabled);
            Host.Type(App.View("_editListName"), alpha);
            App.Tap("_btnCreateRename");
            CreateList(beta);

            // The same name in lower case, with spaces widened to three and extra padding, is
            // refused. The toast appears and the dialog stays open until Back closes it.
            CreateList("  " + alpha.ToLowerInvariant().Replace(" ", "   ") + " ");
            Assert.Equal("That song list already exists.", Host.Toasts.Last());
            Assert.NotNull(Host.CurrentDialog);
            Host.Back();

            var names = Rows("_listViewSongLists", "_lblListName");
            // Exactly one row carries the name, so the refused create added nothing.
            Assert.Equal(1, names.Count(n => n == alpha));
            // The two Rows calls line up because a row without the label yields null instead of
            // being skipped.
            Assert.Equal("0 songs", Rows("_listViewSongLists", "_lblSongCount")[names.IndexOf(beta)]);

            // Beta sorts after Alpha by name, so descending puts it first.
            App.Menu("_miSort");
            App.Tap("_radioSortByName");
            App.Tap("_btnSortDescending");
            names = Rows("_listViewSongLists", "_lblListName");
            Assert.True(names.IndexOf(beta) < names.IndexOf(alpha));

            // Restarting rebuilds the screen, so the same order here must come from the stored
            // spec.
            App.Start();
            App.Tap("_btnSongLists");
            names = Rows("_listViewSongLists", "_lblListName");
            Assert.True(names.IndexOf(beta) < names.IndexOf(alpha));
        }
        finally
        {
            Svc.SetSongListSortSpec(kept);
        }
    }

    [Fact]
    public void AddSongs_NoneSelectedToasts_SortFilterSelectAllDurations_OkAddsThemWithCountAndDuration()
    {
        var svc = Svc;
        var keptSort = svc.GetSongSortSpec();
        bool keptDurations = svc.GetSettings().ShowSongDurations;
        try
        {
            string name = Unique("Add");
            App.Start();
            App.Tap("_btnSongLists");
            CreateList(name);
            App.TapText(name);
            App.Tap("_fabAddSongList");
            Assert.IsType<AddSongsToSongListActivity>(Host.CurrentActivity);

            App.Tap("_fabOK");
            Assert.Equal("No songs selected.", Host.Toasts.Last());

            App.Menu("_miSort");
            App.Tap("_radioSortByDuration");
            App.Tap("_btnSortDescending");
            Assert.Equal("Salt and Cinnamon", Rows("_listViewSongs")[0]);   // 4:23, the longest

            // The duration label may already be on from stored settings. The menu item toggles it,
            // so it is tapped only when the first row shows no duration.
            if (Rows("_listViewSongs", "_lblDuration")[0] == null)
                App.Menu("_miShowSongDurations");
            Assert.Equal("4:23", Rows("_listViewSongs", "_lblDuration")[0]);

            Host.Type(App.View("_miSearch"), "lantern");
            // None of the four titles contains lantern, so these rows come from the artist match;
            // their order follows the descending duration sort chosen above.
            Assert.Equal(new[] { "Winter Orchard", "Harbor Lights", "Miller's Road", "Paper Boats" }, Rows("_listViewSongs"));
            App.Tap("_chkSelectAll");
            // Select all followed by a tap on one row leaves three of the four selected.
            App.TapText("Miller's Road");
            Assert.Equal("3/4 SELECTED", App.View<TextView>("_lblTotalSelected").Text);
            App.Tap("_fabOK");

            Assert.Equal("Added 3 songs.", Host.Toasts.Last());
            Assert.IsType<SongsInSongListActivity>(Host.CurrentActivity);
            // Sorting the titles makes the check about which songs were added, not their order.
            Assert.Equal(new[] { "Harbor Lights", "Paper Boats", "Winter Orchard" }, Rows("_listViewSongs").OrderBy(t => t));

            Host.Back();
            var names = Rows("_listViewSongLists", "_lblListName");
            int row = names.IndexOf(name);
            Assert.Equal("3 songs", Rows("_listViewSongLists", "_lblSongCount")[row]);
            Assert.Equal("10:44", Rows("_listViewSongLists", "_lblDuration")[row]);   // 3:35 + 3:07 + 4:02
        }
        finally
        {
            // Restores the sort spec and the duration setting read before the test, even when an
            // assertion failed.
            svc.SetSongSortSpec(keptSort);
            var settings = svc.GetSettings();
            settings.ShowSongDurations = keptDurations;
            svc.SetSettings(settings);
        }
    }

    [Fact]
    public void RenameAndDuplicateList_ExistingNameToasts_NewNamesShowHereAndInTheLists()
    {
        string other = OpenNewList("Glass Kite");
        // OpenNewList leaves the test inside the new list, so Back returns to the lists screen
        // where the second list is created.
        Host.Back();
        string name = Unique("Ren");
        CreateList(name);
        App.TapText(name);

        App.Menu("_miRename");
        // An existing name in upper case still counts as the same name.
        Host.Type(App.View("_editListName"), other.ToUpperInvariant());
        App.Tap("_btnCreateRename");
        Assert.Equal("That song list already exists.", Host.Toasts.Last());
        string renamed = Unique("Renamed");
        Host.Type(App.View("_editListName"), renamed);
        App.Tap("_btnCreateRename");
        // After a rename, the list screen's title changes at once.
        Assert.Equal(renamed, Host.CurrentActivity.Title);

        Host.Back();
        App.TapText(other);
        App.Menu("_miDuplicate");
        string copy = Unique("Copy");
        Host.Type(App.View("_editListName"), copy);
        App.Tap("_btnCreateRename");
        // Duplicate opens the new copy, which holds the same song as its source.
        Assert.Equal(copy, Host.CurrentActivity.Title);
        Assert.Equal(new[] { "Glass Kite" }, Rows("_listViewSongs"));

        Host.Back();
        var names = Rows("_listViewSongLists", "_lblListName");
        Assert.Contains(renamed, names);
        // Rename changes the list rather than adding one, so the old name is gone.
        Assert.DoesNotContain(name, names);
        Assert.Equal("1 song", Rows("_listViewSongLists", "_lblSongCount")[names.IndexOf(copy)]);
        Assert.Equal("1 song", Rows("_listViewSongLists", "_lblSongCount")[names.IndexOf(other)]);
    }

    [Fact]
    public void RemoveSongs_ConfirmedAfterADeclinedConfirmation_RemovesOnceAndLeavesRemoveMode()
    {
        string name = OpenNewList("Glass Kite", "Harbor Lights", "Paper Boats");

        App.Menu("_miRemoveSongs");
        Assert.Equal("Remove Songs", Title);
        App.Tap("_fabRemoveSongs");
        Assert.Equal("No songs selected.", Host.Toasts.Last());
        App.TapText("Harbor Lights");
        App.Tap("_fabRemoveSongs");
        // Declining keeps all three rows and stays in Remove Songs mode with Harbor Lights still
        // selected, which is why the next tap needs no new selection.
        App.TapText("No");
        Assert.Equal(3, Rows("_listViewSongs").Count);
        Assert.Equal("Remove Songs", Title);

        // Counting toasts first lets the check see only those raised by the confirmed removal:
        // exactly one.
        int toasts = Host.Toasts.Count;
        App.Tap("_fabRemoveSongs");
        App.TapText("Yes");

        Assert.Equal(new[] { "Removed The Lantern Keepers - Harbor Lights." }, Host.Toasts.Skip(toasts));
        Assert.Equal(name, Title);
        Assert.Equal(new[] { "Glass Kite", "Paper Boats" }, Rows("_listViewSongs"));
    }

    [Fact]
    public void DeleteMode_NoKeepsTheSelectedLists_YesDeletesOnlyThem()
    {
        string a = Unique("Del A"), b = Unique("Del B"), kept = Unique("Del Kept");
        App.Start();
        App.Tap("_btnSongLists");
        CreateList(a);
        CreateList(b);
        CreateList(kept);

        // Delete mode lets several lists be selected. No keeps them, and Yes removes only the
        // selected ones and returns to the normal title.
        App.Menu("_miDelete");
        Assert.Equal("Delete Lists", Title);
        App.TapText(a);
        App.TapText(b);
        App.Tap("_fabDeleteSongList");
        App.TapText("No");
        Assert.Contains(b, Rows("_listViewSongLists", "_lblListName"));

        App.Tap("_fabDeleteSongList");
        App.TapText("Yes");
        var names = Rows("_listViewSongLists", "_lblListName");
        Assert.DoesNotContain(a, names);
        Assert.DoesNotContain(b, names);
        Assert.Contains(kept, names);
        Assert.Equal("Song Lists", Title);
    }

    [Fact]
    public void DeleteList_NoKeepsIt_YesDeletesItAndReturnsToTheLists_AlsoAfterSongsWereRemoved()
    {
        string name = OpenNewList("Glass Kite", "Harbor Lights");
        // One song is removed first, so the delete runs on a list that has already had songs taken
        // out.
        App.Menu("_miRemoveSongs");
        App.TapText("Glass Kite");
        App.Tap("_fabRemoveSongs");
        App.TapText("Yes");

        App.Menu("_miDelete");
        App.TapText("No");
        Assert.IsType<SongsInSongListActivity>(Host.CurrentActivity);

        int toasts = Host.Toasts.Count;
        App.Menu("_miDelete");
        App.TapText("Yes");

        Assert.IsType<SongListsActivity>(Host.CurrentActivity);
        Assert.DoesNotContain(name, Rows("_listViewSongLists", "_lblListName"));
        // Unlike removing songs, deleting the whole list raises no toast.
        Assert.Empty(Host.Toasts.Skip(toasts));
    }

    [Fact]
    public void DragRowDownThenUp_MovesIt_AndKeepsTheOrderAfterReopening()
    {
        string name = OpenNewList("Glass Kite", "Harbor Lights", "Paper Boats", "Telegraph Hill");
        var r = Rows("_listViewSongs");

        // Dragging row 0 to 3 moves the others up; dragging it back to 1 leaves the first two rows
        // swapped compared with the start.
        Assert.True(Host.Drag(App.View<RecyclerView>("_listViewSongs"), 0, 3));
        Assert.Equal(new[] { r[1], r[2], r[3], r[0] }, Rows("_listViewSongs"));
        Assert.True(Host.Drag(App.View<RecyclerView>("_listViewSongs"), 3, 1));

        var moved = new[] { r[1], r[0], r[2], r[3] };
        Assert.Equal(moved, Rows("_listViewSongs"));
        Host.Back();
        App.TapText(name);
        // Reopening the list reads its order from storage, so the dragged order must have been
        // saved.
        Assert.Equal(moved, Rows("_listViewSongs"));
    }

    [Fact]
    public void InTheList_FilterAndShowDurations_ThenOpenASong()
    {
        // The menu item is toggled twice, which brings the setting back to this starting value.
        bool kept = Svc.GetSettings().ShowSongDurations;
        OpenNewList("Glass Kite", "Harbor Lights");

        Host.Type(App.View("_miSearch"), "harbor");
        Assert.Equal(new[] { "Harbor Lights" }, Rows("_listViewSongs"));

        App.Menu("_miShowSongDurations");
        // The expected value depends on the starting setting, so the test passes either way.
        Assert.Equal(kept ? null : "3:35", Rows("_listViewSongs", "_lblDuration")[0]);
        App.Menu("_miShowSongDurations");
        Assert.Equal(kept ? "3:35" : null, Rows("_listViewSongs", "_lblDuration")[0]);

        App.TapText("Harbor Lights");
        Assert.IsType<SongActivity>(Host.CurrentActivity);
        Assert.Equal("Harbor Lights", Title);
    }

    [Fact]
    public void SearchSongLists_ByTitle_ShowsOnlyListsHoldingIt_OpensOneFilteredToThatSong()
    {
        string without = OpenNewList("Paper Boats");
        Host.Back();
        string with = Unique("With");
        CreateList(with);
        App.TapText(with);
        App.Tap("_fabAddSongList");
        App.TapText("Glass Kite");
        App.TapText("Harbor Lights");
        App.Tap("_fabOK");
        Host.Back();

        // Searching the lists screen matches song titles inside each list, not list names.
        Host.Type(App.View("_miSearch"), "glass kite");
        var names = Rows("_listViewSongLists", "_lblListName");
        Assert.Contains(with, names);
        Assert.DoesNotContain(without, names);

        App.TapText(with);
        // Opening a list carries the query into it, so only the matching song shows.
        Assert.Equal(new[] { "Glass Kite" }, Rows("_listViewSongs"));
        Assert.Equal("glass kite", App.View<SearchView>("_miSearch").Query);

        Host.Back();   // closes the search
        Host.Back();   // back to the lists, still searching
        Assert.IsType<SongListsActivity>(Host.CurrentActivity);
        names = Rows("_listViewSongLists", "_lblListName");
        Assert.Contains(with, names);
        Assert.DoesNotContain(without, names);
    }

    [Fact]
    public void Favorites_AddOnlyOffersSongsNotYetFavorites_TheyShow_ThenRemoveOne()
    {
        App.Start();
        App.Tap("_btnFavoriteSongs");
        // The test removes the favorite it adds, so the next run starts with no favorites again.
        Assert.Equal("No favorites yet. Tap + to add some.", App.View<TextView>("_lblNoSongs").Text);
        App.Tap("_fabAddFavorite");
        Assert.IsType<AddFavoritesActivity>(Host.CurrentActivity);
        var offered = Rows("_listViewSongs");
        string song = offered[0];
        App.TapText(song);
        App.Tap("_fabOK");

        Assert.IsType<FavoritesActivity>(Host.CurrentActivity);
        Assert.Contains(song, Rows("_listViewFavorites"));
        Assert.Null(Host.FindView("_lblNoSongs"));
        App.Tap("_fabAddFavorite");
        // The song just added is no longer offered, and the rest keep their order.
        Assert.Equal(offered.Skip(1), Rows("_listViewSongs"));
        Host.Back();

        App.Menu("_miRemoveSongs");
        App.TapText(song);
        App.Tap("_fabRemoveSongs");
        Assert.Equal("Removed from favorites.", Host.Toasts.Last());
        Assert.DoesNotContain(song, Rows("_listViewFavorites"));
        Assert.Equal("Favorites", Title);
    }

    [Fact]
    public void SongMadeFavoriteInTheSongScreen_ShowsInFavorites()
    {
        App.Start();
        App.Tap("_btnArtists");
        App.TapText("Copper Valley");
        App.TapText("Rust Belt Lullaby");
        App.Tap("_btnFavorite");
        // The toast after the first tap shows whether the song was already a favorite; if that tap
        // removed it, a second tap adds it back. At the end it is removed only if it was not a
        // favorite before.
        bool wasFavorite = Host.Toasts.Last() == "Removed from favorites.";
        if (wasFavorite)
            App.Tap("_btnFavorite");
        Assert.Equal("Added to favorites.", Host.Toasts.Last());

        App.Start();
        App.Tap("_btnFavoriteSongs");
        Assert.Contains("Rust Belt Lullaby", Rows("_listViewFavorites"));

        if (!wasFavorite)
        {
            App.TapText("Rust Belt Lullaby");
            App.Tap("_btnFavorite");
            Host.Back();
            Assert.DoesNotContain("Rust Belt Lullaby", Rows("_listViewFavorites"));
        }
    }
}
