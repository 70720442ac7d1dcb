/*
 * Pairs a song's identity with per-user attributes. FromFileEntry builds a song from a
 * pipe-separated catalog line holding title, artist and an optional duration.
 */
using System;

namespace Zaldevex
{
    class Song
    {
        // for constructing a new Song with null attribute...
        public Song(string title, string artist, int duration, Guid songListMemberId)
        {
            Info = new SongInfo(title, artist, duration, songListMemberId);
        }

        // for subsequently constructing a Song with new attribute...
        public Song(Song src)
        {
            // Only Info is copied; Attributes stays null until SetUserProperties is called.
            Info = new SongInfo(src.Info);
        }

        public SongInfo Info { get; private set; }
        /// <summary>
        /// Null until SetUserProperties runs; SongData reads Transposition from it.
        /// </summary>
        public SongAttributes Attributes { get; private set; }

        internal static Song FromFileEntry(string entry)
        {
            var elements = entry.Split(new string[] { "|" }, StringSplitOptions.None);
            if (elements.Length >= 2)
            {
                var title = elements[0].Trim();
                var artist = elements[1].Trim();
                // A missing or non-numeric third field gives 0, so "Song|Band" and "Song|Band|abc"
                // both give duration 0.
                var duration = elements.Length > 2 && int.TryParse(elements[2].Trim(), out int parsed) ? parsed : 0;

                return new Song(title, artist, duration, Guid.Empty);
            }

            // Entries with fewer than two fields, such as blank lines, give null, and SongStore
            // skips these.
            return null;
        }

        internal void SetUserProperties(SongAttributes songAttributes)
        {
            // make a deep copy of the attributes...
            Attributes = songAttributes.Clone();
        }
    }
}
