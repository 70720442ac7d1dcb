/*
 * Sort choice for song lists, defaulting to ascending by name; the copy constructor gives a spec
 * that can change without affecting its source.
 */
namespace Zaldevex
{
    class SongListSortSpec
    {
        public SongListSortSpec()
        {
            // set defaults...
            SortMode = SongListSortMode.Name;
            Ascending = true;
        }

        public SongListSortSpec(SongListSortSpec src)
        {
            SortMode = src.SortMode;
            Ascending = src.Ascending;
        }

        public SongListSortMode SortMode { get; set; }
        public bool Ascending { get; set; }
    }
}
