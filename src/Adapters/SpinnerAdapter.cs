/*
 * Shows a fixed list of strings in a Spinner, using one TextView layout and text gravity for both
 * the closed spinner and its drop-down rows.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Zaldevex
{
	class SpinnerAdapter : BaseAdapter
	{
		Context _context = null;
		List<string> _items;
		GravityFlags _gravity = GravityFlags.Center;

		public SpinnerAdapter(Context context, IEnumerable<string> itemStrings, GravityFlags gravity)
		{
			_context = context;
			_gravity = gravity;
			// The strings are copied into a new list, so later changes to the caller's collection
			// do not change the rows.
			_items = new List<string>(itemStrings);
		}
		
		public override int Count => _items.Count;

		public override Java.Lang.Object GetItem(int position) => null;

		public override long GetItemId(int position) => position;

		/// <summary>
		/// The closed spinner reuses the drop-down row view, so both look the same.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent) => GetDropDownView(position, convertView, parent);

		public override View GetDropDownView(int position, View convertView, ViewGroup parent)
		{
			View view = convertView; // re-use an existing view, if one is available
			if (view == null) // otherwise create a new one
				view = View.Inflate(_context, Resource.Layout.SpinnerItem, null);

			// The SpinnerItem layout's root must be a TextView, or this cast throws
			// InvalidCastException.
			var textView = (TextView)view;
			textView.Text = _items[position];
			textView.Gravity = _gravity;

			return view;
		}
	}
}
