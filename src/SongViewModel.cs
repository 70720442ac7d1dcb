/*
 * Pairs a Song, fixed at construction, with a list row's selection flags.
 */
namespace Zaldevex
{
    class SongViewModel
    {
        public SongViewModel(Song song)
        {
            Song = song;
        }

        public Song Song { get; private set; }
        public bool Selected { get; set; }
        public bool AllowSelection { get; set; }
    }
}
