/*
 * Contract for a song auto-scroller: start, stop, speed stepping, and events for playback end and
 * the remaining wait time.
 */
using System;

namespace Zaldevex
{
    interface ISongScroller
    {
        event EventHandler<int> OnPlaybackFinished;
        event EventHandler<int> OnTimeLeftToWaitChanged;

        int Speed { get; set; }

        void GoToStart();
        void Start();
        void Stop();
        void SlowDown();
        void SpeedUp();
        void StopWaiting();
    }
}
