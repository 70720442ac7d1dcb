// Part of the stand-in for the Android platform: the activity back stack and the shown dialogs.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.Content;

namespace StandIn
{
	internal sealed class Screens
	{
		internal readonly List<Activity> Stack = new List<Activity>();
		internal readonly List<Dialog> Dialogs = new List<Dialog>();

		public void Clear()
		{
			Stack.Clear();
			Dialogs.Clear();
		}

		/// <summary>
		/// An intent for an activity type starts it on the UI queue; an intent with an action (a web address) is
		/// only recorded in Host.StartedIntents.
		/// </summary>
		public void StartActivity(Activity caller, Intent intent, int requestCode)
		{
			if (intent.Component == null)
			{
				Host.Record(Host.StartedIntentList, intent);
				return;
			}
			Host.Queue.Post(() => Launch(caller, intent, requestCode));
		}

		private void Launch(Activity caller, Intent intent, int requestCode)
		{
			var activity = (Activity)Host.Create(intent.Component);
			activity.Intent = intent;
			activity.Caller = caller;
			activity.RequestCode = requestCode;
			activity.Title = intent.Component.GetCustomAttribute<ActivityAttribute>()?.Label ?? Host.Manifest.Label;
			Stack.Add(activity);
			activity.CallOnCreate(null);
			CreateOptionsMenu(activity);
		}

		private static void CreateOptionsMenu(Activity activity)
		{
			var menu = new OptionsMenu();
			activity.OptionsMenu = menu;
			activity.OnCreateOptionsMenu(menu);
			activity.OnPrepareOptionsMenu(menu);
		}

		public void InvalidateOptionsMenu(Activity activity)
		{
			Host.Queue.Post(() =>
			{
				if (Stack.Contains(activity) && !activity.IsFinishing)
					CreateOptionsMenu(activity);
			});
		}

		public void Finish(Activity activity)
		{
			if (activity.IsFinishing)
				return;
			activity.IsFinishing = true;
			Host.Queue.Post(() => Destroy(activity));
		}

		private void Destroy(Activity activity)
		{
			Stack.Remove(activity);
			// The destroyed activity's dialogs are dropped silently; Android logs a leaked window
			// for a dialog still showing when its activity is destroyed.
			Dialogs.RemoveAll(d => d.Context == activity);
			var caller = activity.Caller;
			if (caller != null && activity.RequestCode >= 0 && Stack.Contains(caller))
				caller.CallOnActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
			activity.CallOnDestroy();
		}

		public void ShowDialog(Dialog dialog)
		{
			Dialogs.Add(dialog);
		}

		public void RemoveDialog(Dialog dialog)
		{
			Dialogs.Remove(dialog);
		}
	}
}
