/*
 * Shows one song's lyrics and chords and lets the user scroll through them automatically. Loading
 * happens in two asynchronous steps: the service first fetches the song data, and its completion
 * handler then asks the service to build the part controls. A shared busy counter keeps a new load
 * or a YouTube jump from starting while either step is pending. The header control reports capo,
 * transposition and favorite changes, and these are saved through the service. Playback goes
 * through an ISongScroller that is rebuilt whenever the scroll mode or the settings change, and
 * its events drive the toolbar's play/pause state and the countdown label.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Runtime;
using Android.Text;
using Android.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Debug = System.Diagnostics.Debug;
using YouTubeSearch;
using Util=Zaldevex.Utility;

namespace Zaldevex
{
	[Activity(Label = "")]
	class SongActivity : ZaldevexActivity
	{
		#region Private fields

		/// <summary>
		/// Set when the user toggles the favorite flag; together with the capo flag below, it
		/// decides whether OnBackPressed returns Ok or Canceled.
		/// </summary>
		private bool _favoriteModeChanged;
		/// <summary>
		/// Set when a custom capo position is saved. Unlike a transposition, a capo change does not
		/// reload the song.
		/// </summary>
		private bool _capoPositionChanged;
		private SongData _songData;
		/// <summary>
		/// Number of characters per line passed to the service when song data is requested.
		/// ComputeLineWrap derives it from the screen width, the font size and the
		/// ExtraCharactersPerLine setting.
		/// </summary>
		private int _lineWrap;
		/// <summary>
		/// Height of the parts layout, recorded after the part controls have been laid out.
		/// </summary>
		private int _songHeight;

		/// <summary>
		/// Either a stepped or a continuous scroller, chosen from the song's UseSteppedScrolling
		/// attribute. It is replaced in InitializeScroller and its events are unhooked there and in
		/// OnDestroy.
		/// </summary>
		private ISongScroller _scroller;

        private SongHeaderControl _headerCtrl;
        private ScrollView _scrollView;
        private LinearLayout _layoutParts;
        private View _separator;
		private LinearLayout _layoutPlaybackToolbar;

		private ImageView _imgGoToStart;
		private ImageView _imgPause;
		private ImageView _imgPlay;
		private Button _btnScrollMode;
		private TextView _lblSecsToWait;
        private ImageView _imgSlow;
        private ImageView _imgFast;
        private TextView _lblScrollSpeed;


        #endregion

        #region Public properties

        /// <summary>
        /// The song to display. It is static and is read in OnCreate, so it must be assigned before
        /// the activity starts.
        /// </summary>
        public static Song Song { get; set; }

		#endregion

		#region ZaldevexActivity overrides

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

            this.ActionBar.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(ZaldevexApp.BackgroundColor));

            SetContentView(Resource.Layout.ActivitySong);

            this.InitializeTTS();

            this.ActionBar.SetDisplayHomeAsUpEnabled(true);

			// The line wrap must be computed before InitializeView, because InitializeView ends
			// with GetSongData, which sends _lineWrap to the service.
			this.ComputeLineWrap();

			// Initialize the UI
			this.InitializeView();
		}

		public override bool OnPrepareOptionsMenu(IMenu menu)
		{
			// Load the main menu?
			if (menu.Size () == 0) {
				this.MenuInflater.Inflate (Resource.Menu.SongOptionsMenu, menu);
				if (Build.VERSION.SdkInt >= BuildVersionCodes.P) {
					menu.SetGroupDividerEnabled (true);
				}
			}
			IZaldevexService svc = new ZaldevexService(this.FilesDir.Path);

			var settings = svc.GetSettings();


			menu.FindItem(Resource.Id._miLyricsOnly).SetChecked(settings.HideChords);

			// Maps each font-size menu item to its size. Exactly one item gets checked: the one
			// whose size equals the saved setting.
			var menuIdsToFontSizes = new Dictionary<int, SongFontSize> ()
			                    {
									{Resource.Id._miFontSmall,SongFontSize.Small},
									{Resource.Id._miFontMedium,SongFontSize.Medium},
									{Resource.Id._miFontLarge,SongFontSize.Large},
									{Resource.Id._miFontLarger,SongFontSize.Larger},
									{Resource.Id._miFontLargest,SongFontSize.Largest}
			                    };

			foreach (int menuId in menuIdsToFontSizes.Keys)
	            menu.FindItem(menuId).SetChecked(settings.SongFontSize == menuIdsToFontSizes[menuId]);
			

			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			IZaldevexService svc = new ZaldevexService (this.FilesDir.Path);
			var settings = svc.GetSettings ();

			// Every branch pauses scrolling before it acts, except Home, which goes through
			// OnBackPressed and pauses there. The default branch returns true even when the item
			// id is not a font size.
			switch (item.ItemId) {
			case Android.Resource.Id.Home:
				OnBackPressed ();
				return true;
			case Resource.Id._miYouTube:
				this.PauseScrolling();
				this.GoToYouTube();
				return true;
			case Resource.Id._miDownloadLatest:
				this.PauseScrolling ();
				// Passing true asks the service for a fresh copy of the song instead of a normal
				// load, and the status text changes to "Refreshing...".
				this.GetSongData (true);
				return true;
			case Resource.Id._miSettings:
				this.PauseScrolling ();
				var settingsIntent = new Intent(this, typeof(SettingsActivity));
				this.StartActivityForResult (settingsIntent, (int)RequestCode.Settings);
				this.OverridePendingTransition(Resource.Animation.SlideInFromRight, Resource.Animation.SlideOutToLeft);
				return true;
			case Resource.Id._miLyricsOnly:
				this.PauseScrolling ();
				// Toggles lyrics-only mode and saves it before reloading, so the song is requested
				// again under the new setting.
				settings.HideChords = !settings.HideChords;
				svc.SetSettings (settings);
				this.GetSongData (false);
				return true;
			default:
					this.PauseScrolling ();
					var menuIdsToFontSizes = new Dictionary<int, SongFontSize> ()
			                    {
									{Resource.Id._miFontSmall,SongFontSize.Small},
									{Resource.Id._miFontMedium,SongFontSize.Medium},
									{Resource.Id._miFontLarge,SongFontSize.Large},
									{Resource.Id._miFontLarger,SongFontSize.Larger},
									{Resource.Id._miFontLargest,SongFontSize.Largest}
			                    };

					if (menuIdsToFontSizes.Keys.Contains (item.ItemId)) {
						
						settings.SongFontSize = menuIdsToFontSizes [item.ItemId];
						svc.SetSettings (settings);

						// Character width depends on font size, so the line wrap is recomputed
						// before the reload. Otherwise the old wrap width would be sent to the
						// service.
						this.ComputeLineWrap ();

						this.GetSongData (false);
					}
                    return true;
            }

		}

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
			// After the settings screen returns Ok, the scroller is rebuilt so it picks up new
			// wait and step values, and the song is rewrapped and reloaded.
			if (resultCode == Result.Ok && requestCode == (int)RequestCode.Settings) {
				this.InitializeScroller();
				this.ComputeLineWrap();
				this.GetSongData(false);
			}
        }

        public override void OnBackPressed()
        {
			this.PauseScrolling ();
			
            var data = new Intent();
			// Returns Ok only if the favorite flag or the capo position changed during this visit.
			// Otherwise it returns Canceled.
			this.SetResult(_favoriteModeChanged || _capoPositionChanged
								? Result.Ok
								: Result.Canceled,
								data);

            Finish();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
			// Unhooks the scroller's events and stops it, so it can no longer raise events into
			// the destroyed activity.
			_scroller.OnPlaybackFinished -= _scroller_OnPlaybackFinished;
			_scroller.OnTimeLeftToWaitChanged -= _scroller_OnTimeLeftToWaitChanged;
			_scroller.Stop();
        }

		#endregion

		#region Private methods

		private void InitializeView()
		{
			this.ActionBar.Title = SongActivity.Song.Info.Title;
			this.ActionBar.Subtitle = SongActivity.Song.Info.Artist;

            _imgGoToStart = FindViewById<ImageView>(Resource.Id._imgGoToStart);
			_imgGoToStart.Click += _imgGoToStart_Click;

			_imgPause = FindViewById<ImageView>(Resource.Id._imgPause);
			_imgPause.Click += _imgPause_Click;

			_imgPlay = FindViewById<ImageView>(Resource.Id._imgPlay);
			_imgPlay.Click += _imgPlay_Click;

			_imgSlow= FindViewById<ImageView>(Resource.Id._imgSlow);
			_imgSlow.Click += _imgSlow_Click;

			_imgFast = FindViewById<ImageView>(Resource.Id._imgFast);
			_imgFast.Click += _imgFast_Click;

			_btnScrollMode = FindViewById<Button>(Resource.Id._btnScrollMode);
			// The colors are applied through the helper, and the click handler then toggles
			// between stepped and continuous mode.
			Util.ButtonHelper.SetColors(_btnScrollMode, Color.ParseColor("#DAA520"), Color.Black);
			_btnScrollMode.Click += _btnScrollMode_Click;

			_lblSecsToWait = FindViewById<TextView>(Resource.Id._lblSecsToWait);
			_lblSecsToWait.Click += _lblSecsToWait_Click;

            _lblScrollSpeed = FindViewById<TextView>(Resource.Id._lblScrollSpeed);

            _headerCtrl = FindViewById<SongHeaderControl>(Resource.Id._headerCtrl);
            _headerCtrl.OnCustomCapoPositionChanged += _headerCtrl_OnCustomCapoPositionChanged;
            _headerCtrl.OnTransposed += _headerCtrl_OnTransposed;
            _headerCtrl.OnFavorited += _headerCtrl_OnFavorited;

            _layoutParts = FindViewById<LinearLayout>(Resource.Id._layoutParts);
            // The scroll view must be found before InitializeScroller runs, because both scroller
            // types are constructed around it. The same goes for _btnScrollMode, whose text
            // InitializeScroller sets.
            _scrollView = FindViewById<ScrollView>(Resource.Id._scrollView);
			_separator = FindViewById<View> (Resource.Id._separator);
			_layoutPlaybackToolbar = FindViewById<LinearLayout> (Resource.Id._layoutPlaybackToolbar);
			_layoutPlaybackToolbar.SetBackgroundColor (ZaldevexApp.BackgroundColor);

			this.InitializeScroller ();

			this.GetSongData(false);
		}

		private void InitializeScroller()
		{
			// Unhooks the previous scroller's handlers before replacing it, so the old instance's
			// events no longer reach this activity.
			if (null != _scroller) {
				_scroller.OnPlaybackFinished -= _scroller_OnPlaybackFinished;
				_scroller.OnTimeLeftToWaitChanged -= _scroller_OnTimeLeftToWaitChanged;
				_scroller = null;
			}

			IZaldevexService svc = new ZaldevexService(this.FilesDir.Path);
			var settings = svc.GetSettings();

			bool useSteppedScrolling = SongActivity.Song.Attributes.UseSteppedScrolling;
			if (useSteppedScrolling) {
				// Phones and tablets keep separate settings: a step percentage for stepped
				// scrolling and a wait in seconds for continuous scrolling.
				int percent = this.IsPhone () ? settings.StepScrollPercentPhone : settings.StepScrollPercentTablet;
				_scroller = new SongScrollerStepped (this, _scrollView, percent);
			} else {
				int secondsToWait = this.IsPhone () ? settings.ContinuousScrollWaitSecPhone : settings.ContinuousScrollWaitSecTablet;
				_scroller = new SongScrollerContinuous (this, _scrollView, secondsToWait);
			}

			_scroller.OnPlaybackFinished += _scroller_OnPlaybackFinished;
			_scroller.OnTimeLeftToWaitChanged += _scroller_OnTimeLeftToWaitChanged;

			_btnScrollMode.Text = useSteppedScrolling ? "Step by Step" : "Continuous";
			// Speed is stored per song and per mode, so switching modes restores the speed last
			// used in that mode.
			_scroller.Speed = useSteppedScrolling
				? SongActivity.Song.Attributes.StepByStepSpeed
				: SongActivity.Song.Attributes.ContinuousSpeed;

			this.DisplayScrollSpeed ();
		}

		private void GetSongData(bool forceReload)
        {
			// While a load or part build is pending, the request is refused with a toast and a
			// spoken message instead of being queued.
			if (0 != _busyLevel) {
				string message = "Hang on - I'm busy!";
				Toast.MakeText (this, message, ToastLength.Short).Show ();
				this.Say (message);
				return;
			}

			_scroller.Stop ();
			// Forces OnPrepareOptionsMenu to run again, so the menu check marks match the current
			// settings.
			this.InvalidateOptionsMenu ();

			// The counter is raised here and lowered in Svc_GetSongDataCompleted, so GetSongData
			// and GoToYouTube refuse to run while the request is outstanding.
			_busyLevel++;

			this.HideSongContent (true);

			this.ShowProgressBar ();
			this.ShowStatusMessage (StatusMessageType.Informational, forceReload ? "Refreshing..." : "Loading...");

			IZaldevexService svc = new ZaldevexService(this.FilesDir.Path);
			// Each call creates a new service and subscribes to it; the completion handler
			// unsubscribes through the sender.
			svc.GetSongDataCompleted += Svc_GetSongDataCompleted;
			svc.GetSongDataAsync (SongActivity.Song, _lineWrap, forceReload);
        }

		private void HideSongContent(bool hide)
		{
			// Invisible rather than Gone keeps the layout's space reserved while the song loads.
			ViewStates viewState = hide ? ViewStates.Invisible : ViewStates.Visible;
			_layoutParts.Visibility = viewState;
			_separator.Visibility = viewState;
			_layoutPlaybackToolbar.Visibility = viewState;
		}

		private void GoToYouTube ()
		{
			if (0 != _busyLevel) {
				string message = "Hang on - I'm busy!";
				Toast.MakeText (this, message, ToastLength.Short).Show ();
				this.Say (message);
				return;
			}

			this.PauseScrolling ();

			// Shares the current song with the YouTube screen through its static property before
			// starting it.
			YouTubeActivity.Song = SongActivity.Song;
			var youTubeIntent = new Intent(this, typeof(YouTubeActivity));
			this.StartActivity (youTubeIntent);
			this.OverridePendingTransition(Resource.Animation.SlideInFromRight, Resource.Animation.SlideOutToLeft);
		}

        private void DisplayScrollSpeed()
        {
            _lblScrollSpeed.Text = string.Format("{0}", _scroller.Speed);
        }

		private void PauseScrolling()
		{
			_scroller.Stop ();

			// The scroller is stopped at once. The Play/Pause swap waits until the button's press
			// animation ends.
			var anim = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.ImageButton);

			// What we really want to do is to stick a Stop button in the place of the Pause button
			// but currently couldn't find a way to do this.
			anim.AnimationEnd += (object s, Animation.AnimationEndEventArgs eventArgs) => {
                _imgPlay.Visibility = ViewStates.Visible;
                _imgPause.Visibility = ViewStates.Gone;
            };
			_imgPause.StartAnimation (anim);
		}

		private void ComputeLineWrap()
		{
			var settings = new ZaldevexService(this.FilesDir.Path).GetSettings();

			int charWidth = this.GetCharWidthPixels();

			DisplayMetrics metrics = Resources.DisplayMetrics;
			// Converts the screen width from pixels to density-independent units.
			float screenWidthInDpUnits = metrics.WidthPixels / metrics.Density;

			// Example: 1080 px at density 2.625 gives about 411.4; with an 18-pixel character
			// width that is 22.86, which truncates to 22. Subtracting 4 and adding an
			// ExtraCharactersPerLine of 0 gives 22 - 4 + 0 = 18 characters.
			_lineWrap = (int) (screenWidthInDpUnits / charWidth) - 4 + settings.ExtraCharactersPerLine;
		}

		private int GetCharWidthPixels()
		{
			var paint = new Android.Graphics.Paint();

			var settings = new ZaldevexService(this.FilesDir.Path).GetSettings();
			// The configured size in sp units is assigned directly to the paint's TextSize.
			paint.TextSize = settings.SongFontSizeInSpUnits;

			Typeface typeface = Typeface.CreateFromAsset(this.Assets, "fonts/RobotoMono-Bold.ttf");
			paint.SetTypeface(typeface);

			paint.Color = Android.Graphics.Color.Black;
			paint.SetStyle(Android.Graphics.Paint.Style.Fill);

			var bounds = new Rect();
			// Measures the bounds of a single "W" drawn in the same monospace font at the
			// configured size. The width of that glyph is used as the width of every character.
			paint.GetTextBounds("W", 0, 1, bounds);
			return bounds.Width();
		}

        private void _headerCtrl_OnCustomCapoPositionChanged(object sender, int newCustomCapoPosition)
        {
			// A capo change is saved but does not reload the song. It is reported back to the
			// caller through _capoPositionChanged.
			_scroller.Stop ();

			IZaldevexService svc = new ZaldevexService(this.FilesDir.Path);
			svc.SetSongCustomCapoPosition(SongActivity.Song, newCustomCapoPosition);

			_capoPositionChanged = true;
        }

        private void _headerCtrl_OnTransposed(object sender, int newTransposition)
        {
			_scroller.Stop ();

			IZaldevexService svc = new ZaldevexService(this.FilesDir.Path);
			svc.SetSongTransposition(SongActivity.Song, newTransposition);

			// A transposition changes the chords, so the song is reloaded after the new value is
			// saved.
			this.GetSongData (false);
        }

		private void _headerCtrl_OnFavorited (object sender, bool isFavorite)
		{
			IZaldevexService svc = new ZaldevexService (this.FilesDir.Path);
			svc.SetFavorite (SongActivity.Song, isFavorite);
			_favoriteModeChanged = true;

			string message = string.Format("{0} favorites.", isFavorite ? "Added to" : "Removed from");
			Toast.MakeText(this, message, ToastLength.Short).Show();
		}

		private void PartCtrl_OnChordTapped (object sender, string e)
		{
		}

        private void _imgGoToStart_Click(object sender, EventArgs e)
        {
            var anim = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.ImageButton);
			// The action runs only when the press animation ends: it pauses, jumps to the top, and
			// replaces the countdown label with the mode button.
			anim.AnimationEnd += (object s, Animation.AnimationEndEventArgs eventArgs) => {
                this.PauseScrolling ();
                _scroller.GoToStart();
                _lblSecsToWait.Visibility = ViewStates.Gone;
                _btnScrollMode.Visibility = ViewStates.Visible;
            };
			_imgGoToStart.StartAnimation(anim);
        }

        private void _imgPlay_Click(object sender, EventArgs e)
        {
			var anim = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.ImageButton);
			anim.AnimationEnd += (object s, Animation.AnimationEndEventArgs eventArgs) => {

				// The continuous wait is read again on each Play, so a settings change since the
				// scroller was built still takes effect.
				if (_scroller is SongScrollerContinuous) {
					var settings = new ZaldevexService(this.FilesDir.Path).GetSettings();
					int secondsToWait = this.IsPhone () ? settings.ContinuousScrollWaitSecPhone : settings.ContinuousScrollWaitSecTablet;

					SongScrollerContinuous contScroller = (SongScrollerContinuous)_scroller;

					// If the seconds to wait settings changed...
					if (contScroller.SecondsToWaitBeforeScrolling != secondsToWait) {
						// ...then update it
						contScroller.SecondsToWaitBeforeScrolling = secondsToWait;
					}
				}
                
               _scroller.Start();
               
                // While playing, the mode button is hidden and the countdown label is shown in its
                // place. _scroller_OnPlaybackFinished and _imgGoToStart_Click reverse this.
                _imgPlay.Visibility = ViewStates.Gone;
                _imgPause.Visibility = ViewStates.Visible;

                _btnScrollMode.Visibility = ViewStates.Gone;
                _lblSecsToWait.Visibility = ViewStates.Visible;
            };
			_imgPlay.StartAnimation(anim);
        }

        private void _imgPause_Click(object sender, EventArgs e)
        {
			this.PauseScrolling();
        }

        private void _btnScrollMode_Click(object sender, EventArgs e)
        {
			// The attribute must change before InitializeScroller, because that method picks the
			// scroller class and speed from it.
			bool newValue = !SongActivity.Song.Attributes.UseSteppedScrolling;
			SongActivity.Song.Attributes.UseSteppedScrolling = newValue;

			IZaldevexService svc = new ZaldevexService (this.FilesDir.Path);
			svc.SetSongScrollMode (SongActivity.Song, newValue);

			this.InitializeScroller ();
        }

        private void _lblSecsToWait_Click(object sender, EventArgs e)
        {
			// Lets the user skip the remaining wait before scrolling starts.
			_scroller.StopWaiting ();
        }

        private void _imgSlow_Click(object sender, EventArgs e)
        {
			_scroller.SlowDown ();

			IZaldevexService svc = new ZaldevexService(this.FilesDir.Path);
			// The boolean tells the service which mode's speed to save, based on the current
			// scroller's type.
			svc.SetSongSpeed (SongActivity.Song, _scroller is SongScrollerStepped, _scroller.Speed);

            this.DisplayScrollSpeed();

			// Reflect the changes in the Song Attributes as well
			if (SongActivity.Song.Attributes.UseSteppedScrolling)
				SongActivity.Song.Attributes.StepByStepSpeed = _scroller.Speed;
			else
				SongActivity.Song.Attributes.ContinuousSpeed = _scroller.Speed;

			var anim = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.ImageButton);
			_imgSlow.StartAnimation (anim);
        }

        private void _imgFast_Click(object sender, EventArgs e)
        {
			_scroller.SpeedUp();

			IZaldevexService svc = new ZaldevexService(this.FilesDir.Path);
			// Mirrors _imgSlow_Click: it saves the new speed for the current mode and mirrors it
			// into the song attributes.
			svc.SetSongSpeed (SongActivity.Song, _scroller is SongScrollerStepped, _scroller.Speed);
			
            this.DisplayScrollSpeed();

			// Reflect the changes in the Song Attributes as well
			if (SongActivity.Song.Attributes.UseSteppedScrolling)
				SongActivity.Song.Attributes.StepByStepSpeed = _scroller.Speed;
			else
				SongActivity.Song.Attributes.ContinuousSpeed = _scroller.Speed;

			var anim = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.ImageButton);
			_imgFast.StartAnimation (anim);
        }

        void Svc_GetSongDataCompleted (object sender, ZaldevexServiceResponse<SongData> e)
        {
			// Balances the increment made in GetSongData. The failure branch below returns without
			// starting a second step.
			_busyLevel--;

			var svc = (IZaldevexService)sender;
            svc.GetSongDataCompleted -= Svc_GetSongDataCompleted;

            // A call counts as failed if Success is false or Error is non-empty. Content is made
            // visible again and the error is shown.
            if (!e.Success || !string.IsNullOrEmpty(e.Error))
            {
				this.HideSongContent (false);
				this.ShowProgressBar (false);
				this.HideStatusMessage ();
                this.ShowStatusMessage(StatusMessageType.Failure, e.Error);
                return;
            }

			// Goes through the Pause button's click handler, so playback is stopped and the button
			// state is reset before new content appears.
			_imgPause.PerformClick ();

			SongAttributes attrs = e.Result.Song.Attributes;
			// Uses speeds from the returned song's attributes. After a forced reload these can
			// differ from the speeds held in the static Song.
			_scroller.Speed = _scroller is SongScrollerStepped ? attrs.StepByStepSpeed : attrs.ContinuousSpeed;
            this.DisplayScrollSpeed();

			_songData = e.Result;

			_headerCtrl.Update (_songData);

            // Old part controls are cleared before the new ones are built. The layout stays
            // invisible until they are added.
            _layoutParts.RemoveAllViews();

			int charWidth = this.GetCharWidthPixels();

			svc = new ZaldevexService (this.FilesDir.Path);
			var settings = svc.GetSettings ();

            // Continuation lines are indented by a whole number of character widths, for example 3
            // × 18 = 54 pixels.
            int indentWidth = charWidth * settings.ContinuationLineIndent;

			// Raised again before the second asynchronous step, so the busy guard covers the whole
			// load until Svc_CreatePartControlsCompleted.
			_busyLevel++;
			svc.CreatePartControlsCompleted += Svc_CreatePartControlsCompleted;
			svc.CreatePartControlsAsync (this, settings.SongFontSizeInSpUnits, indentWidth, _songData.Parts);
        }

        void Svc_CreatePartControlsCompleted (object sender, ZaldevexServiceResponse<List<PartControl>> e)
        {
			_busyLevel--;

			this.ShowProgressBar (false);
			this.HideStatusMessage ();

			var svc = (IZaldevexService)sender;
			svc.CreatePartControlsCompleted -= Svc_CreatePartControlsCompleted;

            // If building the part controls fails, only the error is shown. The parts layout,
            // separator and toolbar stay hidden.
            if (!e.Success || !string.IsNullOrEmpty(e.Error))
            {
                this.ShowStatusMessage(StatusMessageType.Failure, e.Error);
                return;
            }

			foreach(var ctrl in e.Result) {
				ctrl.OnChordTapped += PartCtrl_OnChordTapped;
				_layoutParts.AddView(ctrl);
			}

			_separator.Visibility = ViewStates.Visible;
			_layoutPlaybackToolbar.Visibility = ViewStates.Visible;
			_layoutParts.Visibility = ViewStates.Visible;

			// Posting to the layout runs after the new children have been laid out, so Height
			// reflects the measured song rather than zero.
			Action recordSongHeight = () => {
				_songHeight = _layoutParts.Height;
			};
			_layoutParts.Post (recordSongHeight);
        }

        void Svc_SearchYouTubeCompleted (object sender, ZaldevexServiceResponse<List<VideoInformation>> e) 
        {
			_busyLevel--;

			this.ShowProgressBar (false);
			this.HideStatusMessage ();

			var svc = (IZaldevexService)sender;
			svc.SearchYouTubeCompleted -= Svc_SearchYouTubeCompleted;

			// Same failure rule as the other completion handlers. A successful search with no
			// results is reported with a toast and opens nothing.
			if (!e.Success || !string.IsNullOrEmpty(e.Error))
			{
				this.ShowStatusMessage(StatusMessageType.Failure, e.Error);
				return;
			}

			if (0 == e.Result.Count) {
				Toast.MakeText (this, "Sorry, couldn't find this song on YouTube.", ToastLength.Short).Show ();
				return;
			}

			YouTubeActivity.Song = SongActivity.Song;
			// Strips the watch-page prefix from the first result's URL, leaving the video id. A
			// URL in another form would pass through unchanged.
			YouTubeActivity.VideoId = e.Result.First().Url.Replace("http://www.youtube.com/watch?v=", string.Empty);

			var youTubeIntent = new Intent(this, typeof(YouTubeActivity));
			this.StartActivity (youTubeIntent);
			this.OverridePendingTransition(Resource.Animation.SlideInFromRight, Resource.Animation.SlideOutToLeft);
        }

		private void _scroller_OnPlaybackFinished (object sender, int e)
		{
			// Resets the controls the same way a user pause does, then restores the mode button in
			// place of the countdown.
			_imgPause.PerformClick ();

			_lblSecsToWait.Visibility = ViewStates.Gone;
			_btnScrollMode.Visibility = ViewStates.Visible;
		}

		private void _scroller_OnTimeLeftToWaitChanged (object scroller, int secondsRemaining)
		{
			// Zero clears the label. Otherwise the seconds are shown as minutes and two-digit
			// seconds, so 75 becomes "Waiting\n1:15".
			if (secondsRemaining == 0) {
				_lblSecsToWait.Text = string.Empty;

			} else {
				int minutes = secondsRemaining / 60;
				int seconds = secondsRemaining % 60;

				_lblSecsToWait.Text = string.Format ("Waiting\n{0}:{1:00}", minutes, seconds);
			}
		}

		#endregion
	}
}
