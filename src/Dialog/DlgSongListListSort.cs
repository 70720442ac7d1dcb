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
	/// Dialog to allow changing the sort settings of the song lists
	/// </summary>
	internal class DlgSongListListSort
	{
		/// <summary>
		/// Event fired when the dialog is closed
		/// </summary>
		public event EventHandler<SongListSortSpec> OnDialogClosed;

		/// <summary>
		/// Constructor
		/// </summary>
		public DlgSongListListSort(Context context, SongListSortSpec sortSpec)
		{
			_dlg = new Dialog(context);
			_dlg.RequestWindowFeature((int)WindowFeatures.NoTitle);
			_dlg.SetContentView(Resource.Layout.SongListListSortDialog);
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
			_radioSortByName = _dlg.FindViewById<RadioButton>(Resource.Id._radioSortByName);
			_radioSortBySongCount = _dlg.FindViewById<RadioButton>(Resource.Id._radioSortBySongCount);
			_radioSortByDuration = _dlg.FindViewById<RadioButton>(Resource.Id._radioSortByDuration);
			_btnSortAscending = _dlg.FindViewById<Button>(Resource.Id._btnSortAscending);
			ButtonHelper.SetColors(_btnSortAscending, Color.White, ZaldevexApp.BackgroundColor);
			// Both direction buttons share one handler. Clicking either one applies the choice and
			// closes the dialog, while cancelling raises no event.
			_btnSortAscending.Click += OnAscendingDescendingButtonClicked;
			_btnSortDescending = _dlg.FindViewById<Button>(Resource.Id._btnSortDescending);
			ButtonHelper.SetColors(_btnSortDescending, Color.White, ZaldevexApp.BackgroundColor);
			_btnSortDescending.Click += OnAscendingDescendingButtonClicked;

			// Set the checked radio
			_radioSortByName.Checked = sortSpec.SortMode == SongListSortMode.Name;
			_radioSortBySongCount.Checked = sortSpec.SortMode == SongListSortMode.SongCount;
			// If sortSpec holds a mode with no radio here, none is checked and a click falls back
			// to Name.
			_radioSortByDuration.Checked = sortSpec.SortMode == SongListSortMode.Duration;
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
			SongListSortMode sortMode = SongListSortMode.Name;
			// The checks run in order, with Name as the default. Song count wins over duration if
			// both were somehow checked.
			if (_radioSortBySongCount.Checked) sortMode = SongListSortMode.SongCount;
			else if (_radioSortByDuration.Checked) sortMode = SongListSortMode.Duration;

			// Dismiss the dialog
			_dlg.Dismiss();

			// Send an event containing the selected sort mode and the ascending or descending flag
			if (OnDialogClosed != null)
			{
				// A new spec is built and the one passed to the constructor is left untouched.
				SongListSortSpec sortSpec = new SongListSortSpec();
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
		private RadioButton _radioSortByName;
		private RadioButton _radioSortBySongCount;
		private RadioButton _radioSortByDuration;
		private Button _btnSortAscending;
		private Button _btnSortDescending;
	}
}
