// Part of the stand-in for the Android platform: Android.Views.Animations (animations end on the UI queue).
using System;
using Android.Content;
using StandIn;

namespace Android.Views.Animations
{
	public abstract class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }

		public bool FillAfter { get; set; }

		public event EventHandler<AnimationEndEventArgs> AnimationEnd;

		internal void End()
		{
			AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
		}

		public class AnimationEndEventArgs : EventArgs
		{
			public AnimationEndEventArgs(Animation animation)
			{
				Animation = animation;
			}

			public Animation Animation { get; }
		}
	}

	public class TranslateAnimation : Animation
	{
		public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta)
		{
		}
	}

	public class AnimationSet : Animation
	{
		internal AnimationSet()
		{
		}
	}

	public static class AnimationUtils
	{
		/// <summary>Loads an animation resource; the file Resources/anim/Name.xml must exist.</summary>
		public static Animation LoadAnimation(Context context, int id)
		{
			Host.Res.RequireFile(id);
			return new AnimationSet();
		}
	}
}
