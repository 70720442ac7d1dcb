/*
 * Enumerations shared by the screens for line layout, font sizes, device kind, sort keys and
 * activity request codes.
 */
namespace Zaldevex
{
    enum LineType
    {
        Chords,
        Words,
        ChordsAndWords
    }

    /// <summary>
    /// PartControl indents MiddleSplit and LastSplit lines by the continuation indent.
    /// </summary>
    enum LineContinuationMode
    {
        Standalone,
        FirstSplit,
        MiddleSplit,
        LastSplit
    }

    enum SongFontSize
    {
        Small,
        Medium,
        Large,
        Larger,
        Largest
    }

    enum DeviceType
    {
        AutoDetect,
        Phone,
        Tablet
    }

    enum ArtistSortMode
    {
        Name,
        SongCount
    }

    enum SongSortMode
    {
        Title,
        Artist,
        Duration,
        CustomCapoPosition
    }

    enum SongListSortMode
    {
        Name,
        SongCount,
        Duration
    }

    enum RequestCode
    {
        /// <summary>
        /// Starting at 1 makes AddFavorites 2 and Song 3.
        /// </summary>
        Settings = 1,
        AddFavorites,
        Song
    }
}
