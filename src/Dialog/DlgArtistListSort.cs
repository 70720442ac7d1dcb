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
	internal class DlgArtistListSort
	{
		/// <summary>
		/// Event fired when the dialog is closed
		/// </summary>
		public event EventHandler<ArtistSortSpec> OnDialogClosed;

		/// <summary>
		/// Constructor
		/// </summary>
		public DlgArtistListSort(Context context, ArtistSortSpec sortSpec)
		{
			_dlg = new Dialog(context);
			// Without a title feature the window may not contain the title view, so the lookup
			// below can return null and the recolouring is then skipped.
			_dlg.RequestWindowFeature((int)WindowFeatures.NoTitle);
			_dlg.SetContentView(Resource.Layout.DlgArtistListSort);
			// Cancelling with back or an outside touch closes the dialog without raising
			// OnDialogClosed. Only the two direction buttons report a result.
			_dlg.SetCancelable(true);
			_dlg.SetCanceledOnTouchOutside(true);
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
			_btnSortAscending = _dlg.FindViewById<Button>(Resource.Id._btnSortAscending);
			ButtonHelper.SetColors(_btnSortAscending, Color.White, ZaldevexApp.BackgroundColor);
			// Both direction buttons share one handler. Clicking either one applies the choice and
			// closes the dialog.
			_btnSortAscending.Click += OnAscendingDescendingButtonClicked;
			_btnSortDescending = _dlg.FindViewById<Button>(Resource.Id._btnSortDescending);
			ButtonHelper.SetColors(_btnSortDescending, Color.White, ZaldevexApp.BackgroundColor);
			_btnSortDescending.Click += OnAscendingDescendingButtonClicked;

			// Set the checked radio
			_radioSortByName.Checked = sortSpec.SortMode == ArtistSortMode.Name;
			// If sortSpec holds a mode with no radio here, neither radio is checked and a click
			// falls back to Name.
			_radioSortBySongCount.Checked = sortSpec.SortMode == ArtistSortMode.SongCount;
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
			ArtistSortMode sortMode = ArtistSortMode.Name;
			// Name is the default whenever the song count radio is not checked.
			if (_radioSortBySongCount.Checked) sortMode = ArtistSortMode.SongCount;

			// Dismiss the dialog
			_dlg.Dismiss();

			// Send an event containing the selected sort mode and the ascending or descending flag
			if (OnDialogClosed != null)
			{
				// A new spec is built and the one passed to the constructor is left untouched.
				ArtistSortSpec sortSpec = new ArtistSortSpec();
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
		private Button _btnSortAscending;
		private Button _btnSortDescending;
	}
}
