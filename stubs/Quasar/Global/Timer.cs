// Stand-in for the engine's Quasar.Global.Timer: game clocks in milliseconds. The default timer
// is advanced by the game loop once a frame; other timers take their step from it.
using System;

namespace Quasar.Global
{
    public class Timer
    {
        private static readonly Timer defaultTimer = new Timer();

        private double totalTime;
        private double lastInterval;
        private bool paused;

        public Timer()
        {
            TimeScale = 1.0f;
        }

        public static Timer DefaultTimer
        {
            get { return defaultTimer; }
        }

        public long TotalTime
        {
            get { return (long)totalTime; }
        }

        public float TotalTimeSeconds
        {
            get { return (float)(totalTime / 1000.0); }
        }

        public int LastInterval
        {
            get { return (int)lastInterval; }
        }

        public float LastIntervalSeconds
        {
            get { return (float)(lastInterval / 1000.0); }
        }

        public float TimeScale { get; set; }

        public long TimeSince(long time)
        {
            return TotalTime - time;
        }

        public float TimeSince(float time)
        {
            return TotalTimeSeconds - time;
        }

        /// <summary>Advances by the default timer's last frame, at most maxInterval seconds, times TimeScale.</summary>
        public void Clock(float maxInterval)
        {
            Advance(Math.Min(DefaultTimer.LastIntervalSeconds, maxInterval));
        }

        /// <summary>Advances the clock by the given seconds (scaled); a paused timer stands still.</summary>
        public void Advance(float seconds)
        {
            lastInterval = paused ? 0.0 : seconds * 1000.0 * TimeScale;
            totalTime += lastInterval;
        }

        public void Pause()
        {
            paused = true;
        }

        public void Resume()
        {
            paused = false;
        }

        public void Reset()
        {
            totalTime = 0;
            lastInterval = 0;
            paused = false;
            TimeScale = 1.0f;
        }
    }
}
