// Part of the stand-in for the Android platform: Android.Runtime (JNI ownership, generated enums, resource ids, unhandled exceptions).
using System;
using System.Reflection;

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
		DoNotRegister = 16
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	public static class ResourceIdManager
	{
		private static Assembly _updated;

		/// <summary>Calls the app's Resource.UpdateIdValues once, as the runtime does for the app's designer.</summary>
		public static void UpdateIdValues()
		{
			Assembly app = StandIn.Host.AppAssembly;
			if (app == null || _updated == app)
				return;
			_updated = app;
			Type designer = StandIn.Host.DesignerType;
			MethodInfo update = designer?.GetMethod("UpdateIdValues", BindingFlags.Public | BindingFlags.Static);
			update?.Invoke(null, null);
		}
	}

	public class RaiseThrowableEventArgs : EventArgs
	{
		public RaiseThrowableEventArgs(Exception exception)
		{
			Exception = exception;
		}

		public Exception Exception { get; }

		public bool Handled { get; set; }
	}

	public static class AndroidEnvironment
	{
		public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

		internal static void Reset()
		{
			UnhandledExceptionRaiser = null;
		}

		/// <summary>Offers an exception that escaped UI work to the handlers; true when one marked it handled.</summary>
		internal static bool Raise(Exception exception)
		{
			var handlers = UnhandledExceptionRaiser;
			if (handlers == null)
				return false;
			var args = new RaiseThrowableEventArgs(exception);
			handlers(null, args);
			return args.Handled;
		}
	}
}
