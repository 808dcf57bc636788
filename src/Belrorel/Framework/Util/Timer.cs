using UnityEngine;

namespace Belrorel.Framework.Util
{
    /// <summary>
    /// Interval timer, in game time or in real time. It runs only on the frames it is ticked, so a timer that is
    /// not ticked for a while pauses.
    /// </summary>
    public class Timer
    {
        private readonly float interval;
        private readonly bool realTime;
        private float elapsed;

        public Timer(float interval, bool realTime)
        {
            this.interval = interval;
            this.realTime = realTime;
        }

        /// <summary>
        /// Part of the interval gone by (0-1).
        /// </summary>
        public float percentage
        {
            get { return interval > 0f ? Mathf.Clamp01(elapsed / interval) : 1f; }
        }

        /// <summary>
        /// Starts the interval again.
        /// </summary>
        public void Reset()
        {
            elapsed = 0f;
        }

        /// <summary>
        /// Adds this frame's time, and indicates whether the interval has passed; when it has, the next one starts.
        /// </summary>
        public bool Tick()
        {
            elapsed += realTime ? Time.unscaledDeltaTime : Time.deltaTime;

            if (elapsed < interval)
            {
                return false;
            }

            Reset();
            return true;
        }
    }
}
