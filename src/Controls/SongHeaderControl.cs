using System;
using System.Collections.Generic;

using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Zaldevex
{
	/// <summary>
	/// The song screen's header: the file's tuning and capo, the custom capo and transpose spinners and the favorite button
	/// </summary>
	internal class SongHeaderControl : LinearLayout
	{
		/// <summary>
		/// Raised when the user picks a custom capo position (0 = none)
		/// </summary>
		public event EventHandler<int> OnCustomCapoPositionChanged;

		/// <summary>
		/// Raised when the user picks a transposition, in semitones
		/// </summary>
		public event EventHandler<int> OnTransposed;

		/// <summary>
		/// Raised when the user toggles the favorite button, with the new state
		/// </summary>
		public event EventHandler<bool> OnFavorited;

		/// <summary>
		/// Constructor
		/// </summary>
		public SongHeaderControl(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Orientation = Orientation.Vertical;

			Inflate(this.Context, Resource.Layout.SongHeaderControl, this);

			_lblTuning = FindViewById<TextView>(Resource.Id._lblTuning);
			_lblCapo = FindViewById<TextView>(Resource.Id._lblCapo);

			_capoAdapter = new CapoSpinnerAdapter(this.Context, CapoItems());
			_spinnerCapo = FindViewById<Spinner>(Resource.Id._spinnerCapo);
			_spinnerCapo.Adapter = _capoAdapter;
			_spinnerCapo.ItemSelected += _spinnerCapo_ItemSelected;

			_transposeAdapter = new TransposeSpinnerAdapter(this.Context, TransposeItems());
			_spinnerTranspose = FindViewById<Spinner>(Resource.Id._spinnerTranspose);
			_spinnerTranspose.Adapter = _transposeAdapter;
			// Index 0 holds MIN_TRANSPOSITION, so index -(-5) = 5 is the "0" item.
			_spinnerTranspose.SetSelection(-MIN_TRANSPOSITION);
			_spinnerTranspose.ItemSelected += _spinnerTranspose_ItemSelected;

			_btnFavorite = FindViewById<Button>(Resource.Id._btnFavorite);
			_btnFavorite.Click += _btnFavorite_Click;
		}

		/// <summary>
		/// Show a song's data; raises no event
		/// </summary>
		public void Update(SongData songData)
		{
			SongAttributes attrs = songData.Song.Attributes;

			_lblTuning.Text = string.Format("Tuning: {0}", songData.Tuning);
			_lblTuning.Visibility = string.IsNullOrWhiteSpace(songData.Tuning) ? ViewStates.Gone : ViewStates.Visible;

			_lblCapo.Text = string.Format("Capo: {0}", songData.Capo);
			_lblCapo.Visibility = string.IsNullOrWhiteSpace(songData.Capo) ? ViewStates.Gone : ViewStates.Visible;

			// the current values are set first: the selections below then raise nothing
			// (selections made before the first Update, e.g. at the spinners' first layout, are ignored)
			_hasSong = true;
			_customCapoPosition = attrs.CustomCapoPosition;
			_capoAdapter.SelectedCapoPosition = _customCapoPosition;
			// Capo item 0 is "None", so the position is the index itself.
			_spinnerCapo.SetSelection(_customCapoPosition);

			_transposition = attrs.Transposition;
			_transposeAdapter.SelectedTranspose = _transposition;
			// Example: a transposition of +2 is index 2 - (-5) = 7.
			_spinnerTranspose.SetSelection(_transposition - MIN_TRANSPOSITION);

			_isFavorite = attrs.IsFavorite;
			ShowFavorite();
		}

		/// <summary>
		/// Handle a custom capo selection
		/// </summary>
		private void _spinnerCapo_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			int capoPosition = e.Position;
			// Ignored until a song is shown. Also ignored when the pick equals the stored value,
			// which is what the selections made in Update produce.
			if (!_hasSong || capoPosition == _customCapoPosition) return;

			_customCapoPosition = capoPosition;
			_capoAdapter.SelectedCapoPosition = capoPosition;

			if (OnCustomCapoPositionChanged != null) OnCustomCapoPositionChanged(this, capoPosition);
		}

		/// <summary>
		/// Handle a transpose selection
		/// </summary>
		private void _spinnerTranspose_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			// Maps the index back to semitones: index 0 is -5, index 11 is +6.
			int transposition = e.Position + MIN_TRANSPOSITION;
			if (!_hasSong || transposition == _transposition) return;

			_transposition = transposition;
			_transposeAdapter.SelectedTranspose = transposition;

			if (OnTransposed != null) OnTransposed(this, transposition);
		}

		/// <summary>
		/// Handle the favorite button click: toggle
		/// </summary>
		private void _btnFavorite_Click(object sender, EventArgs e)
		{
			// Toggles local state and the icon before raising the event; nothing is stored here.
			_isFavorite = !_isFavorite;
			ShowFavorite();

			if (OnFavorited != null) OnFavorited(this, _isFavorite);
		}

		/// <summary>
		/// Show the favorite state on the button
		/// </summary>
		private void ShowFavorite()
		{
			_btnFavorite.SetBackgroundResource(_isFavorite ? Resource.Drawable.favorite_yes_128 : Resource.Drawable.favorite_no_128);
		}

		/// <summary>
		/// The custom capo items: "None", then the positions
		/// </summary>
		private static IEnumerable<string> CapoItems()
		{
			yield return "None";
			// 12 items in all: "None", then 1 to 11.
			for (int position = 1; position <= MAX_CAPO_POSITION; position++)
			{
				yield return position.ToString();
			}
		}

		/// <summary>
		/// The transpose items: "-5" .. "0" .. "+6"
		/// </summary>
		private static IEnumerable<string> TransposeItems()
		{
			// 12 items from -5 to +6. The spinner index is amount - MIN_TRANSPOSITION.
			for (int amount = MIN_TRANSPOSITION; amount <= MAX_TRANSPOSITION; amount++)
			{
				// Only positive amounts get a sign added; negative ones already carry "-".
				yield return amount > 0 ? "+" + amount : amount.ToString();
			}
		}

		private const int MAX_CAPO_POSITION = 11;
		internal const int MIN_TRANSPOSITION = -5;
		private const int MAX_TRANSPOSITION = 6;

		private bool _hasSong;
		private int _customCapoPosition;
		private int _transposition;
		private bool _isFavorite;

		private CapoSpinnerAdapter _capoAdapter;
		private TransposeSpinnerAdapter _transposeAdapter;

		private TextView _lblTuning;
		private TextView _lblCapo;
		private Spinner _spinnerCapo;
		private Spinner _spinnerTranspose;
		private Button _btnFavorite;
	}
}
