// Part of the stand-in for the Android platform: the framework's own resource ids (android.R).

namespace Android
{
	public sealed class Resource
	{
		public sealed class Id
		{
			public const int Content = 16908290;
			public const int Home = 16908332;
			public const int Title = 16908310;
		}
	}
}
