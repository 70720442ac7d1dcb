// Part of the stand-in for the Android platform: Android.Speech.Tts (text to speech; what is spoken goes to Host.Spoken).
using System.Linq;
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

		/// <summary>The locale set by SetLanguage; null while the engine speaks its default language.</summary>
		public Locale Language { get; private set; }

		/// <summary>As an engine does: a two-letter ISO 639 language is known, with a country CountryAvailable; else NotSupported.</summary>
		public LanguageAvailableResult IsLanguageAvailable(Locale loc)
		{
			if (loc.Language.Length != 2 || !loc.Language.All(char.IsAsciiLetterLower))
				return LanguageAvailableResult.NotSupported;
			return loc.Country.Length == 0 ? LanguageAvailableResult.Available : LanguageAvailableResult.CountryAvailable;
		}

		public LanguageAvailableResult SetLanguage(Locale loc)
		{
			var result = IsLanguageAvailable(loc);
			if (result >= LanguageAvailableResult.Available)
				Language = loc;
			return result;
		}

		public OperationResult Speak(string text, QueueMode queueMode, Bundle @params, string utteranceId)
		{
			// The queue mode, params and utteranceId are ignored. Flush discards no earlier text
			// here, unlike Android, where it drops queued speech.
			Host.Record(Host.SpokenList, text);
			return OperationResult.Success;
		}
	}
}
