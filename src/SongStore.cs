/*
 * Keeps the song catalog in a static list that loads once per process from a local file,
 * downloading that file when it is absent. A forced reload deletes the file and clears the list
 * first. A fresh download also records the latest catalog version in the database. GetByArtist
 * filters GetAll's result by artist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldevex
{
    class SongStore
    {
        const string StoreFilename = "_songs.dat";

        /// <summary>
        /// Shared by every caller for the process's lifetime; null means it is not loaded yet.
        /// </summary>
        static List<Song> _store;

        internal static async Task<IEnumerable<Song>> GetAll(string dataFolder, Database database, bool forceReload)
        {
            // Checked before anything is deleted, so going offline keeps the cached file and the
            // loaded list.
            if(forceReload && !Utility.NetworkHelper.IsConnectedToInternet())
                throw new System.Exception(ZaldevexService.NoInternet);

            var songsFile = Path.Combine(dataFolder, StoreFilename);
            if(forceReload)
            {
                if (File.Exists(songsFile)) File.Delete(songsFile);
                _store = null;
            }

            if (_store == null)
            {
                // attempt to read song data from file...
                string songData = null;
                if (File.Exists(songsFile))
                    songData = File.ReadAllText(songsFile);

                if (songData == null)
                {
                    // download needed song data...
                    var songUrl = Utility.DataAddress.For("https://songs.example/zaldevex/data/_songs.dat");
                    using (var hc = new HttpClient())
                    {
                        hc.DefaultRequestHeaders.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue
                        {
                            NoCache = true,
                            NoStore = true,
                        };

                        songData = await hc.GetStringAsync(songUrl).ConfigureAwait(false);
                        File.WriteAllText(songsFile, songData);
                    }

                    // The catalog version is recorded only after a download, not when the list is
                    // read from the existing file.
                    CatalogVersion latestSongCatalogVersion = await CatalogVersion.GetLatest().ConfigureAwait(false);
                    database.SetCatalogVersion(latestSongCatalogVersion);

                    Thread.Sleep(500); // take a nap, let the file system catch up...
                }

                var songs = new List<Song>();
                // Entries that FromFileEntry rejects, such as blank lines, are dropped.
                foreach (var line in songData.Split(new string[] { "\r\n" }, StringSplitOptions.None))
                {
                    var song = Song.FromFileEntry(line);
                    if (song != null)
                        songs.Add(song);
                }

                _store = songs;
            }

            return _store;
        }

        internal static IEnumerable<Song> GetByArtist(string dataFolder, Database database, string artist, bool forceReload)
        {
            // Waits synchronously on GetAll; artist names must match exactly apart from case.
            return GetAll(dataFolder, database, forceReload).Result.Where(p => string.Compare(p.Info.Artist, artist, true) == 0);
        }
    }
}
