/*
 * Callbacks through which list rows report a tapped song or artist.
 */
namespace Zaldevex
{
    interface ISongViewModelClickedHandler
    {
        void OnSongViewModelClicked(SongViewModel songViewModel);
    }

    interface IArtistClickedHandler
    {
        void OnArtistClicked(Artist artist);
    }
}
