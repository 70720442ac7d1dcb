/*
 * Sort choice for songs, defaulting to ascending by title; the copy constructor gives an
 * independent spec to change.
 */
namespace Zaldevex
{
    class SongSortSpec
    {
        public SongSortSpec()
        {
            // set defaults...
            SortMode = SongSortMode.Title;
            Ascending = true;
        }

        public SongSortSpec(SongSortSpec src)
        {
            SortMode = src.SortMode;
            Ascending = src.Ascending;
        }

        public SongSortMode SortMode { get; set; }
        public bool Ascending { get; set; }
    }
}
