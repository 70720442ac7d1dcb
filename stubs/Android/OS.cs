// Part of the stand-in for the Android platform: Android.OS (bundles, the build of a fixed phone, the clock).
using System;

namespace Android.OS
{
	public enum BuildVersionCodes
	{
		P = 28
	}

	public sealed class Bundle : Java.Lang.Object
	{
	}

	public interface IBinder
	{
	}

	public class Build : Java.Lang.Object
	{
		public static string Manufacturer => "StandIn";

		public static string Product => "standin_phone";

		public static string Model => "Stand-in Phone";

		public class VERSION : Java.Lang.Object
		{
			public static string Codename => "REL";

			public static string Release => "9";

			public static string Sdk => "28";

			public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
		}
	}

	public static class SystemClock
	{
		public static long UptimeMillis()
		{
			return Environment.TickCount64;
		}
	}
}
