using System;

using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Zaldevex
{
	/// <summary>
	/// Control to change thee image appearance when clicked
	/// </summary>
	internal class ClickableImageControl : ImageView, View.IOnTouchListener
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ClickableImageControl(Context context) : this(context, null)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ClickableImageControl(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ClickableImageControl(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			Initialize();
		}
		
		/// <summary>
		/// Handle a touch event
		/// </summary>
		public bool OnTouch(View v, MotionEvent e)
		{
			ImageView img = (ImageView)v;

			switch (e.Action)
			{
				case MotionEventActions.Down:
				{
					// Black at alpha 0x77 darkens only the drawable's own pixels under SrcAtop. A
					// view with no drawable throws here.
					img.Drawable.SetColorFilter(new Color(0x77000000), PorterDuff.Mode.SrcAtop);
					img.Invalidate();
					break;
				}

				case MotionEventActions.Up:
				case MotionEventActions.Cancel:
				case MotionEventActions.Outside:
				{
					img.Drawable.ClearColorFilter();
					img.Invalidate();
					break;
				}
			}

			// Every event is consumed. If Down were not consumed, the later Up or Cancel would
			// never arrive and the tint would stay.
			return true;
		}

		public bool OnLongClick(View v)
		{
			return false;
		}

		/// <summary>
		/// Initialize the control
		/// </summary>
		private void Initialize()
		{
		}
	}
}
