/*
 * Scrolls a ScrollView in steps. It first waits for a time that depends on the speed. It then
 * moves down one pixel per tick of a 1 ms System.Timers.Timer until a step sized from PctStepSize
 * is done, and then waits again. Each tick runs on the UI thread. While waiting, it reports the
 * remaining seconds through OnTimeLeftToWaitChanged. When the view can scroll no further, it
 * stops, raises OnPlaybackFinished and clears its counters, so the next Start begins with a fresh
 * wait.
 */
using System;
using System.Timers;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using Android.App;

namespace Zaldevex
{
    class SongScrollerStepped : ISongScroller
    {
        private int _pctStepSize = 0;
        private int _pixelsToScroll = 0;
        private int _pixelsScrolled = 0;
        private Timer _timer = null;

        private int _scrollSpeed = Settings.DefaultStepByStepScrollSpeed;
        private TimeSpan _timeToWait = TimeSpan.Zero;
        private TimeSpan _timeWaited = TimeSpan.Zero;
        private DateTime _tmStartedScrolling = DateTime.MinValue;

        private Activity _activity;
        private ScrollView _scrollView = null;

        public SongScrollerStepped(Activity activity, ScrollView scrollView, int pctStepSize)
        {
            _activity = activity;
            _scrollView = scrollView;
            this.PctStepSize = pctStepSize;
            SetTimeToWaitFromScrollSpeed();

            _timer = new Timer(1);
            _timer.Elapsed += _scrollTimer_Elapsed;
        }

        ~SongScrollerStepped()
        {
            if (_timer.Enabled)
            {
                _timer.Stop();
            }
            _timer.Elapsed -= _scrollTimer_Elapsed;
            _timer = null;
        }

        public int PctStepSize
        {
            get
            {
                return _pctStepSize;
            }
            set
            {
                // Values outside 1 to 100 are ignored and the previous step size is kept.
                if (value > 0 && value <= 100)
                {
                    _pctStepSize = value;
                    // The step is sized from the screen height, not the view height: 25 percent of
                    // 1920 pixels gives 480.
                    _pixelsToScroll = (_activity.Resources.DisplayMetrics.HeightPixels * _pctStepSize / 100);
                }
            }
        }

        public event EventHandler<int> OnPlaybackFinished;
        public event EventHandler<int> OnTimeLeftToWaitChanged;

        public int Speed
        {
            get
            {
                return _scrollSpeed;
            }
            set
            {
                // Out-of-range values are ignored here, whereas SpeedUp and SlowDown clamp.
                if ((value > 0) && (value <= 100))
                {
                    _scrollSpeed = value;
                    SetTimeToWaitFromScrollSpeed();
                }
            }
        }

        public void GoToStart()
        {
            this.Stop();

            // Start sets the reference time again, so after GoToStart the full wait runs before
            // the first step.
            _tmStartedScrolling = DateTime.MinValue;
            _timeWaited = TimeSpan.Zero;
            _scrollView.SmoothScrollTo(0, 0);
        }

        public void Start()
        {
            if (_timer.Enabled == false)
            {
                _tmStartedScrolling = DateTime.Now;
                _timer.Start();
            }
        }

        public void Stop()
        {
            if (_timer != null)
            {
                _timer.Stop();
            }
        }

        /// <summary>
        /// Uses the same stepping as the continuous scroller: 5 below 85, 1 above, 84 snaps to 80,
        /// and the floor is 1. Only the wait between steps changes.
        /// </summary>
        public void SlowDown()
        {
            if (_scrollSpeed < 85)
            {
                _scrollSpeed-= 5;
            }
            else
            {
                _scrollSpeed -= 1;
            }
            if (_scrollSpeed == 84)
            {
                _scrollSpeed = 80;
            }
            else if (_scrollSpeed < 1)
            {
                _scrollSpeed = 1;
            }

            SetTimeToWaitFromScrollSpeed();
        }

        public void SpeedUp()
        {
            if (_scrollSpeed < 85)
            {
                _scrollSpeed += 5;
            }
            else
            {
                _scrollSpeed += 1;
            }
            if (_scrollSpeed == 6)
            {
                _scrollSpeed = 5;
            }
            else if (_scrollSpeed > 100)
            {
                _scrollSpeed = 100;
            }

            SetTimeToWaitFromScrollSpeed();
        }

        /// <summary>
        /// Treats the current wait as complete, so the next tick begins the step.
        /// </summary>
        public void StopWaiting()
        {
            _timeWaited = _timeToWait;
        }

        private void SetTimeToWaitFromScrollSpeed()
        {
            // Higher speed means a shorter pause, computed in integer arithmetic. Speed 50 gives
            // 240 - 120 = 120 s, speed 1 gives 240 - 2 = 238 s, and speed 100 gives no pause.
            int secsToWait = 240 - 240 * _scrollSpeed / 100;
            _timeToWait = TimeSpan.FromSeconds(secsToWait);
        }

        private void _scrollTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _activity.RunOnUiThread(delegate ()
            {
                if (_timeWaited < _timeToWait)
                {
                    _timeWaited += (DateTime.Now - _tmStartedScrolling);
                    _tmStartedScrolling = DateTime.Now;
                    int secsLeft = (int)(_timeToWait - _timeWaited).TotalSeconds;
                    if (secsLeft < 0)
                    {
                        secsLeft = 0;
                    }
                    // Reports truncated seconds plus one, so with 0.4 s left the client sees 1. A
                    // value of 0 is sent only once the wait is over.
                    InformClientNumberOfSecondsLeftToWait(secsLeft + 1);
                }
                else
                {
                    InformClientNumberOfSecondsLeftToWait(0);
                    if (_scrollView.CanScrollVertically(1))
                    {
                        // The step ends when the counter exceeds _pixelsToScroll, so each step
                        // moves _pixelsToScroll + 1 pixels. The wait then restarts from the
                        // current time.
                        if (_pixelsScrolled > _pixelsToScroll)
                        {
                            _timeWaited = TimeSpan.Zero;
                            _tmStartedScrolling = DateTime.Now;
                            _pixelsScrolled = 0;
                        }
                        else
                        {
                            _scrollView.SmoothScrollBy(0, 1);
                            _pixelsScrolled++;
                        }
                    }
                    else
                    {
                        Stop();
                        if (OnPlaybackFinished != null)
                        {
                            OnPlaybackFinished(this, 0);
                        }
                        // Clears the counters after finishing, so a later Start begins with a full
                        // wait and a fresh step.
                        _timeWaited = TimeSpan.Zero;
                        _pixelsScrolled = 0;
                    }
                }
            });
        }

        private void InformClientNumberOfSecondsLeftToWait(int secsToWait)
        {
            if (OnTimeLeftToWaitChanged != null)
            {
                OnTimeLeftToWaitChanged(this, secsToWait);
            }
        }
    }
}
