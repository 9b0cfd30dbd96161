using System;
using System.Threading;

namespace Dravelin.SharedCore.Utils
{
    /// <summary>
    /// Blocking countdown checked once per checkInterval. Wait returns true when Set is called and
    /// false when the span runs out.
    /// </summary>
    public class Timer
    {
        /// <summary>
        /// Time to sleep before checking for another time out.
        /// </summary>
        private readonly TimeSpan checkInterval = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Timespan for timer to time out for.
        /// </summary>
        private TimeSpan timeSpan = TimeSpan.MinValue;

        /// <summary>
        /// Holds the DateTime of the starting time.
        /// </summary>
        private DateTime startDateTime = DateTime.MinValue;

        /// <summary>
        /// Indicates whether the timer is paused.
        /// </summary>
        private bool isPaused;

        private bool isStopped;

        public delegate void TimeOutCountdownDelegate(TimeSpan timeSpan);
        private TimeOutCountdownDelegate timeOutCountdownDelegate;

        #region Events
        public event TimeOutCountdownDelegate TimeOutCountdown
        {
            add { this.timeOutCountdownDelegate += value; }
            remove { this.timeOutCountdownDelegate -= value; }
        }
        #endregion 

        /// <summary>
        /// Sets the timer to Stop.
        /// </summary>
        public void Set()
        {
            lock (this)
            {
                this.isStopped = true;
            }
        }

        /// <summary>
        /// Sets the timer to Wait indefinitely.
        /// </summary>
        /// <returns>bool indicating success</returns>
        public bool Wait()
        {
            return this.Wait(TimeSpan.MaxValue);
        }

        /// <summary>
        /// Starts or continues the count to the specified timespan.
        /// </summary>
        /// <param name="timeSpan">Specified time span to Wait for.</param>
        /// <returns>bool indicating success or failure.</returns>
        public bool Wait(TimeSpan timeSpan)
        {
            lock (this)
            {
                this.timeSpan = timeSpan;
                this.startDateTime = DateTime.Now;
                this.isStopped = false;
                this.isPaused = false;
            }

            return this.Waiting();
        }

        /// <summary>
        /// Used for counting purposes.
        /// </summary>
        private bool Waiting()
        {
            bool success = false;
            while (true)
            {
                // Sleeping first means even a zero span waits one interval, and Set is noticed up
                // to one second late.
                Thread.Sleep(this.checkInterval);
                DateTime time;

                // Callbacks run on the waiting thread inside this lock. Since the lock is
                // re-entrant, a callback may call Set or Pause itself.
                lock (this)
                {
                    //Succeded
                    if (this.isStopped)
                    {
                        success = true;
                        break;
                    }

                    //Add the specified time span to find out the end time.
                    try
                    {
                        time = this.startDateTime + this.timeSpan;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // An end past DateTime.MaxValue, as with Wait() and TimeSpan.MaxValue, is
                        // clamped, so that wait ends only through Set.
                        time = DateTime.MaxValue;
                    }

                    //Check if the timer is finished
                    if (!this.isPaused && DateTime.Now.CompareTo(time) >= 0)
                        break;

                    //IF THE CALLBACK HASN'T BEEN REGISTERED THEN JUST KEEP WAITING
                    if (timeOutCountdownDelegate == null)
                        continue;

                    // While paused, the end time is never reached, and the callback gets the
                    // remaining span stored by Pause.
                    if (this.isPaused)
                    {
                        this.timeOutCountdownDelegate(this.timeSpan);
                        continue;
                    }

                    if (timeSpan.Equals(TimeSpan.MaxValue))
                    {
                        this.timeOutCountdownDelegate(TimeSpan.MaxValue);
                        continue;
                    }
                        
                    // Remaining time: Wait(60 s) started 15 s ago reports 45 s. After a resume,
                    // the start is the resume time and timeSpan holds the remainder.
                    this.timeOutCountdownDelegate(this.timeSpan - (DateTime.Now - this.startDateTime));
                }
            }

            return success;
        }

        /// <summary>
        /// Resumes the timer when paused.
        /// </summary>
        public void Resume()
        {
            lock (this)
            {
                this.isPaused = false;
                this.startDateTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Pauses the timer.
        /// </summary>
        public void Pause()
        {
            lock (this)
            {
                this.isPaused = true;

                try
                {
                    TimeSpan spanElapsed;
                    try
                    {
                        spanElapsed = DateTime.Now - this.startDateTime;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        spanElapsed = TimeSpan.MinValue;
                    }

                    // The span shrinks by the time already waited. Wait(60 s) paused after 20 s
                    // leaves 40 s, which Resume counts from its own start time.
                    this.timeSpan = this.timeSpan.Subtract(spanElapsed);
                }
                catch (OverflowException)
                {
                    this.timeSpan = TimeSpan.MinValue;
                }
            }
        }
    }
}
