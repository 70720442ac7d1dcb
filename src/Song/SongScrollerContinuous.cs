/*
 * Scrolls a ScrollView down continuously at an adjustable speed, after an optional start delay. A
 * System.Timers.Timer ticks at an interval derived from the speed, and each tick is handed to the
 * UI thread. While the delay runs, each tick reports the remaining seconds through
 * OnTimeLeftToWaitChanged. After the delay, each tick scrolls _scrollHeight pixels. When the view
 * can scroll no further, the timer stops and OnPlaybackFinished is raised. Speed, SpeedUp and
 * SlowDown change only the tick interval, so they take effect immediately.
 */
using System;
using System.Timers;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using Android.App;

namespace Zaldevex
{
    class SongScrollerContinuous : ISongScroller
    {
        /// <summary>
        /// Pixels moved per tick. Speed is varied through the tick interval, not through this
        /// value.
        /// </summary>
        private int _scrollHeight = 1;
        private Timer _timer = null;

        private int _scrollSpeed = Settings.DefaultContinuousScrollSpeed;
        private int _secsToWaitBeforeScrolling = 0;
        private TimeSpan _timeWaited = TimeSpan.Zero;
        /// <summary>
        /// Time of the last tick, or of the last Start. The delay counts only wall time between
        /// these points, so time spent stopped is not counted.
        /// </summary>
        private DateTime _tmStartedScrolling = DateTime.MinValue;

        private Activity _activity;
        private ScrollView _scrollView = null;

        public SongScrollerContinuous(Activity activity, ScrollView scrollView, int secsToWaitBeforeScrolling)
        {
            _activity = activity;
            _scrollView = scrollView;
            this.SecondsToWaitBeforeScrolling = secsToWaitBeforeScrolling;

            _timer = new Timer();
            _timer.Interval = ScrollSpeedToInterval(_scrollSpeed);
            _timer.Elapsed += _scrollTimer_Elapsed;
        }

        ~SongScrollerContinuous()
        {
            if (_timer.Enabled)
            {
                _timer.Stop();
            }
            _timer.Elapsed -= _scrollTimer_Elapsed;
            _timer = null;
        }

        public int SecondsToWaitBeforeScrolling
        {
            get
            {
                return _secsToWaitBeforeScrolling;
            }
            set
            {
                // Negative values are ignored. Any accepted value restarts the countdown from
                // zero.
                if (value >= 0)
                {
                    _secsToWaitBeforeScrolling = value;
                    _timeWaited = TimeSpan.Zero;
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
                _scrollSpeed = value;
                _timer.Interval = ScrollSpeedToInterval(_scrollSpeed);
            }
        }

        /// <summary>
        /// Stops the timer, rewinds the countdown and scrolls to the top. Start must be called
        /// again to resume.
        /// </summary>
        public void GoToStart()
        {
            this.Stop();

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

        public void SlowDown()
        {
            // Steps by 5 below 85 and by 1 above. Landing on 84 snaps to 80, so 85 goes to 80. A
            // result below 1 is clamped, so 5 goes to 0 and then to 1.
            if (_scrollSpeed < 85)
            {
                _scrollSpeed -= 5;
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

            _timer.Interval = ScrollSpeedToInterval(_scrollSpeed);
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
            // Mirrors SlowDown: 1 plus 5 gives 6, which snaps back to 5 so later steps land on 10,
            // 15 and so on. From 80 the speed goes to 85, then rises by 1 up to 100.
            if (_scrollSpeed == 6)
            {
                _scrollSpeed = 5;
            }
            else if (_scrollSpeed > 100)
            {
                _scrollSpeed = 100;
            }

            _timer.Interval = ScrollSpeedToInterval(_scrollSpeed);
        }

        /// <summary>
        /// Marks the whole delay as elapsed, so the next tick starts scrolling.
        /// </summary>
        public void StopWaiting()
        {
            _timeWaited = TimeSpan.FromSeconds(this.SecondsToWaitBeforeScrolling);
        }

        private int ScrollSpeedToInterval(int scrollSpeed)
        {
            if (scrollSpeed < 1)
            {
                scrollSpeed = 1;
            }
            else if (scrollSpeed > 100)
            {
                scrollSpeed = 100;
            }

            // Screens at most 800 pixels tall get a wider interval range.
            int msecMinInterval = (this._activity.Resources.DisplayMetrics.HeightPixels <= 800) ? 20 : 1;
            int msecMaxInterval = 100 + ((this._activity.Resources.DisplayMetrics.HeightPixels <= 800) ? 30 : 0);

            // Speed is inverted into a share of the span between the bounds. On a tall screen,
            // speed 1 gives 99 ms, and speed 100 gives 0.99, which is raised to the 1 ms floor. On
            // a short screen the span is 110, so speed 1 gives 110 ms.
            return Math.Max((int)((((double)(100 - scrollSpeed + 1))/100) * (msecMaxInterval - msecMinInterval)), 1);
        }

        private void _scrollTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so all view work and event raising is moved
            // to the UI thread.
            _activity.RunOnUiThread(delegate ()
            {
                if ((SecondsToWaitBeforeScrolling > 0) && (_timeWaited.TotalSeconds < SecondsToWaitBeforeScrolling))
                {
                    _timeWaited += (DateTime.Now - _tmStartedScrolling);
                    _tmStartedScrolling = DateTime.Now;
                    // Whole seconds are truncated, so 4.7 s waited out of 10 reports 6.
                    int secsLeft = SecondsToWaitBeforeScrolling - ((int)_timeWaited.TotalSeconds);
                    if (secsLeft < 0)
                    {
                        secsLeft = 0;
                    }
                    InformClientNumberOfSecondsLeftToWait(secsLeft);
                }
                else
                {
                    InformClientNumberOfSecondsLeftToWait(0);
                    if (_scrollView.CanScrollVertically(1))
                    {
                        _scrollView.SmoothScrollBy(0, _scrollHeight);
                    }
                    else
                    {
                        Stop();
                        if (OnPlaybackFinished != null)
                        {
                            OnPlaybackFinished(this, 0);
                        }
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
