using UnityEngine;

namespace Belrorel.Framework.Util
{
    /// <summary>
    /// Interval timer, in game time or in real time.
    /// </summary>
    public class Timer
    {
        private readonly float interval;
        private readonly bool realTime;
        private float start;

        public Timer(float interval, bool realTime)
        {
            this.interval = interval;
            this.realTime = realTime;
            Reset();
        }

        private float now
        {
            get { return realTime ? Time.realtimeSinceStartup : Time.time; }
        }

        /// <summary>
        /// Part of the interval gone by since the timer started (0-1).
        /// </summary>
        public float percentage
        {
            get { return interval > 0f ? Mathf.Clamp01((now - start) / interval) : 1f; }
        }

        /// <summary>
        /// Starts the interval again from now.
        /// </summary>
        public void Reset()
        {
            start = now;
        }

        /// <summary>
        /// Indicates whether the interval has passed; when it has, the next interval starts.
        /// </summary>
        public bool Tick()
        {
            if (now - start < interval)
            {
                return false;
            }

            Reset();
            return true;
        }
    }
}
