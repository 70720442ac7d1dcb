// Part of the stand-in for the Android platform: Java.Lang, Java.Util and Java.IO types the app uses.
using System;
using Android.Runtime;

namespace Java.Lang
{
	public class Object : IDisposable
	{
		public Object()
		{
		}

		/// <summary>
		/// The transfer argument is ignored, and Dispose below frees nothing, unlike
		/// Xamarin.Android, which acts on the ownership and releases the Java peer's JNI reference.
		/// </summary>
		public Object(IntPtr handle, JniHandleOwnership transfer)
		{
			Handle = handle;
		}

		public IntPtr Handle { get; private set; }

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}

	public interface ICharSequence
	{
		int Length();
	}

	public sealed class String : Object, ICharSequence
	{
		private readonly string _value;

		public String(string value)
		{
			_value = value ?? string.Empty;
		}

		public int Length()
		{
			return _value.Length;
		}

		public override string ToString()
		{
			return _value;
		}
	}

	public class Throwable : System.Exception
	{
		public Throwable(string message) : base(message)
		{
		}
	}

	public class Exception : Throwable
	{
		public Exception(string message) : base(message)
		{
		}
	}

	public class RuntimeException : Exception
	{
		public RuntimeException(string message) : base(message)
		{
		}
	}
}

namespace Java.Util
{
	public sealed class Locale : Java.Lang.Object
	{
		public Locale(string language, string country)
		{
			Language = (language ?? string.Empty).ToLowerInvariant();
			Country = (country ?? string.Empty).ToUpperInvariant();
		}

		public string Language { get; }

		public string Country { get; }

		public override string ToString()
		{
			return Country.Length == 0 ? Language : Language + "_" + Country;
		}
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string path)
		{
			Path = path;
		}

		public string Path { get; }

		public override string ToString()
		{
			return Path;
		}
	}
}
