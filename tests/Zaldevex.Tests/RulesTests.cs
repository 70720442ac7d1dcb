/*
 * Unit tests for the song rules: transposing chords, turning song text into named parts and lines,
 * wrapping lines to a width, the file-backed database, song keys and text matching, the three list
 * adapters, and reading a song out of a web page. Most tests build small inputs inline and compare
 * them with one compact string made by the local Show, J and Modes helpers, so a failing assertion
 * shows the whole shape at once. The database tests create a fresh file at a per-instance path,
 * write through one Database object and read through a second Open on the same path. This proves
 * the values reached the file and were not only held in memory. xUnit makes a new instance for
 * each test, so Dispose removes that test's file.
 */
using Xunit;

namespace Zaldevex.Tests;

public class RulesTests : IDisposable
{
    /// <summary>
    /// Each test instance takes its own file name from a new Guid in N format, which is 32 hex
    /// digits without dashes, so tests running in parallel never share a database file.
    /// </summary>
    readonly string _db = Path.Combine(Path.GetTempPath(), $"zaldevex-rules-{Guid.NewGuid():N}.dat");

    /// <summary>
    /// File.Delete does not throw when the file is absent, so tests that never create the database
    /// still dispose without error.
    /// </summary>
    public void Dispose() => File.Delete(_db);

    /// <summary>
    /// Separator line placed before each part in the stored song text; ExtractSongInfo's expected
    /// output and SongFile both contain it, so it must match what the parser writes character for
    /// character.
    /// </summary>
    const string Sep = "########################################";
    /// <summary>
    /// Joins any sequence with commas and no spaces; the expected strings in the assertions are
    /// written in this form.
    /// </summary>
    static string J<T>(IEnumerable<T> items) => string.Join(",", items);

    /// <summary>
    /// Each case moves the root by the given number of semitones around the twelve notes and leaves
    /// the suffix as typed. For example, G up 6 goes G#, A, A#, B, C, C#, and D down 5 goes C#, C,
    /// B, A#, A. A natural root moved onto a black key is spelled as a sharp, so A down one gives
    /// G#, while a flat root such as Db or Bb counts steps from its own pitch.
    /// </summary>
    [Theory]
    [InlineData("C", 1, "C#"), InlineData("G", 6, "C#"), InlineData("D", -5, "A")]
    [InlineData("B", 1, "C"), InlineData("C", -1, "B")]                 // wrap past B and C
    [InlineData("A#", 3, "C#"), InlineData("Bb", 2, "C"), InlineData("Db", -2, "B")] // sharps stay sharps, flats flats
    [InlineData("F#m7", 2, "G#m7"), InlineData("Gsus4", -2, "Fsus4"), InlineData("Cmaj7", 2, "Dmaj7")] // types kept
    [InlineData("Bdim7", 1, "Cdim7"), InlineData("A7sus4", -1, "G#7sus4")]
    [InlineData("N.C.", 2, "N.C.")]                                     // not a chord: left as it is
    public void ChordTransposer_MovesTheRootAroundTheOctave_AndKeepsTheChordType(string chord, int notes, string expected)
    {
        Assert.Equal(expected, ChordTransposer.Transpose(chord, notes));
    }

    [Fact]
    public void Transpose_ChangesOnlyChordLines_KeepsColumns_AndTransposesBothSidesOfASlash()
    {
        // Lines carry a prefix per kind: c: for chords, w: for words, p: for part headings and #
        // for header fields. The last, unprefixed line shows that Transpose also rewrites a bare
        // line as a words line.
        var lines = new List<string> { "# Capo: 2", "p: [Verse]", "", "c: D/F#    G     A", "w: Down by the river", "c:   Em   B7", "Plain words" };

        // Transpose edits the passed list in place; the assertion below compares that same list
        // object afterwards.
        SongParser.Transpose(lines, 2);

        // Em to F#m grows by one character, so the gap before the next chord shrinks from three
        // spaces to two and C#7 still starts in B7's column. Headers, headings, empty lines and
        // word lines come through unchanged.
        Assert.Equal(new[]
        {
            "# Capo: 2", "p: [Verse]", "",
            "c: E/G#    A     B",      // slash chord: both notes, columns kept
            "w: Down by the river",
            "c:   F#m  C#7",           // leading indent kept; a longer chord keeps the next one's column
            "w: Plain words",
        }, lines);

        // Trace: C at column 0 becomes C#, which still leaves two spaces, so G# starts at G's
        // column 4. G# then ends at column 5, which leaves no gap before Am's column 6, so A#m
        // moves to column 7 after a single space.
        var sharps = new List<string> { "c: C   G Am" };
        SongParser.Transpose(sharps, 1);
        Assert.Equal("c: C#  G# A#m", sharps[0]);   // columns kept where there is room, else one space
    }

    [Fact]
    public void Transpose_WithoutChordLines_FailsAndLeavesTheLines()
    {
        // No line starts with c:, so there is nothing to transpose. The test checks that Transpose
        // throws and that the list, including the unprefixed last line, keeps its original
        // contents.
        var lines = new List<string> { "# Url: x", "p: [Intro]", "w: only words", "more words" };
        // ToList makes a separate copy, so any in-place change to lines would show as a
        // difference.
        var before = lines.ToList();

        var e = Assert.ThrowsAny<Exception>(() => SongParser.Transpose(lines, 3));

        // StartsWith leaves room for more text after this fixed sentence in the exception message.
        Assert.StartsWith("No chord lines detected.", e.Message);
        Assert.Equal(before, lines);
    }

    /// <summary>
    /// Covers three patterns. Two chord lines in a row, where only the second pairs with the words
    /// after it. Words with no chords above them. Chord lines with nothing after them at the end of
    /// a part or of the whole text. The leading separator and the empty line produce no lines.
    /// </summary>
    static readonly string[] PartLines =
    {
        Sep, "p: [Intro]", "c: G   D", "c: Em  C", "w: words one", "",
        "p: [Verse 1]", "w: plain words", "c: A   E", "w: sing it", "c: D",
        "p: [Chorus]", "c: G",
    };

    /// <summary>
    /// Renders a line as its kind plus its text, so whole parts compare as one string. Any kind
    /// other than Chords or Words is shown as a pair, with chords and words split by a bar.
    /// </summary>
    static string Show(Line l) => l.Type switch
    {
        LineType.Chords => "C:" + l.Chords,
        LineType.Words => "W:" + l.Words,
        _ => "CW:" + l.Chords + "|" + l.Words,
    };

    /// <summary>
    /// Parts become Name:line,line joined by semicolons, so part names, their order and each part's
    /// line order are checked together.
    /// </summary>
    static string Show(IEnumerable<Part> parts) => string.Join(";", parts.Select(p => p.Name + ":" + J(p.Lines.Select(Show))));

    /// <summary>
    /// Lists the continuation mode of every line, which tells whole lines apart from pieces
    /// produced by wrapping.
    /// </summary>
    static string Modes(IEnumerable<Line> lines) => J(lines.Select(l => l.ContinuationMode));

    [Fact]
    public void CreateParts_NamesPartsInUpperCase_PairsChordsWithTheNextWords_AndKeepsTrailingChords()
    {
        // After the lines come the hide-chords flag, a wrap width and a continuation indent. With
        // width 0 no line is split, as the DoesNotContain check confirms.
        var parts = Part.CreateParts(PartLines, false, 0, 2);

        // A paired chords and words line is padded to a common length. Em  C has 5 characters and
        // is padded to 9 to match words one, and A   E gets two spaces to match sing it, which is
        // where the trailing spaces come from.
        Assert.Equal("[INTRO]:C:G   D,CW:Em  C    |words one;[VERSE 1]:W:plain words,CW:A   E  |sing it,C:D;[CHORUS]:C:G", Show(parts));
        Assert.DoesNotContain("Split", Modes(parts.SelectMany(p => p.Lines)));
        // words before any part heading go into a part without a name
        Assert.Equal(":CW:C    |la la", Show(Part.CreateParts(new[] { "c: C", "w: la la" }, false, 0, 2)));
    }

    [Fact]
    public void CreateParts_HidingChords_DropsChordLinesAndKeepsTheWords()
    {
        var parts = Part.CreateParts(PartLines, true, 0, 2);

        // With chords hidden, a part that held only chord lines is still returned but has no
        // lines, as [CHORUS]: with nothing after the colon shows.
        Assert.Equal("[INTRO]:W:words one;[VERSE 1]:W:plain words,W:sing it;[CHORUS]:", Show(parts));
    }

    [Fact]
    public void Wrap_SplitsAtSpaces_MarksFirstMiddleLast_AndLaterLinesFitWidthLessIndent()
    {
        // The first piece may use the full width of 12. Later pieces get only 10, because the
        // indent is taken off for continuation lines.
        const int width = 12, indent = 2;
        var text = "aaaa bbbb cccc dddddd";

        // Trace: aaaa bbbb cccc is 14 characters, too wide, so the first piece ends after bbbb.
        // The rest, cccc dddddd, is 11 characters, over 10, so it splits again. Each split keeps
        // the space on the earlier piece, so no character is lost.
        var pieces = Line.CreateWordsLine(text).Wrap(width, indent).ToList();

        Assert.Equal("W:aaaa bbbb ,W:cccc ,W:dddddd", J(pieces.Select(Show)));
        Assert.Equal("FirstSplit,MiddleSplit,LastSplit", Modes(pieces));
        Assert.All(pieces.Skip(1), p => Assert.True(p.Words.TrimEnd().Length <= width - indent, $"'{p.Words}' too wide"));
        // A chords-only line splits the same way at a space. The space right after Em ends the
        // first piece, and the remaining three spaces open the second piece, so C and G keep their
        // offsets within the text.
        Assert.Equal("C:G    D    Em ,C:   C    G", J(Line.CreateChordsLine("G    D    Em    C    G").Wrap(width, indent).Select(Show)));
    }

    [Fact]
    public void Wrap_ChordsAndWords_KeepsEachChordOverItsWord_AndOnlyStandaloneLinesWrap()
    {
        const int width = 16, indent = 2;
        var words = "walking down the long road home tonight";
        // The columns line up: G at 0 is over walking, C at 13 over the, D at 27 over home, and Em
        // at 32 over tonight.
        var chords = "G            C             D    Em";
        var line = Line.CreateChordsWordsLine(chords, words);

        // Trace: walking down the is 16 characters and fills the first 16-wide piece. long road
        // home is 14 and fills a 14-wide continuation, and tonight is what remains. The chords are
        // cut at the same character positions, so D moves from column 27 to column 10 of the
        // second piece, where home starts.
        var pieces = line.Wrap(width, indent).ToList();

        Assert.Equal("FirstSplit,MiddleSplit,LastSplit", Modes(pieces));
        Assert.All(pieces, p => Assert.Equal(p.Chords.Length, p.Words.Length));
        // Compared with line.Chords rather than the chords string: since every piece has equal
        // lengths and the words rejoin to all 39 characters, the 34-character chords must have
        // been padded to 39 when the line was built.
        Assert.Equal(line.Chords, string.Concat(pieces.Select(p => p.Chords)));
        Assert.Equal(words, string.Concat(pieces.Select(p => p.Words)));
        Assert.All(pieces.Skip(1), p => Assert.True(p.Words.TrimEnd().Length <= width - indent));
        Assert.Equal(pieces[1].Words.IndexOf("home"), pieces[1].Chords.IndexOf('D'));
        Assert.Equal(pieces[2].Words.IndexOf("tonight"), pieces[2].Chords.IndexOf("Em"));

        // a rest that would fit the first line's width but not a continuation's is split again
        var tight = Line.CreateChordsWordsLine("A    B    C    D", "aaaa bbbb cccc dddddd").Wrap(12, 2).ToList();
        // cccc dddddd is 11 characters, within 12 but over the 10 a continuation allows, so it is
        // cut again. The final D is padded to six characters to sit over dddddd.
        Assert.Equal("A    B    ,C    ,D     ", J(tight.Select(p => p.Chords)));
        Assert.Equal("aaaa bbbb ,cccc ,dddddd", J(tight.Select(p => p.Words)));

        // A piece already produced by wrapping is refused; only a Standalone line may be split.
        var e = Assert.ThrowsAny<Exception>(() => pieces[1].Wrap(width, indent).ToList());
        Assert.Equal("Can only wrap standalone lines.", e.Message);

        // through CreateParts: only lines longer than the wrap width are split
        var part = Part.CreateParts(new[] { "p: [V]", "c: " + chords, "w: " + words, "w: short" }, false, width, indent).Single();
        // The 39-character words line is longer than 16 and becomes three pieces, while w: short
        // stays whole. The c: line is absorbed into the pair and yields no line of its own.
        Assert.Equal("FirstSplit,MiddleSplit,LastSplit,Standalone", Modes(part.Lines));
    }

    static Song NewSong(string title, string artist, int duration, int transposition = 0, int capo = 0)
    {
        // Songs built here carry Guid.Empty as their member id. Transposition and capo are set
        // through the same SongAttributes type that the database returns per song.
        var song = new Song(title, artist, duration, Guid.Empty);
        song.SetUserProperties(new SongAttributes { Transposition = transposition, CustomCapoPosition = capo });
        return song;
    }

    /// <summary>
    /// The tuning value contains a comma, so the parser has to keep everything after the field name
    /// and not stop at the first comma. The header lines come before the separator and must not end
    /// up inside any part.
    /// </summary>
    const string SongFile =
        "# Url: https://x/s\r\n# Tuning: Drop D, D A D G B E\r\n# Capo: 3\r\n\r\n" +
        Sep + "\r\np: [Verse]\r\n\r\nc: G     D/F#\r\nw: Harbor lights are on\r\n";

    [Fact]
    public void SongData_ReadsUrlTuningAndCapo_KeepsThemOutOfTheParts_AndTransposesWhenAsked()
    {
        // The arguments after the text mirror CreateParts: hide chords, wrap width and
        // continuation indent.
        var plain = new SongData(NewSong("T", "A", 0), SongFile, false, 0, 2);

        Assert.Equal(("https://x/s", "Drop D, D A D G B E", "3"), (plain.Url, plain.Tuning, plain.Capo));
        Assert.DoesNotContain("# ", plain.RawData);
        // The # header lines are stripped from RawData. The pair is padded to 20, the length of
        // its words line.
        Assert.Equal("[VERSE]:CW:" + "G     D/F#".PadRight(20) + "|Harbor lights are on", Show(plain.Parts));

        var up = new SongData(NewSong("T", "A", 0, transposition: 2), SongFile, false, 0, 2);
        // A transposition of 2 rewrites the chord line both in RawData and in the parts, but
        // leaves the capo header as stored.
        Assert.Equal("3", up.Capo);
        Assert.Contains("c: A     E/G#", up.RawData);
        Assert.Equal("A     E/G#", up.Parts.Single().Lines.Single().Chords.TrimEnd());

        // a song without chords shows as it is when not transposed
        Assert.Equal("[V]:W:la", Show(new SongData(NewSong("T", "A", 0), "p: [V]\r\nw: la", false, 0, 2).Parts));
    }

    /// <summary>
    /// These flatten every stored field into one space-separated string, so a single equality shows
    /// which value failed to round-trip.
    /// </summary>
    static string Show(Settings s) => $"{s.ShowSongDurations} {s.HideChords} {s.SongFontSize} {s.ContinuationLineIndent} {s.ExtraCharactersPerLine} " +
        $"{s.DeviceType} {s.StepScrollPercentPhone} {s.StepScrollPercentTablet} {s.ContinuousScrollWaitSecPhone} {s.ContinuousScrollWaitSecTablet}";
    static string Show(SongAttributes a) => $"{a.IsFavorite} {a.Transposition} {a.CustomCapoPosition} {a.UseSteppedScrolling} {a.StepByStepSpeed} {a.ContinuousSpeed}";

    [Fact]
    public void Database_WritesAndReadsBack_SettingsSortsAttributesCatalogVersionAndSongLists()
    {
        // Create writes a new database file at the per-test path; Open returns an object that
        // reads and writes it.
        Database.Create(_db);
        var db = Database.Open(_db);

        var settings = db.GetSettings();
        settings.ShowSongDurations = true; settings.HideChords = true; settings.SongFontSize = SongFontSize.Larger;
        settings.ContinuationLineIndent = 4; settings.ExtraCharactersPerLine = -2; settings.DeviceType = DeviceType.Tablet;
        settings.StepScrollPercentPhone = 33; settings.StepScrollPercentTablet = 21;
        settings.ContinuousScrollWaitSecPhone = 12; settings.ContinuousScrollWaitSecTablet = 45;
        db.SetSettings(settings);
        db.SetSongSortSpec(new() { SortMode = SongSortMode.Duration, Ascending = false });
        db.SetArtistSortSpec(new() { SortMode = ArtistSortMode.SongCount, Ascending = false });
        db.SetSongListSortSpec(new() { SortMode = SongListSortMode.Duration, Ascending = false });
        db.SetCatalogVersion(new CatalogVersion(7, new DateTime(2024, 5, 6)));

        var fav = NewSong("Harbor Lights", "The Keepers", 215);
        db.SetFavorite(fav, true); db.SetSongTransposition(fav, -3); db.SetSongCustomCapoPosition(fav, 4);
        // SetSongSpeed's flag picks which speed to set: true sets StepByStepSpeed and false sets
        // ContinuousSpeed, as the read-back values 70 and 20 show.
        db.SetSongScrollMode(fav, false); db.SetSongSpeed(fav, true, 70); db.SetSongSpeed(fav, false, 20);

        var list = db.CreateSongList("Gig");
        // AddSongsToSongList reports success with true. The songs go in with Guid.Empty member
        // ids, and the database assigns real ones, which the last assertion checks.
        Assert.True(db.AddSongsToSongList(list.Id, new[] { ("B", "X", 10), ("A", "Y", 20), ("C", "Z", 30) }.Select(t => new SongInfo(t.Item1, t.Item2, t.Item3, Guid.Empty))));
        var ids = db.GetSongsInSongList(list.Id).Select(s => s.Info.SongListMemberId).ToList();

        // Every assertion from here reads through this second instance, so a value kept only in
        // the first object's memory would fail.
        var again = Database.Open(_db);

        Assert.Equal("True True Larger 4 -2 Tablet 33 21 12 45", Show(again.GetSettings()));
        var (ss, ars, sls) = (again.GetSongSortSpec(), again.GetArtistSortSpec(), again.GetSongListSortSpec());
        Assert.Equal("Duration False SongCount False Duration False", $"{ss.SortMode} {ss.Ascending} {ars.SortMode} {ars.Ascending} {sls.SortMode} {sls.Ascending}");
        var cv = again.GetCatalogVersion();
        Assert.Equal((7, new DateTime(2024, 5, 6)), (cv.VersionNumber, cv.PublishedDate));
        Assert.Equal("True -3 4 False 70 20", Show(again.GetSongAttributes(fav)));
        Assert.Equal("Harbor Lights|The Keepers|215", J(again.GetFavorites().Select(f => $"{f.Info.Title}|{f.Info.Artist}|{f.Info.Duration}")));
        // A song that was never written still gets attributes back: not a favorite, no
        // transposition or capo, stepped scrolling, and speeds of 90 and 50.
        Assert.Equal("False 0 0 True 90 50", Show(again.GetSongAttributes(NewSong("New", "Song", 1))));   // defaults

        var info = again.GetSongLists().Single();
        // The list's count and duration add up its members: three songs of 10, 20 and 30 seconds
        // give 60.
        Assert.Equal((list.Id, "Gig", 3, 60), (info.Id, info.Name, info.SongCount, info.Duration));
        var read = again.GetSongsInSongList(list.Id).ToList();
        // Songs come back in the order they were added, not sorted by title, and with the same
        // member ids as before the reopen.
        Assert.Equal("B X,A Y,C Z", J(read.Select(s => $"{s.Info.Title} {s.Info.Artist}")));
        Assert.Equal(ids, read.Select(s => s.Info.SongListMemberId));
        Assert.DoesNotContain(Guid.Empty, ids);
    }

    [Fact]
    public void Database_SongListRules_NamesRenameDuplicateSwapRemoveDelete()
    {
        Database.Create(_db);
        var db = Database.Open(_db);
        // Lists member titles in stored order for any Database object, so the same check also runs
        // on the reopened copy.
        string InList(Database d, Guid id) => J(d.GetSongsInSongList(id).Select(s => s.Info.Title));

        // A refused name returns null rather than throwing; a name of only spaces counts as empty.
        Assert.Null(db.CreateSongList("   "));
        var set = db.CreateSongList("  My Set ");
        // Leading and trailing spaces are trimmed from the stored name.
        Assert.Equal("My Set", set.Name);
        Assert.Null(db.CreateSongList("my  set"));   // same name ignoring case and spaces
        Assert.Null(db.CreateSongList("MYSET"));
        var other = db.CreateSongList("Other");

        Assert.NotNull(db.RenameSongList(set.Id, "My set"));  // to its own name: allowed
        Assert.Null(db.RenameSongList(set.Id, "other"));       // to another's name: refused
        Assert.Null(db.RenameSongList(set.Id, " "));
        // A successful rename returns the list's info with the new name.
        Assert.Equal("Rehearsal", db.RenameSongList(set.Id, "Rehearsal").Name);

        db.AddSongsToSongList(set.Id, new[] { "A", "B", "C" }.Select(t => new SongInfo(t, "X", 1, Guid.Empty)));
        // Member ids are read back after adding, because the songs were passed in with Guid.Empty.
        var members = db.GetSongsInSongList(set.Id).Select(s => s.Info.SongListMemberId).ToList();

        // Duplicating follows the create rules, checked against every existing list; the copy
        // keeps the source's song order.
        Assert.Null(db.DuplicateSongList(set.Id, "OTHER"));
        Assert.Null(db.DuplicateSongList(set.Id, ""));
        var copy = db.DuplicateSongList(set.Id, "Copy");
        Assert.Equal(3, copy.SongCount);
        Assert.Equal("A,B,C", InList(db, copy.Id));
        var copied = db.GetSongsInSongList(copy.Id).Select(s => s.Info.SongListMemberId).ToList();
        Assert.Empty(copied.Intersect(members));         // new member ids, each its own
        Assert.Equal(3, copied.Distinct().Count());

        // Swapping takes member ids, not positions, and changes only this list; the copy made
        // above is not affected.
        Assert.True(db.SwapSongPositions(set.Id, members[0], members[2]));
        Assert.Equal("C,B,A", InList(db, set.Id));
        Assert.Equal("A,B,C", InList(db, copy.Id));

        // RemoveSongsFromSongList returns the removed songs' info, here the one member that held
        // B.
        var removed = db.RemoveSongsFromSongList(set.Id, new[] { members[1] });
        Assert.Equal("B", removed.Single().Title);
        Assert.Equal("C,A", InList(db, set.Id));

        db.DeleteSongLists(new[] { copy.Id, other.Id });

        var again = Database.Open(_db);
        Assert.Equal("Rehearsal", J(again.GetSongLists().Select(l => l.Name)));
        Assert.Equal("C,A", InList(again, set.Id));
        // Asking for the songs of a deleted list gives an empty sequence, not an error.
        Assert.Empty(again.GetSongsInSongList(copy.Id));
    }

    [Fact]
    public void SongFromFileEntry_AndSongInfoKeys_ReadTitleArtistDuration()
    {
        // FromFileEntry splits on the bar and trims each field. A missing duration becomes 0, and
        // text without a bar gives null.
        var song = Song.FromFileEntry(" Miller's Road | The Keepers | 198 ").Info;
        Assert.Equal(("Miller's Road", "The Keepers", 198, Guid.Empty), (song.Title, song.Artist, song.Duration, song.SongListMemberId));
        Assert.Equal(0, Song.FromFileEntry("Title|Artist").Info.Duration);
        Assert.Null(Song.FromFileEntry("no separator here"));

        // ToKey drops the member id, which comes back as Guid.Empty, but keeps the duration, so
        // the same title and artist with another duration give a different key. Text in other
        // formats does not parse and gives null.
        var key = new SongInfo("Paper", "Keepers", 187, Guid.NewGuid()).ToKey();
        var back = SongInfo.FromKey(key);
        Assert.Equal(("Paper", "Keepers", 187, Guid.Empty), (back.Title, back.Artist, back.Duration, back.SongListMemberId));
        Assert.NotEqual(key, new SongInfo("Paper", "Keepers", 188, Guid.Empty).ToKey());
        Assert.Null(SongInfo.FromKey("Keepers - Paper"));
        Assert.Null(SongInfo.FromKey("a\tb"));
    }

    [Fact]
    public void MatchesTitleAndArtist_IgnoreCaseApostrophesAndDoubleSpaces()
    {
        var info = new SongInfo("Miller's Road", "Guns N' Lanterns", 0, Guid.Empty);

        // Apostrophes are ignored, runs of spaces are collapsed and outer spaces are trimmed on
        // the search text, and the comparison is a case-insensitive substring test. So millers and
        // ller both match, and null, empty or blank text matches any title. millers  roads fails
        // only because roads is not in the title.
        foreach (var text in new[] { "millers", "MILLER'S  ROAD", "  road ", "", "   ", null, "ller" })
            Assert.True(info.MatchesTitle(text), text);
        Assert.False(info.MatchesTitle("river"));
        Assert.False(info.MatchesTitle("millers  roads"));

        // guns n lanterns matches because dropping the apostrophe leaves single spaces between the
        // words.
        foreach (var text in new[] { "guns n lanterns", "guns  n'  lanterns", "LANTERN", null, " " })
            Assert.True(info.MatchesArtist(text), text);
        Assert.False(info.MatchesArtist("roses"));
    }

    /// <summary>
    /// Two artists have two songs each, Anchor and Paper share the duration 187, and three songs
    /// have capo 0, so every sort below has ties to break.
    /// </summary>
    static List<Song> Catalog() => new()
    {
        NewSong("Harbor", "The Keepers", 215), NewSong("Paper", "The Keepers", 187, capo: 3), NewSong("Salt", "Mara", 263),
        NewSong("Lantern", "Mara", 100, capo: 1), NewSong("Anchor", "Copper", 187),
    };

    static string Titles(SongsAdapter a) => J(Enumerable.Range(0, a.ItemCount).Select(i => a.GetSongByPosition(i).Info.Title));

    static string Sorted(SongsAdapter a, SongSortMode mode, bool ascending) { a.ApplySort(new() { SortMode = mode, Ascending = ascending }); return Titles(a); }

    [Fact]
    public void SongsAdapter_FiltersByTitleThenArtist_AndSorts()
    {
        // The default spec sorts by title ascending.
        var adapter = new SongsAdapter(null, Catalog(), new SongSortSpec(), false);
        Assert.Equal("Anchor,Harbor,Lantern,Paper,Salt", Titles(adapter));

        adapter.ApplyFilter("AR");                      // titles match: artists are not looked at
        Assert.Equal("Harbor", Titles(adapter));
        adapter.ApplyFilter("keep");                    // no title matches: fall back to artist
        Assert.Equal("Harbor,Paper", Titles(adapter));
        adapter.ApplyFilter("nothing");
        Assert.Equal("", Titles(adapter));
        // A filtered view does not allow reordering; clearing the filter with null allows it
        // again.
        Assert.False(adapter.AllowReordering);
        adapter.ApplyFilter(null);
        Assert.True(adapter.AllowReordering);

        Assert.Equal("Salt,Paper,Lantern,Harbor,Anchor", Sorted(adapter, SongSortMode.Title, false));
        // Ties fall back to title ascending in either direction: Anchor comes before Paper in both
        // duration sorts. In the capo sorts, songs with capo 0 stay at the end, after 1 then 3
        // ascending and after 3 then 1 descending.
        Assert.Equal("Anchor,Lantern,Salt,Harbor,Paper", Sorted(adapter, SongSortMode.Artist, true));
        Assert.Equal("Lantern,Anchor,Paper,Harbor,Salt", Sorted(adapter, SongSortMode.Duration, true));
        Assert.Equal("Salt,Harbor,Anchor,Paper,Lantern", Sorted(adapter, SongSortMode.Duration, false));
        Assert.Equal("Lantern,Paper,Anchor,Harbor,Salt", Sorted(adapter, SongSortMode.CustomCapoPosition, true));
        Assert.Equal("Paper,Lantern,Anchor,Harbor,Salt", Sorted(adapter, SongSortMode.CustomCapoPosition, false));
    }

    [Fact]
    public void SongsAdapter_AllSelected_OnlyWhenSelectionIsAllowedAndEveryShownSongIsSelected()
    {
        var adapter = new SongsAdapter(null, Catalog(), new SongSortSpec(), false);

        adapter.SelectAll(true);
        Assert.False(adapter.AreAllSelected());         // selection not allowed
        adapter.AllowSelection(true);
        Assert.False(adapter.AreAnySelected());         // allowing selection clears it
        // Turning selection on also turns reordering off.
        Assert.False(adapter.AllowReordering);
        adapter.ApplyFilter("keep");
        adapter.SelectAll(true);
        Assert.True(adapter.AreAllSelected());          // all the shown songs
        adapter.ApplyFilter(null);
        // Selection belongs to each song and survives filter changes. The two songs chosen while
        // filtered stay selected, but once every song shows again they are no longer all of them.
        Assert.False(adapter.AreAllSelected());
        // Order sorts the titles, so the check does not depend on the order the selection comes
        // back in.
        Assert.Equal("Harbor,Paper", J(adapter.GetSelectedSongs().Select(s => s.Song.Info.Title).Order()));
        adapter.ApplyFilter("nothing");
        Assert.False(adapter.AreAllSelected());         // nothing shown
    }

    [Fact]
    public void ArtistsAdapter_FiltersByName_AndSortsByNameOrSongCount()
    {
        // Two artists share the count 4, so the song-count sorts show the tie rule: name ascending
        // in both directions.
        var adapter = new ArtistsAdapter(null, new[] { new Artist("The Keepers", 4), new Artist("Mara Quill", 2), new Artist("Copper", 4), new Artist("North", 1) }, new ArtistSortSpec());
        string Names() => J(Enumerable.Range(0, adapter.ItemCount).Select(i => adapter.GetArtist(i).Name));
        string Sorted(ArtistSortMode mode, bool ascending) { adapter.ApplySort(new() { SortMode = mode, Ascending = ascending }); return Names(); }

        Assert.Equal("Copper,Mara Quill,North,The Keepers", Sorted(ArtistSortMode.Name, true));
        // The filter text is trimmed, its double spaces collapsed and its case ignored; per below
        // matches inside a name, not only at its start.
        adapter.ApplyFilter("  mara   QUILL ");
        Assert.Equal("Mara Quill", Sorted(ArtistSortMode.Name, true));
        adapter.ApplyFilter("per");
        Assert.Equal("Copper,The Keepers", Sorted(ArtistSortMode.Name, true));
        adapter.ApplyFilter("");
        Assert.Equal("The Keepers,North,Mara Quill,Copper", Sorted(ArtistSortMode.Name, false));
        Assert.Equal("North,Mara Quill,Copper,The Keepers", Sorted(ArtistSortMode.SongCount, true));
        Assert.Equal("Copper,The Keepers,Mara Quill,North", Sorted(ArtistSortMode.SongCount, false));
    }

    [Fact]
    public void SongListsAdapter_FiltersSorts_AndKeepsSelectionWhenContentsAreReplaced()
    {
        SongListInfo L(string name, int count, int duration) => new() { Id = Guid.NewGuid(), Name = name, SongCount = count, Duration = duration };
        var lists = new[] { L("Sunday Set", 5, 900), L("Acoustic", 8, 600), L("Gig Night", 2, 1200) };
        var adapter = new SongListsAdapter(null, lists, new SongListSortSpec());
        // Rows are read through the indexer and cast to the view model, unlike the song adapter's
        // GetSongByPosition.
        SongListViewModel At(int i) => (SongListViewModel)adapter[i];
        string Names() => J(Enumerable.Range(0, adapter.Count).Select(i => At(i).SongList.Name));
        string Sorted(SongListSortMode mode, bool ascending) { adapter.ApplySort(new() { SortMode = mode, Ascending = ascending }); return Names(); }

        Assert.Equal("Acoustic,Gig Night,Sunday Set", Names());
        adapter.ApplyFilter(" night ");
        Assert.Equal("Gig Night", Names());
        adapter.ApplyFilter("SUNDAY  SET");
        Assert.Equal("Sunday Set", Names());
        adapter.ApplyFilter(null);
        Assert.Equal("Sunday Set,Gig Night,Acoustic", Sorted(SongListSortMode.Name, false));
        // With counts 5, 8, 2 and durations 900, 600, 1200, ascending count and descending
        // duration give the same order.
        Assert.Equal("Gig Night,Sunday Set,Acoustic", Sorted(SongListSortMode.SongCount, true));
        Assert.Equal("Gig Night,Sunday Set,Acoustic", Sorted(SongListSortMode.Duration, false));
        Assert.Equal("Acoustic,Sunday Set,Gig Night", Sorted(SongListSortMode.Duration, true));

        adapter.AllowSelection(true);
        At(2).Selected = true;   // Gig Night
        // ReplaceContents matches old and new lists by Id, not by name. The selected list keeps
        // its selection though every name changed, and the added list takes on the adapter's
        // selection mode.
        adapter.ReplaceContents(lists.Select(l => { var c = l.Clone(); c.Name += " (edited)"; return c; }).Append(L("New", 0, 0)));

        Assert.Equal(4, adapter.Count);
        Assert.Equal("Gig Night (edited)", J(adapter.GetSelectedSongLists().Select(s => s.SongList.Name)));
        Assert.True(At(3).AllowSelection);
    }

    [Fact]
    public void ExtractSongInfo_ReadsTitleArtistCapoTuning_AndMarksPartsChordsAndWords()
    {
        // Title and artist come from the script calls and the rest from the JSON. In the tab
        // content, [ch] tags mark chords, escaped quotes and slashes are unescaped, bracketed
        // headings become parts, and spaces around headings and at line ends are trimmed.
        var page =
            "<html><script>tag.setTargeting('song', \"Harbor Lights\");tag.setTargeting('artist', \"The Keepers\");</script>" +
            "{\"url\":\"harbor-lights\",\"tuning\":{\"name\":\"Drop D\",\"value\":\"D A D G B E\"},\"meta\":{\"capo\":2}}," +
            "\"wiki_tab\":{\"content\":\"[Verse 1]\\r\\n[ch]G[/ch]     [ch]D\\/F#[/ch]\\r\\nHarbor lights are \\\"on\\\"  \\r\\n\\r\\n" +
            "  [Chorus]  \\r\\n[ch]Em[/ch]  [ch]C[/ch]\\r\\nHome again\",\"revision_id\":1}</html>";
        // The stale entry shows that ExtractSongInfo clears the list before filling it.
        var lines = new List<string> { "left over" };

        SongParser.ExtractSongInfo("https://x/h", page, out var artist, out var title, lines);

        Assert.Equal(("Harbor Lights", "The Keepers"), (title, artist));
        // Header order here is Url, Capo, Tuning, and the tuning name and value are joined by a
        // comma and a space. Each part is written as a separator, a p: heading and an empty line.
        Assert.Equal(new[]
        {
            "# Url: https://x/h", "# Capo: 2", "# Tuning: Drop D, D A D G B E",
            "", Sep, "p: [Verse 1]", "", "c: G     D/F#", "w: Harbor lights are \"on\"",
            "", Sep, "p: [Chorus]", "", "c: Em  C", "w: Home again",
        }, lines);

        // a page without title, capo, tuning or tab gives just the address
        SongParser.ExtractSongInfo("u", "<html>nothing</html>", out artist, out title, lines);
        // Missing fields leave title and artist null, and only the Url header is written.
        Assert.Equal((null, null, "# Url: u"), (title, artist, J(lines)));
    }
}
