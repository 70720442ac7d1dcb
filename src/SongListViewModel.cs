/*
 * Wraps a song list for a row; the row highlights only when AllowSelection and Selected are both
 * true.
 */
namespace Zaldevex
{
    class SongListViewModel
    {
        public SongListViewModel(SongListInfo songList)
        {
            SongList = songList;
        }

        public SongListInfo SongList { get; private set; }
        public bool Selected { get; set; }
        public bool AllowSelection { get; set; }
    }
}
