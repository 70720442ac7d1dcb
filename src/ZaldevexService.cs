using Android.Content;

using YouTubeSearch;
using Zaldevex.Utility;
using System.ComponentModel;

namespace Zaldevex;

/// <summary>
/// Performs Zaldevex functions in a background task.
/// </summary>
internal class ZaldevexService : IZaldevexService
{
    /// <summary>
    /// Gets an error message that describes the lack of internet connectivity.
    /// </summary>
    public static string NoInternet { get { return "No internet connection detected."; } }

    /// <summary>
    /// Gets a list of artists.
    /// </summary>
    /// <param name="reload">If True, forces a reload of all artists.</param>
    public void GetArtistsAsync(bool reload)
    {
        // Each call uses its own worker, so overlapping calls run in parallel and their Completed
        // events may arrive in any order.
        var worker = new BackgroundWorker();
        worker.DoWork += (sender, e) =>
        {
            var svcResponse = new ZaldevexServiceResponse<List<Artist>>();
            try
            {
                EnsureInitialized();
                // The keys are exact, case-sensitive artist strings, so "abba" and "ABBA" are
                // counted as two artists. Example: songs by A, A and B give A=2 and B=1.
                var artistCountsByName = new Dictionary<string, int>();
                // .Result blocks this worker thread until the load finishes. A failure inside the
                // task arrives as an AggregateException, so Error and ErrorType describe the
                // wrapper rather than the inner exception.
                foreach (var song in SongStore.GetAll(_dataFolder!, _database!, reload).Result.ToList())
                {
                    if (!artistCountsByName.Keys.Contains(song.Info.Artist))
                    {
                        artistCountsByName.Add(song.Info.Artist, 0);
                    }
                    artistCountsByName[song.Info.Artist]++;
                }
                var artists = new List<Artist>();
                foreach (var artistName in artistCountsByName.Keys)
                {
                    artists.Add(new Artist(artistName, artistCountsByName[artistName]));
                }
                // Sorting uses the default culture-sensitive string comparison.
                artists = artists.OrderBy(p => p.Name).ToList();
                svcResponse.Result = artists;
            }
            catch (Exception ex)
            {
                svcResponse.Success = false;
                // When the device is offline, the real message is replaced by NoInternet, on the
                // assumption that the failure came from lack of connectivity.
                svcResponse.Error = NetworkHelper.IsConnectedToInternet() ? ex.Message : NoInternet;
                svcResponse.ErrorType = ex.GetType().ToString();
            }
            // Assigned on both the success and the failure path, so the cast in RunWorkerCompleted
            // always finds a response object.
            e.Result = svcResponse;
        };
        worker.RunWorkerCompleted += (sender, e) =>
        {
            // Subscribers are read when the work completes, so handlers attached after the call
            // but before completion still receive the result.
            if (GetArtistsCompleted != null)
            {
                GetArtistsCompleted(this, (ZaldevexServiceResponse<List<Artist>>)e.Result!);
            }
        };
        worker.RunWorkerAsync();
    }

    /// <summary>
    /// An event that's fired when the Pause function is complete.
    /// </summary>
    public event EventHandler<ZaldevexServiceResponse<int>>? PauseCompleted;


    /// <summary>
    /// An event that's fired when the SearchYouTube function is complete.
    /// </summary>
    public event EventHandler<ZaldevexServiceResponse<List<VideoInformation>>>? SearchYouTubeCompleted;


    /// <summary>
    /// An event that's fired when the GetLatestAppVersionAsync function is complete.
    /// </summary>
    public event EventHandler<ZaldevexServiceResponse<AppVersion>>? GetLatestAppVersionCompleted;


    /// <summary>
    /// An event that's fired when the GetLatestCatalogVersionAsync function is complete.
    /// </summary>
    public event EventHandler<ZaldevexServiceResponse<CatalogVersion>>? GetLatestCatalogVersionCompleted;



    /// <summary>
    /// An event that's fired when the InitializeAsync function is complete.
    /// </summary>
    public event EventHandler<ZaldevexServiceResponse<object?>>? InitializeCompleted;


    /// <summary>
    /// An event that's fired when the GetArtistsAsync function is complete.
    /// </summary>
    public event EventHandler<ZaldevexServiceResponse<List<Artist>>>? GetArtistsCompleted;


    /// <summary>
    /// An event that's fired when the GetAllSongsAsync function is complete.
    /// </summary>
    public event EventHandler<ZaldevexServiceResponse<List<Song>>>? GetAllSongsCompleted;


    /// <summary>
    /// An event that's fired when the GetSongsByArtistAsync function is complete.
    /// </summary>
    public event EventHandler<ZaldevexServiceResponse<List<Song>>>? GetSongsByArtistCompleted;


    /// <summary>
    /// An event that's fired when the GetSongDataAsync function is complete.
    /// </summary>
    public event EventHandler<ZaldevexServiceResponse<SongData>>? GetSongDataCompleted;


    /// <summary>
    /// An event that's fired when the GetFavoriteSongsAsync function is complete.
    /// </summary>
    public event EventHandler<ZaldevexServiceResponse<List<Song>>>? GetFavoriteSongsCompleted;


    /// <summary>
    /// An event that's fired when the GetUnfavoritedSongsAsync function is complete.
    /// </summary>
    public event EventHandler<ZaldevexServiceResponse<List<Song>>>? GetUnfavoritedSongsCompleted;


    /// <summary>
    /// An event that's fired when the CreatePartControlsAsync function is complete.
    /// </summary>
    public event EventHandler<ZaldevexServiceResponse<List<PartControl>>>? CreatePartControlsCompleted;


    /// <summary>
    /// An event that's fired when the GetSongListsAsync function is complete.
    /// </summary>
    public event EventHandler<ZaldevexServiceResponse<List<SongListInfo>>>? GetSongListsCompleted;


    /// <summary>
    /// An event that's fired when the GetSongsInSongListAsync function is complete.
    /// </summary>
    public event EventHandler<ZaldevexServiceResponse<List<Song>>>? GetSongsInSongListCompleted;


    /// <summary>
    /// A directory where the app's data is stored.
    /// </summary>
    private static string? _dataFolder;


    /// <summary>
    /// Provides access to the Zaldevex database.
    /// </summary>
    private static Database? _database;


    /// <summary>
    /// Creates a new instance of ZaldevexService.
    /// </summary>
    public ZaldevexService(string dataFolder)
    {
        // Only the folder is stored here. The database stays null until InitializeAsync succeeds,
        // so every data call before then fails EnsureInitialized.
        _dataFolder = dataFolder;
    }


    /// <summary>
    /// Ensures that the service has been initialized before it's used.
    /// </summary>
    private void EnsureInitialized()
    {
        // Initialization is judged only by whether the database has been opened. The data folder
        // is not checked.
        if (_database is null)
        {
            // In the synchronous methods this exception reaches the caller. In the *Async methods
            // it becomes a failed response.
            throw new Exception("The Zaldevex service has not been initialized.");
        }
    }


    /// <summary>
    /// Gets the filename of the Zaldevex database file.
    /// </summary>
    private string GetDatabaseFilename()
    {
        // Relies on the data folder passed to the constructor. The file always sits directly
        // inside that folder.
        return Path.Combine(_dataFolder!, "zaldevex.dat");
    }


    /// <summary>
    /// Returns True if any favorites exist.
    /// </summary>
    public bool AnyFavoritesExist()
    {
        EnsureInitialized();
        return _database!.GetFavorites().Any();
    }


    /// <summary>
    /// Gets a list of the user's favorite songs.
    /// </summary>
    public void GetFavoriteSongsAsync()
    {
        var worker = new BackgroundWorker();
        worker.DoWork += (sender, e) =>
        {
            var svcResponse = new ZaldevexServiceResponse<List<Song>>();
            try
            {
                EnsureInitialized();
                // User attributes must be applied before filtering, because IsFavorite is read
                // from the attributes that SetUserProperties fills in.
                var songs = SongStore.GetAll(_dataFolder!, _database!, false).Result.ToList();
                foreach (var song in songs)
                {
                    var attr = _database!.GetSongAttributes(song);
                    song.SetUserProperties(attr);
                }

                // Sorted by title, and by artist among songs with equal titles.
                svcResponse.Result = songs.Where(p => p.Attributes.IsFavorite).OrderBy(p => p.Info.Title).ThenBy(p => p.Info.Artist).ToList();
            }
            catch (Exception ex)
            {
                svcResponse.Success = false;
                svcResponse.Error = NetworkHelper.IsConnectedToInternet() ? ex.Message : NoInternet;
                svcResponse.ErrorType = ex.GetType().ToString();
            }
            e.Result = svcResponse;
        };
        worker.RunWorkerCompleted += (sender, e) =>
        {
            if (GetFavoriteSongsCompleted != null)
            {
                GetFavoriteSongsCompleted(this, (ZaldevexServiceResponse<List<Song>>)e.Result!);
            }
        };
        worker.RunWorkerAsync();
    }


    /// <summary>
    /// Gets a list of songs that are not currently favorites.
    /// </summary>
    public void GetUnfavoritedSongsAsync()
    {
        var worker = new BackgroundWorker();
        worker.DoWork += (sender, e) =>
        {
            var svcResponse = new ZaldevexServiceResponse<List<Song>>();
            try
            {
                EnsureInitialized();
                var allSongs = SongStore.GetAll(_dataFolder!, _database!, false).Result;
                // Matching is by artist and title, not by object identity, so a favorite counts as
                // long as both strings are equal.
                var favorites = _database!.GetFavorites();
                var unfavorited = new List<Song>();
                foreach (var song in allSongs)
                {
                    if (!favorites.Any(p => p.Info.Artist == song.Info.Artist && p.Info.Title == song.Info.Title))
                    {
                        unfavorited.Add(song);
                        // Attributes are loaded only for songs that are kept. The result keeps
                        // SongStore's order and is not sorted by title.
                        var attr = _database!.GetSongAttributes(song);
                        song.SetUserProperties(attr);
                    }
                }
                svcResponse.Result = unfavorited;
            }
            catch (Exception ex)
            {
                svcResponse.Success = false;
                // Unlike the song loaders, this passes the raw exception message through without
                // checking connectivity.
                svcResponse.Error = ex.Message;
                svcResponse.ErrorType = ex.GetType().ToString();
            }
            e.Result = svcResponse;
        };
        worker.RunWorkerCompleted += (sender, e) =>
        {
            if (GetUnfavoritedSongsCompleted != null)
            {
                GetUnfavoritedSongsCompleted(this, (ZaldevexServiceResponse<List<Song>>)e.Result!);
            }
        };
        worker.RunWorkerAsync();
    }


    /// <summary>
    /// Returns True if the specified song is a favorite.
    /// </summary>
    public bool IsFavorite(Song song)
    {
        EnsureInitialized();
        return _database!.IsFavorite(song);
    }


    /// <summary>
    /// Marks a song as a favorite or not.
    /// </summary>
    public void SetFavorite(Song song, bool isFavorite)
    {
        EnsureInitialized();
        _database!.SetFavorite(song, isFavorite);
    }


    /// <summary>
    /// Adds the specified songs to the favorites list.
    /// </summary>
    public void AddToFavorites(IEnumerable<Song> songs)
    {
        EnsureInitialized();
        _database!.AddFavorites(songs);
    }


    /// <summary>
    /// Removes the specified songs from the favorites list.
    /// </summary>
    public void RemoveFromFavorites(IEnumerable<Song> songs)
    {
        EnsureInitialized();
        _database!.RemoveFavorites(songs);
    }



    /// <summary>
    /// Pauses (yikes!) for the specified number of milliseconds.
    /// </summary>
    public void Pause(int mSecToPause, int userData)
    {
        // The worker thread sleeps the whole time and hands userData back unchanged, so the caller
        // can tell which request finished. mSecToPause must be zero or more, or -1, which
        // Thread.Sleep treats as waiting forever.
        var worker = new BackgroundWorker();
        worker.DoWork += (sender, e) =>
        {
            var svcResponse = new ZaldevexServiceResponse<int>();
            Thread.Sleep(mSecToPause);
            svcResponse.Result = userData;
            e.Result = svcResponse;
        };
        worker.RunWorkerCompleted += (sender, e) =>
        {
            if (PauseCompleted != null)
            {
                PauseCompleted(this, (ZaldevexServiceResponse<int>)e.Result!);
            }
        };
        worker.RunWorkerAsync();
    }


    /// <summary>
    /// Searches YouTube and returns video information for the matching videos.
    /// </summary>
    public void SearchYouTubeAsync(string searchFor)
    {
        var worker = new BackgroundWorker();
        worker.DoWork += (sender, e) =>
        {
            var svcResponse = new ZaldevexServiceResponse<List<VideoInformation>>();
            try
            {
                var search = new VideoSearch();
                // Passes fixed arguments 1 and 0 to SearchQuery along with the search text.
                svcResponse.Result = search.SearchQuery(searchFor, 1, 0);
            }
            catch (Exception ex)
            {
                svcResponse.Success = false;
                svcResponse.Error = ex.Message;
                svcResponse.ErrorType = ex.GetType().ToString();
            }
            e.Result = svcResponse;
        };
        worker.RunWorkerCompleted += (sender, e) =>
        {
            if (SearchYouTubeCompleted != null)
            {
                SearchYouTubeCompleted(this, (ZaldevexServiceResponse<List<VideoInformation>>)e.Result!);
            }
        };
        worker.RunWorkerAsync();
    }


    /// <summary>
    /// Asynchronously gets the latest app version.
    /// </summary>
    public void GetLatestAppVersionAsync()
    {
        var worker = new BackgroundWorker();
        worker.DoWork += (sender, e) =>
        {
            var svcResponse = new ZaldevexServiceResponse<AppVersion>();
            try
            {
                // Checked first so that an offline device gets the NoInternet message instead of a
                // network exception from GetLatest.
                if (!NetworkHelper.IsConnectedToInternet()) { throw new Exception(NoInternet); }

                var appVersion = AppVersion.GetLatest().Result;
                // Every successful check completes at least 500 ms after the version arrives.
                Thread.Sleep(500);
                svcResponse.Result = appVersion;
            }
            catch (Exception ex)
            {
                svcResponse.Success = false;
                svcResponse.Error = ex.Message;
                svcResponse.ErrorType = ex.GetType().ToString();
            }
            e.Result = svcResponse;
        };
        worker.RunWorkerCompleted += (sender, e) =>
        {
            if (GetLatestAppVersionCompleted != null)
            {
                GetLatestAppVersionCompleted(this, (ZaldevexServiceResponse<AppVersion>)e.Result!);
            }
        };
        worker.RunWorkerAsync();
    }


    /// <summary>
    /// Asynchronously gets the latest catalog version.
    /// </summary>
    public void GetLatestCatalogVersionAsync()
    {
        var worker = new BackgroundWorker();
        worker.DoWork += (sender, e) =>
        {
            var svcResponse = new ZaldevexServiceResponse<CatalogVersion>();
            try
            {
                // Checked first so that an offline device gets the NoInternet message instead of a
                // network exception from GetLatest.
                if (!NetworkHelper.IsConnectedToInternet()) { throw new Exception(NoInternet); }

                var catalogVersion = CatalogVersion.GetLatest().Result;
                // Every successful check completes at least 500 ms after the version arrives.
                Thread.Sleep(500);
                svcResponse.Result = catalogVersion;
            }
            catch (Exception ex)
            {
                svcResponse.Success = false;
                svcResponse.Error = ex.Message;
                svcResponse.ErrorType = ex.GetType().ToString();
            }
            e.Result = svcResponse;
        };
        worker.RunWorkerCompleted += (sender, e) =>
        {
            if (GetLatestCatalogVersionCompleted != null)
            {
                GetLatestCatalogVersionCompleted(this, (ZaldevexServiceResponse<CatalogVersion>)e.Result!);
            }
        };
        worker.RunWorkerAsync();
    }


    /// <summary>
    /// Gets the current catalog version from local storage.
    /// </summary>
    public CatalogVersion GetCatalogVersion()
    {
        EnsureInitialized();
        return _database!.GetCatalogVersion();
    }


    /// <summary>
    /// Sets the current catalog version in local storage.
    /// </summary>
    public void SetCatalogVersion(CatalogVersion catalogVersion)
    {
        EnsureInitialized();
        _database!.SetCatalogVersion(catalogVersion);
    }


    /// <summary>
    /// Returns True if the service has been initialized.
    /// </summary>
    public bool IsInitialized()
    {
        return _database is not null;
    }


    /// <summary>
    /// Asynchronously initializes the service.
    /// </summary>
    public void InitializeAsync()
    {
        var worker = new BackgroundWorker();
        worker.DoWork += (sender, e) =>
        {
            var svcResponse = new ZaldevexServiceResponse<object?>();
            try
            {
                // Calling this again after success does nothing and still reports success.
                if (_database is null)
                {
                    var filename = GetDatabaseFilename();
                    if (!File.Exists(filename))
                    {
                        // The file is created only when it is missing, so existing user data is
                        // opened rather than replaced.
                        Database.Create(filename);
                    }
                    // The database is assigned only after Open returns. If Create or Open throws,
                    // the service stays uninitialized and a later call can retry.
                    _database = Database.Open(filename);
                }
            }
            catch (Exception ex)
            {
                svcResponse.Success = false;
                svcResponse.Error = ex.Message;
                svcResponse.ErrorType = ex.GetType().ToString();
            }
            e.Result = svcResponse;
        };
        worker.RunWorkerCompleted += (sender, e) =>
        {
            if (InitializeCompleted != null)
            {
                // The declared type uses object?, but nullability does not exist at run time, so
                // this cast matches the response built in DoWork.
                InitializeCompleted(this, (ZaldevexServiceResponse<object>)e.Result!);
            }
        };
        worker.RunWorkerAsync();
    }


    /// <summary>
    /// Asynchronously creates a list of PartControl objects for the specified parts.
    /// </summary>
    public void CreatePartControlsAsync(Context context, float fontSize, int continuationLineIndentPixels, IEnumerable<Part> parts)
    {
        var worker = new BackgroundWorker();
        worker.DoWork += (sender, e) =>
        {
            var svcResponse = new ZaldevexServiceResponse<List<PartControl>>();
            try
            {
                var controls = new List<PartControl>();
                foreach (var part in parts)
                {
                    // Each control is built with the caller's Context on the worker thread. The
                    // returned list has one control per part, in input order.
                    var control = new PartControl(context);
                    // Update must run before AddLines so that the lines are built from the new
                    // part, font size and indent.
                    control.Update(part, fontSize, continuationLineIndentPixels);
                    control.AddLines();
                    controls.Add(control);
                }

                svcResponse.Result = controls;
            }
            catch (Exception ex)
            {
                // The full exception is written to the error log before a user-facing message is
                // built from GetFullMessage.
                ZaldevexApp.WriteErrorLogFile(ex);
                svcResponse.Success = false;
                svcResponse.Error = $"An internal error occured.\n{ex.GetFullMessage()}\nPlease email the Zaldevex error log file to support@songapp.example. Thank you!";
                svcResponse.ErrorType = ex.GetType().ToString();
            }
            e.Result = svcResponse;
        };
        worker.RunWorkerCompleted += (sender, e) =>
        {
            if (CreatePartControlsCompleted != null)
            {
                CreatePartControlsCompleted(this, (ZaldevexServiceResponse<List<PartControl>>)e.Result!);
            }
        };
        worker.RunWorkerAsync();
    }


    /// <summary>
    /// Gets the song sort spec from local storage.
    /// </summary>
    public SongSortSpec GetSongSortSpec()
    {
        EnsureInitialized();
        return _database!.GetSongSortSpec();
    }


    /// <summary>
    /// Sets the song sort spec in local storage.
    /// </summary>
    public void SetSongSortSpec(SongSortSpec sortSpec)
    {
        EnsureInitialized();
        _database!.SetSongSortSpec(sortSpec);
    }


    /// <summary>
    /// Gets the artist sort spec from local storage.
    /// </summary>
    public ArtistSortSpec GetArtistSortSpec()
    {
        EnsureInitialized();
        return _database!.GetArtistSortSpec();
    }


    /// <summary>
    /// Sets the artist sort spec in local storage.
    /// </summary>
    public void SetArtistSortSpec(ArtistSortSpec sortSpec)
    {
        EnsureInitialized();
        _database!.SetArtistSortSpec(sortSpec);
    }


    /// <summary>
    /// Gets the song list sort spec from local storage.
    /// </summary>
    public SongListSortSpec GetSongListSortSpec()
    {
        EnsureInitialized();
        return _database!.GetSongListSortSpec();
    }


    /// <summary>
    /// Sets the song list sort spec in local storage.
    /// </summary>
    public void SetSongListSortSpec(SongListSortSpec sortSpec)
    {
        EnsureInitialized();
        _database!.SetSongListSortSpec(sortSpec);
    }


    /// <summary>
    /// Gets the settings from local storage.
    /// </summary>
    public Settings GetSettings()
    {
        EnsureInitialized();
        return _database!.GetSettings();
    }


    /// <summary>
    /// Sets the settings in local storage.
    /// </summary>
    public void SetSettings(Settings settings)
    {
        EnsureInitialized();
        _database!.SetSettings(settings);
    }


    /// <summary>
    /// Gets a list of songs.
    /// </summary>
    /// <param name="reload">If True, forces a reload of all songs.</param>
    public void GetAllSongsAsync(bool reload)
    {
        var worker = new BackgroundWorker();
        worker.DoWork += (sender, e) =>
        {
            var svcResponse = new ZaldevexServiceResponse<List<Song>>();
            try
            {
                EnsureInitialized();
                // reload is passed to SongStore. With false, SongStore may return songs it already
                // holds.
                var songs = SongStore.GetAll(_dataFolder!, _database!, reload).Result.ToList();
                foreach (var song in songs)
                {
                    var attr = _database!.GetSongAttributes(song);
                    song.SetUserProperties(attr);
                }
                // Sorted by title, and by artist among songs with equal titles.
                svcResponse.Result = songs.OrderBy(p => p.Info.Title).ThenBy(p => p.Info.Artist).ToList();
            }
            catch (Exception ex)
            {
                svcResponse.Success = false;
                svcResponse.Error = NetworkHelper.IsConnectedToInternet() ? ex.Message : NoInternet;
                svcResponse.ErrorType = ex.GetType().ToString();
            }
            e.Result = svcResponse;
        };
        worker.RunWorkerCompleted += (sender, e) =>
        {
            if (GetAllSongsCompleted != null)
            {
                GetAllSongsCompleted(this, (ZaldevexServiceResponse<List<Song>>)e.Result!);
            }
        };
        worker.RunWorkerAsync();
    }


    /// <summary>
    /// Gets a list of songs by the specified artist.
    /// </summary>
    /// <param name="reload">If True, forces a reload of all songs.</param>
    public void GetSongsByArtistAsync(string artist, bool reload)
    {
        var worker = new BackgroundWorker();
        worker.DoWork += (sender, e) =>
        {
            var svcResponse = new ZaldevexServiceResponse<List<Song>>();
            try
            {
                EnsureInitialized();
                // Unlike GetAll, GetByArtist is used without .Result and is enumerated directly.
                var songs = SongStore.GetByArtist(_dataFolder!, _database!, artist, reload).ToList();
                foreach (var song in songs)
                {
                    var attr = _database!.GetSongAttributes(song);
                    song.SetUserProperties(attr);
                }
                svcResponse.Result = songs.OrderBy(p => p.Info.Title).ThenBy(p => p.Info.Artist).ToList();
            }
            catch (Exception ex)
            {
                svcResponse.Success = false;
                svcResponse.Error = NetworkHelper.IsConnectedToInternet() ? ex.Message : NoInternet;
                svcResponse.ErrorType = ex.GetType().ToString();
            }
            e.Result = svcResponse;
        };
        worker.RunWorkerCompleted += (sender, e) =>
        {
            if (GetSongsByArtistCompleted != null)
            {
                GetSongsByArtistCompleted(this, (ZaldevexServiceResponse<List<Song>>)e.Result!);
            }
        };
        worker.RunWorkerAsync();
    }


    /// <summary>
    /// Asynchronously gets the specific song.
    /// </summary>
    /// <param name="reload">If True, forces a download of the song.</param>
    public void GetSongDataAsync(Song song, int charactersPerLine, bool reload)
    {
        var worker = new BackgroundWorker();
        worker.DoWork += (sender, e) =>
        {
            var svcResponse = new ZaldevexServiceResponse<SongData>();
            try
            {
                EnsureInitialized();
                // The attributes go on a copy, so the caller's Song object is left unchanged by
                // this request.
                var songClone = new Song(song);
                // The lookup uses the original song, and the values found are applied to the
                // clone.
                var attr = _database!.GetSongAttributes(song);
                songClone.SetUserProperties(attr);
                // The settings are read at request time and passed to SongData.Get together with
                // the line width.
                var settings = _database!.GetSettings();
                // .Result blocks the worker thread. A failure inside the task arrives as an
                // AggregateException.
                svcResponse.Result = SongData.Get(songClone, _dataFolder!, charactersPerLine, settings, reload).Result;
            }
            catch (Exception ex)
            {
                svcResponse.Success = false;
                svcResponse.Error = NetworkHelper.IsConnectedToInternet() ? ex.Message : NoInternet;
                svcResponse.ErrorType = ex.GetType().ToString();
            }
            e.Result = svcResponse;
        };
        worker.RunWorkerCompleted += (sender, e) =>
        {
            if (GetSongDataCompleted != null)
            {
                GetSongDataCompleted(this, (ZaldevexServiceResponse<SongData>)e.Result!);
            }
        };
        worker.RunWorkerAsync();
    }


    /// <summary>
    /// Sets the custom capo position for the specified song.
    /// </summary>
    /// <param name="song">The song.</param>
    /// <param name="customCapoPosition">The custom capo position.</param>
    public void SetSongCustomCapoPosition(Song song, int customCapoPosition)
    {
        EnsureInitialized();
        _database!.SetSongCustomCapoPosition(song, customCapoPosition);
    }


    /// <summary>
    /// Sets the transposition for a specific song.
    /// </summary>
    /// <param name="song">The song.</param>
    /// <param name="transposition">The amount to transpose the song's chords.</param>
    public void SetSongTransposition(Song song, int transposition)
    {
        EnsureInitialized();
        _database!.SetSongTransposition(song, transposition);
    }


    /// <summary>
    /// Sets the scroll preference for a specific song.
    /// </summary>
    /// <param name="song">The song.</param>
    /// <param name="isStepByStep">If True, the song should be scrolled a line at a time.</param>
    public void SetSongScrollMode(Song song, bool isStepByStep)
    {
        EnsureInitialized();
        _database!.SetSongScrollMode(song, isStepByStep);
    }


    /// <summary>
    /// Sets the scroll speed for a specific song.
    /// </summary>
    public void SetSongSpeed(Song song, bool isStepByStep, int speed)
    {
        EnsureInitialized();
        _database!.SetSongSpeed(song, isStepByStep, speed);
    }



    /// <summary>
    /// Creates a song list.
    /// </summary>
    public SongListInfo CreateSongList(string name)
    {
        EnsureInitialized();
        return _database!.CreateSongList(name);
    }


    /// <summary>
    /// Renames a song list.
    /// </summary>
    public SongListInfo RenameSongList(Guid songListId, string newName)
    {
        EnsureInitialized();
        return _database!.RenameSongList(songListId, newName);
    }


    /// <summary>
    /// Duplicates a song list.
    /// </summary>
    public SongListInfo DuplicateSongList(Guid songListId, string duplicateListName)
    {
        EnsureInitialized();
        return _database!.DuplicateSongList(songListId, duplicateListName);
    }


    /// <summary>
    /// Asynchronously gets the user's song lists.
    /// </summary>
    public void GetSongListsAsync()
    {
        var worker = new BackgroundWorker();
        worker.DoWork += (sender, e) =>
        {
            var svcResponse = new ZaldevexServiceResponse<List<SongListInfo>>();
            try
            {
                EnsureInitialized();
                svcResponse.Result = _database!.GetSongLists().ToList();
            }
            catch (Exception ex)
            {
                svcResponse.Success = false;
                // The raw exception message is passed through. Song lists come from the local
                // database only.
                svcResponse.Error = ex.Message;
                svcResponse.ErrorType = ex.GetType().ToString();
            }
            e.Result = svcResponse;
        };
        worker.RunWorkerCompleted += (sender, e) =>
        {
            if (GetSongListsCompleted != null)
            {
                GetSongListsCompleted(this, (ZaldevexServiceResponse<List<SongListInfo>>)e.Result!);
            }
        };
        worker.RunWorkerAsync();
    }


    /// <summary>
    /// Deletes a set of song lists.
    /// </summary>
    public void DeleteSongLists(IEnumerable<Guid> songListIds)
    {
        EnsureInitialized();
        _database!.DeleteSongLists(songListIds);
    }


    /// <summary>
    /// Asynchronously gets a list of songs in the specified songlist.
    /// </summary>
    public void GetSongsInSongListAsync(Guid songListId)
    {
        var worker = new BackgroundWorker();
        worker.DoWork += (sender, e) =>
        {
            var svcResponse = new ZaldevexServiceResponse<List<Song>>();
            try
            {
                EnsureInitialized();
                // The same sequence is enumerated twice: once to apply attributes and once by
                // ToList.
                var songs = _database!.GetSongsInSongList(songListId);
                foreach (var song in songs)
                {
                    var attr = _database!.GetSongAttributes(song);
                    song.SetUserProperties(attr);
                }
                // Keeps the order the database gives for the list. No sorting is applied here.
                svcResponse.Result = songs.ToList();
            }
            catch (Exception ex)
            {
                svcResponse.Success = false;
                svcResponse.Error = ex.Message;
                svcResponse.ErrorType = ex.GetType().ToString();
            }
            e.Result = svcResponse;
        };
        worker.RunWorkerCompleted += (sender, e) =>
        {
            if (GetSongsInSongListCompleted != null)
            {
                GetSongsInSongListCompleted(this, (ZaldevexServiceResponse<List<Song>>)e.Result!);
            }
        };
        worker.RunWorkerAsync();
    }


    /// <summary>
    /// Returns True if a songlist contains songs.
    /// </summary>
    public bool SongListContainsSongs(Guid songListId)
    {
        EnsureInitialized();
        // Any() stops at the first song found. An empty or unknown list gives false only if the
        // database returns an empty sequence for it.
        return _database!.GetSongsInSongList(songListId).Any();
    }


    /// <summary>
    /// Gets the songlists that contain any song with the specified name (title or artist).
    /// </summary>
    public IEnumerable<SongListInfo> GetSongListsContainingSongs(string songName)
    {
        EnsureInitialized();
        var list = new List<SongListInfo>();
        var songListInfos = _database!.GetSongLists();
        foreach (var songListInfo in songListInfos)
        {
            // A blank or whitespace name matches every list, so the full set of lists comes back
            // without loading any songs.
            if (string.IsNullOrWhiteSpace(songName))
            {
                list.Add(songListInfo);
                continue;
            }

            var songs = _database!.GetSongsInSongList(songListInfo.Id);
            foreach (var song in songs)
            {
                // Titles are checked before artists. The break stops at the first match, so a list
                // is added at most once by this loop.
                if (song.Info.MatchesTitle(songName))
                {
                    list.Add(songListInfo);
                    break;
                }
            }

            // Artists are tried only for lists with no title match. Example: for "Love", a list
            // whose only song is by an artist matching "Love" is still returned, but just once.
            if (!list.Contains(songListInfo))
            {
                foreach (var song in songs)
                {
                    if (song.Info.MatchesArtist(songName))
                    {
                        list.Add(songListInfo);
                        break;
                    }
                }
            }
        }

        // The lists are returned in the order GetSongLists gave them.
        return list;
    }


    /// <summary>
    /// Adds songs to the specified SongList. Returns True if the SongList was changed as a result.
    /// </summary>
    /// <param name="songListId">The SongList's ID.</param>
    /// <param name="songs">The songs to add.</param>
    public bool AddSongsToSongList(Guid songListId, IEnumerable<SongInfo> songs)
    {
        EnsureInitialized();
        return _database!.AddSongsToSongList(songListId, songs);
    }


    /// <summary>
    /// Removes the specified songs from the SongList. Returns a list of songs that could not be removed.
    /// </summary>
    public IEnumerable<SongInfo> RemoveSongsFromSongList(Guid songListId, IEnumerable<Guid> songIds)
    {
        EnsureInitialized();
        return _database!.RemoveSongsFromSongList(songListId, songIds);
    }


    /// <summary>
    /// Swaps the position of the two songs on the specified song list.
    /// </summary>
    public bool SwapSongPositions(Guid songListId, Guid id1, Guid id2)
    {
        EnsureInitialized();
        return _database!.SwapSongPositions(songListId, id1, id2);
    }
}
