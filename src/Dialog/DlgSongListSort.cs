using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using Zaldevex.Utility;

namespace Zaldevex
{
	/// <summary>
	/// Dialog to allow changing the sort settings
	/// </summary>
	internal class DlgSongListSort
	{
		/// <summary>
		/// Event fired when the dialog is closed
		/// </summary>
		public event EventHandler<SongSortSpec> OnDialogClosed;

		/// <summary>
		/// Constructor
		/// </summary>
		public DlgSongListSort(Context context, SongSortSpec sortSpec)
		{
			_dlg = new Dialog(context);
			_dlg.RequestWindowFeature((int)WindowFeatures.NoTitle);
			_dlg.SetContentView(Resource.Layout.DlgSongListSort);
			_dlg.SetCancelable(true);
			_dlg.SetCanceledOnTouchOutside(true);
			// Without a title feature the window may not contain the title view, so the lookup
			// below can return null and the recolouring is then skipped.
			_dlg.SetTitle("Sort By");

			// Change the title bar color to match the app (there doesn't appear to be a direct way to do this)
			TextView titleCtrl = (TextView)_dlg.FindViewById(Android.Resource.Id.Title);
			if (titleCtrl != null)
			{
				titleCtrl.SetBackgroundColor(ZaldevexApp.BackgroundColor);
				titleCtrl.SetTextColor(Color.White);
				titleCtrl.Gravity = GravityFlags.Center;
			}

			// Get control references
			_radioSortByTitle = _dlg.FindViewById<RadioButton>(Resource.Id._radioSortByTitle);
			_radioSortByArtist = _dlg.FindViewById<RadioButton>(Resource.Id._radioSortByArtist);
			_radioSortByDuration = _dlg.FindViewById<RadioButton>(Resource.Id._radioSortByDuration);
			_radioSortByCustomCapoPosition = _dlg.FindViewById<RadioButton>(Resource.Id._radioSortByCustomCapoPosition);
			_btnSortAscending = _dlg.FindViewById<Button>(Resource.Id._btnSortAscending);
			ButtonHelper.SetColors(_btnSortAscending, Color.White, ZaldevexApp.BackgroundColor);
			// Both direction buttons share one handler. Clicking either one applies the choice and
			// closes the dialog, while cancelling raises no event.
			_btnSortAscending.Click += OnAscendingDescendingButtonClicked;
			_btnSortDescending = _dlg.FindViewById<Button>(Resource.Id._btnSortDescending);
			ButtonHelper.SetColors(_btnSortDescending, Color.White, ZaldevexApp.BackgroundColor);
			_btnSortDescending.Click += OnAscendingDescendingButtonClicked;

			// Set the checked radio
			_radioSortByTitle.Checked = sortSpec.SortMode == SongSortMode.Title;
			_radioSortByArtist.Checked = sortSpec.SortMode == SongSortMode.Artist;
			_radioSortByDuration.Checked = sortSpec.SortMode == SongSortMode.Duration;
			// If sortSpec holds a mode with no radio here, none is checked and a click falls back
			// to Title.
			_radioSortByCustomCapoPosition.Checked = sortSpec.SortMode == SongSortMode.CustomCapoPosition;
		}

		/// <summary>
		/// Show the dialog
		/// </summary>
		public void ShowDialog()
		{
			_dlg.Show();
		}

		/// <summary>
		/// Handle the button click when asceding or descending was clicked
		/// </summary>
		private void OnAscendingDescendingButtonClicked(object sender, EventArgs e)
		{
			// Determine what sort mode is enabled
			SongSortMode sortMode = SongSortMode.Title;
			// The checks run in order, with Title as the default. The first checked radio among
			// artist, duration and custom capo position decides the mode.
			if (_radioSortByArtist.Checked) sortMode = SongSortMode.Artist;
			else if (_radioSortByDuration.Checked) sortMode = SongSortMode.Duration;
			else if (_radioSortByCustomCapoPosition.Checked) sortMode = SongSortMode.CustomCapoPosition;

			// Dismiss the dialog
			_dlg.Dismiss();

			// Send an event containing the selected sort mode and the ascending or descending flag
			if (OnDialogClosed != null)
			{
				// A new spec is built and the one passed to the constructor is left untouched.
				SongSortSpec sortSpec = new SongSortSpec();
				sortSpec.SortMode = sortMode;
				// The direction comes from which button raised the click.
				sortSpec.Ascending = (sender == _btnSortAscending);

				OnDialogClosed(this, sortSpec);
			}
		}

		/// <summary>
		/// Dialog member variables
		/// </summary>
		private Dialog _dlg;
		private RadioButton _radioSortByTitle;
		private RadioButton _radioSortByArtist;
		private RadioButton _radioSortByDuration;
		private RadioButton _radioSortByCustomCapoPosition;
		private Button _btnSortAscending;
		private Button _btnSortDescending;
	}
}
