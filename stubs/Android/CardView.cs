// Part of the stand-in for the Android platform: AndroidX CardView.
using Android.Content;
using Android.Util;

namespace AndroidX.CardView.Widget
{
	public class CardView : Android.Widget.FrameLayout
	{
		public CardView(Context context) : base(context)
		{
		}

		public CardView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}
}
