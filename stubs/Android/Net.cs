// Part of the stand-in for the Android platform: Android.Net (addresses, and the network, online unless Host.Online is false).
using StandIn;

namespace Android.Net
{
	public abstract class Uri : Java.Lang.Object
	{
		public static Uri Parse(string uriString)
		{
			return new StringUri(uriString);
		}

		private sealed class StringUri : Uri
		{
			private readonly string _value;

			public StringUri(string value)
			{
				_value = value;
			}

			public override string ToString()
			{
				return _value;
			}
		}
	}

	public class NetworkInfo : Java.Lang.Object
	{
		internal NetworkInfo()
		{
		}

		public bool IsConnected => true;
	}

	public class ConnectivityManager : Java.Lang.Object
	{
		internal ConnectivityManager()
		{
		}

		/// <summary>The active network, or null while Host.Online is false.</summary>
		public NetworkInfo ActiveNetworkInfo => Host.Online ? new NetworkInfo() : null;
	}
}
