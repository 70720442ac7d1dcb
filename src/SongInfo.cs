/*
 * Holds a song's identity, with case-insensitive search matching and a tab-separated key that
 * converts both ways. MatchesTitle and MatchesArtist first normalize the query: they collapse
 * repeated spaces, remove apostrophes, trim and upper-case it. They then test whether the stored
 * text, upper-cased and stripped of apostrophes, contains the query.
 */
using System;

namespace Zaldevex
{
    class SongInfo
    {
        public SongInfo(string title, string artist, int duration, Guid songListMemberId)
        {
            Title = title;
            Artist = artist;
            Duration = duration;
            SongListMemberId = songListMemberId;
        }

        public SongInfo(SongInfo src)
            : this(src.Title, src.Artist, src.Duration, src.SongListMemberId)
        { }

        public string Title { get; private set; }
        public string Artist { get; private set; }
        public int Duration { get; private set; }
        public Guid SongListMemberId { get; private set; }

        public bool MatchesTitle(string text)
        {
            // An empty or whitespace query matches every song.
            if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(text))
                return true;

            // Repeats until no double space remains, so "a    b" ends as "a b".
            while (text.Contains("  "))
                text = text.Replace("  ", " ");

            text = text.Replace("'", string.Empty); // normalize apostrophes
            text = text.Trim().ToUpper();

            var ourTitle = Title.ToUpper().Replace("'", string.Empty); // normalize apostrophes
            // A query of only apostrophes normalizes to empty and matches; "its" matches "It's
            // Time" because both sides drop the apostrophe.
            if (string.IsNullOrEmpty(text) || ourTitle.StartsWith(text) || ourTitle.Contains(text))
                return true;

            return false;
        }

        public bool MatchesArtist(string text)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(text))
                return true;

            while (text.Contains("  "))
                text = text.Replace("  ", " ");

            text = text.Replace("'", string.Empty); // normalize apostrophes
            text = text.Trim().ToUpper();

            var ourArtist = Artist.ToUpper().Replace("'", string.Empty); // normalize apostrophes
            // There is no empty check here, but Contains of an empty string is true, so an
            // all-apostrophe query still matches.
            if (ourArtist.StartsWith(text) || ourArtist.Contains(text))
                return true;

            return false;
        }

        public string ToKey()
        {
            // returns the essence of a Song in three parts, which will serve as a unique key...
            return $"{Artist}\t{Title}\t{Duration}";
        }

        public static SongInfo FromKey(string key)
        {
            var elements = key.Split(new string[] { "\t" }, StringSplitOptions.None);
            // Any count other than three gives null, so a tab inside the artist or the title makes
            // the key unreadable.
            if (elements.Length != 3)
                return null;

            if (key.IndexOf("\t") == -1)
                return null; // old style key format not longer supported

            var artist = elements[0].Trim();
            var title = elements[1].Trim();
            // int.Parse throws on a non-numeric duration. SongListMemberId is not part of the key,
            // so it comes back as Guid.Empty.
            var duration = int.Parse(elements[2].Trim());

            return new SongInfo(title, artist, duration, Guid.Empty);
        }
    }
}
