/*
 * Base activity for the app's screens, providing text-to-speech, keyboard hiding, a status bar
 * message, a progress bar, a gradient action bar and a phone-or-tablet check. _busyLevel is a
 * counter that subclasses raise before an async load and lower in its completion handler to block
 * overlapping loads. The status and progress helpers find their views by fixed ids and still work
 * when a layout lacks them: the status message falls back to a toast and the progress bar call
 * does nothing.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Speech.Tts;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;
using Zaldevex.Utility;
using Java.Util;

namespace Zaldevex
{
    public class ZaldevexActivity : Android.App.Activity, TextToSpeech.IOnInitListener
    {
        public enum StatusMessageType
        {
            Informational,
            Warning,
            Success,
            Failure
        }

        /// <summary>
        /// Null until InitializeTTS runs; Say checks for null and stays silent before then.
        /// </summary>
        public Android.Speech.Tts.TextToSpeech _tts;
        /// <summary>
        /// Number of pending loads; subclasses treat any non-zero value as busy.
        /// </summary>
        protected int _busyLevel;

        public static Color StandardBlue => Color.Rgb( 22, 96, 187 ); // #1660BB

        protected override void OnCreate( Android.OS.Bundle savedInstanceState ) {
            base.OnCreate( savedInstanceState );
        }
        /// <summary>
        /// The engine's init status is ignored.
        /// </summary>
        public void OnInit( [Android.Runtime.GeneratedEnum] OperationResult status ) {
        }

        protected void InitializeTTS() {
            _tts = new TextToSpeech( this, this );
        }
        /// <summary>
        /// Any language name other than French, German or Italian keeps en-US; the locale is
        /// switched only if the engine reports it available, and Flush drops any speech still
        /// queued.
        /// </summary>
        protected void Say( string text, string language = "English" ) {
            if( _tts != null ) {
                Locale locale = new Locale( "en", "US" );
                switch( language ) {
                    case "French":
                        locale = new Locale( "fr", "FR" );
                        break;
                    case "German":
                        locale = new Locale( "de", "DE" );
                        break;
                    case "Italian":
                        locale = new Locale( "it", "IT" );
                        break;
                }
                if( _tts.IsLanguageAvailable( locale ) >= LanguageAvailableResult.Available )
                    _tts.SetLanguage( locale );
                _tts.Speak( text, QueueMode.Flush, null, null );
            }
        }
        protected void HideKeyboard() {
            InputMethodManager imm = (InputMethodManager)GetSystemService( InputMethodService );
            View view = CurrentFocus;
            // Falls back to a new View when nothing has focus, so there is still a view to take a
            // window token from.
            if( view == null )
                view = new View( this );
            imm.HideSoftInputFromWindow( view.WindowToken, 0 );
        }
        protected void ShowStatusMessage( StatusMessageType msgType, string message ) {
            var txtStatusMessage = FindViewById<TextView>( Resource.Id._lblStatusBar );
            // Layouts without the status bar view get a toast instead.
            if( txtStatusMessage == null ) {
                Toast.MakeText( this, message, ToastLength.Short ).Show();
            }
            else {
                txtStatusMessage.SetTextColor( ColorHelper.GetStatusMessageForegroundColor( msgType ) );
                txtStatusMessage.SetBackgroundColor( ColorHelper.GetStatusMessageBackgroundColor( msgType ) );
                txtStatusMessage.Visibility = ViewStates.Visible;
                // The slide-in runs only when the text changes, so repeating the same message does
                // not animate again; it moves up from one view-height below over 200 ms.
                if( txtStatusMessage.Text != message ) {
                    txtStatusMessage.Text = message;
                    var animation = new TranslateAnimation( 0, 0, txtStatusMessage.Height, 0 ) {
                        Duration = 200,
                        FillAfter = true
                    };
                    txtStatusMessage.StartAnimation( animation );
                }
            }
        }
        protected void HideStatusMessage() {
            var txtStatusMessage = FindViewById<TextView>( Resource.Id._lblStatusBar );
            if( txtStatusMessage != null ) {
                // Clearing the text means the next ShowStatusMessage always animates, even when it
                // shows the same message.
                txtStatusMessage.Text = string.Empty;
                txtStatusMessage.SetBackgroundColor( Color.Transparent );
                txtStatusMessage.Visibility = ViewStates.Gone;
            }
        }
        protected void ShowProgressBar( bool show = true ) {
            var prgLoading = FindViewById<ProgressBar>( Resource.Id._progressBar );
            if( prgLoading != null )
                prgLoading.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
        }

        protected void SetGradientActionBar( Color colorTop, Color colorMiddle, Color colorBottom ) {
            var drawable = new GradientDrawable();
            drawable.SetOrientation( GradientDrawable.Orientation.TopBottom );
            // The three Color values are converted to int ARGB for a top-to-bottom gradient.
            drawable.SetColors( new int[] { colorTop, colorMiddle, colorBottom } );
            ActionBar.SetBackgroundDrawable( drawable );
        }

        protected bool IsPhone() {
            var settings = new ZaldevexService( FilesDir.Path ).GetSettings();
            // The saved DeviceType setting overrides detection; AutoDetect asks DeviceHelper, and
            // any value not handled here falls through to phone.
            switch( settings.DeviceType ) {
                case DeviceType.AutoDetect:
                    return Zaldevex.Utility.DeviceHelper.IsPhone( this );
                case DeviceType.Phone:
                    return true;
                case DeviceType.Tablet:
                    return false;
            }
            return true;
        }
    }
}
