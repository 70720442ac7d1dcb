/*
 * UI tests for the song screen. Each test reaches the song through the Artists list, reads what
 * was rendered from the view tree, and acts through taps, menu items and spinner selections. It
 * then checks both the screen and the Settings that were saved to the files directory. Simulated
 * time is moved on with Host.RunFor. Transpose, capo, scroll mode, speed and settings persist
 * across reopenings and app restarts, so tests that change them set the starting values back at
 * the end, several of them inside finally blocks.
 */
using Android.Views;
using Android.Webkit;
using Android.Widget;
using StandIn;
using Xunit;

namespace Zaldevex.Tests;

/// <summary>The song screen (Artists → an artist → a song): parts, header, transpose, capo, favorite, menu, playback, Settings, YouTube.</summary>
public class SongScreenTests
{
    const string Artist = "The Lantern Keepers";
    const string Title = "Harbor Lights";

    /// <summary>
    /// Starts the app again and walks the Artists list to the song. The type assertion ensures that
    /// later view lookups search the song screen.
    /// </summary>
    static void OpenSong(string title = Title)
    {
        App.Start();
        App.Tap("_btnArtists");
        App.TapText(Artist);
        App.TapText(title);
        Assert.IsType<SongActivity>(Host.CurrentActivity);
    }

    /// <summary>
    /// Goes back to the list and opens the song again without restarting the app, so whatever the
    /// screen restores must come from saved state.
    /// </summary>
    static void Reopen(string title = Title)
    {
        Host.Back();
        App.TapText(title);
    }

    /// <summary>
    /// Each access builds a new service over the files directory, so it reads what was last saved
    /// rather than a cached copy.
    /// </summary>
    static Settings Settings => new ZaldevexService(Host.FilesDir).GetSettings();

    /// <summary>
    /// The cast throws if the view is not a ViewGroup. The children are produced lazily, so a
    /// caller that enumerates twice queries the view again.
    /// </summary>
    static IEnumerable<View> Children(View view)
    {
        var group = (ViewGroup)view;
        for (int i = 0; i < group.ChildCount; i++)
            yield return group.GetChildAt(i);
    }

    /// <summary>
    /// Resolves the id name to a resource id through Host.Id before searching below the given view.
    /// </summary>
    static T Find<T>(View view, string id) where T : View => view.FindViewById<T>(Host.Id(id));

    /// <summary>The shown parts: name and line views (each a LineControl: chords over words).</summary>
    static List<(string Name, List<View> Lines)> Parts() =>
        Children(App.View("_layoutParts")).Select(p => (Find<TextView>(p, "_lblPartName").Text, Children(Find<View>(p, "_layoutLines")).ToList())).ToList();

    /// <summary>
    /// Returns null when the chord label is not shown, which covers lyrics-only mode. Callers turn
    /// that null into an empty string with ?? "".
    /// </summary>
    static string Chords(View line) => Find<TextView>(line, "_lblChords") is var t && t.IsShown ? t.Text : null;

    static string Words(View line) => Find<TextView>(line, "_lblWords") is var t && t.IsShown ? t.Text : null;

    /// <summary>
    /// Splits every chord line of the named part on spaces and drops the empty entries, so the
    /// padding that aligns chords over words does not matter. First throws if no part has that
    /// name.
    /// </summary>
    static List<string> ChordTokens(string part) =>
        Parts().First(p => p.Name == part).Lines.SelectMany(l => (Chords(l) ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToList();

    /// <summary>
    /// Pixel width of a "W" drawn at the saved song font size. It feeds both the wrap width and the
    /// continuation-line padding.
    /// </summary>
    static int CharWidth()
    {
        var paint = new Android.Graphics.Paint { TextSize = Settings.SongFontSizeInSpUnits };
        var bounds = new Android.Graphics.Rect();
        paint.GetTextBounds("W", 0, 1, bounds);
        return bounds.Width();
    }

    /// <summary>The line width SongActivity computes from the display and the font size.</summary>
    static int LineWrap()
    {
        var metrics = Host.CurrentActivity.Resources.DisplayMetrics;
        // The cast truncates the whole quotient. For example, 1080 pixels at density 2.625 is
        // 411.4, and divided by a width of 20 that is 20.57, which becomes 20. That gives 20 - 4 +
        // 2 = 18 with two extra characters.
        return (int)(metrics.WidthPixels / metrics.Density / CharWidth()) - 4 + Settings.ExtraCharactersPerLine;
    }

    /// <summary>
    /// Joins every word line with no separator. Concat treats null as empty, so hidden lines add
    /// nothing, and a wrapped sentence reads back whole because the pieces keep their spaces.
    /// </summary>
    static string SongWords() => string.Concat(Parts().SelectMany(p => p.Lines).Select(Words));

    /// <summary>
    /// Longest chord or word line on screen. Max throws if there are no lines at all.
    /// </summary>
    static int LongestLine() => Parts().SelectMany(p => p.Lines).Max(l => Math.Max((Chords(l) ?? "").Length, (Words(l) ?? "").Length));

    /// <summary>
    /// Parses Host.Describe: it takes the "menu:" line, splits it into items, and reports whether
    /// the first item containing the id followed by a space ends in "[x]". The space keeps
    /// "_miFontLarge" from matching "_miFontLarger".
    /// </summary>
    static bool MenuChecked(string id) =>
        Host.Describe().Split('\n').First(l => l.StartsWith("menu:")).Split(", ").First(i => i.Contains(id + " ")).EndsWith("[x]");

    static bool Shown(string id) => Host.FindView(id) != null;

    static string Text(string id) => App.View<TextView>(id).Text;

    /// <summary>
    /// Advances 100 ms at a time until the condition holds or the real-clock deadline passes. It
    /// never fails by itself, so callers assert afterwards.
    /// </summary>
    static void RunUntil(Func<bool> done, double seconds)
    {
        for (var end = DateTime.Now.AddSeconds(seconds); !done() && DateTime.Now < end;)
            Host.RunFor(TimeSpan.FromMilliseconds(100));
    }

    /// <summary>
    /// Taps at most 40 times and stops silently if the label never reaches the target.
    /// </summary>
    static void TapUntil(string id, string speed)
    {
        for (int i = 0; i < 40 && Text("_lblScrollSpeed") != speed; i++)
            App.Tap(id);
    }

    /// <summary>
    /// A single tap is expected to switch the mode. The assertion fails if one tap does not reach
    /// the requested one.
    /// </summary>
    static void SetMode(string mode)
    {
        if (Text("_btnScrollMode") != mode)
            App.Tap("_btnScrollMode");
        Assert.Equal(mode, Text("_btnScrollMode"));
    }

    [Fact]
    public void Song_ShowsUpperCaseParts_ChordsOverWords_WrappedAtTheComputedWidth_ContinuationsIndented_AndTheHeader()
    {
        OpenSong();

        Assert.Equal("Tuning: E Standard", Text("_lblTuning"));
        Assert.Equal("Capo: 2", Text("_lblCapo"));
        var parts = Parts();
        Assert.Equal(new[] { "[INTRO]", "[VERSE 1]", "[CHORUS]", "[VERSE 2]", "[BRIDGE]", "[VERSE 3]", "[OUTRO]" }, parts.Select(p => p.Name));

        // The indent is in characters. It shrinks the room left for continuation lines and sets
        // their pixel padding.
        int wrap = LineWrap(), indent = Settings.ContinuationLineIndent;
        var verse = parts[1].Lines;
        // the first sung line, wrapped: its pieces join back, the first is cut at the last space within the width
        const string sung = "The ferry bell is ringing out across the harbor wall tonight";
        var pieces = new List<string>();
        // TakeWhile checks the joined pieces before each line, so collection stops as soon as the
        // sung sentence is complete.
        foreach (var line in verse.TakeWhile(_ => string.Concat(pieces) != sung))
            pieces.Add(Words(line));
        Assert.Equal(sung, string.Concat(pieces));
        Assert.True(pieces.Count > 1);
        // The first piece may be one longer than the wrap because it keeps the space at the cut.
        // With a wrap of 30, adding the next piece's first word must push it past 30, which shows
        // the cut fell at the last space that fits.
        Assert.True(pieces[0].Length <= wrap + 1 && (pieces[0] + pieces[1].Split(' ')[0]).Length > wrap, $"'{pieces[0]}' is not cut at {wrap}");
        Assert.All(pieces.Skip(1), p => Assert.True(p.TrimEnd().Length <= wrap - indent));
        Assert.Equal(new[] { "_lblChords", "_lblWords" }, Children(verse[0]).Select(v => Host.IdName(v.Id)));
        Assert.StartsWith("G ", Chords(verse[0]));
        // The chord line is padded to the length of the word piece beneath it.
        Assert.Equal(Chords(verse[0]).Length, pieces[0].Length);
        Assert.Equal(0, verse[0].PaddingLeft);
        // Only continuation lines are shifted, by the indent times the character width, while the
        // first line has no padding.
        Assert.All(verse.Skip(1).Take(pieces.Count - 1), l => Assert.Equal(indent * CharWidth(), l.PaddingLeft));
    }

    [Fact]
    public void Transpose_ReRendersTheChords_AndIsKeptForTheSong()
    {
        OpenSong();
        var spinner = App.View<Spinner>("_spinnerTranspose");
        Host.Select(spinner, 5); // 0
        Assert.Equal(new[] { "G", "D/F#", "Em", "C" }, ChordTokens("[INTRO]"));

        Host.Select(App.View<Spinner>("_spinnerTranspose"), 7); // +2
        Assert.Equal(new[] { "A", "E/G#", "F#m", "D" }, ChordTokens("[INTRO]"));
        // At +2 every chord in the bridge is raised two semitones as well, slash bass included.
        Assert.Equal(new[] { "G#m", "C", "D", "E", "G#m", "C", "D", "E/G#" }, ChordTokens("[BRIDGE]"));

        Reopen();
        // The transpose position is restored on reopening, so it is stored per song.
        Assert.Equal(7, App.View<Spinner>("_spinnerTranspose").SelectedItemPosition);
        Assert.Equal(new[] { "A", "E/G#", "F#m", "D" }, ChordTokens("[INTRO]"));

        Host.Select(App.View<Spinner>("_spinnerTranspose"), 5);
        Assert.Equal(new[] { "G", "D/F#", "Em", "C" }, ChordTokens("[INTRO]"));
    }

    [Fact]
    public void CustomCapo_IsSaved_AndShownInTheSongListRow()
    {
        OpenSong();
        int original = App.View<Spinner>("_spinnerCapo").SelectedItemPosition;
        // Picks a capo different from the current one: 3, or 4 when it is already 3. Spinner
        // positions equal capo numbers, as the row text check below shows.
        int capo = original == 3 ? 4 : 3;
        Host.Select(App.View<Spinner>("_spinnerCapo"), capo);

        Host.Back();
        // The list row shows the custom capo only after the song screen has saved it.
        var row = Host.FindByText(Title);
        Assert.True(Find<TextView>(row, "_lblCapo").IsShown);
        Assert.Equal(capo.ToString(), Find<TextView>(row, "_lblCapo").Text);

        App.TapText(Title);
        Assert.Equal(capo, App.View<Spinner>("_spinnerCapo").SelectedItemPosition);
        Host.Select(App.View<Spinner>("_spinnerCapo"), original);
        Host.Back();
    }

    [Fact]
    public void Favorite_Toggles_WithToasts_AndIsKept()
    {
        OpenSong();
        App.Tap("_btnFavorite");
        // The starting favorite state is unknown, so either toast is accepted. After reopening,
        // the second tap must give the opposite toast, which proves the state was kept, and the
        // two toggles leave it as it was.
        string first = Host.Toasts.Last();
        Assert.Contains(first, new[] { "Added to favorites.", "Removed from favorites." });

        Reopen();
        App.Tap("_btnFavorite");
        Assert.Equal(first == "Added to favorites." ? "Removed from favorites." : "Added to favorites.", Host.Toasts.Last());
    }

    [Fact]
    public void LyricsOnly_HidesTheChordLines_AndChecksTheItem()
    {
        OpenSong();
        // Makes sure the test starts with lyrics-only unchecked.
        if (MenuChecked("_miLyricsOnly"))
            App.Menu("_miLyricsOnly");
        Assert.Contains(Parts().SelectMany(p => p.Lines), l => Chords(l) != null);

        App.Menu("_miLyricsOnly");
        Assert.True(MenuChecked("_miLyricsOnly"));
        Assert.All(Parts().SelectMany(p => p.Lines), l => Assert.Null(Chords(l)));
        Assert.Contains("The ferry bell is ringing out across the harbor wall tonight", SongWords());

        App.Menu("_miLyricsOnly");
        Assert.False(MenuChecked("_miLyricsOnly"));
        Assert.Contains(Parts().SelectMany(p => p.Lines), l => Chords(l) != null);
    }

    [Fact]
    public void FontSize_ChangesTheLineWidth_AndTheCheckedItem()
    {
        OpenSong();
        // Single throws unless exactly one font size item is checked.
        string original = new[] { "_miFontSmall", "_miFontMedium", "_miFontLarge", "_miFontLarger", "_miFontLargest" }.Single(MenuChecked);
        // Largest, or Small when Largest is already checked, so the size always changes.
        string other = original == "_miFontLargest" ? "_miFontSmall" : "_miFontLargest";
        int before = LineWrap();

        App.Menu(other);
        Assert.True(MenuChecked(other));
        Assert.False(MenuChecked(original));
        Assert.NotEqual(before, LineWrap());
        // The lines must fill the new width: no longer than the wrap plus one trailing space, and
        // within six characters of it.
        Assert.True(LongestLine() <= LineWrap() + 1);
        Assert.True(LongestLine() > LineWrap() - 6);

        App.Menu(original);
        Assert.True(MenuChecked(original));
        Assert.Equal(before, LineWrap());
    }

    [Fact]
    public void DownloadLatest_FetchesTheSongAgain()
    {
        OpenSong("Paper Boats");
        // Rewriting this file and choosing the menu item shows the edited words, so the download
        // reads the song from this path. The finally block writes the served text back and
        // downloads again so later tests see the original.
        var file = Path.Combine(App.Data, Artist, "The Lantern Keepers - Paper Boats - 187.sng");
        var served = File.ReadAllText(file);
        try
        {
            File.WriteAllText(file, served.Replace("Sail away, sail away", "Drift away, drift away"));
            App.Menu("_miDownloadLatest");
            Assert.Contains("Drift away, drift away", SongWords());
        }
        finally
        {
            File.WriteAllText(file, served);
            App.Menu("_miDownloadLatest");
        }
        Assert.Contains("Sail away, sail away", SongWords());
    }

    [Fact]
    public void ContinuousPlayback_Waits_ScrollsToTheEnd_PausesAndGoesToStart()
    {
        OpenSong();
        string mode = Text("_btnScrollMode");
        SetMode("Continuous");
        string speed = Text("_lblScrollSpeed");
        // 100 is the fastest speed, which keeps the scroll to the end short.
        TapUntil("_imgFast", "100");
        var scroll = App.View<ScrollView>("_scrollView");
        Assert.True(scroll.CanScrollVertically(1));

        App.Tap("_imgPlay");
        // While playing, only pause is shown, and the mode button is hidden so it cannot be
        // changed.
        Assert.True(Shown("_imgPause") && !Shown("_imgPlay") && !Shown("_btnScrollMode"));
        Host.RunFor(TimeSpan.FromSeconds(1.5));
        int wait = Settings.ContinuousScrollWaitSecPhone;
        var shown = System.Text.RegularExpressions.Regex.Match(Text("_lblSecsToWait"), @"^Waiting\n(\d+):(\d\d)$");
        Assert.True(shown.Success, Text("_lblSecsToWait"));
        // After 1.5 s the countdown shows the wait less about a second. For a wait of 10,
        // "Waiting\n0:09" parses to 9, which lies within 8 to 10.
        Assert.InRange(int.Parse(shown.Groups[1].Value) * 60 + int.Parse(shown.Groups[2].Value), wait - 2, wait);
        Assert.Equal(0, scroll.ScrollY);

        App.Tap("_lblSecsToWait"); // stops the wait
        RunUntil(() => scroll.ScrollY > 20, 5);
        App.Tap("_imgPause");
        Assert.True(Shown("_imgPlay") && !Shown("_imgPause"));
        int paused = scroll.ScrollY;
        Host.RunFor(TimeSpan.FromSeconds(0.5));
        Assert.True(paused > 20);
        Assert.Equal(paused, scroll.ScrollY);

        App.Tap("_imgPlay");
        // Play reappears only when the scroll reaches the end. After that the view cannot scroll
        // further and the wait label is gone.
        RunUntil(() => Shown("_imgPlay"), 30);
        Assert.False(scroll.CanScrollVertically(1));
        Assert.True(Shown("_imgPlay") && Shown("_btnScrollMode") && !Shown("_lblSecsToWait"));

        App.Tap("_imgGoToStart");
        Assert.Equal(0, scroll.ScrollY);

        // Slow taps bring the speed back down from 100 to the value it had before.
        TapUntil("_imgSlow", speed);
        SetMode(mode);
    }

    [Fact]
    public void SteppedPlayback_ScrollsAStepOfTheSettingsStepSize_AfterItsWait()
    {
        OpenSong();
        App.Menu("_miSettings");
        int original = App.View<Spinner>("_spinnerPhoneStepSize").SelectedItemPosition;
        Host.Select(App.View<Spinner>("_spinnerPhoneStepSize"), 8); // 50 %: over 1170 pixels, one a tick, take over a second
        Host.Back();
        try
        {
            string mode = Text("_btnScrollMode");
            SetMode("Step by Step");
            string speed = Text("_lblScrollSpeed");
            // At speed 100 the wait works out to 240 - 240 = 0, so one slow tap keeps a Waiting
            // label to check.
            if (speed == "100")
                App.Tap("_imgSlow");
            var scroll = App.View<ScrollView>("_scrollView");

            App.Tap("_imgPlay");
            Host.RunFor(TimeSpan.FromSeconds(1.2));
            Assert.StartsWith("Waiting\n", Text("_lblSecsToWait"));
            Assert.Equal(0, scroll.ScrollY);

            App.Tap("_lblSecsToWait");
            // Half the screen height plus one. For example, 2340 pixels gives a step of 1171.
            int step = Host.CurrentActivity.Resources.DisplayMetrics.HeightPixels * 50 / 100 + 1;
            RunUntil(() => scroll.ScrollY >= step && Text("_lblSecsToWait") != "", 20);
            // For example, speed 50 gives 240 - 120 = 120 seconds, shown as "Waiting\n2:00".
            int wait = 240 - 240 * int.Parse(Text("_lblScrollSpeed")) / 100; // the time the step took is not counted as waited
            Assert.Equal($"Waiting\n{wait / 60}:{wait % 60:00}", Text("_lblSecsToWait"));
            Host.RunFor(TimeSpan.FromSeconds(0.5));
            // The view holds at exactly one step while the next wait runs.
            Assert.Equal(step, scroll.ScrollY);
            Assert.StartsWith("Waiting\n", Text("_lblSecsToWait"));

            App.Tap("_imgGoToStart");
            Assert.Equal(0, scroll.ScrollY);
            TapUntil("_imgFast", speed);
            SetMode(mode);
        }
        finally
        {
            App.Menu("_miSettings");
            // Restores the phone step size even when an assertion above has failed.
            Host.Select(App.View<Spinner>("_spinnerPhoneStepSize"), original);
            Host.Back();
        }
    }

    [Fact]
    public void ScrollModeAndSpeed_StayWithinBounds_AndAreKeptPerSongAndMode()
    {
        OpenSong();
        string mode = Text("_btnScrollMode");
        SetMode("Step by Step");
        string stepped = Text("_lblScrollSpeed");
        // Twenty-five taps are more than enough to reach the floor of 1, and the label must stop
        // there.
        for (int i = 0; i < 25; i++)
            App.Tap("_imgSlow");
        Assert.Equal("1", Text("_lblScrollSpeed"));

        SetMode("Continuous");
        string continuous = Text("_lblScrollSpeed");
        // Likewise, fast taps must stop at the ceiling of 100.
        for (int i = 0; i < 25; i++)
            App.Tap("_imgFast");
        Assert.Equal("100", Text("_lblScrollSpeed"));

        OpenSong(); // the app started again: read from the database
        Assert.Equal("Continuous", Text("_btnScrollMode"));
        Assert.Equal("100", Text("_lblScrollSpeed"));
        SetMode("Step by Step");
        // The speed is stored separately for each mode, so switching modes brings back the stepped
        // speed of 1.
        Assert.Equal("1", Text("_lblScrollSpeed"));

        Reopen();
        Assert.Equal("Step by Step", Text("_btnScrollMode"));
        // Restores the starting speed of each mode, then the starting mode.
        TapUntil("_imgFast", stepped);
        SetMode("Continuous");
        TapUntil("_imgSlow", continuous);
        Assert.Equal(continuous, Text("_lblScrollSpeed"));
        SetMode(mode);
    }

    [Fact]
    public void Settings_ChangesAreSaved_TheSongReRenders_AndResetLinksRestoreDefaults()
    {
        OpenSong();
        int longest = LongestLine();
        App.Menu("_miSettings");
        Assert.IsType<SettingsActivity>(Host.CurrentActivity);
        var extra = App.View<Spinner>("_spinnerExtraCharsPerLine");
        int originalExtra = extra.SelectedItemPosition;
        var resettable = new[] { "_spinnerContinuationLineIndent", "_spinnerPhoneStepSize", "_spinnerTabletStepSize", "_spinnerPhoneInitialWait", "_spinnerTabletInitialWait" };
        var originals = resettable.Select(id => App.View<Spinner>(id).SelectedItemPosition).ToList();
        // Six positions lower means six fewer extra characters per line.
        Host.Select(extra, originalExtra - 6);
        Host.Select(App.View<Spinner>("_spinnerContinuationLineIndent"), 9);
        Host.Select(App.View<Spinner>("_spinnerPhoneStepSize"), 0);
        Host.Select(App.View<Spinner>("_spinnerTabletInitialWait"), 0);
        // The selection is saved immediately, before leaving the settings screen.
        Assert.Equal(9, Settings.ContinuationLineIndent);

        // Each reset link saves the defaults of its own group of settings. The extra-characters
        // choice is not in any group, so it keeps the narrower value.
        App.Tap("_textResetContinuationLineIndent");
        App.Tap("_textResetStepSizes");
        App.Tap("_textResetSmoothScrollWait");
        var saved = Settings;
        Assert.Equal((Zaldevex.Settings.DefaultContinuationLineIndent, Zaldevex.Settings.DefaultStepScrollPercentPhone, Zaldevex.Settings.DefaultStepScrollPercentTablet, Zaldevex.Settings.DefaultContinuousScrollWaitSecPhone, Zaldevex.Settings.DefaultContinuousScrollWaitSecTablet),
            (saved.ContinuationLineIndent, saved.StepScrollPercentPhone, saved.StepScrollPercentTablet, saved.ContinuousScrollWaitSecPhone, saved.ContinuousScrollWaitSecTablet));

        Host.Back(); // Result.Ok: the song re-renders 6 characters narrower
        Assert.IsType<SongActivity>(Host.CurrentActivity);
        // The song is rendered again at the narrower width, so its longest line shrinks.
        Assert.True(LongestLine() <= LineWrap() + 1 && LongestLine() < longest, $"{LongestLine()} vs {longest}");

        App.Menu("_miSettings");
        Assert.Equal(originalExtra - 6, App.View<Spinner>("_spinnerExtraCharsPerLine").SelectedItemPosition);
        Host.Select(App.View<Spinner>("_spinnerExtraCharsPerLine"), originalExtra);
        // Puts every changed spinner back to its starting position, so the song returns to its
        // earlier width.
        for (int i = 0; i < resettable.Length; i++)
            Host.Select(App.View<Spinner>(resettable[i]), originals[i]);
        Host.Back();
        Assert.Equal(longest, LongestLine());
    }

    [Fact]
    public void Settings_DeviceType_ChoosesThePhoneOrTabletValues()
    {
        OpenSong();
        string mode = Text("_btnScrollMode");
        SetMode("Continuous");
        App.Menu("_miSettings");
        int device = App.View<Spinner>("_spinnerDeviceType").SelectedItemPosition;
        int tabletWait = App.View<Spinner>("_spinnerTabletInitialWait").SelectedItemPosition;
        Host.Select(App.View<Spinner>("_spinnerTabletInitialWait"), 2); // 10 s
        Host.Select(App.View<Spinner>("_spinnerDeviceType"), 2); // Tablet
        Host.Back();
        try
        {
            App.Tap("_imgPlay");
            Host.RunFor(TimeSpan.FromSeconds(1.2));
            // A 10 s tablet wait, read 1.2 s later, may display as 0:09 or 0:10.
            Assert.Matches(@"^Waiting\n0:(09|10)$", Text("_lblSecsToWait"));
            App.Tap("_imgGoToStart");

            App.Menu("_miSettings");
            Host.Select(App.View<Spinner>("_spinnerDeviceType"), 1); // Phone
            Host.Back();
            App.Tap("_imgPlay");
            Host.RunFor(TimeSpan.FromSeconds(1.2));
            int wait = Settings.ContinuousScrollWaitSecPhone;
            // Back on Phone, the countdown shows the phone wait less one second, e.g. 20 becomes
            // "Waiting\n0:19".
            Assert.Equal($"Waiting\n{(wait - 1) / 60}:{(wait - 1) % 60:00}", Text("_lblSecsToWait"));
            App.Tap("_imgGoToStart");
        }
        finally
        {
            App.Menu("_miSettings");
            Host.Select(App.View<Spinner>("_spinnerTabletInitialWait"), tabletWait);
            Host.Select(App.View<Spinner>("_spinnerDeviceType"), device);
            Host.Back();
            SetMode(mode);
        }
    }

    [Fact]
    public void YouTube_OpensTitledWithTheSong_LoadsTheResults_AndBackLoadsBlank()
    {
        OpenSong();
        App.Menu("_miYouTube");

        var activity = Assert.IsType<YouTubeActivity>(Host.CurrentActivity);
        Assert.Equal((Title, Artist), (activity.ActionBar.Title, activity.ActionBar.Subtitle));
        // The search query joins the artist and title, with + in place of each space.
        Assert.Equal("https://www.youtube.com/results?search_query=The+Lantern+Keepers+Harbor+Lights", App.View<WebView>("_webView").Url);

        Host.Back();
        // Leaving the YouTube screen loads a blank page into the web view, and the song screen is
        // on top again.
        Assert.Equal("about:blank", Host.LoadedUrls.Last());
        Assert.IsType<SongActivity>(Host.CurrentActivity);
    }
}
