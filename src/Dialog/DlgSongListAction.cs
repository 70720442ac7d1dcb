using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using Zaldevex.Utility;

namespace Zaldevex
{
	/// <summary>
	/// Dialog to allow creating a new song list
	/// </summary>
	internal class DlgSongListAction
	{
		/// <summary>
		/// Action type
		/// </summary>
		public enum Action
		{
			/// <summary>
			/// The action chooses the title, the button text, whether the name is prefilled, and
			/// which service call runs.
			/// </summary>
			AddSongList,
			RenameSongList,
			DuplicateSongList
		};

		/// <summary>
		/// Event fired when a song list has been added
		/// </summary>
		public event EventHandler<SongListInfo> OnSongListAdded;

		/// <summary>
		/// Event fired when a song list has been renamed
		/// </summary>
		public event EventHandler<SongListInfo> OnSongListRenamed;

		/// <summary>
		/// Event fired when a song list has been duplicated
		/// </summary>
		public event EventHandler<SongListInfo> OnSongListDuplicated;

		/// <summary>
		/// Constructor
		/// </summary>
		public DlgSongListAction(Context context, Action action, SongListInfo songListInfo)
		{
			_ctx = context;
			_action = action;
			_songListInfo = songListInfo;

			// Initialize the dialog
			_dlg = new Dialog(context);
			_dlg.RequestWindowFeature((int)WindowFeatures.NoTitle);
			_dlg.SetContentView(Resource.Layout.DlgSongListAction);
			_dlg.SetCancelable(true);
			_dlg.SetCanceledOnTouchOutside(true);

			// Get the title and modify it based on the state
			_lblTitle = _dlg.FindViewById<TextView>(Resource.Id._lblTitle);
			switch (action)
			{
				case Action.AddSongList:
					_lblTitle.Text = "New List";
					break;

				case Action.RenameSongList:
					_lblTitle.Text = "Rename List";
					break;

				case Action.DuplicateSongList:
					_lblTitle.Text = "Duplicate List";
					break;
			}

			_lblTitle.SetBackgroundColor(ZaldevexApp.BackgroundColor);
			_lblTitle.SetTextColor(Color.White);

			// Get control references
			_btnCreateRename = _dlg.FindViewById<Button>(Resource.Id._btnCreateRename);
			// The button starts enabled only when a list was supplied. Rename and Duplicate read
			// _songListInfo.Name and Id, so they need a list. For Add with null, the button stays
			// disabled until a name is typed.
			_btnCreateRename.Enabled = _songListInfo != null;
			switch (action)
			{
				case Action.AddSongList:
					_btnCreateRename.Text = "CREATE";
					break;

				case Action.RenameSongList:
					_btnCreateRename.Text = "RENAME";
					break;

				case Action.DuplicateSongList:
					_btnCreateRename.Text = "DUPLICATE";
					break;
			}
			ButtonHelper.SetColors(_btnCreateRename, Color.White, ZaldevexApp.BackgroundColor);
			_btnCreateRename.Click += OnCreateRenameButtonClicked;

			_editListName = _dlg.FindViewById<EditText>(Resource.Id._editListName);
			switch (action)
			{
				case Action.AddSongList:
					_editListName.Hint = "List name";
					break;

				case Action.RenameSongList:
					_editListName.Text = _songListInfo.Name;
					_editListName.Hint = "New list name";
					break;

				case Action.DuplicateSongList:
					_editListName.Text = _songListInfo.Name;
					_editListName.Hint = "List name";
					break;
			}
			// This is attached after the name is prefilled, so the prefill does not run the
			// handler. The starting enabled state comes from the check above.
			_editListName.TextChanged += _editListName_TextChanged;
		}

		/// <summary>
		/// Show the dialog
		/// </summary>
		public void ShowDialog()
		{
			_dlg.Show();
		}

		/// <summary>
		/// Handle the list name text change event
		/// </summary>
		private void _editListName_TextChanged(object sender, TextChangedEventArgs e)
		{
			// The name is trimmed here and again when it is used, so a name of only spaces keeps
			// the button disabled.
			string songListName = _editListName.Text.Trim();
			_btnCreateRename.Enabled = songListName.Length > 0;
		}

		/// <summary>
		/// Hanlde the create button clicked event
		/// </summary>
		private void OnCreateRenameButtonClicked(object sender, EventArgs e)
		{
			// Hide the soft keyboard first
			HideKeyboard();

			// The keyboard is hidden before the action runs, so it is also closed when the action
			// fails and the dialog stays open.
			switch (_action)
			{
				case Action.AddSongList:
					AddSongList();
					break;

				case Action.RenameSongList:
					RenameSongList();
					break;

				case Action.DuplicateSongList:
					DuplicateSongList();
					break;
			}
		}

		/// <summary>
		/// Add a new song list
		/// </summary>
		private void AddSongList()
		{
			// Each action opens a new service rooted at the app's files directory.
			ZaldevexService service = new ZaldevexService(_ctx.FilesDir.Path);
			SongListInfo songListInfo = service.CreateSongList(_editListName.Text.Trim());
			// A null result is taken to mean the name is already in use. The dialog stays open so
			// the name can be edited.
			if (songListInfo == null)
			{
				Toast.MakeText(_ctx, "That song list already exists.", ToastLength.Short).Show();
				return;
			}

			// The dialog is dismissed before the event is raised, so handlers run after it has
			// closed.
			_dlg.Dismiss();

			if (OnSongListAdded != null) OnSongListAdded(this, songListInfo);
		}

		/// <summary>
		/// Rename a song list
		/// </summary>
		private void RenameSongList()
		{
			ZaldevexService service = new ZaldevexService(_ctx.FilesDir.Path);
			// The list is identified by the Id given at construction, not by its old name.
			SongListInfo songListInfo = service.RenameSongList(_songListInfo.Id, _editListName.Text.Trim());
			if (songListInfo == null)
			{
				Toast.MakeText(_ctx, "That song list already exists.", ToastLength.Short).Show();
				return;
			}

			_dlg.Dismiss();

			if (OnSongListRenamed != null) OnSongListRenamed(this, songListInfo);
		}

		/// <summary>
		/// Duplicate a song list
		/// </summary>
		private void DuplicateSongList()
		{
			ZaldevexService service = new ZaldevexService(_ctx.FilesDir.Path);
			SongListInfo songListInfo = service.DuplicateSongList(_songListInfo.Id, _editListName.Text.Trim());
			if (songListInfo == null)
			{
				Toast.MakeText(_ctx, "That song list already exists.", ToastLength.Short).Show();
				return;
			}

			_dlg.Dismiss();

			if (OnSongListDuplicated != null) OnSongListDuplicated(this, songListInfo);
		}

		/// <summary>
		/// Hide the soft keyboard
		/// </summary>
		private void HideKeyboard()
		{
			InputMethodManager imm = (InputMethodManager)_ctx.GetSystemService(Context.InputMethodService);

			View v = _dlg.CurrentFocus;
			// When nothing in the dialog has focus, a new unattached view supplies the token, so
			// the call below has a view to read it from.
			if (v == null) v = new View(_ctx);

			imm.HideSoftInputFromWindow(v.WindowToken, 0);
		}

		/// <summary>
		/// Dialog member variables
		/// </summary>
		private Context _ctx;
		private Action _action;

		private Dialog _dlg;
		private SongListInfo _songListInfo;

		private TextView _lblTitle;
		private EditText _editListName;
		private Button _btnCreateRename;
	}
}
