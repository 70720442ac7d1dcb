// Part of the stand-in for the Android platform: Android.Speech.Tts (text to speech; what is spoken goes to Host.Spoken).
using Android.Content;
using Android.OS;
using Android.Runtime;
using Java.Util;
using StandIn;

namespace Android.Speech.Tts
{
	public enum OperationResult
	{
		Success = 0,
		Error = -1
	}

	public enum LanguageAvailableResult
	{
		Available = 0,
		CountryAvailable = 1,
		CountryVarAvailable = 2,
		MissingData = -1,
		NotSupported = -2
	}

	public enum QueueMode
	{
		Flush = 0,
		Add = 1
	}

	public class TextToSpeech : Java.Lang.Object
	{
		public interface IOnInitListener
		{
			void OnInit([GeneratedEnum] OperationResult status);
		}

		/// <summary>The engine is ready at once: OnInit(Success) is posted to the listener.</summary>
		public TextToSpeech(Context context, IOnInitListener listener)
		{
			if (listener != null)
				Host.Queue.Post(() => listener.OnInit(OperationResult.Success));
		}

		public LanguageAvailableResult IsLanguageAvailable(Locale loc)
		{
			return LanguageAvailableResult.Available;
		}

		public LanguageAvailableResult SetLanguage(Locale loc)
		{
			return LanguageAvailableResult.Available;
		}

		public OperationResult Speak(string text, QueueMode queueMode, Bundle @params, string utteranceId)
		{
			Host.Record(Host.SpokenList, text);
			return OperationResult.Success;
		}
	}
}
