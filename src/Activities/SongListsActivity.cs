/*
 * Lists the song lists in a ListView with a search box that narrows them to lists containing
 * matching songs, a sort dialog, and a delete mode in which taps select lists for a confirmed bulk
 * delete. The full set is loaded asynchronously by GetSongLists and Svc_GetSongListsCompleted,
 * guarded by the inherited _busyLevel, while typing in the search box queries the service
 * synchronously and replaces the adapter's contents. Opening a list hands it and the current query
 * to SongsInSongListActivity through static properties, and any return from there reloads the
 * lists.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Zaldevex
{
    [Activity(Label = "Song Lists")]
    class SongListsActivity : ZaldevexActivity, SearchView.IOnQueryTextListener, AdapterView.IOnItemClickListener
    {
        #region Private Properties

        /// <summary>
        /// Kept for the activity's life; loads, searches and sorts all act on this one instance.
        /// </summary>
        private SongListsAdapter _adapter;
        /// <summary>
        /// Stays null until the options menu is first prepared; the load handler checks for that
        /// before reading the query.
        /// </summary>
        private SearchView _searchView;
        private ListView _listViewSongLists;
        private TextView _lblNoSongLists;
        private Refractored.Fab.FloatingActionButton _fabAddSongList;
        private Refractored.Fab.FloatingActionButton _fabDeleteSongList;
        /// <summary>
        /// Flipped only by ToggleDeleteMode; while true, row taps select lists instead of opening
        /// them.
        /// </summary>
        private bool _deleteMode;

        #endregion // Private Properties

        #region Overrides

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            ActionBar.SetBackgroundDrawable(new ColorDrawable(ZaldevexApp.BackgroundColor));
            SetContentView(Resource.Layout.ActivitySongLists);
            InitializeTTS();

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            InitializeView();
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // Inflating only into an empty menu keeps the items and the search view from being set
            // up twice on later prepare calls.
            if (menu.Size() == 0)
            {
                MenuInflater.Inflate(Resource.Menu.SongListsOptionsMenu, menu);

                IMenuItem miSearch = menu.FindItem(Resource.Id._miSearch);
                _searchView = (SearchView)miSearch.ActionView;
                // int.MaxValue lets the expanded search view take the whole width the action bar
                // gives it.
                _searchView.SetMaxWidth(int.MaxValue);
                _searchView.SetQueryHint("Find songs");
                _searchView.SetOnQueryTextListener(this);
            }

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case global::Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;

                case Resource.Id._miSort:
                    {
                        ZaldevexService zaldevexService = new ZaldevexService(FilesDir.Path);
                        // The dialog starts from the stored sort spec; the new choice is stored
                        // and applied only when it closes.
                        DlgSongListListSort sortDlg = new DlgSongListListSort(this, zaldevexService.GetSongListSortSpec());
                        sortDlg.OnDialogClosed += sortDlg_OnDialogClosed;
                        sortDlg.ShowDialog();
                    }
                    return true;

                case Resource.Id._miDelete:
                    ToggleDeleteMode();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Every return reloads, whatever the result code, since the child screen may have changed
        /// the lists.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [global::Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            GetSongLists();
        }

        public override void OnBackPressed()
        {
            // Back unwinds one level at a time: delete mode first, then an open search, and only
            // then closes with Ok.
            if (_deleteMode)
            {
                ToggleDeleteMode();
                return;
            }

            if (!_searchView.Iconified)
            {
                _searchView.OnActionViewCollapsed();
                InvalidateOptionsMenu();
                return;
            }

            SetResult(Result.Ok, new Intent());
            Finish();
        }

        public bool OnQueryTextChange(string newText)
        {
            ZaldevexService zaldevexService = new ZaldevexService(FilesDir.Path);
            // Each keystroke runs a synchronous service query and replaces the whole adapter
            // contents.
            _adapter.ReplaceContents(zaldevexService.GetSongListsContainingSongs(newText));
            return true;
        }

        public bool OnQueryTextSubmit(string query)
        {
            // Returning false leaves submit handling to the SearchView's default behaviour.
            return false;
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            HideKeyboard();

            // The position indexes the adapter's current contents, which may be filtered or
            // sorted.
            SongListViewModel songList = (SongListViewModel)_adapter.GetItemAt(position);
            if (_deleteMode)
            {
                songList.Selected = !songList.Selected;
                _adapter.NotifyDataSetChanged();
                return;
            }

            SongsInSongListActivity.SongList = songList.SongList;
            // The current query is passed on so the next screen can open with the same filter.
            SongsInSongListActivity.InitialSearchString = _searchView.Query;
            StartActivityForResult(new Intent(this, typeof(SongsInSongListActivity)), 1);
            OverridePendingTransition(Resource.Animation.SlideInFromRight, Resource.Animation.SlideOutToLeft);
        }

        #endregion // Overrides

        #region Event Handlers

        private void _fabAddSongList_Click(object sender, EventArgs e)
        {
            DlgSongListAction dlg = new DlgSongListAction(this, DlgSongListAction.Action.AddSongList, null);
            dlg.OnSongListAdded += (s, songList) => GetSongLists();
            dlg.ShowDialog();
        }

        private void _fabDeleteSongList_Click(object sender, EventArgs e)
        {
            List<Guid> ids = _adapter.GetSelectedSongLists().Select(p => p.SongList.Id).ToList();
            if (!ids.Any())
            {
                Toast.MakeText(this, "No song lists selected.", ToastLength.Short).Show();
                return;
            }

            // OnMessageBoxClosed is a static event, so the handler is attached just for this
            // confirmation and removes itself when the box closes.
            MessageBox.OnMessageBoxClosed += MessageBox_OnDeleteSongListsConfirmed;
            MessageBox.Show(this, string.Format("Delete {0} song list{1}?", ids.Count, ids.Count == 1 ? string.Empty : "s"), "Confirm", true, MessageBox.Icon.Question, MessageBox.Buttons.YesNo);
        }

        private void MessageBox_OnDeleteSongListsConfirmed(object sender, MessageBox.Result e)
        {
            MessageBox.OnMessageBoxClosed -= MessageBox_OnDeleteSongListsConfirmed;

            if (e == MessageBox.Result.Yes)
            {
                ZaldevexService zaldevexService = new ZaldevexService(FilesDir.Path);
                // The selection is read again at confirmation time rather than reusing the ids
                // counted for the prompt.
                zaldevexService.DeleteSongLists(_adapter.GetSelectedSongLists().Select(p => p.SongList.Id).ToList());
                ToggleDeleteMode();
                GetSongLists();
            }
        }

        private void sortDlg_OnDialogClosed(object sender, SongListSortSpec sortSpec)
        {
            ((DlgSongListListSort)sender).OnDialogClosed -= sortDlg_OnDialogClosed;

            ZaldevexService zaldevexService = new ZaldevexService(FilesDir.Path);
            zaldevexService.SetSongListSortSpec(sortSpec);
            // The spec is stored for later visits and applied to the current contents without a
            // reload.
            _adapter.ApplySort(sortSpec);
        }

        private void Svc_GetSongListsCompleted(object sender, ZaldevexServiceResponse<List<SongListInfo>> e)
        {
            _busyLevel -= 1;
            ShowProgressBar(false);
            HideStatusMessage();

            ((ZaldevexService)sender).GetSongListsCompleted -= Svc_GetSongListsCompleted;

            if (!e.Success || !string.IsNullOrEmpty(e.Error))
            {
                ShowStatusMessage(StatusMessageType.Failure, e.Error);
                return;
            }

            // When a search view exists its current query is reapplied through the service, so a
            // reload after returning from a child keeps the user's filter.
            _adapter.ReplaceContents(_searchView == null ? e.Result : ((ZaldevexService)sender).GetSongListsContainingSongs(_searchView.Query));
            // The empty label and list visibility follow e.Result, the unfiltered set, so a query
            // that matches nothing still shows the empty list rather than the label.
            _lblNoSongLists.Visibility = e.Result.Any() ? ViewStates.Gone : ViewStates.Visible;
            _listViewSongLists.Visibility = e.Result.Any() ? ViewStates.Visible : ViewStates.Gone;
        }

        #endregion // Event Handlers

        #region Private Methods

        private void InitializeView()
        {
            _lblNoSongLists = FindViewById<TextView>(Resource.Id._lblNoSongLists);

            _fabAddSongList = FindViewById<Refractored.Fab.FloatingActionButton>(Resource.Id._fabAddSongList);
            _fabAddSongList.Click += _fabAddSongList_Click;

            _fabDeleteSongList = FindViewById<Refractored.Fab.FloatingActionButton>(Resource.Id._fabDeleteSongList);
            _fabDeleteSongList.Click += _fabDeleteSongList_Click;

            ZaldevexService zaldevexService = new ZaldevexService(FilesDir.Path);
            _adapter = new SongListsAdapter(this, new List<SongListInfo>(), zaldevexService.GetSongListSortSpec());

            _listViewSongLists = FindViewById<ListView>(Resource.Id._listViewSongLists);
            _listViewSongLists.Adapter = _adapter;

            GetSongLists();
        }

        private void GetSongLists()
        {
            // While a load is in progress another one is dropped, with a toast and a spoken
            // message.
            if (_busyLevel != 0)
            {
                string message = "Hang on - I'm busy!";
                Toast.MakeText(this, message, ToastLength.Short).Show();
                Say(message);
                return;
            }

            _busyLevel += 1;
            ShowProgressBar(true);
            ShowStatusMessage(StatusMessageType.Informational, "Getting song lists...");

            ZaldevexService zaldevexService = new ZaldevexService(FilesDir.Path);
            zaldevexService.GetSongListsCompleted += Svc_GetSongListsCompleted;
            zaldevexService.GetSongListsAsync();
        }

        private void ToggleDeleteMode()
        {
            // Title, adapter selection mode and floating buttons all follow the flag, so after
            // each toggle exactly one of add or delete is visible.
            _deleteMode = !_deleteMode;

            ActionBar.Title = _deleteMode ? "Delete Lists" : "Song Lists";
            _adapter.AllowSelection(_deleteMode);
            _fabAddSongList.Visibility = _deleteMode ? ViewStates.Gone : ViewStates.Visible;
            _fabDeleteSongList.Visibility = _deleteMode ? ViewStates.Visible : ViewStates.Gone;
        }

        #endregion // Private Methods
    }
}
