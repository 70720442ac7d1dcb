/*
 * Lets the user pick songs from the full song list and add them to the song list held in the
 * static SongList property. OnCreate builds an empty SongsAdapter with the saved sort spec and
 * duration setting, then calls GetSongs. GetSongs starts an async load whose completion handler
 * fills the adapter and turns on selection. Search text, row taps and the select-all checkbox each
 * change adapter state and then refresh the count label. The OK button sends the selected songs'
 * info to the service and finishes with Result.Ok, so SongList must be set before this activity
 * starts because that handler reads its Id.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Zaldevex.Utility;
using Refractored.Fab;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldevex
{
    [Activity(Label = "Add Songs")]
    internal class AddSongsToSongListActivity : ZaldevexActivity, SearchView.IOnQueryTextListener, ISongViewModelClickedHandler
    {
        /// <summary>
        /// Static, so the launching code sets it before the activity starts; it is read only when
        /// the OK button is pressed, to get the target list id.
        /// </summary>
        public static SongListInfo SongList { get; set; }

        private SongsAdapter _adapter;
        private SearchView _searchView;
        private IMenuItem _miShowSongDurations;

        private CheckBox _chkSelectAll;
        private TextView _lblTotalSelected;
        private RecyclerView _listViewSongs;

        private FloatingActionButton _fabOK;

        protected override void OnCreate( Bundle bundle ) {
            base.OnCreate( bundle );

            ActionBar.SetBackgroundDrawable( new Android.Graphics.Drawables.ColorDrawable( ZaldevexApp.BackgroundColor ) );

            SetContentView( Resource.Layout.ActivityAddSongsToSongList );

            InitializeTTS();

            ActionBar.SetDisplayHomeAsUpEnabled( true );

            InitializeView();
        }

        public override bool OnPrepareOptionsMenu( IMenu menu ) {
            // The menu is inflated only on the first call; later calls, such as after
            // InvalidateOptionsMenu in OnBackPressed, keep the existing items and the same
            // SearchView reference.
            if( menu.Size() == 0 ) {
                // Create options menu
                MenuInflater.Inflate( Resource.Menu.AddSongsToSongListOptionsMenu, menu );
                if( Build.VERSION.SdkInt >= BuildVersionCodes.P )
                    menu.SetGroupDividerEnabled( true );
                _miShowSongDurations = menu.FindItem( Resource.Id._miShowSongDurations );

                IZaldevexService svc = new ZaldevexService( FilesDir.Path );

                // Reads the persisted settings so the checkable menu item starts out matching the
                // saved duration flag.
                _miShowSongDurations.SetChecked( svc.GetSettings().ShowSongDurations );

                // We set up the SearchView here because it can't be created from XML using ActionProvider, and we need a reference to it in this same class
                var miFilter = menu.FindItem( Resource.Id._miSearch );
                _searchView = (SearchView)miFilter.ActionView;
                // int.MaxValue lets the expanded search field take the full width of the action
                // bar.
                _searchView.SetMaxWidth( int.MaxValue );
                _searchView.SetQueryHint( "Search songs" );
                _searchView.SetOnQueryTextListener( this );
            }
            return true;
        }
        public override bool OnOptionsItemSelected( IMenuItem item ) {
            IZaldevexService svc = new ZaldevexService( FilesDir.Path );
            switch( item.ItemId ) {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;

                case Resource.Id._miShowSongDurations:
                    // Toggles the flag, saves it, then pushes the new value to both the menu check
                    // mark and the adapter so all three stay in step.
                    var settings = svc.GetSettings();
                    settings.ShowSongDurations = !settings.ShowSongDurations;
                    svc.SetSettings( settings );
                    _miShowSongDurations.SetChecked( settings.ShowSongDurations );
                    _adapter.ShowSongDurations = settings.ShowSongDurations;
                    return true;

                case Resource.Id._miSort:
                    var sortSpec = svc.GetSongSortSpec();
                    var sortDlg = new DlgSongListSort( this, sortSpec );
                    // The handler unsubscribes itself in sortDlg_OnDialogClosed, so each dialog
                    // holds the subscription only until it closes.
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
            // Songs are reloaded only when the settings screen returns Ok; other request codes and
            // results are ignored.
            if( resultCode == Result.Ok && requestCode == (int)RequestCode.Settings )
                GetSongs();
        }
        public override void OnBackPressed() {
            // With the search field expanded, Back only collapses it and rebuilds the menu; the
            // next Back finishes with Result.Ok and an empty intent.
            if( !_searchView.Iconified ) {
                _searchView.OnActionViewCollapsed();
                InvalidateOptionsMenu();
            }
            else {
                var data = new Intent();
                SetResult( Result.Ok, data );
                Finish();
            }
        }

        public bool OnQueryTextChange( string newText ) {
            // The count label is refreshed after filtering because it reads ItemCount and the
            // selection from the adapter.
            _adapter.ApplyFilter( newText );
            UpdateSelectedCount();
            return true;
        }
        public bool OnQueryTextSubmit( string query ) {
            // Returning false leaves submit to the SearchView's default handling; filtering
            // already happens on every text change.
            return false;
        }

        public void OnSongViewModelClicked( SongViewModel songViewModel ) {
            HideKeyboard();
            // Toggles the row, redraws the whole list, and sets the select-all box to whether
            // every item is now selected.
            songViewModel.Selected = !songViewModel.Selected;
            _adapter.NotifyDataSetChanged();
            _chkSelectAll.Checked = _adapter.AreAllSelected();
            UpdateSelectedCount();
        }

        private void InitializeView() {
            // Hook up events and set control defaults
            _chkSelectAll = FindViewById<CheckBox>( Resource.Id._chkSelectAll );
            _chkSelectAll.Click += _chkSelectAll_Click;
            _lblTotalSelected = FindViewById<TextView>( Resource.Id._lblTotalSelected );
            _fabOK = FindViewById<FloatingActionButton>( Resource.Id._fabOK );
            _fabOK.Click += _fabOK_Click;

            var svc = new ZaldevexService( FilesDir.Path );
            var sortSpec = svc.GetSongSortSpec();
            var settings = svc.GetSettings();
            // Starts with an empty list; the real songs arrive in Svc_GetAllSongsCompleted.
            _adapter = new SongsAdapter( this, new List<Song>(), sortSpec, settings.ShowSongDurations );
            _listViewSongs = FindViewById<RecyclerView>( Resource.Id._listViewSongs );
            _listViewSongs.SetAdapter( _adapter );
            _listViewSongs.SetLayoutManager( new LinearLayoutManager( this ) );

            GetSongs();
        }

        private void GetSongs() {
            // While a load is pending, a second request is refused with a toast and speech;
            // _busyLevel is decremented again in the completion handler.
            if( _busyLevel != 0 ) {
                var msg = "Hang on - I'm busy!";
                Toast.MakeText( this, msg, ToastLength.Short ).Show();
                Say( msg );
                return;
            }
            _busyLevel++;
            ShowProgressBar( true );
            ShowStatusMessage( StatusMessageType.Informational, "Getting songs..." );

            var svc = new ZaldevexService( FilesDir.Path );
            // Subscribes before starting the call so the completion event reaches this handler.
            svc.GetAllSongsCompleted += Svc_GetAllSongsCompleted;
            svc.GetAllSongsAsync( false );
        }
        private void UpdateSelectedCount() {
            // For example, 40 songs with 3 selected shows "3/40 SELECTED", and 40 with none
            // selected shows "40 SONGS".
            var totalSongs = _adapter.ItemCount;
            var selectedSongs = _adapter.GetSelectedSongs().Count();
            if( selectedSongs == 0 ) {
                _lblTotalSelected.Text = $"{totalSongs} SONGS";
                return;
            }
            _lblTotalSelected.Text = $"{selectedSongs}/{totalSongs} SELECTED";
        }

        private void sortDlg_OnDialogClosed( object sender, SongSortSpec sortSpec ) {
            DlgSongListSort dialog = (DlgSongListSort)sender;
            // The sender is cast back to the dialog so the handler can detach before the new spec
            // is saved and applied to the adapter.
            dialog.OnDialogClosed -= sortDlg_OnDialogClosed;

            var svc = new ZaldevexService( FilesDir.Path );
            svc.SetSongSortSpec( sortSpec );
            _adapter.ApplySort( sortSpec );
        }
        private void _chkSelectAll_Click( object sender, System.EventArgs e ) {
            // The click has already toggled Checked by the time this runs, so the adapter receives
            // the new state.
            _adapter.SelectAll( _chkSelectAll.Checked );
            UpdateSelectedCount();
        }
        private void _fabOK_Click( object sender, System.EventArgs e ) {
            // A deferred LINQ query: Any, Select, Count and ElementAt below each run it again over
            // the adapter's current selection.
            var selectedSongs = _adapter.GetSelectedSongs().Select( p => p.Song );
            if( !selectedSongs.Any() ) {
                Toast.MakeText( this, "No songs selected.", ToastLength.Short ).Show();
                return;
            }

            var svc = new ZaldevexService( FilesDir.Path );
            svc.AddSongsToSongList( SongList.Id, selectedSongs.Select( p => p.Info ) );
            // One song gives its title, as in "Added <title>."; two or more give a count, as in
            // "Added 2 songs."
            string msg = selectedSongs.Count() == 1 ? selectedSongs.ElementAt( 0 ).Info.Title : $"{selectedSongs.Count()} songs";
            msg = $"Added {msg}.";
            Toast.MakeText( this, msg, ToastLength.Short ).Show();

            var data = new Intent();
            SetResult( Result.Ok, data );
            Finish();
        }

        private void Svc_GetAllSongsCompleted( object sender, ZaldevexServiceResponse<List<Song>> e ) {
            // The busy counter is released first, so the failure path below also frees the guard
            // in GetSongs.
            _busyLevel--;
            ShowProgressBar( false );
            HideStatusMessage();
            HideKeyboard();

            var svc = (IZaldevexService)sender;
            svc.GetAllSongsCompleted -= Svc_GetAllSongsCompleted;

            // A non-empty Error counts as a failure even when Success is true.
            if( !e.Success || !string.IsNullOrEmpty( e.Error ) ) {
                ShowStatusMessage( StatusMessageType.Failure, e.Error );
                return;
            }

            // After the contents are replaced, selection is enabled, select-all is cleared and the
            // count label is rebuilt from the new list.
            _adapter.ReplaceContents( e.Result );
            _adapter.AllowSelection( true );
            _adapter.NotifyDataSetChanged();
            _chkSelectAll.Checked = false;
            UpdateSelectedCount();
        }
    }
}
