// Part of the stand-in for the Android platform: Refractored.Fab's resource ids, which the app's designer fills in (UpdateIdValues).

namespace Refractored.Fab
{
	/// <summary>
	/// Every field here stays 0 (the arrays null) until the app's UpdateIdValues assigns it,
	/// whereas the library's generated Resource class starts them with its own values.
	/// </summary>
	public class Resource
	{
		public class Attribute
		{
			public static int fab_colorDisabled;
			public static int fab_colorNormal;
			public static int fab_colorPressed;
			public static int fab_colorRipple;
			public static int fab_shadow;
			public static int fab_size;
			public static int layoutManager;
			public static int reverseLayout;
			public static int spanCount;
			public static int stackFromEnd;
		}

		public class Color
		{
			public static int fab_material_blue_500;
		}

		public class Dimension
		{
			public static int fab_elevation_lollipop;
			public static int fab_scroll_threshold;
			public static int fab_shadow_size;
			public static int fab_size_mini;
			public static int fab_size_normal;
			public static int item_touch_helper_max_drag_scroll_per_frame;
			public static int item_touch_helper_swipe_escape_max_velocity;
			public static int item_touch_helper_swipe_escape_velocity;
		}

		public class Drawable
		{
			public static int fab_shadow;
			public static int fab_shadow_mini;
		}

		public class Id
		{
			public static int item_touch_helper_previous_elevation;
			public static int mini;
			public static int normal;
		}

		public class Styleable
		{
			public static int[] FloatingActionButton;
			public static int FloatingActionButton_fab_colorDisabled;
			public static int FloatingActionButton_fab_colorNormal;
			public static int FloatingActionButton_fab_colorPressed;
			public static int FloatingActionButton_fab_colorRipple;
			public static int FloatingActionButton_fab_shadow;
			public static int FloatingActionButton_fab_size;
			public static int[] RecyclerView;
			public static int RecyclerView_android_descendantFocusability;
			public static int RecyclerView_android_orientation;
			public static int RecyclerView_layoutManager;
			public static int RecyclerView_reverseLayout;
			public static int RecyclerView_spanCount;
			public static int RecyclerView_stackFromEnd;
		}
	}
}
