/*
 * Small model types used by the rest of the program. AppVersion and CatalogVersion fetch their
 * latest values as a 'number|yyyy.MM.dd' text over HTTP. CatalogVersion also serializes itself as
 * one section of the database file. The sort specs and the generic response type carry plain
 * values. Line holds a chords row, a words row or an aligned pair, and Wrap cuts it at spaces into
 * pieces that are tagged with their position in the split.
 */
using Zaldevex.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Zaldevex
{
    // App version
    class AppVersion
    {
        public AppVersion(int versionNumber, DateTime releaseDate)
        {
            VersionNumber = versionNumber;
            ReleaseDate = releaseDate;
        }

        public int VersionNumber { get; private set; }
        public DateTime ReleaseDate { get; private set; }

        public AppVersion Clone()
        {
            return new AppVersion(VersionNumber, ReleaseDate);
        }

        /// <summary>
        /// Checks connectivity first and throws with ZaldevexService.NoInternet when offline. The
        /// no-cache and no-store headers ask for a fresh copy instead of a cached one.
        /// </summary>
        internal static async Task<AppVersion> GetLatest()
        {
            if (NetworkHelper.IsConnectedToInternet() == false)
            {
                throw new Exception(ZaldevexService.NoInternet);
            }

            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue { NoCache = true, NoStore = true };
                string latestVersion = await httpClient.GetStringAsync(DataAddress.For("https://www.songbook-data.example/zaldevex/data/_app.dat")).ConfigureAwait(false);
                // Parts beyond the second are ignored. A missing '|' causes an
                // IndexOutOfRangeException, and a bad number or date causes a FormatException.
                // Trim strips whitespace such as a trailing newline before the exact date parse.
                string[] latestVersionParts = latestVersion.Split(new string[] { "|" }, StringSplitOptions.None);
                int versionNumber = int.Parse(latestVersionParts[0]);
                DateTime releaseDate = DateTime.ParseExact(latestVersionParts[1].Trim(), "yyyy.MM.dd", System.Globalization.CultureInfo.InvariantCulture);

                return new AppVersion(versionNumber, releaseDate);
            }
        }
    }

    // Artist
    class Artist
    {
        public Artist(string name, int songCount)
        {
            Name = name;
            SongCount = songCount;
        }

        public string Name { get; private set; }
        public int SongCount { get; private set; }
    }

    // Artist sort specification
    class ArtistSortSpec
    {
        public ArtistSortSpec()
        {
            SortMode = ArtistSortMode.Name;
            Ascending = true;
        }

        /// <summary>
        /// Copy constructor used by Database's getters to hand out independent copies.
        /// </summary>
        public ArtistSortSpec(ArtistSortSpec src)
        {
            SortMode = src.SortMode;
            Ascending = src.Ascending;
        }

        public ArtistSortMode SortMode { get; set; }
        public bool Ascending { get; set; }
    }

    // Catalog version
    class CatalogVersion
    {
        private const string Signature = "cv";
        private const int Version = 1;

        public CatalogVersion(int versionNumber, DateTime publishedDate)
        {
            VersionNumber = versionNumber;
            PublishedDate = publishedDate;
        }

        public int VersionNumber { get; private set; }
        public DateTime PublishedDate { get; private set; }

        public CatalogVersion Clone()
        {
            return new CatalogVersion(VersionNumber, PublishedDate);
        }

        /// <summary>
        /// Expects the layout that Write produces: a 'cv' string, a section version no higher than
        /// 1, then an int number and an Int64 tick count.
        /// </summary>
        public static CatalogVersion Read(BinaryReader br)
        {
            if (br.ReadString().Equals(Signature) == false)
            {
                throw new Exception("An invalid Zaldevex catalog version signature was detected.");
            }
            if (br.ReadInt32() > Version)
            {
                throw new Exception("An unsupported Zaldevex catalog version version was detected.");
            }

            int versionNumber = br.ReadInt32();
            DateTime publishedDate = new DateTime(br.ReadInt64());

            return new CatalogVersion(versionNumber, publishedDate);
        }

        public void Write(BinaryWriter bw)
        {
            bw.Write(Signature);
            bw.Write(Version);

            bw.Write(VersionNumber);
            // The date is stored as ticks, and its DateTimeKind is not kept; Read rebuilds it with
            // new DateTime(ticks).
            bw.Write(PublishedDate.Ticks);
        }

        /// <summary>
        /// Same fetch and parse steps as AppVersion.GetLatest, with the second part read as the
        /// catalog's published date.
        /// </summary>
        internal static async Task<CatalogVersion> GetLatest()
        {
            if (NetworkHelper.IsConnectedToInternet() == false)
            {
                throw new Exception(ZaldevexService.NoInternet);
            }

            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue { NoCache = true, NoStore = true };
                string latestCatalogVersion = await httpClient.GetStringAsync(DataAddress.For("https://www.songbook-data.example/zaldevex/data/_catalog.dat")).ConfigureAwait(false);
                string[] latestCatalogVersionParts = latestCatalogVersion.Split(new string[] { "|" }, StringSplitOptions.None);
                int versionNumber = int.Parse(latestCatalogVersionParts[0]);
                DateTime publishedDate = DateTime.ParseExact(latestCatalogVersionParts[1].Trim(), "yyyy.MM.dd", System.Globalization.CultureInfo.InvariantCulture);

                return new CatalogVersion(versionNumber, publishedDate);
            }
        }
    }

    // Zaldevex service response
    public class ZaldevexServiceResponse<T> : EventArgs
    {
        /// <summary>
        /// A new response reports success until a caller sets Success to false.
        /// </summary>
        public ZaldevexServiceResponse()
        {
            Success = true;
        }

        public bool Success { get; set; }
        public string ErrorType { get; set; }
        public string Error { get; set; }
        public T Result { get; set; }

        /// <summary>
        /// Returns Error trimmed and ending in a period, so 'Timeout' becomes 'Timeout.'. It
        /// returns an empty string when Error is null or empty.
        /// </summary>
        public string GetFullMessage()
        {
            string fullMessage = string.Empty;
            if (string.IsNullOrEmpty(Error) == false)
            {
                fullMessage = Error;
                fullMessage = fullMessage.Trim();
                if (fullMessage.EndsWith(".") == false)
                {
                    fullMessage += ".";
                }
            }

            return fullMessage;
        }
    }

    // Chord line
    class Line
    {
        /// <summary>
        /// Private, so lines come only from the three factories, which always set Type. New lines
        /// start as Standalone.
        /// </summary>
        private Line()
        {
            ContinuationMode = LineContinuationMode.Standalone;
        }

        // Properties
        public LineType Type { get; private set; }
        public LineContinuationMode ContinuationMode { get; private set; }
        public string Chords { get; private set; }
        public string Words { get; private set; }
        /// <summary>
        /// For a pair, both rows are padded to the same length, so Max equals either length. The
        /// default branch is reached only by an undefined Type value.
        /// </summary>
        public int Length
        {
            get
            {
                switch (Type)
                {
                    case LineType.Chords:
                        return Chords.Length;
                    case LineType.Words:
                        return Words.Length;
                    case LineType.ChordsAndWords:
                        return Math.Max(Chords.Length, Words.Length);
                    default:
                        throw new Exception("Invalid line type encountered.");
                }
            }
        }

        // Creation and splitting
        public static Line CreateChordsLine(string chords)
        {
            return new Line { Type = LineType.Chords, Chords = chords };
        }

        public static Line CreateWordsLine(string words)
        {
            return new Line { Type = LineType.Words, Words = words };
        }

        public static Line CreateChordsWordsLine(string chords, string words)
        {
            // Pads the shorter row so both have equal length, which the paired
            // GetActualSplitPosition requires. Example: chords 'G' and words 'Hi there' become 'G'
            // plus seven spaces and 'Hi there'.
            int len = Math.Max(chords.Length, words.Length);
            if (chords.Length < len)
            {
                chords = chords.PadRight(len);
            }
            else
            {
                words = words.PadRight(len);
            }

            return new Line { Type = LineType.ChordsAndWords, Chords = chords, Words = words };
        }

        // Word wrap
        public IEnumerable<Line> Wrap(int maxWidth, int indent)
        {
            if (ContinuationMode != LineContinuationMode.Standalone)
            {
                throw new Exception("Can only wrap standalone lines.");
            }

            int curMaxWidth = 0;
            List<Line> lines = new List<Line>();

            switch (Type)
            {
                case LineType.Chords:
                case LineType.Words:
                    curMaxWidth = 0;
                    string text = Type == LineType.Chords ? Chords : Words;
                    do
                    {
                        curMaxWidth = lines.Any()
                                         ? maxWidth - indent
                                         : maxWidth;

                        // Example: 'aaa bbb ccc' with maxWidth 6 and indent 2 breaks at index 3,
                        // giving 'aaa '. The rest, 'bbb ccc' (7 characters), is over 4, so it is
                        // cut again at index 3, giving 'bbb '. The leftover 'ccc' is added as the
                        // last piece.
                        int wordBreakPos = GetActualSplitPosition(text, curMaxWidth);
                        string temp = text.Substring(0, wordBreakPos + 1);
                        text = text.Substring(wordBreakPos + 1);

                        Line line = Type == LineType.Chords
                                        ? CreateChordsLine(temp)
                                        : CreateWordsLine(temp);

                        line.ContinuationMode = lines.Any()
                                                    ? LineContinuationMode.MiddleSplit
                                                    : LineContinuationMode.FirstSplit;

                        lines.Add(line);
                    }
                    while (text.Length > maxWidth - indent);

                    // An empty remainder means the final cut took everything, so that piece
                    // becomes the last one.
                    if (text.Length > 0)
                    {
                        Line line = Type == LineType.Chords
                                        ? CreateChordsLine(text)
                                        : CreateWordsLine(text);

                        lines.Add(line);
                    }

                    lines.Last().ContinuationMode = LineContinuationMode.LastSplit;
                    break;

                case LineType.ChordsAndWords:
                    curMaxWidth = 0;
                    string chords = Chords;
                    string words = Words;
                    do
                    {
                        curMaxWidth = lines.Any()
                                      ? maxWidth - indent
                                      : maxWidth;

                        // Both rows are cut at the same column, which keeps them aligned and equal
                        // in length. The loop tests only the words row, which is safe because both
                        // rows always have the same length.
                        int wordBreakPos = GetActualSplitPosition(chords, words, curMaxWidth);
                        string tempChords = chords.Substring(0, wordBreakPos + 1);
                        chords = chords.Substring(wordBreakPos + 1);
                        string tempWords = words.Substring(0, wordBreakPos + 1);
                        words = words.Substring(wordBreakPos + 1);
                        Line line = CreateChordsWordsLine(tempChords, tempWords);
                        line.ContinuationMode = lines.Any()
                                                    ? LineContinuationMode.MiddleSplit
                                                    : LineContinuationMode.FirstSplit;

                        lines.Add(line);
                    }
                    while (words.Length > maxWidth - indent);

                    if (words.Length > 0)
                    {
                        Line line = CreateChordsWordsLine(chords, words);
                        lines.Add(line);
                    }

                    lines.Last().ContinuationMode = LineContinuationMode.LastSplit;
                    break;
            }

            return lines;
        }

        /// <summary>
        /// Returns the index of the last character to keep. It scans left from the requested
        /// position to a space. If none is found before index 0, it scans right to the next space,
        /// so a word longer than the width stays whole. With no space at all, it returns the last
        /// index.
        /// </summary>
        public static int GetActualSplitPosition(string s, int requestedSplitPosition)
        {
            if (requestedSplitPosition >= s.Length)
            {
                return s.Length - 1;
            }

            while (requestedSplitPosition > 0 && s[requestedSplitPosition] != ' ')
            {
                --requestedSplitPosition;
            }

            // Example: 'abcdefgh' with a request of 3 scans left to 0, then right to 8, which
            // equals the length. The result is clamped to 7, so the whole string is kept.
            if (requestedSplitPosition == 0)
            {
                while ((requestedSplitPosition < s.Length) && (s[requestedSplitPosition] != ' '))
                {
                    ++requestedSplitPosition;
                }
            }

            if (requestedSplitPosition == s.Length)
            {
                --requestedSplitPosition;
            }

            return requestedSplitPosition;
        }

        /// <summary>
        /// A column counts as a break only where both rows have a space, so a cut never passes
        /// through a chord or a word. Otherwise the search follows the single-string version.
        /// </summary>
        public static int GetActualSplitPosition(string s1, string s2, int requestedSplitPosition)
        {
            if (s1.Length != s2.Length)
            {
                throw new Exception("Cannot split a string pair of different lengths.");
            }

            if (requestedSplitPosition >= s1.Length)
            {
                return s1.Length - 1;
            }

            while ((requestedSplitPosition > 0) && (s1[requestedSplitPosition] != ' ' || s2[requestedSplitPosition] != ' '))
            {
                --requestedSplitPosition;
            }

            if (requestedSplitPosition == 0)
            {
                while ((requestedSplitPosition < s1.Length) && (s1[requestedSplitPosition] != ' ' || s2[requestedSplitPosition] != ' '))
                {
                    ++requestedSplitPosition;
                }
            }

            if (requestedSplitPosition == s1.Length)
            {
                --requestedSplitPosition;
            }

            return requestedSplitPosition;
        }
    }
}
