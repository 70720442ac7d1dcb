/*
 * Shows the songs of one song list in a RecyclerView and lets the user filter them by search text,
 * reorder them by dragging, remove selected songs, open a song, and rename, duplicate or delete
 * the list. The list comes through the static SongList property, and an optional
 * InitialSearchString, which are set before the activity starts. The first fetch starts from
 * OnPrepareOptionsMenu, once the search view exists, and its async completion handler fills the
 * adapter; _busyLevel keeps a second fetch from starting while one is running. Delete mode is a
 * toggled state that swaps the floating buttons, shows the select-all bar and turns item clicks
 * into selection toggles.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget.Helper;
using Android.Support.V7.Widget;
using Zaldevex.Utility;
using System.Linq;
using System;

namespace Zaldevex   {

	[Activity(Label = "Song List")]
	class SongsInSongListActivity : ZaldevexActivity, SearchView.IOnQueryTextListener, ISongViewModelClickedHandler    	{

		#region Public Properties

		/// <summary>
		/// Static, so it must be set before the activity starts; InitializeView reads it for the
		/// title and the drag callback reads its Id, and a duplication replaces it with the copy.
		/// </summary>
		public static SongListInfo	SongList			{ get; set;	}
		/// <summary>
		/// Applied to the search view only on the first menu preparation, then set to null so later
		/// menu rebuilds don't reapply it.
		/// </summary>
		public static string 		InitialSearchString { get; set; }

		#endregion

		#region Helper Classes

		/// <summary>
		/// Request codes for StartActivityForResult, numbered 1, 2 and 3; an Ok result for any of
		/// them triggers a fresh fetch of the songs.
		/// </summary>
		private enum Request	{
			RetrieveSongInfoCompleted = 1,
			AddSyncOrDemoSongToSongListCompleted,
			SettingsCompleted
		}

		/// <summary>
		/// Links drag gestures to the adapter and to the stored order; swiping is never enabled
		/// because the swipe flags are 0.
		/// </summary>
		private class ItemTouchHelperCallback : ItemTouchHelper.Callback	{

			public ItemTouchHelperCallback(SongsInSongListActivity activity, SongsAdapter songsAdapter)	{

				_activity = activity;
				_adapter = songsAdapter;
			}

			private SongsInSongListActivity	_activity;
			private SongsAdapter			_adapter;

			/// <summary>
			/// Turns the drag highlight on for the picked-up item; ItemTouchHelper passes a null
			/// holder when the state returns to idle, and ClearView turns the highlight off then.
			/// </summary>
			public override void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState)	{

				if (viewHolder != null)	{
					((SongListViewItemControl)viewHolder.ItemView).NotifyDrag(actionState == ItemTouchHelper.ActionStateDrag);
				}
			}

			public override void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)	{

				if (viewHolder != null)	{
					((SongListViewItemControl)viewHolder.ItemView).NotifyDrag(false);
				}
			}

			/// <summary>
			/// Each step of a drag reorders the adapter and swaps the two stored positions at once,
			/// so dragging A past B and C makes two separate swaps in storage. Returning false
			/// means ItemTouchHelper treats the move as not handled here.
			/// </summary>
			public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)	{

				var itemControl = ((SongListViewItemControl)viewHolder.ItemView);
			
				if (target != null)	{

					var targetItemControl = ((SongListViewItemControl)target.ItemView);

					_adapter.MoveBefore (itemControl.Song, targetItemControl.Song);
					// The swap is keyed by SongListMemberId, the song's entry in this list, rather
					// than by the song itself.
					new ZaldevexService (_activity.FilesDir.Path).SwapSongPositions (SongList.Id, itemControl.Song.Song.Info.SongListMemberId, targetItemControl.Song.Song.Info.SongListMemberId);
				}
				return false;
			}

			public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)	{
			}

			public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)	{
			
				// Only vertical dragging, and only when the adapter allows reordering; otherwise
				// both flags are 0 and the row can't be moved.
				return MakeMovementFlags (_adapter.AllowReordering ? (ItemTouchHelper.Up | ItemTouchHelper.Down) : 0, 0);
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// SetContentView must run before InitializeView, because InitializeView looks up views
		/// from this layout.
		/// </summary>
		protected override void OnCreate(Bundle bundle)	{

			base.OnCreate(bundle);

			ActionBar.SetBackgroundDrawable(new ColorDrawable (ZaldevexApp.BackgroundColor));

			SetContentView(Resource.Layout.ActivitySongsInSongList);
			InitializeTTS();

			ActionBar.SetDisplayHomeAsUpEnabled(true);

			InitializeView();
		}

		public override bool OnPrepareOptionsMenu(IMenu menu)	{

			// OnPrepareOptionsMenu runs again whenever the menu is invalidated, as ClearSearchView
			// does, so the empty-menu check makes the setup below run once.
			if (menu.Size() == 0)	{

				// Create our top toolbar menu
				MenuInflater.Inflate(Resource.Menu.SongsInSongListOptionsMenu, menu);

				if (Build.VERSION.SdkInt >= BuildVersionCodes.P)	{
					menu.SetGroupDividerEnabled(true);
				}

				// The menu checkbox starts from the stored setting, and the same setting decides
				// whether the adapter shows durations.
				_miShowSongDurations = menu.FindItem(Resource.Id._miShowSongDurations);
				IZaldevexService svc = new ZaldevexService(FilesDir.Path);
				_miShowSongDurations.SetChecked(svc.GetSettings().ShowSongDurations);

				// Special formatting for our search view
				var searchItem = menu.FindItem(Resource.Id._miSearch);
				_searchView = (SearchView)searchItem.ActionView;

				// An unlimited maximum width lets the expanded search view fill the action bar.
				_searchView.SetMaxWidth(Int32.MaxValue);
				_searchView.SetQueryHint("Find songs");

				// Listen for query text changes
				_searchView.SetOnQueryTextListener(this);

				// The first fetch happens here rather than in OnCreate because the completion
				// handler reads _searchView.Query, which needs the search view created above.
				if (_songsHaveNeverBeenRetrieved)	{

					if (!string.IsNullOrEmpty(InitialSearchString))	{
						_searchView.SetQuery(InitialSearchString, false);
						InitialSearchString = null;
					}

					GetSongs();
				}
			}

			// Return 'true' to display the menu
			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)	{

			switch (item.ItemId)	{

			case Android.Resource.Id.Home:

				OnBackPressed();
				return true;

			case Resource.Id._miRename:

				var dlgRename = new DlgSongListAction(this, DlgSongListAction.Action.RenameSongList, SongList);
				dlgRename.OnSongListRenamed += DlgRenameSongList_OnSongListRenamed;
				dlgRename.ShowDialog();
				return true;

			case Resource.Id._miDuplicate:

				var dlgDuplicate = new DlgSongListAction(this, DlgSongListAction.Action.DuplicateSongList, SongList);
				dlgDuplicate.OnSongListDuplicated += DlgDuplicateSongList_OnSongListDuplicated;
				dlgDuplicate.ShowDialog();
				return true;

			case Resource.Id._miDelete:

				// Confirm the deletion
				var deleteMsg = string.Format("Delete {0}?", SongList.Name);
				MessageBox.OnMessageBoxClosed += MessageBox_OnDeleteSongListConfirmed;
				MessageBox.Show(this, deleteMsg, "Confirm", true, MessageBox.Icon.Question, MessageBox.Buttons.YesNo);
				return true;

			case Resource.Id._miRemoveSongs:

				// Leaving delete mode is always allowed, but entering it needs at least one song.
				if (_deleteMode || _adapter.ItemCount > 0)	{
					ToggleDeleteMode();
				}
				else	{
					Toast.MakeText(this, "No songs to remove.", ToastLength.Short).Show();
				}
				return true;

			case Resource.Id._miShowSongDurations:

				// The toggled setting is saved first, then shown in the menu checkbox and the
				// adapter.
				IZaldevexService svc = new ZaldevexService(FilesDir.Path);
				var settings = svc.GetSettings();
				settings.ShowSongDurations = !settings.ShowSongDurations;
				svc.SetSettings(settings);

				_miShowSongDurations.SetChecked(settings.ShowSongDurations);
				_adapter.ShowSongDurations = settings.ShowSongDurations;
				return true;

			case Resource.Id._miSettings:

				var intent = new Intent(this, typeof(SettingsActivity));
				StartActivityForResult(intent, (int)Request.SettingsCompleted);
				OverridePendingTransition(Resource.Animation.SlideInFromRight, Resource.Animation.SlideOutToLeft);
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}

		protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)	{

			// Cancelled results are ignored, so the list is only refetched after an Ok result.
			if (resultCode == Android.App.Result.Ok)	{

				switch (requestCode)	{

				case (int)Request.RetrieveSongInfoCompleted:
				case (int)Request.AddSyncOrDemoSongToSongListCompleted:
				case (int)Request.SettingsCompleted:

					// Repopulate the list
					GetSongs();
					break;
				}
			}
		}

		#endregion

		#region Unique Methods

		private void InitializeView()	{

			// Wire up the views
			_layoutTitleBar = FindViewById<LinearLayout>(Resource.Id._layoutTitleBar);
			_lblNoSongs		= FindViewById<TextView>(Resource.Id._lblNoSongs);

			_chkSelectAll = FindViewById<CheckBox>(Resource.Id._chkSelectAll);
			_chkSelectAll.Click += _chkSelectAll_Click;

			_lblTotalSelected = FindViewById<TextView>(Resource.Id._lblTotalSelected);

			Title = SongList.Name;

			_fabRemoveSongs = FindViewById<Refractored.Fab.FloatingActionButton>(Resource.Id._fabRemoveSongs);
			_fabRemoveSongs.Click += _fabRemoveSongs_Click;

			_fabAdd = FindViewById<Refractored.Fab.FloatingActionButton>(Resource.Id._fabAddSongList);
			_fabAdd.Click += _fabAdd_Click;

			// Initialize our songs adapter
			IZaldevexService svc = new ZaldevexService(FilesDir.Path);
			// The adapter starts empty; Svc_GetSongsInSongListCompleted fills it once the fetch
			// finishes.
			_adapter   = new SongsAdapter(this, new List<Song>(), null, svc.GetSettings().ShowSongDurations);
			_listViewSongs = FindViewById<RecyclerView>(Resource.Id._listViewSongs);
			_listViewSongs.SetAdapter(_adapter);

			// Give it a layout manager with vertical flow
			_listViewSongs.SetLayoutManager(new LinearLayoutManager(this));

			var callback = new ItemTouchHelperCallback (this, _adapter);
			var touchHelper = new ItemTouchHelper (callback);
			// Attaching the helper enables the drag-to-reorder behaviour that
			// ItemTouchHelperCallback defines.
			touchHelper.AttachToRecyclerView(_listViewSongs);
		}

		private void GetSongs()	{

			// Are we busy?
			if (_busyLevel != 0)	{

				// Yup, let 'em know!
				var busyMsg = "Hang on - I'm busy!";
				Toast.MakeText(this, busyMsg, ToastLength.Short).Show();
				Say(busyMsg, "English");
				return;
			}

			// Kick things off by trying to retrieve the data
			_busyLevel++;
			ShowProgressBar(true);
			ShowStatusMessage(StatusMessageType.Informational, "Getting songs...");

			IZaldevexService svc = new ZaldevexService(this.FilesDir.Path);
			// A new service is made for each fetch, and the completion handler unsubscribes itself
			// from it.
			svc.GetSongsInSongListCompleted += Svc_GetSongsInSongListCompleted;
			svc.GetSongsInSongListAsync(SongList.Id);
		}

		private void ToggleDeleteMode()	{
			
			_deleteMode = !_deleteMode;

			ActionBar.Title = _deleteMode ? "Remove Songs" : SongList.Name;
			ActionBar.SetDisplayHomeAsUpEnabled(!_deleteMode);
			_adapter.AllowSelection(_deleteMode);
			// Setting the same adapter again makes the RecyclerView rebind every row, so the
			// selection state shows at once.
			_listViewSongs.SetAdapter(_adapter);

			_chkSelectAll.Checked	  = false;
			_lblTotalSelected.Text	  = string.Empty;
			_layoutTitleBar.Visibility = _deleteMode ? ViewStates.Visible : ViewStates.Gone;
			if (_deleteMode)	{
				// The count label only matters in delete mode, because the title bar that holds it
				// is hidden otherwise.
				UpdateSelectedCount();
			}

			_fabAdd.Visibility		  = _deleteMode ? ViewStates.Gone : ViewStates.Visible;
			_fabRemoveSongs.Visibility = _deleteMode ? ViewStates.Visible : ViewStates.Gone;
		}

		private void UpdateSelectedCount()	{

			// Counts come from the adapter: with 10 songs and none selected the label reads "10
			// SONGS", and with 3 selected it reads "3/10 SELECTED".
			var totalSongs = _adapter.ItemCount;
			var totalSelected = _adapter.GetSelectedSongs().Count();

			if (totalSelected == 0)	{
				_lblTotalSelected.Text = string.Format("{0} SONGS", totalSongs);
			}
			else	{
				_lblTotalSelected.Text = string.Format("{0}/{1} SELECTED", totalSelected, totalSongs);
			}
		}

		private void ShowHideEmptyStateMessage()	{

			// Should we show the empty state message?
			var shouldShowIt = !new ZaldevexService(FilesDir.Path).SongListContainsSongs(SongList.Id);

			if (shouldShowIt)	{
				ClearSearchView();
			}

			_listViewSongs.Visibility = shouldShowIt ? ViewStates.Gone    : ViewStates.Visible;
			_lblNoSongs.Visibility	   = shouldShowIt ? ViewStates.Visible : ViewStates.Gone;

			_fabRemoveSongs.Visibility = _deleteMode && !shouldShowIt ? ViewStates.Visible : ViewStates.Gone;

			// If delete mode is on and the list has become empty, OnBackPressed leaves delete mode
			// because its first branch calls ToggleDeleteMode.
			if (_deleteMode && shouldShowIt)	{
				// Pseudo onBackPressed
				OnBackPressed();
			}
		}

		private void ClearSearchView()	{

			// Invalidating the menu calls OnPrepareOptionsMenu again, and its empty-menu check
			// stops the menu and search view from being set up a second time.
			_searchView.OnActionViewCollapsed();
			InvalidateOptionsMenu();
		}

		#endregion

		#region Event Handlers

		void _chkSelectAll_Click(object sender, EventArgs e)	{
			_adapter.SelectAll(_chkSelectAll.Checked);
			UpdateSelectedCount();
		}

		void _fabRemoveSongs_Click(object sender, EventArgs e)	{

			// Kept in a field so the confirmation handler can use the same ids once the dialog
			// closes.
			_idsOfSongsBeingRemoved = _adapter.GetSelectedSongIds();
			if (!_idsOfSongsBeingRemoved.Any())	{
				Toast.MakeText(this, "No songs selected.", ToastLength.Short).Show();
				return;
			}

			var totalSongsToRemove = _idsOfSongsBeingRemoved.Count();
			// Three selected songs give "3 songs"; a single song is named instead, as "Artist -
			// Title".
			_namesOfSongsBeingRemoved = string.Format("{0} songs", totalSongsToRemove);

			if (totalSongsToRemove == 1)	{
				var song = _adapter.GetSongBySongListMemberId(_idsOfSongsBeingRemoved.First());
				_namesOfSongsBeingRemoved = string.Format ("{0} - {1}", song.Info.Artist, song.Info.Title);
			}

			// Confirm the deletion
			var msg = string.Format("Remove {0}?", _namesOfSongsBeingRemoved);
			// Declared as null first so the lambda can refer to itself and unsubscribe, which
			// makes this a one-time handler on the shared static event.
			EventHandler<MessageBox.Result> onClosed = null;
			MessageBox.OnMessageBoxClosed += onClosed = (object o, MessageBox.Result msgBoxResult) => {
				MessageBox.OnMessageBoxClosed -= onClosed;

				if (msgBoxResult == MessageBox.Result.Yes)	{

					new ZaldevexService(FilesDir.Path).RemoveSongsFromSongList(SongList.Id, _idsOfSongsBeingRemoved);

					// Clear this checkbox, because it can cause a problem when we clear the search view below
					_chkSelectAll.Checked = false;

					HideKeyboard();
					ClearSearchView();
					ToggleDeleteMode();

					var toastMsg = string.Format("Removed {0}.", _namesOfSongsBeingRemoved);
					Toast.MakeText(this, toastMsg, ToastLength.Short).Show();

					// Simple way to repopulate the list.
					GetSongs();
				}
			};
			MessageBox.Show(this, msg, "Confirm", true, MessageBox.Icon.Question, MessageBox.Buttons.YesNo);
		}

		void _fabAdd_Click(object sender, EventArgs e)	{

			HideKeyboard();

			AddSongsToSongListActivity.SongList = SongList;
			var intent = new Intent (this, typeof(AddSongsToSongListActivity));
			StartActivityForResult(intent, (int)Request.AddSyncOrDemoSongToSongListCompleted);
			OverridePendingTransition(Resource.Animation.SlideInFromRight, Resource.Animation.SlideOutToLeft);
		}

		void DlgRenameSongList_OnSongListRenamed (object sender, SongListInfo e)
		{
			((DlgSongListAction)sender).OnSongListRenamed -= DlgRenameSongList_OnSongListRenamed;

			// Updates the shared SongList object in place, so anything else holding it sees the
			// new name.
			SongList.Name = e.Name;
			Title = SongList.Name;
		}

		void DlgDuplicateSongList_OnSongListDuplicated (object sender, SongListInfo e)
		{
			((DlgSongListAction)sender).OnSongListDuplicated -= DlgDuplicateSongList_OnSongListDuplicated;
			// From here on every action on this screen applies to the duplicate, including the
			// refetch below.
			SongList = e;
			Title = SongList.Name;

			GetSongs ();
		}

		void MessageBox_OnDeleteSongListConfirmed (object sender, MessageBox.Result e)
		{
			MessageBox.OnMessageBoxClosed -= MessageBox_OnDeleteSongListConfirmed;

			if (e == MessageBox.Result.Yes)
			{
				// Delete the song list
				IZaldevexService svc = new ZaldevexService (FilesDir.Path);
				var listOfOneId = new List<Guid>(){ SongList.Id };
				svc.DeleteSongLists (listOfOneId);

				// Close this activity and return to the song lists activity
				SetResult (Android.App.Result.Ok, new Intent ());
				Finish ();
			}
		}

		void Svc_GetSongsInSongListCompleted (object sender, ZaldevexServiceResponse<List<Song>> e)
		{
			// Just finished retrieval of song list
			_busyLevel--;
			ShowProgressBar(false);
			HideStatusMessage();
			HideKeyboard();

			((IZaldevexService)sender).GetSongsInSongListCompleted -= Svc_GetSongsInSongListCompleted;

			// Did the retrieval go well?
			if (!e.Success || !string.IsNullOrEmpty(e.Error))	{
				ShowStatusMessage(StatusMessageType.Failure, e.Error);
				return;
			}

			// Yipee - new song lists!
			_adapter.ReplaceContents(e.Result);
			// Selection mode is set again after new contents arrive, so a refetch during delete
			// mode keeps the rows selectable.
			_adapter.AllowSelection (_deleteMode);
			_adapter.NotifyDataSetChanged();

			if (_songsHaveNeverBeenRetrieved)	{
				_songsHaveNeverBeenRetrieved = false;

				// Simulate the entry of a search string, if it was specified
				if (!string.IsNullOrEmpty(_searchView.Query))	{
					_searchView.Iconified = false;
				}
			}

			// The select-all checkbox is reset after every fetch, and the count label is rebuilt
			// from the new contents.
			_chkSelectAll.Checked = false;
			UpdateSelectedCount();
			_fabAdd.Visibility	   = _deleteMode ? ViewStates.Gone : ViewStates.Visible;

			ShowHideEmptyStateMessage();
		}

		public override void OnBackPressed()	{

			// Back first leaves delete mode, then collapses an open search, and only then finishes
			// with an Ok result; the Home button takes the same path.
			if (_deleteMode)	{
				_fabRemoveSongs.Visibility = ViewStates.Gone;
				ToggleDeleteMode();
			}
			else if (!_searchView.Iconified)	{

				ClearSearchView();

			}
			else	{
				
				var intent = new Intent ();
				SetResult (Android.App.Result.Ok, intent);
				Finish ();
			}
		}

		/// <summary>
		/// Filters as each character is typed, then sets the select-all checkbox from the rows now
		/// visible.
		/// </summary>
		public bool OnQueryTextChange(string newText)	{

			_adapter.ApplyFilter(newText);
			_chkSelectAll.Checked = _adapter.AreAllSelected();

			UpdateSelectedCount();
			return true;
		}

		public bool OnQueryTextSubmit(string query)	{
			// Returning false leaves submit handling to SearchView, because filtering already
			// happens as text changes.
			return false;
		}

		public void OnSongViewModelClicked(SongViewModel songViewModel)	{

			// Remove the keyboard
			HideKeyboard();

			// In delete mode a tap only toggles that song's selection and never opens the song.
			if (_deleteMode)	{

				// Toggle the selection state
				songViewModel.Selected = !songViewModel.Selected;
				_adapter.NotifyDataSetChanged();
				_chkSelectAll.Checked = _adapter.AreAllSelected();

				UpdateSelectedCount();
				_fabRemoveSongs.Visibility = ViewStates.Visible;

				return;
			}

			// Activate the song
			SongActivity.Song = songViewModel.Song;
			var intent = new Intent(this, typeof(SongActivity));
			StartActivityForResult(intent, (int)Request.RetrieveSongInfoCompleted);
			OverridePendingTransition(Resource.Animation.SlideInFromRight, Resource.Animation.SlideOutToLeft);
		}

		#endregion

		// Unique data members - shouldn't serialize these (i.e. save them in bundle)
		private bool			_songsHaveNeverBeenRetrieved = true;

		// Data members
		private SongsAdapter _adapter;
		/// <summary>
		/// True while rows are selectable for removal; ToggleDeleteMode flips it and keeps the
		/// title, buttons and title bar in step.
		/// </summary>
		private bool  _deleteMode;
		/// <summary>
		/// Filled when the remove button is pressed and read by the confirmation handler that
		/// follows.
		/// </summary>
		private IEnumerable<Guid> _idsOfSongsBeingRemoved;
		private string _namesOfSongsBeingRemoved;

		// Objects
		private IMenuItem          _miShowSongDurations;
		private SearchView  	   _searchView;
		private LinearLayout	   _layoutTitleBar;
		private CheckBox    	   _chkSelectAll;
		private TextView    	   _lblTotalSelected;
		private RecyclerView 	   _listViewSongs;
		private TextView    	   _lblNoSongs;
		private Refractored.Fab.FloatingActionButton	_fabAdd;
		private Refractored.Fab.FloatingActionButton	_fabRemoveSongs;
	}
}
