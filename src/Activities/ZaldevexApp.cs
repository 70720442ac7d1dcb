using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Android.Runtime;

using Zaldevex.Utility;

namespace Zaldevex
{

	[Application]
	internal class ZaldevexApp : Application
	{
		/// <summary>
		/// Application context
		/// </summary>
		public static Context AppContext { get; private set; }

		/// <summary>
		/// Application title
		/// </summary>
		public static string AppTitle
		{
			get { return APP_TITLE; }
		}
		private const string APP_TITLE = "Zaldevex";

		/// <summary>
		/// Standard background color
		/// </summary>
		public static Color BackgroundColor
		{
			get { return Color.ParseColor("#1565c0"); }
		}

		/// <summary>
		/// Application constructor
		/// </summary>
		public ZaldevexApp() : base()
		{
			// Set in both constructors because Android may create the application through either
			// one, and both run before OnCreate.
			AppContext = this;
		}

		/// <summary>
		/// Application constructor
		/// </summary>
		public ZaldevexApp(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			AppContext = this;
		}

		/// <summary>
		/// Called when the application is starting, before any activities are started.  Create any application state
		/// here.
		/// </summary>
		public override void OnCreate()
		{
			base.OnCreate();

			// Runs before any activity starts, so the exception handler covers all of them.
			Initialize();
		}
	
		/// <summary>
		/// Write the current error log exception to disk
		/// </summary>
		internal static string WriteErrorLogFile(System.Exception ex)
		{
			// Put together the header
			System.DateTime now = System.DateTime.Now;
			string errorLog = string.Format("{0} Error Log generated at {1} {2}", APP_TITLE, now.ToShortDateString(), now.ToLongTimeString());
			errorLog += "\nPlease email this file to support@songapp.example.  Thank you!";
			errorLog += "\n\n";
			errorLog += "---- Start of error log ----\n";

			// Software Version
			errorLog += "\nSoftware Version";
			errorLog += "\n================";
			errorLog += "\n" + APP_TITLE + " " + Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionName;
			errorLog += "\n";

			// Platform
			errorLog += "\nPlatform";
			errorLog += "\n========";
			errorLog += "\nComputer: " + string.Format("{0} {1} {2}", Build.Manufacturer, Build.Product, Build.Model);
			errorLog += "\nOS: " + string.Format("Android {0} Release {1} SDK {2}", Build.VERSION.Codename, Build.VERSION.Release, Build.VERSION.Sdk);
			// Time since boot, not counting deep sleep. For example, 90061000 ms prints as
			// 1.01:01:01.
			errorLog += "\nUptime: " + System.TimeSpan.FromMilliseconds(SystemClock.UptimeMillis()).ToString();
			errorLog += "\n";

			// Add the exception stuff
			errorLog += "\nError";
			errorLog += "\n=====";
			errorLog += "\n" + Zaldevex.Utility.ExceptionHelper.GetFullMessage(ex);
			errorLog += "\n";

			// Stack trace
			errorLog += "\nStack Trace";
			errorLog += "\n===========";
			errorLog += "\n" + ex.StackTrace;
			errorLog += "\n";
			errorLog += "\n---- End of error log ----";
			errorLog += "\n";

			// Write the file
			string errorFileDir = Application.Context.GetExternalFilesDir(null).Path;
			// The name has one-second precision, as in ZaldevexError_yyyy-MM-dd-HHmmss.txt. Two
			// errors in the same second share a path, and the later one replaces the earlier.
			string errorFilespec = System.IO.Path.Combine(errorFileDir, string.Format("{0}Error_{1}.txt", APP_TITLE, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss")));
			// Create the directory if it is absent, so WriteAllText does not fail on a missing
			// path.
			if (!System.IO.Directory.Exists(errorFileDir))
			{
				System.IO.Directory.CreateDirectory(errorFileDir);
			}

			System.IO.File.WriteAllText(errorFilespec, errorLog);

			// Return the full path so the caller can show it to the user.
			return errorFilespec;
		}

		/// <summary>
		/// Application initialization
		/// </summary>
		private void Initialize()
		{
			// Only accept server certificates that pass the standard validation
			System.Net.ServicePointManager.ServerCertificateValidationCallback += (o, cert, chain, errors) => errors == System.Net.Security.SslPolicyErrors.None;

			AndroidEnvironment.UnhandledExceptionRaiser += HandleUncaughtException;
		}

		/// <summary>
		/// Handle uncaught exceptions
		/// </summary>
		private void HandleUncaughtException(object sender, RaiseThrowableEventArgs e)
		{
			var filename = WriteErrorLogFile(e.Exception);
			// Marking the exception handled stops the runtime's default handling of it, so the
			// toast below can still be shown.
			e.Handled = true;

			var msg = string.Format("{0} encountered an error. Please email the {1} error log file {2} to support@songapp.example.",
				APP_TITLE, APP_TITLE, filename);
			Toast.MakeText(ApplicationContext, msg, ToastLength.Long).Show();
		}
	}
}
