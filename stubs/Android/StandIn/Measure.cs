// Part of the stand-in for the Android platform: a plain measure of views' heights (nothing is drawn).
using System;
using System.Linq;
using Android.Views;
using Android.Widget;

namespace StandIn
{
	/// <summary>
	/// Each line of a TextView's text is 60 px high; vertical layouts add their children's heights, horizontal
	/// and frame layouts take the tallest; gone views take no room. A ScrollView's viewport is the screen's
	/// height less 600 px.
	/// </summary>
	internal static class Measure
	{
		public const int LineHeight = 60;
		public const int ScreenWidth = 1080;
		public const int ScreenHeight = 2340;
		public const int Viewport = ScreenHeight - 600;

		public static int Height(View view)
		{
			if (view.Visibility == ViewStates.Gone)
				return 0;
			return view is ScrollView ? Viewport : Natural(view);
		}

		public static int ContentHeight(ScrollView scrollView)
		{
			return scrollView.Children.Sum(Natural);
		}

		private static int Natural(View view)
		{
			if (view.Visibility == ViewStates.Gone)
				return 0;
			switch (view)
			{
				case TextView text:
					return LineHeight * Math.Max(1, text.Text.Split('\n').Length);
				case ScrollView _:
					return Viewport;
				case LinearLayout linear when linear.Orientation == Orientation.Horizontal:
					return linear.Children.Select(Natural).DefaultIfEmpty(0).Max();
				case FrameLayout frame:
					return frame.Children.Select(Natural).DefaultIfEmpty(0).Max();
				case ViewGroup group:
					return group.Children.Sum(Natural);
				default:
					return 0;
			}
		}
	}
}
