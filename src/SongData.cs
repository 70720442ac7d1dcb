/*
 * Loads a song's text, from a local cache file or by download, and parses it. "# Url:", "#
 * Tuning:" and "# Capo:" lines are moved into properties, and the remaining lines are optionally
 * transposed. Those lines are then kept as RawData and split into display Parts. Get names the
 * cache file from the artist, title and duration, and a forced reload deletes that file so the
 * text is fetched again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldevex
{
    class SongData
    {
        public SongData(Song song, string rawData, bool hideChords, int lineWrap, int indent)
        {
            // song.Attributes must already be set, because its Transposition is read below. A
            // non-zero value sends the lines through SongParser.Transpose, which throws when there
            // are no chord lines, so construction fails for a chordless song.
            Song = song;

            // Only CRLF separates lines, so text using bare LF arrives as a single line.
            var lines = new List<string>(rawData.Split(new string[] { "\r\n" }, StringSplitOptions.None));
            var linesMinusOther = new List<string>();

            foreach (var line in lines)
            {
                if (line.StartsWith("# Url:"))
                {
                    // When a marker appears more than once, the last occurrence wins.
                    Url = line.Replace("# Url:", string.Empty).Trim();
                }
                else if (line.StartsWith("# Tuning:"))
                {
                    Tuning = line.Replace("# Tuning:", string.Empty).Trim();
                }
                else if (line.StartsWith("# Capo:"))
                {
                    Capo = line.Replace("# Capo:", string.Empty).Trim();
                }
                else
                {
                    linesMinusOther.Add(line);
                }
            }

            // try to transpose if requested, else pass through as-is...
            if (song.Attributes.Transposition != 0)
                SongParser.Transpose(linesMinusOther, song.Attributes.Transposition);

            // After a transposition the lines carry the "p: ", "c: " and "w: " markers that
            // Transpose adds, so RawData then differs in form from the untransposed text.
            RawData = string.Join("\r\n", linesMinusOther).Trim();

            Parts = Part.CreateParts(linesMinusOther, hideChords, lineWrap, indent);
        }

        internal static async Task<SongData> Get(Song song, string dataFolder, int charactersPerLine, Settings settings, bool forceReload)
        {
            // An offline forced reload fails before the cached file is deleted, so the cache
            // survives.
            if (forceReload && !Utility.NetworkHelper.IsConnectedToInternet())
                throw new System.Exception(ZaldevexService.NoInternet);

            // For example, artist "A", title "B" and duration 240 give "A - B - 240.sng"; with
            // duration 0 the name is "A - B.sng".
            var songFilename = $"{song.Info.Artist} - {song.Info.Title}";
            if (song.Info.Duration > 0)
                songFilename += $" - {song.Info.Duration}";
            songFilename += ".sng";

            // Every invalid filename character is replaced by "_" for the local file only; the
            // download address below uses the unsanitized name.
            var songFile = Path.Combine(dataFolder, string.Join("_", songFilename.Split(Path.GetInvalidFileNameChars())));
            if (forceReload && File.Exists(songFile))
            {
                File.Delete(songFile);
                Thread.Sleep(1000);
            }

            string songData = null;
            if (File.Exists(songFile))
                songData = File.ReadAllText(songFile);

            if (songData == null)
            {
                var songUrl = Utility.DataAddress.For($"https://songs.example/zaldevex/data/{song.Info.Artist}/{songFilename}");
                using (var hc = new HttpClient())
                {
                    hc.DefaultRequestHeaders.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue
                    {
                        NoCache = true,
                        NoStore = true,
                    };

                    // The text is cached before parsing, and a failed download throws before
                    // anything is written.
                    songData = await hc.GetStringAsync(songUrl).ConfigureAwait(false);
                    File.WriteAllText(songFile, songData);
                }
            }

            // charactersPerLine becomes the wrap width passed on to Part.CreateParts.
            return new SongData(song, songData, settings.HideChords, charactersPerLine, settings.ContinuationLineIndent);
        }

        public Song Song { get; private set; }
        public string Url { get; private set; }
        public string Tuning { get; private set; }
        public string Capo { get; private set; }
        public string RawData { get; private set; }
        public IEnumerable<Part> Parts { get; private set; }
    }
}
