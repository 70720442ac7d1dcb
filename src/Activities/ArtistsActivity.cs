/*
 * Shows the artist list with search and sort, and opens SongsByArtistActivity when an artist is
 * tapped. Loading runs through GetArtists, which uses _busyLevel to refuse overlapping loads and
 * finishes in Svc_GetArtistsCompleted, where the adapter is filled and re-sorted with the saved
 * sort spec. The initial load and the return from settings pass forceReload false, and the
 * download-latest menu item passes true. The sort dialog saves its result through the service and
 * applies it straight to the adapter.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace Zaldevex
{
    [Activity(Label = "Artists")]
    internal class ArtistsActivity : ZaldevexActivity, SearchView.IOnQueryTextListener, IArtistClickedHandler
    {
        private ArtistsAdapter _adapter;
        private SearchView _searchView;
        private RecyclerView _listViewArtists;

        protected override void OnCreate( Bundle bundle ) {
            base.OnCreate( bundle );

            ActionBar.SetBackgroundDrawable( new Android.Graphics.Drawables.ColorDrawable( ZaldevexApp.BackgroundColor ) );

            SetContentView( Resource.Layout.ActivityArtists );

            InitializeTTS();

            ActionBar.SetDisplayHomeAsUpEnabled( true );

            InitializeView();
        }

        public override bool OnPrepareOptionsMenu( IMenu menu ) {
            // Inflates only on the first call, so a menu rebuilt after InvalidateOptionsMenu keeps
            // the same SearchView reference.
            if( menu.Size() == 0 ) {
                // Create options menu

                MenuInflater.Inflate( Resource.Menu.ArtistsOptionsMenu, menu );

                // We set up the SearchView here because it can't be created from XML using ActionProvider, and we need a reference to it in this same class
                var miFilter = menu.FindItem( Resource.Id._miSearch );
                _searchView = (SearchView)miFilter.ActionView;
                _searchView.SetMaxWidth( int.MaxValue );
                _searchView.SetQueryHint( "Search artists" );
                _searchView.SetOnQueryTextListener( this );
            }
            return true;
        }
        public override bool OnOptionsItemSelected( IMenuItem item ) {
            switch( item.ItemId ) {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;

                case Resource.Id._miDownloadLatest:
                    // Passes forceReload true to the service, which also changes the status text
                    // to "Updating artists...".
                    GetArtists( true );
                    return true;

                case Resource.Id._miSort:
                    var svc = new ZaldevexService( FilesDir.Path );
                    var sortSpec = svc.GetArtistSortSpec();
                    var sortDlg = new DlgArtistListSort( this, sortSpec );
                    // sortDlg_OnDialogClosed detaches this handler once the dialog closes.
                    sortDlg.OnDialogClosed += sortDlg_OnDialogClosed;
                    sortDlg.ShowDialog();
                    return true;

                case Resource.Id._miSettings:
                    var stgIntent = new Intent( this, typeof( SettingsActivity ) );
                    StartActivityForResult( stgIntent, (int)RequestCode.Settings );
                    OverridePendingTransition( Resource.Animation.SlideInFromRight, Resource.Animation.SlideOutToLeft );
                    return true;
            }
            return base.OnOptionsItemSelected( item );
        }
        protected override void OnActivityResult( int requestCode, Result resultCode, Intent data ) {
            // Artists are reloaded without forcing only when the settings screen returns Ok.
            if( resultCode == Result.Ok && requestCode == (int)RequestCode.Settings )
                GetArtists( false );
        }
        public override void OnBackPressed() {
            // Back first collapses an open search; otherwise it returns Result.Canceled and plays
            // the reverse slide animation before finishing.
            if( !_searchView.Iconified ) {
                _searchView.OnActionViewCollapsed();
                InvalidateOptionsMenu();
            }
            else {
                var data = new Intent();
                SetResult( Result.Canceled, data );
                OverridePendingTransition( Resource.Animation.SlideInFromLeft, Resource.Animation.SlideOutToRight );
                Finish();
            }
        }

        public bool OnQueryTextChange( string newText ) {
            // The filter is applied on every keystroke, not only on submit.
            _adapter.ApplyFilter( newText );
            return true;
        }
        public bool OnQueryTextSubmit( string query ) {
            return false;
        }

        public void OnArtistClicked( Artist artist ) {
            HideKeyboard();

            var intent = new Intent( this, typeof( SongsByArtistActivity ) );
            // The artist is handed over through a static property rather than intent extras, so it
            // must be set before StartActivity.
            SongsByArtistActivity.Artist = artist;
            StartActivity( intent );
            OverridePendingTransition( Resource.Animation.SlideInFromRight, Resource.Animation.SlideOutToLeft );
        }

        private void InitializeView() {
            var svc = new ZaldevexService( FilesDir.Path );
            // The adapter starts empty with the saved sort spec; the artists arrive in
            // Svc_GetArtistsCompleted.
            _adapter = new ArtistsAdapter( this, new List<Artist>(), svc.GetArtistSortSpec() );
            _listViewArtists = FindViewById<RecyclerView>( Resource.Id._listViewArtists );
            _listViewArtists.SetAdapter( _adapter );
            _listViewArtists.SetLayoutManager( new LinearLayoutManager( this ) );

            GetArtists( false );
        }

        private void GetArtists( bool forceReload ) {
            // Refuses a second load while one is pending; the counter is decremented in
            // Svc_GetArtistsCompleted.
            if( _busyLevel != 0 ) {
                var msg = "Hang on - I'm busy!";
                Toast.MakeText( this, msg, ToastLength.Short ).Show();
                Say( msg );
                return;
            }
            _busyLevel++;
            ShowProgressBar( true );
            ShowStatusMessage( StatusMessageType.Informational, forceReload ? "Updating artists..." : "Getting artists..." );

            var svc = new ZaldevexService( FilesDir.Path );
            // Subscribes before starting the call so the completion event reaches this handler.
            svc.GetArtistsCompleted += Svc_GetArtistsCompleted;
            svc.GetArtistsAsync( forceReload );
        }

        private void sortDlg_OnDialogClosed( object sender, ArtistSortSpec sortSpec ) {
            DlgArtistListSort dialog = (DlgArtistListSort)sender;
            // Detaches from the closed dialog, then saves the spec and re-sorts the adapter.
            dialog.OnDialogClosed -= sortDlg_OnDialogClosed;

            var svc = new ZaldevexService( FilesDir.Path );
            svc.SetArtistSortSpec( sortSpec );
            _adapter.ApplySort( sortSpec );
        }
        private void Svc_GetArtistsCompleted( object sender, ZaldevexServiceResponse<List<Artist>> e ) {
            // Released before the error check, so a failed load still frees the busy guard.
            _busyLevel--;
            ShowProgressBar( false );
            HideStatusMessage();

            var svc = (IZaldevexService)sender;
            svc.GetArtistsCompleted -= Svc_GetArtistsCompleted;

            // A non-empty Error is treated as a failure even if Success is true.
            if( !e.Success || !string.IsNullOrEmpty( e.Error ) ) {
                ShowStatusMessage( StatusMessageType.Failure, e.Error );
                return;
            }

            _adapter.ReplaceContents( e.Result );
            // Re-sorts the new contents with the spec stored by the service that raised the event.
            _adapter.ApplySort( svc.GetArtistSortSpec() );
        }
    }
}
