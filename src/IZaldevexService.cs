/*
 * The interface pairs each method named with Async with the event of the same name ending in
 * Completed, which delivers its result in a ZaldevexServiceResponse. These methods return nothing,
 * so a caller subscribes to the event before calling. The other methods return their results
 * directly.
 */
using Android.Content;

using YouTubeSearch;

namespace Zaldevex;

/// <summary>
/// The Zaldevex functions that the screens call through the service's sender.
/// </summary>
internal interface IZaldevexService
{
    event EventHandler<ZaldevexServiceResponse<List<PartControl>>>? CreatePartControlsCompleted;
    event EventHandler<ZaldevexServiceResponse<List<Song>>>? GetAllSongsCompleted;
    event EventHandler<ZaldevexServiceResponse<List<Artist>>>? GetArtistsCompleted;
    event EventHandler<ZaldevexServiceResponse<AppVersion>>? GetLatestAppVersionCompleted;
    event EventHandler<ZaldevexServiceResponse<CatalogVersion>>? GetLatestCatalogVersionCompleted;
    event EventHandler<ZaldevexServiceResponse<SongData>>? GetSongDataCompleted;
    event EventHandler<ZaldevexServiceResponse<List<Song>>>? GetSongsInSongListCompleted;
    event EventHandler<ZaldevexServiceResponse<List<Song>>>? GetUnfavoritedSongsCompleted;
    event EventHandler<ZaldevexServiceResponse<List<VideoInformation>>>? SearchYouTubeCompleted;

    void AddToFavorites(IEnumerable<Song> songs);
    /// <summary>
    /// The parameters match PartControl.Update, which applies fontSize in sp and uses the indent,
    /// in pixels, as left padding.
    /// </summary>
    void CreatePartControlsAsync(Context context, float fontSize, int continuationLineIndentPixels, IEnumerable<Part> parts);
    void DeleteSongLists(IEnumerable<Guid> songListIds);
    ArtistSortSpec GetArtistSortSpec();
    CatalogVersion GetCatalogVersion();
    Settings GetSettings();
    void GetSongDataAsync(Song song, int charactersPerLine, bool reload);
    SongSortSpec GetSongSortSpec();
    void GetSongsInSongListAsync(Guid songListId);
    IEnumerable<SongInfo> RemoveSongsFromSongList(Guid songListId, IEnumerable<Guid> songIds);
    void SetFavorite(Song song, bool isFavorite);
    void SetSettings(Settings settings);
    /// <summary>
    /// The song header sends 0 for no capo, or a position from 1 to 11.
    /// </summary>
    void SetSongCustomCapoPosition(Song song, int customCapoPosition);
    void SetSongScrollMode(Song song, bool isStepByStep);
    void SetSongSortSpec(SongSortSpec sortSpec);
    void SetSongSpeed(Song song, bool isStepByStep, int speed);
    /// <summary>
    /// The song header sends a value in semitones from -5 to +6.
    /// </summary>
    void SetSongTransposition(Song song, int transposition);
    bool SongListContainsSongs(Guid songListId);
    bool SwapSongPositions(Guid songListId, Guid id1, Guid id2);
}

