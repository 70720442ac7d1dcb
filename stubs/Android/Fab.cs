// Part of the stand-in for the Android platform: Refractored.Fab's FloatingActionButton.
using Android.Content;
using Android.Util;

namespace Refractored.Fab
{
	public class FloatingActionButton : Android.Widget.ImageButton
	{
		public FloatingActionButton(Context context) : base(context)
		{
		}

		/// <summary>
		/// Reads none of the fab_ attributes, unlike the library's button, which styles itself from
		/// them.
		/// </summary>
		public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}
}
