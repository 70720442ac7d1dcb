/*
 * Checks the screens reached from the splash screen: launch, About, Settings, the sort dialog, the
 * busy guard, the clearable edit control and crash logging. Expected values come from
 * AndroidManifest.xml and the saved settings rather than constants; Manifest is also used by
 * CatalogTests.
 */
using System.Xml.Linq;
using Android.Widget;
using StandIn;
using Xunit;

namespace Zaldevex.Tests;

public class LaunchTests
{
    /// <summary>
    /// Reads an attribute in the Android namespace from the manifest's root element; a missing
    /// attribute throws NullReferenceException.
    /// </summary>
    internal static string Manifest(string attribute) =>
        XDocument.Load(Path.Combine(Host.ResourceRoot, "AndroidManifest.xml")).Root.Attribute(XName.Get(attribute, "http://schemas.android.com/apk/res/android")).Value;

    [Fact]
    public void Launch_ShowsTheAppNameAndItsButtons_AndCreatesTheDatabase()
    {
        App.Start();

        Assert.IsType<SplashActivity>(Host.CurrentActivity);
        Assert.Equal("Zaldevex", App.View<TextView>("_lblAppName").Text);
        foreach (var id in new[] { "_btnArtists", "_btnSongLists", "_btnFavoriteSongs", "_btnAbout", "_btnSettings" })
            Assert.NotNull(Host.FindView(id));
        // The database file is created at launch, before any screen is opened.
        Assert.True(File.Exists(Path.Combine(Host.FilesDir, "zaldevex.dat")));
    }

    [Fact]
    public void About_OpensFromTheStart_WithTheManifestsVersionName_AndVisitWebSiteSendsAViewIntent()
    {
        App.Start();
        App.Tap("_btnAbout");

        Assert.IsType<AboutActivity>(Host.CurrentActivity);
        Assert.Equal("Version " + Manifest("versionName"), App.View<TextView>("_lblAppVersion").Text);
        App.Tap("_lblVisitWebSite");
        var intent = Host.StartedIntents.Last();
        Assert.Equal(Android.Content.Intent.ActionView, intent.Action);
        Assert.Equal("https://www.songbook.example/zaldevex/contribute.htm", intent.Data.ToString());
    }

    [Fact]
    public void Settings_OpensFromTheStart_EachSpinnerFilled_WithTheCurrentSettingsSelected()
    {
        App.Start();
        var s = new ZaldevexService(Host.FilesDir).GetSettings();
        App.Tap("_btnSettings");

        // DeviceType's numeric value indexes the three labels, so its members must be 0, 1, 2 in
        // that order.
        var expected = new Dictionary<string, string>
        {
            ["_spinnerFontSize"] = s.SongFontSize.ToString(),
            ["_spinnerContinuationLineIndent"] = s.ContinuationLineIndent.ToString(),
            ["_spinnerExtraCharsPerLine"] = s.ExtraCharactersPerLine.ToString(),
            ["_spinnerDeviceType"] = new[] { "Auto-detect", "Phone", "Tablet" }[(int)s.DeviceType],
            ["_spinnerPhoneStepSize"] = s.StepScrollPercentPhone.ToString(),
            ["_spinnerTabletStepSize"] = s.StepScrollPercentTablet.ToString(),
            ["_spinnerPhoneInitialWait"] = s.ContinuousScrollWaitSecPhone.ToString(),
            ["_spinnerTabletInitialWait"] = s.ContinuousScrollWaitSecTablet.ToString(),
        };
        foreach (var (id, text) in expected)
        {
            var spinner = App.View<Spinner>(id);
            // More than two entries, so an empty or barely filled spinner fails.
            Assert.True(spinner.Adapter.Count > 2, id);
            Assert.Equal(text, ((TextView)spinner.SelectedView).Text);
        }
        Assert.Equal(s.HideChords, App.View<CheckBox>("_checkHideChords").Checked);
    }

    [Fact]
    public void SortDialog_FromTheMenu_ShowsTheSavedSpec_AndAscendingSavesTheChoice()
    {
        App.Start();
        var svc = new ZaldevexService(Host.FilesDir);
        var saved = svc.GetArtistSortSpec();
        // Starts from the opposite of what the test picks, so a saved change shows; restored in
        // finally.
        svc.SetArtistSortSpec(new ArtistSortSpec { SortMode = ArtistSortMode.SongCount, Ascending = false });
        try
        {
            App.Tap("_btnArtists");
            App.Menu("_miSort");
            Assert.True(App.View<RadioButton>("_radioSortBySongCount").Checked);

            App.Tap("_radioSortByName");
            App.Tap("_btnSortAscending");

            // Ascending both saves the spec and closes the dialog.
            Assert.Null(Host.CurrentDialog);
            var spec = svc.GetArtistSortSpec();
            Assert.Equal(ArtistSortMode.Name, spec.SortMode);
            Assert.True(spec.Ascending);
        }
        finally
        {
            svc.SetArtistSortSpec(saved);
        }
    }

    [Fact]
    public void LoadAskedWhileLoading_ShowsAndSaysHangOn()
    {
        App.Start();
        // So the check really fetches and stays busy.
        CatalogTests.ForgetCheckedVersions();
        App.Tap("_btnAbout");
        var check = App.View("_lblCheckAppVersion");
        try
        {
            // Both clicks run in one Host.Run call, so the second arrives while the first load is
            // still going.
            Host.Run(() => { check.PerformClick(); check.PerformClick(); });

            // Exactly one warning, shown and also spoken.
            Assert.Equal(new[] { "Hang on - I'm busy!" }, Host.Toasts);
            Assert.Equal(new[] { "Hang on - I'm busy!" }, Host.Spoken);
            Assert.Equal("en_US", ((ZaldevexActivity)Host.CurrentActivity)._tts.Language?.ToString());
            // The check's label has been replaced once the load finished.
            Assert.Null(Host.FindView("_lblCheckAppVersion"));
        }
        finally
        {
            CatalogTests.ForgetCheckedVersions();
        }
    }

    [Fact]
    public void ClearableEditControl_TypingShowsClear_ClearEmptiesItAndDismisses()
    {
        App.Start();
        ClearableEditControl ctrl = null;
        // Built inside Host.Run with null attributes.
        Host.Run(() => ctrl = new ClearableEditControl(Host.CurrentActivity, null));
        var changes = new List<string>();
        int dismissed = 0;
        ctrl.OnTextChanged += (s, text) => changes.Add(text);
        ctrl.OnDismissed += (s, e) => dismissed++;
        var clear = ctrl.FindViewById<Button>(Host.Id("_btnClear"));
        // Clear stays hidden while the text is empty.
        Assert.False(clear.IsShown);

        Host.Type(ctrl.FindViewById<EditText>(Host.Id("_editCtrl")), "harbor");
        Assert.Equal("harbor", ctrl.Text);
        Assert.Equal("harbor", changes.Last());
        Assert.True(clear.IsShown);

        Host.Tap(clear);
        Assert.Equal("", ctrl.Text);
        Assert.Equal("", changes.Last());
        Assert.False(clear.IsShown);
        // Clearing raises OnDismissed exactly once.
        Assert.Equal(1, dismissed);
    }

    [Fact]
    public void CrashInUiWork_WritesAnErrorLogInTheExternalFolder_AndToastsItsName()
    {
        App.Start();
        var marker = "crash " + Guid.NewGuid().ToString("N");

        // An exception thrown in UI work.
        Host.Run(() => throw new InvalidOperationException(marker));

        var folder = Host.Application.GetExternalFilesDir(null).Path;
        // Picks the one log holding this marker, so logs left by other runs don't matter; it is
        // deleted afterwards.
        var log = Directory.GetFiles(folder, "ZaldevexError_*.txt").Single(f => File.ReadAllText(f).Contains(marker));
        try
        {
            Assert.Contains(Host.Toasts, t => t.Contains(log));
        }
        finally
        {
            File.Delete(log);
        }
    }
}
