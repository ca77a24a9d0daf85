using System;

namespace CommonLang
{
    /// <summary>
    /// Runs its handler first after a delay, then every interval, until it has run repeat times;
    /// a repeat of 0 never ends. A paused task does not count time.
    /// </summary>
    public class TimeTaskMS
    {
        readonly int mIntervalMS;
        readonly Action<TimeTaskMS> mHandler;
        int mRepeat;
        int mWaitMS;
        bool mPaused;

        public TimeTaskMS(int intervalMS, int delayMS, int repeat, Action<TimeTaskMS> handler)
        {
            mIntervalMS = intervalMS;
            mWaitMS = delayMS;
            mRepeat = repeat;
            mHandler = handler;
        }

        public bool IsDone { get; private set; }

        public void Pause()
        {
            mPaused = true;
        }

        public void Resume()
        {
            mPaused = false;
        }

        internal void Update(int intervalMS)
        {
            if (mPaused)
                return;
            mWaitMS -= intervalMS;
            while (!mPaused && !IsDone && mWaitMS <= 0)
            {
                IsDone = --mRepeat == 0;
                mWaitMS += mIntervalMS;
                mHandler(this);
            }
        }
    }
}
