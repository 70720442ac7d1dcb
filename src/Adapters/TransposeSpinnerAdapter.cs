/*
 * Shows transposition choices in a Spinner and colors each row's text by the transposition its
 * position stands for. The amount is the row position offset by
 * SongHeaderControl.MIN_TRANSPOSITION, and negative, zero and positive amounts each get their own
 * color. In the drop-down only the row matching SelectedTranspose is colored, and only when that
 * amount is not zero.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Zaldevex
{
	class TransposeSpinnerAdapter : BaseAdapter
	{		
		Context _context = null;
		List<string> _transposeItems;

        /// <summary>
        /// Read only by GetDropDownView; setting it does not refresh the rows, so the new value
        /// shows the next time the drop-down rows are drawn.
        /// </summary>
        public int SelectedTranspose { get; set;}

        public TransposeSpinnerAdapter(Context context, IEnumerable<string> transposeItems)
		{
			_context = context;
			_transposeItems = new List<string>(transposeItems);
		}

		public override int Count => _transposeItems.Count;

		public override Java.Lang.Object GetItem(int position) => null;

		public override long GetItemId(int position) => position;

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = convertView; // re-use an existing view, if one is available
			if (view == null) // otherwise create a new one
				view = View.Inflate(_context, Resource.Layout.TransposeSpinnerItem, null);

			var transposeTextView = (TextView)view;
			transposeTextView.Text = _transposeItems[position];

			// Position 0 stands for the lowest transposition; for example, with a minimum of -6,
			// position 4 gives -2 and position 6 gives 0.
			int transposeAmount = position + SongHeaderControl.MIN_TRANSPOSITION;

			string disabledColor = "#DAA520";
			string upColor = "#7fff00";			
			string downColor = "#FF4500";

			// Zero keeps the first color, below zero takes downColor, and above zero takes
			// upColor.
			string transposeColor = disabledColor;
			if (transposeAmount < 0)
				transposeColor = downColor;
			else if (transposeAmount > 0)
				transposeColor = upColor;

			transposeTextView.SetTextColor(Color.ParseColor(transposeColor));

			return view;
		}

		public override View GetDropDownView(int position, View convertView, ViewGroup parent)
		{
			View view = convertView; // re-use an existing view, if one is available
			if (view == null) // otherwise create a new one
				view = View.Inflate(_context, Resource.Layout.TransposeSpinnerItem, null);

			var transposeTextView = (TextView)view;
			transposeTextView.Text = _transposeItems[position];

			string disabledColor = "#DAA520";
			string upColor = "#7fff00";
			string downColor = "#FF4500";

			// The first color is set before the check so that a reused view does not keep a color
			// from an earlier row.
			transposeTextView.SetTextColor(Color.ParseColor(disabledColor));

			int transposeAmount = position + SongHeaderControl.MIN_TRANSPOSITION;

			// Rows other than the selected one keep the first color, and a selected amount of zero
			// stays in that color too.
			if (transposeAmount == SelectedTranspose && transposeAmount != 0)
			{
				string transposeColor = disabledColor;
				if (transposeAmount < 0)
					transposeColor = downColor;
				else if (transposeAmount > 0)
					transposeColor = upColor;

				transposeTextView.SetTextColor(Color.ParseColor(transposeColor));
			}

			return view;
		}
	}
}
